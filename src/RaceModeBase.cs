/*
 * Sets up, updates and tears down a race scene for the concrete race modes. Init must run first.
 * It initializes the prop, car and role managers and registers the scene's colliders and death
 * trigger. It then reads the start grid from the "StartLine" object, builds the effect root, calls
 * the overridable CreatePlayerCar and attaches the smoothing camera. StartPosition and
 * StartRotation hand the recorded grid to car creation and to ReStartGame. Per-scene lap, time and
 * block limits come from the static table that RaceModeFactory loads, with fixed fallbacks for
 * scenes that have no entry.
 */
using UnityEngine;
using System.Collections.Generic;
using RaceTrack;

/// <summary>
/// State shared with derived modes: m_HeroCar is set by CreatePlayerCar and then dereferenced by
/// RaceOver, ReStartGame and Uninit. m_currentRaceState and m_fTimer drive UpdateUI.
/// </summary>
internal abstract class RaceModeBase : IRaceMode
{
    //是否已经初始化
    protected bool m_Init = false;
    //上一个游戏时刻
    protected float m_LastGameTime;
    //起始点列表
    protected List<Vector3> m_lstStartPoints = new List<Vector3>();
    //主角
    protected HeroCar m_HeroCar = null;
    //车子特效管理组件
    protected GameObject m_CarEffect;

    protected GameObject m_MainCamera = null;
            
    //游戏场景的初始化类
    protected SceneRace m_SceneRaceComp;

    /// <summary>
    /// Set by RaceOver and cleared by ReStartGame. The end-of-race actions in RaceOver run only
    /// when this flag changes from false to true.
    /// </summary>
    protected bool m_RaceOver;
    protected bool m_BgSoundPlayed;
    protected float m_fSpendTime;

    protected Quaternion m_kStartRotation;  //起始旋转信息
    
    public ERaceState m_currentRaceState = ERaceState.INVAID_STATE;     // 当前比赛状态
    /// <summary>
    /// Countdown clock read by UpdateUI. ResetTimer sets it back to 0, and nothing in this class
    /// advances it.
    /// </summary>
    protected float m_fTimer = 0;                                       //  定时器
    /// <summary>
    /// One-shot guard for AccelerateCarWhenGo. ReStartGame does not clear it, so a restarted race
    /// gets no second boost from that method.
    /// </summary>
    protected bool m_InitAccelerate = false; 
    //////////////////////////////////////////////////////////////////////////
    //PUBLIC 方法
    public virtual void Init(SceneRace scene)
    {
        // Stored before anything else because TotalBlockNum, TotalTime, TotalLap and
        // LocateBlockNum all look up m_SceneRaceComp.iSceneID.
        m_SceneRaceComp = scene;
        
        //初始化图标类
        TSingleton<PropManager>.Instance.Init();
        
        //初始化车辆管理类
        TSingleton<CarManager>.Instance.Init();

        RoleFactory.Instance.Init();

        //reallocate mem
        RandomPickProp.Instance.Init();

        //碰撞数据创建
        InitCollidersData();

        //地形的加载是在场景加载的时候，在本方法之前就已经加载了地形

        //加载触发
        InitTriggers();
        
        //计算比赛起点信息
        InitStartPosition();
        // Effects are installed before the cars are created, so each car's Init receives the
        // effect root m_CarEffect.
        InstallEffects();
        //子类可以在该方法里创建玩家角色和NPC角色
        CreatePlayerCar();

        //取得主摄像机
        m_MainCamera = GameObject.Find("MainCamera");

        // The camera script is added here and only fetched by ReStartGame, so ReStartGame depends
        // on Init having run. If no object is named "MainCamera", Find returns null and
        // AddComponent throws.
        SmoothCameraWithBumper smoothCam = m_MainCamera.AddComponent<SmoothCameraWithBumper>();
        smoothCam.ResetCamera();
        //禁用手机水平旋转
        Engine.DisableAutoRotate();

        // Releases assets that nothing references any more once setup is done.
        Resources.UnloadUnusedAssets();

    }

