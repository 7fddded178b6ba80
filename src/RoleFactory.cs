/*
 * Caches role prefabs loaded from Resources and builds Role objects from them. Init preloads, for
 * every entry of RoleConfigData.m_RoleMap, the low_mode prefab into a player table and the
 * npc_mode prefab into an NPC table, keyed by role ID. CreateRole and CreateNpcRole load any
 * missing entry on demand, so they also work after UnInit or without Init. Both tables are static,
 * so every instance, including the lazily created Instance, shares one cache.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;
using TableConfig;

public class RoleFactory
{
	public RoleFactory()
	{}

	private static  RoleFactory  instance = null;
    /// <summary>
    /// Player prefabs keyed by role type; a key exists only when its Resources.Load returned a
    /// GameObject.
    /// </summary>
    protected static Dictionary<RoleType, GameObject> m_PlayerMode = new Dictionary<RoleType, GameObject>();
    protected static Dictionary<RoleType, GameObject> m_NpcMode = new Dictionary<RoleType, GameObject>(); 
    public static RoleFactory Instance
	{
		get
		{
			if(instance==null)
			{
				instance = new RoleFactory();
			}
			return instance;
		}
	}
    public bool Init()
    {
        Debug.Log("$RoleFactory:Init()");
        // Returns false and loads nothing until the role config table reports it is initialised.
        if (!TSingleton<RoleConfigData>.Instance.bInited)
        {
            return false;
        }
        foreach (RoleInf roleInf in RoleConfigData.m_RoleMap.Values)
        {            
            GameObject objLowLevel = Resources.Load(roleInf.low_mode) as GameObject;
            if (null != objLowLevel)
            {
                // The ContainsKey guards keep a repeated Init from throwing on duplicate keys; a
                // prefab that failed to load leaves no entry.
                if (!m_PlayerMode.ContainsKey((RoleType)roleInf.ID))
                    m_PlayerMode.Add((RoleType)roleInf.ID, objLowLevel);
            }   

            GameObject objHighLevel = Resources.Load(roleInf.npc_mode) as GameObject;
            if (null != objHighLevel)
            {
                if(!m_NpcMode.ContainsKey((RoleType)roleInf.ID))
                    m_NpcMode.Add((RoleType)roleInf.ID, objHighLevel);
            }
        }
        return true;
    }
    public void UnInit()
    {
        Debug.Log("RoleFactory:UnInit()!");
        // Only the references are dropped; the next Create call reloads the prefab from Resources.
        m_PlayerMode.Clear();
        m_NpcMode.Clear();
    }
	
    public Role CreateRole(string name, Vector3 pos, Quaternion rotation, RoleType roletype)
	{
        // Lazy load: a type that Init skipped or UnInit cleared is loaded here, provided the
        // config knows it.
        if (!m_PlayerMode.ContainsKey(roletype))
        {
            if (RoleConfigData.m_RoleMap.ContainsKey((int)roletype))
            {
                GameObject objLowLevel = Resources.Load(RoleConfigData.m_RoleMap[(int)roletype].low_mode) as GameObject;
                if (null != objLowLevel)
                {
                    m_PlayerMode.Add(roletype, objLowLevel);
                }
            }           
        }
        if (RoleConfigData.m_RoleMap.ContainsKey((int)roletype))
        {
            // Config type 0 roles are built from two prefabs, the EMole prefab first and the
            // requested type's prefab second. For a type-0 role X this yields Role(name, pos,
            // rotation, EMole prefab, X prefab, X, false); if either prefab is missing, control
            // falls through to return null.
            if (RoleConfigData.m_RoleMap[(int)roletype].type == 0)//泥鼹为人型玩家角色
            {
                if (!m_PlayerMode.ContainsKey(RoleType.EMole))
                {
                    if (RoleConfigData.m_RoleMap.ContainsKey((int)RoleType.EMole))
                    {
                        GameObject objLowLevel = Resources.Load(RoleConfigData.m_RoleMap[(int)RoleType.EMole].low_mode) as GameObject;
                        if (null != objLowLevel)
                        {
                            m_PlayerMode.Add(RoleType.EMole, objLowLevel);
                        }
                    }                    
                }
                if (m_PlayerMode.ContainsKey(roletype) && m_PlayerMode.ContainsKey(RoleType.EMole))//泥鼹为人型玩家角色
                {
                    return new Role(name, pos, rotation, m_PlayerMode[RoleType.EMole], m_PlayerMode[roletype], roletype, false);
                }
            }
            else
            {
                if (m_PlayerMode.ContainsKey(roletype))//非人型玩家角色
                    return new Role(name, pos, rotation, m_PlayerMode[roletype], roletype, false);
            }
        }
        // Null when the type is absent from the config or its prefab could not be loaded.
        return null;
	}

    public Role CreateNpcRole(string name, Vector3 pos, Quaternion rotation, RoleType roletype)
    {
        if (!m_NpcMode.ContainsKey(roletype))
        {
            if (RoleConfigData.m_RoleMap.ContainsKey((int)roletype))
            {
                GameObject objHighLevel = Resources.Load(RoleConfigData.m_RoleMap[(int)roletype].npc_mode) as GameObject;
                if (objHighLevel != null)
                {
                    m_NpcMode.Add(roletype, objHighLevel);
                }
            }
        }
        // The last argument is true here and false in CreateRole, marking a Role built from the
        // NPC table.
        if (RoleConfigData.m_RoleMap.ContainsKey((int)roletype) && m_NpcMode.ContainsKey(roletype))
            return new Role(name, pos, rotation, m_NpcMode[roletype], roletype, true);
        return null;
    }
}
