using System.Collections.Generic;
using UnityEngine;

namespace RaceTrack
{
    public class RaceNode
    {
        public int Index;
        public Vector2 Pos;
        public float DistanceFromGoal;
    }

    public class RaceEdge
    {
        public int From;
        public int To;
    }

    /// <summary>
    /// The racing line of the track, a closed loop: its nodes in driving order, an edge from each
    /// node to the next, and the end node (the goal) where a lap is counted.
    /// </summary>
    public class RacingLine
    {
        public int EndIndex;
        public float Length;
        private List<RaceNode> m_Nodes = new List<RaceNode>();
        private List<RaceEdge> m_Edges = new List<RaceEdge>();

        /// <summary>
        /// Nodes in driving order, the first at the goal; the edges close the loop.
        /// </summary>
        public RacingLine(List<Vector2> points)
        {
            for (int i = 0; i < points.Count; i++)
            {
                Length += Vector2.Distance(points[i], points[(i + 1) % points.Count]);
            }
            float fromGoal = 0;
            for (int i = 0; i < points.Count; i++)
            {
                RaceNode node = new RaceNode();
                node.Index = i;
                node.Pos = points[i];
                node.DistanceFromGoal = i == 0 ? 0 : Length - fromGoal;
                m_Nodes.Add(node);
                RaceEdge edge = new RaceEdge();
                edge.From = i;
                edge.To = (i + 1) % points.Count;
                m_Edges.Add(edge);
                fromGoal += Vector2.Distance(points[i], points[edge.To]);
            }
            EndIndex = 0;
        }

        public RaceNode QueryClosestNode(Vector2 pos)
        {
            RaceNode closest = m_Nodes[0];
            foreach (RaceNode node in m_Nodes)
            {
                if (Vector2.Distance(node.Pos, pos) < Vector2.Distance(closest.Pos, pos))
                {
                    closest = node;
                }
            }
            return closest;
        }

        public RaceNode Node(int index)
        {
            return m_Nodes[index];
        }

        public List<RaceEdge> QueryEdgesByFromNode(int from)
        {
            return m_Edges.FindAll(edge => edge.From == from);
        }
    }

    /// <summary>
    /// The track's AI world: the racing line and the rank arrays read from the track file, and the
    /// computer drivers ("monsters") that steer the computer karts along the line.
    /// </summary>
    public class RaceWorld
    {
        private static RaceWorld instance = null;

        public static RaceWorld Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new RaceWorld();
                }
                return instance;
            }
        }

        public RacingLine RacingLine;
        public float[] PropTimeLengthArray;
        public float[] PropDistanceBiasArray;
        public float[] TimingTimeLengthArray;
        public float[] TimingDistanceBiasArray;

        private List<NPCCar> m_Monsters = new List<NPCCar>();

        /// <summary>
        /// Takes the computer karts of the race as its drivers.
        /// </summary>
        public void Init()
        {
            m_Monsters.Clear();
            foreach (Car car in TSingleton<CarManager>.Instance.Cars)
            {
                if (car is NPCCar)
                {
                    m_Monsters.Add((NPCCar)car);
                }
            }
        }

        public void Uninit()
        {
            m_Monsters.Clear();
            RacingLine = null;
        }

        /// <summary>
        /// Each unlocked computer kart steers to a point of the racing line ahead of it and asks
        /// for the speed RankMaker gives it.
        /// </summary>
        public void UpdateMonsters()
        {
            if (null == RacingLine)
            {
                return;
            }
            m_Monsters.RemoveAll(car => car == null);
            foreach (NPCCar car in m_Monsters)
            {
                Vehicle v = car.Vehicle;
                if (car.ActorLocked || RaceSceneData.CarIsFinish(car.ID))
                {
                    v.m_fThrottle = 0;
                    v.m_bHandbrake = true;
                    continue;
                }
                RaceNode node = RacingLine.QueryClosestNode(car.Pos);
                int ahead = node.Index;
                for (int i = 0; i < car.m_Profile.LookAheadNodes; i++)
                {
                    ahead = RacingLine.QueryEdgesByFromNode(ahead)[0].To;
                }
                Vector2 target = RacingLine.Node(ahead).Pos - car.Pos;
                Vector3 forward = car.transform.forward;
                float angle = Mathf.DeltaAngle(Mathf.Atan2(forward.x, forward.z) * Mathf.Rad2Deg,
                    Mathf.Atan2(target.x, target.y) * Mathf.Rad2Deg);
                v.m_fSteer = Mathf.Clamp(angle / 30.0f, -1, 1);
                float speed = RankMaker.Instance.TargetSpeed(car);
                v.m_fThrottle = v.GetVelocity() < speed ? 1 : 0;
                v.m_bHandbrake = v.GetVelocity() > speed + 2;
            }
        }
    }
}