    /// <summary>
    /// Creates the hero in car slot 0 at start point 0. The car model is taken from the local
    /// user's CarId, and the role from UserId cast to RoleType. m_HeroCar is assigned only when
    /// CreateCar returns a car.
    /// </summary>
    protected virtual void CreatePlayerCar()
    {
        UserInfo userInfo = LocalUserInfo.Instance.UserInfo;

        GameObject car = TSingleton<CarManager>.Instance.CreateCar(
                                    0,
                                    CarLogicType.RT_HERO,
                                    "LocalPlayer",
                                    StartPosition(0),
                                    StartRotation,
                                    (CarModeType)userInfo.CarId);

        if (null != car)
        {
            HeroCar heroCar = car.GetComponent<HeroCar>();

            heroCar.Init(0, m_CarEffect);

            m_HeroCar = heroCar;

            // Every car gets the same fixed mass; CreateNPCCars sets 1000 as well.
            car.rigidbody.mass = 1000.0f;

            heroCar.MoveToGround();

            // Reads back slot 0 from the manager, the index passed to CreateCar above, so that the
            // compositer receives the manager's object.
            GameObject carobj = TSingleton<CarManager>.Instance.GetCar(0).gameObject;

            Role heroRole = RoleFactory.Instance.CreateRole(
                "LocalPlayer",
                new Vector3(0.0f, 0.0f, 0.0f),
                new Quaternion(),
                (RoleType)userInfo.UserId);

            RoleCarCompositerFactory.Instance.CreateCompositer(heroRole, carobj, true);
        }
        else
        {
            // On failure the method only logs, and m_HeroCar stays null. Later calls that
            // dereference it will then throw.
            Debug.LogError("PlayerCar is null, please check");
        }
    }

    /// <summary>
    /// Fills car slots 1 to 5. For each slot it picks the first character in the fixed order RK,
    /// Bear, Molele, RADI/Mmt, KuLa, Momo that is neither the player's car nor already used.
    /// Example: if the player drives CAR_BEAR, the slots get RK, Molele, RADI, KuLa, Momo. If the
    /// player's car is none of the six, Momo is left out.
    /// </summary>
    protected void CreateNPCCars()
    {
        // Maps each slot index to its RoleType. It serves both to skip characters already taken
        // and to pick each NPC's role in the second loop.
        Dictionary<int, RoleType> newDict = new Dictionary<int, RoleType>();
        UserInfo userInfo = LocalUserInfo.Instance.UserInfo;
        for (int i = 1; i < 6; i++)
        {
            // Each branch pairs a car model with a role: CAR_RK/ERk, CAR_BEAR/EBear,
            // CAR_MOLELE/EMolele, CAR_RADI/EMmt, CAR_KULA/EKuLa and CAR_MOMO/EMomo. The player
            // check uses the car id, while the duplicate check uses the role.
            if (userInfo.CarId != (int)CarModeType.CAR_RK && !newDict.ContainsValue(RoleType.ERk))
            {
                TSingleton<CarManager>.Instance.CreateCar(
                        i,
                        CarLogicType.RT_NPC,
                        "NPC_RK",
                        StartPosition(i),
                        StartRotation,
                        CarModeType.CAR_RK);
                newDict.Add(i, RoleType.ERk);
            }
            else if (userInfo.CarId != (int)CarModeType.CAR_BEAR && !newDict.ContainsValue(RoleType.EBear))
            {
                TSingleton<CarManager>.Instance.CreateCar(
                        i,
                        CarLogicType.RT_NPC,
                        "NPC_FRED",
                        StartPosition(i),
                        StartRotation,
                        CarModeType.CAR_BEAR);
                newDict.Add(i, RoleType.EBear);
            }
            else if (userInfo.CarId != (int)CarModeType.CAR_MOLELE && !newDict.ContainsValue(RoleType.EMolele))
            {
                TSingleton<CarManager>.Instance.CreateCar(
                        i,
                        CarLogicType.RT_NPC,
                        "NPC_LELE",
                        StartPosition(i), StartRotation,
                        CarModeType.CAR_MOLELE);
                newDict.Add(i, RoleType.EMolele);
            }
            else if (userInfo.CarId != (int)CarModeType.CAR_RADI && !newDict.ContainsValue(RoleType.EMmt))
            {
                TSingleton<CarManager>.Instance.CreateCar(
                        i,
                        CarLogicType.RT_NPC,
                        "NPC_MMT",
                        StartPosition(i),
                        StartRotation,
                        CarModeType.CAR_RADI);
                newDict.Add(i, RoleType.EMmt);
            }
            else if (userInfo.CarId != (int)CarModeType.CAR_KULA && !newDict.ContainsValue(RoleType.EKuLa))
            {
                TSingleton<CarManager>.Instance.CreateCar(
                        i,
                        CarLogicType.RT_NPC,
                        "NPC_KULA",
                        StartPosition(i),
                        StartRotation,
                        CarModeType.CAR_KULA);
                newDict.Add(i, RoleType.EKuLa);
            }
            else if (userInfo.CarId != (int)CarModeType.CAR_MOMO && !newDict.ContainsValue(RoleType.EMomo))
            {
                TSingleton<CarManager>.Instance.CreateCar(
                        i,
                        CarLogicType.RT_NPC,
                        "NPC_MOMO",
                        StartPosition(i),
                        StartRotation,
                        CarModeType.CAR_MOMO);
                newDict.Add(i, RoleType.EMomo);
            }
        }

        // Starts at 1 to skip the hero in slot 0. Every slot the manager reports must have an
        // entry in newDict, or newDict[i] throws KeyNotFoundException.
        for (int i = 1;i<TSingleton<CarManager>.Instance.GetCarCount();i++)
        {
            GameObject car = TSingleton<CarManager>.Instance.GetCar(i).gameObject;
            if (null != car)
            {
                NPCCar npcCar = car.GetComponent<NPCCar>();

                npcCar.Init(i, m_CarEffect);

                car.rigidbody.mass = 1000.0f;

                npcCar.MoveToGround();

                Role npcRole = RoleFactory.Instance.CreateNpcRole(
                       "NPC",
                       new Vector3(0.0f, 0.0f, 0.0f),
                       new Quaternion(),
                       newDict[i]);
                RoleCarCompositerFactory.Instance.CreateCompositer(npcRole, car, false);
            }
        }
    }

