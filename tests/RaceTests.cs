/*
 * Drives whole races through RaceRun and TestWorld, then checks the caught engine log and the race
 * state. Every test starts a fresh world. Tests that need a short race use TenSecondRace, and the
 * caller clears RaceModeFactory's cached scene points again afterwards, so later races read the
 * normal 150 limit.
 */
using System.IO;
using FrameWork;
using UnityEngine;
using Xunit;

public class RaceTests
{
    [Theory]
    [InlineData("PropRace", false, "PropMode.Port")]
    [InlineData("TimingRace", true, "TimeMode.Port")]
    public void TheHeroFinishingFirstWinsAndEveryCarIsRanked(string settings, bool boxesHidden, string board)
    {
        StringWriter log = TestWorld.Reset();
        // The profile must be in the fresh temp prefs file before Main reads it through --prefs.
        File.WriteAllText(PlayerPrefs.FilePath, RaceRun.Profile);
        // Main gets two data folders, the race settings and then the game's Resources. 80 seconds
        // passes the 1:17.02 of the second car, leaving time for the full results.
        Program.Main(new[] { "--data", RaceRun.Example("Settings/" + settings), "--data", Path.Combine(TestWorld.Root, "src", "Resources"),
            "--prefs", PlayerPrefs.FilePath, "--input", RaceRun.Example("Input/win-race.txt"), "--seconds", "80", "--fast" });
        string text = log.ToString();
        // Only the TimingRace settings may log the item boxes as hidden.
        Assert.Equal(boxesHidden, text.Contains("Item active false"));
        Assert.Contains("text CountDown: 3", text);
        Assert.Contains("text CountDown: 1", text);
        Assert.Contains("LocalPlayer animation win_RK", text);
        Assert.Contains("sound play 30204", text);
        // The results block must begin with exactly these two places and times.
        Assert.Contains("Results\n1. LocalPlayer 1:06.70\n2. NPC_FRED 1:17.02", text);
        Assert.Contains("\n6. NPC_MOMO", text);
        Assert.Contains("ID = " + board, text);
    }

    /// <summary>A race of the settings on the Port track cut to 10 s; the caller forgets the config again at its end.</summary>
    static StringWriter TenSecondRace(string settings)
    {
        string shortRace = File.ReadAllText(Path.Combine(TestWorld.Root, "src/Resources/Config/xmlConfig/ScenePointConfig.xml"))
            .Replace("<TotalTime>150</TotalTime>", "<TotalTime>10</TotalTime>");
        // Clearing the cache makes the factory read ScenePointConfig again, this time from the
        // overlay folder.
        TestWorld.ClearStatic(typeof(RaceModeFactory), "m_ScenePointMap");
        return RaceRun.Racing(settings, RaceRun.Profile, TestWorld.Overlay("Config/xmlConfig/ScenePointConfig.xml", shortRace));
    }

    [Fact]
    public void WhenTheTimeRunsOutTheHeroLosesWithThePenalty()
    {
        StringWriter log = TenSecondRace("PropRace");
        // Eleven seconds passes the 10 s limit, so the race ends on time and not on a finish.
        RaceRun.Run(11);
        // The cache is cleared before the asserts, so a failing assert still leaves the normal
        // config for later tests.
        TestWorld.ClearStatic(typeof(RaceModeFactory), "m_ScenePointMap");
        Assert.Contains("LocalPlayer animation lose_RK", log.ToString());
        Assert.Equal(ERaceState.GAME_OVER_RESULT_STATE, RaceRun.Mode.m_currentRaceState);
        int rank = RaceSceneData.Rank(0);
        // Expected time is the limit plus a rank penalty, compared to one decimal. For rank 2 it
        // is 10 + 8 + 6 % 4 + 0.34 = 20.34.
        Assert.Equal(10 + rank * 4 + rank * 3 % 4 + rank * 0.17f, RaceSceneData.SpendTime(0), 1);
        // Cars still racing when time runs out count as finished too.
        Assert.All(TSingleton<CarManager>.Instance.Cars, car => Assert.True(RaceSceneData.CarIsFinish(car.ID)));
    }

    [Fact]
    public void ACarThatGainsARankPlaysTheSideOfTheCarPassed()
    {
        StringWriter log = RaceRun.Racing("PropRace", RaceRun.Profile);
        Car hero = RaceRun.Hero;
        Car npc = TSingleton<CarManager>.Instance.GetCar(1);
        RaceRun.Run(0.1f);
        hero.LockMovement(true);
        // The NPC jumps to (3, 0, 5) from the locked hero, so the next step sees it gain a rank.
        npc.SetPosition(hero.GetPosition() + new Vector3(3, 0, 5));
        RaceRun.Run(0.1f);
        Assert.Contains(npc.name + "/seat/NPC animation beyl", log.ToString());
        Assert.DoesNotContain(npc.name + "/seat/NPC animation beyr", log.ToString());
    }

