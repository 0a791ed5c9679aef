/*
 * A shop button that upgrades the unit currently selected in the upgrade GUI to MyUnit. OnEnable
 * resets the lock and looks up MyUnit's entry in the saved upgrade tree. It shows the lock
 * indicator when that entry is locked and the unlock cheat is off, and starts the sugar spinner
 * when the bank can't cover the cost. OnClick then tries the upgrade and, on success, fails the
 * matching achievements and closes the GUI.
 */
using System.Linq;
using UnityEngine;

public class BuyUpgrade : MonoBehaviour
{
    public UnitNames MyUnit;
    public int Price;

    public GameObject SugarComponent;
    /// <summary>
    /// Blocks OnClick; reset on every enable and cleared by Unlock.
    /// </summary>
    private bool imLocked = false;
    private UpgradeGUI upgradeGUIInstance;
    private Upgrade myUpgrade;
    public GameObject LockedIndicator;

    /// <summary>
    /// Remembers that this button already bought a Neutrophil, so a second Neutrophil purchase
    /// through it fails AirForceOne.
    /// </summary>
    private bool achAirForceOne = false;

    public void OnEnable()
    {
        imLocked = false;
        if (LockedIndicator != null)
        {
            LockedIndicator.SetActive(false);
        }
        upgradeGUIInstance = Singleton<UpgradeGUI>.Instance;

        myUpgrade = Singleton<UpgradeManager>.Instance.SavedUpgradeTree.Find(x => x.Identifier == this.MyUnit) ??
                    Singleton<UpgradeManager>.Instance.SavedUpgradeTree.FirstOrDefault(x => x.Identifier == this.MyUnit);

        if (myUpgrade != null && myUpgrade.IsLocked && !Singleton<CheatManager>.Instance.UnlockUnits)
        {
            imLocked = true;
            if (LockedIndicator != null)
            {
                LockedIndicator.SetActive(true);
            }
        }

        if (myUpgrade != null)
        {
            // Enough sugar returns early, leaving the spinner hidden, since OnDisable turned it
            // off.
            if (SugarBank.Instance.EnoughSugarFor(myUpgrade.Cost)) return;
            SugarComponent.SetActive (true);
            SugarComponent.GetComponent<SugarSpinner> ().StartSpinning (myUpgrade.Cost, null);
        }
    }

    public void Unlock()
    {
        imLocked = false;
        // Destroys the indicator and drops the reference, so OnEnable's null checks skip it
        // afterwards.
        Destroy(LockedIndicator);
        LockedIndicator = null;
    }

    public void OnClick()
    {
        if (!imLocked)
        {
            bool success = upgradeGUIInstance.Candidate.TryToUpgradeTo(this.MyUnit);
            if (success)
            {
                Singleton<AchievementManager>.Instance.AchievementFailed(AchievementEnum.BuildItTall);
                // Any unit other than Neutrophil or Myeloblast fails both air-force achievements.
                if (MyUnit != UnitNames.Neutrophil && MyUnit != UnitNames.Myeloblast)
                {
                    Singleton<AchievementManager>.Instance.AchievementFailed(AchievementEnum.RoyalAirForce);
                    Singleton<AchievementManager>.Instance.AchievementFailed(AchievementEnum.AirForceOne);
                }

                if (MyUnit == UnitNames.Neutrophil)
                {
                    if(achAirForceOne)
                    {
                        Singleton<AchievementManager>.Instance.AchievementFailed(AchievementEnum.AirForceOne);
                    }
                    achAirForceOne = true;
                }
                upgradeGUIInstance.Deactivate();
            }
        }
    }

    public void OnDisable()
    {
        SugarComponent.SetActive(false);
    }
}