    /// <summary>
    /// Registers scene geometry with CollisionLayer group by group. Road and speed meshes go on the
    /// ground layer, guardrails on the gardbar layer, trees on the tree layer, props as obstacles,
    /// and two water meshes as terrain bodies. A group whose object is not found is skipped
    /// silently.
    /// </summary>
    private void InitCollidersData()
    {
        GameObject colliders = GameObject.Find("Colliders/Road");
        if (colliders != null)
        {
            // GetComponentsInChildren also includes the root object and, by default, only active
            // components.
            MeshCollider[] roads = colliders.transform.GetComponentsInChildren<MeshCollider>();
            if (roads != null)
            {
                
                foreach (MeshCollider road in roads)
                {
                    CStaticCollisionBody kCollider = new CStaticCollisionBody(road.gameObject, EnmCollisionLayer.CL_GROUND);
                    CollisionLayer.Instance.AddCollider(kCollider);
                }
            }
        }

        GameObject speedColliders = GameObject.Find("Scene/speed");
        if (speedColliders != null)
        {
            MeshCollider[] speedroads = speedColliders.transform.GetComponentsInChildren<MeshCollider>();
            if (speedroads != null)
            {

                foreach (MeshCollider road in speedroads)
                {
                    CStaticCollisionBody kCollider = new CStaticCollisionBody(road.gameObject, EnmCollisionLayer.CL_GROUND);
                    CollisionLayer.Instance.AddCollider(kCollider);
                }
            }
        }

        GameObject gardbarColliders = GameObject.Find("Colliders/Gardbar");
        if (gardbarColliders != null)
        {
            // Guardrails and trees take any Collider type, not only MeshColliders. They are also
            // retagged, and Unity throws if a tag is not defined in the project's tag list.
            Collider[] coll = gardbarColliders.transform.GetComponentsInChildren<Collider>();
            if (coll != null)
            {

                foreach (Collider c in coll)
                {
                    CStaticCollisionBody kCollider = new
                        CStaticCollisionBody(c.gameObject, EnmCollisionLayer.CL_GARDBAR);
                    CollisionLayer.Instance.AddCollider(kCollider);
                    c.tag = "COL_GARDBAR";
                }
            }
        }

        GameObject treeColliders = GameObject.Find("Colliders/tree");
        if (treeColliders != null)
        {
            Collider[] coll = treeColliders.transform.GetComponentsInChildren<Collider>();
            if (coll != null)
            {

                foreach (Collider c in coll)
                {
                    // Trees are the only group that passes a third argument, 2.0f.
                    CStaticCollisionBody kCollider = new CStaticCollisionBody(
                        c.gameObject,
                        EnmCollisionLayer.CL_TREE,
                        2.0f);
                    CollisionLayer.Instance.AddCollider(kCollider);
                    c.tag = "Tree";
                }
            }
        }


        GameObject propsColliders = GameObject.Find("Colliders/Props");
        if (propsColliders != null)
        {
            MeshCollider[] props = propsColliders.transform.GetComponentsInChildren<MeshCollider>();
            if (props != null)
            {

                foreach (MeshCollider prop in props)
                {
                    CStaticCollisionBody kCollider = new
                        CStaticCollisionBody(prop.gameObject, EnmCollisionLayer.CL_OBSTACLE);
                    CollisionLayer.Instance.AddCollider(kCollider);
                }
            }
        }

        GameObject waterColliders1 = GameObject.Find("water/waterblack");
        if (waterColliders1 != null)
        {
            MeshCollider mc = waterColliders1.transform.GetComponent<MeshCollider>();
            if (null != mc)
            {
                // Water uses only the MeshCollider on the named object itself, not on its
                // children, and registers it as a terrain body. Black water goes on the deep layer
                // and blue water on the shallow layer.
                CTerrainCollisionBody kCollider = new CTerrainCollisionBody(mc.gameObject, EnmCollisionLayer.CL_DEEPWATER);
                CollisionLayer.Instance.AddCollider(kCollider);
            }
        }

        GameObject waterColliders2 = GameObject.Find("water/waterblue");
        if (waterColliders2 != null)
        {
            MeshCollider mc = waterColliders2.transform.GetComponent<MeshCollider>();
            if (null != mc)
            {
                CTerrainCollisionBody kCollider = new CTerrainCollisionBody(mc.gameObject, EnmCollisionLayer.CL_SHALLOWWATER);
                CollisionLayer.Instance.AddCollider(kCollider);
            }
        }
    }

