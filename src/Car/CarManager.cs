using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars of the race by slot: the hero in slot 0, the computer karts after it. Each car is its
/// kart model's prefab with a Rigidbody and the car component of its logic type.
/// </summary>
public class CarManager : TSingleton<CarManager>
{
    private List<Car> m_Cars = new List<Car>();

    public List<Car> Cars
    {
        get { return m_Cars; }
    }

    public void Init()
    {
        m_Cars.Clear();
    }

    public GameObject CreateCar(int id, CarLogicType logicType, string name, Vector3 pos, Quaternion rot, CarModeType modeType)
    {
        GameObject prefab = Resources.Load(TSingleton<CarConfigData>.Instance.GetPrefabPath(modeType)) as GameObject;
        if (null == prefab)
        {
            Debug.LogError("Car prefab of " + modeType + " is missing");
            return null;
        }
        GameObject obj = Object.Instantiate(prefab, pos, rot) as GameObject;
        obj.name = name;
        obj.AddComponent<Rigidbody>();
        Car car;
        if (logicType == CarLogicType.RT_HERO)
        {
            car = obj.AddComponent<HeroCar>();
        }
        else if (logicType == CarLogicType.RT_NPC)
        {
            car = obj.AddComponent<NPCCar>();
        }
        else
        {
            car = obj.AddComponent<PlayerCar>();
        }
        car.ID = (ushort)id;
        car.m_ModeType = modeType;
        m_Cars.Add(car);
        m_Cars.Sort((a, b) => a.ID.CompareTo(b.ID));
        return obj;
    }

    public Car GetCar(int id)
    {
        foreach (Car car in m_Cars)
        {
            if (car.ID == id)
            {
                return car;
            }
        }
        return null;
    }

    public Car GetCarByIndex(int index)
    {
        return m_Cars[index];
    }

    public int GetCarCount()
    {
        return m_Cars.Count;
    }

    public Car GetHeroCar()
    {
        foreach (Car car in m_Cars)
        {
            if (car is HeroCar)
            {
                return car;
            }
        }
        return null;
    }

    public void DestroyCar(GameObject obj)
    {
        Car car = obj.GetComponent<Car>();
        if (null != car)
        {
            m_Cars.Remove(car);
            RaceSceneData.RemovePlayerData(car.ID);
        }
        // The roles are seated under the car, so they go with it.
        Object.Destroy(obj);
    }

    /// <summary>
    /// Drops the cars that went with their level.
    /// </summary>
    public void Update()
    {
        m_Cars.RemoveAll(car => car == null);
    }

    /// <summary>
    /// After the physics step every car stands on the height map.
    /// </summary>
    public void FixedUpdate()
    {
        foreach (Car car in m_Cars)
        {
            car.MoveToGround();
        }
    }

    public void UnInit()
    {
        foreach (Car car in m_Cars.ToArray())
        {
            DestroyCar(car.gameObject);
        }
        m_Cars.Clear();
    }
}
