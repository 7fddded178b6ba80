/*
 * Runs NetworkManager's local net over real sockets against other players, each of which is a
 * separate LocalNetFactory. The constructor sets the user name Gus, chooses a free discovery port,
 * lets the OS pick the session port, shortens heartbeats and registers the shared handlers;
 * Dispose unregisters them and stops every net. Until alternates an engine step, where
 * NetworkManager dispatches, with a dispatch on each other factory, and it sets m_Side first. That
 * way each handler call records which side saw the event. Join chains Other, discovery and
 * JoinServer, and waits until NetworkManager sees the new player by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using CyvoRio;
using GameNetwork;
using RaceProtocol;
using UnityEngine;
using Xunit;

/// <summary>
/// NetworkManager's local net against other players' nets (own factories, dispatched here), on the
/// shipped settings' address and a free discovery port.
/// </summary>
public class LocalNetTests : IDisposable
{
    /// <summary>
    /// Read by reflection from the private static field, so the other nets advertise and search
    /// under the same game name as NetworkManager.
    /// </summary>
    static readonly string Game = (string)typeof(NetworkManager)
        .GetField("GameName", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
    NetworkManager net = NetworkManager.Instance;
    StringWriter m_Log;
    Dictionary<string, LocalNetFactory> m_Others = new Dictionary<string, LocalNetFactory>();
    /// <summary>
    /// Maps each side to the peer id of the host it discovered.
    /// </summary>
    Dictionary<string, string> m_Found = new Dictionary<string, string>();
    List<string> m_Got = new List<string>();
    string m_Side;

    public LocalNetTests()
    {
        m_Log = TestWorld.Reset();
        new GameObject("AppMain").AddComponent<AppMain>();
        UserInfo user = new UserInfo();
        user.UserName = "Gus";
        LocalUserInfo.Instance.UserInfo = user;
        SystemConfig config = SystemConfig.Instance;
        config.NetAddress = new SystemConfig().NetAddress;
        // Binding to port 0 lets the OS pick a free port, which is then released and used as the
        // discovery port.
        using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Parse(config.NetAddress), 0)))
            config.DiscoveryPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        config.SessionPort = 0;
        config.HeartbeatInterval = 0.05f;
        // Short heartbeats let a silent peer time out within the polling limit of Until.
        config.HeartbeatTimeout = 0.5f;
        NetHandlerRegistry.Instance.RegistHandler<MsgPeerBecameAvailable>(OnFound);
        NetHandlerRegistry.Instance.RegistHandler<MsgNowTime>(OnTime);
        NetHandlerRegistry.Instance.RegistHandler<MsgOnPeerConnected>(OnJoined);
        NetHandlerRegistry.Instance.RegistHandler<MsgOnPeerDisconnect>(OnLeft);
    }

    public void Dispose()
    {
        NetHandlerRegistry.Instance.UnregistHandler<MsgPeerBecameAvailable>(OnFound);
        NetHandlerRegistry.Instance.UnregistHandler<MsgNowTime>(OnTime);
        NetHandlerRegistry.Instance.UnregistHandler<MsgOnPeerConnected>(OnJoined);
        NetHandlerRegistry.Instance.UnregistHandler<MsgOnPeerDisconnect>(OnLeft);
        net.SetSendHeartbeat(false);
        net.StopServer();
        net.StopClient();
        // Reset because the Disconnect test sets it.
        net.notDealPeerDisconnected = false;
        LocalNetFactory.Instance.LocalNet.StopClient();
        // Dispatches what stopping the nets queued, after the test's handlers are already
        // unregistered.
        LocalNetFactory.Instance.DispatchMessages();
        foreach (LocalNetFactory other in m_Others.Values)
        {
            other.LocalNet.StopClient();
        }
        GameDataManager.Instance.Clear();
    }

    // The handlers note the side dispatching ("game": NetworkManager's).
    void OnFound(string peerId, MsgPeerBecameAvailable msg) { m_Found[m_Side] = peerId; }
    void OnTime(string peerId, MsgNowTime msg) { m_Got.Add(m_Side + ":" + msg.NowTime); }
    void OnJoined(string peerId, MsgOnPeerConnected msg) { m_Got.Add(m_Side + " joined by " + msg.PeerDisplayName); }
    void OnLeft(string peerId, MsgOnPeerDisconnect msg) { m_Got.Add(m_Side + " left by " + peerId); }

    static MsgNowTime Time(string text) { return new MsgNowTime.Builder().SetNowTime(text).Build(); }

    void Until(Func<bool> done)
    {
        // At most 300 rounds of a 0.02 s engine step plus 10 ms of sleep; when the condition
        // fails, the assert message carries the log and every recorded event.
        for (int i = 0; i < 300 && !done(); i++)
        {
            m_Side = "game";
            EngineHost.Step(0.02f);
            foreach (KeyValuePair<string, LocalNetFactory> other in m_Others)
            {
                m_Side = other.Key;
                other.Value.DispatchMessages();
            }
            Thread.Sleep(10);
        }
        Assert.True(done(), m_Log + string.Join("|", m_Got));
    }

    LocalNet Other(string name, bool host, string game = null, bool heartbeat = false)
    {
        LocalNetFactory other = new LocalNetFactory();
        // Without a game name the player uses NetworkManager's, so discovery can match.
        other.CreateLocalNet(game ?? Game, NetworkType.enIpLocalNet);
        other.SetSendHeartbeat(heartbeat);
        m_Others.Add(name, other);
        if (host)
            other.LocalNet.StartServer(name);
        else
            other.LocalNet.StartClientAndSearchServer(name);
        return other.LocalNet;
    }

    /// <summary>A player leaves; its events are not dispatched (the handlers are shared).</summary>
    void Leave(string name)
    {
        m_Others[name].LocalNet.StopClient();
        m_Others.Remove(name);
    }

    /// <summary>A player finds the game's host and joins it; its id.</summary>
    string Join(string name, bool heartbeat = false)
    {
        LocalNet player = Other(name, false, null, heartbeat);
        // Waits until this player's own handler has recorded the host it discovered.
        Until(() => m_Found.ContainsKey(name));
        player.JoinServer(m_Found[name]);
        // NetworkManager's last joined peer must carry the player's name; its id is then the
        // joiner's id.
        Until(() => net.ClientPeerName == name);
        return net.ClientPeerId;
    }

    [Fact]
    public void HostAndJoin()
    {
        net.StartServer();
        // Zed searches under another game name, so it never finds the host.
        Other("Zed", false, "Other" + Game);
        Assert.NotEqual("", Join("Ann"));
        Assert.Contains("game joined by Ann", m_Got);
        Assert.False(m_Found.ContainsKey("Zed"));
        // A second host started while the game is hosting only logs that it can't start.
        Other("Cy", true);
        Assert.Contains("LocalNet: can't start on", m_Log.ToString());

        net.StopServer();
        Leave("Ann");
        Leave("Zed");
        // With the server stopped, the game becomes a client that discovers Bea's host;
        // AvailableServers maps the peer id to the host's name.
        net.StartClient();
        Other("Bea", true);
        Until(() => m_Found.ContainsKey("game"));
        Assert.Equal("Bea", net.AvailableServers[m_Found["game"]]);
        net.ClientJoinServer(m_Found["game"]);
        Until(() => m_Got.Contains("Bea joined by Gus"));
    }

    [Fact]
    public void BadFramesAreDroppedOrEndTheSession()
    {
        // A raw peer: a search, the hello, frames.
        net.StartServer();
        IPAddress address = IPAddress.Parse(SystemConfig.Instance.NetAddress);
        using (UdpClient udp = new UdpClient(new IPEndPoint(address, 0)))
        using (TcpClient tcp = new TcpClient(address.AddressFamily))
        {
            MemoryStream search = new MemoryStream();
            // BinaryWriter writes the game name as a length-prefixed string, the form the
            // discovery port expects.
            new BinaryWriter(search).Write(Game);
            udp.Client.ReceiveTimeout = 3000;
            udp.Send(search.ToArray(), (int)search.Length, new IPEndPoint(address, SystemConfig.Instance.DiscoveryPort));
            IPEndPoint from = null;
            // The reply holds four strings: the third is the host's name and the fourth is its
            // session port as text.
            BinaryReader answer = new BinaryReader(new MemoryStream(udp.Receive(ref from)));
            answer.ReadString();
            answer.ReadString();
            Assert.Equal("Gus", answer.ReadString());
            tcp.Connect(address, int.Parse(answer.ReadString()));
            BinaryWriter wire = new BinaryWriter(tcp.GetStream());
            // The hello is the game name, a peer id and a display name.
            wire.Write(Game);
            wire.Write("raw");
            wire.Write("Raw");
            Until(() => net.ClientPeerName == "Raw");

            // A delimited head naming MsgNowTime, then a 1-byte body that does not parse as one:
            // this is logged and dropped, and the game stays a server.
            new MsgHead.Builder().SetMsgTypeName("MsgNowTime").Build().WriteDelimitedTo(tcp.GetStream());
            wire.Write7BitEncodedInt(1);
            wire.Write((byte)0xFF);
            Until(() => m_Log.ToString().Contains("LocalNet: a bad MsgNowTime from [raw]"));
            Assert.True(net.IsServer);

            // A declared length of 1 << 30 ends the session instead.
            wire.Write7BitEncodedInt(1 << 30);
            Until(() => m_Got.Contains("game left by raw"));
        }
    }

    [Fact]
    public void Messages()
    {
        net.StartServer();
        string ann = Join("Ann");
        Join("Bea");
        // Ann's broadcast reaches NetworkManager, which records the received time.
        m_Others["Ann"].LocalNet.SessionManager.BroadCastMsgPacket(Time("12:00"), true);
        Until(() => net.RecvNowTime == "12:00");

        Assert.True(net.BroadCastMessage(Time("all"), true));
        Assert.True(net.BroadCastMessageExcept(Time("not Ann"), ann, true));
        Assert.True(net.SendMessageToPeer(ann, Time("to Ann")));
        Until(() => m_Got.Contains("Ann:to Ann") && m_Got.Contains("Bea:not Ann"));
        // Ann gets "all" and "to Ann", in that order, and never gets the message that excludes
        // her.
        Assert.Equal(new[] { "Ann:all", "Ann:to Ann" }, m_Got.FindAll(s => s.StartsWith("Ann:")));
        Assert.Contains("Bea:all", m_Got);

        // An unknown peer id makes the send return false and log the missing session.
        Assert.False(net.SendMessageToPeer("nobody", Time("lost")));
        Assert.Contains("can't find session with peer ID: [nobody]", m_Log.ToString());
    }

    [Fact]
    public void Disconnect()
    {
        net.StartServer();
        string ann = Join("Ann");
        GameDataManager.Instance.AddPlayer(ann, 1);
        // With this flag set, the game still reports the leave, clears the flag and keeps Ann as
        // its last peer.
        net.notDealPeerDisconnected = true;
        Leave("Ann");
        Until(() => m_Got.Contains("game left by " + ann));
        Assert.False(net.notDealPeerDisconnected);
        Assert.Equal(ann, net.ClientPeerId);

        string bea = Join("Bea");
        GameDataManager.Instance.AddPlayer(bea, 2);
        // In the waiting scene the departure of a player in the room is reported, and the game
        // keeps its last peer.
        SceneManager.Instance.LoadLevel((int)SceneId.GameWaitScene);
        Leave("Bea");
        Until(() => m_Got.Contains("game left by " + bea));
        Assert.Equal(bea, net.ClientPeerId);

        SceneManager.Instance.LoadLevel((int)SceneId.MainMenu);
        string cy = Join("Cy");
        Leave("Cy");
        // Cy was never added to the game data, so the leave is only logged and the game stays a
        // server.
        Until(() => m_Log.ToString().Contains("this peerid not int room peerId=[" + cy + "]"));
        Assert.True(net.IsServer);

        // A player in the room leaving the main menu ends the online game and shows the message.
        GameDataManager.Instance.AddPlayer(Join("Dee"), 3);
        Leave("Dee");
        Until(() => net.IsStandAlone);
        Assert.Contains("The other player has left the game.", m_Log.ToString());

        net.StartClient();
        LocalNet eve = Other("Eve", true);
        Until(() => m_Found.ContainsKey("game"));
        Assert.Equal("Eve", net.AvailableServers[m_Found["game"]]);
        eve.StopClient();
        // A host that stops drops out of the list of available servers.
        Until(() => net.AvailableServers.Count == 0);
    }

    [Fact]
    public void SilentPeerTimesOutWhileHeartbeatsAreOn()
    {
        net.SetSendHeartbeat(true);
        net.StartServer();
        // Ann sends heartbeats but Bob does not, so Bob's silence times out and the game turns
        // stand-alone; Ann's session is not reported as a departure.
        string ann = Join("Ann", true);
        GameDataManager.Instance.AddPlayer(Join("Bob"), 1);
        Until(() => net.IsStandAlone);
        Assert.Contains("The other player has left the game.", m_Log.ToString());
        Assert.DoesNotContain("game left by " + ann, m_Got);
    }

    [Fact]
    public void Stop()
    {
        net.StartServer();
        string ann = Join("Ann");
        // StopClient does nothing to a server: the game stays a server and keeps its last peer.
        net.StopClient();
        Assert.True(net.IsServer);
        Assert.Equal(ann, net.ClientPeerId);
        net.StopServer();
        Assert.True(net.IsStandAlone);
        Assert.Equal("", net.ClientPeerId);
        // The host's net stops with the server: the player's session ends.
        Until(() => m_Got.Exists(got => got.StartsWith("Ann left by")));
        // Stopping the server also unregisters this handler.
        Assert.Null(NetHandlerRegistry.Instance.FindHandler("MsgIntoBackground"));

        net.StartClient();
        // StopServer does nothing to a client, and StopClient then unregisters the discovery
        // handler.
        net.StopServer();
        Assert.True(net.IsClient);
        net.StopClient();
        Assert.True(net.IsStandAlone);
        Assert.Null(NetHandlerRegistry.Instance.FindHandler("MsgPeerBecameUnavailable"));
    }
}
