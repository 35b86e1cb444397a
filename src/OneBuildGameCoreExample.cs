/////////////////////////////////////////////////////////////////////////////////////////////
/// The sample application demonstrates how to use HSPCore in detail.
/// Identity Provider use OneStore, OneID.
/////////////////////////////////////////////////////////////////////////////////////////////

using UnityEngine;

/// <summary>
/// HSPCore login screen for the OneStore and OneID providers. It disables itself on load and swaps
/// enabled state with HSPExample when the user presses Escape or "Back to main".
/// </summary>
public class OneBuildGameCoreExample : MonoBehaviour
{
	/// <summary>
	/// Static because the nested callback classes have no instance reference. Each callback
	/// overwrites it, starting from the result summary.
	/// </summary>
	private static string textString = string.Empty;

	/// <summary>
	/// Index into oauthProviderTypes, kept across frames. SelectionGrid returns the new choice on
	/// every OnGUI call.
	/// </summary>
	private int selectedOAuthProviderType;
	/// <summary>
	/// Index into mappingTypes, read only when "Mapping account" is pressed.
	/// </summary>
	private int selectedMappingType;
	private Vector2 scrollPosition = Vector2.zero;
	
	/// "Y" means an overwrite
	private string overwrite = "N";
	/// <summary>
	/// The Login switch reads the index, not the string, so this order has to match it. Index 0
	/// gives ONE_ID, 1 gives ONE, and 2 falls to the default and keeps NELO.
	/// </summary>
	private string[] oauthProviderTypes =  {HSPCore.HSPOAuthProviderType.ONE_ID.ToString(),
											HSPCore.HSPOAuthProviderType.ONE.ToString(),
											HSPCore.HSPOAuthProviderType.NELO.ToString(),
	
	};
    /// <summary>
    /// Index 0 maps to ONE_ID. Every other index keeps the OAUTH_ONE default set in the mapping
    /// handler, so reordering this array changes which type gets sent.
    /// </summary>
    private string[] mappingTypes =  {HSPCore.HSPMappingType.ONE_ID.ToString(),
                                      HSPCore.HSPMappingType.OAUTH_ONE.ToString(),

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
			// Enables HSPExample before disabling this component, so control passes back to the
			// main screen. Throws if no HSPExample is attached to the same GameObject.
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
		// Runs only on resume (isPaused is false), and only when an HSPCore instance exists and
		// reports a logged-in state. The short-circuit order checks GetInstance before IsLoggedIn
		// is read.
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
		// PresetGUI here is paired with RestoreGUI at the end of OnGUI, so whatever PresetGUI sets
		// applies only to this screen's drawing.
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
			Touch touch = Input.GetTouch(0);
			// Only a Moved touch changes the offset. Touches in the Began or Stationary phase
			// leave the scroll position as it is.
			if(touch.phase == TouchPhase.Moved)
			{
				scrollPosition.y = scrollPosition.y + Input.GetTouch(0).deltaPosition.y;
			}
		}
		
