/*
 * Wraps one instantiated role model for display outside a race. The constructor clones the given
 * object, names and scales it, adds a RoleLogic and caches its renderers; when the object is null
 * nothing is created and every accessor falls back to a default. Play and PlayRevert share the
 * name of the last clip played, and the Parent setter hands the new parent on to the RoleLogic,
 * which moves the model. Uninit destroys the model, after which the wrapper behaves as if it had
 * none.
 */
using UnityEngine;
public class SelectedRole
{
    //变量
    //俩个对象：角色和它的父对象
    public GameObject m_RoleModel;
    public Transform m_Parent;
    /// <summary>
    /// Cached once in the constructor, so renderers added to the model later are not toggled by
    /// Enabled.
    /// </summary>
    SkinnedMeshRenderer[] m_SkinMeshRenders;

    MeshRenderer[] m_MeshRenders;

    /// <summary>
    /// Name of the last clip played forward; empty means PlayRevert has nothing to reverse.
    /// </summary>
    string m_PreAnimClipName = string.Empty;
 
   
    //构造函数
    public SelectedRole(string name, Vector3 pos, Quaternion rotation,
        Vector3 scale, Object role)
    {
        if (null != role)
        {
            m_RoleModel = (GameObject)Object.Instantiate(role, pos, rotation);
            m_RoleModel.name = name;
            m_RoleModel.transform.localScale = scale;
            m_RoleModel.AddComponent<RoleLogic>();
            m_SkinMeshRenders = m_RoleModel.transform.GetComponentsInChildren<SkinnedMeshRenderer>();
            m_MeshRenders = m_RoleModel.transform.GetComponentsInChildren<MeshRenderer>();
            // GetComponentsInChildren covers the model and its descendants, so these renderers are
            // also in m_MeshRenders; they are switched off here and again in Enabled.
            if (null != m_RoleModel.transform.FindChild("Bip root"))
            {
                MeshRenderer[] meshRenders = m_RoleModel.transform.FindChild("Bip root").GetComponentsInChildren<MeshRenderer>();
                if (null != meshRenders)
                {
                    for (int i = 0; i < meshRenders.Length; i++)
                    {
                        meshRenders[i].enabled = false;
                    }
                }
            }
        }
    }
   

    public void Uninit()
    {
        // The second argument allows assets to be destroyed as well; the cached references are
        // then cleared so the accessors return their defaults.
        Object.DestroyImmediate(m_RoleModel, true);//销毁立即
        m_RoleModel = null;
        m_Parent = null;
        m_MeshRenders = null;
        m_SkinMeshRenders = null;


    }
   
   
    public Transform transform
    {
        get
        {
            if (null != m_RoleModel)
            {
                return m_RoleModel.transform;
            }
            return null;
        }
    }
    public Vector3 Position
    {
        get
        {
            if (null != m_RoleModel)
            {
                return m_RoleModel.transform.position;
            }
            // With no model a zero vector is returned; Rotation likewise returns an all-zero
            // quaternion, not the identity.
            return new Vector3();
        }
        set
        {
            if (null != m_RoleModel)
            {
                m_RoleModel.transform.position = value;

            }
        }
    }
    public Quaternion Rotation
    {
        get
        {
            if (null != m_RoleModel)
            {

                return m_RoleModel.transform.rotation;
            }
            return new Quaternion();
        }
        set
        {
            if (null != m_RoleModel)
            {

                m_RoleModel.transform.rotation = value;
            }
        }
    }
    public void Play(string name)
    {
        // The same clip twice in a row is ignored: after Play("a"), a second Play("a") does
        // nothing until PlayRevert clears the stored name.
        if (null != m_RoleModel && null != m_RoleModel.animation
            && null != m_RoleModel.animation.GetClip(name)
            && !name.Equals(m_PreAnimClipName))
        {
            AnimationState state = m_RoleModel.animation[name];
            if (null != state)
            {
                state.wrapMode = WrapMode.Once;
                state.speed = 1;
            }
            m_RoleModel.animation.Play(name);
            m_PreAnimClipName = name;
        }
    }

    public void PlayRevert()
    {
        if (string.IsNullOrEmpty(m_PreAnimClipName))
        {
            return;
        }
        if (null != m_RoleModel && null != m_RoleModel.animation
            && null != m_RoleModel.animation.GetClip(m_PreAnimClipName))
        {
            // Runs the last clip backwards from its end, returning the pose to where the forward
            // play began; clearing the name afterwards makes another PlayRevert do nothing and
            // lets Play start that clip again.
            AnimationState state = m_RoleModel.animation[m_PreAnimClipName];
            if (null != state)
            {
                state.wrapMode = WrapMode.Once;
                state.speed = -1;
                state.time = state.length;
            }
            m_RoleModel.animation.Play(m_PreAnimClipName);
            m_PreAnimClipName = string.Empty;
        }
    }
   
    public Transform Parent
    {
        get
        {
            return m_Parent;
        }
        set
        {
            m_Parent = value;
            // RoleLogic's setter does the actual reparenting; without a model only the field
            // changes.
            if (null != m_RoleModel && null != m_RoleModel.GetComponent<RoleLogic>())
            {
                m_RoleModel.GetComponent<RoleLogic>().Parent = value;

            }

        }
    }
    public Animation animation
    {
        get
        {

            if (null != m_RoleModel)
            {

                return m_RoleModel.animation;
            }
            return null;
        }
    }

    public bool Enabled
    {
        set
        {
            if (null != m_RoleModel)
            {
                if (null != m_SkinMeshRenders)
                {
                    foreach (SkinnedMeshRenderer render in m_SkinMeshRenders)
                    {
                        render.enabled = value;
                    }
                }
                if (null != m_MeshRenders)
                {
                    foreach (MeshRenderer render in m_MeshRenders)
                    {
                        render.enabled = value;
                    }
                }
                
                // Bip root meshes are forced off even when value is true, since the loops above
                // have just enabled them.
                Transform bipRoot = m_RoleModel.transform.FindChild("Bip root");
                if (null != bipRoot)
                {
                    MeshRenderer[] meshRenders = bipRoot.GetComponentsInChildren<MeshRenderer>();
                    if (null != meshRenders)
                    {
                        for (int i = 0; i < meshRenders.Length; i++)
                        {
                            meshRenders[i].enabled = false;
                        }
                    }
                }
            }
        }
    }
}
