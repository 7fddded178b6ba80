using System;

/// <summary>
/// The tuning of one kart model.
/// </summary>
public class VehicleData
{
    public float fShiftMinSteer, fShiftMaxSteer, fShiftAutoMaxSteer;
    public float fShiftP1Speed, fShiftP1DownAcc, fShiftP1UpAcc;
    public float fShiftAng0, fShiftAng1, fShiftAng2;
    public float fShiftAcc0, fShiftAcc1, fShiftAcc2;
    public float fShiftBoostSpeed0, fShiftBoostSpeed1, fShiftBoostTime0, fShiftBoostTime1;
    public float fShiftBoostSmallTime, fShiftBoostBigTime;
    public float fShiftMaxSpeed, fShiftAutoMaxSpeed, fShiftAutoMotorScale, fShiftStiffnessFactor;
}

/// <summary>
/// Config/xmlConfig/CarConfig.xml: per kart model its prefab and its VehicleData.
/// </summary>
public class CarConfigData : TSingleton<CarConfigData>
{
    public bool Init() { throw new NotImplementedException("group C"); }
}
