/*
 * Runs a timed race as a state machine driven by UpdateMode. Init sets up the scene's prop way
 * points, NPC cars, AI profiles and race track, freezes the cars and starts the intro camera. The
 * camera state hands over to a start countdown, which unlocks the cars and enters racing, and the
 * clock ends racing once the spent time reaches TotalTime. Ending the intro sets the scene's
 * m_bFixUpdate, which lets SceneRace run its fixed-step work. ReStartGame returns to the camera
 * state, and Uninit destroys cars 1 to 5.
 */
using UnityEngine;

internal class TimingRaceMode : RaceModeBase
{
    /// <summary>
    /// Default intro length; StartShowTimeCamera replaces it with the camera manager's total time
    /// when a camera manager exists.
    /// </summary>
    protected float fMoveCameraTime = 20;
    protected float fFadeOutAndInTime = 2;
    protected float fBeginCameraAni = 4;
    protected bool m_bFade;
    protected float m_fFadeTime;
    /// <summary>
    /// Ensures the intro sound starts only once, on the first frame the loading screen is inactive.
    /// </summary>
    bool bLoadingisFinish = false;

    public TimingRaceMode()//计时模式类
    {
       
    }

    public override void Init(SceneRace scene)
    {
        base.Init(scene);

        // Must be set before the two init calls below, which read the scene ID through it.
        m_SceneRaceComp = scene;
        InitPropWayPoints(scene.iSceneID);
        CreateNPCCars();
        // Runs after CreateNPCCars, so the car list it receives already contains the NPC cars.
        RaceTrack.PlayerAIProfileBuilder.Build(TSingleton<CarManager>.Instance.Cars,
            LocalUserInfo.Instance.TrackLevel);


        InitRaceAI();//初始化AI逻辑
        InitScenePropBox();//暂时隐藏静态道具
        StartShowTimeCamera();//镜头动画，固定路径动画
        SceneUIManager.Instance.ShowIntroUI(); //刷新UI
        m_HeroCar.LockMovement(true);//玩家赛车在镜头运动中不能移动（直接设置速度为零类似）
        m_HeroCar.EnableKinematic();      
       
        //锁住NPC赛车
        for (int i = 0; i < TSingleton<CarManager>.Instance.GetCarCount(); i++)
        {
            // Only cars carrying an NPCCar component are frozen; they stay locked and kinematic
            // until the countdown timer passes 4.5 seconds.
            GameObject npc = TSingleton<CarManager>.Instance.GetCarByIndex(i).gameObject;
            if (null != npc && null!=npc.GetComponent<NPCCar>())
            {
                NPCCar npcCar= npc.GetComponent<NPCCar>();
                npcCar.LockCarActor();
                npcCar.EnableKinematic();
            }
        }
        RaceTrack.RaceWorld.Instance.Init();

        RankMaker.Instance.StartState(RaceTrack.RaceWorld.Instance.TimingTimeLengthArray,
           RaceTrack.RaceWorld.Instance.TimingDistanceBiasArray);
        // UpdateMode and Uninit do nothing until this flag is set.
        m_Init = true;
    }

