/*
 * Runs the title screen as a framework module. Init picks the large or small layout from the
 * platform and a GameLook object from the system language, finds the logo, mask and press-button
 * objects, and loads saved user info from PlayerPrefs; in standalone mode it loads the configured
 * level at once and turns the module off. Update, while active, adds frame time to a timer: after
 * 6 seconds the Chinese logo parts are hidden, and after 10 the main logo is hidden and the title
 * screen and button are shown. From then on a click or touch calls LoadGamingLook. Uninit writes
 * the user info back to PlayerPrefs.
 */
using FrameWork;
using UnityEngine;
using System.Linq;

namespace GameLogic
{
    public class LoginModule :CModule,ILoginModule
    {
 
        /// <summary>
        /// Seconds summed from Time.deltaTime while the module is active; the timed steps in Update
        /// compare against it.
        /// </summary>
        private float m_fLoadingTime = 0;

        GameObject GameLook;
		GameObject LogoBackground;
		GameObject LogoMask;
		GameObject Logo;
        GameObject PressButton;

		GameObject LogoBigZh;
		GameObject LogoIconZh;
		GameObject LogoTitleZh;
		GameObject LogoByZh;

        GUIText m_txtLoading;
        /// <summary>
        /// Set by LoadGamingLook so GoToNextLevel runs at most once, even if input keeps arriving.
        /// </summary>
        bool bStartLoad = false;

		/// <summary>
		/// One-shot flags: each timed step in Update runs a single time, then its flag blocks it.
		/// </summary>
		bool bLogoHide = false;
		bool bBKShow = false;
		bool bLogoZhHide = false;


        /// <summary>
        /// True when PlayerPrefs has no "bFirstPlayTheGame" key; LoadLocalUserInfo sets it before
        /// deciding whether to read stored fields.
        /// </summary>
        private bool m_bFirstPlay = true;

        public LoginModule()
            : base(enmModuleID.MI_LOGIN)
            
        {                     
        }

        public string m_strPlatformName = string.Empty;
        /// <summary>
        /// Starts true, so any platform other than "iphone" keeps the large layout.
        /// </summary>
        bool m_bLargeLayout = true;

        /// <summary>
        /// While false, Update returns at once; standalone mode and the start of level loading both
        /// clear it.
        /// </summary>
        bool m_bActive = true;
	
        public override void Init(IFrameWork iFrameHost)
        {
            base.Init(iFrameHost);
            m_strPlatformName = AppMain.Instance.GetCurrentPlatform();
            if (m_strPlatformName == "ipad")
            {
                m_bLargeLayout = true;
            }
            else if (m_strPlatformName == "iphone")
            {
                m_bLargeLayout = false;
            }
                       
            string currentLanguage = AppMain.Instance.GetCurrentSystemLanguage();
            string GameLookName = string.Empty;
            if (m_bLargeLayout)
            {
                
                GameLookName = "GameLook";
            }
            else
            {
                
                GameLookName = "GameLookSmall";
                
            }

            // The suffix follows the system language, and any language not listed falls back to
            // "-zh-Hans"; e.g. "iphone" with "en" gives "GameLookSmall-en".
            if (currentLanguage == "en")
            {
                GameLookName = GameLookName + "-en";
            }
            else if (currentLanguage == "zh-Hans")
            {
                GameLookName = GameLookName + "-zh-Hans";
            }
            else if (currentLanguage == "zh-Hant")
            {
                GameLookName = GameLookName + "-zh-Hant";
            }
            else
            {
                GameLookName = GameLookName + "-zh-Hans";    
            }

            GameLook = GameObject.Find(GameLookName);
			// GameObject.Find returns only active objects, so GameLook must be looked up before
			// this line hides "GameLook-en"; when the chosen name is "GameLook-en" it is the same
			// object, and Update shows it again after 10 seconds.
			GameObject.Find ("GameLook-en").SetActiveRecursively(false);
						

			Logo = GameObject.Find ("Logo");

            PressButton = GameObject.Find("Press-en");
            // The press button stays hidden until Update brings up the title screen.
            PressButton.active = false;
            if (m_bLargeLayout)
            {
                LogoBackground = GameObject.Find("LogoBig");
            }
            else
            {
				// On the small layout LogoBig is hidden as well, so only LogoSmall shows.
				LogoBackground = GameObject.Find ("LogoSmall");
                GameObject LogoBig = GameObject.Find("LogoBig");
                if (null != LogoBig)
                {
                    LogoBig.active = false; 
                }
            }
			LogoMask = GameObject.Find ("LogoMask");

			LogoBigZh = GameObject.Find("LogoBig_Zh");
			LogoIconZh = GameObject.Find("Logo_icon_Zh");
			LogoTitleZh = GameObject.Find("Logo_title_Zh");
			LogoByZh = GameObject.Find("LogoBy_Zh");
           
            if (!m_bLargeLayout)
            {
                // The small layout pins the main camera to a 1.5 aspect with a 960x640 pixel
                // rectangle and orthographic size 320.
                GameObject MainCamera = GameObject.Find("Main Camera");
                if (MainCamera != null)
                {
                    Camera cam = MainCamera.GetComponent<Camera>();
                    cam.aspect = 1.5f;
                    cam.orthographicSize = 320;
                    cam.rect = new Rect(0, 0, 480, 320);
                    cam.pixelRect = new Rect(0, 0, 960, 640);
                    cam.backgroundColor = new Color(0f, 1f, 0f ,1f);
                }

            }

			

            // User info is loaded before the standalone check, so it is in place even when the
            // level is entered directly.
            LocalUserInfo.Instance.UserInfo = LoadLocalUserInfo();
           	if( SystemConfig.Instance.Standalone)
            {
                //single game no need any more
                m_bActive = false;
                SceneManager.Instance.Init();
                SceneManager.Instance.LoadLevel((int)SystemConfig.Instance.EnterLevelID);
                UnityEngine.Debug.LogWarning("Application run in standalone mode");
            }
        }

