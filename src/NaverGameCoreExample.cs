/////////////////////////////////////////////////////////////////////////////////////////////
/// The sample application demonstrates how to use HSPCore in detail.
/// Identity Provider use Naver.
/////////////////////////////////////////////////////////////////////////////////////////////

using UnityEngine;

public class NaverGameCoreExample : MonoBehaviour
{
	/// <summary>
	/// Static so the callback classes, which hold no reference to this screen, can write the log.
	/// </summary>
	private static string textString = string.Empty;

	private int selectedOAuthProviderType;
	private Vector2 scrollPosition = Vector2.zero;
	
	/// "Y" means an overwrite
	private string overwrite = "N";
	/// <summary>
	/// Button order matters: the Login switch maps index 0 to NLOGIN and any other index to NELO.
	/// </summary>
	private string[] oauthProviderTypes =  {HSPCore.HSPOAuthProviderType.NLOGIN.ToString(),
											HSPCore.HSPOAuthProviderType.NELO.ToString(),
	
	};

    #region [MonoBehaviour Functions]
    ////////////////////////////////////////////////////////////////////////////////////////
    /// @brief 
    /// 
    /// This function is called when the script instance is being loaded.
    ////////////////////////////////////////////////////////////////////////////////////////
    void Awake()
	{
		// do not run the code in parent class (does not support both activated simultaneously)
		this.enabled = false;	
	}
	
