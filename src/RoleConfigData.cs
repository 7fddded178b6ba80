/*
 * Loads role entries from a text asset under Resources, parses it as XML and stores one RoleInf
 * per ID in the static m_RoleMap. Init parses only while the map is empty, so once any entry
 * exists, later calls return true at once. Each Role element needs ID, type, Low_Mode, High_Mode
 * and Npc_Mode children. The first element lacking one stops parsing with false but keeps the
 * entries already added.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using TableConfig;
using UnityEngine;

public class RoleConfigData : TSingleton<RoleConfigData> 
{
    bool m_bInit = false;
    public  static Dictionary<int, RoleInf> m_RoleMap = new Dictionary<int,RoleInf>();
    string xml_path = "Config/xmlConfig/RoleConfig";
    public bool bInited
    {
        get { return m_bInit; }
    }

    public bool Init()
    {
		if( m_RoleMap == null || m_RoleMap.Count <= 0 )
		{
            XmlDocument xml = new XmlDocument();

            UnityEngine.Object obj = Resources.Load(xml_path);
            if (null != obj)
            {
                TextAsset text = (TextAsset)obj;
                // LoadXml throws an XmlException on malformed text.
                xml.LoadXml(text.text);

                // Set once the asset loads but before parsing, so bInited is true even when
                // ParseXml then returns false.
                m_bInit = true;

                return ParseXml(xml);
            }

            return false;
		}

        return true;
    }

    private bool ParseXml(XmlDocument xml)
    {
        if (null == xml)
        {
            return false;
        }

        XmlNode root = xml.SelectSingleNode("Roles");
        if (null != root)
        {
            XmlNodeList roles = root.SelectNodes("Role");
            if (null != roles)
            {
                foreach (XmlNode roleNode in roles)
                {
                    if (null != roleNode)
                    {
                        XmlNode lowResNode = roleNode.SelectSingleNode("Low_Mode");
                        XmlNode idNode = roleNode.SelectSingleNode("ID");
                        XmlNode typeNode = roleNode.SelectSingleNode("type");
                        XmlNode npcResNode = roleNode.SelectSingleNode("Npc_Mode");
                        XmlNode highResNode = roleNode.SelectSingleNode("High_Mode");
                        if (null == lowResNode || null == idNode || null == typeNode || null == highResNode
                            || null == npcResNode)
                        {
                            Debug.LogError("SceneConfig is error, please correct");
                            return false;
                        }
						
						// The first element with a given ID wins. A non-numeric ID or type makes
						// int.Parse throw a FormatException out of Init.
						if( !m_RoleMap.ContainsKey(int.Parse(idNode.InnerText)) )
						{						
	                        RoleInf role = new RoleInf();
	                        role.low_mode = lowResNode.InnerText;
	                        role.type = int.Parse(typeNode.InnerText);
							role.high_mode = highResNode.InnerText;
							role.npc_mode = npcResNode.InnerText;
	                        role.ID = int.Parse(idNode.InnerText);
	                        m_RoleMap.Add(int.Parse(idNode.InnerText), role);
						}
                    }
                }
            }
            else
            {
                Debug.LogWarning("Have no Role node in RoleConfig.xml file");
                return false;
            }
        }
        else
        {
            Debug.LogWarning("Roles node is null in RoleConfig.xml file");
            return false;
        }
        return true;
    }
}
