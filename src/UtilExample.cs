/*
 * Provides a test screen for assorted HSP utility calls: the push notification switch, an address
 * book query, a log report, language, country and carrier codes, a user auth check and a web view
 * for the auth URL. Synchronous getters write their value into the static textString at once. The
 * asynchronous calls report through nested callback classes or an anonymous delegate, which
 * overwrite that text when the SDK invokes them. The component starts disabled and returns control
 * to HSPExample on Escape or Back.
 */
using UnityEngine;
using System.Collections.Generic;

public class UtilExample : MonoBehaviour
{
	/// <summary>
	/// Shows only the result status of the push setting call.
	/// </summary>
	public class CallbackSetPushNotification : HSPMessage.HSPSetPushNotificationCB
	{
		public void OnPushNotificationSet(HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}
	}

	public class CallbackAddressBookInfo : HSPUtil.HSPAddressBookInfoCB
	{
		public void onReceive(List<HSPAddressBookPersonalInfo> addressBookPersonalInfos, HSPResult result)
		{
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			// The list is read only on success; with an empty list, only a total count of 0 is
			// shown.
			if(result.IsSuccess() == true) {
				textString += HSPExampleUtil.GetDisplayCallbackResult("Total count", addressBookPersonalInfos.Count, false);
				// Appends a name and phone number for each entry, in list order.
				foreach(HSPAddressBookPersonalInfo personalInfo in addressBookPersonalInfos)
				{
					textString += HSPExampleUtil.GetDisplayCallbackResult("Name", personalInfo.GetName(), false);
					textString += HSPExampleUtil.GetDisplayCallbackResult("Phone no", personalInfo.GetPhoneNo(), false);
				}
			}
		}
	}

	private Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Edited through a text field; only the exact text "N" turns notifications off, so "n", "No"
	/// or an empty field all send true.
	/// </summary>
	private string pushNoti = "Y";
	private string neloMessage = "test msg";

	private static string textString = string.Empty;
	
	void Awake()
	{
		this.enabled = false;
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			this.GetComponent<HSPExample>().enabled = true;
			this.enabled = false;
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
			if(Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
			}
		}

		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
		if (HSPGUI.Button("Back to main"))
		{
			this.GetComponent<HSPExample>().enabled = true;
			this.enabled = false;
		}
		GUILayout.Space(10f);

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Push notification on/off(Y/N)", ref pushNoti);
		if (HSPGUI.Button("Set push\n notification"))
		{
			bool pushNotiBool = true;
			if(pushNoti == "N") {
				pushNotiBool = false;
			}
			HSPMessage.SetPushNotification(pushNotiBool, new CallbackSetPushNotification());
		}
		GUILayout.EndVertical();


		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Address Book Info"))
		{
			HSPUtil.QueryAddressBookInfos(new CallbackAddressBookInfo());
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("Message", ref neloMessage);
		if (HSPGUI.Button("Report NELO Log"))
		{
			// Nothing is written to textString, so the panel keeps its previous message after
			// reporting.
			HSPBip.ReportNeloLog(HSPBip.HSPNeloLogLevel.HSP_NELO_LOG_LEVEL_DEBUG, neloMessage);
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("System Language Code"))
		{
			// Replaces the panel text with the returned value immediately.
			textString = HSPExampleUtil.GetDisplayCallbackResult("System Language code", HSPUtil.GetSystemLanguageCode (), false);
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Country Code"))
		{
			textString = HSPExampleUtil.GetDisplayCallbackResult("Country code", HSPUtil.GetCountryCode(), false);
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Carrier Info"))
		{
			textString = HSPExampleUtil.GetDisplayCallbackResult("Carrier name", HSPUtil.GetCarrierName(), false);
			textString += HSPExampleUtil.GetDisplayCallbackResult("Carrier code", HSPUtil.GetCarrierCode(), false);
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Hangame User\n Auth Valid"))
		{
			// An anonymous delegate stands in for a callback class here; when invoked, it
			// overwrites the text with the status, the last auth date and whether auth is needed.
			HSPUtil.CheckHangameUserAuthValid(
				delegate (HSPResult result, string lastAuthDate, bool isNeedUserAuth)
				{
					textString = HSPExampleUtil.GetDisplayHSPResult(result);
					textString += HSPExampleUtil.GetDisplayCallbackResult("Last auth date", lastAuthDate, false);
					textString += HSPExampleUtil.GetDisplayCallbackResult("Is need User Auth?", isNeedUserAuth, false);
				}
			);
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Launch\n User Auth View"))
		{
			string HangameUserAuthValidUrl = HSPUtil.GetHangameUserAuthValidUrl();
			// A null URL only prints a message. A non-null URL opens in a web view with _gnbShow
			// set to "false", and the launch result is not shown.
			if(HangameUserAuthValidUrl != null)
			{
				HSPUiUri hspOpenViewURI = HSPUiFactory.GetUiUri("webview");
				hspOpenViewURI.SetParameter("_title", "Hangame user auth view");
				hspOpenViewURI.SetParameter("_gnbShow", "false");
				hspOpenViewURI.SetParameter("weburl", HangameUserAuthValidUrl);
				HSPUiLauncher.GetInstance().Launch(hspOpenViewURI);
			}
			else
			{
				textString = "Hangame User Auth Valid Url is NULL!!";
			}
		}
		GUILayout.EndVertical();


		GUILayout.EndScrollView();
		
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		
		Rect guiRect = GUILayoutUtility.GetRect(Screen.width/2, Screen.height);
		GUI.TextArea (guiRect, textString);
		
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		
		HSPGUI.RestoreGUI();
	}
}
