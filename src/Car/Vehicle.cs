using System;
using UnityEngine;

// The vehicle is a plain kinematic model, not a rigid-body physics engine: a speed along the
// heading, a sideways speed that the wheels' side grip takes away, steering that turns the
// heading as a bicycle model does, and a boost speed. It moves the car's transform.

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
    // The car's own transform: the vehicle moves and turns it.
    public Transform m_CenterofMassTransform;
    public float fLimitSpeed;
    public ENMTERRAIN_TYPE GroundedType = ENMTERRAIN_TYPE.ETT_GROUND;

    protected Vector3 m_Velocity;
    protected Vector3 m_AngularVec;
    protected float m_fBoostTime;
    protected float m_fBoostSpeed;

    public float GetVelocity()
    {
        return m_Velocity.magnitude;
    }

    public bool GetBoostMode()
    {
        return m_fBoostTime > 0;
    }

    public Vector3 GetVecGlobal()
    {
        return m_Velocity;
    }

    public void SetVecGlobal(Vector3 vec)
    {
        m_Velocity = vec;
    }

    /// <summary>
    /// The model turns only by steering, so a spin set here is kept but does not turn the car.
    /// </summary>
    public void SetAngularVec(Vector3 vec)
    {
        m_AngularVec = vec;
    }

    public Vector3 GetForwardGlobal()
    {
        return m_CenterofMassTransform.forward;
    }
}

/// <summary>
/// One wheel: its side stiffness (1 full grip, towards 0 sliding) is the share of the sideways
/// speed it takes away in a physics step.
/// </summary>
public class NxWheel
{
    public float m_fSideStiffness = 1.0f;

    public void AdjustSideStiffness(float stiffness)
    {
        m_fSideStiffness = stiffness;
    }
}

public class VehicleChassis
{
    public Vector3 vFrontMid;
    public Transform m_Transform;
    public NxWheel[] Nxwheels = { new NxWheel(), new NxWheel(), new NxWheel(), new NxWheel() };

    public Vector3 GetUpGlobal()
    {
        return m_Transform.up;
    }
}

public class Vehicle : btVehicleBase
{
    public bool bGroundFriction = true;
    public VehicleChassis chassis = new VehicleChassis();
    public VehicleShift m_Shift;
    public VehicleData m_Data;
    public bool m_bLocked = false;
    public bool m_bKinematic = false;

    // What the driver (the input or the computer) asks for this step.
    public float m_fSteer;
    public float m_fThrottle;
    public bool m_bHandbrake;

    private const float MASS = 1000.0f;

    public Vehicle(Transform transform, VehicleData data)
    {
        m_CenterofMassTransform = transform;
        chassis.m_Transform = transform;
        m_Data = data;
        fLimitSpeed = data.fMaxSpeed;
        m_Shift = new VehicleShift(this);
    }

    public void StartBoost(float time, float speed)
    {
        m_fBoostTime = time;
        m_fBoostSpeed = speed;
    }

    public void StopBoost()
    {
        m_fBoostTime = 0;
    }

    /// <summary>
    /// One physics step of dt seconds. The hero's drift runs first and, while it applies, sets
    /// the torque and the steering.
    /// </summary>
    public void Step(float dt, bool isHero)
    {
        if (m_bLocked || m_bKinematic)
        {
            m_Velocity = Vector3.zero;
            return;
        }
        m_state = VehicleState.VEHICLE_STATE_Run;
        if (isHero)
        {
            bool drifting = m_Shift.IsShiftMode();
            m_Shift.UpdateShift();
            if (m_Shift.m_bAutoShift)
            {
                // The auto drift leaves the wheels alone: the side grip is lowered while it lasts.
                foreach (NxWheel wheel in chassis.Nxwheels)
                {
                    wheel.AdjustSideStiffness(m_Shift.IsShiftMode() ? VehicleShift.StiffnessMin : VehicleShift.StiffnessMax);
                }
            }
            if (drifting != m_Shift.IsShiftMode())
            {
                Debug.Log(m_CenterofMassTransform.name + (drifting ? " drift ends" : " drift starts") + ": speed "
                    + GetVelocity().ToString("F1") + ", grip " + chassis.Nxwheels[0].m_fSideStiffness.ToString("F2"));
            }
        }

        float maxSteer = m_Data.fMaxSteer;
        if (m_Shift.RequireModifyMaxSteering())
        {
            maxSteer = m_Shift.ModifyMaxSteering(maxSteer);
        }
        float angle = m_fSteer * maxSteer;
        if (m_Shift.IsShiftMode())
        {
            angle = m_Shift.AdjustShiftSteering(m_fSteer, angle);
        }

        Transform t = m_CenterofMassTransform;
        Vector3 forward = t.forward;
        forward.y = 0;
        forward.Normalize();
        Vector3 right = new Vector3(forward.z, 0, -forward.x);
        float speed = Vector3.Dot(m_Velocity, forward);
        float side = Vector3.Dot(m_Velocity, right);

        // The drag grows with the square of the speed, so the motor alone tops out at fMaxSpeed.
        float friction = bGroundFriction ? MASS * m_Data.fAcceleration * speed * Mathf.Abs(speed) / (m_Data.fMaxSpeed * m_Data.fMaxSpeed) : 0;
        float torque = MASS * m_Data.fAcceleration * m_fThrottle;
        if (m_Shift.IsShiftMode())
        {
            torque = m_Shift.ModifyTorque(torque, friction);
        }
        speed += (torque - friction) / MASS * dt;
        if (m_bHandbrake)
        {
            speed = Mathf.MoveTowards(speed, 0, m_Data.fBrake * dt);
        }
        if (m_fBoostTime > 0)
        {
            m_fBoostTime -= dt;
            speed = Mathf.Max(speed, m_fBoostSpeed);
        }
        else
        {
            speed = Mathf.Clamp(speed, -fLimitSpeed * 0.3f, fLimitSpeed);
        }

        float grip = 0;
        foreach (NxWheel wheel in chassis.Nxwheels)
        {
            grip += wheel.m_fSideStiffness / chassis.Nxwheels.Length;
        }
        side *= 1.0f - Mathf.Clamp01(grip);

        float yaw = speed * (float)Math.Tan(angle * Mathf.Deg2Rad) / m_Data.fWheelBase * dt * Mathf.Rad2Deg;
        t.rotation = Quaternion.AngleAxis(yaw, Vector3.up) * t.rotation;
        m_Velocity = forward * speed + right * side;
        t.position = t.position + m_Velocity * dt;
        chassis.vFrontMid = t.position + t.forward * (m_Data.fWheelBase * 0.5f);
    }
}

/// <summary>
/// The drift's sounds, through SoundManager.
/// </summary>
public class VehicleShiftSound
{
    private const int SHIFT_NORMAL = 20001;
    private const int SHIFT_SMALL_FIRE = 20002;
    private const int SHIFT_BIG_FIRE = 20003;

    public void Reset()
    {
        SoundManager.Instance.StopSound(SHIFT_NORMAL);
        SoundManager.Instance.StopSound(SHIFT_SMALL_FIRE);
        SoundManager.Instance.StopSound(SHIFT_BIG_FIRE);
    }

    public void PlayShiftNormal()
    {
        SoundManager.Instance.PlaySound(SHIFT_NORMAL);
    }

    public void PlayShiftSmallFire()
    {
        SoundManager.Instance.PlaySoundEx(SHIFT_SMALL_FIRE);
    }

    public void PlayShiftBigFire()
    {
        SoundManager.Instance.PlaySoundEx(SHIFT_BIG_FIRE);
    }
}
