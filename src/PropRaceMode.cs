/*
 * Runs a prop race on one scene as a state machine that UpdateMode advances each frame: an intro
 * camera sweep, a start countdown, the timed race, then the result screen. Init builds the scene
 * from the RaceModeFactory.ScenePointMap entry for the scene id (waypoints, prop boxes, AI track),
 * creates NPC cars and freezes every car until the countdown releases them. The camera and
 * countdown phases share m_fTimer, which is reset between them. The data field is a shared scratch
 * PlayerData that every read or write of RaceSceneData fills and reuses. UpdateMode and Uninit do
 * nothing until Init has set m_Init.
 */
using System;
using UnityEngine;


    class PropRaceMode : RaceModeBase
    {
        /// <summary>
        /// Set once the intro sweep ends, so the switch to the countdown also happens on any later
        /// camera-state frame; StartShowTimeCamera clears it.
        /// </summary>
        bool m_bFade;

        /// <summary>
        /// Init the race mode, every race mode must called Init at first.
        /// </summary>
        public override void Init(SceneRace scene)
        {
            base.Init(scene);

            // Must be set before the helpers below, because they look the scene up through
            // m_SceneRaceComp.iSceneID rather than through their parameter.
            m_SceneRaceComp = scene;

            InitPropWayPoints(scene.iSceneID);

            InitScenePropBox();
            
            CreateNPCCars();

            // Runs after CreateNPCCars so the AI profiles cover the NPC cars as well as the hero.
            RaceTrack.PlayerAIProfileBuilder.Build(TSingleton<CarManager>.Instance.Cars, LocalUserInfo.Instance.TrackLevel);
            InitRaceAI();
            
            //Show the count time camera
            StartShowTimeCamera();

            // 进入关卡时，先加载场景和相应的UI并显示，直至整个过程中的所有预处理工作完成后才能进行选择。
            SceneUIManager.Instance.ShowIntroUI();

            // 后台交换测试
            m_HeroCar.LockMovement(true);// 速度会被锁成0；
            // The hero and every NPC car are made kinematic and locked here so nothing moves
            // during the intro camera; UpdateGameStartCounter undoes both once the countdown
            // passes 4.5.
            m_HeroCar.EnableKinematic();
            for (int i = 0; i < TSingleton<CarManager>.Instance.GetCarCount(); i++)
            {
                GameObject car = TSingleton<CarManager>.Instance.GetCarByIndex(i).gameObject;
                if (null != car && null != car.GetComponent<NPCCar>())
                {
                    NPCCar npcCar = car.GetComponent<NPCCar>();
                    npcCar.LockCarActor();
                    npcCar.EnableKinematic();
                }
            }
            RaceTrack.RaceWorld.Instance.Init();
            // RaceWorld must be initialised first, since the rank tracker is started from its prop
            // time and distance arrays.
            RankMaker.Instance.StartState(RaceTrack.RaceWorld.Instance.PropTimeLengthArray, 
                RaceTrack.RaceWorld.Instance.PropDistanceBiasArray);
            // Gates UpdateMode and Uninit, which return at once while this is false.
            m_Init = true;
        }

        /// <summary>
        /// Set the prop box position in current scene
        /// </summary>
        void InitScenePropBox()
        {
            const string SHOW_PATH = @"Scene/Item";

            // Reuses an existing hierarchy object as the parent for the prop boxes. If none is
            // found, Unity creates a new root object whose name is the whole path string.
            GameObject Item = GameObject.Find(SHOW_PATH);
            if (null == Item)
            {
                Item = new GameObject(SHOW_PATH);
            }

            // If the scene has no map entry, no prop boxes are placed and no error is logged,
            // unlike the waypoint and AI setup.
            if (RaceModeFactory.ScenePointMap.ContainsKey(m_SceneRaceComp.iSceneID))
            {
                TSingleton<PropManager>.Instance.SetScenePropBoxes(
                    RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].SceneBox, Item);
            }
        }

        /// <summary>
        /// init all way points
        /// </summary>
        void InitPropWayPoints(int sceneID)
        {
            if (!RaceModeFactory.ScenePointMap.ContainsKey(m_SceneRaceComp.iSceneID))
            {
                Debug.LogError("Do not set the right scene id: " + m_SceneRaceComp.iSceneID.ToString());
                return;
            }
            WayPoint.Instance.Init(RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].PropWay);
        }

        /// <summary>
        /// Init AI
        /// </summary>
        void InitRaceAI()
        {
            if (!RaceModeFactory.ScenePointMap.ContainsKey(m_SceneRaceComp.iSceneID))
            {
                Debug.LogError("Do not set the right scene id");
                return;
            }

            RaceTrack.RaceWorld theRaceWorld = RaceTrack.RaceWorld.Instance;

            // The reader fills the RaceWorld singleton from the track path of this scene; a failed
            // read is only logged, and Init carries on.
            RaceTrack.RaceWorldTextAssetReader reader = new RaceTrack.RaceWorldTextAssetReader(
                theRaceWorld,
                RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].RaceTrackPath);

            bool result = reader.Read();

            if (!result)
            {
                Debug.LogError("AI: RaceWorld read fail!");
            }
        }

        /// <summary>
        /// uninit current race mode, every race mode must called Uninit before destroy
        /// </summary>
        public override void Uninit()
        {
            if (false == m_Init)
            {
                return;
            }

            WayPoint.Instance.Destroy();

            // Destroys the cars in slots 1 to 5 through CarManager.GetCar before the rank state
            // and base cleanup run.
            for (int i = 1; i <= 5; i++)
            {
                Car theCar = TSingleton<CarManager>.Instance.GetCar(i);
                TSingleton<CarManager>.Instance.DestroyCar(theCar.gameObject);
            }

            RankMaker.Instance.UninitState();

            base.Uninit();
        }

        /// <summary>
        /// restart current race mode
        /// </summary>
        public override void ReStartGame()
        {
            base.ReStartGame();

            // Puts the cars in slots 1 to 5 back on their start slots with zero velocity, then
            // drops each onto the ground.
            for (int i = 1; i <= 5; i++)
            {
                Car theCar = TSingleton<CarManager>.Instance.GetCar(i);
                theCar.SetPosition (StartPosition (i));
                theCar.SetRotation (StartRotation);
                theCar.SetVecGlobal (Vector3.zero);

                theCar.MoveToGround ();
            }

            // Restarts the intro sweep, which resets m_fTimer and the state to MOVE_CAMMER_STATE,
            // so the countdown runs again from the start.
            StartShowTimeCamera();

            // 后台交换测试
            m_HeroCar.LockMovement(true);

            for (int i = 0; i < TSingleton<CarManager>.Instance.GetCarCount(); i++)
            {
                Car theCar = TSingleton<CarManager>.Instance.GetCarByIndex(i);
                GameObject car = TSingleton<CarManager>.Instance.GetCarByIndex(i).gameObject;

                // 重设为0值

                if ((theCar != null) && (theCar != m_HeroCar)
                    && RaceSceneData.GetPlayerData((UInt64)theCar.ID, ref data))
                {
                    // Clears lap, block and time progress for every car other than the hero and
                    // marks it unfinished, so RaceSceneData ranks a fresh race.
                    data.SpendTime = 0.0f;
                    data.ShowLaps = 0;
                    data.CurLaps = 0;
                    data.PreBlockNum = 0;
                    data.TotalBlockNum = 0;
                    data.IsFinish = false;
                    RaceSceneData.SetPlayerData((UInt64)theCar.ID, data);
                }

                // NPC actors are locked again here but not made kinematic, unlike Init.
                if (null != car && null != car.GetComponent<NPCCar>())
                {
                    NPCCar npcCar = car.GetComponent<NPCCar>();
                    npcCar.LockCarActor();
                }

            }
        }

        /// <summary>
        /// Create remote player cars, the player will control the car.
        /// </summary>
        void CreateRemotePlayerCars()
        {
            // Builds a player-logic car from config 7 on start slot 5 with a 1000 rigidbody mass.
            // It then creates a role and a compositer that binds the role to that car object.
            Int32 iCarConfigID = 7;
            GameObject theCarObject = TSingleton<CarManager>.Instance.CreateCar(
                iCarConfigID,
                CarLogicType.RT_PLAYER,
                @"Player",
                StartPosition (5),
                StartRotation,
                CarModeType.CAR_RADI);

            PlayerCar pc = theCarObject.GetComponent<PlayerCar>();
            pc.Init(iCarConfigID, m_CarEffect);
            theCarObject.rigidbody.mass = 1000.0f;

            pc.MoveToGround();

            Role role = RoleFactory.Instance.CreateRole(@"RemotePlayer", new Vector3(0.0f, 0.0f, 0.0f), new Quaternion(), RoleType.EMmt);
            RoleCarCompositerFactory.Instance.CreateCompositer(role, theCarObject, false);

        }

        /// <summary>
        /// Update current race mode, every race mode must called Update on every frame.
        /// </summary>
        public override void UpdateMode()
        {
            if (false == m_Init)
            {
                return;
            }


            // END_TIME_COUNT_STATE falls through to START_RACE_STATE, so both run the race update.
            // GAME_OVER_RESULT_STATE and other states only reach base.UpdateMode.
            switch (m_currentRaceState)
            {
                //^-------------------------------------------------
                //>>MOVE_CAMMER_STATE
                case ERaceState.MOVE_CAMMER_STATE:
                    {
                        UpdateShowTimeCamera();
                        break;
                    }

					//^-------------------------------------------------
                //>>START_TIME_COUNT_STATE
                case ERaceState.START_TIME_COUNT_STATE:
                    {
						//到计时的时候关闭关卡界面背景音乐
                        SoundManager.Instance.StopSound(10001);
                        // Stops the intro music and sets its volume to 0.5 on every countdown
                        // frame.
                        SoundManager.Instance.SetVolume(10001, 0.5f);
                        UpdateGameStartCounter();
                    }
                    break;

                //^-------------------------------------------------
                //>>START_RACE_STATE
                case ERaceState.END_TIME_COUNT_STATE:
                case ERaceState.START_RACE_STATE:
					//准备开始比赛的时候播放背景音乐
                    if (false == m_BgSoundPlayed)
                    {
                        SoundManager.Instance.PlayBackgroundMusic();
                        m_BgSoundPlayed = true;
                        // Runs only on the first race frame because m_BgSoundPlayed guards it.
                        // With false, this override skips stopping cars and showing ranks and only
                        // the base call runs.
                        RaceOver(false);
                        SceneUIManager.Instance.SetRaceStarted(true);
                    }

                    UpdateTime();
                    UpdateRaceData();
                    UpdateUIInRace();

                    DriveManager.Instance.Drive();

                    break;
                default:
                    break;
            }

            base.UpdateMode();
        }

        private void UpdateRaceData()
        {
            RaceSceneData.UpdateRaceData(this);
        }

        public void UpdateTime()
        {
            // Once the accumulated time reaches TotalTime it is clamped there, the state moves to
            // the result state and RaceOver(true) freezes the remaining cars. For example, 179.99
            // plus a 0.02 frame against a 180 limit stores 180.
            m_fSpendTime += Time.deltaTime;

            //>>时间到，比赛结束
            if (m_fSpendTime >= TotalTime())
            {
                m_fSpendTime = TotalTime();
                m_currentRaceState = ERaceState.GAME_OVER_RESULT_STATE;

                RaceOver(true);
            }
        }

        private void UpdateUIInRace()
        {
            // Fills the shared data field for the hero car and refreshes the HUD only if
            // RaceSceneData holds an entry for it.
            if (RaceSceneData.GetPlayerData((UInt64)TSingleton<CarManager>.Instance.GetHeroCar().ID, ref data))
            {
                SceneUIManager.Instance.ShowTime(data.SpendTime);
                SceneUIManager.Instance.ShowLap(data.ShowLaps);
                SceneUIManager.Instance.ShowSmallMap();
                SceneUIManager.Instance.ShowSlider(true);
                SceneUIManager.Instance.ShowRealtimeRank();
            }
        }

        //---------------------------------------------------------------------
		
		 private void UpdateGameStartCounter()
        {
            // Plays the countdown sound until m_fTimer reaches 5.7 or becomes the -1 end marker.
            // Cars are released once the timer passes 4.5, and it is set to -1 after 5.5. On the
            // next call the -1 check switches to START_RACE_STATE, so from about 4.5 to 5.5 the
            // race clock and driving already run inside the countdown.
            if (m_fTimer < 5.7f && m_fTimer != -1f)
            {
                SoundManager.Instance.PlaySoundEx(60004);
            }
            else
            {
                SoundManager.Instance.StopSound(60004);
            }
		
            // 比赛开始
            if (m_fTimer == -1.0f)
            {
                m_currentRaceState = ERaceState.START_RACE_STATE;

                InputManager.Instance.bTouchMode_Break = false;
            }

            m_fTimer += Time.deltaTime;

            // 显示GO! 最后一个灯熄灭
            if (m_fTimer > 5.5f)
            {
                // Checked before the 4.5 release below, so the frame that sets -1 skips the
                // release block. The cars were already released on earlier frames.
                m_fTimer = -1.0f;
            }

            // 倒计时完毕，汽车开始移动
            if (m_fTimer > 4.5f)
            {
                // 开始移动
                m_HeroCar.LockMovement(false);
                m_HeroCar.DisableKinematic ();

                for (int i = 0; i < TSingleton<CarManager>.Instance.GetCarCount(); i++)
                {
                    GameObject car = TSingleton<CarManager>.Instance.GetCarByIndex(i).gameObject;
                    if (null != car && null != car.GetComponent<NPCCar>())
                    {
                        NPCCar npcCar = car.GetComponent<NPCCar>();
                        npcCar.UnLockCarActor();
                        npcCar.DisableKinematic ();
                    }
                }

                //^-----------------------------
                //>>Start drive
                DriveManager.Instance.SetCanDrive(true);
                DriveManager.Instance.Drive();
                // A boost input read during the release window gives the hero an extra start
                // acceleration.
                if (InputManager.Instance.CheckBoost())
                {
                    AccelerateCarWhenGo();
                }

                UpdateTime();
                UpdateRaceData();
                UpdateUIInRace();
                RankMaker.Instance.Active = true;
            }

        }

        //---------------------------------------------------------------------
        void StartShowTimeCamera()
        {
            // Resets the shared timer so the sweep is measured from zero.
            ResetTimer();
            m_currentRaceState = ERaceState.MOVE_CAMMER_STATE;

            if (CameraManager.instance != null)
            {
                CameraManager.instance.Init();
                // The sweep lasts as long as the camera path reports; 20 is used only when no
                // CameraManager exists.
                fMoveCameraTime = CameraManager.instance.GetAllTime();
            }

            // 后台交换测试
            m_bFade = false;
        }

        private bool bLoadingisFinish = false;
        private float fMoveCameraTime = 20.0f;
        /// <summary>
        /// Scratch record passed by ref to RaceSceneData.GetPlayerData and written back with
        /// SetPlayerData; its contents stay valid only until the next such call.
        /// </summary>
        private PlayerData data = new PlayerData();
        void UpdateShowTimeCamera()
        {
            // The intro music starts once, on the first frame the loading panel exists and is
            // inactive.
            if (!bLoadingisFinish)
            {
                if (null != SceneUIManager.Instance.m_Loading
                    && !SceneUIManager.Instance.m_Loading.active )
                {
                    bLoadingisFinish = true;
                    SoundManager.Instance.PlaySound(10001);
                }
            }


            bool bCheckFlingFlag = InputManager.Instance.CheckSwap();
            
            
            m_fTimer += Time.deltaTime;
            
            // The sweep ends when its time runs out or a swap gesture is read, or on any later
            // camera-state frame because m_bFade stays set. It then hides the intro UI, fades the
            // music over 5, switches to the normal camera, enables fixed updates and resets the
            // timer for the countdown.
            if (m_fTimer > fMoveCameraTime || bCheckFlingFlag || m_bFade)
            {
                SceneUIManager.Instance.HideIntroUI();
                SoundManager.Instance.FadeSoundToStop (10001, 5.0f);
                if (!m_bFade)
                {
                    m_bFade = true;
                }
                if (CameraManager.instance != null)
                {
                    CameraManager.instance.ChangeNormal();
                }
                
                m_SceneRaceComp.m_bFixUpdate = true;
                
                m_currentRaceState = ERaceState.START_TIME_COUNT_STATE;
                
                SceneUIManager.Instance.InitSceneUI();
                ResetTimer();
            }
            else if (CameraManager.instance != null)
            {
                // Until the sweep ends, the camera path is advanced by hand each frame.
                CameraManager.instance.Update();	
            }
        }
		
        public override void RaceOver(bool over)
        {
            base.RaceOver(over);
            // Only a real race end stops the cars and shows the rank screen; RaceOver(false) at
            // race start only reaches the base method.
            if (over)
            {
                StopAllNPCCar();
                SceneUIManager.Instance.ShowRankUI();
            }
        }

        private void StopAllNPCCar()
        {
            for (int i = 0; i < TSingleton<CarManager>.Instance.GetCarCount(); i++)
            {
                Car TheCar = TSingleton<CarManager>.Instance.GetCarByIndex(i);
                if (null != TheCar 
                    && RaceSceneData.GetPlayerData((UInt64)TheCar.ID, ref data)
                    && !data.IsFinish)
                {
                    // Every car with data that has not finished gets a time penalty that grows
                    // with its ranking, then is marked finished. Rank 1 adds 4 + 3 + 0.17 = 7.17,
                    // rank 2 adds 8 + 6 % 4 + 0.34 = 10.34, and rank 3 adds 12 + 9 % 4 + 0.51 =
                    // 13.51.
                    data.SpendTime += data.Ranking * 4 +
                        data.Ranking * 3 % 4 +
                            data.Ranking * 0.17f;
                    data.IsFinish = true;
                    RaceSceneData.SetPlayerData((UInt64)TheCar.ID, data);
                }
            }
        }
    }
