using System.Collections.Generic;
using System.Text;
using UnityEngine;

/// <summary>
/// The race screens, as GUIText objects under one root made for each race: the loading and intro
/// screens, the countdown, the time, lap and rank of the hero, and the results.
/// </summary>
public class SceneUIManager
{
    private static SceneUIManager instance = null;

    public static SceneUIManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SceneUIManager();
            }
            return instance;
        }
    }

    public GameObject m_Loading;
    private GameObject m_Root;
    private GameObject m_Intro;
    private GUIText m_CountDown;
    private GUIText m_Time;
    private GUIText m_Lap;
    private GUIText m_Rank;
    private GameObject m_SmallMap;
    private GameObject m_Slider;
    private string m_ResultsShown = null;

    private GUIText AddText(string name, string text)
    {
        GameObject obj = new GameObject(name);
        obj.transform.parent = m_Root.transform;
        GUIText gui = obj.AddComponent<GUIText>();
        gui.text = text;
        return gui;
    }

    /// <summary>
    /// The loading screen goes once the race's first frame runs; the intro names the track.
    /// </summary>
    public void ShowIntroUI()
    {
        if (null != m_Root)
        {
            Object.Destroy(m_Root);
        }
        m_Root = new GameObject("SceneUI");
        m_ResultsShown = null;
        m_Loading = AddText("Loading", "Loading...").gameObject;
        m_Loading.AddComponent<LoadingScreen>();
        m_Intro = AddText("Intro", "Track " + (SceneId)SceneManager.Instance.CurGameSceneId).gameObject;
    }

    public void HideIntroUI()
    {
        m_Intro.active = false;
    }

    /// <summary>
    /// The race's HUD: countdown, time, lap, rank, small map and slider.
    /// </summary>
    public void InitSceneUI()
    {
        m_CountDown = AddText("CountDown", string.Empty);
        m_Time = AddText("Time", string.Empty);
        m_Lap = AddText("Lap", string.Empty);
        m_Rank = AddText("Rank", string.Empty);
        m_SmallMap = AddText("SmallMap", string.Empty).gameObject;
        m_SmallMap.active = false;
        m_Slider = AddText("Slider", string.Empty).gameObject;
        m_Slider.active = false;
    }

    public void CountDown(int time)
    {
        m_CountDown.text = time > 0 ? time.ToString() : "GO!";
    }

    public void DisableCountDown()
    {
        m_CountDown.gameObject.active = false;
    }

    public void SetRaceStarted(bool started)
    {
        m_Time.gameObject.active = started;
    }

    /// <summary>
    /// Whole seconds, so the text changes once a second.
    /// </summary>
    public void ShowTime(float time)
    {
        m_Time.text = "Time " + ((int)time / 60) + ":" + ((int)time % 60).ToString("00");
    }

    public void ShowLap(int lap)
    {
        m_Lap.text = "Lap " + lap + "/" + RaceModeFactory.CurrentRaceMode.TotalLap();
    }

    public void ShowSmallMap()
    {
        m_SmallMap.active = true;
    }

    public void ShowSlider(bool show)
    {
        m_Slider.active = show;
    }

    public void ShowRealtimeRank()
    {
        Car hero = TSingleton<CarManager>.Instance.GetHeroCar();
        m_Rank.text = "Rank " + RaceSceneData.Rank(hero.ID) + "/" + TSingleton<CarManager>.Instance.GetCarCount();
    }

    public void ShowRankUI()
    {
        ShowResults("Results");
    }

    /// <summary>
    /// The results of an online race.
    /// </summary>
    public void ShowRankUI(bool online, bool show)
    {
        if (show)
        {
            ShowResults(online ? "Online results" : "Results");
        }
    }

    /// <summary>
    /// Every car by its ranking, with its time; each kind of results is shown once, and the hero's
    /// time is reported with the first.
    /// </summary>
    private void ShowResults(string title)
    {
        if (title == m_ResultsShown)
        {
            return;
        }
        bool report = null == m_ResultsShown;
        m_ResultsShown = title;
        List<Car> cars = new List<Car>(TSingleton<CarManager>.Instance.Cars);
        cars.Sort((a, b) => RaceSceneData.Rank(a.ID).CompareTo(RaceSceneData.Rank(b.ID)));
        StringBuilder text = new StringBuilder(title);
        foreach (Car car in cars)
        {
            float time = RaceSceneData.SpendTime(car.ID);
            text.Append("\n" + RaceSceneData.Rank(car.ID) + ". " + car.name + " " + ((int)time / 60) + ":"
                + (time % 60).ToString("00.00", System.Globalization.CultureInfo.InvariantCulture));
        }
        AddText(title, text.ToString());
        if (report)
        {
            ScoreReportManager.Instance.ReportScoreToGameCenter();
        }
    }
}

/// <summary>
/// The loading screen: loading ends when the level runs its first frame.
/// </summary>
public class LoadingScreen : MonoBehaviour
{
    void Update()
    {
        gameObject.active = false;
    }
}
