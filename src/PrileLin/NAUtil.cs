/*
 * Screen setup, a debug readout and small helpers, all kept as static state for the whole app.
 * Init must run once first: it builds the red text material, creates the debug text meshes when
 * the system log flag is on, and calls CameraInit. CameraInit fits the reference size to the
 * orientation, places the orthographic main camera and then letterboxes it through SetRatioCamera.
 * Proc refreshes the memory, FPS and user readouts every half second. A separate xorshift
 * generator with resettable state gives repeatable random sequences, and the rest are lookups over
 * the script name tables and plain flag accessors.
 */
using UnityEngine;
using System;

namespace PrileLin {
	public class NAUtil {
		/// <summary>
		/// 固定ランダム値に使用する日付.
		/// </summary>
		private const string SEED_DATETIME = "1967/6/7";
		/// <summary>
		/// Number of debug text meshes; Proc writes memory to index 0, FPS to 1, the user ID to 2
		/// and the server label to 3.
		/// </summary>
		private const int FONT_MAX = 4;
		/// <summary>
		/// Screen size saved by CameraInit; ChangeScreenFlg compares the live size against these.
		/// </summary>
		private static int m_preWidth;
		private static int m_preHeight;
		/// <summary>
		/// Red material built in Init; Text hands it to each debug mesh, so Init has to run before
		/// any mesh is created.
		/// </summary>
		private static Material m_matFont;

		private static ScreenOrientation m_nowOrientation = ScreenOrientation.LandscapeLeft;
		private static ScreenOrientation m_beforeOrientation = ScreenOrientation.Portrait;

		/// <summary>
		/// Reference layout size; CameraInit swaps the pair so width is the longer side in
		/// LandscapeLeft and the shorter side in Portrait.
		/// </summary>
		private static float DefaultScreenW = 1136;
		private static float DefaultScreenH = 640;
		/// <summary>
		/// Reference-to-pixel scale per axis, e.g. a 1920x1080 screen gives 1920/1136 ≈ 1.690 and
		/// 1080/640 = 1.6875.
		/// </summary>
		private static float DiffWidth = Screen.width / DefaultScreenW;
		private static float DiffHeight = Screen.height / DefaultScreenH;

		// ユーティリティ用フォント.
		private static Font m_fontData = Resources.Load("Font/FOT-SeuratPro-M") as Font;
		/// <summary>
		/// Holds only the material from the latest FontMaterial call.
		/// </summary>
		private static Material m_fontMat = null;

		/// <summary>
		/// ユーティリティ用カウント.
		/// </summary>
		private static int count = 0;
		/// <summary>
		/// ユーティリティ用計測時間.
		/// </summary>
		private static float m_time = 0.0f;
		/// <summary>
		/// ユーティリティ用時間経過.
		/// </summary>
		private static float m_oldTime = 0.0f;
		/// <summary>
		/// ユーティリティ用計測値(FPS).
		/// </summary>
		private static string m_fps = string.Empty;
		/// <summary>
		/// ユーティリティ用計測値(MEMORY).
		/// </summary>
		private static string m_memory = string.Empty;
		/// <summary>
		/// ユーティリティ計測用フォント.
		/// </summary>
		private static NATextMesh[] m_font = new NATextMesh[FONT_MAX];

		// GL初期化情報.
		public static string g_InitializeTime = "InitializeTime";
        public static int iosVer() { return m_iosVer; }
		
	/// <summary>
	/// Only records orientations, moving the current one into the previous slot; Screen is changed
	/// by SetOrientation and OrientationUpdate.
	/// </summary>
	public static void Orientation(ScreenOrientation flg) {
			m_beforeOrientation = m_nowOrientation;
			m_nowOrientation = flg;
		}

		public static void SetOrientation() {
			if (m_nowOrientation == ScreenOrientation.LandscapeLeft) {
				// A dot product above 0.45 with the normalized acceleration means the device is
				// tilted far enough toward that side of the x axis.
				if (Vector3.Dot(Input.acceleration.normalized, new Vector3(1,0,0)) > 0.45) {
					Screen.orientation = ScreenOrientation.LandscapeLeft;
				} else if (Vector3.Dot(Input.acceleration.normalized, new Vector3(-1,0,0)) > 0.45) {
					Screen.orientation = ScreenOrientation.LandscapeLeft;
				} else {
					Screen.orientation = m_nowOrientation;
				}
			} else {
				Screen.orientation = m_nowOrientation;
			}
		}

