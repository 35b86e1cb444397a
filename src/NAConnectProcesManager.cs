using PrileLin;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

/// <summary>
/// 接続状態における情報.
/// </summary>
public static class NAConnectProcesManager{
	/// <summary>
	/// 表示用フォント.
	/// </summary>
	private static NATextMesh m_font = new NATextMesh();
	/// <summary>
	/// 読み込んでいるリソース名.
	/// </summary>
	private static List<string> m_list = new List<string>();
	/// <summary>
	/// 最後に読み込んで消失したリソース名.
	/// </summary>
	private static string m_lastmessage = string.Empty;
	/// <summary>
	/// リソース合計数.
	/// </summary>
	private static int m_total = 0;
	/// <summary>
	/// 管理プロセスを表示するか否か.
	/// </summary>
	private static bool m_enable = false;
	/// <summary>
	/// 基本情報初期化数.
	/// </summary>
	private const int INITIALIZE_NUM = 2;
	/// <summary>
	/// 基本情報初期化数.
	/// </summary>
	private static int m_initializeNum = INITIALIZE_NUM;
	/// <summary>
	/// 基本情報初期化回数.
	/// </summary>
	private static int m_initializeCount = 0;
	/// <summary>
	/// 読み込み合計サイズ.
	/// </summary>
	private static int m_datesizeTotal = 0;
	/// <summary>
	/// どのくらい取ってくるかの数.
	/// </summary>
	public static void SetInitializeNum(int num){
		// The count set here lasts until ClearInitializeCount restores it to 2.
		m_initializeNum = num;
	}
	/// <summary>
	/// アセットバンドルサイズ.Bの数で足し込み.
	/// </summary>
	/// <param name="size">Size.</param>
	public static void AddDateSizeTotal(int size){
		m_datesizeTotal += size;
	}

	public static void ClearDataSizeTotal(){
		m_datesizeTotal = 0;
	}

	/// <summary>
	/// 合計サイズ.
	/// </summary>
	/// <returns>The data size total.</returns>
	public static int GetDataSizeTotal(){
		return m_datesizeTotal;
	}
	/// <summary>
	/// 基本接続個数追加.
	/// </summary>
	public static void AddInitializeCount(){
		m_initializeCount++;
		// Clamps the count, so the first line never reads beyond the total, such as 3/2.
		if (m_initializeCount > m_initializeNum) {
			m_initializeCount = m_initializeNum;
		}
	}
	/// <summary>
	/// 基本情報初期化回数を初期化.
	/// </summary>
	public static void ClearInitializeCount(){
		m_initializeCount = 0;
		m_initializeNum = INITIALIZE_NUM;		
	}
	/// <summary>
	/// 表示するかどうかを入力.
	/// </summary>
	/// <param name="enable">If set to <c>true</c> enable.</param>
	public static void SetEnable( bool enable )
	{
		m_enable = enable;
	}
	/// <summary>
	/// 表示して良いかどうか.
	/// </summary>
	/// <returns><c>true</c> if this instance is enable; otherwise, <c>false</c>.</returns>
	public static bool IsEnable()
	{
		return m_enable;
	}
	/// <summary>
	/// 初期化.
	/// </summary>
	public static void Initialize()
	{
		m_font = new NATextMesh();
		m_font.ColorNo(3);
		m_font.Pos( new Vector2(4, 4));
		m_font.PosZ(18f);
		m_font.Scale(new Vector2(2f, 2f));
		// The readout starts hidden and must be switched on with SetEnable(true).
		SetEnable( false );
	}
	/// <summary>
	/// 解放.
	/// </summary>
	public static void Release()
	{
		m_font.Release();
		// Initialize must run again before Proc or HideFont, which both use m_font.
		m_font = null;
	}
	/// <summary>
	/// 更新.
	/// </summary>
	public static void Proc()
	{
		if ( IsEnable() == false )
		{
			HideFont();
			return;
		}
		m_font.Visible(true);
		DrawString();
	}
	/// <summary>
	/// 表示についかをするリソース名を入力.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void Add( string message )
	{
		// Add and Remove are ignored while disabled. A name added before disabling stays counted
		// as pending until Clear.
		if ( IsEnable() == false )
		{
			return;
		}
		m_list.Add( message );
		m_total ++;
	}
	/// <summary>
	/// リストを全てクリア.
	/// </summary>
	public static void Clear()
	{
		m_list.Clear();
		m_total = 0;
	}
	/// <summary>
	/// メッセージを削除.
	/// </summary>
	/// <param name="message">Message.</param>
	public static void Remove( string message )
	{
		if ( IsEnable() == false )
		{
			return;
		}
		// Only the file name is shown. The full path is still what the list matches on.
		m_lastmessage = Path.GetFileName( message );
		m_list.Remove( message );
	}
	/// <summary>
	/// フォントを隠す.
	/// </summary>
	public static void HideFont()
	{
		if ( m_font.Visible() == true )
		{
			m_font.Visible(false);
			// Drawing an empty string clears the text as well as hiding it.
			m_font.Draw(string.Empty);
		}
	}
	
	/// <summary>
	/// 表示メッセージ制御.
	/// </summary>
	private static void DrawString()
	{
		// Finished count is the total minus names still pending. For example, 5 added and 2
		// pending gives "3/5".
		int _current = m_total - m_list.Count;
		
		string _str = m_initializeCount + "/" + m_initializeNum + "\n"
			+ _current + "/" + m_total + ":" + m_lastmessage + "\n"
					+ GetBar( m_initializeCount, m_initializeNum ) + "\n"
						+ GetBar( _current, m_total );
		
		m_font.Draw(_str);
	}
	
	/// <summary>
	/// バー表示用のキャラクター置き換え.
	/// </summary>
	/// <returns>The bar.</returns>
	/// <param name="num">Number.</param>
	/// <param name="max">Max.</param>
	private static string GetBar( int num, int max )
	{
		// With no total there is nothing to scale against, so no bar is drawn.
		if ( max == 0 )
		{
			return string.Empty;
		}
		
		int _num = 10;
		
		// The ratio is truncated to ten cells. For example, 3 of 4 gives 7.5, which truncates to
		// "[-------   ]".
		int _hitChara = (int)( ( ( (float)num / (float)max ) * _num ) );
		
		string _str = "[";
		
		for ( int i = 0; i < _num; ++i)
		{
			if ( i < _hitChara )
			{
				_str += "-";
			}
			else
			{
				_str += " ";
			}
		}
		
		_str += "]";
		
		return _str;
	}
}
