using System.Collections;
using FrameWork;
using GameNetwork;
using CyvoRio;
using RaceProtocol;

namespace GameLogic
{
    /// <summary>
    /// 比赛逻辑模块，单例类。
    /// </summary>
    public class RaceLogicModule : CModule, IRaceLogicModule
    {
        /// <summary>
        /// 0 is stage prop, 1 is stage timing, 2 is online prop and 3 is online timing.
        /// </summary>
        private RacingType m_eGameType;					// 比赛模式类型
        private SceneRace m_RaceScene;
        public uint m_uiPeerID;

        private Handler<MsgFinishLoadingMap> loadingMapHandler;

        #region NetWork
        /// <summary>
        /// Check if All member is Ready!
        /// </summary>
        ArrayList PeersReadyArray = new ArrayList();

		#endregion NetWork
        /// <summary>
        /// Initializes a new instance of the <see cref="GameLogic.RaceLogicModule"/> class.
        /// </summary>
        public RaceLogicModule()
            : base(enmModuleID.MI_RACELOGIC)
        {
        }

        /// <summary>
        /// 初始化，仅被CFrameWork调用。
        /// </summary>
        /// <param name="iFrameHost">CFrameWork实例，此参数只能被设置一次，后续再次设置将无效。</param>
        public override void Init(IFrameWork iFrameHost)
        {
            // 调用基类的Init函数进行初始化，基类的Init中会设置m_FrameHost
            base.Init(iFrameHost);
            
            // Config data and the race mode factory must be ready before CreateGame builds a
            // SceneRace.
            TSingleton<RoleConfigData>.Instance.Init();
            TSingleton<CarConfigData>.Instance.Init();

            RaceModeFactory.Init();
            EffectManager.Instance.Init();
        }

        /// <summary>
        /// 释放系统占用的资源，仅被CFrameWork调用。
        /// </summary>
        public override void Uninit()
        {
			UnityEngine.Debug.Log ("RaceSceneModule:Uninit()");
            DestroyGame();

            base.Uninit();
        }

        #region IRaceLogicModule 成员
        /// <summary>
        /// 取得当前比赛模式类型，0-关卡道具，1-关卡竞速，2-联网道具，3-联网竞速。
        /// </summary>
        /// <returns>比赛模式类型</returns>
        public RacingType GetCurrentRaceType()
        {
            return m_eGameType;
        }
        /// <summary>
        /// 设置当前比赛模式类型，0-关卡道具，1-关卡竞速，2-联网道具，3-联网竞速。
        /// </summary>
        /// <param name="eType">比赛模式类型</param>
        public void SetCurrentRaceType(RacingType eType)
        {
            m_eGameType = eType;
        }

        /// <summary>
        /// 取得当前比赛模式，返回空表示game mode还未生成。
        /// </summary>
        /// <returns>当前比赛模式</returns>
        public IRaceMode GetCurrentRaceMode()
        {
            if (null != m_RaceScene)
                return m_RaceScene.GetIRaceMode();

            return null;
        }

        /// <summary>
        /// 创建比赛模式
        /// </summary>
        public void CreateGame(int iSceneID)
        {
            // Only one race exists at a time. A leftover race is torn down with a warning instead
            // of being leaked.
            if (null != m_RaceScene)
            {
                UnityEngine.Debug.LogWarning("You must uninit the previous race mode");
                DestroyGame();
            }
            // The race type must be set through SetCurrentRaceType before this call, because the
            // scene is built from m_eGameType.
            m_RaceScene = new SceneRace(m_eGameType, iSceneID);
            UnityEngine.Debug.Log("Create New Game Mode : " + m_eGameType);
        }

        /// <summary>
        /// 销毁比赛模式
        /// </summary>
        public void DestroyGame()
        {
            if (null != m_RaceScene)
            {
                m_RaceScene.Uninit();
                m_RaceScene = null;

                // On the host of an online game, the network handlers are unregistered along with
                // the race.
                if (IsOnlineMode() && IsYouServer())
                    StopServerLoop();
            }
        }
        #endregion


        #region CModule成员
        /// <summary>
        /// 更新逻辑，被主ModelManager调用。
        /// </summary>
        /// <param name="fCurTime">从Update开始到目前的总运行时间，以秒为单位。</param>
        public override void Update(float fCurTime)
        {
            if (null != m_RaceScene)
            {
                m_RaceScene.Update();
            }
        }

        /// <summary>
        /// 更新固定间隔逻辑，被主ModelManager调用。
        /// </summary>
        public override void FixedUpdate()
        {
            if (null != m_RaceScene)
            {
                m_RaceScene.FixedUpdate();
            }
        }


        /// <summary>
        /// GUI的调用
        /// </summary>
        public override void OnGUI()
        {
            if (null != m_RaceScene)
            {
                m_RaceScene.OnGUI();
            }
        }
        #endregion

        #region NetWork common method

