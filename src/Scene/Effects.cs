using UnityEngine;

/// <summary>
/// The race's effects: the camera that draws them. The engine stand-in draws nothing, so the
/// effects keep their settings only.
/// </summary>
public class EffectManager
{
    private static EffectManager instance = null;

    public static EffectManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new EffectManager();
            }
            return instance;
        }
    }

    public static Camera sceneCamera;

    public void Init()
    {
        sceneCamera = null;
    }
}

/// <summary>
/// A pool of sprites drawn with one material.
/// </summary>
public class MgrSprite : MonoBehaviour
{
    public Material m_Material;
    public int m_iCount;
    public CameraClearFlags m_ClearFlags;

    public void Init(Material material, int count, CameraClearFlags flags)
    {
        m_Material = material;
        m_iCount = count;
        m_ClearFlags = flags;
    }
}

/// <summary>
/// The speed lines, drawn through a sprite pool while the hero boosts.
/// </summary>
public class FXSpeedy : MonoBehaviour
{
    public MgrSprite m_Sprites;
    public bool m_bShow;

    public void Init(MgrSprite sprites)
    {
        m_Sprites = sprites;
    }

    void Update()
    {
        Car hero = TSingleton<CarManager>.Instance.GetHeroCar();
        m_bShow = null != hero && null != hero.vehicle && hero.vehicle.GetBoostMode();
    }
}
