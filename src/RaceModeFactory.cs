/*
 * Holds the active race mode and the static per-scene configuration table. Init loads the
 * ScenePointConfig XML from Resources once and parses each Level element into a ScenePointConfig
 * keyed by its integer ID. RaceModeBase reads this table for laps, time and block bounds.
 * CreateCurrentGameMode builds the mode for a RacingType and keeps it as CurrentRaceMode.
 */
using UnityEngine;
using System.Xml;
using System.Globalization;
using System.Collections.Generic;

public class RaceModeFactory
{
    //当前的游戏模式
    static IRaceMode m_curRaceMode = null;

    //场景点位配置
    private static Dictionary<int, ScenePointConfig> m_ScenePointMap = new Dictionary<int, ScenePointConfig>();
    /// <summary>
    /// The path is relative to a Resources folder and has no file extension, as Resources.Load
    /// expects.
    /// </summary>
    private static string Xml_Path = "Config/xmlConfig/ScenePointConfig";
    public static IRaceMode CurrentRaceMode
    {
        get
        {
            return m_curRaceMode;
        }
    }

    //创建当前比赛模式
    public static IRaceMode CreateCurrentGameMode(RacingType eMode)
    {
        // An unlisted RacingType returns null, and m_curRaceMode keeps the previously created
        // mode.
        switch (eMode)
        { 
            case RacingType.PropSingleMode:
                {
                    m_curRaceMode = new PropRaceMode();
                    return m_curRaceMode;
                }
            case RacingType.SpeedSingleMode:
                {
                    m_curRaceMode = new TimingRaceMode();
                    return m_curRaceMode;
                }
            case RacingType.OnlinePropMode:
                {
                    m_curRaceMode = new OnlinePropMode();
                    return m_curRaceMode;
                }
            case RacingType.OnlineTimingMode:
                {
                    m_curRaceMode = new OnlineTimingMode();
                    return m_curRaceMode;
                }
        }
        return null;
    }

    //初始化游戏模式工厂类
    public static void Init()
    {
        // Debug.Break pauses the editor but has no effect in a player build. There, execution
        // continues with whatever the table holds.
        if (!InitSceneConfig())
        {
            Debug.LogError("RaceModeFactory.Init is error, please check");
            Debug.Break();
        }
    }

    private static bool InitSceneConfig()
    {
        // Any non-empty table counts as loaded, including one that an earlier failed parse left
        // partly filled.
        if (m_ScenePointMap != null && m_ScenePointMap.Count > 0)
        {
            return true;
        }

        XmlDocument xmlDocument = new XmlDocument();
        // With no resolver, external DTDs and entities are not fetched while loading.
        xmlDocument.XmlResolver = null;
        Object kObj = Resources.Load(Xml_Path);
        if (null != kObj)
        {
            // The cast throws InvalidCastException if the asset at the path is not a TextAsset.
            // LoadXml throws on malformed text, and neither exception is caught.
            TextAsset textAsset = (TextAsset)kObj;
            xmlDocument.LoadXml(textAsset.text);
            return ParseXml(xmlDocument);
        }
        return false;
    }