    private void InitRaceAI()
    {
        if (!RaceModeFactory.ScenePointMap.ContainsKey(m_SceneRaceComp.iSceneID))
        {
            Debug.LogError("Do not set the right scene id");
        }

        RaceTrack.RaceWorld world = RaceTrack.RaceWorld.Instance;
        RaceTrack.RaceWorldTextAssetReader rdr = new RaceTrack.RaceWorldTextAssetReader(world,
            RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].RaceTrackPath);
        // A failed read is only logged, and Init carries on.
        bool bLoad = rdr.Read();
        if(!bLoad)
        {
            Debug.LogError("AI: RaceWorld read fail!");
        }
    }

    private void InitPropWayPoints(int sceneID)
    {
        //初始化道具点
        if (!RaceModeFactory.ScenePointMap.ContainsKey(m_SceneRaceComp.iSceneID))
        {
            Debug.LogError("Do not set the right scene id: " + m_SceneRaceComp.iSceneID);
            return;
        }

        WayPoint.Instance.Init(RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].PropWay);
    }
    private void InitScenePropBox() //"Scene/Item"
    {
        string str = "Scene/Item";
        GameObject go = GameObject.Find(str);
        if (null != go)
        {
            go.active = false;
        }
    }

    

    public override void Uninit()//卸载系统销毁小车
    {
        if (!m_Init)
            return;
       
        WayPoint.Instance.Destroy();
        
        // Expects cars with IDs 1 through 5 to exist; each is destroyed through the car manager
        // before rank state and the base mode are torn down.
        for (int i = 1; i <= 5; i++)
        {
            Car car = TSingleton<CarManager>.Instance.GetCar(i);
            TSingleton<CarManager>.Instance.DestroyCar(car.gameObject);
        }
        RankMaker.Instance.UninitState();
        base.Uninit();
        m_Init = false;
    }

    public override void ReStartGame()//重新开始游戏
    {
        base.ReStartGame();
        //设置AI赛车 到开始状态
        for (int i = 1; i <= 5; i++)
        {
            Car car = TSingleton<CarManager>.Instance.GetCar(i);
            // Cars 1 to 5 go back to their start slots with zero velocity and are dropped to the
            // ground.
            car.SetPosition(StartPosition(i));
            car.SetRotation(StartRotation);
            car.SetVecGlobal(Vector3.zero);
            car.MoveToGround();            
        }
        StartShowTimeCamera();//镜头动画，固定路径动画
        m_HeroCar.LockMovement(true);
        for(int i=0;i<TSingleton<CarManager>.Instance.GetCarCount();i++)
        {
            Car car = TSingleton<CarManager>.Instance.GetCarByIndex(i);
            GameObject npc = TSingleton<CarManager>.Instance.GetCarByIndex(i).gameObject;
            // Every car except the hero has its time, lap and block counters and its finish flag
            // reset in the shared race data.
            if (null != car && car!=m_HeroCar )
            {
                PlayerData dataPlayer=new PlayerData();
                if (RaceSceneData.GetPlayerData(car.ID,ref dataPlayer))
                { 
                    dataPlayer.SpendTime=0;
                    dataPlayer.ShowLaps=0;
                    dataPlayer.CurLaps=0;
                    dataPlayer.PreBlockNum=0;
                    dataPlayer.TotalBlockNum = 0;
                    dataPlayer.IsFinish = false;
                    RaceSceneData.SetPlayerData(car.ID, dataPlayer);
                }
            }
            if (null != npc && null != npc.GetComponent<NPCCar>())
            {
                NPCCar npcCar = npc.GetComponent<NPCCar>();
                // Unlike Init, NPC cars are locked here but not made kinematic again.
                npcCar.LockCarActor();
            }
        }
    }

    public override void UpdateMode()//更新模式
    {
        if (!m_Init)
        {
            return;
        }

        switch (m_currentRaceState)
        {
            case ERaceState.MOVE_CAMMER_STATE:                
                UpdateShowTimeCamera();//更新镜头动画状态
                break;
			case ERaceState.START_TIME_COUNT_STATE:
                SoundManager.Instance.StopSound(10001);
				SoundManager.Instance.SetVolume(10001, 0.5f);
				UpdateGameStartCounter();//更新开始倒计时
			break;
			case ERaceState.END_TIME_COUNT_STATE:
			case ERaceState.START_RACE_STATE:
				// The first racing frame starts the music, calls RaceOver(false), which adds
				// nothing here beyond the base call, and tells the UI that the race has started.
				if( !m_BgSoundPlayed)
				{
					SoundManager.Instance.PlayBackgroundMusic();
					m_BgSoundPlayed = true;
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
        m_fSpendTime += Time.deltaTime;

        // The clock is clamped to TotalTime, then the state moves to the game-over result state
        // and RaceOver(true) stops the cars still running.
        if (m_fSpendTime >= TotalTime())
        {
            m_fSpendTime = TotalTime();

            m_currentRaceState = ERaceState.GAME_OVER_RESULT_STATE;
            RaceOver(true);
        }
    }

    private void UpdateUIInRace()
    {
        PlayerData player = new PlayerData();
        // The UI is refreshed only when the hero car has an entry in the race data.
        if (RaceSceneData.GetPlayerData(TSingleton<CarManager>.Instance.GetHeroCar().ID,ref player))
        {
            SceneUIManager.Instance.ShowTime(player.SpendTime);

            SceneUIManager.Instance.ShowLap(player.ShowLaps);
            SceneUIManager.Instance.ShowSmallMap();

            SceneUIManager.Instance.ShowSlider(true);


            SceneUIManager.Instance.ShowRealtimeRank();
          
        }
    }

    private void UpdateGameStartCounter()
    {
        if (m_fTimer < 5.7f && m_fTimer != -1)
        {
            SoundManager.Instance.PlaySoundEx(60004);
        }
        else
        {
            SoundManager.Instance.StopSound(60004);
        }


        // -1 marks the end of the countdown. Traced with 0.1-second frames: once the timer passes
        // 4.5, each frame unlocks the cars and runs the race updates; when it passes 5.5 it
        // becomes -1, so the next frame enters START_RACE_STATE, and the timer then reads about
        // -0.9, below 4.5, so the unlock block is skipped.
        if (m_fTimer == -1)
        {
            m_currentRaceState = ERaceState.START_RACE_STATE;
        }
            
        m_fTimer += Time.deltaTime;
        if (m_fTimer > 5.5f)
        {
            m_fTimer = -1;
        }

        // Between 4.5 and 5.5 seconds this block runs every frame, so the unlock calls repeat; a
        // true CheckBoost in this window triggers AccelerateCarWhenGo.
        if (m_fTimer > 4.5f) 
        {
            m_HeroCar.LockMovement(false);

            m_HeroCar.DisableKinematic();
           
            //解除NPC 赛车的锁
            for (int i = 0; i < TSingleton<CarManager>.Instance.GetCarCount(); i++)
            {
                GameObject npc = TSingleton<CarManager>.Instance.GetCarByIndex(i).gameObject;
                if (null != npc && null != npc.GetComponent<NPCCar>())
                {
                    NPCCar npcCar = npc.GetComponent<NPCCar>();
                    npcCar.UnLockCarActor();
                    npcCar.DisableKinematic();
                }      
            }
            

            DriveManager.Instance.SetCanDrive(true);
            DriveManager.Instance.Drive(); 
            if(InputManager.Instance.CheckBoost())
            {                
                AccelerateCarWhenGo();
            }
            UpdateTime();
            UpdateRaceData();
            UpdateUIInRace();
           
            RankMaker.Instance.Active = true;
        }
    }

    // Here we will playing some camera animation
    private void StartShowTimeCamera()
    {
        // Restarts the timer and the state so the intro plays from the beginning, on restart as
        // well as on Init.
        ResetTimer();
        m_currentRaceState = ERaceState.MOVE_CAMMER_STATE;
        if (CameraManager.instance != null)
        {
            CameraManager.instance.Init();
            fMoveCameraTime = CameraManager.instance.GetAllTime();
        }
        m_bFade = false;
    }

    private void UpdateShowTimeCamera()
    {
        // SceneRace activates m_Loading when the mode is created; the intro sound waits until it
        // has been hidden.
        if (!bLoadingisFinish && null != SceneUIManager.Instance.m_Loading
            && !SceneUIManager.Instance.m_Loading.active)
        {
            bLoadingisFinish = true;
            SoundManager.Instance.PlaySound(10001);
        }
        bool bSkip = InputManager.Instance.CheckSwap();
        m_fTimer += Time.deltaTime;

        // The bSkip input or a latched m_bFade ends the intro early. The fixed-update flag set
        // here lets SceneRace start its fixed-step work, and the timer is reset so the countdown
        // starts from its reset value.
        if (m_fTimer > fMoveCameraTime || bSkip || m_bFade)
        {
            SceneUIManager.Instance.HideIntroUI();
            SoundManager.Instance.FadeSoundToStop(10001, 5);//平滑渐退背景声音
            if (!m_bFade)
            {
                m_bFade = true;
            }
            if (CameraManager.instance != null)
            {
                CameraManager.instance.ChangeNormal();
            }
            m_SceneRaceComp.m_bFixUpdate = true;
            m_currentRaceState = ERaceState.START_TIME_COUNT_STATE;//接下来是倒计时状态
            SceneUIManager.Instance.InitSceneUI();//刷新UI
            ResetTimer();
            return;
        }
        if (CameraManager.instance != null)
        {
            CameraManager.instance.Update();
        }
    }

    public override void RaceOver(bool over)
    {
        base.RaceOver(over);
        // Only a finished race stops the cars and shows the ranking; false goes to the base call
        // alone.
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
            Car car = TSingleton<CarManager>.Instance.GetCarByIndex(i);
            if (null != car)
            {
                PlayerData dataPlayer= new PlayerData();
                if (RaceSceneData.GetPlayerData(car.ID,ref dataPlayer)&&!dataPlayer.IsFinish)
                {
                    // Cars still running get extra time from their ranking: Ranking 2 adds 2*4 +
                    // (2*3 % 4) + 2*0.17 = 8 + 2 + 0.34 = 10.34, and the car is then marked
                    // finished.
                    dataPlayer.SpendTime += (dataPlayer.Ranking * 4 + dataPlayer.Ranking * 3 % 4 + dataPlayer.Ranking * 0.17f);
                    dataPlayer.IsFinish = true;
                    RaceSceneData.SetPlayerData(car.ID, dataPlayer);
                }
            }
        }
    }
    
}