    /// <summary>
    /// Attaches ClipDeathCollider to the DeathCollide object only when that object carries its own
    /// MeshCollider; otherwise nothing is attached.
    /// </summary>
    private void InitTriggers()
    {
        GameObject triggerColliders = GameObject.Find("Colliders/DeathCollide");
        if (triggerColliders != null)
        {
            MeshCollider trigger = triggerColliders.transform.GetComponent<MeshCollider>();
            if (null != trigger)
            {
                trigger.gameObject.AddComponent<ClipDeathCollider>();
            }
        }
    }

    /// <summary>
    /// Builds the FX_Root hierarchy that CreatePlayerCar and CreateNPCCars pass to each car's Init.
    /// FX_Speedy is bound to the FX_MgrSprite manager, so the sprite manager must exist first.
    /// </summary>
    private void InstallEffects()
    {
        Object[] objs = Object.FindObjectsOfType(typeof(Camera));
        foreach (Camera cama in objs)
        {
            // Takes the first camera found with depth at most -1. FindObjectsOfType returns
            // objects in no fixed order, so with several such cameras the choice is not fixed. If
            // none qualifies, EffectManager.sceneCamera keeps its previous value.
            if (cama.depth <= -1)
            {
                EffectManager.sceneCamera = cama;
                break;
            }
        }

        m_CarEffect = new GameObject("FX_Root");
        GameObject fxObject = new GameObject("FX_MgrShadow");
        fxObject.transform.parent = m_CarEffect.transform;

        fxObject = new GameObject("FX_MgrSprite");
        fxObject.transform.parent = m_CarEffect.transform;
        // Shader.Find returns only shaders included in the build; if it finds nothing, the shader
        // asset under Resources is tried instead.
        Shader fxshader = Shader.Find(".Garvobex/Sprite");
        if (null == fxshader)
        {
            fxshader = Resources.Load("Shader/Sprite") as Shader;
        }
        Material material = new Material(fxshader);
        Texture2D t2d = Resources.Load("Effects/texture/Speedy") as Texture2D;
        material.SetTexture("_MainTex", t2d);
        MgrSprite mgrSprite = fxObject.AddComponent<MgrSprite>();
        mgrSprite.Init(material, 32, CameraClearFlags.Nothing);

        fxObject = new GameObject("FX_Speedy");
        fxObject.transform.parent = m_CarEffect.transform;
        FXSpeedy speedy = fxObject.AddComponent<FXSpeedy>();
        speedy.Init(mgrSprite);
    }

