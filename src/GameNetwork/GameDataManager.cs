using System;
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

public class GameDataManager
{
    private static GameDataManager instance = null;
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

    public List<uint> GetPlayerDataList() { throw new NotImplementedException("group G"); }
    public uint GetPlayerId(string peerId) { throw new NotImplementedException("group G"); }
}
