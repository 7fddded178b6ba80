using CyvoRio;
using RaceProtocol;

namespace GameNetwork
{
    /// <summary>
    /// The lobby screens are not in these files; for a standalone start into an online race this
    /// plays their part. It hosts or joins as the settings say (the first host found), puts the two
    /// players in the room, and enters the level once the room has both.
    /// </summary>
    public static class OnlineLobby
    {
        private static int s_LevelId;

        public static void Enter(int levelId)
        {
            s_LevelId = levelId;
            GameDataManager.Instance.Clear();
            GameDataManager.Instance.AddPlayer(string.Empty, LocalUserInfo.Instance.UserId);
            if (SystemConfig.Instance.Online == "Host")
            {
                NetHandlerRegistry.Instance.RegistHandler<MsgOnPeerConnected>(OnPeerConnected);
                NetworkManager.Instance.StartServer();
            }
            else
            {
                NetHandlerRegistry.Instance.RegistHandler<MsgPeerBecameAvailable>(OnHostFound);
                NetworkManager.Instance.StartClient();
            }
        }

        private static void OnPeerConnected(string peerId, MsgOnPeerConnected msg)
        {
            NetHandlerRegistry.Instance.UnregistHandler<MsgOnPeerConnected>(OnPeerConnected);
            GameDataManager.Instance.AddPlayer(peerId, 0);
            SceneManager.Instance.LoadLevel(s_LevelId);
        }

        private static void OnHostFound(string peerId, MsgPeerBecameAvailable msg)
        {
            NetHandlerRegistry.Instance.UnregistHandler<MsgPeerBecameAvailable>(OnHostFound);
            NetworkManager.Instance.ClientJoinServer(peerId);
            GameDataManager.Instance.AddPlayer(peerId, 0);
            SceneManager.Instance.LoadLevel(s_LevelId);
        }
    }
}
