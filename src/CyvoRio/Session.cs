using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using Google.ProtocolBuffers;
using RaceProtocol;

namespace CyvoRio
{
    public interface ISession
    {
        /// <summary>
        /// Sends the message; false when the connection has failed. Every message goes over TCP,
        /// so each arrives, in order, reliable or not.
        /// </summary>
        bool Send(IMessageLite msg, bool reliable);
    }

    /// <summary>
    /// The sessions of a local net, joined or still joining.
    /// </summary>
    public class SessionManager
    {
        internal readonly ConcurrentDictionary<TcpSession, bool> Sessions = new ConcurrentDictionary<TcpSession, bool>();

        /// <summary>
        /// Sends to every joined peer; true when one at least got it and no send failed.
        /// </summary>
        public bool BroadCastMsgPacket(IMessageLite msg, bool reliable)
        {
            return BroadCastMsgPacketExcept(msg, null, reliable);
        }

        public bool BroadCastMsgPacketExcept(IMessageLite msg, string excludedPeerId, bool reliable)
        {
            List<TcpSession> peers = All().FindAll(session => null != session.PeerId && session.PeerId != excludedPeerId);
            return peers.Count > 0 && peers.FindAll(session => !session.Send(msg, reliable)).Count == 0;
        }

        /// <summary>
        /// The joined session with the peer, or null.
        /// </summary>
        public ISession FindSessionByPeerId(string peerId)
        {
            return All().Find(session => null != peerId && session.PeerId == peerId);
        }

        internal List<TcpSession> All()
        {
            return new List<TcpSession>(Sessions.Keys);
        }
    }

    /// <summary>
    /// A TCP session. Its thread connects and sends the hello [game name, peer id, display name]
    /// (a joiner), or reads the hello and takes it only for its own game (a host). Then it reads
    /// frames: a length-delimited MsgHead naming the message's type, then the length-delimited
    /// message. While heartbeats are on it sends one each interval and ends the session after the
    /// peer's silence for the heartbeat timeout. A joined session (PeerId set) that ends raises
    /// MsgOnPeerDisconnect.
    /// </summary>
    internal class TcpSession : ISession
    {
        private const string Heartbeat = "Heartbeat";
        private const int MaxFrame = 1 << 16;

        internal volatile string PeerId;

        private readonly LocalNet m_Net;
        private readonly Socket m_Socket;
        private readonly IPEndPoint m_Host;
        private readonly string m_HostPeerId;
        private readonly Thread m_Thread;
        private NetworkStream m_Stream;
        private long m_LastSent;

        /// <summary>
        /// A host's session on an accepted socket (host null), or a joiner's session to the host.
        /// </summary>
        internal TcpSession(LocalNet net, Socket socket, IPEndPoint host, string hostPeerId)
        {
            m_Net = net;
            m_Socket = socket;
            m_Host = host;
            m_HostPeerId = hostPeerId;
            m_Net.SessionManager.Sessions[this] = true;
            m_Thread = new Thread(Run);
            m_Thread.IsBackground = true;
            m_Thread.Start();
        }

        public bool Send(IMessageLite msg, bool reliable)
        {
            return Write(msg.GetType().Name, msg);
        }

        internal void Close()
        {
            m_Socket.Close();
        }

        internal void Join()
        {
            m_Thread.Join(1000);
        }

        private bool Write(string typeName, IMessageLite msg)
        {
            MemoryStream frame = new MemoryStream();
            new MsgHead.Builder().SetMsgTypeName(typeName).Build().WriteDelimitedTo(frame);
            msg.WriteDelimitedTo(frame);
            try
            {
                lock (m_Socket)
                {
                    m_Stream.Write(frame.GetBuffer(), 0, (int)frame.Length);
                }
                m_LastSent = LocalNet.Now;
                return true;
            }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException)
            {
                Close();
                return false;
            }
        }

        private void Run()
        {
            try
            {
                int timeout = (int)m_Net.HeartbeatTimeout;
                if (null != m_Host && !Connect(timeout))
                {
                    m_Net.Post(() => UnityEngine.Debug.LogWarning("LocalNet: can't join [" + m_HostPeerId + "] at " + m_Host));
                    return;
                }
                m_Stream = new NetworkStream(m_Socket);
                m_Stream.ReadTimeout = timeout;
                m_Stream.WriteTimeout = timeout;
                BinaryReader reader = new BinaryReader(m_Stream);
                if (null != m_Host)
                {
                    m_Stream.Write(LocalNet.Pack(m_Net.GameName, m_Net.PeerId, m_Net.DisplayName));
                    PeerId = m_HostPeerId;
                }
                else
                {
                    string gameName = reader.ReadString();
                    string joiner = reader.ReadString();
                    string displayName = reader.ReadString();
                    if (gameName != m_Net.GameName)
                    {
                        m_Net.Post(() => UnityEngine.Debug.LogWarning("LocalNet: a join for " + gameName + " refused"));
                        return;
                    }
                    PeerId = joiner;
                    m_Net.Raise(joiner, new MsgOnPeerConnected.Builder().SetPeerDisplayName(displayName).Build());
                }
                long lastRead = LocalNet.Now;
                while (m_Net.Running)
                {
                    if (m_Net.SendHeartbeat)
                    {
                        if (LocalNet.Now - m_LastSent >= m_Net.HeartbeatInterval)
                        {
                            Write(Heartbeat, MsgHead.DefaultInstance);
                        }
                        if (LocalNet.Now - Math.Max(lastRead, m_Net.HeartbeatSince) > m_Net.HeartbeatTimeout)
                        {
                            break;
                        }
                    }
                    if (m_Socket.Poll(LocalNet.PollMicroseconds, SelectMode.SelectRead))
                    {
                        MsgHead head = MsgHead.ParseFrom(ReadBlock(reader));
                        byte[] body = ReadBlock(reader);
                        lastRead = LocalNet.Now;
                        if (head.MsgTypeName != Heartbeat)
                        {
                            m_Net.Receive(PeerId, head.MsgTypeName, body);
                        }
                    }
                }
            }
            catch (Exception)
            {
                // The connection closed, failed or sent what is not a frame: the session ends.
            }
            finally
            {
                Close();
                m_Net.SessionManager.Sessions.TryRemove(this, out _);
                if (null != PeerId)
                {
                    m_Net.Raise(PeerId, new MsgOnPeerDisconnect.Builder().Build());
                }
            }
        }

        private bool Connect(int timeoutMilliseconds)
        {
            m_Socket.Blocking = false;
            try
            {
                m_Socket.Connect(m_Host);
            }
            catch (SocketException e) when (e.SocketErrorCode == SocketError.WouldBlock || e.SocketErrorCode == SocketError.InProgress)
            {
            }
            bool connected = m_Socket.Poll(timeoutMilliseconds * 1000, SelectMode.SelectWrite) && m_Socket.Connected;
            m_Socket.Blocking = true;
            return connected;
        }

        /// <summary>
        /// One block: its length as a protobuf varint, then its bytes.
        /// </summary>
        private static byte[] ReadBlock(BinaryReader reader)
        {
            int size = reader.Read7BitEncodedInt();
            if (size < 0 || size > MaxFrame)
            {
                throw new InvalidDataException("a frame of " + size + " bytes");
            }
            byte[] block = reader.ReadBytes(size);
            if (block.Length < size)
            {
                throw new EndOfStreamException();
            }
            return block;
        }
    }
}
