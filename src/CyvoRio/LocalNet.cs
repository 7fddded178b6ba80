using System;
using Google.ProtocolBuffers;

namespace CyvoRio
{
    public enum NetworkType
    {
        enIpLocalNet,
        enWirelessLocalNet,
    }

    public interface ISession
    {
        bool Send(IMessageLite msg, bool reliable);
    }

    public class SessionManager
    {
        public bool BroadCastMsgPacket(IMessageLite msg, bool reliable) { throw new NotImplementedException("group F"); }
        public bool BroadCastMsgPacketExcept(IMessageLite msg, string excludedPeerId, bool reliable) { throw new NotImplementedException("group F"); }
        public ISession FindSessionByPeerId(string peerId) { throw new NotImplementedException("group F"); }
    }

    public class LocalNet
    {
        public SessionManager SessionManager;

        public void StartServer(string displayName) { throw new NotImplementedException("group F"); }
        public void StartClientAndSearchServer(string displayName) { throw new NotImplementedException("group F"); }
        public void StopClient() { throw new NotImplementedException("group F"); }
        public void JoinServer(string peerId) { throw new NotImplementedException("group F"); }
    }

    public class LocalNetFactory
    {
        private static LocalNetFactory instance = null;
        public static LocalNetFactory Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LocalNetFactory();
                }
                return instance;
            }
        }

        public LocalNet LocalNet;

        public void CreateLocalNet(string gameName, NetworkType type) { throw new NotImplementedException("group F"); }
        public void SetSendHeartbeat(bool isSend) { throw new NotImplementedException("group F"); }

        /// <summary>
        /// Hands the messages received since the last call to NetHandlerRegistry, on the caller's
        /// (the game's main) thread; AppMain calls it once a frame.
        /// </summary>
        public void DispatchMessages() { }
    }
}
