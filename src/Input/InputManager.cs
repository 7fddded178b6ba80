using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's controls, read from the engine's Input: the "Horizontal" axis steers, and the
/// buttons "Accelerate", "Handbrake", "Boost", "Drift" and "Skip" (the swipe that skips the
/// intro). The control type is kept in PlayerPrefs ("ControlType").
/// </summary>
public class InputManager
{
    private static InputManager instance = null;

    public static InputManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new InputManager();
            }
            return instance;
        }
    }

    public bool bTouchMode_Break;

    public float CurrentSteering
    {
        get { return Input.GetAxis("Horizontal"); }
    }

    public bool CheckSwap()
    {
        return Input.GetButtonDown("Skip");
    }

    public bool CheckBoost()
    {
        return Input.GetButton("Boost");
    }

    public bool IsAccelerate()
    {
        return Input.GetButton("Accelerate");
    }

    public bool CheckShift()
    {
        return Input.GetButton("Drift");
    }

    public bool CheckHandbrake()
    {
        return Input.GetButton("Handbrake") || bTouchMode_Break;
    }

    public CONTROL_TYPE LoadControlType()
    {
        return (CONTROL_TYPE)PlayerPrefs.GetInt("ControlType");
    }

    public IEnumerable<Vector2> GetTouchPoints()
    {
        foreach (Touch touch in Input.touches)
        {
            yield return touch.position;
        }
    }
}

/// <summary>
/// Hands the player's controls to the hero car once driving is allowed.
/// </summary>
public class DriveManager
{
    private static DriveManager instance = null;
    private bool m_bCanDrive = false;

    public static DriveManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new DriveManager();
            }
            return instance;
        }
    }

    public void SetCanDrive(bool canDrive)
    {
        m_bCanDrive = canDrive;
    }

    public void Drive()
    {
        Car hero = TSingleton<CarManager>.Instance.GetHeroCar();
        if (!m_bCanDrive || null == hero)
        {
            return;
        }
        InputManager input = InputManager.Instance;
        Vehicle v = hero.Vehicle;
        v.m_fSteer = input.CurrentSteering;
        v.m_fThrottle = input.IsAccelerate() ? 1 : 0;
        v.m_bHandbrake = input.CheckHandbrake();
    }
}