    private static bool ParseXml(XmlDocument xml)
    {
        if (xml == null)
        {
            return false;
        }

        // The query is relative to the document node, so the root element must be named Levels.
        XmlNode root = xml.SelectSingleNode("Levels");
        if (root != null)
        {
            XmlNodeList subRootList = root.SelectNodes("Level");
            if (subRootList != null)
            {
                foreach (XmlNode node in subRootList)
                {
                    if (node != null)
                    {
                        XmlNode name = node.SelectSingleNode("name");
                        XmlNode id = node.SelectSingleNode("ID");
                        XmlNode sceneBox = node.SelectSingleNode("SceneBox");
                        XmlNode propWay = node.SelectSingleNode("PropWay");
                        XmlNode RaceTrackPath = node.SelectSingleNode("RaceTrackPath");
                        XmlNode TotalLaps = node.SelectSingleNode("TotalLaps");
                        XmlNode TotalTime = node.SelectSingleNode("TotalTime");
                        XmlNode TotalBlocks = node.SelectSingleNode("TotalBlocks");
                        XmlNode Blk_One_MinX = node.SelectSingleNode("Blk_One_MinX");
                        XmlNode Blk_One_MaxX = node.SelectSingleNode("Blk_One_MaxX");
                        XmlNode Blk_One_MinZ = node.SelectSingleNode("Blk_One_MinZ");
                        XmlNode Blk_One_MaxZ = node.SelectSingleNode("Blk_One_MaxZ");
                        XmlNode Blk_Two_MinX = node.SelectSingleNode("Blk_Two_MinX");
                        XmlNode Blk_Two_MaxX = node.SelectSingleNode("Blk_Two_MaxX");
                        XmlNode Blk_Two_MinZ = node.SelectSingleNode("Blk_Two_MinZ");
                        XmlNode Blk_Two_MaxZ = node.SelectSingleNode("Blk_Two_MaxZ");
                        // A Level missing any of the sixteen child elements stops the whole parse
                        // with false. Levels added before it stay in the table.
                        if (null == name || null == id || null == sceneBox || null == propWay || null == RaceTrackPath || null == TotalBlocks || null == TotalLaps || null == TotalTime || null == Blk_One_MaxX || null == Blk_One_MaxZ ||
                            null == Blk_One_MinX || null == Blk_One_MinZ || null == Blk_Two_MaxX || null == Blk_Two_MaxZ || null == Blk_Two_MinX || null == Blk_Two_MinZ)
                        {
                            Debug.LogError("ScenePointConfig is error, please correct");
                            return false;
                        }

                        ScenePointConfig scenePoint = new ScenePointConfig();
                        scenePoint.PropWay = propWay.InnerText;
                        scenePoint.SceneBox = sceneBox.InnerText;
                        scenePoint.RaceTrackPath = RaceTrackPath.InnerText;
                        // The fractions are read with a period whatever the culture. Text that is
                        // not numeric throws and is not caught.
                        scenePoint.Total_Blocks = int.Parse(TotalBlocks.InnerText);
                        scenePoint.Total_Laps = int.Parse(TotalLaps.InnerText);
                        scenePoint.Total_Time = float.Parse(TotalTime.InnerText, CultureInfo.InvariantCulture);

                        scenePoint.Blk_One_MinX = float.Parse(Blk_One_MinX.InnerText, CultureInfo.InvariantCulture);
                        scenePoint.Blk_One_MaxX = float.Parse(Blk_One_MaxX.InnerText, CultureInfo.InvariantCulture);
                        scenePoint.Blk_One_MinZ = float.Parse(Blk_One_MinZ.InnerText, CultureInfo.InvariantCulture);
                        scenePoint.Blk_One_MaxZ = float.Parse(Blk_One_MaxZ.InnerText, CultureInfo.InvariantCulture);

                        scenePoint.Blk_Two_MinX = float.Parse(Blk_Two_MinX.InnerText, CultureInfo.InvariantCulture);
                        scenePoint.Blk_Two_MaxX = float.Parse(Blk_Two_MaxX.InnerText, CultureInfo.InvariantCulture);
                        scenePoint.Blk_Two_MinZ = float.Parse(Blk_Two_MinZ.InnerText, CultureInfo.InvariantCulture);
                        scenePoint.Blk_Two_MaxZ = float.Parse(Blk_Two_MaxZ.InnerText, CultureInfo.InvariantCulture);
                        // For a duplicate ID the first Level is kept and later ones are ignored.
                        // An ID that is not an integer makes int.Parse throw.
                        if (!m_ScenePointMap.ContainsKey(int.Parse(id.InnerText)))
                        {
                            m_ScenePointMap.Add(int.Parse(id.InnerText), scenePoint);
                        }
                    }
                }
            }
            else
            {
                Debug.LogWarning("Have no Level node in ScenePointConfig.xml file");
                return false;
            }

        }
        else
        {
            Debug.LogWarning("Levels node is null in ScenePointConfig.xml file");
            return false;
        }
        return true;
    }

    /// <summary>
    /// Returns the live static dictionary, not a copy, so changes made by callers are seen
    /// everywhere.
    /// </summary>
    public static Dictionary<int, ScenePointConfig> ScenePointMap
    {
        get {         
            return m_ScenePointMap;
        }
    }

}
