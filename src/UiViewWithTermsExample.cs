/*
 * Provides a test screen that opens HSP UI views by name, opens a web view for a typed URL and
 * shows an alert with terms to accept. UI and web view launches write a success or failure message
 * to the static textString at once, based on the launcher's boolean. The terms alert reports only
 * through its callback object, which overwrites the same textString with the agree flag once the
 * SDK calls it. The component starts disabled and returns control to HSPExample on Escape or Back.
 */
using UnityEngine;

public class UiViewWithTermsExample : MonoBehaviour
{
	/// <summary>
	/// The SDK calls onCheckResult with the user's choice.
	/// </summary>
	public class CallbackAlertViewWithToastTerms : HSPUtil.HSPAlertViewWithToastTermsCB 
	{
		public void onCheckResult (bool isAgree) 
		{
			// This writes to the enclosing class's private static field, which is why textString
			// is static.
			textString = HSPExampleUtil.GetDisplayCallbackResult ("Is agree?", isAgree, false);
		}
	}
	
	private int selectedUiView = 0;
	private Vector2 scrollPosition = Vector2.zero;
	
	private string[] uiViews = new string[]{ "CS Center", "FAQ", "Notice", "TOAST Event" };
	
	
	private static string textString = string.Empty;
	private string weburl = "http://www.naver.com";
	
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
		selectedUiView = HSPGUI.SelectionGrid (selectedUiView, uiViews, 1, GUILayout.Width (Screen.width/2));
		if (HSPGUI.Button("Launch UI view"))
		{
			// Index 0 and any unmatched index open the cscenter view.
			string uiName = null;
			switch (selectedUiView) 
			{
				case 1:
					uiName = "supports.faq";
					break;
				case 2:
					uiName = "supports.notice";
					break;
				case 3:
					uiName = "supports.toast.event";
					break;
				default :
					uiName = "supports.cscenter";
					break;
			}
			HSPUiUri hspOpenViewURI = HSPUiFactory.GetUiUri(uiName);
			bool isLaunched = HSPUiLauncher.GetInstance().Launch(hspOpenViewURI);
			if(isLaunched == true)
			{
				textString = string.Format("UI view [{0}] is launched.", uiName);
			}
			else
			{
				textString = string.Format("Failed to launch UI view [{0}].", uiName);
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		// Passed by ref, so typing updates weburl directly.
		HSPGUI.LabelAndTextField("URL", ref weburl);
		if (HSPGUI.Button("Launch web view"))
		{
			// Null or empty text skips the launch and shows the same failure message as a launch
			// that returns false.
			if(string.IsNullOrEmpty(weburl) == false)
			{
				HSPUiUri hspWebViewURI = HSPUiFactory.GetUiUri("webview");
				hspWebViewURI.SetParameter("_title", "HSP web view");
				hspWebViewURI.SetParameter("weburl", weburl);
				bool isLaunched = HSPUiLauncher.GetInstance().Launch(hspWebViewURI);
				if(isLaunched == true)
				{
					textString = string.Format("Web view is launched.\n URL : {0}", weburl);
				}
				else
				{
					textString = "Failed to launch web view.";
				}
			}
			else
			{
				textString = "Failed to launch web view.";
			}
		}
		GUILayout.EndVertical();

		GUILayout.BeginVertical("Box");
		if (HSPGUI.Button("Launch alert view\n with Toast terms"))
		{
			// Nothing is written to the panel here; only the callback reports the outcome.
			HSPUtil.AlertViewWithToastTerms (new CallbackAlertViewWithToastTerms ());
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
