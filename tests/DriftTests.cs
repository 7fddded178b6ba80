/*
 * Drives the hero car through RaceRun and checks drifting and boosts. Each test sets input
 * controls, forces the car's forward speed and steps frames. It then reads drift state, wheel
 * stiffness, body yaw, velocity and the boost lines written to the log. Hero and Speed both go
 * through RaceRun.Hero, so a race must already be started by Racing or Start before either is
 * used.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class DriftTests
{
    /// <summary>
    /// Looked up anew on every access from CarManager, so each test sees the hero of the race it
    /// started itself.
    /// </summary>
    static Vehicle Hero { get { return RaceRun.Hero.Vehicle; } }

    /// <summary>
    /// Sets the velocity along the car's current heading, so Speed(25) gives 25 forward whatever
    /// way the car faces; tests call it again before each drift because drifting bleeds speed.
    /// </summary>
    static void Speed(float speed) { Hero.SetVecGlobal(RaceRun.Hero.transform.forward * speed); }

    [Fact]
    public void HeldFullSteeringStartsAnAutoDriftThatEasingOrSlowingEnds()
    {
        RaceRun.Racing("PropRace", RaceRun.Profile);
        Input.SetControl("Accelerate", 1);
        Speed(25);
        Input.SetControl("Horizontal", 1);
        // Full steering held for 0.4 s must not yet drift, and the next check allows only 0.3 s
        // more, so the hold that triggers the auto drift lies between 0.4 and 0.7 s.
        RaceRun.Run(0.4f);
        Assert.False(Hero.m_Shift.IsShiftMode());
        Assert.True(RaceRun.Until(() => Hero.m_Shift.IsShiftMode(), 0.3f));
        // The drift has already cut the forced 25 down to between 16 and 19.
        Assert.InRange(Hero.GetVelocity(), 16, 19);
        RaceRun.Run(2);
        // While drifting, wheel 3 keeps a side stiffness of 0.1 and the body model stays yawed 25
        // degrees (checked to one decimal place).
        Assert.Equal(0.1f, Hero.chassis.Nxwheels[3].m_fSideStiffness);
        Assert.Equal(25, RaceRun.Hero.m_AnimCar.transform.localEulerAngles.y, 1);

        // Easing steering to 0.2 must end the drift within 0.05 s and restore the stiffness to 1.
        Input.SetControl("Horizontal", 0.2f);
        RaceRun.Run(0.05f);
        Assert.False(Hero.m_Shift.IsShiftMode());
        Assert.Equal(1f, Hero.chassis.Nxwheels[3].m_fSideStiffness);

        Input.SetControl("Horizontal", -1);
        Speed(25);
        Assert.True(RaceRun.Until(() => Hero.m_Shift.IsShiftMode(), 1));
        // The handbrake slows the car until the drift ends, at a speed of at most 7.
        Input.SetControl("Handbrake", 1);
        Assert.True(RaceRun.Until(() => !Hero.m_Shift.IsShiftMode(), 2));
        Assert.InRange(Hero.GetVelocity(), 0, 7);
    }

    [Fact]
    public void AManualDriftReleasedAfterTheChargeGivesItsBoost()
    {
        // The appended profile line sets ControlType to 2, under which a drift is started by
        // holding the Drift control rather than by steering.
        StringWriter log = RaceRun.Racing("PropRace", RaceRun.Profile + "ControlType\tint\t2\n");
        Input.SetControl("Accelerate", 1);
        Input.SetControl("Horizontal", -0.6f);
        // Each hold is released and checked in turn: 0.5 s gives no boost and the longer holds do,
        // because a boost is expected exactly when the hold exceeds 1 s.
        float[] holds = { 0.5f, 1.8f, 3.2f };
        foreach (float hold in holds)
        {
            Speed(25);
            Input.SetControl("Drift", 1);
            RaceRun.Run(hold);
            Assert.True(Hero.m_Shift.IsShiftMode());
            Input.SetControl("Drift", 0);
            RaceRun.Run(0.05f);
            Assert.Equal(hold > 1, Hero.GetBoostMode());
        }
        Assert.Contains("LocalPlayer boost: 32 m/s for 1 s", log.ToString());
        Assert.Contains("LocalPlayer boost: 36 m/s for 1.5 s", log.ToString());
        // Straight after the last boost ground friction is off, and it must return within 2 s with
        // the boost mode ended.
        Assert.False(Hero.bGroundFriction);
        Assert.True(RaceRun.Until(() => Hero.bGroundFriction, 2));
        Assert.False(Hero.GetBoostMode());

        // Dropping to 5 while Drift is held ends the drift, and speeding back to 25 does not
        // restart it; the control has to be released and pressed again.
        Speed(25);
        Input.SetControl("Drift", 1);
        RaceRun.Run(0.1f);
        Speed(5);
        RaceRun.Run(0.05f);
        Assert.False(Hero.m_Shift.IsShiftMode());
        Speed(25);
        RaceRun.Run(0.1f);
        Assert.False(Hero.m_Shift.IsShiftMode());
        Input.SetControl("Drift", 0);
        RaceRun.Run(0.05f);
        Input.SetControl("Drift", 1);
        RaceRun.Run(0.05f);
        Assert.True(Hero.m_Shift.IsShiftMode());
    }

    [Fact]
    public void BoostHeldAtTheReleaseLaunchesTheHeroOnce()
    {
        // Start rather than Racing, so the intro and start sequence run with Boost and Accelerate
        // already held.
        StringWriter log = RaceRun.Start("PropRace", RaceRun.Profile);
        RaceRun.Run(0.1f);
        Input.SetControl("Skip", 1);
        Input.SetControl("Boost", 1);
        Input.SetControl("Accelerate", 1);
        Assert.True(RaceRun.Until(() => RaceRun.Mode != null && Hero.GetBoostMode(), 10));
        RaceRun.Until(() => RaceRun.Mode.m_currentRaceState == ERaceState.START_RACE_STATE, 2);
        RaceRun.Run(0.1f);
        Assert.True(Hero.GetVelocity() > 31);
        // Exactly one match: holding Boost through the release launches the hero only once.
        Assert.Single(System.Text.RegularExpressions.Regex.Matches(log.ToString(), "LocalPlayer boost: 32 m/s for 0.5 s"));
    }
}
