using CyvoRio;
using FrameWork;
using GameLogic;
using GameNetwork;
using RaceProtocol;
using UnityEngine;

/// <summary>
/// The class Unity starts: it lives on a GameObject kept across level loads, builds the module
/// framework (login and race logic) and forwards the engine's frame calls to it.
/// </summary>
public class AppMain : MonoBehaviour
{
    private static AppMain instance = null;
    private CFrameWork m_FrameWork;

    public bool isIntoBackground = false;

    public static AppMain Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        instance = this;
        DontDestroyOnLoad(gameObject);

        NetworkManager.Instance.Init();

        m_FrameWork = CFrameWork.Create();
        m_FrameWork.AddModule(new LoginModule());
        m_FrameWork.AddModule(new RaceLogicModule());
        m_FrameWork.Init();
    }

    void Update()
    {
        LocalNetFactory.Instance.DispatchMessages();
        m_FrameWork.Update(Time.time);
    }

    void FixedUpdate()
    {
        m_FrameWork.FixedUpdate();
    }

    void OnGUI()
    {
        m_FrameWork.OnGUI();
    }

    /// <summary>
    /// The modules' Uninit runs here, so the login module saves the profile.
    /// </summary>
    void OnApplicationQuit()
    {
        m_FrameWork.Uninit();
    }

    /// <summary>
    /// Going into the background tells the other players, whose online game then ends.
    /// </summary>
    void OnApplicationPause(bool pause)
    {
        isIntoBackground = pause;
        if (pause && !NetworkManager.Instance.IsStandAlone)
        {
            NetworkManager.Instance.BroadCastMessage(new MsgIntoBackground.Builder().Build(), true);
        }
    }

    /// <summary>
    /// "ipad" or "iphone" on those devices; elsewhere the engine's platform name.
    /// </summary>
    public string GetCurrentPlatform()
    {
        if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return iPhoneSettings.generation.ToString().StartsWith("iPad") ? "ipad" : "iphone";
        }
        return Application.platform.ToString();
    }

    /// <summary>
    /// "en", "zh-Hans" or "zh-Hant"; any other language gives its engine name.
    /// </summary>
    public string GetCurrentSystemLanguage()
    {
        switch (Application.systemLanguage)
        {
            case SystemLanguage.English:
                return "en";
            case SystemLanguage.Chinese:
            case SystemLanguage.ChineseSimplified:
                return "zh-Hans";
            case SystemLanguage.ChineseTraditional:
                return "zh-Hant";
            default:
                return Application.systemLanguage.ToString();
        }
    }

    private IRaceLogicModule RaceLogic
    {
        get { return m_FrameWork.GetModule(enmModuleID.MI_RACELOGIC) as IRaceLogicModule; }
    }

    public bool IsOnlineMode
    {
        get { return RaceLogic.IsOnlineMode(); }
    }

    public IRaceMode RaceMode
    {
        get { return RaceLogic.GetCurrentRaceMode(); }
    }

    /// <summary>
    /// Leaves the race (the menu level has none) and the network, then shows the alert.
    /// </summary>
    public void QuitOnlineGame(System.Action alert)
    {
        SceneManager.Instance.LoadLevel((int)SceneId.MainMenu);
        NetworkManager.Instance.StopServer();
        NetworkManager.Instance.StopClient();
        GameDataManager.Instance.Clear();
        if (null != alert)
        {
            alert();
        }
    }

    public void ShowOtherDisconnectedAlert()
    {
        GameObject alert = new GameObject("Alert");
        DontDestroyOnLoad(alert);
        alert.AddComponent<GUIText>().text = "The other player has left the game.";
    }
}
