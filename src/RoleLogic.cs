/*
 * Attaches a role model to a parent transform and hides the meshes under its "Bip root" child. The
 * Parent setter reparents at once, and Start repeats the placement, putting the model at the
 * parent's origin with the parent's rotation turned a further 90 degrees about X.
 */
using UnityEngine;

public class RoleLogic : MonoBehaviour {
	Transform m_Parent;
    Transform m_BipRoot;
    public Transform Parent
	{
		set
		{
			m_Parent = value;
			if(null != m_Parent)
			{
				transform.parent = m_Parent;
				transform.localPosition = Vector3.zero;
				transform.rotation = m_Parent.rotation *
                    Quaternion.Euler(90f, 0, 0);
			}
		}
	}

	public void Start () {
		if(null != m_Parent)
		{
			transform.localPosition = Vector3.zero;
			transform.rotation = m_Parent.rotation *
                Quaternion.Euler(90f, 0, 0);
		}
        m_BipRoot = transform.FindChild("Bip root");
        if (m_BipRoot != null)
        {
            MeshRenderer[] meshRenders = m_BipRoot.GetComponentsInChildren<MeshRenderer>();
            if (null != meshRenders)
            {
                for (int i = 0; i < meshRenders.Length; i++)
                {
                    meshRenders[i].enabled = false;
                }
            }
        }

	}
	
	public void Update () {

	}
}
