using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

namespace RaceTrack
{
    /// <summary>
    /// Reads a track file (a TextAsset in Resources) into a RaceWorld. One record a line:
    /// "node X Z" (the racing line in driving order, the first at the goal), "prop_time",
    /// "prop_bias", "timing_time", "timing_bias" (five values each, one per computer kart, for
    /// RankMaker), and "box X Z" (a prop box, read by PropManager). '#' starts a comment.
    /// </summary>
    public class RaceWorldTextAssetReader
    {
        private RaceWorld m_World;
        private string m_Path;

        public RaceWorldTextAssetReader(RaceWorld world, string path)
        {
            m_World = world;
            m_Path = path;
        }

        public bool Read()
        {
            List<string[]> records = ReadRecords(m_Path);
            if (null == records)
            {
                return false;
            }
            List<Vector2> points = new List<Vector2>();
            foreach (string[] record in records)
            {
                switch (record[0])
                {
                    case "node":
                        points.Add(new Vector2(ToFloat(record[1]), ToFloat(record[2])));
                        break;
                    case "prop_time":
                        m_World.PropTimeLengthArray = ToFloats(record);
                        break;
                    case "prop_bias":
                        m_World.PropDistanceBiasArray = ToFloats(record);
                        break;
                    case "timing_time":
                        m_World.TimingTimeLengthArray = ToFloats(record);
                        break;
                    case "timing_bias":
                        m_World.TimingDistanceBiasArray = ToFloats(record);
                        break;
                }
            }
            if (points.Count < 2)
            {
                return false;
            }
            m_World.RacingLine = new RacingLine(points);
            return true;
        }

        /// <summary>
        /// The records of a track file, each split at spaces; null when there is no such file.
        /// </summary>
        public static List<string[]> ReadRecords(string path)
        {
            TextAsset text = Resources.Load(path) as TextAsset;
            if (null == text)
            {
                return null;
            }
            List<string[]> records = new List<string[]>();
            foreach (string raw in text.text.Split('\n'))
            {
                string line = raw.Split('#')[0].Trim();
                if (line.Length > 0)
                {
                    records.Add(line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries));
                }
            }
            return records;
        }

        public static float ToFloat(string value)
        {
            return float.Parse(value, CultureInfo.InvariantCulture);
        }

        private static float[] ToFloats(string[] record)
        {
            float[] values = new float[record.Length - 1];
            for (int i = 1; i < record.Length; i++)
            {
                values[i - 1] = ToFloat(record[i]);
            }
            return values;
        }
    }

    /// <summary>
    /// How a computer kart drives: the share of its RankMaker speed it reaches, and how far ahead
    /// on the racing line it aims.
    /// </summary>
    public class PlayerAIProfile
    {
        public float SpeedScale = 1.0f;
        public int LookAheadNodes = 2;
    }

    public static class PlayerAIProfileBuilder
    {
        /// <summary>
        /// Track level 0 is the easiest; each level up makes the computer karts faster, and a later
        /// slot is a little slower than the one before it.
        /// </summary>
        public static void Build(List<Car> cars, int trackLevel)
        {
            foreach (Car car in cars)
            {
                NPCCar npc = car as NPCCar;
                if (null != npc)
                {
                    npc.m_Profile = new PlayerAIProfile();
                    npc.m_Profile.SpeedScale = 0.9f + 0.05f * trackLevel - 0.01f * npc.ID;
                }
            }
        }
    }
}
