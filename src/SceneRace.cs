/*
 * Holds the race mode for one scene and forwards the per-frame Unity calls to it. The constructor
 * stores the racing type and scene ID, then, for a valid type, asks RaceModeFactory for a mode and
 * initialises it with this object, which lets the mode read iSceneID and later set m_bFixUpdate.
 * Update, FixedUpdate and OnGUI all return at once until the height map manager reports it is
 * initialised.
 */
using UnityEngine;

public class SceneRace
{
    public enum SceneType
    {
        ST_UNDEFINE = -1,

        ST_LOGIN,
        ST_SELECT,
        ST_RACING,
        ST_COMMUNITY,
    }
    public enum EndLineAxis
    {
        X = 0,
        Z,
    }

    IRaceMode m_iRaceMode = null;
    public RacingType m_eGameMode = RacingType.INVAID_MODE;
    public string s_DebugMessage = null; 

    public int iSceneID = 0;

    /// <summary>
    /// Stays false until the race mode sets it; while false, FixedUpdate skips the physics step and
    /// car synchronisation.
    /// </summary>
    public bool m_bFixUpdate = false;

    public SceneRace(RacingType eType,int iSceneID)
    {
        m_eGameMode = eType;
        // iSceneID must be assigned before InitRaceMode, because the mode's Init reads it from
        // this object.
        this.iSceneID = iSceneID;
        InitRaceMode();
    }
    void InitRaceMode()
    {
        if (m_eGameMode != RacingType.INVAID_MODE)
        {
            if (m_iRaceMode == null)
            {
         
                // If the factory returns null, no mode runs and every forwarding call below skips
                // it.
                m_iRaceMode = RaceModeFactory.CreateCurrentGameMode(m_eGameMode);
            }
            if (m_iRaceMode != null)
            {
                m_iRaceMode.Init(this);//初始化比赛场景类型
                if (null != SceneUIManager.Instance.m_Loading)
                    SceneUIManager.Instance.m_Loading.SetActiveRecursively(true);
            }
        }
        else
        {
            Debug.Log("Error--InVaild Game Mode!!");
        }
    }

    public void Uninit()
    {
        if (m_iRaceMode != null)
        {
            m_iRaceMode.Uninit();
        }
    }

    public void OnGUI()
    {
        if (!HeightMapManager.Instance.Inited)
            return;

        if (m_iRaceMode != null)
        {
            m_iRaceMode.UpdateUI();
        }
        // Draws the debug log in a 410x600 area placed at (10, 400), 18 pixels per line: 3 plus 2
        // counted lines give a 90-pixel label.
        if (NiLog.strMessage.Length > 0)
        {
            GUILayout.BeginArea(new Rect(10, 400, 410, 600));                
            float height = 18 * (NiLog.GetLinesNumber() + NiLog.GetLinesNumberX());
            style.active.textColor = Color.blue;
            GUI.Label(new Rect(0, 0, 600, height), NiLog.strMessage, style);
            GUILayout.EndArea();
        }
    }
    GUIStyle style=new GUIStyle();

    public void Update()
    {        
        if (!HeightMapManager.Instance.Inited)
            return;

        NiLog.ClearX();
        Utility.CPU_Profile_Begin_X();
        if (m_iRaceMode != null)
        {
            m_iRaceMode.UpdateMode();
            m_iRaceMode.UpdateUI();
        }
        if (SmoothCameraWithBumper.Instance != null)
        {
            SmoothCameraWithBumper.Instance.UpdateEx();
        }
        Utility.CPU_Profile_End_X("m_iRaceMode.UpdateMode = ");
    }

    public void FixedUpdate()
    {
        if (!HeightMapManager.Instance.Inited)
            return;

        NiLog.Clear();
        Utility.CPU_Profile_Begin();
        if (m_bFixUpdate)
        {
            RaceModeBase raceMode = m_iRaceMode as RaceModeBase;
            // Physics steps only while the mode derives from RaceModeBase and is in the racing
            // state, so the camera and countdown states run without stepping it.
            if (raceMode != null && raceMode.m_currentRaceState == ERaceState.START_RACE_STATE)            
            {                 
                Engine.UpdatePhysx();
            }
        }
        Utility.CPU_Profile_End("Engine:UpdatePhysx = ");
        if (SmoothCameraWithBumper.Instance != null)
        {
            SmoothCameraWithBumper.Instance.FixedUpdateEx();//当前玩家的摄像机逻辑控制
        }
        Utility.CPU_Profile_End("SmoothCameraWithBumper:UpdatePhysx = ");

        if (m_bFixUpdate && m_iRaceMode != null)
        {
            TSingleton<CarManager>.Instance.FixedUpdate(); //数据同步部分
        }
        Utility.CPU_Profile_End("CarManager:FixedUpdate= ");
    }

    public IRaceMode GetIRaceMode()
    {
        return m_iRaceMode;
    }
}