    [Fact]
    public void RestartPutsTheCarsBackAndLeavingRemovesTheRace()
    {
        RaceRun.Racing("PropRace", RaceRun.Profile);
        Input.SetControl("Accelerate", 1);
        RaceRun.Run(3);
        RaceModeBase mode = RaceRun.Mode;
        // Without this move, the restart check below would pass trivially.
        Assert.NotEqual(mode.StartPosition(0), RaceRun.Hero.GetPosition());
        mode.ReStartGame();
        // Restart puts each car on its own start, returns to the intro camera state and rebuilds
        // collision and the four item boxes.
        foreach (Car car in TSingleton<CarManager>.Instance.Cars)
            Assert.Equal(mode.StartPosition(car.ID), car.GetPosition());
        Assert.Equal(ERaceState.MOVE_CAMMER_STATE, mode.m_currentRaceState);
        Assert.True(CollisionLayer.Instance.Count > 0);
        Assert.Equal(4, GameObject.Find("Scene/Item").transform.GetChildCount());

        ((IRaceLogicModule)CFrameWork.GetFrameWork().GetModule(enmModuleID.MI_RACELOGIC)).DestroyGame();
        // DestroyGame must empty the cars, the collision layer, the hero object and the prop
        // boxes.
        Assert.Equal(0, TSingleton<CarManager>.Instance.GetCarCount());
        Assert.Equal(0, CollisionLayer.Instance.Count);
        Assert.Null(GameObject.Find("LocalPlayer"));
        Assert.Null(GameObject.Find("Scene/Item/PropBox"));

        // A race restarted after its time ran out counts down, then races its full time again.
        foreach (string settings in new[] { "PropRace", "TimingRace" })
        {
            TenSecondRace(settings);
            Input.SetControl("Accelerate", 1);
            // Until returns false when the state is not reached within the given seconds.
            Assert.True(RaceRun.Until(() => RaceRun.Mode.m_currentRaceState == ERaceState.GAME_OVER_RESULT_STATE, 11));
            RaceRun.Mode.ReStartGame();
            Input.SetControl("Skip", 1);
            Assert.True(RaceRun.Until(() => RaceRun.Mode.m_currentRaceState == ERaceState.START_RACE_STATE, 8));
            // At 8 s into a fresh 10 s race, nothing may be finished yet; an elapsed time carried
            // over from the ended race would fail here.
            RaceRun.Run(8);
            PlayerData hero = new PlayerData();
            RaceSceneData.GetPlayerData(0, ref hero);
            Assert.Equal(ERaceState.START_RACE_STATE, RaceRun.Mode.m_currentRaceState);
            Assert.All(TSingleton<CarManager>.Instance.Cars, car => Assert.False(RaceSceneData.CarIsFinish(car.ID)));
            Assert.True(hero.TotalBlockNum > 0);
            // The last two seconds reach the limit.
            Assert.True(RaceRun.Until(() => RaceRun.Mode.m_currentRaceState == ERaceState.GAME_OVER_RESULT_STATE, 2));
            TestWorld.ClearStatic(typeof(RaceModeFactory), "m_ScenePointMap");
        }

        // A track without the intro camera's manager still goes from its intro to the race, and is left.
        foreach (string settings in new[] { "PropRace", "TimingRace" })
        {
            StringWriter log = RaceRun.Start(settings, RaceRun.Profile);
            // The builder is set before the first step, so the level is built by it with
            // MainCamera's CameraManager removed and its static instance forgotten.
            EngineHost.SceneBuilder = level =>
            {
                Scenes.Build(level);
                if (null != GameObject.Find("MainCamera"))
                    Object.Destroy(GameObject.Find("MainCamera").GetComponent<CameraManager>());
                CameraManager.instance = null;
            };
            RaceRun.Run(0.1f);
            Input.SetControl("Skip", 1);
            Assert.True(RaceRun.Until(() => RaceRun.Mode.m_currentRaceState == ERaceState.START_RACE_STATE, 8));
            ((IRaceLogicModule)CFrameWork.GetFrameWork().GetModule(enmModuleID.MI_RACELOGIC)).DestroyGame();
            // Running without the camera manager must log no ERROR.
            Assert.DoesNotContain("ERROR", log.ToString());
        }
    }
}
