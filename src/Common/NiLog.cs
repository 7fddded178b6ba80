using System.Diagnostics;
using UnityEngine;

/// <summary>
/// The on-screen debug log: one buffer filled during the physics step, one during the frame.
/// </summary>
public static class NiLog
{
    private static string m_Fixed = string.Empty;
    private static string m_Frame = string.Empty;

    public static string strMessage
    {
        get { return m_Fixed + m_Frame; }
    }

    public static void Add(string line)
    {
        m_Fixed += line + "\n";
    }

    public static void AddX(string line)
    {
        m_Frame += line + "\n";
    }

    public static int GetLinesNumber()
    {
        return m_Fixed.Split('\n').Length - 1;
    }

    public static int GetLinesNumberX()
    {
        return m_Frame.Split('\n').Length - 1;
    }

    public static void Clear()
    {
        m_Fixed = string.Empty;
    }

    public static void ClearX()
    {
        m_Frame = string.Empty;
    }
}

public static class Utility
{
    private static Stopwatch m_Watch = new Stopwatch();
    private static Stopwatch m_WatchX = new Stopwatch();

    /// <summary>
    /// The first object of that name below parent, at any depth.
    /// </summary>
    public static Transform FindChildTransform(Transform parent, string name)
    {
        foreach (Transform child in parent.GetComponentsInChildren<Transform>())
        {
            if (child != parent && child.name == name)
            {
                return child;
            }
        }
        return null;
    }

    public static void CPU_Profile_Begin()
    {
        m_Watch.Reset();
        m_Watch.Start();
    }

    public static void CPU_Profile_Begin_X()
    {
        m_WatchX.Reset();
        m_WatchX.Start();
    }

    /// <summary>
    /// Logs the time since the last mark of the physics step, and marks again.
    /// </summary>
    public static void CPU_Profile_End(string label)
    {
        NiLog.Add(label + m_Watch.Elapsed.TotalMilliseconds.ToString("F2") + " ms");
        CPU_Profile_Begin();
    }

    public static void CPU_Profile_End_X(string label)
    {
        NiLog.AddX(label + m_WatchX.Elapsed.TotalMilliseconds.ToString("F2") + " ms");
        CPU_Profile_Begin_X();
    }
}
