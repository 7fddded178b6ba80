/*
 * Builds SelectedRole wrappers from each role's high_mode prefab in RoleConfigData.
 * CreateSelectedRole makes a fresh, untracked wrapper on each call, while GetSelectedRole keeps
 * one per role ID and returns it on later calls; ClearCachedSelectedRole destroys only those
 * cached wrappers.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Xml.Serialization;


    //简单工厂设计模式
    public class SelectedRoleFactory : TSingleton<SelectedRoleFactory>
    {
        Dictionary<int, SelectedRole> mySelectedRoles
            = new Dictionary<int, SelectedRole>();

        public SelectedRole CreateSelectedRole(RoleType id, Vector3 pos, 
            Quaternion rotate, Vector3 scale, string name)
        {

            if (!RoleConfigData.m_RoleMap.ContainsKey((int)id))
            {
                return null;
            }
            Object role = Resources.Load(RoleConfigData.m_RoleMap[(int)id].high_mode);

            return new SelectedRole(name, pos, rotate, scale, role);

        }
        public SelectedRole GetSelectedRole(RoleType id, Vector3 pos,
           Quaternion rotate, Vector3 scale, string name)
        {
            // On a cache hit the position, rotation, scale and name arguments are ignored and the
            // earlier wrapper is returned as it is.
            if (mySelectedRoles.ContainsKey((int)id))
            {
                return mySelectedRoles[(int)id];
            }

            if (!RoleConfigData.m_RoleMap.ContainsKey((int)id))
            {
                return null;
            }
            Object role = Resources.Load(RoleConfigData.m_RoleMap[(int)id].high_mode);

            // A failed load still caches a wrapper with no model, and later calls return it until
            // the cache is cleared.
            SelectedRole selectedRole=new SelectedRole(name, pos, rotate, scale, role);
            mySelectedRoles[(int)id] = selectedRole;
            return selectedRole;

        }
        public void ClearCachedSelectedRole()
        {
            foreach (SelectedRole selectedRole in mySelectedRoles.Values)
            {
                selectedRole.Uninit();
            }
            mySelectedRoles.Clear();
            Resources.UnloadUnusedAssets();
        } 
    }
