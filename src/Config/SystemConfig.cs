using System.Xml;
using UnityEngine;

/// <summary>
/// The game's settings, read once from Resources/Config/SystemConfig.xml. A standalone start skips
/// the splash and the menus: it enters EnterLevelID and plays RaceType there.
/// </summary>
public class SystemConfig : TSingleton<SystemConfig>
{
    public bool Standalone = false;
    public SceneId EnterLevelID = SceneId.SCENE_D_YACHT;
    public RacingType RaceType = RacingType.PropSingleMode;
    // How a standalone start into an online race enters it: "Host" or "Join".
    public string Online = "Host";

    /// <summary>
    /// The local network (the Network element): the address that hosts bind and clients search,
    /// the UDP discovery port, the TCP session port (0: any free port) and the heartbeat interval
    /// and timeout in seconds (the timeout also drops a host no longer heard).
    /// </summary>
    public string NetAddress = "";
    public int DiscoveryPort = 0;
    public int SessionPort = 0;
    public float HeartbeatInterval = 1f;
    public float HeartbeatTimeout = 5f;

    string xml_path = "Config/SystemConfig";

    public SystemConfig()
    {
        TextAsset text = Resources.Load(xml_path) as TextAsset;
        if (null == text)
        {
            Debug.LogWarning("SystemConfig.xml is missing, the defaults are used");
            return;
        }
        XmlDocument xml = new XmlDocument();
        xml.LoadXml(text.text);
        XmlNode root = xml.SelectSingleNode("SystemConfig");
        Standalone = bool.Parse(root.SelectSingleNode("Standalone").InnerText);
        EnterLevelID = (SceneId)System.Enum.Parse(typeof(SceneId), root.SelectSingleNode("EnterLevelID").InnerText);
        RaceType = (RacingType)System.Enum.Parse(typeof(RacingType), root.SelectSingleNode("RaceType").InnerText);
        Online = root.SelectSingleNode("Online").InnerText;
        XmlNode net = root.SelectSingleNode("Network");
        if (null != net)
        {
            NetAddress = net.SelectSingleNode("Address").InnerText;
            DiscoveryPort = int.Parse(net.SelectSingleNode("DiscoveryPort").InnerText);
            SessionPort = int.Parse(net.SelectSingleNode("SessionPort").InnerText);
            HeartbeatInterval = float.Parse(net.SelectSingleNode("HeartbeatInterval").InnerText, System.Globalization.CultureInfo.InvariantCulture);
            HeartbeatTimeout = float.Parse(net.SelectSingleNode("HeartbeatTimeout").InnerText, System.Globalization.CultureInfo.InvariantCulture);
        }
    }
}

/// <summary>
/// The local player as the network shows it: the name of the loaded profile.
/// </summary>
public class LocalUserConfig : TSingleton<LocalUserConfig>
{
    public string userName
    {
        get { return LocalUserInfo.Instance.UserInfo.UserName; }
    }
}

public static class DebugEx
{
    public static void Log(string message)
    {
        Debug.Log(message);
    }
}
