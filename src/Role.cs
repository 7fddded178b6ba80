/*
 * Wraps one instantiated character model. One constructor clones a whole prefab; the other clones
 * a skeleton and grafts a skin mesh onto its bones by name. Both constructors attach NpcLogic or
 * RoleLogic, cache the model's renderers and fill a per-type sound table. Both do nothing when the
 * source object is null, which leaves m_RoleModel null for the guards below. Animation methods
 * drive the model's legacy Animation component, while sound methods create one AudioSource per
 * sound ID through SoundManager on first use and throttle repeats.
 */
using UnityEngine;
using System.Collections.Generic;

//角色类
public class Role
{
	public GameObject m_RoleModel;
    /// <summary>
    /// Cached once in the constructor; renderers added to the model later are not toggled by
    /// Enabled.
    /// </summary>
    private SkinnedMeshRenderer[] m_SkinMeshRenders;
    private MeshRenderer[] m_MeshRenders;
    public Transform m_Parent = null;
    /// <summary>
    /// Recorded by PlayAni and cleared by StopAni, which stops the clip named by m_CurrentName;
    /// neither method starts playback.
    /// </summary>
    public bool m_CurrentFlag;
    public string m_CurrentName;
    RoleType m_RoleType;
    private Dictionary<string, int> m_SoundMap = new Dictionary<string, int>();
    /// <summary>
    /// Last clip started by Play, which skips a clip equal to it. PlayOnly, PlayNext and PlayOther
    /// do not update it, while SetPreAniName sets it directly.
    /// </summary>
    private string m_PreAnimClipName = string.Empty;
    /// <summary>
    /// Static, so the two-second throttle in PlaySound is shared by every Role rather than kept per
    /// character.
    /// </summary>
    private static float m_LastPlaySound = 0;

    /// <summary>
    /// One AudioSource per sound ID, created on first play and reused afterwards.
    /// </summary>
    private Dictionary<int, AudioSource> m_Audios = new Dictionary<int, AudioSource>();

    public Car m_Car;
	/// <summary>
	/// Instantiates the prefab whole at the given pose. The role type is stored only when role is
	/// not null, so RoleID is 0 otherwise.
	/// </summary>
	public Role(string name, Vector3 pos, Quaternion rotation, Object role, RoleType type, bool isNpc)
	{
		
		if( null != role )
		{
            m_RoleType = type;
			//实例化对象
			m_RoleModel = GameObject.Instantiate(role,pos, rotation) as GameObject;
			m_RoleModel.name = name;
			
			//增加up脚本
            if (isNpc)
            {
                m_RoleModel.AddComponent<NpcLogic>();
            }
            else
            {
                m_RoleModel.AddComponent<RoleLogic>();
            }
			
			// Only active children are collected, since the call passes no includeInactive flag.
			m_SkinMeshRenders = m_RoleModel.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            m_MeshRenders = m_RoleModel.transform.GetComponentsInChildren<MeshRenderer>();
            InitSoundMap(type);
		}
		
	}
	
