/*
 * Builds a "Mode.Track" key from the current race type and game scene, turns the hero car's spent
 * time into hundredths of a second, and logs the key and a formatted time when both names are
 * known and the time is positive. OFIDDict, filled once when the singleton is created, maps every
 * mode and track pair to an id string.
 */
using UnityEngine;
using System.Collections.Generic;
using FrameWork;

public class ScoreReportManager {

    /// <summary>
    /// Keys are a mode name, a dot and a track name, matching what GetRaceModeString and
    /// GetTrackNameString return.
    /// </summary>
    Dictionary<string, string> OFIDDict = new Dictionary<string, string>();
   

    private static ScoreReportManager instance=null;
    
    
    public static ScoreReportManager Instance
    {
        get {
            if (instance == null)
            {
                instance = new ScoreReportManager();
                // Filled only here, when the instance is created; a second call would throw, since
                // Dictionary.Add rejects duplicate keys.
                instance.SetOFIDDict();
            }
            return instance;
        }
    }

    void SetOFIDDict()
    {
        OFIDDict.Add("TimeMode.Port", "1025997");
        OFIDDict.Add("PropMode.Port", "1025987");
        OFIDDict.Add("TimeMode.Farm", "1026017");
        OFIDDict.Add("PropMode.Farm", "1026007");
        OFIDDict.Add("TimeMode.Mushroom", "1026037");
        OFIDDict.Add("PropMode.Mushroom", "1026027");
        OFIDDict.Add("TimeMode.Sky", "1026057");
        OFIDDict.Add("PropMode.Sky", "1026047");
        OFIDDict.Add("TimeMode.Volcano", "1026077");
        OFIDDict.Add("PropMode.Volcano", "1026067");
        OFIDDict.Add("TimeMode.Ice", "1026087");
        OFIDDict.Add("PropMode.Ice", "1026097");
        OFIDDict.Add("TimeMode.Manor", "1026117");
        OFIDDict.Add("PropMode.Manor", "1026107");        
    }

    string GetRaceModeString()
    {
        IFrameWork frameWork = CFrameWork.GetFrameWork();
        IRaceLogicModule rl = frameWork.GetModule(enmModuleID.MI_RACELOGIC) as IRaceLogicModule;

        // The single and online variants of a mode map to the same name; any other race type gives
        // null.
        switch (rl.GetCurrentRaceType())
        {
            case RacingType.SpeedSingleMode:               
                return "TimeMode";               
            case RacingType.OnlineTimingMode:               
               return "TimeMode";                
            case RacingType.PropSingleMode:                
                return "PropMode";
            case RacingType.OnlinePropMode:
                return "PropMode";
            default:
                Debug.Log("Error to get race mode.");
                return null;
        }
    }

    string GetTrackNameString()
    {
        // Each listed scene maps to one track name; any other scene gives null.
        switch (SceneManager.Instance.CurGameSceneId)
        {
            case GameSceneID.SCENE_D_YACHT:
                return "Port";                
            case GameSceneID.SCENE_D_MELON:
                return "Farm";                
            case GameSceneID.SCENE_D_MUSHROOMFACTORY:
                return "Mushroom";              
            case GameSceneID.SCENE_D_SKY:
                return "Sky";               
            case GameSceneID.SCENE_D_VOLCANO:
                return "Volcano";               
            case GameSceneID.SCENE_D_ICE:
                return "Ice";              
            case GameSceneID.SCENE_D_MANOR:
                return "Manor";               
            default:
                Debug.Log("Error to get track name");
                return null;
        }
    }
    

    public void ReportScoreToGameCenter()
    {        
        string modeStr = GetRaceModeString();
        string nameStr = GetTrackNameString();

        // The key is built before the null check, and a null part joins as an empty string, e.g.
        // "TimeMode."; it is only used in the log below.
        string key = modeStr + "." + nameStr;
        
        // Seconds times 100, truncated to whole hundredths: 123.456 s becomes 12345.
        long spendTime = (long)(RaceSceneData.SpendTime(TSingleton<CarManager>.Instance.GetHeroCar().ID)*100);
        if (modeStr != null && nameStr != null && spendTime >0)
        {
            Debug.Log("Report to game center!!!  Time =" + spendTime + "ID = " + key);            


            // 6000 hundredths make a minute: 12345 gives 2 minutes, (12345 - 12000) / 100 = 3
            // seconds and 45 hundredths, logged as "0:2:3.45" with no zero padding.
            int minutes = (int)(spendTime / 6000);
            int seconds = (int)((spendTime - minutes * 6000) / 100);
            int hundredths = (int)(spendTime - minutes * 6000 - seconds * 100);

            string formatTime = "0" + ":" + minutes + ":" + seconds + "." + hundredths;
            Debug.Log("of result:" + formatTime);
        }
    }
}
