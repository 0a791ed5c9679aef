/*
 * Tracks achievement state for each level and, only when running on Android, reports earned
 * achievements through Unity's Social API. AchievementManager authenticates the local user in
 * Start and builds one Achievement per enum value. It then routes game events by enum name to the
 * matching entry as a success, a counter increase, a do-not-fail flag or a failure. Checking one
 * achievement, or all of them at the end of a level, decides from those flags whether it counts as
 * earned and, when asked to complete, reports 100 percent. ResetAchievementLevelProgress clears
 * the per-level state so the same entries serve the next level, and the tracking methods return
 * early on other platforms.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using System.Linq;


/// <summary>
/// State of one achievement for the current level: flags and a counter that the manager's event
/// methods set, that CheckProgress reads and that ResetProgress clears; ID is the identifier passed
/// to Social.ReportProgress.
/// </summary>
public class Achievement
{
    public AchievementEnum Name;
    string ID;
    /// <summary>
    /// Count built up by Progress(int); while it is positive, CheckProgress returns true.
    /// </summary>
    int progressValue;
    bool succeeded;
    bool failed;
    /// <summary>
    /// When true, CheckProgress treats the achievement as earned unless it was marked failed;
    /// Progress() sets it during play.
    /// </summary>
    bool doNotFail;
    /// <summary>
    /// ResetProgress copies this value back into doNotFail, so an achievement built with true
    /// starts every level already counting as earned.
    /// </summary>
    bool doNotFailDefault; //If want to reuse achievement

    public Achievement(AchievementEnum name, string ID)
    {
        this.Name = name;
        this.ID = ID;
        doNotFail = false;
        doNotFailDefault = false;
    }

    /// <summary>
    /// Seeds the counter, so a positive starting value counts as earned until ResetProgress sets it
    /// back to zero.
    /// </summary>
    public Achievement(AchievementEnum name, string ID, int progress)
    {
        this.Name = name;
        this.ID = ID;
        progressValue = progress;
        doNotFail = false;
        doNotFailDefault = false;
    }

    /// <summary>
    /// Stores the flag twice: once as the live value and once as the default that ResetProgress
    /// restores.
    /// </summary>
    public Achievement(AchievementEnum name, string ID, bool doNotFail)
    {
        this.Name = name;
        this.ID = ID;
        this.doNotFail = doNotFail;
        this.doNotFailDefault = doNotFail;
    }

    /// <summary>
    /// Report full progress for the achievement
    /// </summary>
    /// <returns>If achievement is achieved</returns>
    public bool CheckProgress(bool complete)
    {
        // Failure beats every other state: an achievement given Succeed and then Failed still
        // returns false and reports nothing.
        if (failed)
        {
            return false;
        }

        // A positive counter returns true but never calls Social.ReportProgress, even when
        // complete is true.
        if (progressValue > 0)
        {
            if (Name == AchievementEnum.Millionaire)
            {
                // Each check of Millionaire divides the stored counter by ten with integer
                // division, so 250 becomes 25, then 2, then 0, after which this branch no longer
                // applies.
                progressValue = progressValue / 10;
            }

            return true;
        }
        else if (succeeded)
        {
            // With complete false this only answers whether the achievement is earned; with true
            // it also reports 100 percent to the social service.
            if (complete)
            {
                Social.ReportProgress(ID, 100.0f, callback);
            }
            return true;
        }
        else if (doNotFail)
        {
            if (complete)
            {
                Social.ReportProgress(ID, 100.0f, callback);
            }
            return true;
        }
        // No flag set and no positive counter, so the achievement is not earned.
        return false;

    }

    /// <summary>
    /// CheckProgress still returns false if Failed is also called before the check.
    /// </summary>
    public void Succeed()
    {
        succeeded = true;
    }

    public void Failed()
    {
        failed = true;
    }

    /// <summary>
    /// The value is added unchecked, so a negative value can bring the count back to zero or below,
    /// where it no longer counts as earned.
    /// </summary>
    public void Progress(int value)
    {
        progressValue += value;
    }

    /// <summary>
    /// Sets the do-not-fail flag and leaves the counter alone, so the achievement counts as earned
    /// until it is reset or failed.
    /// </summary>
    public void Progress()
    {
        doNotFail = true;
    }

    /// <summary>
    /// Clears all per-level state; the manager calls this for every achievement when a level's
    /// progress is reset.
    /// </summary>
    public void ResetProgress()
    {
        succeeded = false;
        progressValue = 0;
        failed = false;
        doNotFail = doNotFailDefault;
    }

    /// <summary>
    /// Receives the result of Social.ReportProgress and only logs it.
    /// </summary>
    public void callback(bool success)
    {
        if (!success)
        {
            Debug.Log("Failed to save achievement!");
        }
        else
        {
            Debug.Log("Achievement progress saved successfully!");
        }
    }
}

/// <summary>
/// Singleton that owns the achievement list; callers pass an AchievementEnum name and it forwards
/// the event to the first matching Achievement.
/// </summary>
public class AchievementManager : Singleton<AchievementManager>
{
    private Dictionary<AchievementEnum, string> EndOfLevelAchievements;
    /// <summary>
    /// Built only on Android, in Start; it stays null elsewhere, which is why each tracking method
    /// checks android first.
    /// </summary>
    private List<Achievement> Achievements;
    private int toxinsKilled;
    private int enemiesKilled;

    //Need to measure progress
    public int MotherOfToxins = 100;
    /// <summary>
    /// Of these inspector values, this class restores only NoMutation on reset and counts down only
    /// Trapaton.
    /// </summary>
    public int Changeling = 10;
    public int NoMutation = 10;
    public int HotPotato = 20;
    public int DownToACrawl = 6;
    public int Jackpot = 10;
    public int ImHelping = 6;
    public int INeedMorePower = 6;
    public int ImWorkingOnIt = 20;
    public int ALongLongWayToGo = 50;
    public int Trapaton = 6;

    /// <summary>
    /// Copy of NoMutation taken at the end of Start and restored by ResetAchievementLevelProgress.
    /// </summary>
    private int originalNoMutation;

    /// <summary>
    /// False means achievements are not tracked at all.
    /// </summary>
    bool android = false;

    private void Awake()
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            android = true;
        }

        if (!android)
        {
            return;
        }
    }

    /// <summary>
    /// Authentication starts before the list is built and finishes asynchronously, so building the
    /// list does not wait for it.
    /// </summary>
    private void Start()
    {
        if (UnityEngine.Application.platform == RuntimePlatform.Android)
        {
            android = true;
        }

        if (!android)
        {
            return;
        }

        Authenticate();

        // One entry per AchievementEnum value; lookups take the first match, so a second entry
        // with the same name would never be reached.
        Achievements = new List<Achievement>();
        
        Achievements.Add(new Achievement(AchievementEnum.BlueBlood, "ACHIEVEMENT_ID_BLUE_BLOOD"));
        Achievements.Add(new Achievement(AchievementEnum.CongratulationsYouLost, "ACHIEVEMENT_ID_CONGRATULATIONS_YOU_LOST"));
        Achievements.Add(new Achievement(AchievementEnum.RankUp, "ACHIEVEMENT_ID_RANK_UP"));
        Achievements.Add(new Achievement(AchievementEnum.TopRank, "ACHIEVEMENT_ID_TOP_RANK"));
        Achievements.Add(new Achievement(AchievementEnum.Congratulations, "ACHIEVEMENT_ID_CONGRATULATIONS"));
        Achievements.Add(new Achievement(AchievementEnum.Toxinophobia, "ACHIEVEMENT_ID_TOXINOPHOBIA"));
        Achievements.Add(new Achievement(AchievementEnum.IHaveTheAntidote, "ACHIEVEMENT_ID_I_HAVE_THE_ANTIDOTE"));
        Achievements.Add(new Achievement(AchievementEnum.MotherOfToxins, "ACHIEVEMENT_ID_MOTHER_OF_TOXINS"));
        Achievements.Add(new Achievement(AchievementEnum.NoSpawnZone, "ACHIEVEMENT_ID_NO_SPAWN_ZONE"));
        Achievements.Add(new Achievement(AchievementEnum.SevenOfAKind, "ACHIEVEMENT_ID_SEVEN_OF_A_KIND"));
        Achievements.Add(new Achievement(AchievementEnum.Changeling, "ACHIEVEMENT_ID_CHANGELING"));
        Achievements.Add(new Achievement(AchievementEnum.NoMutation, "ACHIEVEMENT_ID_NO_MUTATION"));
        Achievements.Add(new Achievement(AchievementEnum.Toxinuke, "ACHIEVEMENT_ID_TOXINUKE"));
        Achievements.Add(new Achievement(AchievementEnum.IDontLikeTheTaste, "ACHIEVEMENT_ID_I_DONT_LIKE_THE_TASTE"));
        Achievements.Add(new Achievement(AchievementEnum.ViralPacifism, "ACHIEVEMENT_ID_VIRAL_PACIFISM"));
        Achievements.Add(new Achievement(AchievementEnum.Disinfection, "ACHIEVEMENT_ID_DISINFECTION"));
        // BuildItTall and InstantUpgrades use the do-not-fail constructor, so they count as earned
        // every level unless AchievementFailed is called.
        Achievements.Add(new Achievement(AchievementEnum.BuildItTall, "ACHIEVEMENT_ID_BUILD_IT_TALL", true));
        Achievements.Add(new Achievement(AchievementEnum.Splat, "ACHIEVEMENT_ID_SPLAT"));
        Achievements.Add(new Achievement(AchievementEnum.InstantUpgrades, "ACHIEVEMENT_ID_INSTANT_UPGRADES", true));
        Achievements.Add(new Achievement(AchievementEnum.MonoMonocyte, "ACHIEVEMENT_ID_MONO_MONOCYTE"));
        Achievements.Add(new Achievement(AchievementEnum.HoldTheLine, "ACHIEVEMENT_ID_HOLD_THE_LINE"));
        Achievements.Add(new Achievement(AchievementEnum.ThisIsAHoldup, "ACHIEVEMENT_ID_THIS_IS_A_HOLDUP"));
        Achievements.Add(new Achievement(AchievementEnum.HotPotato, "ACHIEVEMENT_ID_HOT_POTATO"));
        Achievements.Add(new Achievement(AchievementEnum.Millionaire, "ACHIEVEMENT_ID_MILLIONAIRE"));
        Achievements.Add(new Achievement(AchievementEnum.Sugartooth, "ACHIEVEMENT_ID_SUGARTOOTH"));
        Achievements.Add(new Achievement(AchievementEnum.RepairStation, "ACHIEVEMENT_ID_REPAIR_STATION"));
        Achievements.Add(new Achievement(AchievementEnum.RoyalAirForce, "ACHIEVEMENT_ID_ROYAL_AIR_FORCE"));
        Achievements.Add(new Achievement(AchievementEnum.AirForceOne, "ACHIEVEMENT_ID_AIR_FORCE_ONE"));
        Achievements.Add(new Achievement(AchievementEnum.DownToACrawl, "ACHIEVEMENT_ID_DOWN_TO_A_CRAWL"));
        Achievements.Add(new Achievement(AchievementEnum.Jackpot, "ACHIEVEMENT_ID_JACKPOT"));
        Achievements.Add(new Achievement(AchievementEnum.ImHelping, "ACHIEVEMENT_ID_I_M_HELPING"));
        Achievements.Add(new Achievement(AchievementEnum.INeedMorePower, "ACHIEVEMENT_ID_I_NEED_MORE_POWER"));
        Achievements.Add(new Achievement(AchievementEnum.ImWorkingOnIt, "ACHIEVEMENT_ID_I_M_WORKING_ON_IT"));
        Achievements.Add(new Achievement(AchievementEnum.ThisIsGettingComplex, "ACHIEVEMENT_ID_THIS_IS_GETTING_COMPLEX"));
        Achievements.Add(new Achievement(AchievementEnum.TheStorySoFar, "ACHIEVEMENT_ID_THE_STORY_SO_FAR"));
        Achievements.Add(new Achievement(AchievementEnum.YouWin, "ACHIEVEMENT_ID_YOU_WIN"));
        Achievements.Add(new Achievement(AchievementEnum.ALongLongWayToGo, "ACHIEVEMENT_ID_A_LONG_LONG_WAY_TO_GO"));
        Achievements.Add(new Achievement(AchievementEnum.YouAreGoingNoWhere, "ACHIEVEMENT_ID_YOU_ARE_GOING_NO_WHERE"));
        Achievements.Add(new Achievement(AchievementEnum.Trapaton, "ACHIEVEMENT_ID_TRAPATON"));

        originalNoMutation = NoMutation;
    }

    /// <summary>
    /// Starts sign-in only when the local user is not yet signed in; the result is only logged and
    /// nothing here retries after a failure.
    /// </summary>
    private void Authenticate()
    {
        if (!Social.localUser.authenticated)
        {
            Social.localUser.Authenticate((bool success) =>
            {
                if (success)
                {
                    Debug.Log("Authentication successful!");
                }
                else
                {
                    Debug.Log("Authentication failed!");
                }
            });
        }
        else
        {
            Debug.Log("Already authenticated!");
        }
    }

    /// <summary>
    /// This checks the progress of the achievements that are generic to each scene, and are not scene depedendant
    /// </summary>
    public void CheckEndOfLevel()
    {
        if (!android)
        {
            return;
        }

        // Checks every entry with complete set to true, so each earned achievement reports 100
        // percent; the returned results are ignored.
        foreach (var a in Achievements)
        {
            a.CheckProgress(true);
        }
    }

    public void callback (bool success)
    {
        if (!success)
        {
            Debug.Log("Failed to save achievement!");
        }
        else
        {
            Debug.Log("Achievement progress saved successfully!");
        }
    }

    /// <summary>
    /// This checks the progress of individual specific achievements, which can be done over multiple scenes
    /// </summary>
    public bool CheckAchievement(AchievementEnum name, bool complete)
    {
        if (!android)
        {
            return false;
        }

        // An unknown name makes the method return false instead of throwing.
        var achievement = Achievements.Where(x => x.Name == name);

        if(achievement.FirstOrDefault () != null)
        {
            return achievement.First().CheckProgress(complete);
        }

        return false;
    }

    /// <summary>
    /// Marks the named achievement succeeded; an unknown name is ignored.
    /// </summary>
    public void AchievementProgress(AchievementEnum name)
    {
        if (!android)
        {
            return;
        }

        var achievement = Achievements.Where(x => x.Name == name);

        if (achievement.FirstOrDefault() != null)
        {
            achievement.First().Succeed();
        }
    }

    /// <summary>
    /// Adds value to the named achievement's counter; for example, one call with 1 makes
    /// CheckAchievement return true for it.
    /// </summary>
    public void AchievementProgress(AchievementEnum name, int value)
    {
        if (!android)
        {
            return;
        }

        var achievement = Achievements.Where(x => x.Name == name);

        if (achievement.FirstOrDefault() != null)
        {
            achievement.First().Progress(value);
        }
    }

    public void AchievementDoNotFail(AchievementEnum name)
    {
        if (!android)
        {
            return;
        }

        var achievement = Achievements.Where(x => x.Name == name);

        if (achievement.FirstOrDefault() != null)
        {
            achievement.First().Progress();
        }
    }

    /// <summary>
    /// The failure lasts until ResetAchievementLevelProgress clears it.
    /// </summary>
    public void AchievementFailed(AchievementEnum name)
    {
        if (!android)
        {
            return;
        }

        var achievement = Achievements.Where(x => x.Name == name);

        if (achievement.FirstOrDefault() != null)
        {
            achievement.First().Failed();
        }
    }

    /// <summary>
    /// Reset achievement progress for the current level
    /// </summary>
    public void ResetAchievementLevelProgress()
    {
        if (!android)
        {
            return;
        }

        foreach (var a in Achievements)
        {
            a.ResetProgress();
        }

        // Restores NoMutation to the value captured in Start.
        NoMutation = originalNoMutation;
    }

    public void TrapatonCheck()
    {
        if (!android)
        {
            return;
        }

        // Counts down from the inspector value: with the default 6, the sixth call reaches zero
        // and marks Trapaton succeeded. Reset does not restore this count, and later calls go
        // below zero without firing again.
        Trapaton--;

        if(Trapaton == 0)
        {
            AchievementProgress(AchievementEnum.Trapaton);
        }
    }

    public void ShowAchievements()
    {
        if (!android)
        {
            return;
        }

        // Opens the platform's achievements screen.
        Social.ShowAchievementsUI();

    }
}