		/// <summary>
		/// Turns on auto-rotation but allows only LandscapeLeft; other orientations leave Screen
		/// settings untouched.
		/// </summary>
		public static void OrientationUpdate() {
			if (m_nowOrientation == ScreenOrientation.LandscapeLeft) {
				Screen.autorotateToLandscapeLeft = true;
				Screen.autorotateToLandscapeRight = false;
				Screen.orientation = ScreenOrientation.AutoRotation;
			}
		}

		public static ScreenOrientation NowOrientation() {
			return m_nowOrientation;
		}

		public static ScreenOrientation BeforeOrientation() {
			return m_beforeOrientation;
		}
		
		/// <summary>
		/// True once the size differs from the last CameraInit, meaning the camera layout has to be
		/// rebuilt.
		/// </summary>
		public static bool ChangeScreenFlg() {
			if (Screen.width != m_preWidth || Screen.height != m_preHeight)
				return true;
			return false;
		}

		/// <summary>
		/// ユーティリティ初期化.
		/// </summary>
		public static void Init() {
			m_matFont = new Material( Shader.Find("GUI/Text Shader") );
			m_matFont.name = "Material";
			m_matFont.mainTexture = FontData().material.mainTexture;
			m_matFont.color = Color.red;
			m_matFont.mainTextureOffset = new Vector2(0,0);
			m_matFont.mainTextureScale = new Vector2(1,1);
			// Proc draws into all four meshes, so they are created here whenever the display flag
			// is on.
			if ( DBGDefine.DISPLAY_SYSLOG ) {
				for ( int i = 0; i < FONT_MAX; ++i ) {
					Text(i);
				}
			}
			m_oldTime = Time.realtimeSinceStartup;
			// Passing the current value makes the previous orientation equal the current one.
			Orientation( NAUtil.NowOrientation() );
			CameraInit();
		}

		public static void CameraInit() {
			m_preWidth = Screen.width;
			m_preHeight = Screen.height;
			m_beforeOrientation = m_nowOrientation;
			Loading.Inst().SetPos(m_nowOrientation);

			// 画面の向きに合わせてスクリーンサイズを調整
			if (m_nowOrientation == ScreenOrientation.Portrait) {
				if (DefaultScreenW > DefaultScreenH) {
					float _Temporary = DefaultScreenW;
					DefaultScreenW = DefaultScreenH;
					DefaultScreenH = _Temporary;
				}
			} else if (m_nowOrientation == ScreenOrientation.LandscapeLeft) {
				if (DefaultScreenW < DefaultScreenH) {
					float _Temporary = DefaultScreenW;
					DefaultScreenW = DefaultScreenH;
					DefaultScreenH = _Temporary;
				}
			}
			// Recomputed here because the reference width and height may just have been swapped.
			DiffWidth = Screen.width / DefaultScreenW;
			DiffHeight = Screen.height / DefaultScreenH;
			// With ortho size H/2 centred on the reference area, x 0..W and y 0..H are visible;
			// turning 180° about both Y and Z equals a half turn about X, so y grows downward from
			// the top-left.
			Camera.main.transform.localPosition = new Vector3(DefaultScreenW / 2, DefaultScreenH / 2, 50.0f);
			Camera.main.transform.localRotation = Quaternion.Euler(0, 180.0f, 180.0f);
			Camera.main.transform.localScale = new Vector3(0f, 0f, 0f);
			Camera.main.clearFlags = CameraClearFlags.Depth;
			// 255 enables layers 0–7; OR-ing 65536 adds layer 16.
			Camera.main.cullingMask = 255;//Rendering Layer
			Camera.main.cullingMask |= 65536;//Touch Layer
			Camera.main.orthographic = true;
			Camera.main.orthographicSize = DefaultScreenH / 2;
			Camera.main.nearClipPlane = 0.0f;
			Camera.main.farClipPlane = 100.0f;
			// The full rect has to be restored first because SetRatioCamera scales the current
			// rect instead of setting it.
			Camera.main.rect = new Rect(0, 0, 1, 1);
			Camera.main.depth = -1;
			SetRatioCamera();
		}