	public Role(string name, Vector3 pos, Quaternion rotation, Object skeleton, Object skin, RoleType type, bool isNpc)
	{
		if( null != skeleton )
		{
            m_RoleType = type;
            m_RoleModel = GameObject.Instantiate(skeleton, pos, rotation) as GameObject;
			m_RoleModel.name = name;

			//替换资源
            ReplaceRolePart(skin);

			//增加up脚本
            if (isNpc)
            {
                m_RoleModel.AddComponent<NpcLogic>();
            }
            else
            {
                m_RoleModel.AddComponent<RoleLogic>();
            }

			//先关闭执行动作
            if (null != m_RoleModel.animation)
            {
                m_RoleModel.animation.Stop(m_RoleModel.animation.clip.name);
            }

            // Cached after ReplaceRolePart, so the grafted part's SkinnedMeshRenderer is included.
            m_SkinMeshRenders = m_RoleModel.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            m_MeshRenders = m_RoleModel.transform.GetComponentsInChildren<MeshRenderer>();
            InitSoundMap(type);
		}
	}
    /// <summary>
    /// Keys into m_SoundMap, used by InitSoundMap and by callers of PlaySound(string).
    /// </summary>
    public static string THROW_PROP = "throw_prop";
    public static string SCREAM_LOW = "scream_low";
    public static string SCREAM_HIGH = "scream_high";
    public static string SUCCESS = "success";
    public static string FAIL = "fail";
    public static string SELECT = "select";
    public static string HAPPY_ONE = "happy_one";
    public static string HAPPY_TWO = "happy_two";
    public static string HAPPY_THREE = "happy_three";
    public static string SAY_HI = "say_hi";
    /// <summary>
    /// Each case adds the same ten keys, some of them mapped to one shared ID, and the default case
    /// repeats the ERk values. Add throws on a repeated key, so this runs only once per Role, from
    /// its constructor.
    /// </summary>
    private void InitSoundMap(RoleType type )
    {
        switch (type)
        {
            case RoleType.EBear:
                m_SoundMap.Add(SELECT, 30301);
                m_SoundMap.Add(SCREAM_LOW, 30307);
                m_SoundMap.Add(SCREAM_HIGH, 30302);
                m_SoundMap.Add(SUCCESS, 30304);
                m_SoundMap.Add(FAIL, 30310);
                m_SoundMap.Add(HAPPY_ONE, 30306);
                m_SoundMap.Add(HAPPY_TWO, 30308);
                m_SoundMap.Add(HAPPY_THREE, 30308);
                m_SoundMap.Add(THROW_PROP, 30309);
                m_SoundMap.Add(SAY_HI, 30308);
                break;
            case RoleType.EKuLa:
                m_SoundMap.Add(SELECT, 30601);
                m_SoundMap.Add(SCREAM_LOW, 30602);
                m_SoundMap.Add(SCREAM_HIGH, 30605);
                m_SoundMap.Add(SUCCESS, 30610);
                m_SoundMap.Add(FAIL, 30603);
                m_SoundMap.Add(HAPPY_ONE, 30606);
                m_SoundMap.Add(HAPPY_TWO, 30607);
                m_SoundMap.Add(HAPPY_THREE, 30608);
                m_SoundMap.Add(THROW_PROP, 30609);
                m_SoundMap.Add(SAY_HI, 30604);
                break;
            case RoleType.EMmt:
                m_SoundMap.Add(SELECT, 30405);
                m_SoundMap.Add(SCREAM_LOW, 30402);
                m_SoundMap.Add(SCREAM_HIGH, 30403);
                m_SoundMap.Add(SUCCESS, 30404);
                m_SoundMap.Add(FAIL, 30410);
                m_SoundMap.Add(HAPPY_ONE, 30406);
                m_SoundMap.Add(HAPPY_TWO, 30407);
                m_SoundMap.Add(HAPPY_THREE, 30408);
                m_SoundMap.Add(THROW_PROP, 30409);
                m_SoundMap.Add(SAY_HI, 30407);
                break;
            case RoleType.EMolele:
                m_SoundMap.Add(SELECT, 30501);
                m_SoundMap.Add(SCREAM_LOW, 30502);
                m_SoundMap.Add(SCREAM_HIGH, 30503);
                m_SoundMap.Add(SUCCESS, 30504);
                m_SoundMap.Add(FAIL, 30505);
                m_SoundMap.Add(HAPPY_ONE, 30506);
                m_SoundMap.Add(HAPPY_TWO, 30507);
                m_SoundMap.Add(HAPPY_THREE, 30508);
                m_SoundMap.Add(THROW_PROP, 30509);
                m_SoundMap.Add(SAY_HI, 30510);
                break;
            case RoleType.EMomo:
                m_SoundMap.Add(SELECT, 30101);
                m_SoundMap.Add(SCREAM_LOW, 30102);
                m_SoundMap.Add(SCREAM_HIGH, 30103);
                m_SoundMap.Add(SUCCESS, 30107);
                m_SoundMap.Add(FAIL, 30105);
                m_SoundMap.Add(HAPPY_ONE, 30106);
                m_SoundMap.Add(HAPPY_TWO, 30106);
                m_SoundMap.Add(HAPPY_THREE, 30104);
                m_SoundMap.Add(THROW_PROP, 30109);
                m_SoundMap.Add(SAY_HI, 30104);
                break;
            case RoleType.ERk:
                m_SoundMap.Add(SELECT, 30201);
                m_SoundMap.Add(SCREAM_LOW, 30202);
                m_SoundMap.Add(SCREAM_HIGH, 30205);
                m_SoundMap.Add(SUCCESS, 30204);
                m_SoundMap.Add(FAIL, 30205);
                m_SoundMap.Add(HAPPY_ONE, 30206);
                m_SoundMap.Add(HAPPY_TWO, 30207);
                m_SoundMap.Add(HAPPY_THREE, 30208);
                m_SoundMap.Add(THROW_PROP, 30209);
                m_SoundMap.Add(SAY_HI, 30210);
                break;
            default:
                m_SoundMap.Add(SELECT, 30201);
                m_SoundMap.Add(SCREAM_LOW, 30202);
                m_SoundMap.Add(SCREAM_HIGH, 30205);
                m_SoundMap.Add(SUCCESS, 30204);
                m_SoundMap.Add(FAIL, 30205);
                m_SoundMap.Add(HAPPY_ONE, 30206);
                m_SoundMap.Add(HAPPY_TWO, 30207);
                m_SoundMap.Add(HAPPY_THREE, 30208);
                m_SoundMap.Add(THROW_PROP, 30209);
                m_SoundMap.Add(SAY_HI, 30210);
                break;
        }
    }

