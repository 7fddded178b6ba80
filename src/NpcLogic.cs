/*
 * Reparents this object under any non-null Transform assigned to Parent, zeroing its local
 * position and copying the parent's world rotation; Start and Update are empty.
 */
using UnityEngine;

// 为了解决动态加载的Npc的Animator会出问题。
public class NpcLogic : MonoBehaviour
{
    private Transform m_Parent = null;

    public Transform Parent
    {
        set
        {
            this.m_Parent = value;

            if (null != m_Parent)
            {
                this.transform.parent = m_Parent;
                this.transform.localPosition = Vector3.zero;
                this.transform.rotation = m_Parent.rotation;
            }
        }
    }
    public void Start()
    {

    }
    public void Update()
    {

    }
}
