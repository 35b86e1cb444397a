/*
 * Provides an in-game test screen for HSP account actions: login, logout, account mapping, account
 * withdrawal and loading service properties. OnGUI draws a column of buttons inside a scroll view
 * on the left and a text area on the right. Each button starts an HSP call and passes in one of
 * the nested callback objects. When the SDK invokes a callback, it overwrites the shared static
 * textString with the result and, on success, appends account details. The component starts
 * disabled and hands control back to the HSPExample component on the same GameObject when Escape
 * or Back is pressed.
 */
using UnityEngine;

public class ToastGameCoreExample : MonoBehaviour
{
	/// <summary>
	/// On success it first refreshes the main view through the HSPExample that FindObjectOfType
	/// returns, so one must exist in the scene. It then appends the member number, ticket,
	/// logged-in flag and login type.
	/// </summary>
	public class CallbackLogin : HSPCore.HSPLoginCB
	{
		public void OnLogin(HSPResult result, bool isPlayable)
		{
			// Assigning instead of appending clears whatever the previous call left in the panel.
			ToastGameCoreExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				Object.FindObjectOfType<HSPExample>().SetMainViewString();
				ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", HSPCore.GetInstance().GetMemberNo(), false);
				ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Ticket", HSPCore.GetInstance().GetTicket(), false);
				ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in", HSPCore.IsLoggedIn, false);
				ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Login type", HSPCore.GetInstance().GetLoginType(), false);
			}
		}
	}

	public class CallbackLogout : HSPCore.HSPLogoutCB
	{
		public void OnLogout(HSPResult result)
		{
			ToastGameCoreExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in", HSPCore.IsLoggedIn, false);
			}
		}
	}

	public class CallbackReqMapping : HSPCore.HSPRequestMappingToAccountCB
	{
		public void OnIdpIDMap(HSPResult result)
		{
			ToastGameCoreExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", HSPCore.GetInstance().GetMemberNo(), false);
				ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Ticket", HSPCore.GetInstance().GetTicket(), false);
				ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in", HSPCore.IsLoggedIn, false);
				ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Login type", HSPCore.GetInstance().GetLoginType(), false);
			}
		}
	}

	public class CallbackWithdrawAccount : HSPCore.HSPWithdrawAccountCB
	{
		public void OnAccountWithdraw(HSPResult result)
		{
			ToastGameCoreExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}
	}

	public class CallbackLoadServiceProperties : HSPServiceProperties.HSPLoadServicePropertiesCB
	{
		public void OnServicePropertiesLoad(HSPResult result)
		{
			ToastGameCoreExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
			// Both URLs are read and shown without checking IsSuccess, so they also appear after a
			// failed load.
			ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Smart Terms URL", HSPCore.GetInstance().GetServiceProperties().GetWebURL(HSPServiceProperties.HSPWebName.CONNECTION_PLUGIN_CONSENT_TERMS), false);
			ToastGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Personal Info Collection URL", HSPCore.GetInstance().GetServiceProperties().GetWebURL(HSPServiceProperties.HSPWebName.NOTICE_PERSONALINFO_URL), false);
		}
	}

	private int selectedMappingType = 0;
	private Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Order matters: the switch in OnGUI maps index 0 to the first entry and every other index to
	/// the second.
	/// </summary>
	private string[] mappingTypes = new string[]{ HSPCore.HSPMappingType.HSP_IDP_MAP_HANGAME.ToString(), HSPCore.HSPMappingType.HSP_IDP_MAP_FACEBOOK.ToString() };

	/// <summary>
	/// Static so the nested callback classes, which hold no instance of this component, can write
	/// the text the panel shows.
	/// </summary>
	private static string textString = string.Empty;
	
	void Awake()
	{
		// Because the component starts disabled, Update and OnGUI stay idle until another
		// component enables it.
		this.enabled = false;
	}
	
	void Update()
	{
		// In Unity, the Android back key also reports as Escape.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.GetComponent<HSPExample>().enabled = true;
			this.enabled = false;
		}
	}

	private void OnApplicationPause(bool isPaused)
	{
		if(HSPCore.GetInstance() != null)
		{
			if(HSPCore.IsLoggedIn == true)
			{
				// On resume while still logged in, login runs again with a null callback, so its
				// outcome never reaches the panel.
				if(isPaused == false)
				{
					HSPCore.GetInstance().Login(false, null);
				}
			}
		}
	}

	void OnGUI()
	{
		HSPGUI.PresetGUI();

		GUILayout.Space(10f);
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();

		if(Input.touchCount > 0)
		{
			// A finger drag adds its vertical delta to the scroll position before the scroll view
			// begins, so dragging scrolls the button column.
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Moved)
			{
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
			}
		}

		// BeginScrollView returns the position after any user scrolling, so the value is stored
		// back for the next frame.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
		if (HSPGUI.Button("Back to main"))
		{
			this.GetComponent<HSPExample>().enabled = true;
			this.enabled = false;
		}
		GUILayout.Space(10f);

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Login"))
		{
			HSPCore.GetInstance().Login(true, new CallbackLogin());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Logout"))
		{
			HSPCore.GetInstance().Logout(new CallbackLogout());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		selectedMappingType = HSPGUI.SelectionGrid (selectedMappingType, mappingTypes, 1, GUILayout.Width (Screen.width/2));
		if (HSPGUI.Button("Mapping account"))
		{
			// NONE is only a starting value; both switch branches replace it.
			HSPCore.HSPMappingType mappingType = HSPCore.HSPMappingType.HSP_IDP_MAP_NONE;
			switch (selectedMappingType) 
			{
			case 0:
				mappingType = HSPCore.HSPMappingType.HSP_IDP_MAP_HANGAME;
				break;
			default :
				mappingType = HSPCore.HSPMappingType.HSP_IDP_MAP_FACEBOOK;
				break;
			}
			HSPCore.GetInstance().RequestMappingToAccount(mappingType, new CallbackReqMapping());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Withdraw\n account"))
		{
			HSPCore.GetInstance().WithdrawAccount(new CallbackWithdrawAccount());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Load service\n properties"))
		{
			HSPCore.GetInstance().GetServiceProperties().LoadServiceProperties(new CallbackLoadServiceProperties());
		}
		GUILayout.EndVertical();

		// GUILayout needs every Begin above closed by its End in reverse order.
		GUILayout.EndScrollView();

		GUILayout.EndVertical();
		GUILayout.BeginVertical();

		// The right half of the screen shows the latest textString.
		Rect guiRect = GUILayoutUtility.GetRect(Screen.width/2, Screen.height);
		GUI.TextArea (guiRect, textString);

		GUILayout.EndVertical();
		GUILayout.EndHorizontal();

		// Pairs with PresetGUI at the top of OnGUI.
		HSPGUI.RestoreGUI();
	}
}
