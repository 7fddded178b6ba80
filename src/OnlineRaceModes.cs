using CyvoRio;
using FrameWork;
using GameNetwork;
using RaceProtocol;

/// <summary>
/// The online part of a race mode. The countdown waits for BeginCountTime: on the host when every
/// player has loaded, on a player when MsgStartRace comes. The host runs the server loop and
/// reports itself ready once loaded; a player reports MsgFinishLoadingMap (again each second until
/// the race starts, in case the host was still loading) and MsgFinishRace when its race is over.
/// </summary>
internal class OnlineRace
{
    private RaceModeBase m_Mode;
    private bool m_bLoaded = false;
    private bool m_bCountBegun = false;
    private float m_fReportTime = 0;

    private static IRaceLogicModule RaceLogic
    {
        get { return (IRaceLogicModule)CFrameWork.GetFrameWork().GetModule(enmModuleID.MI_RACELOGIC); }
    }

    public void Init(RaceModeBase mode)
    {
        m_Mode = mode;
        if (NetworkManager.Instance.IsServer)
        {
            RaceLogic.StartServerLoop();
        }
        else
        {
            NetHandlerRegistry.Instance.RegistHandler<MsgStartRace>(OnStartRace);
            NetHandlerRegistry.Instance.RegistHandler<MsgGameResult>(OnGameResult);
        }
    }

    public void Uninit()
    {
        NetHandlerRegistry.Instance.UnregistHandler<MsgStartRace>(OnStartRace);
        NetHandlerRegistry.Instance.UnregistHandler<MsgGameResult>(OnGameResult);
    }

    /// <summary>
    /// Reports the loading; true while the countdown waits for the other players.
    /// </summary>
    public bool Waiting()
    {
        if (NetworkManager.Instance.IsServer && !m_bLoaded)
        {
            m_bLoaded = true;
            RaceLogic.ServerIsReady();
        }
        else if (!NetworkManager.Instance.IsServer && !m_bCountBegun && UnityEngine.Time.time >= m_fReportTime)
        {
            m_fReportTime = UnityEngine.Time.time + 1.0f;
            NetworkManager.Instance.BroadCastMessage(
                new MsgFinishLoadingMap.Builder().SetPlayerId(LocalUserInfo.Instance.UserId).Build(), true);
        }
        return m_Mode.m_currentRaceState == ERaceState.START_TIME_COUNT_STATE && !m_bCountBegun;
    }

    /// <summary>
    /// True the first time only.
    /// </summary>
    public bool BeginCountTime()
    {
        bool first = !m_bCountBegun;
        m_bCountBegun = true;
        return first;
    }

    public void Finish()
    {
        if (NetworkManager.Instance.IsServer)
        {
            RaceLogic.ServerIsFinishRace();
        }
        else
        {
            NetworkManager.Instance.BroadCastMessage(new MsgFinishRace.Builder().Build(), true);
        }
    }

    private void OnStartRace(string peerId, MsgStartRace msg)
    {
        m_Mode.BeginCountTime();
    }

    private void OnGameResult(string peerId, MsgGameResult msg)
    {
        SceneUIManager.Instance.ShowRankUI(true, true);
    }
}

/// <summary>
/// The item race played online.
/// </summary>
internal class OnlinePropMode : PropRaceMode
{
    private OnlineRace m_Online = new OnlineRace();

    public override void Init(SceneRace scene)
    {
        base.Init(scene);
        m_Online.Init(this);
    }

    public override void Uninit()
    {
        m_Online.Uninit();
        base.Uninit();
    }

    public override void UpdateMode()
    {
        if (!m_Online.Waiting())
        {
            base.UpdateMode();
        }
    }

    public override void BeginCountTime()
    {
        if (m_Online.BeginCountTime())
        {
            ResetTimer();
        }
    }

    public override void RaceOver(bool over)
    {
        bool finish = over && !m_RaceOver;
        base.RaceOver(over);
        if (finish)
        {
            m_Online.Finish();
        }
    }
}

/// <summary>
/// The timing race played online.
/// </summary>
internal class OnlineTimingMode : TimingRaceMode
{
    private OnlineRace m_Online = new OnlineRace();

    public override void Init(SceneRace scene)
    {
        base.Init(scene);
        m_Online.Init(this);
    }

    public override void Uninit()
    {
        m_Online.Uninit();
        base.Uninit();
    }

    public override void UpdateMode()
    {
        if (!m_Online.Waiting())
        {
            base.UpdateMode();
        }
    }

    public override void BeginCountTime()
    {
        if (m_Online.BeginCountTime())
        {
            ResetTimer();
        }
    }

    public override void RaceOver(bool over)
    {
        bool finish = over && !m_RaceOver;
        base.RaceOver(over);
        if (finish)
        {
            m_Online.Finish();
        }
    }
}