		/// <summary>
		/// ユーティリティ実行.
		/// </summary>
		public static void Proc() {

			// ユーティリティ情報表示.
			if ( DBGDefine.DISPLAY_SYSLOG ) {
				// 計測.
				m_time = Time.realtimeSinceStartup - m_oldTime;
				// When at least 0.5 s has passed, FPS is frames divided by elapsed time, e.g. 31
				// frames in 0.52 s gives about 59.6.
				count++;
				if( m_time >= 0.5f ) {
					m_fps = (count / m_time).ToString() + "FPS";
					count = 0;
					m_oldTime = Time.realtimeSinceStartup;
					m_memory = string.Format("{0:#,0}", DeviceMemory.UseMemory());
					
					string _uid = string.Empty;
					_uid = DataBase.Inst().Login().UID();
					// サーバ表示.
					string _svname = string.Empty;
					_svname = "PRIVILIX";
					// Forces a full garbage collection on every readout refresh.
					System.GC.Collect();
					// 表示.
					m_font[0].Draw("memory:" + m_memory);
					m_font[1].Draw("FPS:" + m_fps);
					m_font[2].Draw("uid:" + _uid);
					m_font[3].Draw("server:" + _svname);

				}
			}
		}

		public static float ScreenWidth() {
			return DefaultScreenW;
		}

		public static float ScreenHeight() {
			return DefaultScreenH;
		}

		/// <summary>
		/// 幅、高さのどちらが大きいのか取得.
		/// </summary>
		/// <returns>小さい方の倍率を返す.</returns>
		public static float GetRatio() {
			// The smaller scale is the one that fits the whole reference area on screen; 1920x1080
			// gives 1.6875.
			if (DiffHeight > DiffWidth) {
				return DiffWidth;
			}
			return DiffHeight;
		}
		
		/// <summary>
		/// 横幅の比率を取得.
		/// </summary>
		/// <returns>横幅比率.</returns>
		private static float CalcWidth() {
			if (DiffHeight > DiffWidth) {
				return 1.0f;
			}
			// Fraction of screen width the content uses, e.g. 1.6875*1136/1920 ≈ 0.998; when
			// height scales more, width fills and 1 is returned.
			return (DiffHeight * DefaultScreenW) / Screen.width;
		}

		/// <summary>
		/// 高さの比率を取得.
		/// </summary>
		/// <returns>高さの比率.</returns>
		private static float CalcHeight() {
			if (DiffHeight > DiffWidth) {
				// For a 1136x768 screen DiffWidth is 1, so 1*640/768 ≈ 0.833 of the height is
				// used.
				return (DiffWidth * DefaultScreenH) / Screen.height;
			}
			return 1.0f;
		}

		/// <summary>
		/// カメラ比率を変更.
		/// </summary>
		private static void SetRatioCamera() {

			// 横長か縦長か調べる.
			if (DiffHeight > DiffWidth) {
				// Y方向.
				float _y;
				float _h;
				float _ratio = CalcHeight();
				_y = Camera.main.rect.y * _ratio;
				_h = Camera.main.rect.height * _ratio;
				// Shrinks the height by the ratio and centres it: from a full rect with ratio
				// 0.833, y becomes 0.083 and height 0.833, leaving equal bars above and below.
				Camera.main.rect = new Rect(Camera.main.rect.x, (1.0f - _ratio) / 2.0f + _y, Camera.main.rect.width, _h);
			} else {
				// X方向.
				float _x;
				float _w;
				float _ratio = CalcWidth();
				_x = Camera.main.rect.x * _ratio;
				_w = Camera.main.rect.width * _ratio;
				// Same centring on the x axis, leaving equal bars left and right.
				Camera.main.rect = new Rect((1.0f - _ratio) / 2.0f + _x, Camera.main.rect.y, _w, Camera.main.rect.height);
			}
		}

		/// <summary>
		/// ユーティリティ用フォントデータを取得.
		/// </summary>
		/// <returns>ユーティリティ用フォントデータ.</returns>
		public static Font FontData() {
			return m_fontData;
		}

		public static Material FontMaterial() {
			// Each call builds a separate white material from the utility font's texture.
			m_fontMat = new Material( Shader.Find("GUI/Text Shader") );
			m_fontMat.name = "Material";
			m_fontMat.mainTexture = FontData().material.mainTexture;
			m_fontMat.color = Color.white;
			m_fontMat.mainTextureOffset = new Vector2(0,0);
			m_fontMat.mainTextureScale = new Vector2(1,1);
			return m_fontMat;
		}

		public static void SysFontVisible(bool flg) {
			for ( int i = 0; i < m_font.Length; ++i ) {
				// Missing meshes are created first, so visibility can be switched on even when
				// Init skipped them.
				Text(i);
				if ( m_font[i] != null ) {
					m_font[i].Visible( flg );
				}
			}
		}

		/// <summary>
		/// キャッシュ解放.
		/// </summary>
		public static void CashClear() {
			Resources.UnloadUnusedAssets();
		}

		/// <summary>
		/// アセットバンドルキャッシュ解放.
		/// </summary>
		public static void AssetBundleClear() {
			Caching.CleanCache();
		}

