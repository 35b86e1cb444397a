/////////////////////////////////////////////////////////////////////////////////////////////
/// The sample application demonstrates how to use HSPSocial in detail.
/////////////////////////////////////////////////////////////////////////////////////////////

using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Kakao-linked social screen that takes turns with the HSPExample component on the same
/// GameObject: one of the two is enabled at a time. The left column sends ID-mapping queries, and
/// the right column shows whatever the callbacks last wrote into textString.
/// </summary>
public class KakaoSocialExample : MonoBehaviour
{
	/// <summary>
	/// Static so that the nested callback classes, which hold no reference to this component, can
	/// write to it. Every callback replaces the whole text first, so only the latest response is
	/// shown.
	/// </summary>
	private static string textString = string.Empty;

	/// <summary>
	/// Kept between frames. The touch handler and BeginScrollView both update it.
	/// </summary>
	private Vector2 scrollPosition = Vector2.zero;
	
	// IDP ID
	private string idpId = string.Empty;
	// Member No
	private string memberNo = string.Empty;

	#region [MonoBehaviour Functions] 
	/////////////////////////////////////////////////////////////////////////////////////////
	/// @brief 
	///
	/// This function is called when the script instance is being loaded. <br>
	/////////////////////////////////////////////////////////////////////////////////////////
	void Awake()
	{
		// Starts disabled, so Update and OnGUI do not run until HSPExample sets enabled to true.
		this.enabled = false;
	}
	
	void Update()
	{
		// Back to the main scene by ESC button.
		if(Input.GetKeyDown(KeyCode.Escape))
		{
			// Needs an HSPExample on the same GameObject. Otherwise GetComponent returns null and
			// this line throws a NullReferenceException.
			GetComponent<HSPExample>().enabled = true;
			this.enabled = false;
		}		
	}
	#endregion
	
	#region [GUI Functions]
	/////////////////////////////////////////////////////////////////////////////////////////
	/// @brief Make the GUI calls through this function. <br>
	///
	/// OnGUI is called for rendering and handling GUI events. <br>
	/////////////////////////////////////////////////////////////////////////////////////////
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
		if(Input.touchCount > 0)
		{
			if(Input.GetTouch(0).phase == TouchPhase.Moved)
			{
				// Only the first touch in the Moved phase scrolls the view. For example, a drag
				// with deltaPosition.y of 15 raises scrollPosition.y by 15 in this frame.
				scrollPosition.y = scrollPosition.y + Input.GetTouch(0).deltaPosition.y;
			}
		}
		
		// BeginScrollView returns the position after its own scrollbar handling, so the touch
		// offset and the scrollbar changes both persist. It must be closed by the EndScrollView
		// further down.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));

		/// Back to the main scene
		if(HSPGUI.Button("Back to main"))
		{
			GetComponent<HSPExample>().enabled = true;
			this.enabled = false;		
		}
		GUILayout.Space(10);
		
		#region [(Member No <-> IDP ID) Mapping involving third party service]		
        GUILayout.BeginVertical("Box");        
        HSPGUI.LabelAndTextField("IDP ID", ref idpId);
        if(HSPGUI.Button("Query\n member No"))
        {
	        List<string> idpIds = new List<string>();
	        // An empty field leaves the list empty, and the Count check then sends no request. The
	        // list never holds more than one ID.
	        if (!string.IsNullOrEmpty(idpId)) idpIds.Add(idpId);
	        
	        if (idpIds.Count > 0)
	        {
		        HSPSocial.QueryHSPMemberNos(idpIds, new CallbackQueryHSPMemberNo());
	        }
        }
        GUILayout.EndVertical();
        
        GUILayout.BeginVertical("Box");
        HSPGUI.LabelAndTextField("Member No", ref memberNo);
        if(HSPGUI.Button("Query\n IDP ID"))
        {
	        List<long> memberNos = new List<long>();
	        // Convert.ToInt64 throws a FormatException for text such as "12a" and an
	        // OverflowException for values outside the long range. Either exception escapes OnGUI
	        // without a query being sent.
	        if (!string.IsNullOrEmpty(memberNo)) memberNos.Add(System.Convert.ToInt64(memberNo));
	        
	        if (memberNos.Count > 0)
	        {
		        HSPSocial.QueryIdpIds(memberNos, new CallbackQueryIdpId());
	        }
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
			// Reserves half the screen width and the full screen height for the response console.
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
	public class CallbackQueryHSPMemberNo: HSPSocial.HSPQueryHSPMemberNosCB {
		public void onHSPMemberNosReceive(Dictionary<string, long> memberNoDic, HSPResult result) {
			// The text is reset to the result summary. On success, each dictionary entry adds an
			// IDP ID line, a Member No line and a blank line; on failure only the summary remains.
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if(result.IsSuccess())
			{
				foreach(KeyValuePair<string, long> keyValue in memberNoDic)
				{
					textString += HSPExampleUtil.GetDisplayCallbackResult("IDP ID",   keyValue.Key, false);
					textString += HSPExampleUtil.GetDisplayCallbackResult("Member No",     keyValue.Value, false);
					textString += "\n";
				}
			}
		}
	}	
	
	public class CallbackQueryIdpId: HSPSocial.HSPQueryIdpIdsCB {
		/// <summary>
		/// Mirrors the member-number callback with key and value swapped: each entry shows the
		/// member number first, then its IDP ID.
		/// </summary>
		public void onOauthIDsReceive(Dictionary<long, string> IdpIdDic, HSPResult result) {
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if(result.IsSuccess())
			{
				foreach(KeyValuePair<long, string> keyValue in IdpIdDic)
				{
					textString += HSPExampleUtil.GetDisplayCallbackResult("Member No",     keyValue.Key, false);
					textString += HSPExampleUtil.GetDisplayCallbackResult("IDP ID",   keyValue.Value, false);
					textString += "\n";
				}
			}			
		}
	}
	#endregion
}
