/*
 * Shows a scrolling menu of profile actions beside a text pane and an image area: loading profiles
 * for up to two member numbers, one member's detailed profile, and the player's own profile;
 * reporting nickname, gender and a today word; uploading a profile image; and downloading an image
 * from a URL. It starts disabled and hands control back to HSPExample on Esc or the back button.
 * Nested callback classes write the static textString and currentTexture, which OnGUI draws each
 * frame. The report and upload buttons need LoadMyProfile first, since they use the static
 * _myProfile set in its callback.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Profileの機能を利用するための設定例を表すクラスです。<br />
/// Profile APIの利用例で利用されます。<br />
/// </summary>
public class ProfileExample : MonoBehaviour {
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
		// Esc returns to the main screen the same way as the back button, enabling HSPExample
		// before disabling this component.
		if(Input.GetKeyDown(KeyCode.Escape)){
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
	/// Static so the nested callbacks can set it without an instance; each callback overwrites it
	/// with its own result.
	/// </summary>
	private static string textString = string.Empty;

	/// <summary>
	/// GUI表示内容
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
			if(Input.GetTouch(0).phase == TouchPhase.Moved){
				// Touch drags scroll at half speed here: a finger delta of 20 on the y axis moves
				// scrollPosition.y by 10.
				scrollPosition.y += Input.GetTouch(0).deltaPosition.y * 0.5f;
			}
		}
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
		
		// メンバー番号１項目を入力するtextfieldを作成する
		HSPGUI.LabelAndTextField("Member No[1]", ref profileMemberNo1);
		// メンバー番号２項目を入力するtextfieldを作成する
		HSPGUI.LabelAndTextField("Member No[2]", ref profileMemberNo2);
		
		// プロフィールを取得するボタン
		if(HSPGUI.Button("Load profile")){
			// メンバー番号のリストを作る
			List<long> profileMemberNumbers = new List<long>();
			
			// 入力したメンバー番号を追加する
			if(!string.IsNullOrEmpty(profileMemberNo1)){
				// Each filled field adds one number, so the request carries one or two members;
				// text such as "123" becomes 123.
				profileMemberNumbers.Add(System.Convert.ToInt64(profileMemberNo1));
			}
			if(!string.IsNullOrEmpty(profileMemberNo2)){
				profileMemberNumbers.Add(System.Convert.ToInt64(profileMemberNo2));
			}
			// With both fields empty the list stays empty and no request is sent.
			if(profileMemberNumbers.Count > 0){
				// プロフィールを取得する
				HSPProfile.LoadProfiles(profileMemberNumbers, new CallbackProfile());
			}
		}
		
		GUILayout.EndVertical();
		
		// ボックス
		GUILayout.BeginVertical("Box");
		// メンバー番号(詳細情報取得用)を入力するtextfieldを作成する
		HSPGUI.LabelAndTextField("Member No", ref detailProfileMemberNo);
		
		// 詳細プロフィールを取得するボタン
		if(HSPGUI.Button("Load detail profile")){
			// Only the first of two chained requests starts here; CallbackProfileForDetail starts
			// the detailed load when the profile arrives.
			if(!string.IsNullOrEmpty(detailProfileMemberNo)){
				// メンバー番号のリストを作る
				List<long> profileMemberNumbers = new List<long>();
				profileMemberNumbers.Add(System.Convert.ToInt64(detailProfileMemberNo));
				// プロフィール取得　※取得終了時に詳細プロフィールの取得を行う
				HSPProfile.LoadProfiles(profileMemberNumbers, new CallbackProfileForDetail());
			}
		}
		
		GUILayout.EndVertical();
		
		// ボックス
		GUILayout.BeginVertical("Box");
		
		// マイプロフィールを取得するボタン
		if(HSPGUI.Button("Load MyProfile")){
			// マイプロフィール取得
			HSPMyProfile.LoadMyProfile(new CallbackMyProfile());
		}
		
		GUILayout.EndVertical();
		
		// ボックス
		GUILayout.BeginVertical("Box");
		// ニックネームを入力するtextfieldを作成する
		HSPGUI.LabelAndTextField("Nickname", ref nickname);
		
		// ニックネームの報告を行うボタン
		if(HSPGUI.Button("Report nickname")){
			// マイプロフィールを行っているかどうか
			if(_myProfile == null){
				// _myProfile is set only in CallbackMyProfile, so every own-profile action checks
				// it and shows this message instead of calling.
				textString = "LoadMyProfile must be called.";
			}else{
				// 入力されているかどうか
				if(string.IsNullOrEmpty(nickname)){
					textString = "Nickname is empty.";
				}else{
					// ニックネームを報告
					_myProfile.ReportNickname(nickname, new CallbackReportNickname());
				}
			}
		}
		
		GUILayout.EndVertical();
		
		// ボックス
		GUILayout.BeginVertical("Box");
		// 性別を入力するtextfieldを作成する
		HSPGUI.LabelAndTextField("Gender(M/F)", ref gender);
		
		// 性別の報告を行うボタン
		if(HSPGUI.Button("Report gender")){
			// マイプロフィールを行っているかどうか
			if(_myProfile == null){
				textString = "LoadMyProfile must be called.";
			}else{
				// 性別を列挙型にして報告
				HSPDetailedProfile.HSPGender hspGender = HSPDetailedProfile.HSPGender.UNKNOWN;
				// ToUpper makes the match case-insensitive, so "m" and "M" both give MALE; empty
				// or any other text is sent as UNKNOWN.
				if(gender.ToUpper() == "M") {
					hspGender = HSPDetailedProfile.HSPGender.MALE;
				}
				else if(gender.ToUpper() == "F") {
					hspGender = HSPDetailedProfile.HSPGender.FEMALE;
				}
				_myProfile.ReportGender(hspGender, new CallbackReportGender());
			}
		}
		
		GUILayout.EndVertical();
		
		// ボックス
		GUILayout.BeginVertical("Box");
		// 一言を入力するtextfieldを作成する
		HSPGUI.LabelAndTextField("Today word", ref todayWord);
		
		// 一言の報告を行うボタン
		if(HSPGUI.Button("Report today\n word")){
			// マイプロフィールを行っているかどうか
			if(_myProfile == null){
				textString = "LoadMyProfile must be called.";
			}else{
				// 入力されているかどうか
				if(string.IsNullOrEmpty(todayWord)){
					textString = "Today words is empty.";
				}else{
					// 一言を報告
					_myProfile.ReportTodayWords(todayWord, new CallbackReportTodayWord());
				}
			}
		}
		
		GUILayout.EndVertical();
		
		// ボックス
		GUILayout.BeginVertical("Box");
		
		// プロフィール画像をアップロードするボタン
		if(HSPGUI.Button("Upload profile\n image")){
			// マイプロフィールを行っているかどうか
			if(_myProfile == null){
				textString = "LoadMyProfile must be called.";
			}else{
				// プロファイル画像をアップロードする
				_myProfile.UploadProfileImage(new CallbackUploadProfileImg());
			}
		}

		GUILayout.EndVertical();
		
		// ボックス
		GUILayout.BeginVertical("Box");
		
		// URLを入力するテキストフィールドを作る
		HSPGUI.LabelAndTextField("URL", ref imgUrl);

		// URLから画像を取ってくるボタン
		if(HSPGUI.Button("Load profile\n image")){
			// URLが入力されているかどうか
			if(string.IsNullOrEmpty(imgUrl)){
				textString = "url is empty.";
			}else{
				// The download runs as a coroutine, so OnGUI keeps drawing frames while the
				// request is pending.
				LoadProfileImage(imgUrl);
			}
		}
		
		GUILayout.EndVertical();
		
		GUILayout.EndScrollView();
		
		GUILayout.EndVertical();

		// 情報
		GUILayout.BeginVertical();
		Rect r = GUILayoutUtility.GetRect(Screen.width / 2, Screen.height);

		// テキストエリア
		GUI.TextArea(r, textString);

		// 取得した画像
		if(currentTexture != null){
			// Drawn outside the layout at the texture's own size, with its top-left corner 50
			// pixels right of centre and 100 above the bottom; on a 1280x720 screen that is (690,
			// 620).
			GUI.DrawTexture(new Rect(Screen.width / 2 + 50, Screen.height - 100, currentTexture.width, currentTexture.height), currentTexture);
		}

		GUILayout.EndVertical();
		
		GUILayout.EndHorizontal();

		// GUIを戻す
		HSPGUI.RestoreGUI();
	}

	/// <summary>
	/// Bound to the text fields above; each value is converted or checked only when its button is
	/// pressed.
	/// </summary>
	private string imgUrl = string.Empty;
	private string profileMemberNo1 = string.Empty;
	private string profileMemberNo2 = string.Empty;
	private string detailProfileMemberNo = string.Empty;
	private string nickname = string.Empty;
	private string gender = string.Empty;
	private string todayWord = string.Empty;
	/// <summary>
	/// Static and written both by the URL download and by the own-profile image load, so whichever
	/// finishes last is the one shown.
	/// </summary>
	private static Texture2D currentTexture;
	/// <summary>
	/// Holds the latest own profile for the report and upload buttons; each LoadMyProfile response
	/// disposes the previous one and replaces it.
	/// </summary>
	private static HSPMyProfile _myProfile;
	private static List<HSPProfile> profileList;

	private void LoadProfileImage(string url){
		StartCoroutine(DownloadProfileImage(url));
	}

	private IEnumerator DownloadProfileImage(string url){
		WWW www = new WWW(url);
		// Yielding the request suspends the coroutine until it finishes; on an error the
		// previously shown texture stays as it was.
		yield return www;
		if(www.isDone == true && string.IsNullOrEmpty(www.error)){
			currentTexture = www.texture;
		}
	}

	/// <summary>
	/// プロフィールのコールバック
	/// </summary>
	public class CallbackProfile : HSPProfile.HSPLoadProfilesCB {
		public void OnProfilesLoad(List<HSPProfile> profiles, HSPResult result){
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess()) {
				profileList = profiles;
				// Prints the total first, then one block per profile separated by blank lines;
				// each profile is disposed after its fields are read.
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Total count", profiles.Count);
				foreach (HSPProfile profile in profiles) {
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Member No", profile.GetMemberNo ());
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Nickname", profile.GetNickname ());
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Last logged in time", profile.GetLastLoginDate ());
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Photo URL", profile.GetProfileImageURL (false));
					textString += HSPExampleUtil.GetDisplayCallbackResult ("Thumbnail URL", profile.GetProfileImageURL (true));
					textString += "\n";
					profile.Dispose ();
				}
			}
		}
	}

	/// <summary>
	/// 詳細プロフィールコールバック ※詳細プロフィールの取得も行う
	/// </summary>
	public class CallbackProfileForDetail : HSPProfile.HSPLoadProfilesCB {
		public void OnProfilesLoad(List<HSPProfile> profiles, HSPResult result) {
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess()) {
				// 詳細プロフィール取得
				profiles[0].LoadDetailedProfile(new CallbackDetailProfile());
			} 
		}
	}


	public class CallbackDetailProfile : HSPProfile.HSPLoadDetailedProfileCB {

		public void OnDetailedProfileLoad (HSPDetailedProfile detailedProfile, HSPResult result) {
			// On success prints age, gender and today word, then disposes the detailed profile,
			// since nothing else keeps a reference to it.
			textString = HSPExampleUtil.GetDisplayHSPResult (result);
			if (result.IsSuccess ()) {
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Age", detailedProfile.GetAge ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Gender", detailedProfile.GetGender ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Today word", detailedProfile.GetTodayWords ());
			
				detailedProfile.Dispose();
			}
		}
	}
	/// <summary>
	/// マイプロフィールコールバック ※プロフィール画像の取得も行う
	/// </summary>
	public class CallbackMyProfile : HSPMyProfile.HSPLoadMyProfileCB {
		public void OnMyProfileLoad(HSPMyProfile myProfile, HSPResult result){
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
			if (result.IsSuccess()) {
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Member No", myProfile.GetMemberNo());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Nickname", myProfile.GetNickname ());
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Photo URL", myProfile.GetProfileImageURL (false));
				textString += HSPExampleUtil.GetDisplayCallbackResult ("Thumbnail URL", myProfile.GetProfileImageURL (true));
				
				// プロフィール取得した情報を元に、画像を取得する処理
				myProfile.LoadMyProfileImage((loadResult, imageData)=>{
					if(loadResult.IsSuccess()){
						// 画像の表示
						currentTexture = imageData;
					}
				});
			}
			
			// _myProfileにmyProfileを残しておかないと、後に dispose すると delegate から参照できないので注意
			// dispose する時は必ず delegate から参照しないこと
			if(_myProfile != null) {
				// The previous profile is disposed before being replaced, so only one is held; the
				// assignment sits outside the success check, so after a failed load the null
				// checks in OnGUI only show that a response came back.
				_myProfile.Dispose();
			}
			_myProfile = myProfile;
		}
	}

	/// <summary>
	/// プロフィール画像報告のコールバック
	/// </summary>
	public class CallbackUploadProfileImg : HSPMyProfile.HSPUploadProfileImageCB {
		public void OnUpload(HSPResult result){
			// This and the three report callbacks only display the result, since their responses
			// carry no other data.
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}
	}

	/// <summary>
	/// ニックネーム報告のコールバック
	/// </summary>
	public class CallbackReportNickname : HSPMyProfile.HSPReportNicknameCB {
		public void OnReport(HSPResult result){
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}
	}

	/// <summary>
	/// 性別報告のコールバック
	/// </summary>
	public class CallbackReportGender : HSPMyProfile.HSPReportGenderCB {
		public void OnReport(HSPResult result){
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}
	}

	/// <summary>
	/// 一言報告のコールバック
	/// </summary>
	public class CallbackReportTodayWord : HSPMyProfile.HSPReportTodayWordsCB {
		public void OnReport(HSPResult result){
			textString = HSPExampleUtil.GetDisplayHSPResult(result);
		}
	}
}