		/// <summary>
		/// GameObjectサブ含めて与えられたレイヤーへ設定.
		/// </summary>
		/// <param name="obj">GameObject</param>
		/// <param name="layer">与えられたレイヤー</param>
		public static void SetLayerRecursively(GameObject obj, int layer) {
			// Null objects are ignored; children are visited depth-first so the whole hierarchy
			// ends up on the layer.
			if (obj == null) return;
			obj.layer = layer;
			foreach (Transform item in obj.transform) {
				if(item == null) continue;
				SetLayerRecursively(item.gameObject, layer);
			}
		}
		
		/// <summary>
		/// フォントインスタンス生成
		/// </summary>
		/// <param name="i">フォント番号.</param>
		private static void Text(int i) {
			if (m_font[i] == null) {
				m_font[i] = new NATextMesh();
				m_font[i].SetMaterial(m_matFont);
				m_font[i].Anchor(2);
				// Each row sits at the right edge, 35 units below the previous one.
				m_font[i].Pos(new Vector2( ScreenWidth(), 35 * i ));
				m_font[i].PosZ(9.98f);
				m_font[i].Scale(new Vector2( 1.0f, 1.0f ));
			}
		}
#region ランダム処理
		/// <summary>
		/// 同期時とそれ以外でのランダム値がずれるのを防止.
		/// </summary>
		private static int m_UnityRandomCount = 0;

		/// <summary>
		/// ランダム値生成用値1.
		/// </summary>
		private static int m_randomValue1 = 32767;
		/// <summary>
		/// ランダム値生成用値2
		/// </summary>
		private static int m_randomValue2 = 16384;
		/// <summary>
		/// ランダム値生成用値3
		/// </summary>
		private static int m_randomValue3 = 24501;
		/// <summary>
		/// ランダム値生成用値4
		/// </summary>
		private static int m_randomValue4 = 12251;

		private static int m_iosVer = 0;
		
		/// <summary>
		/// xorshiftにて乱数を作成.
		/// </summary>
		/// <returns>ランダム値(正負あり).</returns>
		public static int GetRandamInt() {
			// Xorshift128 step: the oldest word is mixed in, the words shift down one slot, and
			// the new last word is stored and returned, so results can be negative.
			int a = m_randomValue1 ^ ( m_randomValue1 << 11 );
			m_randomValue1 = m_randomValue2;
			m_randomValue2 = m_randomValue3;
			m_randomValue3 = m_randomValue4;
			return m_randomValue4 = m_randomValue4 ^ ( m_randomValue4 >> 19 ) ^ ( a ^ ( a >> 8 ) );
		}

		/// <summary>
		/// xorshiftにて最小値、最大値指定の乱数を作成.
		/// </summary>
		/// <param name="minValue">最小値.</param>
		/// <param name="maxValue">最大値.</param>
		/// <returns>ランダム値.</returns>
		public static int GetRandamInt( int minValue, int maxValue ) {
			// Raw value is halved by an arithmetic shift, reduced modulo the span and offset, e.g.
			// raw 1001 with 0 and 10 gives 500 % 10 + 0 = 0; equal bounds throw
			// DivideByZeroException.
			return  ( GetRandamInt() >> 1 ) % ( maxValue - minValue ) + minValue;
		}

		/// <summary>
		/// unity用ランダム取得(使用非推奨).
		/// </summary>
		/// <returns>The unity random.</returns>
		public static float GetUnityRandomfloat() {
			// Each use is counted and logged so stray Unity random calls show up.
			m_UnityRandomCount++;
			NADebug.Log( NADebug.LogUser.System, "NAUitll::UnityRandomUseCount" + m_UnityRandomCount.ToString());
			return UnityEngine.Random.value;
		}

		/// <summary>
		/// unity内蔵ランダム取得(使用非推奨).
		/// 使用非推奨. 
		/// </summary>
		/// <returns>The unity random.</returns>
		/// <param name="minValue">Number min value.</param>
		/// <param name="maxValue">Music max value.</param>
		public static float GetUnityRandomfloat( float minValue, float maxValue ) {
			// Maps Random.value onto the range, e.g. 0.25 with 10 and 20 gives 12.5.
			float _range = maxValue - minValue;
			return ( GetUnityRandomfloat() ) * _range + minValue;
		}

