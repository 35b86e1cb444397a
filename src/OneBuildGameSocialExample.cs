/*
 * Shows a scrolling menu beside a text pane and drives two lookups through HSPSocial: turning one
 * entered IDP ID into member numbers, and loading a range of friends for the entry picked in a
 * grid. The component starts disabled, and Esc or the back button enables HSPExample and disables
 * this one, so the two screens do not both run Update and OnGUI. Each request is given a nested
 * callback object. Those callbacks write into the static textString, which OnGUI draws every
 * frame, so a result shows on the first repaint after it arrives.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// GameSocialの機能を利用するための設定例を表すクラスです。<br />
/// GameSocial APIの利用例で利用されます。<br />
/// </summary>
public class OneBuildGameSocialExample : MonoBehaviour {

	/// <summary>
	/// 起動時Awake。
	/// クラスを無効にします。
	/// </summary>
	void Awake() {
		// Starts disabled, so Update and OnGUI run only after enabled is set to true from
		// elsewhere.
		enabled = false;
	}

	/// <summary>
	/// 更新処理
	/// Escキーが押下された時、タイトルに戻ります。
	/// </summary>
	void Update(){

		if(Input.GetKeyDown(KeyCode.Escape)){
			// Both flags must change: enabling HSPExample alone would leave both screens drawing
			// over each other.
			GetComponent<HSPExample>().enabled = true;
			enabled = false;
		}
	}

	//==========================================================================
	// UNITY GUI
	//==========================================================================
	
	/// <summary>
	/// スクロール位置を保持するベクトル
	/// </summary>
	private Vector2 scrollPosition = Vector2.zero;
	/// <summary>
	/// Static so the nested callback classes, which hold no reference to this component, can write
	/// results into it; being static it also keeps its text across disable and re-enable.
	/// </summary>
	private static string textString = string.Empty;
	
	/// <summary>
	/// 表示内容
	/// </summary>
	private string idpId = string.Empty;
	/// <summary>
	/// Kept as strings because they are bound to text fields; they are parsed only when the load
	/// button is pressed.
	/// </summary>
	private string friendsIndex = "0";
	private string friendsCount = "100";
	/// <summary>
	/// Row index in the one-column grid over globalIdps; 0, the first entry, by default.
	/// </summary>
	private int selectedGlobalIdp;
	private string[] globalIdps = new string[] {"Facebook", "Google+"};

	/// <summary>
	/// GUIの描画
	/// </summary>
	void OnGUI(){
		
		// デフォルトの設定を登録
		HSPGUI.PresetGUI();
		
		// スペース
		GUILayout.Space(10);

		// 横に並べる
		GUILayout.BeginHorizontal();
		GUILayout.BeginVertical();

		// スクロール開始
		// スマートフォン用にスクロール判定
		if(Input.touchCount > 0){
			Touch touch = Input.GetTouch(0);
			if(touch.phase == TouchPhase.Moved){
				// Manual touch drag: a finger delta of 15 on the y axis raises scrollPosition.y by
				// 15 before the value is passed to BeginScrollView.
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
			}
		}
		// The returned position must be stored back, or scrollbar movement made this frame would
		// be lost on the next one.
		scrollPosition = GUILayout.BeginScrollView(scrollPosition, GUILayout.MinWidth(HSPGUI.MenuWidth));
			
			// ボタン
			if(HSPGUI.Button("Back to main")){
				GetComponent<HSPExample>().enabled = true;
				enabled = false;
			}
			
			// スペース
			GUILayout.Space(10);
			
			// ボックス
			GUILayout.BeginVertical("Box");
			
				// プレイヤーIDを入力するtextfieldを作成する
				HSPGUI.LabelAndTextField("IDP ID", ref idpId);
			
				// プレイヤー情報を取得するボタン
				if(HSPGUI.Button("Query\n member No")){
					// 入力したプレイヤーIDをリストに追加
					List<string> idpIds = new List<string>();
					// An empty field leaves the list empty, so the Count check below skips the
					// request entirely.
					if(!string.IsNullOrEmpty(idpId)){
						idpIds.Add(idpId);
					}
					if(idpIds.Count > 0){
						// IDPのプレイヤーIDを元に、HSPのプレイヤーIDを取得します
						HSPSocial.QueryHSPMemberNos(idpIds, new CallbackQueryHSPMemberNo());
					}
				}
			
			GUILayout.EndVertical();
			
			// ボックス
			GUILayout.BeginVertical("Box");
			
				// GlobalIDP選択のグリッド
				selectedGlobalIdp = HSPGUI.SelectionGrid(selectedGlobalIdp, globalIdps, 1, GUILayout.Width(Screen.width / 2));
				// フレンドのインデックスを入力するtextfieldを作成する
				HSPGUI.LabelAndTextField("Index", ref friendsIndex);
				// フレンドのカウントを入力するtextfieldを作成する
				HSPGUI.LabelAndTextField("Count", ref friendsCount);
			
				// フレンド情報を取得するボタン
				if(HSPGUI.Button("Load\n IDP friends")){
					int index = 0;
					int count = 0;
					// Defaults to the first service; a grid index that matches neither case keeps
					// this default.
					HSPSocial.GlobalIdp globalIdpType = HSPSocial.GlobalIdp.FACEBOOK;
					switch(selectedGlobalIdp){
					case (int)HSPSocial.GlobalIdp.FACEBOOK:
						globalIdpType = HSPSocial.GlobalIdp.FACEBOOK;
						break;
					case (int)HSPSocial.GlobalIdp.GOOGLE_PLUS:
						globalIdpType = HSPSocial.GlobalIdp.GOOGLE_PLUS;
						break;
					}
					// Both fields must be non-empty; with the defaults "0" and "100" the call
					// receives index 0 and count 100 unchanged.
					if(!string.IsNullOrEmpty(friendsIndex) && !string.IsNullOrEmpty(friendsCount)){
						index = int.Parse (friendsIndex);
						count = int.Parse (friendsCount);
						// prepare friends
						HSPSocial.LoadFriends (globalIdpType, index, count, new CallbackLoadFriends ());
					} else {
						Debug.LogError ("Index or Count is empty");
					}
				}
				GUILayout.EndVertical ();
			// Closes the scroll view and box opened above; each Begin call needs its End in
			// reverse order or the layout groups no longer match.
			GUILayout.EndScrollView();
		
		GUILayout.EndVertical();
		
		// 情報
		GUILayout.BeginVertical();
		// Reserves half the screen width and the full height for the result pane; the width uses
		// integer division, so a 1081 pixel screen gives 540.
		Rect r = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);
		GUI.TextArea(r, textString);
		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();

		// GUIを戻す
		HSPGUI.RestoreGUI();
	}

	/// <summary>
	/// HSPプレイヤーID取得のコールバック
	/// </summary>
	public class CallbackQueryHSPMemberNo : HSPSocial.HSPQueryHSPMemberNosCB {
		public void onHSPMemberNosReceive(Dictionary<string, long> memberNoDic, HSPResult result){
			// Overwrites rather than appends, so each response replaces whatever the last request
			// showed; ID and member number pairs are listed only on success.
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess()) {
				foreach (KeyValuePair<string, long> pair in memberNoDic) {
					textString += HSPExampleUtil.GetDisplayCallbackResult ("IDP ID", pair.Key);
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Member No", pair.Value);
					textString += "\n";
				}
			}
		}
	}


	/// <summary>
	/// フレンド情報のコールバック
	/// </summary>
	public class CallbackLoadFriends : HSPSocial.HSPLoadFriendsCB {

		public void onCompletion (List<SocialFriendProfile> friendProfileList, HSPResult result){

			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			// Friends are listed only when the call succeeded and a list was returned.
			if (result.IsSuccess() && friendProfileList != null) {
				foreach(SocialFriendProfile profile in friendProfileList){
					textString += HSPExampleUtil.GetDisplayCallbackResult ("ID", profile.GetSocialId ());
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Nickname", profile.GetSocialNickname ());
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Photo URL", profile.GetSocialPhotoUrl ());
					textString += "\n";
					// Each profile is disposed right after its three fields are read, so none of
					// them may be used once this loop moves on.
					profile.Dispose();
				}
			}
		}
	}


}