    public Quaternion StartRotation
    {
        get { return this.m_kStartRotation; }
    }

    public bool GetRaceOver()
    {
        return m_RaceOver;
    }

    /// <summary>
    /// Each child of StartLine, in sibling order, becomes one start point, so car slot i starts at
    /// child i. All cars share the parent's rotation. If StartLine is missing, the .transform
    /// access throws.
    /// </summary>
    private void InitStartPosition()
    {
        //取得起始位置点
        m_lstStartPoints.Clear();
        Transform tm = GameObject.Find("StartLine").transform;
        m_kStartRotation = tm.rotation;

        for (int i = 0; i < tm.GetChildCount(); i++)
        {
            m_lstStartPoints.Add(tm.GetChild(i).position);
        }
    }

    public int StartPositionCount
    {
        get { return m_lstStartPoints.Count;}
    }

    /// <summary>
    /// Clamps the index instead of failing. With 4 points, 5 becomes 3 and -2 becomes 0, so extra
    /// cars share the last point. With no points, idx ends at -1 and the indexer throws
    /// ArgumentOutOfRangeException.
    /// </summary>
    public Vector3 StartPosition(int idx)
    {
        if (idx < 0)
        {
            idx = 0;
        }
        if (idx >= m_lstStartPoints.Count)
        {
            idx = m_lstStartPoints.Count - 1;
        }

        return m_lstStartPoints[idx];
    }

    /// <summary>
    /// Undoes Init: cameras, colliders, the hero car, props, world and height map, then the
    /// managers. It also restores auto-rotate, which Init disabled. m_HeroCar must be non-null.
    /// </summary>
    public virtual void Uninit()
    {
        //释放相机
        if (CameraManager.instance != null)
        {
            CameraManager.instance.UnInit();
        }

        //释放碰撞
        CollisionLayer.Instance.RemoveAllColliders();

        TSingleton<CarManager>.Instance.DestroyCar(m_HeroCar.gameObject);
        
        TSingleton<PropManager>.Instance.Clear();

        RaceTrack.RaceWorld.Instance.Uninit();

        HeightMapManager.Instance.UnInit();
        Engine.EnableAutoRotate();

        //清理道具管理类实例
        TSingleton<PropManager>.Instance.UnInit();
        TSingleton<CarManager>.Instance.UnInit();

        RoleFactory.Instance.UnInit();

        m_Init = false;

        Resources.UnloadUnusedAssets();

    }

	/// <summary>
	/// Per-frame step: cars are updated before monsters, and both calls sit inside the profiling
	/// bracket.
	/// </summary>
	public virtual void UpdateMode()
    {
        //工具
		Utility.CPU_Profile_Begin_X ();
		TSingleton<CarManager>.Instance.Update();
		RaceTrack.RaceWorld.Instance.UpdateMonsters();
		Utility.CPU_Profile_End_X ("CarManager.update = ");
    }

