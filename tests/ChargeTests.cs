using System;
using Persistence;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The charges a level's play costs, and the store behind the billing stand-in.
/// </summary>
public class ChargeTests : GameTest
{
    [Fact]
    public void AChargeComesBackEveryTenMinutesAndTheTimerShowsTheTimeToTheNext()
    {
        AntidoteData.Instance.ChargeData.CurrentCharge = 1.75f;
        // 1.75 charges plus five of ten minutes' regrowth gives 2.25, so the count reads 2 and
        // three quarters of a charge, 7.5 minutes, remain before the third.
        AntidoteData.Instance.ChargeData.LastUpdateTime = DateTime.UtcNow.AddMinutes(-5);
        ToLevelSelect();
        Assert.Equal(2, ChargeManager.Instance.AmountOfCharge);
        EngineLoop.Run(1f);
        Assert.StartsWith("7:", TextOf("ChargeTimerText"));
    }

    [Fact]
    public void TheNextLevelFromTheWonMenuSpendsTheNextLevelsCost()
    {
        // The won level is reached through the debug menu's KillAllEnemies button, which only a
        // development build shows.
        Debug.MakeDevelopmentBuildForTest();
        Play("Level02");
        LevelManager.Instance.SelectLevel(1);
        foreach (float at in new[] { 10f, 15f, 21.5f })
        {
            RunTo(at);
            Click("KillAllEnemies");
        }
        // After the last kill at 21.5 seconds, this waits for the won menu that offers the next
        // level.
        RunTo(25f);
        int charges = ChargeManager.Instance.AmountOfCharge;
        Click("NextLevelButton");
        WaitForLevel("Level03");
        // Level03 costs two charges, taken when its scene loads.
        Assert.Equal(charges - 2, ChargeManager.Instance.AmountOfCharge);
    }

    [Fact]
    public void WithTooFewChargesPlayOffersTheUnlimitedChargeWhichUnpaidShowsWhyAndPaidUnlocks()
    {
        ToLevelSelect();
        // Half a charge is below a level's cost, so Play opens the out-of-charges menu and stays
        // on the level select.
        AntidoteData.Instance.ChargeData.CurrentCharge = 0.5f;
        Click("PlayButton");
        EngineLoop.Run(1f);
        Assert.True(Shown("OutOfChargesMenu"));
        Assert.Equal(Scenes.LevelSelect, SceneManager.GetActiveScene().name);

        Click("BuyButtonButton");
        EngineLoop.Step();
        // An unpaid purchase is declined, and the menu shows the failure collection's text for
        // that reason.
        Assert.Equal(new IAP.IAPFailureStringCollection()[PurchaseFailureReason.PaymentDeclined], TextOf("ConfirmationText"));
        Assert.False(ChargeManager.Instance.Disabled);

        StandInStore.MarkBoughtForTest("InfiniteCharge");
        Click("BuyButtonButton");
        EngineLoop.Step();
        Assert.True(ChargeManager.Instance.Disabled && Shown("ThankYouMenu"));
    }

    [Fact]
    public void TheHamstersOfferShowsWhyAnUnpaidPurchaseFailed()
    {
        ToLevelSelect();
        Click("Hamster");
        Click("HamsterBuyButtonButton");
        EngineLoop.Step();
        Assert.Equal("PURCHASE FAILED", TextOf("ConfirmationTitle"));
    }
}
