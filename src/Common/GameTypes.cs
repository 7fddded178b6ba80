/*
 * Shared race types: the enums of race kind, race state, roles, kart models and car logic, the
 * level-load callback, the race-mode contract, and the plain records of level config, race
 * progress, users, rooms and reputation.
 */
using UnityEngine;

public enum RacingType
{
    INVAID_MODE = -1,
    PropSingleMode = 0,
    SpeedSingleMode = 1,
    OnlinePropMode = 2,
    OnlineTimingMode = 3,
}

public enum ERaceState
{
    INVAID_STATE,
    MOVE_CAMMER_STATE,
    START_TIME_COUNT_STATE,
    END_TIME_COUNT_STATE,
    START_RACE_STATE,
    GAME_OVER_RESULT_STATE,
    END_RACE_STATE,
}

/// <summary>
/// The values are the role IDs of RoleConfig.xml.
/// </summary>
public enum RoleType
{
    EMole = 3000,
    EMomo = 3001,
    ERk = 3002,
    EMolele = 3003,
    EKuLa = 3004,
    EBear = 3005,
    EMmt = 3006,
}

/// <summary>
/// Used as the key of CarConfigData's maps, so its member names are what CarConfig.xml's Type
/// element must hold.
/// </summary>
public enum CarModeType
{
    /// <summary>
    /// CAR_RK = 0 fixes the start, so the other members follow as 1 to 5.
    /// </summary>
    CAR_RK = 0,
    CAR_BEAR,
    CAR_MOLELE,
    CAR_RADI,
    CAR_KULA,
    CAR_MOMO,
}

/// <summary>
/// CarManager.CreateCar adds HeroCar for RT_HERO, NPCCar for RT_NPC and PlayerCar for any other
/// value.
/// </summary>
public enum CarLogicType
{
    RT_HERO,
    RT_NPC,
    RT_PLAYER,
}

public delegate void LoadLevelCallback();

/// <summary>
/// AppMain.RaceMode hands out the race logic module's current instance of this.
/// </summary>
public interface IRaceMode
{
    void Init(SceneRace scene);
    void Uninit();
    void UpdateMode();
    void UpdateUI();
    float TotalTime();
    int TotalLap();
    int TotalBlockNum();
    int LocateBlockNum(Vector2 pos);
    void RaceOver(bool over);
    void BeginCountTime();
}

/// <summary>
/// One Level of ScenePointConfig.xml.
/// </summary>
public class ScenePointConfig
{
    public string PropWay;
    public string SceneBox;
    public string RaceTrackPath;
    public int Total_Blocks;
    public int Total_Laps;
    public float Total_Time;
    public float Blk_One_MinX;
    public float Blk_One_MaxX;
    public float Blk_One_MinZ;
    public float Blk_One_MaxZ;
    public float Blk_Two_MinX;
    public float Blk_Two_MaxX;
    public float Blk_Two_MinZ;
    public float Blk_Two_MaxZ;
}

/// <summary>
/// Race progress of one car, keyed by car ID in RaceSceneData.
/// </summary>
public struct PlayerData
{
    /// <summary>
    /// PlayerData is a struct, so a value read out is a copy, and changes take effect only when
    /// stored again, as through RaceSceneData.SetPlayerData. Car.Init stores a default one, with
    /// all zeros and false.
    /// </summary>
    public float SpendTime;
    public int ShowLaps;
    public int CurLaps;
    public int PreBlockNum;
    public int TotalBlockNum;
    public bool IsFinish;
    public int Ranking;
    public float m_Distance;
}

public struct UserInfo
{
    public byte roleType;
    public int Level;
    public string UserName;
    public uint UserId;
    public ushort CarId;
}

public struct RoomData
{
    public ushort RoomId;
    public string RoomName;
    public byte MaxMembers;
    public byte CurMembers;
    public string Password;
    public byte RacingType;
}

public struct RoomMemberData
{
    public float EnterTime;
    public byte IsLord;
    public byte IsReady;
    public byte IsLocal;
    public uint PlayerId;
}

public struct ReputationData
{
    public uint playerId;
    public uint level;
    public uint coin;
}

/// <summary>
/// The player sync record that RaceProtocolData holds for the server.
/// </summary>
public class Net_Package_PlayerSyncData
{
}
