using System.Collections.Generic;

namespace GameNetwork
{
    public enum ConnectType
    {
        eCT_StandAlone,
        eCT_Server,
        eCT_Client,
    }
}

/// <summary>
/// The players in the online room: the local player (peer id empty) and each joined peer, with
/// their player ids.
/// </summary>
public class GameDataManager
{
    private static GameDataManager instance = null;
    private Dictionary<string, RoomMemberData> m_Players = new Dictionary<string, RoomMemberData>();

    public static GameDataManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameDataManager();
            }
            return instance;
        }
    }

    public void AddPlayer(string peerId, uint playerId)
    {
        RoomMemberData member = new RoomMemberData();
        member.PlayerId = playerId;
        m_Players[peerId] = member;
    }

    public void Clear()
    {
        m_Players.Clear();
    }

    public List<RoomMemberData> GetPlayerDataList()
    {
        return new List<RoomMemberData>(m_Players.Values);
    }

    /// <summary>
    /// uint.MaxValue for a peer that is not in the room.
    /// </summary>
    public uint GetPlayerId(string peerId)
    {
        RoomMemberData member;
        if (m_Players.TryGetValue(peerId, out member))
        {
            return member.PlayerId;
        }
        return uint.MaxValue;
    }
}