		// Writing back the return value keeps scrollbar drags. Every Begin call in this method
		// needs its matching End within the same OnGUI call, or GUILayout raises layout errors.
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
			// For example, with index 1 selected the provider becomes ONE. With index 2, no case
			// matches and providerType stays NELO.
			switch (selectedOAuthProviderType)
			{
				case 0 : providerType = HSPCore.HSPOAuthProviderType.ONE_ID; 	break;
				case 1 : providerType = HSPCore.HSPOAuthProviderType.ONE; 	break;
				default : break;					
			}
			// The request is asynchronous. Results come back only through CallbackLogin, which
			// writes textString.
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
        // Mapping type for account mapping
        selectedMappingType = HSPGUI.SelectionGrid(selectedMappingType, mappingTypes, 1, GUILayout.Width(Screen.width / 2));
        HSPGUI.LabelAndTextField("Overwrite?(Y/N)", ref overwrite);
		if (HSPGUI.Button("Mapping account"))
		{ 
			// OAUTH_ONE is the fallback for any index other than 0.
			HSPCore.HSPMappingType mappingType = HSPCore.HSPMappingType.OAUTH_ONE;
			switch (selectedMappingType)
			{
				case 0 : mappingType = HSPCore.HSPMappingType.ONE_ID; 	break;
				default : break;					
			}

			// ToUpper lets "y" and "n" count as well. Any other input, such as "yes" or an empty
			// field, matches neither branch and sends no request.
			if (overwrite.ToUpper() == "Y")
			{
				//Account Mapping with Overwrite. need an extra confimation  						   
			    HSPCore.GetInstance().RequestMappingToAccount(mappingType, true, new CallbackReqRemapping());
			}
			else if (overwrite.ToUpper() == "N")
			{
				// Account Mapping with No Overwrite
				HSPCore.GetInstance().RequestMappingToAccount(mappingType, false, new CallbackReqRemapping());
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
			// The web URLs are read in the callback only after this load reports success.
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
			// Reserves half the screen width and the full screen height for the console that shows
			// textString.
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
		public void OnLogin(HSPResult result, bool isPlayable) {
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			// Detail lines are added only when login succeeds and isPlayable is true. A successful
			// login that is not playable shows just the result summary.
			if(result.IsSuccess() && isPlayable)
			{
				// The callback holds no component reference, so it finds HSPExample in the scene.
				// If none is active the result is null and the next line throws.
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
			// The login state is shown only on success. A failed logout shows the result summary
			// alone.
			if(result.IsSuccess())
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in",   HSPCore.IsLoggedIn, false);
			}			
		}		
	}
	
	public class CallbackReqRemapping: HSPCore.HSPReMappingAndMemberNoCB {        
        public void OnIdpIDMap(HSPResult result, long prevMemberNo)
		{
			// On success, the current member number, ticket and login type are read back from
			// HSPCore after the mapping.
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if(result.IsSuccess())
			{
				textString += HSPExampleUtil.GetDisplayCallbackResult("Member No",     HSPCore.GetInstance().GetMemberNo(), false);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Ticket",        HSPCore.GetInstance().GetTicket(), false);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Login type",    HSPCore.GetInstance().GetLoginType(), false);
			}
			else if(result.GetCode() == HSPResultCode._HSP_ERROR_EXIST_SAME_IDP_MAPPING)
			{
				// When the failure code reports an existing mapping for the same IDP, prevMemberNo
				// is appended. Other failures show the summary only.
				textString += HSPExampleUtil.GetDisplayCallbackResult("Previous Member No",     prevMemberNo, false);
			}			
		}
	}
	
	public class CallbackWithdrawAccount: HSPCore.HSPWithdrawAccountCB {
		public void OnAccountWithdraw(HSPResult result) {
			// Shows only the result summary. No account fields are read back after a withdrawal.
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}		
	}
	
	public class CallbackLoadServiceProperties : HSPServiceProperties.HSPLoadServicePropertiesCB {
        public void OnServicePropertiesLoad(HSPResult result) {
            textString = HSPExampleUtil.GetDisplayHSPResult(result);
			// Both URLs are looked up only after a successful load. A failed load leaves just the
			// result summary.
			if(result.IsSuccess())
			{
				// use HSPServiceProperties.WebName
				textString += HSPExampleUtil.GetDisplayCallbackResult("Smart Terms URL", HSPCore.GetInstance().GetServiceProperties().GetWebURL(HSPServiceProperties.HSPWebName.SMART_TERM), false);
				textString += HSPExampleUtil.GetDisplayCallbackResult("Personal Info Collection URL", HSPCore.GetInstance().GetServiceProperties().GetWebURL(HSPServiceProperties.HSPWebName.USER_PERSONAL_INFO_COLLECTION), false);
			}
		}
    }
	
	#endregion
}
