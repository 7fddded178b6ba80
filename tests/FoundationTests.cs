/*
 * Checks the game's lower layers without a race. It covers config parsing into RaceModeFactory and
 * RoleConfigData, role building, the selected-role cache, handler dispatch, the protobuf message
 * head, lobby data, PlayerPrefs records and RaceProtocolData. TestWorld.Reset gives each test a
 * fresh world and returns the log writer the asserts read. TestWorld.Overlay swaps in a
 * replacement resource. RaceModeFactory keeps its map in a static, so ClearStatic empties it
 * before Init is asked to parse a different config.
 */
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using CyvoRio;
using Google.ProtocolBuffers;
using RaceProtocol;
using UnityEngine;
using Xunit;

public class FoundationTests
{
    [Fact]
    public void ScenePointConfigLoadsAndAMissingFieldStopsTheParse()
    {
        // The overlay replaces the scene point config with a single level that has only a name and
        // an ID.
        StringWriter log = TestWorld.Reset(TestWorld.Overlay("Config/xmlConfig/ScenePointConfig.xml",
            "<Levels><Level><name>x</name><ID>9</ID></Level></Levels>"));
        // Without clearing, Init would keep a map left by an earlier test and never parse the
        // overlay.
        TestWorld.ClearStatic(typeof(RaceModeFactory), "m_ScenePointMap");
        RaceModeFactory.Init();
        // One bad level empties the whole map, and both the config error and the Init error are
        // logged.
        Assert.Empty(RaceModeFactory.ScenePointMap);
        Assert.Contains("ScenePointConfig is error, please correct", log.ToString());
        Assert.Contains("RaceModeFactory.Init is error", log.ToString());

        // A reset without overlays uses the shipped config, whose yacht scene has 3 laps.
        TestWorld.Reset();
        RaceModeFactory.Init();
        ScenePointConfig port = RaceModeFactory.ScenePointMap[GameSceneID.SCENE_D_YACHT];
        Assert.Equal(3, port.Total_Laps);
        Assert.Equal("Track/Port", port.RaceTrackPath);

        // A system whose culture writes a decimal comma still reads the config's periods.
        string halves = File.ReadAllText(Path.Combine(TestWorld.Root, "src/Resources/Config/xmlConfig/ScenePointConfig.xml"))
            .Replace("<TotalTime>150</TotalTime>", "<TotalTime>1.5</TotalTime>");
        TestWorld.Reset(TestWorld.Overlay("Config/xmlConfig/ScenePointConfig.xml", halves));
        TestWorld.ClearStatic(typeof(RaceModeFactory), "m_ScenePointMap");
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        RaceModeFactory.Init();
        // The culture is restored before any assert, so a failure cannot leave de-DE set for later
        // tests; the map is cleared again for the same reason before checking that 1.5 was read
        // and not rejected.
        CultureInfo.CurrentCulture = culture;
        float time = RaceModeFactory.ScenePointMap[GameSceneID.SCENE_D_YACHT].Total_Time;
        TestWorld.ClearStatic(typeof(RaceModeFactory), "m_ScenePointMap");
        Assert.Equal(1.5f, time);
    }

    [Fact]
    public void RoleFactoryBuildsRolesFromTheRoleConfig()
    {
        StringWriter log = TestWorld.Reset();
        Assert.True(TSingleton<RoleConfigData>.Instance.Init());
        // The shipped role config holds 7 roles.
        Assert.Equal(7, RoleConfigData.m_RoleMap.Count);
        RoleFactory.Instance.Init();

        Role momo = RoleFactory.Instance.CreateRole("hero", Vector3.zero, Quaternion.identity, RoleType.EMomo);
        Assert.NotNull(momo.m_RoleModel.GetComponent<RoleLogic>());
        Assert.NotNull(momo.m_RoleModel.transform.FindChild("MomoSkin").GetComponent<SkinnedMeshRenderer>());
        // PlaySound reports success and logs the sound number it played.
        Assert.True(momo.PlaySound(Role.SUCCESS));
        Assert.Contains("sound play 30107", log.ToString());

        Role npc = RoleFactory.Instance.CreateNpcRole("npc", Vector3.zero, Quaternion.identity, RoleType.EBear);
        Assert.NotNull(npc.m_RoleModel.GetComponent<NpcLogic>());
        // An undefined role type gives null rather than throwing.
        Assert.Null(RoleFactory.Instance.CreateRole("nobody", Vector3.zero, Quaternion.identity, (RoleType)42));
    }

