/*
 * Looks up member numbers for one IDP ID. The button wraps the text field in a one-element list
 * and passes it to HSPSocial.QueryHSPMemberNos. The nested callback writes the result, and each
 * returned IDP ID and member number pair, into the static textString that the right-hand text area
 * draws every frame.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// ソーシャルグラフリソース取得API使用方法を例示したクラスです。
/// <para>当クラスにより各インターフェースの使用方法について確認可能です。</para>
/// </summary>
public class SocialExample : MonoBehaviour
{
	/// <summary>
	/// Static so the nested callback can write to it without an instance reference.
	/// </summary>
	private static string textString = string.Empty;
	private Vector2 scrollPosition = Vector2.zero;
	private string idpId = string.Empty;

	/// <summary>
	/// The component stays inactive until enabled from outside; Escape or the back button
	/// re-enables HSPExample and disables this one.
	/// </summary>
	void Awake() {
		enabled = false;
	}

	void Update()
	{
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
	}

	void OnGUI()
	{
		HSPGUI.PresetGUI();
		GUILayout.Space(10);
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();
		if (Input.touchCount > 0) {
			if (Input.GetTouch(0).phase == TouchPhase.Moved) {
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
			}
		}	
		
		scrollPosition = GUILayout.BeginScrollView (scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
		if (HSPGUI.Button("Back to main"))
		{
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
		
		GUILayout.Space(10);

		// ## Query member no
		GUILayout.BeginVertical("Box");
		HSPGUI.LabelAndTextField("IDP ID", ref idpId);
		if (HSPGUI.Button("Query\n member No"))
		{
			List<string> idpIds = new List<string>();
			// An empty field leaves the list empty, and the count check then skips the request
			// entirely.
			if (!string.IsNullOrEmpty(idpId))
			{
				idpIds.Add(idpId);
			}
			if (idpIds.Count > 0)
			{
				HSPSocial.QueryHSPMemberNos(idpIds, new CallbackQueryHSPMemberNo());
			}
		}
		GUILayout.EndVertical();

		GUILayout.EndScrollView();
		GUILayout.EndVertical();
		GUILayout.BeginVertical();
		Rect rightGUIRect = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
		GUI.TextArea(rightGUIRect, textString);
		GUILayout.EndVertical();
		GUILayout.EndHorizontal();
		HSPGUI.RestoreGUI();
	}

	public class CallbackQueryHSPMemberNo : HSPSocial.HSPQueryHSPMemberNosCB
	{
		public void onHSPMemberNosReceive(Dictionary<string, long> memberNoDic, HSPResult result)
		{
			// Replaces any earlier output; the pairs are appended only when the result reports
			// success.
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess())
			{
				foreach (KeyValuePair<string, long> pair in memberNoDic)
				{
					textString += HSPExampleUtil.GetDisplayCallbackResult("IDP ID", pair.Key);
					textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", pair.Value);
					textString += "\n";
				}
			}
		}
	}
}
