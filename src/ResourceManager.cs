using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Shared cache of the materials and sound clips loaded from files, keyed by file name, and of the
/// text materials, keyed by colour. Each entry counts its users: a load that finds it calls
/// incrementCountObject, and NAFile.Release gives it back with DelMaterial. An entry goes when its
/// count reaches zero unless setFix pinned it; Release (at each scene change) drops every entry that
/// is not pinned, AllRelease drops them all, and DelMaterial with force drops one whatever its count.
/// A dropped object is only forgotten here: SceneMng runs Resources.UnloadUnusedAssets right after
/// Release, which frees what nothing shows any more.
/// </summary>
public static class ResourceManager
{
	private class Entry
	{
		public Object	obj;
		public int		count;
		public bool		fix;
	}

	private static Dictionary<string, Entry>	m_list;		// ファイル名毎
	private static Dictionary<Color, Entry>		m_text;		// 文字色毎

	public static void Initialize()
	{
		if( m_list == null ){
			m_list = new Dictionary<string, Entry>();
		}
		if( m_text == null ){
			m_text = new Dictionary<Color, Entry>();
		}
	}

	// 固定以外を解放
	public static void Release()
	{
		List<string> keys = new List<string>( m_list.Keys );
		foreach( string key in keys ){
			if( m_list[key].fix == false ){
				m_list.Remove( key );
			}
		}
		m_text.Clear();
	}

	// 固定も含めて全て解放
	public static void AllRelease()
	{
		m_list.Clear();
		m_text.Clear();
	}

	// マテリアルかサウンド
	public static void AddResource( string file, Object obj )
	{
		Entry entry = new Entry();
		entry.obj = obj;
		entry.count = 1;
		m_list[file] = entry;
	}

	public static Material SearchMaterial( string file )
	{
		return Search( file ) as Material;
	}

	public static AudioClip SearchAudioClip( string file )
	{
		return Search( file ) as AudioClip;
	}

	public static void incrementCountObject( string file )
	{
		if( m_list.ContainsKey( file ) ){
			m_list[file].count++;
		}
	}

	/// <summary>
	/// Gives one use back; the entry goes at zero unless it is fixed. force drops it at once, fixed
	/// or not.
	/// </summary>
	public static void DelMaterial( string file, bool force )
	{
		if( !m_list.ContainsKey( file ) ){
			return;
		}
		Entry entry = m_list[file];
		entry.count--;
		if( force || ( entry.count <= 0 && entry.fix == false ) ){
			m_list.Remove( file );
		}
	}

	// 固定設定 (Releaseで消えなくなる)
	public static void setFix( string file, bool flg )
	{
		if( m_list.ContainsKey( file ) ){
			m_list[file].fix = flg;
		}
	}

	/// <summary>
	/// The font's material in this colour, one shared by every text of that colour.
	/// </summary>
	public static Material GetTextMaterial( Color color )
	{
		if( m_text.ContainsKey( color ) ){
			m_text[color].count++;
			return m_text[color].obj as Material;
		}
		Material mat = PrileLin.NAUtil.FontMaterial();
		mat.color = color;
		Entry entry = new Entry();
		entry.obj = mat;
		entry.count = 1;
		m_text.Add( color, entry );
		return mat;
	}

	public static void DeleteTextmaterial( Color color )
	{
		if( !m_text.ContainsKey( color ) ){
			return;
		}
		m_text[color].count--;
		if( m_text[color].count <= 0 ){
			m_text.Remove( color );
		}
	}

	private static Object Search( string file )
	{
		if( m_list.ContainsKey( file ) ){
			return m_list[file].obj;
		}
		return null;
	}
}
