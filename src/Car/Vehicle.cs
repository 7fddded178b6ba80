using System;
using UnityEngine;

public enum ENMTERRAIN_TYPE
{
    ETT_GROUND,
    ETT_FOREST,
    ETT_WATER,
}

[Flags]
public enum ENMCARSTATUS : uint
{
    ECS_FOREST = 1,
    ECS_WATER = 2,
    ECS_JUMP = 4,
}

public enum CONTROL_TYPE
{
    CONTROLTYPE_NORMAL,
    CONTROLTYPE_DAXIA,
    CONTROLTYPE_CHILD,
    CONTROLTYPE_MASTER,
}

public class btVehicleBase
{
    public enum VehicleState
    {
        VEHICLE_STATE_Init,
        VEHICLE_STATE_Run,
    }

    public VehicleState m_state = VehicleState.VEHICLE_STATE_Init;
    public Transform m_CenterofMassTransform;
    public float fLimitSpeed;
    public ENMTERRAIN_TYPE GroundedType = ENMTERRAIN_TYPE.ETT_GROUND;

    public float GetVelocity() { throw new NotImplementedException("group C"); }
    public bool GetBoostMode() { throw new NotImplementedException("group D"); }
    public Vector3 GetVecGlobal() { throw new NotImplementedException("group C"); }
    public void SetVecGlobal(Vector3 vec) { throw new NotImplementedException("group C"); }
    public void SetAngularVec(Vector3 vec) { throw new NotImplementedException("group D"); }
    public Vector3 GetForwardGlobal() { throw new NotImplementedException("group C"); }
}

public class NxWheel
{
    public void AdjustSideStiffness(float stiffness) { throw new NotImplementedException("group D"); }
}

public class VehicleChassis
{
    public Vector3 vFrontMid;
    public NxWheel[] Nxwheels = new NxWheel[4];

    public Vector3 GetUpGlobal() { throw new NotImplementedException("group D"); }
}

public class Vehicle : btVehicleBase
{
    public bool bGroundFriction = true;
    public VehicleChassis chassis = new VehicleChassis();
}

public class VehicleShiftSound
{
    public void Reset() { throw new NotImplementedException("group D"); }
    public void PlayShiftNormal() { throw new NotImplementedException("group D"); }
    public void PlayShiftSmallFire() { throw new NotImplementedException("group D"); }
    public void PlayShiftBigFire() { throw new NotImplementedException("group D"); }
}
