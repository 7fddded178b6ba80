using FrameWork;
using GameNetwork;
using UnityEngine;

/// <summary>
/// The game's levels in build order: the splash, the menus after it, the network wait rooms and
/// the tracks. One number space with GameSceneID and the Level IDs of ScenePointConfig.xml.
/// </summary>
public enum SceneId
{
    Login = 0,
    MainMenu,
    GameWaitScene,
    GameInvitedWaitScene,
    SCENE_D_YACHT,
    SCENE_D_MELON,
    SCENE_D_MUSHROOMFACTORY,
    SCENE_D_SKY,
    SCENE_D_VOLCANO,
    SCENE_D_ICE,
    SCENE_D_MANOR,
}

public static class GameSceneID
{
    public const int SCENE_D_YACHT = (int)SceneId.SCENE_D_YACHT;
    public const int SCENE_D_MELON = (int)SceneId.SCENE_D_MELON;
    public const int SCENE_D_MUSHROOMFACTORY = (int)SceneId.SCENE_D_MUSHROOMFACTORY;
    public const int SCENE_D_SKY = (int)SceneId.SCENE_D_SKY;
    public const int SCENE_D_VOLCANO = (int)SceneId.SCENE_D_VOLCANO;
    public const int SCENE_D_ICE = (int)SceneId.SCENE_D_ICE;
    public const int SCENE_D_MANOR = (int)SceneId.SCENE_D_MANOR;
}

/// <summary>
/// Loads levels through LoadLevelAsync. A level that has a ScenePointConfig entry is a track:
/// once it has loaded, its height map is made ready and the race logic module creates its race.
/// </summary>
public class SceneManager
{
    private static SceneManager instance = null;
    private int m_CurGameSceneId = (int)SceneId.Login;
    private LoadLevelAsync m_Loader;

    public static SceneManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new SceneManager();
            }
            return instance;
        }
    }

    public int CurGameSceneId
    {
        get { return m_CurGameSceneId; }
    }

    public void Init()
    {
        if (null == m_Loader)
        {
            GameObject loader = new GameObject("LevelLoader");
            Object.DontDestroyOnLoad(loader);
            m_Loader = loader.AddComponent<LoadLevelAsync>();
        }
    }

    /// <summary>
    /// A race still running is destroyed before its level goes. A standalone start into an online
    /// race goes through the lobby first.
    /// </summary>
    public void LoadLevel(int id)
    {
        Init();
        RaceModeFactory.Init();
        RacingType type = SystemConfig.Instance.RaceType;
        if (SystemConfig.Instance.Standalone && RaceModeFactory.ScenePointMap.ContainsKey(id) && NetworkManager.Instance.IsStandAlone
            && (type == RacingType.OnlinePropMode || type == RacingType.OnlineTimingMode))
        {
            OnlineLobby.Enter(id);
            return;
        }
        RaceLogic.DestroyGame();
        m_CurGameSceneId = id;
        m_Loader.LoadLevel(OnLevelLoaded, ((SceneId)id).ToString());
    }

    public void GoToNextLevel()
    {
        LoadLevel(m_CurGameSceneId + 1);
    }

    private IRaceLogicModule RaceLogic
    {
        get { return CFrameWork.GetFrameWork().GetModule(enmModuleID.MI_RACELOGIC) as IRaceLogicModule; }
    }

    private void OnLevelLoaded()
    {
        if (RaceModeFactory.ScenePointMap.ContainsKey(m_CurGameSceneId))
        {
            HeightMapManager.Instance.Init();
            RaceLogic.SetCurrentRaceType(SystemConfig.Instance.RaceType);
            RaceLogic.CreateGame(m_CurGameSceneId);
        }
    }
}
