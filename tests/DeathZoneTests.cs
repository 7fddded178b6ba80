/*
 * Starts a PropRace through RaceRun and reads the log it returns. The first test checks that a car
 * driven into the death zone is put back on the nearest racing-line node, facing the next node and
 * nearly stopped, and can then drive on. The second checks that a car's trigger view and a
 * rigidbody with no car never cause a teleport.
 */
using System.IO;
using Misc;
using RaceTrack;
using UnityEngine;
using Xunit;

public class DeathZoneTests
{
    [Fact]
    public void ACarDrivenIntoTheDeathZoneIsPutBackOnTheTrack()
    {
        StringWriter log = RaceRun.Racing("PropRace", RaceRun.Profile);
        Car hero = RaceRun.Hero;
        Input.SetControl("Accelerate", 1);
        hero.SetPosition(new Vector3(0, 0, 140));
        hero.SetVecGlobal(new Vector3(0, 0, 20));
        Assert.True(RaceRun.Until(() => log.ToString().Contains("LocalPlayer teleported"), 2));

        RacingLine line = RaceWorld.Instance.RacingLine;
        RaceNode node = line.QueryClosestNode(hero.Pos);
        Assert.Equal(node.Pos, hero.Pos);
        Vector2 ahead = line.Node(line.QueryEdgesByFromNode(node.Index)[0].To).Pos - node.Pos;
        // The yaw from the node toward the next node, atan2(x, y) in degrees, is compared with the
        // car's Euler yaw minus 360, within one degree.
        Assert.Equal(Mathf.Atan2(ahead.x, ahead.y) * Mathf.Rad2Deg, hero.transform.rotation.eulerAngles.y - 360, 1);
        Assert.True(hero.vehicle.GetVelocity() < 1);
        RaceRun.Run(2);
        Assert.True(hero.vehicle.GetVelocity() > 10);
    }

    [Fact]
    public void TriggerObjectsOfACarAndCollidersOfNoCarAreIgnored()
    {
        StringWriter log = RaceRun.Racing("PropRace", RaceRun.Profile);
        GameObject view = new GameObject("View");
        view.transform.parent = RaceRun.Hero.transform;
        view.layer = (int)GameLayer.LyTriggerView;
        view.AddComponent<BoxCollider>().isTrigger = true;
        GameObject rock = new GameObject("Rock");
        rock.AddComponent<BoxCollider>();
        rock.AddComponent<Rigidbody>();
        RaceRun.Run(0.1f);
        view.transform.position = rock.transform.position = new Vector3(0, 0, 160);
        RaceRun.Run(0.5f);
        Assert.DoesNotContain("teleported", log.ToString());
    }
}
