using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The cars of the race by slot: the hero in slot 0, the computer karts after it.
/// </summary>
public class CarManager : TSingleton<CarManager>
{
    public List<Car> Cars
    {
        get { throw new NotImplementedException("group C"); }
    }

    public void Init() { throw new NotImplementedException("group C"); }

    public GameObject CreateCar(int id, CarLogicType logicType, string name, Vector3 pos, Quaternion rot, CarModeType modeType)
    {
        throw new NotImplementedException("group C");
    }

    public Car GetCar(int id) { throw new NotImplementedException("group C"); }
    public Car GetCarByIndex(int index) { throw new NotImplementedException("group C"); }
    public int GetCarCount() { throw new NotImplementedException("group C"); }
    public Car GetHeroCar() { throw new NotImplementedException("group C"); }
    public void DestroyCar(GameObject car) { throw new NotImplementedException("group C"); }
    public void Update() { throw new NotImplementedException("group C"); }
    public void FixedUpdate() { throw new NotImplementedException("group C"); }
    public void UnInit() { throw new NotImplementedException("group C"); }
}