	void Update()
	{
		// back to main scene by ESC button
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			GetComponent<HSPExample>().enabled = true;
			this.enabled = false;		
		}		
	}
    ////////////////////////////////////////////////////////////////////////////////////////
    /// @brief 
    /// 
    /// This function is called when the application pause status is changed. 
    ////////////////////////////////////////////////////////////////////////////////////////
    private void OnApplicationPause(bool isPaused)
	{
		// Runs only on resume while logged in, and silently renews the session with a false first
		// argument and null callbacks, so no result reaches the log.
		if (HSPCore.GetInstance() != null && 
			HSPCore.IsLoggedIn && 
			!isPaused)
		{
			// send a token to server if the token is expired
			// If using a Login method to check a login, login the game again without
			// showing IDP login view.
			HSPCore.GetInstance().Login(false, null, null);
		}
	}
	#endregion
	
	#region [GUI Functions]
    //////////////////////////////////////////////////////////////////////////////////////
    /// @brief 
    /// 
    /// This function is called several time in a frame about GUI process.
    //////////////////////////////////////////////////////////////////////////////////////
    void OnGUI()
	{
		HSPGUI.PresetGUI();
		GUILayout.Space(10);
		
		GUILayout.BeginHorizontal();
		
		#region [Left side]
		/////////////////////////////////////////////////////////////////////////////////////
		// Left side. (APIs are located.)
		/////////////////////////////////////////////////////////////////////////////////////
		
		GUILayout.BeginVertical();
		
		/// Scroll moving by touch
		if(Input.touchCount>0)
		{
			// Reads only the first touch; deltaPosition is read again from the same touch, so
			// either form gives the same value.
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Moved)
			{
				scrollPosition.y = scrollPosition.y + Input.GetTouch(0).deltaPosition.y;
			}
		}
		
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
		
		/// Back to the main scene
		if(HSPGUI.Button("Back to main"))
		{
			GetComponent<HSPExample>().enabled = true;
			this.enabled = false;		
		}
		GUILayout.Space(10);

        #region [Login / Logout]
        GUILayout.BeginVertical("Box");
        // Provider type for login
        selectedOAuthProviderType = HSPGUI.SelectionGrid(selectedOAuthProviderType, oauthProviderTypes, 1, GUILayout.Width(Screen.width/2));
		if (HSPGUI.Button("Login"))
		{
			//Provider type parameter is mostly default value.
			HSPCore.HSPOAuthProviderType providerType = HSPCore.HSPOAuthProviderType.NELO;
			// Any index other than 0 keeps the NELO default, so appending entries to
			// oauthProviderTypes without adding cases here logs them in as NELO.
			switch (selectedOAuthProviderType)
			{
				case 0 : providerType = HSPCore.HSPOAuthProviderType.NLOGIN; 	break;
				default : break;					
			}
			HSPCore.GetInstance().Login(providerType, new CallbackLogin(), null);
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Logout"))
		{
			HSPCore.GetInstance().Logout(new CallbackLogout());
		}
		GUILayout.EndVertical();
		#endregion

        #region [Account Mapping / Reset / Withdrawl]
        GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Overwrite?(Y/N)", ref overwrite);
		if (HSPGUI.Button("Mapping account"))
		{
			// ToUpper makes "y" and "n" valid; any other text makes the button do nothing, with no
			// message shown.
			if (overwrite.ToUpper() == "Y")
			{
				//Account Mapping with Overwrite. need an extra confimation  						   
			    HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.GOOGLE_PLAY_GAMES_SERVICE, true, new CallbackReqRemapping());
			}
			else if (overwrite.ToUpper() == "N")
			{
				// Account Mapping with No Overwrite
				HSPCore.GetInstance().RequestMappingToAccount(HSPCore.HSPMappingType.GOOGLE_PLAY_GAMES_SERVICE, false, new CallbackReqRemapping());
			}
		}
		GUILayout.EndVertical();
		
		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Withdraw\n account"))
		{
			// Unlink between a Game Character and an IDP
			HSPCore.GetInstance().WithdrawAccount(new CallbackWithdrawAccount());
		}
		GUILayout.EndVertical();
		#endregion
		
		#region [Prop load / get]
		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Load service\n properties"))
		{
			// The service properties must be loaded before GetWebURL is read in the callback.
			HSPCore.GetInstance().GetServiceProperties().LoadServiceProperties(new CallbackLoadServiceProperties());
		}
		GUILayout.EndVertical();
        #endregion
        
		GUILayout.EndScrollView();
		
		GUILayout.EndVertical();
		
		#endregion
		
		#region [Right side]
		/////////////////////////////////////////////////////////////////////////////////////
		// Right side. (Console for response values are located.)
		/////////////////////////////////////////////////////////////////////////////////////
		
		GUILayout.BeginVertical();			
			Rect rect = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
			GUI.TextArea(rect, textString);
		GUILayout.EndVertical();
		#endregion
	
		GUILayout.EndHorizontal();
		
		HSPGUI.RestoreGUI();
	}
	#endregion
	
	#region [Callback functions]
	/////////////////////////////////////////////////////////////////////////////////////////
	/// @brief Classes for receiving the callback
	///
	/// <br>
	/////////////////////////////////////////////////////////////////////////////////////////
	public class CallbackLogin: HSPCore.HSPLoginCB {
		/// <summary>
		/// Success alone fills the log here; isPlayable is ignored in this screen.
		/// </summary>
		public void OnLogin(HSPResult result, bool isPlayable) {
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if(result.IsSuccess())
			{
				// FindObjectOfType returns null if no HSPExample is in the scene, and the next
				// line then throws.
				HSPExample hspExample = GameObject.FindObjectOfType<HSPExample>();
				hspExample.SetMainViewString();
				
				textString += HSPExampleUtil.GetDisplayCallbackResult("Member No",     HSPCore.GetInstance().GetMemberNo(), false);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Ticket",         HSPCore.GetInstance().GetTicket(), false);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in",   HSPCore.IsLoggedIn, false);
                textString += HSPExampleUtil.GetDisplayCallbackResult("Login type",      HSPCore.GetInstance().GetLoginType(), false);
			}
		}		
	}
	
	public class CallbackLogout: HSPCore.HSPLogoutCB {
		public void OnLogout(HSPResult result) {			
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if(result.IsSuccess())
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in",   HSPCore.IsLoggedIn, false);
			}			
		}		
	}
	
	public class CallbackReqRemapping: HSPCore.HSPReMappingAndMemberNoCB {        
        public void OnIdpIDMap(HSPResult result, long prevMemberNo)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if(result.IsSuccess())
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Member No",     HSPCore.GetInstance().GetMemberNo(), false);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Ticket",        HSPCore.GetInstance().GetTicket(), false);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Login type",    HSPCore.GetInstance().GetLoginType(), false);
			}
			else if(result.GetCode() == HSPResultCode._HSP_ERROR_EXIST_SAME_IDP_MAPPING)
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Previous Member No",     prevMemberNo, false);
			}			
		}
	}
	
	public class CallbackWithdrawAccount: HSPCore.HSPWithdrawAccountCB {
		public void OnAccountWithdraw(HSPResult result) {
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}		
	}
	
	public class CallbackLoadServiceProperties : HSPServiceProperties.HSPLoadServicePropertiesCB {
        /// <summary>
        /// URLs are appended even when the load failed, so they may show stale or empty values next
        /// to the error.
        /// </summary>
        public void OnServicePropertiesLoad(HSPResult result) {
            textString = HSPExampleUtil.GetDisplayHSPResult(result);

            // use HSPServiceProperties.WebName
            textString += HSPExampleUtil.GetDisplayCallbackResult("Smart Terms URL", HSPCore.GetInstance().GetServiceProperties().GetWebURL(HSPServiceProperties.HSPWebName.SMART_TERM), false);
            textString += HSPExampleUtil.GetDisplayCallbackResult("Personal Info Collection URL", HSPCore.GetInstance().GetServiceProperties().GetWebURL(HSPServiceProperties.HSPWebName.USER_PERSONAL_INFO_COLLECTION), false);
        }
    }
	#endregion
}