    /// <summary>
    /// Builds a new child with its own SkinnedMeshRenderer and copies mesh and material from the
    /// first SkinnedMeshRenderer in a temporary clone of obj. It then rebinds each source bone to
    /// the first transform of the same name under the model. A bone with no match stays null in the
    /// array. Destroy removes the clone at the end of the frame.
    /// </summary>
    private void ReplaceRolePart(Object obj )
    {
        if (null != obj)
        {
            GameObject part = new GameObject(obj.name);
            part.transform.parent = m_RoleModel.transform;
            part.AddComponent<SkinnedMeshRenderer>();
            SkinnedMeshRenderer smr = part.GetComponent<SkinnedMeshRenderer>();

            GameObject tempObj = GameObject.Instantiate(obj) as GameObject;
            SkinnedMeshRenderer partmr = tempObj.GetComponentInChildren<SkinnedMeshRenderer>();

            smr.sharedMesh = partmr.sharedMesh;
            smr.sharedMaterial = partmr.sharedMaterial;
            //动画--------------------------
            Transform[] srcbones = partmr.bones;
            Transform[] bones = new Transform[srcbones.GetLength(0)];
            // Gathered after the new child was attached, so the name search also covers that
            // child.
            Transform[] alltrans = m_RoleModel.GetComponentsInChildren<Transform>();
            for (int i = 0; i < srcbones.GetLength(0); i++)
            {
                foreach (Transform temp in alltrans)
                {
                    if (temp.name.Equals(srcbones[i].name))
                    {
                        bones[i] = temp;
                        break;
                    }
                }
            }
            smr.bones = bones;
            GameObject.Destroy(tempObj);
        }
    }

    public Transform transform
    {
        get
        {
            if (null != m_RoleModel)
            {
                return m_RoleModel.transform;
            }
            return null;
        }
    }

    public int RoleID
    {
        get
        {
            return (int)m_RoleType;
        }
    }
	
	public Vector3 Position
	{
		get
		{
			if( null != m_RoleModel )
			{
			    return m_RoleModel.transform.position;
			}
			// Zero vector when there is no model; the rotation getter likewise returns an all-zero
			// quaternion, not Quaternion.identity.
			return new Vector3();
		}
		set
		{
			if( null != m_RoleModel )
			{
				m_RoleModel.transform.position = value;
			}
		}
	}
	
	public Quaternion Rotation
	{
		get
		{
			if( null != m_RoleModel )
			{
				return m_RoleModel.transform.rotation;
			}
			return new Quaternion();
		}
		set
		{
			if( null != m_RoleModel )
			{
				m_RoleModel.transform.rotation = value;
			}
		}
	}
	
	
	//设置动作状态模板
	public void SetAniState(string name)
	{
		// Makes an existing clip loop without playing it; unknown clip names are ignored.
		if(null != m_RoleModel && null != m_RoleModel.animation && null != m_RoleModel.animation.GetClip(name))
		{
			AnimationState state = m_RoleModel.animation[name];
            if (state != null)
            {
                state.wrapMode = WrapMode.Loop;
            }
		}
	}

    //播放动作，首先关闭执行动作，播放当前动作(影响动作队列)
	public void Play(string name)
	{
		// Cross-fades over 0.4 s unless name equals m_PreAnimClipName, so repeating the current
		// clip does not restart the fade. After PlayOnly or PlayNext switch clips, Play with the
		// old name is still ignored until SetPreAniName changes it.
		if(null != m_RoleModel && null != m_RoleModel.animation && null != m_RoleModel.animation.GetClip(name) 
            &&  !name.Equals( m_PreAnimClipName) )
		{
            m_RoleModel.animation.CrossFade(name, 0.4f);
            m_PreAnimClipName = name;
		}
	}
    //添加其他动画到动画播放队列
    public void PlayOther(string name)
    {
        if (null != m_RoleModel && null != m_RoleModel.animation && null != m_RoleModel.animation.GetClip(name) )
        {
            // PlayNow starts the queued 0.3 s cross-fade at once; m_PreAnimClipName is left
            // unchanged.
            m_RoleModel.animation.CrossFadeQueued(name, 0.3f, QueueMode.PlayNow);
        }
    }
	
	public void PlayAni(string name, bool flag)
    {
		m_CurrentName = name;
		m_CurrentFlag = flag;
    }
	
	//单独播放动作，先关闭执行动作，播放当前动作动作不加到队列中
	public void PlayOnly(string name)
	{
		// Forces the clip to loop and plays it, stopping other clips in its layer;
		// m_PreAnimClipName is not updated.
		if(null != m_RoleModel && null != m_RoleModel.animation && null != m_RoleModel.animation.GetClip(name))
		{
            AnimationState state = m_RoleModel.animation[name];
            if (state != null)
            {
                state.wrapMode = WrapMode.Loop;
            }
            m_RoleModel.animation.Play(name);
		}
	}
	
