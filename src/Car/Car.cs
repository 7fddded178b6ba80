using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A kart in the race: its slot ID, its vehicle, the roles seated in it and the drift tuning that
/// VehicleShift reads.
/// </summary>
public class Car : MonoBehaviour
{
    public ushort ID;
    public bool isHero = false;
    public btVehicleBase vehicle;

    public float _RotateAcc0, _RotateAcc1, _RotateAcc2;
    public float _RotateAng0, _RotateAng1, _RotateAng2;
    public float _P1Speed, _P1DownAcc, _P1UpAcc;
    public float _XShiftTotalTime, _XShiftRecoverTime;
    public uint CarState = 0;
    public float SlowSpeed = 0;
    public GameObject m_AnimCar;

    public Vector2 Pos
    {
        get { throw new NotImplementedException("group C"); }
    }

    public Vector3 GetPosition() { throw new NotImplementedException("group C"); }
    public virtual void Init(int id, GameObject effectRoot) { throw new NotImplementedException("group C"); }
    public void MoveToGround() { throw new NotImplementedException("group C"); }
    public void SetPosition(Vector3 pos) { throw new NotImplementedException("group C"); }
    public void SetRotation(Quaternion rot) { throw new NotImplementedException("group C"); }
    public void SetVecGlobal(Vector3 vec) { throw new NotImplementedException("group C"); }
    public void LockMovement(bool bLock) { throw new NotImplementedException("group C"); }
    public void EnableKinematic() { throw new NotImplementedException("group C"); }
    public void DisableKinematic() { throw new NotImplementedException("group C"); }
    public void PushRole(Role role) { throw new NotImplementedException("group C"); }
    public Role GetRole(int index) { throw new NotImplementedException("group C"); }
    public void ResetComputeRender() { throw new NotImplementedException("group C"); }
    public void PlayAni(string name) { throw new NotImplementedException("group C"); }
    public void PlayAniOnly(string name) { throw new NotImplementedException("group C"); }
    public void AccelerateCar(float time) { throw new NotImplementedException("group D"); }
    public void StartBoost(float time, float speed) { throw new NotImplementedException("group D"); }
    public void StopBoost() { throw new NotImplementedException("group D"); }
    public void EnableGroundFriction(bool enable) { throw new NotImplementedException("group D"); }
}

public class HeroCar : Car
{
}

public class NPCCar : Car
{
    public void LockCarActor() { throw new NotImplementedException("group C"); }
    public void UnLockCarActor() { throw new NotImplementedException("group C"); }
}

public class PlayerCar : Car
{
}