		/// <summary>
		/// シード初期化.
		/// </summary>
		public static void SeedInit() {
			// Resets to the field initializer values, so both sequences restart identically after
			// every call.
			UnityEngine.Random.seed = 0;
			m_randomValue1 = 32767;
			m_randomValue2 = 16384;
			m_randomValue3 = 24501;
			m_randomValue4 = 12251;
		}

#endregion

#region スクリプト系ユーティリティ
		/// <summary>
		/// ストーリーIDからストーリーTypeを算出.
		/// </summary>
		/// <returns>ストーリータイプ</returns>
		/// <param name="storyID">ストーリーID</param>
		public static COMMDefine.StoryType CheckStoryType( string storyID ) {
			COMMDefine.StoryType _ret = COMMDefine.StoryType.Num;

			if ( storyID == null ) {
				// 無効.
				return _ret;
			}

			// Reads the two characters starting five from the end, e.g. "xx03abc" gives "03" and
			// type 3; IDs shorter than five characters make Substring throw.
			string _type = storyID.Substring( storyID.Length - 5, 2 );
			int _no = 0;
			if ( int.TryParse( _type, out _no ) == false ) {
				// 無効.
				return _ret;
			}
			// Any two-digit number is cast as is, whether or not the enum names it.
			return (COMMDefine.StoryType)_no;
		}
		
		/// <summary>
		/// スクリプトのキャラ文字列からキャラIDを取得.
		/// このキャラ配列位置を参照する.
		/// </summary>
		/// <returns>キャラID</returns>
		/// <param name="chara">キャラ情報文字列</param>
		public static int GetScriptCharaID( string chara ) {
			for (int i = 0; i < COMMDefine.ScriptChara.Length; ++i) {
				// First entry that starts with the given text wins, so a partial or empty string
				// matches the earliest fitting entry; no match also gives 0.
				if ( COMMDefine.ScriptChara[i].StartsWith(chara) ) {
					return i;
				} else if ( chara == COMMDefine.ScriptChara[i] ) {
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// スクリプトのキャラIDからキャラ名を取得.
		/// </summary>
		/// <returns>キャラ名.</returns>
		/// <param name="charaID">キャラID.</param>
		public static string GetScriptCharaName( int charaID ) {
			if ( COMMDefine.ScriptChara.Length > charaID ) {
				return COMMDefine.ScriptChara[charaID];
			}
			return string.Empty;
		}

		/// <summary>
		/// スクリプトのキャラ文字列からキャラIDを取得.
		/// このキャラ配列位置を参照する.
		/// </summary>
		/// <returns>キャラID</returns>
		/// <param name="kind">キャラ文字列</param>
		public static int GetScriptKindID( string kind ) {
			// Exact match only; unknown kinds give 0, the same as the first entry.
			for (int i = 0; i < COMMDefine.ScriptKind.Length; ++i) {
				if ( kind == COMMDefine.ScriptKind[i] ) {
					return i;
				}
			}
			return 0;
		}

		/// <summary>
		/// スクリプトのキャラIDからキャラ名を取得.
		/// </summary>
		/// <returns>キャラ名.</returns>
		/// <param name="kindID">キャラID.</param>
		public static string GetScriptKindName( int kindID ) {
			if ( COMMDefine.ScriptKind.Length > kindID ) {
				return COMMDefine.ScriptKind[kindID];
			}
			return string.Empty;
		}
#endregion
		
		public static bool Is_PrintStr(byte[] byteData)
		{
			// Bytes come out as hyphenated hex, so the checks find UTF-8 pairs: F0 9F starts
			// U+1F000–U+1FFFF, and E2 followed by 90–9F covers U+2400–U+27FF.
			string _byte_str = System.BitConverter.ToString(byteData);
			NADebug.Log("utf-8:" + _byte_str);
			if(_byte_str.Contains("F0-9F") || _byte_str.Contains("E2-9"))
			{
				return true;
			}
			
			return false;
		}

		/// <summary>
		/// Shared flags reached only through the accessors below; save-data update starts enabled,
		/// the other two disabled.
		/// </summary>
		private static bool m_bSaveDataUpdate = true;
		private static bool m_bSnoUpdate = false;
		private static bool m_bShowCampaign = false;

		public static void setSaveDataUpdate(bool bSaveDataUpdate){	m_bSaveDataUpdate = bSaveDataUpdate; }
		public static bool getSaveDataUpdate(){	return m_bSaveDataUpdate; }
		public static void setSnoUpdate(bool bSnoUpdate){	m_bSnoUpdate = bSnoUpdate; }
		public static bool getSnoUpdate(){	return m_bSnoUpdate; }
		public static void setShowCampaign(bool bShowCampaign){	m_bShowCampaign = bShowCampaign; }
		public static bool getShowCampaign(){ return m_bShowCampaign;}

	}
}