        public override void Uninit()
        {
            // Saving comes before base.Uninit, while LocalUserInfo still holds this session's
            // data.
            SaveLocalUserInfo();
            DebugEx.Log("LoginModule:Uninit()");
            base.Uninit();
        }

        /// <summary>
        /// Starts from fixed defaults (user id 0, level 0, role 0, a fixed name) and overwrites
        /// them from PlayerPrefs only when an earlier save exists; a PlayerPrefsException is logged
        /// and whatever has been filled so far is returned.
        /// </summary>
        UserInfo LoadLocalUserInfo()
        {
            UserInfo userInfo = new UserInfo();
            userInfo.roleType = 0;
            userInfo.Level = 0;
            userInfo.UserName = "Mole";
            userInfo.UserId = 0;

            try
            {
                m_bFirstPlay = !PlayerPrefs.HasKey("bFirstPlayTheGame");
                
                if (!m_bFirstPlay)
                {
                    userInfo.UserId = (uint)PlayerPrefs.GetInt("UserId");
                    userInfo.UserName = PlayerPrefs.GetString("UserName");
                    userInfo.roleType = (byte)PlayerPrefs.GetInt("Species");
                    userInfo.CarId = (ushort)PlayerPrefs.GetInt("CarId");
                    LocalUserInfo.Instance.ReadGameTime();
                    LocalUserInfo.Instance.ReadRank();
                }
            }
            catch (PlayerPrefsException ex)
            {
                UnityEngine.Debug.LogError("PlayerPrefsException =" + ex);
            }

            return userInfo;
        }

        void SaveLocalUserInfo()
        {
            try
            {
                // Writing this key makes the next LoadLocalUserInfo treat the player as returning
                // and read the fields stored below.
                PlayerPrefs.SetInt("bFirstPlayTheGame", 0);
                UserInfo userInfo = LocalUserInfo.Instance.UserInfo;
                PlayerPrefs.SetInt("UserId", (int)userInfo.UserId);
                PlayerPrefs.SetString("UserName", userInfo.UserName);
                PlayerPrefs.SetInt("Species", (int)userInfo.roleType);
                PlayerPrefs.SetInt("CarId", (int)userInfo.CarId);
                LocalUserInfo.Instance.SaveGameTime();
                LocalUserInfo.Instance.SaveRank();

                PlayerPrefs.Save();
            }
            catch (PlayerPrefsException ex)
            {
                UnityEngine.Debug.LogError("PlayerPrefsException =" + ex);
            }

        }

        public override void Update(float fCurTime)
        {
            
            if (!m_bActive)
                return;
            // The timer uses Time.deltaTime, not the fCurTime passed in by the framework.
            m_fLoadingTime += Time.deltaTime;
			// Example: on the first frame past 6 s the four Chinese logo parts are hidden; past 10
			// s the next two blocks run in the same frame.
			if (m_fLoadingTime > 6 && !bLogoZhHide){
				LogoBigZh.active = false;
				LogoIconZh.active = false;
				LogoTitleZh.active = false;
				LogoByZh.active = false;
				bLogoZhHide = true;
			}
			// LogoMask is checked for null because it may not exist in the scene; the other
			// objects are used without a check.
			if (m_fLoadingTime > 10 && !bLogoHide) {
                LogoBackground.active = false;
				if(LogoMask != null)
                {
				LogoMask.active = false; 
                }
				Logo.active = false;
				bLogoHide = true;
			}
			if (m_fLoadingTime > 10 && !bBKShow ) {
				SoundManager.Instance.PlaySoundEx(60002);
				GameLook.SetActiveRecursively(true);
                PressButton.active = true;
                
                bBKShow = true;
            }
			// bBKShow is set a few lines above, so input in the very frame the title appears
			// already counts.
			if (m_fLoadingTime > 10 && bBKShow)
            {
                // Either a press of the primary mouse button or at least one touch point starts
                // loading.
                if (Input.GetMouseButtonDown(0) ||Enumerable.Count<Vector2>(InputManager.Instance.GetTouchPoints()) >0)
                {
                    SoundManager.Instance.PlaySound(60003);

                    LoadGamingLook();
                }
            }

        }

        /// <summary>
        /// Switches to the next level only on the first call; it also clears m_bActive, so Update
        /// stops reacting to input.
        /// </summary>
        public void LoadGamingLook()
        {
            
            if (!bStartLoad)
            {
                SceneManager.Instance.GoToNextLevel();
                bStartLoad = true;

                m_bActive = false;
            }
        }

        void LoadLevelCallback()
        {  
            m_bActive = false;
        }

        /// <summary>
        /// All three login overloads return false without doing anything else.
        /// </summary>
        public bool Login(uint userid, string password)
        {
            return false;
        }

        public bool Login(string email, string password)
        {
            return false;
        }

        public bool LoginSession(byte[] session)
        {

            return false;
        }


        public void Exit()
        {
            
        }
		
    
    }
}
