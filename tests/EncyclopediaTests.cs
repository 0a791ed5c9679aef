/*
 * Opens the encyclopedia from the main menu, the pause menu and a new enemy's link, and checks its
 * tabs, page layout, locked pages and Escape handling. Opening sets Time.timeScale to 0 and
 * closing restores 1, and a viewed page is saved in the seen pages that persist across a restart.
 */
using System.Linq;
using Encyclopedia;
using Persistence;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

/// <summary>
/// The encyclopedia, from the main menu, the pause menu and the buttons a wave's new enemy pops.
/// </summary>
public class EncyclopediaTests : GameTest
{
    [Fact]
    public void FromTheMainMenuItsTabsListThePagesALockedOnePlaysTheErrorAndEscapeCloses()
    {
        ToLevelSelect();
        Transform canvas = GameObject.Find("Encyclopedia").transform;
        // Moving and scaling the canvas before opening checks that page buttons built under it
        // keep a local position of zero and a scale of one.
        canvas.position = new Vector3(100f, 50f, 0f);
        canvas.localScale = new Vector3(0.5f, 0.5f, 1f);
        Click("EncyclopediaButton");
        EngineLoop.Run(0.5f);
        Assert.True(UIEncyclopedia.Instance.IsOpen && Shown("FriendlyUnitsView"));
        Assert.Equal(0f, Time.timeScale);
        Click("EnemyUnitsTab");
        Assert.True(Shown("EnemyUnitsView") && !Shown("FriendlyUnitsView"));
        // Under the moved and scaled canvas the list's page buttons keep their place in the layout.
        Assert.All(Object.FindObjectsOfType<Transform>().Where(t => t.name == "PageButton(Clone)"), t => Assert.True(t.localPosition == Vector3.zero && t.localScale == Vector3.one));
        // A locked page's title reads "Locked"; its parent is the clickable page button.
        GameObject locked = Titles().First(title => title.text == "Locked").transform.parent.gameObject;
        Assert.True(UnityEngine.EventSystems.EventSystem.Click(locked));
        Assert.Contains(Object.FindObjectsOfType<AudioSource>(), source => source.isPlaying && source.clip.name == "GlobalError");
        // A click on a locked page only plays the error sound and opens no details.
        Assert.False(Shown("UnitDetailsView"));

        Input.QueueKeyPress(KeyCode.Escape);
        EngineLoop.Step();
        Assert.False(UIEncyclopedia.Instance.IsOpen);
        // Closing restores normal time.
        Assert.Equal(1f, Time.timeScale);
    }

    [Fact]
    public void ANewEnemysButtonOpensItsPageWhichBackLeavesAndSeenItPopsNoMore()
    {
        Play("Level02");
        // Level02's first Salmonella wave pops an EncyclopediaLink clone for its page.
        while (!Shown("EncyclopediaLink(Clone)"))
        {
            EngineLoop.Step();
        }
        Click("EncyclopediaLink(Clone)");
        EngineLoop.Run(0.5f);
        Assert.Equal("Salmonella", TextOf("UnitName"));
        Click("EncyclopediaBackButton");
        Assert.False(Shown("UnitDetailsView"));
        // Leaving the page records it as seen in the saved encyclopedia data.
        Assert.Contains(PageNames.Salmonella, AntidoteData.Instance.EncyclopediaData.SeenPages);

        Restart();
        Play("Level02");
        RunTo(8f);
        // After a restart the seen page pops no link again, though the page stays unlocked.
        Assert.DoesNotContain(Object.FindObjectsOfType<EncyclopediaLink>(), link => link.newUnit == PageNames.Salmonella);
        Assert.Contains(PageNames.Salmonella, AntidoteData.Instance.EncyclopediaData.UnlockedPages);
    }

    [Fact]
    public void FromThePauseMenuItOpensOverThePausedLevelAndEscapeClosesIt()
    {
        Play("Level01");
        Click("PauseButton");
        Click("PauseEncyclopediaButton");
        EngineLoop.Run(0.5f);
        Assert.True(UIEncyclopedia.Instance.IsOpen);
        Input.QueueKeyPress(KeyCode.Escape);
        EngineLoop.Step();
        Assert.False(UIEncyclopedia.Instance.IsOpen);
        // Escape closes only the encyclopedia; the level stays paused under the pause menu.
        Assert.True(Shown("PauseMenu") && GameManager.Instance.GamePaused);
    }

    private static Text[] Titles()
    {
        // Finds every active Text named PageTitle in the loaded scenes.
        return Object.FindObjectsOfType<Text>().Where(text => text.name == "PageTitle").ToArray();
    }
}