    //点位配置：总计块数
    public int TotalBlockNum()
    {
        // The three getters below fall back to 3 blocks, 1000 time units and 3 laps when the table
        // is missing or has no entry for this scene.
        if (RaceModeFactory.ScenePointMap != null && RaceModeFactory.ScenePointMap.ContainsKey(m_SceneRaceComp.iSceneID))
        {
            return RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Total_Blocks;
        }
        return 3;
    }

    //点位配置：总计时间
    public float TotalTime()
    {
        if (RaceModeFactory.ScenePointMap != null && RaceModeFactory.ScenePointMap.ContainsKey(m_SceneRaceComp.iSceneID))
        {
            return RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Total_Time;
        }
        return 1000;
    }

    //点位配置：总计圈数
    public int TotalLap()
    {
        if (RaceModeFactory.ScenePointMap != null && RaceModeFactory.ScenePointMap.ContainsKey(m_SceneRaceComp.iSceneID))
        {
            return RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Total_Laps;
        }
        return 3;
    }

    public float LastGameTime{
        get 
        {
            return m_LastGameTime;
        }
        set
        {
            m_LastGameTime = value;
        }
    }

    //点位配置
    public int LocateBlockNum(Vector2 pos)
    {
        // pos.x is compared with the X bounds and pos.y with the Z bounds. Each range excludes its
        // minimum and includes its maximum, and block one wins where the two overlap. Example:
        // with block one X (0,100] and Z (0,50], (100,50) gives 1 and (0,10) falls through.
        // Outside both blocks the result is 3; without config it is 0.
        if (!(RaceModeFactory.ScenePointMap != null && RaceModeFactory.ScenePointMap.ContainsKey(m_SceneRaceComp.iSceneID)))
        {
            return 0;
        }

        if (pos.x <= RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Blk_One_MaxX
            && pos.x > RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Blk_One_MinX
            && pos.y <= RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Blk_One_MaxZ
            && pos.y > RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Blk_One_MinZ)
        {
            return 1;
        }

        if (pos.x <= RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Blk_Two_MaxX
            && pos.x > RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Blk_Two_MinX
            && pos.y <= RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Blk_Two_MaxZ
            && pos.y > RaceModeFactory.ScenePointMap[m_SceneRaceComp.iSceneID].Blk_Two_MinZ)
        {
            return 2;
        }

        return 3;
    }

    public virtual void RaceOver(bool over)
    {
        // The end actions run only on the first call with over set to true. Later true calls only
        // reassign the flag.
        if (over && !m_RaceOver)
        {
            PlayerData playerData;
            playerData = new PlayerData();

            // Works on a copy of the hero's record and writes it back with SetPlayerData when it
            // is changed.
            if (RaceSceneData.GetPlayerData((ulong)m_HeroCar.ID, ref playerData))
            {
                string str = string.Empty;
                // The suffix chooses the character's win/lose animation. Roles other than Momo,
                // RK, KuLa and Molele get no suffix and play plain "win" or "lose".
                if (m_HeroCar.GetRole(0).RoleID == (int)RoleType.EMomo)
                {
                    str = "_mo";
                }
                else if(m_HeroCar.GetRole(0).RoleID == (int)RoleType.ERk)
                {
                    str = "_RK";
                }
                else if (m_HeroCar.GetRole(0).RoleID == (int)RoleType.EKuLa)
                {
                    str = "_kula";
                }
                else if(m_HeroCar.GetRole(0).RoleID == (int)RoleType.EMolele)
                {
                    str = "_molele";
                }

                SoundManager.Instance.StopAllSound();
                // IsFinish is tested before it is set further down. A hero whose record is not yet
                // marked finished therefore plays the lose animation even at Ranking 1.
                if (playerData.Ranking <= 1 && playerData.IsFinish)
                {
                    m_HeroCar.PlayAniOnly("win" + str);
                    m_HeroCar.GetRole(0).PlaySound(Role.SUCCESS);
                }
                else
                {
                    m_HeroCar.PlayAniOnly("lose" + str);
                    m_HeroCar.GetRole(0).PlaySound(Role.FAIL);
                }

                // 只能有一方触发
                if(playerData.IsFinish == false)
                {
                    // Adds a rank-based time for a hero who had not finished: Ranking*4 +
                    // (Ranking*3)%4 + Ranking*0.17. Example: Ranking 3 gives 12 + 1 + 0.51 =
                    // 13.51. Ranking 2 gives 8 + 2 + 0.34 = 10.34.
                    playerData.SpendTime  += playerData.Ranking * 4 + (playerData.Ranking * 3) % 4 + playerData.Ranking * 0.17f; 
                    playerData.IsFinish = true;
                    RaceSceneData.SetPlayerData((ulong)m_HeroCar.ID, playerData);
                }
                TSingleton<PropManager>.Instance.DestroyPropBox();
            }

            // Movement is locked even when the hero's record could not be read.
            m_HeroCar.LockMovement(true);
        }

        // Assigned on every call, so RaceOver(false) clears the flag without running any end
        // action.
        m_RaceOver = over;
    }

