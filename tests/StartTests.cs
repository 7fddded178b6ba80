/*
 * Starts the game from the Resources folder or from race settings. It checks the splash timing,
 * the title and tap handling, the iPhone layout, the language choice, a direct start into a race,
 * and the prefs saved on quit. Each check reads the StringWriter that RaceRun.Start returns.
 */
using System.IO;
using FrameWork;
using UnityEngine;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Reports whether the name was ever logged as active true, not whether it is still shown.
    /// </summary>
    static string Shown(string log, string name) { return log.Contains(name + " active true") ? "shown" : "hidden"; }

    [Fact]
    public void SplashShowsTheTitleThenOneTapGoesToTheNextLevel()
    {
        StringWriter log = RaceRun.Start("../../src/Resources", null);
        // At 6.1 s the second logo is gone while Logo still shows. By 10.2 s Logo is hidden too
        // and sound 60002 has played.
        RaceRun.Run(6.1f);
        Assert.DoesNotContain("Logo active false", log.ToString());
        Assert.Contains("LogoBy_Zh active false", log.ToString());
        RaceRun.Run(4.1f);
        Assert.Contains("Logo active false", log.ToString());
        Assert.Contains("sound play 60002", log.ToString());
        Assert.Equal("shown", Shown(log.ToString(), "GameLook-en"));
        Assert.Equal("shown", Shown(log.ToString(), "Press-en"));

        // The sequence is press, release, press, and the second press must neither play 60003 nor
        // load MainMenu again.
        Input.SetControl("mouse0", 1);
        RaceRun.Run(0.1f);
        Input.SetControl("mouse0", 0);
        RaceRun.Run(0.1f);
        Input.SetControl("mouse0", 1);
        RaceRun.Run(0.1f);
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "sound play 60003"));
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "level MainMenu loaded"));
    }

    [Fact]
    public void OnTheIPhoneLayoutTheTitleAndPressButtonShowAndOneTapGoesOn()
    {
        // Both statics outlive the test, so the finally block puts back the Linux defaults for
        // later tests.
        Application.platform = RuntimePlatform.IPhonePlayer;
        iPhoneSettings.generation = iPhoneGeneration.iPhone4;
        try
        {
            StringWriter log = RaceRun.Start("../../src/Resources", null);
            RaceRun.Run(10.1f);
            Input.SetControl("mouse0", 1);
            RaceRun.Run(0.1f);
            Assert.Contains("LogoSmall active false", log.ToString());
            Assert.Contains("Press-en active true", log.ToString());
            Assert.DoesNotContain("ERROR", log.ToString());
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "sound play 60003"));
            Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "level MainMenu loaded"));
        }
        finally
        {
            Application.platform = RuntimePlatform.LinuxPlayer;
            iPhoneSettings.generation = iPhoneGeneration.Unknown;
        }
    }

    [Fact]
    public void AnOtherLanguageShowsTheSimplifiedChineseTitle()
    {
        // With French, the English title is hidden and the simplified Chinese title is built, not
        // the traditional one.
        StringWriter log = RaceRun.Start("../../src/Resources", null, SystemLanguage.French);
        RaceRun.Run(10.1f);
        Assert.Contains("GameLook-en active false", log.ToString());
        Assert.NotNull(GameObject.Find("GameLook-zh-Hans/Title"));
        Assert.Null(GameObject.Find("GameLook-zh-Hant/Title"));
    }

    [Fact]
    public void StandaloneStartEntersTheLevelAndCreatesItsRace()
    {
        // With race settings the splash is skipped: the level loads at once, 60002 never plays,
        // and the race waits in its intro camera state.
        StringWriter log = RaceRun.Start("PropRace", RaceRun.Profile);
        RaceRun.Run(0.5f);
        Assert.Contains("level SCENE_D_YACHT loaded", log.ToString());
        Assert.DoesNotContain("sound play 60002", log.ToString());
        IRaceLogicModule logic = (IRaceLogicModule)CFrameWork.GetFrameWork().GetModule(enmModuleID.MI_RACELOGIC);
        Assert.Equal(RacingType.PropSingleMode, logic.GetCurrentRaceType());
        Assert.Equal(ERaceState.MOVE_CAMMER_STATE, RaceRun.Mode.m_currentRaceState);
        Assert.True(HeightMapManager.Instance.Inited);
    }

    [Fact]
    public void QuitSavesTheProfileAndTheNextStartReadsIt()
    {
        RaceRun.Start("../../src/Resources", null);
        // With a null profile the user name falls back to Mole.
        Assert.Equal("Mole", LocalUserInfo.Instance.UserInfo.UserName);
        RaceRun.Run(1);
        // Quit writes each pref as name, type and value separated by tabs, and TotalGameTime holds
        // the one second played.
        EngineHost.Quit();
        string saved = File.ReadAllText(PlayerPrefs.FilePath);
        Assert.Contains("bFirstPlayTheGame\tint\t0", saved);
        Assert.Contains("UserName\tstring\tMole", saved);
        Assert.Contains("TotalGameTime\tfloat\t1", saved);

        // Feeding back the edited save shows the next start reads the values instead of the
        // defaults.
        RaceRun.Start("../../src/Resources", saved.Replace("Mole", "Ann").Replace("CarId\tint\t0", "CarId\tint\t4"));
        Assert.Equal("Ann", LocalUserInfo.Instance.UserInfo.UserName);
        Assert.Equal(4, LocalUserInfo.Instance.UserInfo.CarId);
    }
}
