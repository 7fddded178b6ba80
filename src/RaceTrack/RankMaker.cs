using RaceTrack;
using UnityEngine;

/// <summary>
/// Keeps the computer karts in the race with the hero. Each kart's lap time (time length array)
/// gives its base speed; once active, a kart further ahead of the hero than its distance bias is
/// slowed and one further behind is sped up, by at most a fifth.
/// </summary>
public class RankMaker
{
    private static RankMaker instance = null;
    private float[] m_TimeLength;
    private float[] m_DistanceBias;

    public static RankMaker Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new RankMaker();
            }
            return instance;
        }
    }

    public bool Active;

    public void StartState(float[] timeLength, float[] distanceBias)
    {
        m_TimeLength = timeLength;
        m_DistanceBias = distanceBias;
        Active = false;
    }

    public void UninitState()
    {
        m_TimeLength = null;
        m_DistanceBias = null;
        Active = false;
    }

    /// <summary>
    /// Metres covered since the start: laps done and the way round the current one.
    /// </summary>
    private static float Progress(Car car, float length)
    {
        PlayerData data = new PlayerData();
        RaceSceneData.GetPlayerData(car.ID, ref data);
        if (data.TotalBlockNum <= 0)
        {
            return -data.m_Distance;
        }
        return (data.CurLaps - 1) * length + length - data.m_Distance;
    }

    public float TargetSpeed(NPCCar car)
    {
        RacingLine line = RaceWorld.Instance.RacingLine;
        if (null == m_TimeLength || null == line)
        {
            return 0;
        }
        int slot = (int)Mathf.Clamp(car.ID - 1, 0, m_TimeLength.Length - 1);
        float speed = line.Length / m_TimeLength[slot] * car.m_Profile.SpeedScale;
        Car hero = TSingleton<CarManager>.Instance.GetHeroCar();
        if (Active && null != hero)
        {
            float gap = Progress(car, line.Length) - Progress(hero, line.Length) - m_DistanceBias[slot];
            speed *= Mathf.Clamp(1 - gap / 100.0f, 0.8f, 1.2f);
        }
        return speed;
    }
}