    /// <summary>
    /// Puts the hero back on start point 0 with zero velocity and resets the camera, the hero's
    /// record and both timers. The race state is left unchanged.
    /// </summary>
    public virtual void ReStartGame()
    {
        m_RaceOver = false;

        m_HeroCar.SetPosition(StartPosition(0));
        m_HeroCar.SetRotation(StartRotation);
        m_HeroCar.SetVecGlobal(Vector3.zero);
        m_HeroCar.MoveToGround();

        m_MainCamera = GameObject.Find("MainCamera");
        SmoothCameraWithBumper smoothCam = m_MainCamera.GetComponent<SmoothCameraWithBumper>();

        smoothCam.ResetCamera();

        if (null != m_HeroCar)
        {
            PlayerData playerData;
            playerData = new PlayerData();
            // Only an existing record is reset; if the hero has none, nothing is created.
            if (RaceSceneData.GetPlayerData((ulong)m_HeroCar.ID, ref playerData))
            {
                playerData.SpendTime = 0;
                playerData.ShowLaps = 0;
                playerData.CurLaps = 0;
                playerData.PreBlockNum = 0;
                playerData.TotalBlockNum = 0;
                playerData.IsFinish = false;
                RaceSceneData.SetPlayerData((ulong)m_HeroCar.ID, playerData);
            }
        }

        m_fSpendTime = 0;
        ResetTimer();
    }

    // 重置定时器
    protected void ResetTimer()
    {
        m_fTimer = 0;
    }

    public virtual void UpdateUI()
    {
        switch (m_currentRaceState)
        {
            case ERaceState.START_TIME_COUNT_STATE:
                
                int iTime = 0;

                if (m_fTimer > 0)
                {
                    // Integer truncation maps the timer to a countdown digit. Example: 0.4 shows
                    // 3, 1.6 shows 2, 3.1 shows 1 and 4.6 shows 0. A timer of exactly 0 changes
                    // nothing; a negative timer hides the countdown.
                    iTime = 3 - (int)(m_fTimer / 1.5f);
                    SceneUIManager.Instance.CountDown(iTime);
                }
                else if (m_fTimer < 0)
                {
                    SceneUIManager.Instance.DisableCountDown();
                }

                break;
            default:
                break;
        }
    }

    public bool Inited
    {
        get { return m_Init; }
    }

    //开始倒计时
    public virtual void BeginCountTime()
    {
    }

    /// <summary>
    /// Only changes the state; the race-over handling lives in RaceOver.
    /// </summary>
    public virtual void FinishRace()
    {
        m_currentRaceState = ERaceState.END_RACE_STATE;
    }

    protected void AccelerateCarWhenGo()
    {
        if (!m_InitAccelerate)
        {
            // The flag is set before the hero car is checked. If no hero exists on the first call,
            // the boost is never applied later.
            m_InitAccelerate = true;
            Car playerCar = TSingleton<CarManager>.Instance.GetHeroCar();
            if (null != playerCar)
            {
                playerCar.AccelerateCar(0.5f);
            }
        }
    }
}
