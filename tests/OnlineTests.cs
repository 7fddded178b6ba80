/*
 * Plays the whole game through AppMain, from the Login level into an online race, with m_Other as
 * a bare local net taking the other side's role. Start resets the world with the example settings
 * and writes the profile. It then picks a free discovery port, creates m_Other under the game's
 * name, registers the Got overloads and loads Login. Until steps the game and dispatches m_Other's
 * messages, so the Got overloads record what reached the other side. Tests cover hosting and
 * joining for prop and timing races and the other side leaving or going to the background.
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
/// The game in an online race against the other side played by a bare local net, on the shipped
/// address and a free discovery port. The handler registry is shared: the test's handlers note
/// what the other side received.
/// </summary>
public class OnlineTests : IDisposable
{
    LocalNetFactory m_Other = new LocalNetFactory();
    List<string> m_Got = new List<string>();
    string m_Found;
    StringWriter m_Log;

    /// <summary>
    /// The overloads differ only in message type; RegistHandler&lt;T&gt; picks the one that matches
    /// each registration.
    /// </summary>
    void Got(string peerId, MsgStartRace msg) { m_Got.Add("start"); }
    void Got(string peerId, MsgGameResult msg) { m_Got.Add("result"); }
    void Got(string peerId, MsgFinishLoadingMap msg) { m_Got.Add("loaded " + msg.PlayerId); }
    void Got(string peerId, MsgFinishRace msg) { m_Got.Add("finished"); }
    void Got(string peerId, MsgIntoBackground msg) { m_Got.Add("background"); }
    void Found(string peerId, MsgPeerBecameAvailable msg) { m_Found = peerId; }

    public void Dispose()
    {
        NetHandlerRegistry.Instance.UnregistHandler<MsgStartRace>(Got);
        NetHandlerRegistry.Instance.UnregistHandler<MsgGameResult>(Got);
        NetHandlerRegistry.Instance.UnregistHandler<MsgFinishLoadingMap>(Got);
        NetHandlerRegistry.Instance.UnregistHandler<MsgFinishRace>(Got);
        NetHandlerRegistry.Instance.UnregistHandler<MsgIntoBackground>(Got);
        NetHandlerRegistry.Instance.UnregistHandler<MsgPeerBecameAvailable>(Found);
        // Quits only if still connected, because a test that ended the game has already returned
        // to stand-alone.
        if (!NetworkManager.Instance.IsStandAlone)
            AppMain.Instance.QuitOnlineGame(null);
        m_Other.LocalNet.StopClient();
        EngineHost.Step(0.02f);
    }

    /// <summary>The game started into the online race of the settings; the other side's net made.</summary>
    void Start(string settings)
    {
        m_Log = TestWorld.Reset(RaceRun.Example("Settings/" + settings));
        File.WriteAllText(PlayerPrefs.FilePath, RaceRun.Profile);
        SystemConfig config = SystemConfig.Instance;
        using (UdpClient probe = new UdpClient(new IPEndPoint(IPAddress.Parse(config.NetAddress), 0)))
            config.DiscoveryPort = ((IPEndPoint)probe.Client.LocalEndPoint).Port;
        config.SessionPort = 0;
        // Session port 0 lets the OS choose; heartbeats go every 0.1 s.
        config.HeartbeatInterval = 0.1f;
        // The game name is read from NetworkManager's private field, so m_Other can discover and
        // join the game.
        m_Other.CreateLocalNet((string)typeof(NetworkManager).GetField("GameName", BindingFlags.NonPublic
            | BindingFlags.Static).GetValue(null), NetworkType.enIpLocalNet);
        NetHandlerRegistry.Instance.RegistHandler<MsgStartRace>(Got);
        NetHandlerRegistry.Instance.RegistHandler<MsgGameResult>(Got);
        NetHandlerRegistry.Instance.RegistHandler<MsgFinishLoadingMap>(Got);
        NetHandlerRegistry.Instance.RegistHandler<MsgFinishRace>(Got);
        NetHandlerRegistry.Instance.RegistHandler<MsgIntoBackground>(Got);
        EngineHost.SceneBuilder = Scenes.Build;
        EngineHost.LoadLevel("Login");
        new GameObject("AppMain").AddComponent<AppMain>();
    }

    void Until(Func<bool> done)
    {
        // At most 1000 frames of 1/60 s, with 5 ms sleeps so the sockets can deliver between
        // frames.
        for (int i = 0; i < 1000 && !done(); i++)
        {
            EngineHost.Step(1f / 60f);
            m_Other.DispatchMessages();
            Thread.Sleep(5);
        }
        Assert.True(done(), m_Log + string.Join("|", m_Got));
    }

    void SkipIntro()
    {
        Input.SetControl("Skip", 1);
        // Skip is held only until the countdown state and then released; the half second that
        // follows shows that online, the countdown does not begin by itself.
        Until(() => RaceRun.Mode.m_currentRaceState == ERaceState.START_TIME_COUNT_STATE);
        Input.SetControl("Skip", 0);
        RaceRun.Run(0.5f);
    }

    [Theory]
    [InlineData("OnlinePropHost")]
    [InlineData("OnlineTimingHost")]
    public void TheHostStartsWhenThePlayerHasLoadedAndEndsOnItsFinish(string settings)
    {
        Start(settings);
        m_Other.LocalNet.StartClientAndSearchServer("Joy");
        NetHandlerRegistry.Instance.RegistHandler<MsgPeerBecameAvailable>(Found);
        Until(() => m_Found != null);
        m_Other.LocalNet.JoinServer(m_Found);
        // Waits until a race mode has been created and initialized for the joined player.
        Until(() => m_Log.ToString().Contains("Create New Game Mode") && RaceRun.Mode.Inited);
        SkipIntro();
        Assert.DoesNotContain("CountDown: 3", m_Log.ToString());

        // The player's loaded report makes the host send the start message and begin counting
        // down.
        m_Other.LocalNet.SessionManager.BroadCastMsgPacket(new MsgFinishLoadingMap.Builder().SetPlayerId(7).Build(), true);
        Until(() => m_Got.Contains("start") && m_Log.ToString().Contains("CountDown: 3"));

        // The other side's finish makes the host send the result and show the online results.
        m_Other.LocalNet.SessionManager.BroadCastMsgPacket(new MsgFinishRace.Builder().Build(), true);
        Until(() => m_Got.Contains("result") && m_Log.ToString().Contains("Online results"));
    }

    [Theory]
    [InlineData("OnlinePropJoin")]
    [InlineData("OnlineTimingJoin")]
    public void APlayerReportsItsLoadingStartsOnTheHostsWordAndShowsItsResult(string settings)
    {
        Start(settings);
        m_Other.LocalNet.StartServer("Hal");
        // The joining game reports its loaded map with player id 3002 as soon as it connects.
        Until(() => m_Got.Contains("loaded 3002"));
        SkipIntro();
        Assert.DoesNotContain("CountDown: 3", m_Log.ToString());

        m_Other.LocalNet.SessionManager.BroadCastMsgPacket(new MsgStartRace.Builder().Build(), true);
        Until(() => m_Log.ToString().Contains("CountDown: 3"));
        // Forcing this side's race over makes it send its finish to the host.
        RaceRun.Mode.RaceOver(true);
        Until(() => m_Got.Contains("finished"));
        m_Other.LocalNet.SessionManager.BroadCastMsgPacket(new MsgGameResult.Builder().Build(), true);
        Until(() => m_Log.ToString().Contains("Online results"));

        // Pausing the engine sends the background message.
        EngineHost.Pause(true);
        Until(() => m_Got.Contains("background"));
    }

    [Fact]
    public void TheOtherSideLeavingOrGoingToTheBackgroundEndsTheGame()
    {
        foreach (string other in new[] { "player leaves", "player background", "host background" })
        {
            // In the "player" cases the game hosts and m_Other joins; in "host background" the
            // roles are swapped.
            bool host = other.StartsWith("player");
            Start(host ? "OnlinePropHost" : "OnlinePropJoin");
            // m_Found persists across iterations, so it is cleared to make the wait find this
            // iteration's host.
            m_Found = null;
            if (host)
            {
                m_Other.LocalNet.StartClientAndSearchServer("Joy");
                NetHandlerRegistry.Instance.RegistHandler<MsgPeerBecameAvailable>(Found);
                Until(() => m_Found != null);
                m_Other.LocalNet.JoinServer(m_Found);
                Until(() => m_Log.ToString().Contains("Create New Game Mode") && RaceRun.Mode.Inited);
            }
            else
            {
                m_Other.LocalNet.StartServer("Hal");
                Until(() => m_Got.Contains("loaded 3002"));
            }
            if (other == "player leaves")
                m_Other.LocalNet.StopClient();
            else
                m_Other.LocalNet.SessionManager.BroadCastMsgPacket(new MsgIntoBackground.Builder().Build(), true);
            Until(() => m_Log.ToString().Contains("The other player has left the game."));
            // Either event returns the game to the main menu as stand-alone, with no cars left.
            Until(() => m_Log.ToString().Contains("level MainMenu loaded") && NetworkManager.Instance.IsStandAlone);
            Assert.Equal(0, TSingleton<CarManager>.Instance.GetCarCount());
            // Called per iteration so the next Start begins with the handlers unregistered and
            // m_Other stopped.
            Dispose();
        }
    }
}
