using System;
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
    /// The racing line of the track: its nodes, the edges between them and the end node.
    /// </summary>
    public class RacingLine
    {
        public int EndIndex;

        public RaceNode QueryClosestNode(Vector2 pos) { throw new NotImplementedException("group C"); }
        public RaceNode Node(int index) { throw new NotImplementedException("group C"); }
        public List<RaceEdge> QueryEdgesByFromNode(int from) { throw new NotImplementedException("group C"); }
    }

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

        public void Init() { throw new NotImplementedException("group C"); }
        public void Uninit() { throw new NotImplementedException("group C"); }
        public void UpdateMonsters() { throw new NotImplementedException("group C"); }
    }

    public class RaceWorldTextAssetReader
    {
        public RaceWorldTextAssetReader(RaceWorld world, string path) { }
        public bool Read() { throw new NotImplementedException("group C"); }
    }

    public static class PlayerAIProfileBuilder
    {
        public static void Build(List<Car> cars, int trackLevel) { throw new NotImplementedException("group C"); }
    }
}