        /// <summary>
        /// If server is running
        /// </summary>
        public void StartServerLoop()
        {
            // The handler is kept in a field so StopServerLoop can unregister the same instance.
            loadingMapHandler = new Handler<MsgFinishLoadingMap>(OnFinishLoadingMap);                       //Register loadingMapHandler
            NetHandlerRegistry.Instance.RegistHandler(loadingMapHandler);

            PeersReadyArray.Clear();

            m_bYouServer = true;

            NetHandlerRegistry.Instance.RegistHandler<MsgFinishRace>(OnFinishRace);
        }

        /// <summary>
        /// Stop server loop when quite the multiplayer mode
        /// </summary>
        public void StopServerLoop()
        {
            m_bYouServer = false;

            NetHandlerRegistry.Instance.UnregistHandler(loadingMapHandler);

            NetHandlerRegistry.Instance.UnregistHandler<MsgFinishRace>(OnFinishRace);
        }

        /// <summary>
        /// Whether or not is Online Mode
        /// </summary>
        public bool IsOnlineMode()
        {
            if (m_eGameType == RacingType.OnlinePropMode
                || m_eGameType == RacingType.OnlineTimingMode)
            {
                return true;
            }
            return false;
        }

#endregion

#region NetWork prop sits

        /// <summary>
        /// Server is ready
        /// </summary>
        public void ServerIsReady()
        {
            // The host counts itself as ready under the hero car id, alongside the peers' loading
            // messages.
            var playerId = TSingleton<CarManager>.Instance.GetHeroCar().ID;
            
            if (!PeersReadyArray.Contains(playerId))
            {
                PeersReadyArray.Add(playerId);
            }
            
            // The race starts once the number of ready ids equals the player list count. Unlike
            // OnFinishLoadingMap, this path does not clear the list.
            if (PeersReadyArray.Count == GameDataManager.Instance.GetPlayerDataList().Count)
            {
                var msg = new MsgStartRace.Builder().Build();
                LocalNetFactory.Instance.LocalNet.SessionManager.BroadCastMsgPacket(msg, true);

                IRaceMode raceMode = m_RaceScene.GetIRaceMode();
                raceMode.BeginCountTime();

                UnityEngine.Debug.Log("Server Is Ready!");
            }
        }

        /// <summary>
        /// Check if local member is server
        /// </summary>
        bool m_bYouServer;
        
        public bool IsYouServer()
        {
            // A mismatch is only logged. NetworkManager.IsServer is the value returned.
            if (m_bYouServer != NetworkManager.Instance.IsServer)
            {
                UnityEngine.Debug.Log("m_bYouServer = " + m_bYouServer );
                UnityEngine.Debug.Log("NetworkManager.Instance.IsServer = " + NetworkManager.Instance.IsServer );
            }
            return NetworkManager.Instance.IsServer;
		}

        /// <summary>
        /// No.1 handle all Peers Loading the map finishing msg
        /// </summary>
        private void OnFinishLoadingMap(string peerId, MsgFinishLoadingMap msg)               
        {
            {
                UnityEngine.Debug.Log("OnFinishLoadingMap = " + peerId);

                //we writed all the client's ready dataset in server, server will collect all of client msg
                if (!PeersReadyArray.Contains(msg.PlayerId))
                {
                    PeersReadyArray.Add(msg.PlayerId);
                }

                //server check the Dateset if is equal to all the players, then start to send game start data to all client 
                if (PeersReadyArray.Count == GameDataManager.Instance.GetPlayerDataList().Count)
                {
                    //Server will send  a message that all peers are ready
                    var startRaceMsg = new MsgStartRace.Builder().Build();
                    LocalNetFactory.Instance.LocalNet.SessionManager.BroadCastMsgPacket(startRaceMsg, true);

                    IRaceMode raceMode = m_RaceScene.GetIRaceMode();        //Begin race after all peers ready to go
                    raceMode.BeginCountTime();

                    // The list is cleared so a later round of loading reports starts counting from
                    // zero.
                    PeersReadyArray.Clear();

                    UnityEngine.Debug.Log("All member is Ready!");
                }
            }
            
        }

        /// <summary>
        /// Server notify all clients the game is over
        /// </summary>
        public void ServerIsFinishRace()
        {
            UnityEngine.Debug.Log("ServerIsFinishRace Now!!!");

            var msgBuilder = new MsgGameResult.Builder() ;
            var msg = msgBuilder.Build();
            LocalNetFactory.Instance.LocalNet.SessionManager.BroadCastMsgPacket(msg, true);

            SceneUIManager.Instance.ShowRankUI(true, true);
        }
        
        private void OnFinishRace(string peerId, MsgFinishRace msg)                         //Finished game
        {
            // Any single finish report makes the host broadcast a game result to everyone and show
            // the online rank UI.
            var msgBuilder = new MsgGameResult.Builder();
            var msgRet = msgBuilder.Build();
            LocalNetFactory.Instance.LocalNet.SessionManager.BroadCastMsgPacket(msgRet, true);

            SceneUIManager.Instance.ShowRankUI(true,true);
        }

#endregion
    }
}
