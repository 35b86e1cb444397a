namespace PrileLin
{
	using UnityEngine;
	using System;
	using System.IO;
	using System.Diagnostics;
	using System.Collections.Generic;

	using ICSharpCode.SharpZipLib.Zip;

	/// <summary>
	/// Unpacks zips lying under persistentDataPath into persistentDataPath, keeping the folders
	/// stored in them. Add the zips, then call Proc every frame until EndFlg; each Proc unpacks
	/// entries for a short while so the frame goes on. A zip that cannot be read ends the run with
	/// ErrorFlg set.
	/// </summary>
	public class NAUnComp
	{
		// 1回のProcで解凍する時間(ms)
		private const long			FRAME_TIME		= 20;

		private List<string>		m_list;
		private ZipFile				m_zip;
		private int					m_select;		// 解凍中のzip
		private int					m_entry;		// 解凍中のzipの中身
		private bool				m_errorFlg;
		private string				m_dirPath;
		private Stopwatch			m_sw;

		public NAUnComp()
		{
			m_list = new List<string>();
			m_dirPath = Application.persistentDataPath + "/";
			m_sw = new Stopwatch();
		}

		public void Release()
		{
			Close();
			m_list.Clear();
		}

		//ファイルの登録
		public void Add( string file )
		{
			m_list.Add( file );
		}

		public void Proc()
		{
			if( EndFlg() ){
				return;
			}
			m_sw.Reset();
			m_sw.Start();
			try{
				while( m_select < m_list.Count && m_sw.ElapsedMilliseconds < FRAME_TIME ){
					if( m_zip == null ){
						m_zip = new ZipFile( m_dirPath + m_list[m_select] );
						m_entry = 0;
					}
					if( m_entry < m_zip.Count ){
						Extract( m_zip[m_entry] );
						m_entry++;
					}else{
						Close();
						m_select++;
					}
				}
			} catch ( Exception excep ) {
				NADebug.Log( "uncomp error:" + m_list[m_select] + " " + excep.Message );
				Close();
				m_errorFlg = true;
			}
		}

		public bool EndFlg()
		{
			return m_errorFlg || m_select >= m_list.Count;
		}

		public bool ErrorFlg()
		{
			return m_errorFlg;
		}

		// 全zipに対する進み具合(%)
		public int Progress()
		{
			if( m_list.Count == 0 ){
				return 100;
			}
			float now = 0.0f;
			if( m_zip != null && m_zip.Count > 0 ){
				now = (float)m_entry / m_zip.Count;
			}
			return (int)( ( now + m_select ) / m_list.Count * 100.0f );
		}

		private void Extract( ZipEntry entry )
		{
			string path = m_dirPath + entry.Name;
			if( entry.IsDirectory ){
				Directory.CreateDirectory( path );
				return;
			}
			Directory.CreateDirectory( Path.GetDirectoryName( path ) );
			using( Stream input = m_zip.GetInputStream( entry ) )
			using( FileStream output = File.Create( path ) ){
				input.CopyTo( output );
			}
		}

		private void Close()
		{
			if( m_zip != null ){
				m_zip.Close();
				m_zip = null;
			}
		}
	}
}
