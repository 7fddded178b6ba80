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
    public CarModeType m_ModeType;

    public float _RotateAcc0, _RotateAcc1, _RotateAcc2;
    public float _RotateAng0, _RotateAng1, _RotateAng2;
    public float _P1Speed, _P1DownAcc, _P1UpAcc;
    public float _XShiftTotalTime, _XShiftRecoverTime;
    public uint CarState = 0;
    public float SlowSpeed = 10.0f;
    // The kart's body model, which the drift turns.
    public GameObject m_AnimCar;

    protected List<Role> m_Roles = new List<Role>();

    public Vehicle Vehicle
    {
        get { return vehicle as Vehicle; }
    }

    public Vector2 Pos
    {
        get { return new Vector2(transform.position.x, transform.position.z); }
    }

    public Vector3 GetPosition()
    {
        return transform.position;
    }

    /// <summary>
    /// Builds the vehicle from the kart model's VehicleData and enters the car in the race data.
    /// </summary>
    public virtual void Init(int id, GameObject effectRoot)
    {
        ID = (ushort)id;
        isHero = this is HeroCar;
        Transform body = transform.FindChild("body");
        m_AnimCar = null != body ? body.gameObject : null;

        VehicleData data = TSingleton<CarConfigData>.Instance.GetVehicleData(m_ModeType);
        Vehicle v = new Vehicle(transform, data);
        v.m_Shift.m_carModel = this;
        v.m_Shift.SetPhyXData(data);
        vehicle = v;

        RaceSceneData.SetPlayerData(ID, new PlayerData());
    }

    public void MoveToGround()
    {
        Vector3 pos = transform.position;
        pos.y = HeightMapManager.Instance.GetHeight(pos.x, pos.z);
        transform.position = pos;
    }

    public void SetPosition(Vector3 pos)
    {
        transform.position = pos;
    }

    public void SetRotation(Quaternion rot)
    {
        transform.rotation = rot;
    }

    public void SetVecGlobal(Vector3 vec)
    {
        vehicle.SetVecGlobal(vec);
    }

    /// <summary>
    /// A locked car keeps a speed of zero.
    /// </summary>
    public void LockMovement(bool bLock)
    {
        Vehicle.m_bLocked = bLock;
        if (bLock)
        {
            vehicle.SetVecGlobal(Vector3.zero);
        }
    }

    public void EnableKinematic()
    {
        Vehicle.m_bKinematic = true;
    }

    public void DisableKinematic()
    {
        Vehicle.m_bKinematic = false;
    }

    public void PushRole(Role role)
    {
        role.m_Car = this;
        m_Roles.Add(role);
    }

    public Role GetRole(int index)
    {
        return index < m_Roles.Count ? m_Roles[index] : null;
    }

    /// <summary>
    /// Nothing is drawn by the engine stand-in, so there are no render bounds to compute again.
    /// </summary>
    public void ResetComputeRender()
    {
    }

    public void PlayAni(string name)
    {
        foreach (Role role in m_Roles)
        {
            role.Play(name);
        }
    }

    public void PlayAniOnly(string name)
    {
        foreach (Role role in m_Roles)
        {
            role.PlayOnly(name);
        }
    }

    /// <summary>
    /// The launch boost: the small drift boost's speed for the time given.
    /// </summary>
    public void AccelerateCar(float time)
    {
        StartBoost(time, Vehicle.m_Data.fShiftBoostSpeed0);
    }

    public void StartBoost(float time, float speed)
    {
        Debug.Log(name + " boost: " + speed + " m/s for " + time + " s");
        Vehicle.StartBoost(time, speed);
    }

    public void StopBoost()
    {
        Vehicle.StopBoost();
    }

    public void EnableGroundFriction(bool enable)
    {
        Vehicle.bGroundFriction = enable;
    }

    /// <summary>
    /// Either teleport puts the car back on the track: at the racing-line node nearest the
    /// position carried, facing the next node, stopped, on the ground.
    /// </summary>
    public void OnMessage(COM_MESSAGE message, ABMessageData data)
    {
        COM_DATA com = data as COM_DATA;
        RaceTrack.RacingLine line = RaceTrack.RaceWorld.Instance.RacingLine;
        if (null == com || com.iValue != (int)COM_DATA.Type.BVALUE_MOVEPOS || null == line)
        {
            return;
        }
        RaceTrack.RaceNode node = line.QueryClosestNode(new Vector2(com.vValue.x, com.vValue.z));
        Vector2 next = line.Node(line.QueryEdgesByFromNode(node.Index)[0].To).Pos;
        SetPosition(new Vector3(node.Pos.x, 0, node.Pos.y));
        SetRotation(Quaternion.LookRotation(new Vector3(next.x - node.Pos.x, 0, next.y - node.Pos.y)));
        SetVecGlobal(Vector3.zero);
        StopBoost();
        MoveToGround();
        Debug.Log(name + " teleported by " + message + " to " + GetPosition());
    }

    /// <summary>
    /// One physics step of the car's vehicle, driven by what the driver asks for.
    /// </summary>
    public virtual void StepVehicle(float dt)
    {
        Vehicle.Step(dt, isHero);
    }
}

public class HeroCar : Car
{
}

/// <summary>
/// A computer kart: it follows the racing line at the speed its profile and RankMaker give, unless
/// its actor is locked.
/// </summary>
public class NPCCar : Car
{
    public RaceTrack.PlayerAIProfile m_Profile = new RaceTrack.PlayerAIProfile();
    private bool m_bActorLocked = false;

    public bool ActorLocked
    {
        get { return m_bActorLocked; }
    }

    public void LockCarActor()
    {
        m_bActorLocked = true;
        Vehicle.m_fThrottle = 0;
    }

    public void UnLockCarActor()
    {
        m_bActorLocked = false;
    }
}

public class PlayerCar : Car
{
}
