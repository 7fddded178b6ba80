/*
 * Lazily created singletons that hold lobby and player state. GameHallData maps channel to room id
 * to RoomData and can fill itself with fixed test rooms. GameRoomData keeps the current room and
 * its members keyed by player id. LocalUserInfo keeps the local user, a session byte copy, total
 * play time and rank records that it reads from and writes to PlayerPrefs. RaceProtocolData keeps
 * the latest player sync packet, the arbiter flag and reputation data whose player id is taken
 * from LocalUserInfo.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameHallData
{
	private System.Collections.ArrayList _channelList = new System.Collections.ArrayList();
	private byte m_CurrentChannel;
	/// <summary>
	/// Outer key is the channel, inner key the room id; AddRoomData files every room under whatever
	/// CurrentChannel is at that moment.
	/// </summary>
	private Dictionary<byte , Dictionary<ushort ,RoomData >> _hallDictionary= new Dictionary<byte ,Dictionary<ushort ,RoomData >> ();

	private byte m_CurrentRaceType;
	private static GameHallData instance;
	public static GameHallData Instance {
		get {
			if(instance == null)
			{
				instance = new GameHallData ();
			}
			return instance;
		}
	}
	
	
	public byte CurrentChannel {
		get {
			return m_CurrentChannel;
		}
		set {
			m_CurrentChannel = value;
		}
	}
	
	public byte CurrentRaceType {
		get {
			return m_CurrentRaceType;
		}
		set {
			m_CurrentRaceType = value;
		}
	}


	//method for creating room list test data;
	public System.Collections.ArrayList CreateRoomDataList()
	{
		// Test data: fourteen rooms with ids 1000 to 1013, racing type 1 or 3; 1007 and 1009 have
		// an empty password, and 1012 is full at 4 of 4.
		System.Collections.ArrayList _dataList=new System.Collections.ArrayList ();
		RoomData roomData;
		roomData  =new RoomData();
		roomData.RoomId = 1000;
		roomData.RoomName = "room name 1000";
		roomData.MaxMembers = 8;
		roomData.CurMembers = 4;
		roomData.Password = "1234";
		roomData.RacingType =1;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1001;
		roomData.RoomName = "room name 1001";
		roomData.MaxMembers = 6;
		roomData.CurMembers = 4;
		roomData.Password = "1234";
		roomData.RacingType =3;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1002;
		roomData.RoomName = "room name 1002";
		roomData.MaxMembers =5;
		roomData.CurMembers = 2;
		roomData.Password = "1234";
		roomData.RacingType =1;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1003;
		roomData.RoomName = "room name 1003";
		roomData.MaxMembers =8;
		roomData.CurMembers = 4;
		roomData.Password = "1234";
		roomData.RacingType =3;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1004;
		roomData.RoomName = "room name 1004";
		roomData.MaxMembers = 7;
		roomData.CurMembers = 3;
		roomData.Password = "1234";
		roomData.RacingType =3;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1005;
		roomData.RoomName = "room name 1005";
		roomData.MaxMembers = 8;
		roomData.CurMembers = 5;
		roomData.Password = "1234";
		roomData.RacingType =1;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1006;
		roomData.RoomName = "room name 1006";
		roomData.MaxMembers = 6;
		roomData.CurMembers = 1;
		roomData.Password = "1234";
		roomData.RacingType =3;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1007;
		roomData.RoomName = "room name 1007";
		roomData.MaxMembers = 6;
		roomData.CurMembers = 3;
		roomData.Password = string.Empty;
		roomData.RacingType =1;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1008;
		roomData.RoomName = "room name 1008";
		roomData.MaxMembers = 5;
		roomData.CurMembers = 4;
		roomData.Password = "1234";
		roomData.RacingType =3;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1009;
		roomData.RoomName = "room name 1009";
		roomData.MaxMembers = 7;
		roomData.CurMembers = 2;
		roomData.Password = string.Empty;
		roomData.RacingType =3;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1010;
		roomData.RoomName = "room name 1010";
		roomData.MaxMembers = 6;
		roomData.CurMembers = 3;
		roomData.Password = "1234";
		roomData.RacingType =3;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1011;
		roomData.RoomName = "room name 1011";
		roomData.MaxMembers = 5;
		roomData.CurMembers = 3;
		roomData.Password = "1234";
		roomData.RacingType =1;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1012;
		roomData.RoomName = "room name 1012";
		roomData.MaxMembers = 4;
		roomData.CurMembers = 4;
		roomData.Password = "1234";
		roomData.RacingType =1;
		_dataList.Add(roomData);
		
		roomData.RoomId = 1013;
		roomData.RoomName = "room name 1013";
		roomData.MaxMembers = 5;
		roomData.CurMembers = 2;
		roomData.Password = "1234";
		roomData.RacingType =1;
		_dataList.Add(roomData);

		return _dataList;
	}

	/// <summary>
	/// Test data: ten members with player ids 20101201 to 20101211 (1206 is skipped); only the
	/// first is lord, and 1209 and 1211 are ready.
	/// </summary>
	public System.Collections.ArrayList  CreateRoomMemberList()
	{
		System.Collections.ArrayList _MemberDataList=new System.Collections.ArrayList ();

		RoomMemberData  member;
		member =new RoomMemberData();
		member.EnterTime = Time.time;
		member.IsLord = 1;
		member.IsReady =0;
		member.IsLocal =0;
		member.PlayerId =20101201;
		_MemberDataList.Add(member);

		member.EnterTime = Time.time;
		member.IsLord = 0;
		member.IsReady =0;
		member.IsLocal =0;
		member.PlayerId =20101202;
		_MemberDataList.Add(member);

		member.EnterTime = Time.time;
		member.IsLord = 0;
		member.IsReady =0;
		member.IsLocal =0;
		member.PlayerId =20101203;
		_MemberDataList.Add(member);

		member.EnterTime = Time.time;
		member.IsLord = 0;
		member.IsReady =0;
		member.IsLocal =0;
		member.PlayerId =20101204;
		_MemberDataList.Add(member);

		member.EnterTime = Time.time;
		member.IsLord = 0;
		member.IsReady =0;
		member.IsLocal =0;
		member.PlayerId =20101205;
		_MemberDataList.Add(member);

		member.EnterTime = Time.time;
		member.IsLord = 0;
		member.IsLocal =0;
		member.IsReady =0;
		member.PlayerId =20101207;
		_MemberDataList.Add(member);

		member.EnterTime = Time.time;
		member.IsLord = 0;
		member.IsLocal =0;
		member.IsReady =0;
		member.PlayerId =20101208;
		_MemberDataList.Add(member);

		member.EnterTime = Time.time;
		member.IsLord = 0;
		member.IsLocal =0;
		member.IsReady =1;
		member.PlayerId =20101209;
		_MemberDataList.Add(member);

		member.EnterTime = Time.time;
		member.IsLord = 0;
		member.IsLocal =0;
		member.IsReady =0;
		member.PlayerId =20101210;
		_MemberDataList.Add(member);


		member.EnterTime = Time.time;
		member.IsLord = 0;
		member.IsLocal =0;
		member.IsReady =1;
		member.PlayerId =20101211;
		_MemberDataList.Add(member);

		return _MemberDataList;
	}
	/// <summary>
	/// Test channels 0 and 1, stored in the ArrayList as boxed ints.
	/// </summary>
	public System.Collections.ArrayList CreateChannelDataList()
	{
		System.Collections.ArrayList _dataList=new System.Collections.ArrayList ();
		_dataList.Add(0);
		_dataList.Add(1);

		return _dataList;
	}


	public void InitData()
	{
		// Runs only while no channel holds rooms, so a second call leaves existing data alone.
		if (_hallDictionary.Count > 0) {
			return;
		}
		//test Added  roomList to _hallDic
		System.Collections.ArrayList _tempChannelDataList = CreateChannelDataList ();
		// The channel list is replaced first, then every test room goes into the current channel;
		// with CurrentChannel 0, all fourteen end up under channel 0.
		AddChannelDataList (_tempChannelDataList);
		System.Collections.ArrayList _tempRoomDataList = CreateRoomDataList ();
		foreach( RoomData roomdata in _tempRoomDataList)
		{
			this.AddRoomData(roomdata);
		}
	}

	//channel functions
	public void AddChannelDataList(System.Collections.ArrayList  _dataList)
	{

		// Replaces the channel list instead of adding to it.
		_channelList.Clear ();
		_channelList.AddRange (_dataList);
	}

	//RoomData functions
	public void AddRoomData(RoomData  roomData)
	{
		// Inserts or overwrites by RoomId: a room id already present in this channel is replaced,
		// and a new channel gets its dictionary on first use.
		byte _currentChannel = m_CurrentChannel;
		if (!_hallDictionary.ContainsKey (_currentChannel)) {
			Dictionary<ushort,RoomData> _roomDic = new Dictionary<ushort,RoomData > ();
			_roomDic.Add(roomData.RoomId,roomData);
			_hallDictionary.Add(_currentChannel,_roomDic);
		}
		else
		{
			Dictionary<ushort,RoomData> _roomDic=_hallDictionary[_currentChannel];
			if(_roomDic.ContainsKey(roomData.RoomId))
			{
				_roomDic[roomData.RoomId]=roomData;
			}
			else 
			{
				_roomDic.Add(roomData.RoomId,roomData);
			}
		}
	}

	/// <summary>
	/// Appends the stored channels to the caller's list and returns that list's total count, which
	/// includes any entries it already held.
	/// </summary>
	public int GetGameChannels(ArrayList channelList)
	{
		channelList.AddRange (_channelList);
		return channelList.Count;
	}
	
	/// <summary>
	/// Returns the stored dictionary itself, so changes made by the caller show up in the lobby
	/// data. An unknown channel gets a new empty dictionary, never null.
	/// </summary>
	public Dictionary<ushort , RoomData > GetGameRooms(byte channel,int page,int count)
	{
		if (_hallDictionary.ContainsKey (channel)) {
			return _hallDictionary[channel];
		}
		return new Dictionary<ushort , RoomData > ();
	}
	/// <summary>
	/// When the channel or the room id is unknown, returns a new default RoomData instead of null.
	/// </summary>
	public RoomData GetGameRoomData(byte channel,ushort roomId)
	{
		
		if (_hallDictionary.ContainsKey (channel)) {
			Dictionary<ushort , RoomData > _roomDic=_hallDictionary[channel];
			if(_roomDic.ContainsKey(roomId))
			return _roomDic[roomId];
		}
		return new RoomData();
	}
}

/// <summary>
/// The current room and its members; CurrentRoomId reads and writes the RoomId of m_RoomData
/// itself.
/// </summary>
public class GameRoomData
{
	private static GameRoomData instance;
	public static GameRoomData Instance {
		get {
			if(instance == null)
			{
				instance = new GameRoomData ();
			}
			return instance;
		}
	}

	private RoomData m_RoomData=new RoomData ();
	private Dictionary<uint,RoomMemberData> m_MemberList = new Dictionary<uint, RoomMemberData> ();
	
	public RoomData RoomData {
		get {
			return m_RoomData;
		}
		set {
			m_RoomData = value;
		}
	}
	
	public ushort CurrentRoomId {
		get {
			return m_RoomData.RoomId;
		}
		set {
			m_RoomData.RoomId= value;
		}
	}
	
	/// <summary>
	/// Adds the member, or replaces the entry already stored under the same PlayerId.
	/// </summary>
	public void AddMember(RoomMemberData _MemberInfo)
	{	if (m_MemberList.ContainsKey (_MemberInfo.PlayerId)) {
			m_MemberList[_MemberInfo.PlayerId] = _MemberInfo;
		}
		else 
		{
			m_MemberList.Add (_MemberInfo.PlayerId, _MemberInfo);
		}

	}

	public void RemoveAllMembers()
	{
		m_MemberList.Clear ();
	}

	/// <summary>
	/// Unlike AddMember, does nothing when the player id is not in the list.
	/// </summary>
	public void UpdateMemberInfo(RoomMemberData _MemberInfo)
	{
		if (m_MemberList.ContainsKey (_MemberInfo.PlayerId)) {
			m_MemberList[_MemberInfo.PlayerId]=_MemberInfo;
		}

	}

	/// <summary>
	/// An unknown id is ignored.
	/// </summary>
	public void RemoveMember(uint userId)
	{
		if (m_MemberList.ContainsKey(userId)) {
			m_MemberList.Remove (userId);
		}
	}

	/// <summary>
	/// Returns the stored dictionary itself, so caller changes affect this room's member list.
	/// </summary>
	public Dictionary<uint,RoomMemberData> GetMemberList()
	{
		return m_MemberList;
	}

}


 /// <summary>
 /// The local player's identity, session and progress. Rank records and total game time go to and
 /// from PlayerPrefs through ReadRank/SaveRank and ReadGameTime/SaveGameTime.
 /// </summary>
 class LocalUserInfo
    {
        struct Rank
            {
			public int iType;
			public int iRankDifficult;
			public int iRank;
			public float fScore;
			public bool bUnLock;
			
            };
	  private byte[] m_Session;
      private uint m_RoleCreated;
		
		public int TrackLevel;
		/// <summary>
		/// One entry per (iType, iRankDifficult, iRank) combination, as AddNewRankRecord keeps it.
		/// </summary>
		List<Rank> m_lsRankRecord = new List<Rank>();
        private static LocalUserInfo instance;
       	public static LocalUserInfo Instance {
			get {
				if(instance == null)
				{
					instance = new LocalUserInfo ();
				}
				return instance;
			}
		}
		
		public uint UserId {
			get {
				return m_UserInfo.UserId;
			}
			set {
				m_UserInfo.UserId = value;
			}
		}
		
		/// <summary>
		/// The setter stores a copy, so later changes to the caller's array do not reach it; a null
		/// value throws when its Length is read.
		/// </summary>
		public byte[] Session {
			get {
				return m_Session;
			}
			set {
                m_Session = new byte[value.Length];
                System.Buffer.BlockCopy(value, 0, m_Session, 0, value.Length);
			}
		}
		
		public uint RoleCreated {
			get {
				return m_RoleCreated;
			}
			set {
				m_RoleCreated = value;
			}
		}

		UserInfo m_UserInfo ;

		public UserInfo UserInfo {
			get {
				return m_UserInfo;
			}
			set {
				m_UserInfo = value;
			}
		}
	/// <summary>
	/// Appends RankCount records to the list without clearing it; each field keeps its default when
	/// its key is absent, and bUnLock is always true because it is never stored.
	/// </summary>
	public void ReadRank()
	{
		int iRankCount=0;
		if(PlayerPrefs.HasKey("RankCount"))
		{
			iRankCount=PlayerPrefs.GetInt("RankCount");
		}
		for(int i=0;i<iRankCount;i++)
		{
			Rank recordRank=new Rank();
			recordRank.iType=0;
			recordRank.iRankDifficult=0;
			recordRank.iRank=0;
			recordRank.fScore=0f;
			recordRank.bUnLock=true;

			// Keys join "Rank", the index and the field name, e.g. index 2 gives "Rank2iType" and
			// "Rank2fScore".
			string key="Rank"+i+"iType";
			if(PlayerPrefs.HasKey(key))
				recordRank.iType=PlayerPrefs.GetInt(key);

			key="Rank"+i+"iRankDifficult";
			if(PlayerPrefs.HasKey(key))
				recordRank.iRankDifficult=PlayerPrefs.GetInt(key);

			key="Rank"+i+"iRank";
			if(PlayerPrefs.HasKey(key))
				recordRank.iRank=PlayerPrefs.GetInt(key);

			key="Rank"+i+"fScore";
			if(PlayerPrefs.HasKey(key))
				recordRank.fScore=PlayerPrefs.GetFloat(key);

			m_lsRankRecord.Add(recordRank);
		}
	}

	/// <summary>
	/// Writes RankCount and four keys per record, without bUnLock; keys for indexes at or above the
	/// new count stay in PlayerPrefs, and ReadRank ignores them.
	/// </summary>
	public void SaveRank()
	{
		int iRankCount = m_lsRankRecord.Count;
		PlayerPrefs.SetInt("RankCount",iRankCount);

		for(int i=0;i<iRankCount;i++)
		{
			Rank recordRank=m_lsRankRecord[i];

			string key="Rank"+i+"iType";
			PlayerPrefs.SetInt(key,recordRank.iType);

			key="Rank"+i+"iRankDifficult";
			PlayerPrefs.SetInt(key,recordRank.iRankDifficult);

			key="Rank"+i+"iRank";
			PlayerPrefs.SetInt(key,recordRank.iRank);

			key="Rank"+i+"fScore";
			PlayerPrefs.SetFloat(key,recordRank.fScore);
		}

	}
	/// <summary>
	/// Looks for a record with the same type, difficulty and rank; if one is found its score is
	/// lowered to fScore when that is smaller, otherwise a new unlocked record is appended.
	/// </summary>
	public void AddNewRankRecord(int iType,int iRankDifficult,int iRank,float fScore)
	{
		bool bFlag=false;
		for(int i=0;i<m_lsRankRecord.Count;i++)
		{
			Rank recordRank=m_lsRankRecord[i];

			if(recordRank.iRank == iRank
			   && recordRank.iType == iType
			   && recordRank.iRankDifficult == iRankDifficult)
			{
				bFlag = true;
				// Lower scores win: a stored 52.3 becomes 48.1 for a new 48.1, while a new 55.0
				// leaves it at 52.3.
				if(recordRank.fScore > fScore)
				{
					recordRank.fScore = fScore;
					m_lsRankRecord[i] = recordRank;
				}
				
			}
		}

		// No record matched, so a new one is appended.
		if(!bFlag)
		{
			Rank recordRank=new Rank();
			recordRank.iType=iType;
			recordRank.iRank=iRank;
			recordRank.iRankDifficult=iRankDifficult;
			recordRank.fScore=fScore;
			recordRank.bUnLock=true;
			m_lsRankRecord.Add(recordRank);
		}
	}

	/// <summary>
	/// Play time in seconds summed over sessions; ReadGameTime loads it, or sets it to 0 when the
	/// key is missing.
	/// </summary>
	float m_fTotalGameTime=0;
	public float TotalGameTime{
		get{return m_fTotalGameTime;}
	}
	public void ReadGameTime()
	{
		if(PlayerPrefs.HasKey("TotalGameTime"))
			m_fTotalGameTime=PlayerPrefs.GetFloat("TotalGameTime");
		else
			m_fTotalGameTime=0;
	}
	public void SaveGameTime()
	{
		// Adds Time.time, the seconds since startup, so a stored 100 plus a 30-second session
		// saves 130; each call adds the full Time.time again.
		m_fTotalGameTime+=Time.time;
		PlayerPrefs.SetFloat("TotalGameTime",m_fTotalGameTime);
	}
}
/// <summary>
/// Race-time state shared between players: the latest sync packet from the server, whether this
/// player has arbitration rights, and reputation level and coin.
/// </summary>
public class RaceProtocolData
{
	private static RaceProtocolData instance;
	private bool m_isArbiterPlayer;

	public static RaceProtocolData Instance {
		get {
			if(instance == null)
			{
				instance = new RaceProtocolData();
				// The player id is copied once, when the instance is first created, so a later
				// change to LocalUserInfo.UserId does not reach it.
				m_playerReputationData.playerId = LocalUserInfo.Instance.UserId;
			}
			
			return instance;
		}
	}
	
	private Net_Package_PlayerSyncData m_playerSyncData= new Net_Package_PlayerSyncData();
	/// <summary>
	/// Static and created with the class, so it already exists when Instance assigns playerId.
	/// </summary>
	private static ReputationData m_playerReputationData = new ReputationData();
	
	//Server 请求玩家同步数据
	public void SetRaceRequestSyncPlayerDataServer(
	Net_Package_PlayerSyncData playerSyncData)
	{
		m_playerSyncData = playerSyncData;
	}
	//获取玩家同步数据
	public Net_Package_PlayerSyncData  GetRaceRequestSyncPlayerData()
	{
		return m_playerSyncData;
	}
	
	//设置仲裁权
	public void SetRaceJudge(bool value)
	{
		m_isArbiterPlayer = value;
	}
	
	//得到仲裁权
	public bool GetRaceJudge()
	{
		return m_isArbiterPlayer;
	}

	public void SetReputationLevel(uint level)
	{
		m_playerReputationData.level = level;
	}
	
	public void SetReputationCoin(uint coin)
	{
		m_playerReputationData.coin = coin;
	}
	
	public ReputationData GetReputationData()
	{
		return m_playerReputationData;
	}

}
