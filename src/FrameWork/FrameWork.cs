/*
 * Splits the game into modules held by one framework object. CFrameWork.Create makes the static
 * instance that GetFrameWork returns, and AddModule appends modules to it. Init, Update,
 * FixedUpdate, OnGUI and Uninit then walk the list in insertion order, calling each module's
 * virtual method. A module looks up its peers by enmModuleID through the IFrameWork host handed to
 * its Init. GetFrameWork returns null until Create runs, and each Create starts a fresh, empty
 * instance.
 */
using System.Collections.Generic;

namespace FrameWork
{
    public enum enmModuleID
    {
        MI_LOGIN,
        MI_RACELOGIC,
    }

    public interface IFrameWork
    {
        CModule GetModule(enmModuleID id);
    }

    public interface ILoginModule
    {
    }

    public interface IRaceLogicModule
    {
        RacingType GetCurrentRaceType();
        void SetCurrentRaceType(RacingType eType);
        IRaceMode GetCurrentRaceMode();
        void CreateGame(int iSceneID);
        void DestroyGame();
        bool IsOnlineMode();
        void StartServerLoop();
        void ServerIsReady();
        void ServerIsFinishRace();
    }

    /// <summary>
    /// A module of the game; the framework runs its Init once and forwards the frame calls to it.
    /// </summary>
    public class CModule
    {
        /// <summary>
        /// Stays null until Init gets a non-null host, so subclasses must not use it in their
        /// constructors.
        /// </summary>
        protected IFrameWork m_FrameHost;
        private enmModuleID m_ID;

        public CModule(enmModuleID id)
        {
            m_ID = id;
        }

        public enmModuleID ID
        {
            get { return m_ID; }
        }

        /// <summary>
        /// The host can be set only once; a later call keeps the first one.
        /// </summary>
        public virtual void Init(IFrameWork iFrameHost)
        {
            // A null argument leaves the host unset, so a later call can still set it.
            if (null == m_FrameHost)
            {
                m_FrameHost = iFrameHost;
            }
        }

        public virtual void Uninit()
        {
        }

        public virtual void Update(float fCurTime)
        {
        }

        public virtual void FixedUpdate()
        {
        }

        public virtual void OnGUI()
        {
        }
    }

    /// <summary>
    /// Holds the modules in the order they were added and forwards the frame calls to each.
    /// </summary>
    public class CFrameWork : IFrameWork
    {
        private static CFrameWork instance = null;
        private List<CModule> m_Modules = new List<CModule>();

        public static IFrameWork GetFrameWork()
        {
            return instance;
        }

        public static CFrameWork Create()
        {
            instance = new CFrameWork();
            return instance;
        }

        public void AddModule(CModule module)
        {
            m_Modules.Add(module);
        }

        public CModule GetModule(enmModuleID id)
        {
            // Linear search returning the first match: a second module with the same id is never
            // found, and an unknown id gives null.
            foreach (CModule module in m_Modules)
            {
                if (module.ID == id)
                {
                    return module;
                }
            }
            return null;
        }

        public void Init()
        {
            // GetModule searches the whole list during this loop, so a module's Init can find a
            // module whose Init has not run yet.
            foreach (CModule module in m_Modules)
            {
                module.Init(this);
            }
        }

        public void Uninit()
        {
            // Runs in the same order as Init, not reversed.
            foreach (CModule module in m_Modules)
            {
                module.Uninit();
            }
        }

        public void Update(float fCurTime)
        {
            foreach (CModule module in m_Modules)
            {
                module.Update(fCurTime);
            }
        }

        public void FixedUpdate()
        {
            foreach (CModule module in m_Modules)
            {
                module.FixedUpdate();
            }
        }

        public void OnGUI()
        {
            foreach (CModule module in m_Modules)
            {
                module.OnGUI();
            }
        }
    }
}
