/*
 * Requests the product list through "getProduct.nhn" and stores the response as three parallel
 * lists. For each element of "prodlist", ConvertData appends the product id, the price and the
 * "value" number at the same index, so index i of DataList, PriceList and GList describes one
 * product. The price and value lists are created on every response, but the id list only when
 * "prodlist" is an ArrayList. When the key is absent, DataList therefore returns null while the
 * other two lists are empty. Command(int) ignores its argument.
 */
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// 製品情報取得結果を保持するクラス（やり取り用） 
/// </summary>
public class ProductInterface : NADB
{
	/// <summary>製品コードリストキー</summary>
	private List<string> m_list;
	/// <summary>価格情報リスト</summary>
	private List<int> m_price;
	/// <summary>ジェム情報リスト</summary>
	private List<int> m_g;

	/// <summary>
	/// 情報のリスト
	/// </summary>
	/// <returns></returns>
	public List<string> DataList()
	{
		// Returns the live list; Release clears this same instance.
		return m_list;
	}

	/// <summary>
	/// 価格情報リスト
	/// </summary>
	/// <returns></returns>
	public List<int> PriceList()
	{
		return m_price;
	}

	/// <summary>
	/// ジェム数リスト
	/// </summary>
	/// <returns></returns>
	public List<int> GList()
	{
		return m_g;
	}

	/// <summary>
	/// 解放処理
	/// </summary>
	public override void Release()
	{
		if (m_list != null)
		{
			// Each list is cleared before it is nulled, so a caller still holding one sees it
			// emptied.
			m_list.Clear();
			m_list = null;
		}
		if (m_price != null)
		{
			m_price.Clear();
			m_price = null;
		}
		if (m_g != null)
		{
			m_g.Clear();
			m_g = null;
		}

		NADebug.Log("ProductInterface_Release");
	}

	/// <summary>
	/// <para>データ送信用</para>
	/// </summary>
	/// <param name="no">区切りナンバー（未使用）</param>
	public void Command(int no)
	{
		string prm = "";

		// UID
		prm += "uid=" + DataBase.Inst().Login().UID();

		// ログイン認証が成功時にPHPからもらったチケット情報
		prm += "&ticket=" + NAHsp.GetTicket();
		// アプリバージョン
		prm += "&appver=" + PrileLin.NAFileSave.Inst().Version().app;
		// データバージョン
		prm += "&dataver=" + PrileLin.NAFileSave.Inst().Version().file;
		// OS
		prm += "&os=" + DBGDefine.OS;

		//Ｓ
		prm += "&s=" + DBGDefine.CODING;
		
		// The query carries the same common parameters as the other requests, with no
		// request-specific ones.
		m_command = "getProduct.nhn?" + prm;
		
		m_appUrl = string.Empty;
		m_gameUrl = string.Empty;
		m_fileUrl = string.Empty;
	}

	/// <summary>
	/// 送信データの取得
	/// </summary>
	/// <returns></returns>
	public override string Command()
	{
		return m_command;
	}

	/// <summary>
	/// <para>データ取得用関数</para>
	/// </summary>
	public override void ConvertData(Hashtable table)
	{
		// 解放処理
		Release();
		
		base.ConvertData(table);

		ArrayList jsonarray = table["prodlist"] as ArrayList;

		// These two lists are created before the null check, so they exist even when "prodlist" is
		// absent.
		m_price = new List<int>();
		m_g = new List<int>();

		if (jsonarray != null)
		{
			m_list = new List<string>();

			foreach (Hashtable json in jsonarray)
			{
				string data = json["productid"].ToString();
				m_list.Add(data);
				
				// Convert.ToInt32 turns a missing "price" or "value" into 0, so the three lists
				// always grow together and their lengths stay equal.
				int price = System.Convert.ToInt32(json["price"]);
				m_price.Add(price);
				
				int g = System.Convert.ToInt32(json["value"]);
				m_g.Add(g);
			}
		}
	}
}
