/*
 * Keeps static per-car race state keyed by car ID and recomputes it in UpdateRaceData, which makes
 * two passes over CarManager's cars. The first pass advances block, lap and time counters for
 * unfinished cars that have stored data, and records each one's distance to the goal along
 * RaceWorld's racing line. The second pass ranks every car against each other car and plays a side
 * animation when a car moves up. A car takes part only after SetPlayerData has given it an entry.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using RaceTrack;

public  class RaceSceneData
{

	/// <summary>
	/// Keyed by car ID cast to ulong; every int-based getter below casts the same way.
	/// </summary>
	private static Dictionary<ulong,PlayerData> _playerDataDictionary = new Dictionary<ulong, PlayerData>();

    /// <summary>
    /// Both are cleared and rebuilt on each UpdateRaceData call; distanceByCarId then holds only
    /// the cars that reached the distance step in that call.
    /// </summary>
    private static Dictionary<int, float> distanceByCarId = new Dictionary<int, float>();
    private static Dictionary<int, Car> carByRanking = new Dictionary<int, Car>();
    /// <summary>
    /// Scratch slots shared by all calls; a failed GetPlayerData leaves the previous car's values
    /// in them.
    /// </summary>
    private static PlayerData data, rankData;

	public static bool GetPlayerData(ulong playerId, ref PlayerData data) 
	{
		if(_playerDataDictionary.ContainsKey(playerId))
		{
			data = _playerDataDictionary[playerId];
			return true;
		}
		
		return false;
		
	}
	
	public static bool SetPlayerData(ulong playerId, PlayerData data)
	{
		bool result = false; 
		if(_playerDataDictionary.ContainsKey(playerId))
		{
			_playerDataDictionary[playerId] = data;
			result = true;
		}
		else
		{
			_playerDataDictionary.Add(playerId,data);
            result = true;
		}
		
		return result;
		
	}
	
	public static void RemovePlayerData(ulong playerId)
	{
		if(_playerDataDictionary.ContainsKey(playerId))
		{
			_playerDataDictionary.Remove(playerId);
		}
	}

    /// <summary>
    /// Adds Time.deltaTime to each running car's SpendTime, so each call counts as one frame of
    /// race time.
    /// </summary>
    public static void UpdateRaceData(IRaceMode raceMode)
    {
        if (raceMode == null)
            return;

        carByRanking.Clear();
        distanceByCarId.Clear();
        for (int i = 0; i < CarManager.Instance.GetCarCount(); i++)
        {
            Car car = CarManager.Instance.GetCarByIndex(i);
            if (null != car && RaceSceneData.GetPlayerData((ulong)car.ID, ref data) && !data.IsFinish)
            {
                data.SpendTime += Time.deltaTime;
                //1、计算名次。用自己与最近节点的距离。
                Vector2 pos = car.Pos;

                int currBlockNum = raceMode.LocateBlockNum(pos);

                // One block forward adds one, including the wrap from the last block to the first:
                // with 3 blocks, PreBlockNum 3 and currBlockNum 1 match 3 + 1 - 3. One block back,
                // such as 1 to 3, subtracts one. Staying in the same block or skipping blocks
                // changes nothing.
                if (currBlockNum == data.PreBlockNum + 1
                    || currBlockNum == data.PreBlockNum + 1 - raceMode.TotalBlockNum())
                {
                    data.PreBlockNum = currBlockNum;
                    data.TotalBlockNum += 1;
                }
                else
                	if (  currBlockNum == data.PreBlockNum - 1
                        || currBlockNum == data.PreBlockNum - 1 + raceMode.TotalBlockNum())
                {
                    data.PreBlockNum = currBlockNum;
                    data.TotalBlockNum -= 1;
                    //车辆只圈数在逆行时候会倒退
                   
                }

                // Integer division truncates toward zero: with 3 blocks, TotalBlockNum 3 gives lap
                // 1, 4 gives lap 2, and 0 or -1 still give lap 1.
                data.CurLaps = ((data.TotalBlockNum - 1) / raceMode.TotalBlockNum()) + 1;
                // ShowLaps never falls when the car reverses and is capped at TotalLap.
                data.ShowLaps = data.ShowLaps > data.CurLaps ? data.ShowLaps : data.CurLaps;
                data.ShowLaps = data.ShowLaps <= raceMode.TotalLap() ? data.ShowLaps : raceMode.TotalLap();

                // 判断是否完成整场比赛
                if (data.CurLaps > raceMode.TotalLap())
                {
                    // A finished car is saved here and skipped later in this pass, so it gets no
                    // distance entry in distanceByCarId.
                    data.IsFinish = true;
                    RaceSceneData.SetPlayerData((ulong)car.ID, data);
                    // Only the isHero car ends the race; other finishers are only flagged.
                    if (car.isHero)
                    {
                        raceMode.RaceOver(true);
                    }
                    continue;
                }


                int num = RaceWorld.Instance.RacingLine.QueryClosestNode(pos).Index;
                Vector2 a = RaceWorld.Instance.RacingLine.Node(num).Pos;
                RaceEdge edge = RaceWorld.Instance.RacingLine.QueryEdgesByFromNode(num)[0];
                int b = edge.To;
                Vector2 c = RaceWorld.Instance.RacingLine.Node(b).Pos;
                Vector2 v1 = c - a;
                Vector2 v2 = a - pos;
                // v2 runs from the car to the closest node. A non-positive dot product with the
                // edge direction means that node is level with or behind the car, so the edge's
                // target node is used instead.
                if (Vector2.Dot(v1, v2) <= 0)
                {
                    num = b;
                    a = c;
                }

                Vector2 towardGoal = a - pos;

                // The straight-line gap to the target node plus that node's DistanceFromGoal, or
                // the gap alone when the target is the end node.
                float distance = towardGoal.magnitude;
                if (RaceWorld.Instance.RacingLine != null && num != RaceWorld.Instance.RacingLine.EndIndex)
                {
                    distance = distance + RaceWorld.Instance.RacingLine.Node(num).DistanceFromGoal;
                }
                // At the end node while in block 1, the distance is forced to 1000000, so this car
                // loses the distance tie-break below to any car with a smaller distance.
                if (RaceWorld.Instance.RacingLine.EndIndex == num && raceMode.LocateBlockNum(pos) == 1)
                {
                    distance = 1000000;
                }

                data.m_Distance = distance;
                // Throws on a duplicate car ID, since distanceByCarId is cleared only once per
                // call.
                distanceByCarId.Add(car.ID, distance);
                // Ranking still holds the previous call's value here, so this map records who held
                // each rank before the recount; the first car found keeps a shared rank.
                if (!carByRanking.ContainsKey(data.Ranking))
                {
                    carByRanking.Add(data.Ranking, car);
                }

                SetPlayerData((ulong)car.ID, data);
            }
        }
        // Each car starts at the car count and drops by one for each other car it beats: of 4
        // cars, one that beats 3 ends at rank 1 and one that beats none stays at 4.
        for (int i = 0; i < CarManager.Instance.GetCarCount(); i++)
        {
            Car car = CarManager.Instance.GetCarByIndex(i);
            if (null != car)
            {
                RaceSceneData.GetPlayerData((ulong)car.ID, ref rankData);
                int pre = rankData.Ranking;
                rankData.Ranking = CarManager.Instance.GetCarCount();
                for (int j = 0; j < CarManager.Instance.GetCarCount(); j++)
                {
                    Car otherCar = CarManager.Instance.GetCarByIndex(j);
                    if (null != otherCar && otherCar.ID == car.ID)
                    {
                        continue;
                    }
                    if (null != otherCar)
                    {
                        RaceSceneData.GetPlayerData((ulong)otherCar.ID, ref data);

                        // A finished car beats an unfinished one; between finished cars, lower
                        // SpendTime wins, then lower index. Against an unfinished car, more
                        // CurLaps wins, then more TotalBlockNum, then smaller distance, then lower
                        // index. An unfinished car never passes a finished one, since every later
                        // test needs the other car unfinished.
                        if (rankData.IsFinish && !data.IsFinish)
                        {
                            rankData.Ranking -= 1;
                        }
                        else if (rankData.IsFinish && data.IsFinish && rankData.SpendTime < data.SpendTime)
                        {
                            rankData.Ranking -= 1;
                        }
                        else if (rankData.IsFinish && data.IsFinish && rankData.SpendTime == data.SpendTime && i < j)
                        {
                            rankData.Ranking -= 1;
                        }
                        else if (!data.IsFinish && rankData.CurLaps > data.CurLaps)
                        {
                            rankData.Ranking -= 1;
                        }
                        else if (!data.IsFinish && rankData.CurLaps == data.CurLaps && rankData.TotalBlockNum > data.TotalBlockNum)
                        {
                            rankData.Ranking -= 1;
                        }
                        else if (!data.IsFinish && rankData.CurLaps == data.CurLaps && rankData.TotalBlockNum == data.TotalBlockNum &&
                            (distanceByCarId[car.ID] < distanceByCarId[otherCar.ID] || distanceByCarId[car.ID] == distanceByCarId[otherCar.ID] && i < j))
                        {
                            rankData.Ranking -= 1;
                        }
                        
                    }
                }

                RaceSceneData.SetPlayerData((ulong)car.ID, rankData);
                // A smaller rank means the car moved up. It plays "beyr" when the car that held
                // the new rank before the recount lies to its right, and "beyl" otherwise.
                if (pre > rankData.Ranking)
                {
                    if (carByRanking.ContainsKey(rankData.Ranking))
                    {
                        Car other = carByRanking[rankData.Ranking];
                        if (null != other)
                        {
                            Vector3 direct = other.transform.position - car.transform.position;
                            Vector3 right = car.transform.right;
                            // Height is dropped so only the horizontal side decides the test.
                            direct.y = right.y = 0;
                            if (Vector3.Dot(direct, right) > 0)
                            {
                                car.PlayAni("beyr");
                            }
                            else
                            {
                                car.PlayAni("beyl");
                            }
                        }
                    }
                }
            }
        }
    }

    public static int Rank(int carID)
    {
        PlayerData data = new PlayerData();
        if (RaceSceneData.GetPlayerData((ulong)carID, ref data))
        {
            return data.Ranking;
        }
        return -1;
    }

    public static float SpendTime(int carID)
    {
        PlayerData data = new PlayerData();
        if (RaceSceneData.GetPlayerData((ulong)carID, ref data))
        {
            return data.SpendTime;
        }
        return 0;
    }

    public static bool IsFinish(int carID)
    {
        PlayerData data = new PlayerData();
        if (RaceSceneData.GetPlayerData((ulong)carID, ref data))
        {
            // Online, a car past the race mode's TotalTime reports false whatever its flag; with
            // no race mode, only the flag counts.
            if(AppMain.Instance.IsOnlineMode)
            {
                IRaceMode raceMode = AppMain.Instance.RaceMode;
                if (raceMode != null && data.SpendTime > raceMode.TotalTime())
                    return false;

                return data.IsFinish;
            }

            // Offline, the result is whether SpendTime is within the current mode's TotalTime;
            // IsFinish is not read.
            return data.SpendTime <= RaceModeFactory.CurrentRaceMode.TotalTime();
            
        }

        return false;
    }

    public static float CarDistance(int carID)
    {
        PlayerData data = new PlayerData();
        if (RaceSceneData.GetPlayerData((ulong)carID, ref data))
        {
            return data.m_Distance;
        }
        return 0;
    }

    public static int CarCurrentLap(int carID)
    {
        PlayerData data = new PlayerData();
        if (RaceSceneData.GetPlayerData((ulong)carID, ref data))
        {
            // With TotalBlockNum 7 this gives (6 / 3) + 1 = 3.
            return ((data.TotalBlockNum - 1) / 3 + 1);
        }
        return 0;
    }

    public static bool CarIsFinish(int carID)
    {
        PlayerData data = new PlayerData();
        if (RaceSceneData.GetPlayerData((ulong)carID, ref data))
        {
            return data.IsFinish;
        }

        return false;
    }
}