    [Fact]
    public void SelectedRolesAreCachedPlayedAndCleared()
    {
        TestWorld.Reset();
        TSingleton<RoleConfigData>.Instance.Init();
        SelectedRoleFactory factory = TSingleton<SelectedRoleFactory>.Instance;
        SelectedRole kula = factory.GetSelectedRole(RoleType.EKuLa, Vector3.zero, Quaternion.identity, Vector3.one, "kula");
        // The same role type returns the cached instance even with a different position and name,
        // whereas CreateSelectedRole always builds a new one.
        Assert.Same(kula, factory.GetSelectedRole(RoleType.EKuLa, Vector3.one, Quaternion.identity, Vector3.one, "other"));
        SelectedRole own = factory.CreateSelectedRole(RoleType.EKuLa, Vector3.zero, Quaternion.identity, Vector3.one, "own");
        Assert.NotSame(kula, own);

        kula.Play("win");
        // PlayRevert sets speed -1 and moves time to the clip's end, so the clip plays backward
        // from its last frame.
        kula.PlayRevert();
        AnimationState win = kula.animation["win"];
        Assert.Equal(-1, win.speed);
        Assert.Equal(win.length, win.time);

        kula.Enabled = true;
        Assert.True(kula.m_RoleModel.GetComponent<MeshRenderer>().enabled);
        // Enabling turns the model's renderer on but leaves the head's renderer off.
        Assert.False(kula.transform.FindChild("Bip root/Bip Head").GetComponent<MeshRenderer>().enabled);
        kula.Enabled = false;
        Assert.False(kula.m_RoleModel.GetComponent<SkinnedMeshRenderer>().enabled);

        GameObject model = kula.m_RoleModel;
        factory.ClearCachedSelectedRole();
        // Unity's overloaded equality makes a destroyed object compare equal to null, so this
        // shows that clearing the cache destroyed the model.
        Assert.True(model == null);
        Assert.NotSame(kula, factory.GetSelectedRole(RoleType.EKuLa, Vector3.zero, Quaternion.identity, Vector3.one, "kula"));
        // Cleared again so the new cached role does not outlive the test.
        factory.ClearCachedSelectedRole();
    }

    /// <summary>
    /// xUnit builds a new class instance for each test, so the count starts at 0 here.
    /// </summary>
    int m_Calls;
    void OnNowTime(string peerId, MsgNowTime msg) { m_Calls++; }

    [Fact]
    public void HandlersRunOncePerMessageUntilUnregistered()
    {
        MsgNowTime msg = new MsgNowTime.Builder().SetNowTime("12:00").Build();
        NetHandlerRegistry.Instance.RegistHandler<MsgNowTime>(OnNowTime);
        // Registering the same handler twice must still dispatch it only once per message.
        NetHandlerRegistry.Instance.RegistHandler<MsgNowTime>(OnNowTime);
        NetHandlerRegistry.Instance.ProcessMsg("peer", msg);
        Assert.Equal(1, m_Calls);
        // A single unregister stops all calls, so the second registration was not kept as a
        // separate entry.
        NetHandlerRegistry.Instance.UnregistHandler<MsgNowTime>(OnNowTime);
        NetHandlerRegistry.Instance.ProcessMsg("peer", msg);
        Assert.Equal(1, m_Calls);
    }

    [Fact]
    public void MessageHeadRoundTripsAndNeedsItsName()
    {
        MsgHead head = new MsgHead.Builder { MsgTypeName = "MsgStartRace" }.Build();
        Assert.Equal(head, MsgHead.ParseFrom(head.ToByteArray()));
        // These bytes encode a different message that lacks the head's type name, so parsing them
        // as a head throws.
        byte[] noName = new MsgFinishLoadingMap.Builder().SetPlayerId(7).Build().ToByteArray();
        Assert.Throws<InvalidProtocolBufferException>(() => MsgHead.ParseFrom(noName));
    }