	public void StopAni()
	{
		if(m_CurrentName != null && m_RoleModel != null && m_RoleModel.animation != null)
		{			
			m_RoleModel.animation.Stop(m_CurrentName);
		}
		m_CurrentName = null;
		m_CurrentFlag = false;
		
	}

	public void PlayNext( string name )
	{
        // Plays the clip with its current wrap mode and no cross-fade.
        if (m_RoleModel != null && m_RoleModel.animation != null && m_RoleModel.animation.GetClip(name) != null )
		{
				m_RoleModel.animation.Play(name);
		}
	}

    /// <summary>
    /// Looks up the key's ID and plays it with priority 1; unknown keys return false.
    /// </summary>
    public bool PlaySound(string name )
    {
        if (m_SoundMap.ContainsKey(name))
        {
            return PlaySound(m_SoundMap[name], 1);
        }
        return false;
    }

    public bool PlaySound(int id, int priority )
    {
        // The sound is skipped, but reported as played, when all three hold: under 2 s have passed
        // since any Role's last sound, this role has a car whose isHero is false, and the device
        // generation is earlier than iPad2Gen. For example, a sound at 10.0 s blocks such a role
        // until 12.0 s, and each unthrottled call resets the timer.
        if (Time.time - m_LastPlaySound < 2.0f && null != m_Car && !m_Car.isHero &&
            (iPhoneSettings.generation < iPhoneGeneration.iPad2Gen))
        {
            return true;
        }
        m_LastPlaySound = Time.time;


        // If SoundManager returns no source, nothing is cached and the call returns false; the
        // next call tries again.
        if (!m_Audios.ContainsKey(id))
        {
            AudioSource source = SoundManager.Instance.AddAudio(m_RoleModel, id );
            if (null != source)
            {
                source.loop = false;
                m_Audios.Add(id, source);
            }
        }

        if (m_Audios.ContainsKey(id) && null != m_Audios[id])
        {
            //关掉当前正处于播放的声音，优先级问题
            if (m_Audios[id].audio.isPlaying)
            {
                m_Audios[id].audio.Stop();
            }
            SoundManager.Instance.PlayAudio(m_RoleModel, m_Audios[id], 1);
            return true;
        }
        return false;

    }

    /// <summary>
    /// Returns false for an ID never played on this role.
    /// </summary>
    public bool StopSound(int id )
    {
        if (m_Audios.ContainsKey(id) )
        {
            SoundManager.Instance.StopAudio( m_Audios[id]);
            return true;
        }
        return false;
    }

    public void SetPreAniName( string name )
    {
        m_PreAnimClipName = name;
    }
	
	/// <summary>
	/// RoleLogic takes precedence when both components exist. The NpcLogic setter moves the model
	/// under a non-null value and zeroes its local position.
	/// </summary>
	public Transform Parent
	{
		get
		{
            return m_Parent;
		}
		set
		{
            m_Parent = value;
			if( null != m_RoleModel )
			{
                if (null != m_RoleModel.GetComponent<RoleLogic>())
                {
                    m_RoleModel.GetComponent<RoleLogic>().Parent = value;
                }
                else if (null != m_RoleModel.GetComponent<NpcLogic>())
                {
                    m_RoleModel.GetComponent<NpcLogic>().Parent = value;
                }
				
			}
		}
	}
	
	public Animation animation
	{
		get
		{
			if( null != m_RoleModel )
			{
				return m_RoleModel.animation;
			}
			return null;
		}
	}

    /// <summary>
    /// Applies value to the cached renderers, then always turns off MeshRenderers under the child
    /// "Bip root", so enabling the role never shows those. There is no getter.
    /// </summary>
    public bool Enabled
    {
        set
        {
            if( null != m_RoleModel )
			{
                if (m_SkinMeshRenders != null)
                {
                    foreach (SkinnedMeshRenderer render in m_SkinMeshRenders)
                    {
                        render.enabled = value;
                    }
                }

                if (m_MeshRenders != null)
                {
                    foreach (MeshRenderer render in m_MeshRenders)
                    {
                        render.enabled = value;
                    }
                }
			}
            if (null != m_RoleModel && m_RoleModel.transform.FindChild("Bip root") != null)
            {
                MeshRenderer[] meshRenderers = m_RoleModel.transform.FindChild("Bip root").GetComponentsInChildren<MeshRenderer>();
                if (meshRenderers != null)
                {
                    for (int i = 0; i < meshRenderers.Length; i++)
                    {
                        meshRenderers[i].enabled = false;
                    }
                }
            }
        }      
    }
}
