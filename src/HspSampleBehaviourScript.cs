/*
 * A sample component that wires up the HSP SDK and in-app purchases. Start creates the HSPCore
 * instance from a game number, a game id and a version string, initializes NAKPController, then
 * asks it to validate the five product IDs. OnGUI redraws three buttons on each GUI pass: login,
 * open the platform UI page, and buy.
 */
using UnityEngine;

//--------------------------------------
// NAHSP用リファレンス
//
// NAHSPのプラグイン・スクリプトの取り込むスクリプト。
// Unityゲーム内でNAHSPの機能を利用する際のリファレンス実装。
//

public class HspSampleBehaviourScript : MonoBehaviour {
	
	//--------------------------------------
	// 定数
	//
	
	// Android用潜在的ライセンスキー(Google Play)
	private const string AndroidLicenseKey = "Input the LicneseKey";
	
	//--------------------------------------
	// メンバ変数
	//
	private string[] productIDs = new string[]{
		"i_10242_g_0001",
		"i_10242_g_0002",
		"i_10242_g_0003",
		"i_10242_g_0004",
		"i_10242_g_0005",
	};
	
	//--------------------------------------
	// public
	//
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	//
	void Start () {
		// HSP SDKのインスタンスを生成
		if (HSPCore.CreateInstance(10242, "YOUR_GAME_ID", "1.0.0")) {
			Debug.Log ("HSPCore.CreateInstance():TRUE");
		} else {
			// A false result is only logged; the purchase setup below still runs.
			Debug.Log ("HSPCore.CreateInstance():FALSE");
		}

		// アイテム課金機能を初期化
		NAKPController.Initialize (AndroidLicenseKey);

		// 課金アイテムの購入可能情報を要求
		NAKPController.RequestProductValidation (productIDs);
	}
	
	/// <summary>
	/// Updates this instance.
	/// </summary>
	void Update () {
	}

	/// <summary>
	/// Raises the GUI event.
	/// </summary>
	void OnGUI() {

		// ログイン
		if (GUI.Button (new Rect (10, 10, 100, 100), "Login")) {
			NAHsp.Login ();
		}

		// コミュニティ
		if (GUI.Button (new Rect (10, 120, 100, 100), "Main UI Page")) {
			HSPUiUri hspUri = HSPUiFactory.GetUiUri("gameplus");
			HSPUiLauncher.GetInstance().Launch(hspUri);
		}

		// 課金処理
		if (GUI.Button (new Rect (10, 240, Screen.width-20, 100), "Purchase:" + NAKPController.GetPurchaseState() + ", Valid:" + NAKPController.GetValidationState())) {
			// Buys only the first product, passing NAHsp's member number and an empty string; the
			// button label re-reads both states on every call.
			NAKPController.ProductPurchase( productIDs[0], NAHsp.GetMemberNo(), string.Empty );
		}
	}
}