    [Fact]
    public void LobbyDataFilesRoomsAndMembers()
    {
        GameHallData hall = GameHallData.Instance;
        hall.CurrentChannel = 1;
        hall.InitData();
        // A second InitData must not duplicate rooms: channel 1 still lists 14.
        hall.InitData();
        Assert.Equal(14, hall.GetGameRooms(1, 0, 0).Count);
        Assert.Equal("room name 1013", hall.GetGameRoomData(1, 1013).RoomName);
        // An unknown room id gives a room with id 0 rather than null.
        Assert.Equal(0, hall.GetGameRoomData(1, 999).RoomId);
        System.Collections.ArrayList channels = new System.Collections.ArrayList();
        // GetGameChannels fills the list and returns its count, here the boxed channels 0 and 1.
        Assert.Equal(2, hall.GetGameChannels(channels));
        Assert.Equal(new object[] { 0, 1 }, channels.ToArray());

        GameRoomData room = GameRoomData.Instance;
        RoomMemberData member = new RoomMemberData { PlayerId = 5, IsReady = 0 };
        room.AddMember(member);
        member.IsReady = 1;
        room.UpdateMemberInfo(member);
        // UpdateMemberInfo finds the member by PlayerId, so the list now shows it ready.
        Assert.Equal(1, room.GetMemberList()[5].IsReady);
        room.RemoveMember(5);
        Assert.Empty(room.GetMemberList());
    }

    [Fact]
    public void ProfileRecordsKeepTheBestTimeAndGoThroughPlayerPrefs()
    {
        TestWorld.Reset();
        LocalUserInfo info = new LocalUserInfo();
        info.AddNewRankRecord(1, 0, 1, 65.2f);
        // Three records with the same first three arguments keep only the best, lowest time, 63.9;
        // the fourth record has different arguments and is added, giving RankCount 2.
        info.AddNewRankRecord(1, 0, 1, 63.9f);
        info.AddNewRankRecord(1, 0, 1, 70f);
        info.AddNewRankRecord(0, 2, 1, 80f);
        info.SaveRank();
        Assert.Equal(2, PlayerPrefs.GetInt("RankCount"));
        Assert.Equal(63.9f, PlayerPrefs.GetFloat("Rank0fScore"));

        PlayerPrefs.Save();
        // Save and Reload make ReadRank read the records from the file rather than from memory.
        PlayerPrefs.Reload();
        LocalUserInfo again = new LocalUserInfo();
        again.ReadRank();
        // With RankCount zeroed, SaveRank can only restore the second record, 80, from what
        // ReadRank loaded.
        PlayerPrefs.SetInt("RankCount", 0);
        again.SaveRank();
        Assert.Equal(80f, PlayerPrefs.GetFloat("Rank1fScore"));

        PlayerPrefs.SetFloat("TotalGameTime", 3600);
        again.ReadGameTime();
        // The saved total adds the current Time.time to the stored total: 3600 + 120 = 3720.
        Time.time = 120;
        again.SaveGameTime();
        Assert.Equal(3720f, PlayerPrefs.GetFloat("TotalGameTime"));
    }

    [Fact]
    public void RaceProtocolDataKeepsSyncJudgeAndReputation()
    {
        Net_Package_PlayerSyncData sync = new Net_Package_PlayerSyncData();
        RaceProtocolData data = RaceProtocolData.Instance;
        data.SetRaceRequestSyncPlayerDataServer(sync);
        data.SetRaceJudge(true);
        data.SetReputationLevel(4);
        data.SetReputationCoin(250);
        // The sync data is held by reference, not copied.
        Assert.Same(sync, data.GetRaceRequestSyncPlayerData());
        Assert.True(data.GetRaceJudge());
        // Coin and level come back as unsigned values.
        Assert.Equal(250u, data.GetReputationData().coin);
        Assert.Equal(4u, data.GetReputationData().level);
    }
}
