namespace PrileLin
{
	using UnityEngine;
	using System;
	using System.IO;

	using System.Collections.Generic;

	/// <summary>
	/// Fetches update files one after another and unpacks the zips, polled with Proc like NAFileMng.
	/// LoadZipStart takes a newline-separated list: with flg true each line is a path under
	/// GameState.DL_URL (the master zips named by ver.txt), with flg false the text is one full URL
	/// (the downloadpass the server hands out). Each zip is saved as persistentDataPath/&lt;path&gt;
	/// (&lt;file name&gt; for a full URL), unpacked there by NAUnComp, then deleted. FileLoad fetches one
	/// file under DL_URL and keeps it as it came. A failure ends the run with ErrorFlg and EndFlg;
	/// ErrorUnlock tries the failed file again. Progress runs to exactly 100 at the end, the download
	/// of a zip counting for its first half and the unpacking for the second.
	/// </summary>
	public class NAFileUpData
	{
		private CommonFunc					m_mainFunc;
		private List<string>				m_list;
		private bool						m_urlFlg;		// true:DL_URLからのパス false:URLそのもの
		private bool						m_zip;
		private int							m_select;
		private NAWww						m_www;
		private NAUnComp					m_comp;
		private float						m_progress;
		private bool						m_flg;
		private bool						m_errorFlg;
		private string						m_dirPath;

		public NAFileUpData()
		{
			m_list = new List<string>();
			m_dirPath = Application.persistentDataPath + "/";
		}

		public void Release()
		{
			DLCancel();
		}

		//zipのダウンロードと解凍の起動
		public void LoadZipStart( string list, bool flg )
		{
			m_list = new List<string>( list.Split( '\n' ) );
			m_urlFlg = flg;
			m_zip = true;
			Start();
		}

		//ファイル1つのダウンロードの起動
		public void FileLoad( string file )
		{
			m_list = new List<string>();
			m_list.Add( file );
			m_urlFlg = true;
			m_zip = false;
			Start();
		}

		public void Proc()
		{
			if( m_mainFunc != null ){
				m_mainFunc();
			}
		}

		public bool EndFlg()
		{
			return m_flg;
		}

		public bool ErrorFlg()
		{
			return m_errorFlg;
		}

		//解凍中
		public bool ZipFlg()
		{
			return m_comp != null;
		}

		public int Progress()
		{
			float now = m_progress;
			if( m_zip ){
				now = ZipFlg() ? 0.5f + m_comp.Progress() / 200.0f : m_progress * 0.5f;
			}
			return (int)( ( now + m_select ) / m_list.Count * 100.0f );
		}

		//ダウンロードのキャンセル
		public void DLCancel()
		{
			Stop();
			m_mainFunc = null;
		}

		//エラー解除して失敗したファイルからやり直す
		public void ErrorUnlock()
		{
			Stop();
			m_errorFlg = false;
			m_flg = false;
			m_mainFunc = DownLoad;
		}

		private void Start()
		{
			m_select = 0;
			m_progress = 0.0f;
			m_flg = false;
			m_errorFlg = false;
			m_mainFunc = DownLoad;
		}

		private void Stop()
		{
			if( m_www != null ){
				m_www.Dispose();
				m_www = null;
			}
			if( m_comp != null ){
				m_comp.Release();
				m_comp = null;
			}
			m_progress = 0.0f;
		}

		private void DownLoad()
		{
			string url = m_list[m_select];
			if( m_urlFlg ){
				url = GameState.DL_URL + url;
			}
			m_progress = 0.0f;
			m_www = new NAWww( url, false );
			m_mainFunc = DownLoadWait;
		}

		private void DownLoadWait()
		{
			m_progress = m_www.progress;
			if( !m_www.isDone ){
				return;
			}
			if( !string.IsNullOrEmpty( m_www.error ) ){
				Error( m_www.error );
				return;
			}
			string pathFile = m_dirPath + LocalName();
			try{
				Directory.CreateDirectory( Path.GetDirectoryName( pathFile ) );
				File.WriteAllBytes( pathFile, m_www.bytes );
			} catch ( Exception excep ) {
				Error( excep.Message );
				return;
			}
			m_www.Dispose();
			m_www = null;

			if( m_zip ){
				m_comp = new NAUnComp();
				m_comp.Add( LocalName() );
				m_mainFunc = UnZipWait;
			}else{
				Next();
			}
		}

		private void UnZipWait()
		{
			m_comp.Proc();
			if( !m_comp.EndFlg() ){
				return;
			}
			bool error = m_comp.ErrorFlg();
			m_comp.Release();
			m_comp = null;
			if( error ){
				Error( "uncomp error:" + LocalName() );
				return;
			}
			File.Delete( m_dirPath + LocalName() );
			Next();
		}

		private void Next()
		{
			m_progress = 0.0f;
			++m_select;
			if( m_select < m_list.Count ){
				m_mainFunc = DownLoad;
			}else{
				m_flg = true;
				m_mainFunc = null;
			}
		}

		private void Error( string message )
		{
			NADebug.Log( "NAFileUpData error:" + m_list[m_select] + " " + message );
			m_errorFlg = true;
			m_flg = true;
			m_mainFunc = null;
		}

		// 保存先 (persistentDataPathから)
		private string LocalName()
		{
			if( m_urlFlg ){
				return m_list[m_select];
			}
			return Path.GetFileName( m_list[m_select] );
		}
	}
}
