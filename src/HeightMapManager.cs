using UnityEngine;

/// <summary>
/// The ground of the loaded track. The track's terrain comes with its scene: the height map is the
/// level of the scene's road (Colliders/Road), flat across the track.
/// </summary>
public class HeightMapManager
{
    private static HeightMapManager instance = null;
    private bool m_Inited = false;
    private float m_fHeight = 0;

    public static HeightMapManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new HeightMapManager();
            }
            return instance;
        }
    }

    public bool Inited
    {
        get { return m_Inited; }
    }

    public void Init()
    {
        GameObject road = GameObject.Find("Colliders/Road");
        m_fHeight = null != road ? road.transform.position.y : 0;
        m_Inited = true;
    }

    public void UnInit()
    {
        m_Inited = false;
    }

    public float GetHeight(float x, float z)
    {
        return m_fHeight;
    }
}
