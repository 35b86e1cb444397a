using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Procurios.Public;
using PrileLin;

namespace MilaLia
{
	/// <summary>
	/// Loads one header: a still's (still/header/&lt;id&gt;.dat: {"file": script, "img0": image}), a CD
	/// track's (cd/header/&lt;id&gt;.dat: {"file": sound}) or a version list (ver.txt, the form of
	/// save/ver.txt: {"ver": ..., "master": [{"fn": zip}, ...]}). All are JSON text, read with the
	/// same decoder as save/ver.txt. LoadFile's flag picks where: true fetches the path under
	/// GameState.DL_URL, false reads it from persistentDataPath. Call Proc every frame until EndFlg;
	/// a file that cannot be read leaves the records empty.
	/// </summary>
	public class HeaderLoad
	{
		public enum Type
		{
			Still,
			CD,
			Version,
		}

		// スチルとCDのヘッダ (CDにimg0は無い)
		public class Header
		{
			public string	file;
			public string	img0;
		}

		private NAFile			m_file;
		private Type			m_type;
		private bool			m_flg;
		private Header			m_head;
		private VerList			m_ver;

		public HeaderLoad()
		{
			m_flg = true;
		}

		public void Release()
		{
			if( m_file != null ){
				m_file.Release();
				m_file = null;
			}
		}

		public void LoadFile( Type type, string path, bool net )
		{
			m_type	= type;
			m_flg	= false;
			m_head	= new Header();
			m_ver	= new VerList();
			m_ver.master = new List<string>();

			m_file = new NAFile();
			if( net ){
				m_file.LoadNet( path );
			}else{
				m_file.LocalNet( Application.persistentDataPath + "/" + path, path );
			}
		}

		public void Proc()
		{
			if( m_flg || !m_file.ConectState() ){
				return;
			}
			m_flg = true;

			// GetByteData answers null on a failed read, a time out or a server error page.
			if( m_file.GetByteData() == null ){
				NADebug.Log( "HeaderLoad error:" + m_file.Error() );
				return;
			}
			Hashtable table = JSON.JsonDecode( m_file.GetTextData() ) as Hashtable;
			if( table == null ){
				NADebug.Log( "HeaderLoad not json:" + m_file.FilePath );
				return;
			}

			if( m_type != Type.Version ){
				m_head.file = table["file"] as string;
				m_head.img0 = table["img0"] as string;
				return;
			}
			m_ver.ver = table["ver"] as string;
			ArrayList master = table["master"] as ArrayList;
			if( master != null ){
				foreach( Hashtable item in master ){
					m_ver.master.Add( item["fn"] as string );
				}
			}
		}

		public bool EndFlg()
		{
			return m_flg;
		}

		public Header Still()
		{
			return m_head;
		}

		public Header CD()
		{
			return m_head;
		}

		public VerList Version()
		{
			return m_ver;
		}
	}
}
