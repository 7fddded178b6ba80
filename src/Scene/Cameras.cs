using UnityEngine;

/// <summary>
/// The intro camera of a track, on the scene's main camera: it flies from high over the track down
/// to behind the start grid, then hands over to the follow camera.
/// </summary>
public class CameraManager : MonoBehaviour
{
    public static CameraManager instance = null;

    private float m_fTime = 0;
    private bool m_bIntro = false;
    private const float INTRO_TIME = 8.0f;

    void Awake()
    {
        instance = this;
    }

    public bool InIntro
    {
        get { return m_bIntro; }
    }

    public void Init()
    {
        m_fTime = 0;
        m_bIntro = true;
    }

    public void UnInit()
    {
        m_bIntro = false;
    }

    public float GetAllTime()
    {
        return INTRO_TIME;
    }

    public void ChangeNormal()
    {
        m_bIntro = false;
    }

    public void Update()
    {
        if (!m_bIntro)
        {
            return;
        }
        m_fTime += Time.deltaTime;
        GameObject startLine = GameObject.Find("StartLine");
        Vector3 grid = null != startLine ? startLine.transform.position : Vector3.zero;
        Vector3 high = grid + new Vector3(-60, 80, 60);
        Vector3 behind = grid + new Vector3(0, 4, -20);
        transform.position = Vector3.Lerp(high, behind, m_fTime / INTRO_TIME);
        transform.rotation = Quaternion.LookRotation(grid - transform.position);
    }
}

/// <summary>
/// The follow camera: after each physics step it works out where behind and above the hero it
/// should be, and each frame it moves part of the way there.
/// </summary>
public class SmoothCameraWithBumper : MonoBehaviour
{
    public static SmoothCameraWithBumper Instance = null;

    public float distance = 8.0f;
    public float height = 3.0f;
    private Vector3 m_Wanted;

    void Awake()
    {
        Instance = this;
    }

    private bool Follow(out Car hero)
    {
        hero = TSingleton<CarManager>.Instance.GetHeroCar();
        return null != hero && !(null != CameraManager.instance && CameraManager.instance.InIntro);
    }

    public void ResetCamera()
    {
        Car hero;
        if (Follow(out hero))
        {
            FixedUpdateEx();
            transform.position = m_Wanted;
            transform.rotation = Quaternion.LookRotation(hero.transform.position - m_Wanted);
        }
    }

    public void FixedUpdateEx()
    {
        Car hero;
        if (Follow(out hero))
        {
            float scale = FollowCamera.Instance.Scale;
            m_Wanted = hero.transform.position - hero.transform.forward * distance * scale + Vector3.up * height;
        }
    }

    public void UpdateEx()
    {
        Car hero;
        if (Follow(out hero))
        {
            transform.position = Vector3.Lerp(transform.position, m_Wanted, 0.5f);
            transform.rotation = Quaternion.LookRotation(hero.transform.position - transform.position);
        }
    }
}

/// <summary>
/// The follow camera's distance: a boost pulls it in to the scale given.
/// </summary>
public class FollowCamera
{
    private static FollowCamera instance = null;

    public static FollowCamera Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new FollowCamera();
            }
            return instance;
        }
    }

    public float Scale = 1.0f;

    public void ShiftScaleAdjust(bool shift, float scale)
    {
        Scale = shift ? scale : 1.0f;
    }
}
