using System.Collections.Generic;
using UnityEngine;

public enum EnmCollisionLayer
{
    CL_GROUND,
    CL_GARDBAR,
    CL_TREE,
    CL_OBSTACLE,
    CL_DEEPWATER,
    CL_SHALLOWWATER,
}

/// <summary>
/// A scene object that takes part in collisions, on its layer.
/// </summary>
public class CCollisionBody
{
    public GameObject m_Object;
    public EnmCollisionLayer m_Layer;

    public CCollisionBody(GameObject obj, EnmCollisionLayer layer)
    {
        m_Object = obj;
        m_Layer = layer;
    }
}

public class CStaticCollisionBody : CCollisionBody
{
    public float m_fRadius;

    public CStaticCollisionBody(GameObject obj, EnmCollisionLayer layer)
        : base(obj, layer)
    {
    }

    public CStaticCollisionBody(GameObject obj, EnmCollisionLayer layer, float radius)
        : base(obj, layer)
    {
        m_fRadius = radius;
    }
}

public class CTerrainCollisionBody : CCollisionBody
{
    public CTerrainCollisionBody(GameObject obj, EnmCollisionLayer layer)
        : base(obj, layer)
    {
    }
}

/// <summary>
/// The collision bodies of the loaded track.
/// </summary>
public class CollisionLayer
{
    private static CollisionLayer instance = null;
    private List<CCollisionBody> m_Bodies = new List<CCollisionBody>();

    public static CollisionLayer Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new CollisionLayer();
            }
            return instance;
        }
    }

    public int Count
    {
        get { return m_Bodies.Count; }
    }

    public void AddCollider(CCollisionBody body)
    {
        m_Bodies.Add(body);
    }

    public void RemoveAllColliders()
    {
        m_Bodies.Clear();
    }
}

/// <summary>
/// The device and physics side of the race: screen rotation and the cars' physics step.
/// </summary>
public static class Engine
{
    public static bool AutoRotate = true;

    public static void DisableAutoRotate()
    {
        AutoRotate = false;
    }

    public static void EnableAutoRotate()
    {
        AutoRotate = true;
    }

    /// <summary>
    /// Moves every car one physics step.
    /// </summary>
    public static void UpdatePhysx()
    {
        foreach (Car car in TSingleton<CarManager>.Instance.Cars)
        {
            car.StepVehicle(Time.deltaTime);
        }
    }
}
