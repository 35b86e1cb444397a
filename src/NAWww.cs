using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;

public class NAWww {

	public static bool DEBUG_SIZE_CHECK = false;

	/// <summary>
	/// 連続してDLを試みる回数.
	/// 連続で完了フラグをONにしている.
	/// WWWインスタンスを再度生成しているので、それで回避.
	/// </summary>
	private const int CONNECT_CONTINUE_MAX = 1;	
	/// <summary>
	/// 連続で完了か判定するウェイト数.
	/// </summary>
	private const int CONNECT_CONTINUE_WAIT = 5;

	private WWW m_www;
	private UnityEngine.WWWForm m_form;
	private string m_url = string.Empty;
	private int m_version = -1;

	private int m_count;			///< 再度リトライ数
	private int m_wait;				///< urlあくせるウェイト
	private bool m_bRecv;
	private bool m_bAssetBundle;
	private Stopwatch m_sw = new Stopwatch();

	public NAWww( string url, UnityEngine.WWWForm form )
	{
		m_url = url;
		m_form = form;
		m_www = new WWW(url, form);
		m_sw.Start ();
		m_bRecv = false;
	}

	/// <summary>
	/// 指定パスからのデータを取得.
	/// </summary>
	/// <returns>The www.</returns>
	/// <param name="url">URL.</param>
	public NAWww( string url, bool flg = false )
	{
		m_url = url;
		string _ext = string.Empty;
		if ( flg == true )
		{
			_ext = string.Empty;
		}
		else
		{
			_ext = Path.GetExtension(m_url);
		}

		if (_ext.CompareTo(".unity3d") == 0) {
			m_bAssetBundle = true;
		} else if ( _ext.CompareTo ( ".txt" ) == 0 ){
			m_url += "?=" + DateTime.Now.Year + DateTime.Now.Month + DateTime.Now.Day + DateTime.Now.Hour + DateTime.Now.Minute + DateTime.Now.Second;
		}

		m_www = new WWW(m_url);
		m_sw.Start ();
		m_bRecv = false;
	}
	
	~NAWww( )
	{
		Dispose();
	}

	public void Dispose()
	{
		if (m_www != null) {
			if (m_bAssetBundle) {
				if (m_www.assetBundle != null) {
					m_www.assetBundle.Unload (false);
				}
			}
			m_www.Dispose();
			m_www = null;
		}
		m_form = null;
		m_url = null;
		m_sw = null;
	}

	public bool isDone
	{
		get{
			if (m_bRecv) { return true; }
			if (IsDone ()) {
				m_bRecv = true;
				m_sw.Stop ();
				if ( DEBUG_SIZE_CHECK == true ){
					string _debug = "file://";
#if UNITY_ANDROID
					_debug = "jar:fil";
#endif				
					if ( m_url.Substring( 0, 7).CompareTo( _debug ) != 0 ) {
						int size = 0;
						if ( m_www.bytes != null ) {
							size = m_www.bytes.Length;
						} else {
							NADebug.Log( NADebug.LogUser.System, "failed. get www size. url:" + m_url );
						}
						NADebug.Log(NADebug.LogUser.System, "!! NAWww::IsDone() - RECV\nSize[" + size + "]\nTime["+ m_sw.ElapsedMilliseconds + "]\nURL[" + m_url + "]\n");
					}
				}
				return true;
			} else {
				return false;
			}
		}
	}

	private bool IsDone()
	{
		if (string.IsNullOrEmpty (m_www.error)) {
 			return m_www.isDone;
 		}

		if (m_count < CONNECT_CONTINUE_MAX) {
			if (m_wait >= CONNECT_CONTINUE_WAIT) {
				NADebug.Log (NADebug.LogUser.System, "NAWwww::IsDone() - Error - Count[" + m_count + "] URL[" + m_url + "] - " + m_www.error );
				m_count++;
				m_wait = 0;
				m_www.Dispose();
				m_www = null;
				if (m_version >= 0) {
					m_www = WWW.LoadFromCacheOrDownload ( m_url, m_version );
				} else if ( m_form == null ) {
					m_www = new WWW(m_url);
				} else {
					m_www = new WWW(m_url, m_form);
				}
				NADebug.Log (NADebug.LogUser.System, "NAWww::IsDone() - Continue Connect - url:" + m_url + ", ver:" + m_version + ", cnt:" + m_count + ", www ins:" + (m_www == null ? "NULL":"TRUE") + ", form ins:" + (m_form == null ? "NULL":"TRUE"));
				return m_www.isDone;
			}
			m_wait++;
			return false;
		}

		return m_www.isDone;
	}
	
	#region 元データ連携

	public ThreadPriority threadPriority {
		get{
			return m_www.threadPriority;
		}
		set{
			m_www.threadPriority = value;
		}
	}

	#endregion

	#region 処理追加

	public float progress {
		get{
			return m_www.progress;
		}
	}

	public string text {
		get{
			return m_www.text;
		}
	}
	
	public Texture2D texture {
		get{
			return m_www.texture;
		}
	}

	public AssetBundle assetBundle {
		get {
			return m_www.assetBundle;
		}
	}

	public byte[] bytes {
		get{
			return m_www.bytes;
		}
	}

	public string error {
		get{
			return m_www.error;
		}
	}

	public AudioClip GetAudioClip( bool threeD, bool stream ) {
		return m_www.GetAudioClip( threeD, stream );
	}

	#endregion
}
