/*
 * Builds the query string for the "getMast.nhn" request and, when the response arrives, turns its
 * Hashtable into typed master records that the public getters hand out. Command(int) must be
 * called before Command() so that m_command holds the request. ConvertData first calls Release, so
 * every field is null again, and then runs one private parser per response key in a fixed order.
 * Each parser fills its field only when its key is present and has the expected Hashtable or
 * ArrayList type, so a getter returns null for any section missing from the last response.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using PrileLin;

/// <summary>
/// マスターデータ取得結果を保持するクラス
/// </summary>
public class MasterInterface : NADB
{
	/// <summary>緊急情報マスタ</summary>
	private UrgentInfoMst m_urgentInfo;
	/// <summary>お知らせマスタ</summary>
	private List<InfomationMst> m_info;
	/// <summary>バナーマスタ</summary>
	private List<BannerMst> m_banner;
	/// <summary>ストーリーマスタ</summary>
	private List<StoryMst> m_story;
	/// <summary>ガチャマスタ</summary>
	private Dictionary<string, GachaMst> m_gacha;
	/// <summary>ログインボーナスマスタ</summary>
	private Dictionary<int, LoginBonusMst> m_loginBonus;
	/// <summary>キャンペーンマスタ</summary>
	private CampaignMst m_campain;
	/// <summary>キャラクターマスタ</summary>
	private List<CharacterMst> m_chara;
	/// <summary>静止画マスタ</summary>
	private Dictionary<int, StillMst> m_still;
	/// <summary>静止画見てるマスタ</summary>
	private List<MiteruMst> m_miteru;
	/// <summary>フィルムマスタ</summary>
	private Dictionary<int, FilmMst> m_film;
	/// <summary>ボイスマスタ</summary>
	private Dictionary<int, VoiceMst> m_voice;
	/// <summary>サウンドCDマスタ</summary>
	private Dictionary<int, CDMst> m_cd;
	/// <summary>ムービーマスタ</summary>
	private List<MovieMst> m_movie;
	/// <summary>Ｂａｔｔｌｅ－Ｔｉｐｓマスタ</summary>
	private List<TipsMst> m_tips;
	/// <summary>招待コード設定マスタ</summary>
	private InvcodeMstr m_invcode;
	/// <summary>製品販売制御マスタ</summary>
	private ProdsellctrlMst m_prodsell;

	/// <summary>
	/// Gets the urgent info.
	/// </summary>
	/// <value>The urgent info.</value>
	public UrgentInfoMst UrgentInfo()
	{
		// Returns the stored object itself; it is null until a response carries an "urgentinfo"
		// table, and null again after Release.
		return m_urgentInfo;
	}

	/// <summary>
	/// Gets the info.
	/// </summary>
	/// <value>The info.</value>
	public List<InfomationMst> Info()
	{
		// Returns the live list, not a copy; Release calls Clear on this same instance, so a
		// caller that kept the reference will see it become empty.
		return m_info;
	}

	/// <summary>
	/// Gets the banner.
	/// </summary>
	/// <value>The banner.</value>
	public List<BannerMst> Banner()
	{
		return m_banner;
	}

	/// <summary>
	/// Gets the story.
	/// </summary>
	/// <value>The story.</value>
	public List<StoryMst> Story()
	{
		return m_story;
	}

	/// <summary>
	/// Gets the gacha.
	/// </summary>
	/// <value>The gacha.</value>
	public Dictionary<string, GachaMst> Gacha()
	{
		// Keyed by each entry's gachaid, so lookups by id need no search.
		return m_gacha;
	}

	/// <summary>
	/// Gets the login bonus.
	/// </summary>
	/// <value>The login bonus.</value>
	public Dictionary<int, LoginBonusMst> LoginBonus()
	{
		// Keyed by each entry's round value.
		return m_loginBonus;
	}

	/// <summary>
	/// Gets the campain.
	/// </summary>
	/// <value>The campain.</value>
	public CampaignMst Campain()
	{
		return m_campain;
	}

	/// <summary>
	/// Gets the chara.
	/// </summary>
	/// <value>The chara.</value>
	public List<CharacterMst> Chara()
	{
		return m_chara;
	}

	/// <summary>
	/// Gets the still.
	/// </summary>
	/// <value>The still.</value>
	public Dictionary<int, StillMst> Still()
	{
		// Keyed by characterid, so there is one StillMst per character, and each holds that
		// character's list of stills.
		return m_still;
	}

	/// <summary>
	/// Gets the miteru.
	/// </summary>
	/// <value>The miteru.</value>
	public List<MiteruMst> Miteru()
	{
		// Unlike Still, this is a flat list; the character of each entry is stored in its
		// characterid field.
		return m_miteru;
	}

	/// <summary>
	/// Gets the film.
	/// </summary>
	/// <value>The film.</value>
	public Dictionary<int, FilmMst> Film()
	{
		return m_film;
	}

	/// <summary>
	/// Gets the voice.
	/// </summary>
	/// <value>The voice.</value>
	public Dictionary<int, VoiceMst> Voice()
	{
		return m_voice;
	}

	/// <summary>
	/// Gets the CD.
	/// </summary>
	/// <value>The CD.</value>
	public Dictionary<int, CDMst> CD()
	{
		return m_cd;
	}

	/// <summary>
	/// Gets the movie.
	/// </summary>
	/// <value>The movie.</value>
	public List<MovieMst> Movie()
	{
		return m_movie;
	}

	/// <summary>
	/// Gets the tips.
	/// </summary>
	/// <value>The tips.</value>
	public List<TipsMst> Tips()
	{
		return m_tips;
	}

	/// <summary>
	/// Gets the invcode.
	/// </summary>
	/// <value>The invcode.</value>
	public InvcodeMstr Invcode()
	{
		return m_invcode;
	}

	/// <summary>
	/// Gets the prodsel.
	/// </summary>
	/// <value>The prodsel.</value>
	public ProdsellctrlMst Prodsell()
	{
		return m_prodsell;
	}

	/// <summary>
	/// <para>緊急情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void UrgentInfo(Hashtable table)
	{
		// 緊急情報マスタ取得
		Hashtable urgenttable = table["urgentinfo"] as Hashtable;

		// The "as" cast yields null both when the key is absent and when its value is not a
		// Hashtable; in either case m_urgentInfo stays null.
		if (urgenttable != null)
		{
			// "seq" goes through Convert.ToInt32, so a missing value becomes 0, but the other
			// fields call ToString on the lookup, and a missing key there throws
			// NullReferenceException.
			m_urgentInfo = new UrgentInfoMst();

			// unique_id
			m_urgentInfo.id = Convert.ToInt32(urgenttable["seq"]);
			// イベント開始日
			m_urgentInfo.data = urgenttable["date"].ToString();
			// タイトル
			m_urgentInfo.title = urgenttable["title"].ToString();
			// 本文
			m_urgentInfo.caption = urgenttable["caption"].ToString();
			// 遷移先情報
			m_urgentInfo.url = urgenttable["url"].ToString();
		}
	}

	/// <summary>
	/// <para>お知らせ情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Infomation(Hashtable table)
	{
		// お知らせマスタ取得
		ArrayList infomationtable = table["normalinfo"] as ArrayList;

		// An absent "normalinfo" leaves m_info null, while an empty array gives an empty list, so
		// callers can tell the two apart.
		if (infomationtable != null)
		{
			m_info = new List<InfomationMst>();

			// foreach casts every element to Hashtable; an element of any other type throws
			// InvalidCastException and stops the parse.
			foreach (Hashtable infojson in infomationtable)
			{
				InfomationMst info = new InfomationMst();

				// unique_id
				info.id = Convert.ToInt32(infojson["seq"]);
				// イベント開始日
				info.data = infojson["date"].ToString();
				// タイトル
				info.title = infojson["title"].ToString();
				// 本文
				info.caption = infojson["caption"].ToString();
				// 遷移先情報
				info.url = infojson["url"].ToString();

				m_info.Add(info);
			}
		}
	}

	/// <summary>
	/// <para>バナー情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Banner(Hashtable table)
	{
		// バナーマスタ取得
		ArrayList bannertable = table["bannerinfo"] as ArrayList;

		if (bannertable != null)
		{
			m_banner = new List<BannerMst>();

			foreach (Hashtable bannerjson in bannertable)
			{
				// The keys map across names: "dispno" fills no, "seq" fills position and
				// "trandispno" fills transitionno.
				BannerMst info = new BannerMst();

				// 表示順
				info.no = Convert.ToInt32(bannerjson["dispno"]);
				// 表示位置
				info.position = Convert.ToInt32(bannerjson["seq"]);

				// An empty "id" string leaves info.id at whatever BannerMst gives it by default. A
				// missing key still throws, because ToString runs on the null lookup first.
				if (!string.IsNullOrEmpty(bannerjson["id"].ToString()))
				{
					info.id = bannerjson["id"].ToString();
				}

				// 画像ファイル名
				info.imagepass = bannerjson["image"].ToString();
				// 遷移No
				info.transitionno = Convert.ToInt32(bannerjson["trandispno"]);
				// 追加パラメータ
				info.extraprm = bannerjson["extraprm"].ToString();

				m_banner.Add(info);
			}
		}
	}

	/// <summary>
	/// <para>ストーリー情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Story(Hashtable table)
	{
		// ストーリーマスタ取得
		ArrayList storytable = table["storymst"] as ArrayList;

		if (storytable != null)
		{
			m_story = new List<StoryMst>();

			foreach (Hashtable storyjson in storytable)
			{
				StoryMst story = new StoryMst();

				// ストーリータイプ
				story.storytype = Convert.ToInt32(storyjson["storytype"]);

				// ストーリーリスト取得
				ArrayList storylisttable = storyjson["storylist"] as ArrayList;

				// When "storylist" is missing, storyList is left unassigned; Release checks for
				// that before clearing.
				if (storylisttable != null)
				{
					story.storyList = new Dictionary<string, StoryList>();

					// ストーリーリストのリスト取得
					foreach (Hashtable storylistjson in storylisttable)
					{
						// The story id is read once and used both as the record's id and as its
						// dictionary key, so the two always match.
						string id = storylistjson["storyid"].ToString();
						StoryList storylist = new StoryList();

						// ストーリーＩＤ
						storylist.id = id;
						// シナリオファイル名
						storylist.scriptfile = storylistjson["scriptfile"].ToString();
						// ストーリー名(ラベル)
						storylist.label = Convert.ToInt32(storylistjson["label"]);
						// 章数
						storylist.chaptercnt = Convert.ToInt32(storylistjson["chaptercnt"]);
						// ストーリー数
						storylist.partcnt = Convert.ToInt32(storylistjson["partcnt"]);
						// 表示順
						storylist.seq = Convert.ToInt32(storylistjson["seq"]);
						// タイトル
						storylist.title = storylistjson["title"].ToString();
						// テキスト
						storylist.text = storylistjson["text"].ToString();
						// キャプション
						storylist.caption = storylistjson["caption"].ToString();
						// アイコン画像
						storylist.icon = storylistjson["icon"].ToString();
						// キャラ画像
						storylist.image = storylistjson["charaimg"].ToString();
						// ＮＥＷ表示フラグ
						storylist.newflg = Convert.ToInt32(storylistjson["newflg"]);
						// 必要アプリVer
						storylist.ver = storylistjson["ver"].ToString();

						// Dictionary.Add throws ArgumentException if the same storyid appears
						// twice within one story type; separate story types have separate
						// dictionaries, so ids may repeat across them.
						story.storyList.Add(id, storylist);
					}
				}

				m_story.Add(story);
			}
		}
	}

	/// <summary>
	/// <para>ガチャ情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Gacha(Hashtable table)
	{
		// ガチャマスタ取得
		ArrayList gachatable = table["gachamst"] as ArrayList;

		if (gachatable != null)
		{
			m_gacha = new Dictionary<string, GachaMst>();

			foreach (Hashtable gachajson in gachatable)
			{
				// "seq" and "newflg" are converted through ToString, so a missing key throws
				// NullReferenceException, while "allcnt" and "point" turn null into 0. "startdt"
				// and "enddt" are read as 64-bit values.
				GachaMst gacha = new GachaMst();

				// ガチャID
				gacha.gachaid = gachajson["gachaid"].ToString();
				// 表示順
				gacha.seq = Convert.ToInt32(gachajson["seq"].ToString());
				// ガチャ名
				gacha.name = gachajson["name"].ToString();
				// 説明文
				gacha.caption = gachajson["caption"].ToString();
				// ガチャイベント総抽選回数
				gacha.allcnt = Convert.ToInt32(gachajson["allcnt"]);
				// ガチャ消費ポイント
				gacha.point = Convert.ToInt32(gachajson["point"]);
				// ガチャアイコン画像ファイル名
				gacha.icon = gachajson["icon"].ToString();
				// ガチャカード詳細画像ファイル名
				gacha.imagepass = gachajson["cardimage"].ToString();
				// ガチャイベント開始日時
				gacha.startdt = Convert.ToInt64(gachajson["startdt"]);
				// ガチャイベント終了日時
				gacha.enddt = Convert.ToInt64(gachajson["enddt"]);
				// ガチャNEW表示フラグ
				gacha.newflg = Convert.ToInt32(gachajson["newflg"].ToString());

				// ガチャアイテムテーブル
				ArrayList itemtable = gachajson["itemlist"] as ArrayList;
				// Without an "itemlist" array, gacha.itemlist stays unassigned rather than empty.
				if (itemtable != null)
				{
					gacha.itemlist = new List<GachaItemList>();

					//アイテムの取得
					foreach (Hashtable itemjson in itemtable)
					{
						GachaItemList item = new GachaItemList();

						// アイテム種別
						item.itemType = Convert.ToInt32(itemjson["itemtype"]);
						// アイテムID
						item.itemID = itemjson["itemid"].ToString();
						// アイテム画像ファイル名
						item.itemImage = itemjson["itemimg"].ToString();
						// 説明文
						item.caption = itemjson["caption"].ToString();

						gacha.itemlist.Add(item);
					}
				}

				// A repeated gachaid throws ArgumentException from Add, and that ends the whole
				// ConvertData run.
				m_gacha.Add(gacha.gachaid, gacha);
			}
		}
	}

	/// <summary>
	/// <para>ログインボーナス情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void LoginBonus(Hashtable table)
	{
		// ログインボーナスマスタ取得
		ArrayList loginbonustable = table["loginbonusmst"] as ArrayList;

		if (loginbonustable != null)
		{
			m_loginBonus = new Dictionary<int, LoginBonusMst>();

			foreach (Hashtable loginbonusjson in loginbonustable)
			{
				LoginBonusMst loginbonus = new LoginBonusMst();
				
				// ローテーションNo
				loginbonus.round = Convert.ToInt32(loginbonusjson["round"]);
				// 説明文
				loginbonus.desc = loginbonusjson["desc"].ToString();
				// 表示画像
				loginbonus.image = loginbonusjson["image"].ToString();
				// キャンペーンId
				loginbonus.campaign = loginbonusjson["campaign"].ToString();

				// The bonus list is created before the optional "loginbonuslist" is checked, so
				// every LoginBonusMst built here has a non-null list, empty when the key is
				// absent. Release relies on this when it clears the list without a null check.
				loginbonus.bounus = new List<LoginBonusList>();
				// ログインボーナスリスト
				ArrayList bonustable = loginbonusjson["loginbonuslist"] as ArrayList;

				if (bonustable != null)
				{
					foreach (Hashtable bonusjsona in bonustable)
					{
						LoginBonusList bonus = new LoginBonusList();

						// スタンプ個数
						bonus.stampcnt = Convert.ToInt32(bonusjsona["stampcnt"]);
						// 獲得アイコン
						bonus.icon = bonusjsona["icon"].ToString();

						loginbonus.bounus.Add(bonus);
					}
				}

				// Records are keyed by "round"; two records with the same round make Add throw.
				m_loginBonus.Add(loginbonus.round, loginbonus);
			}
		}
	}

	/// <summary>
	/// <para>キャンペーン情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Campain(Hashtable table)
	{
		// キャンペーンマスタ取得
		Hashtable campaintable = table["campaigninfo"] as Hashtable;

		if (campaintable != null)
		{
			// Only "caption" is read from the campaign table.
			m_campain = new CampaignMst();
			
			// 説明文
			m_campain.caption = campaintable["caption"].ToString();
		}
	}

	/// <summary>
	/// <para>キャラクター情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Character(Hashtable table)
	{
		// キャラクターマスタ取得
		ArrayList charatable = table["charactermst"] as ArrayList;

		if (charatable != null)
		{
			m_chara = new List<CharacterMst>();

			foreach (Hashtable charajson in charatable)
			{
				// "characterid" goes through Convert.ToInt32 directly, so a missing id becomes 0
				// instead of throwing.
				CharacterMst cmst = new CharacterMst();
				
				// キャラクターID
				cmst.id = Convert.ToInt32(charajson["characterid"]);
				// キャラクター名
				cmst.name = charajson["name"].ToString();
				// キャラクター画像 名前ファイル名
				cmst.collectionimg = charajson["collectionimg"].ToString();

				m_chara.Add(cmst);
			}
		}
	}

	/// <summary>
	/// <para>静止画情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Still(Hashtable table)
	{
		// 静止画マスタ取得
		ArrayList stilltable = table["stillmst"] as ArrayList;
		
		if (stilltable != null)
		{
			// Still, Film, Voice and CD share one shape: a dictionary keyed by characterid whose
			// entries each hold a list of items.
			m_still = new Dictionary<int, StillMst>();

			foreach (Hashtable stilljson in stilltable)
			{
				StillMst still = new StillMst();
				
				// キャラクターID
				still.characterid = Convert.ToInt32(stilljson["characterid"].ToString());

				// 静止画リスト取得
				ArrayList stilllisttable = stilljson["stilllist"] as ArrayList;

				// When "stilllist" is absent, still.list stays unassigned; Release checks it for
				// null.
				if (stilllisttable != null)
				{
					still.list = new List<StillList>();

					// 静止画リストのリスト取得
					foreach (Hashtable stlljson in stilllisttable)
					{
						StillList stl = new StillList();

						// 静止画ＩＤ
						stl.id = stlljson["stillid"].ToString();
						// 静止画名
						stl.name = stlljson["stillname"].ToString();
						// 開放条件
						stl.condition = stlljson["condition"].ToString();
						// 解説文
						stl.caption = stlljson["caption"].ToString();
						// 静止画ＩＭＧファイル名
						stl.image = stlljson["image"].ToString();
						// 必要アプリVer
						stl.ver = stlljson["ver"].ToString();

						still.list.Add(stl);
					}
				}
				// A second record for the same characterid makes Add throw ArgumentException.
				m_still.Add(still.characterid, still);
			}
		}
	}

	/// <summary>
	/// <para>静止画見てるデータの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Miteru(Hashtable table)
	{
		// 静止画見てるマスタ取得
		ArrayList miterutable = table["miterumst"] as ArrayList;

		if (miterutable != null)
		{
			// Each record carries its own characterid, so several records may belong to one
			// character.
			m_miteru = new List<MiteruMst>();

			foreach (Hashtable mitterujson in miterutable)
			{
				MiteruMst miteru = new MiteruMst();

				// 静止画ＩＤ
				miteru.id = mitterujson["miteruid"].ToString();
				// 静止画名
				miteru.name = mitterujson["miteruname"].ToString();
				// キャラクターID
				miteru.characterid = Convert.ToInt32(mitterujson["characterid"].ToString());
				// 開放条件
				miteru.condition = mitterujson["condition"].ToString();
				// 解説文
				miteru.caption = mitterujson["caption"].ToString();
				// 画像データ
				miteru.image = mitterujson["image"].ToString();

				m_miteru.Add(miteru);
			}
		}
	}

	/// <summary>
	/// <para>フィルム情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Film(Hashtable table)
	{
		// フィルムマスタ取得
		ArrayList filmtable = table["filmmst"] as ArrayList;

		if (filmtable != null)
		{
			// Same shape as Still: one FilmMst per characterid, each holding a list of FilmList
			// items.
			m_film = new Dictionary<int, FilmMst>();

			foreach (Hashtable filmjson in filmtable)
			{
				FilmMst film = new FilmMst();

				// キャラクターID
				film.characterid = Convert.ToInt32(filmjson["characterid"].ToString());

				// フィルムリスト取得
				ArrayList filmlisttable = filmjson["filmlist"] as ArrayList;

				if (filmlisttable != null)
				{
					film.list = new List<FilmList>();

					// フィルムリストのリスト取得
					foreach (Hashtable fmljson in filmlisttable)
					{
						FilmList fml = new FilmList();

						// フィルムＩＤ
						fml.id = fmljson["filmid"].ToString();
						// フィルム名
						fml.name = fmljson["filmname"].ToString();
						// 開放条件
						fml.condition = fmljson["condition"].ToString();
						// 解説文
						fml.caption = fmljson["caption"].ToString();
						// フィルムＩＭＧファイル名
						fml.image = fmljson["image"].ToString();						// 必要アプリVer
						fml.ver = fmljson["ver"].ToString();
						film.list.Add(fml);
					}
				}
				// A duplicate characterid throws here, as it does in Still.
				m_film.Add(film.characterid, film);
			}
		}
	}

	/// <summary>
	/// <para>ボイス情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Voice(Hashtable table)
	{
		// ボイスマスタ取得
		ArrayList voicetable = table["voicemst"] as ArrayList;
		
		if (voicetable != null)
		{
			// One VoiceMst per characterid; voice.list stays unassigned when "voicelist" is
			// absent.
			m_voice = new Dictionary<int, VoiceMst>();

			foreach (Hashtable voicejson in voicetable)
			{
				VoiceMst voice = new VoiceMst();

				// キャラクターID
				voice.characterid = Convert.ToInt32(voicejson["characterid"].ToString());

				// ボイスリスト取得
				ArrayList voicelisttable = voicejson["voicelist"] as ArrayList;
				if (voicelisttable != null)
				{
					voice.list = new List<VoiceList>();

					// ボイスリストのリスト取得
					foreach (Hashtable vrljson in voicelisttable)
					{
						VoiceList vrl = new VoiceList();

						// ボイスＩＤ
						vrl.id = vrljson["voiceid"].ToString();
						// ボイス名
						vrl.name = vrljson["voicename"].ToString();
						// 開放条件
						vrl.condition = vrljson["condition"].ToString();
						// 解説文
						vrl.caption = vrljson["caption"].ToString();
						// ボイスＩＭＧファイル名
						vrl.image = vrljson["image"].ToString();
						// 必要アプリVer
						vrl.ver = vrljson["ver"].ToString();

						voice.list.Add(vrl);
					}
				}
				m_voice.Add(voice.characterid, voice);
			}
		}
	}

	/// <summary>
	/// <para>サウンドCD情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void CD(Hashtable table)
	{
		// サウンドCDマスタ取得
		ArrayList cdtable = table["cdmst"] as ArrayList;

		if (cdtable != null)
		{
			// One CDMst per characterid; cd.list stays unassigned when "cdlist" is absent.
			m_cd = new Dictionary<int, CDMst>();

			foreach (Hashtable cdjson in cdtable)
			{
				CDMst cd = new CDMst();

				// キャラクターID
				cd.characterid = Convert.ToInt32(cdjson["characterid"].ToString());

				// サウンドCDリスト取得
				ArrayList cdlisttable = cdjson["cdlist"] as ArrayList;
				if (cdlisttable != null)
				{
					cd.list = new List<CDList>();

					// サウンドCDリストのリスト取得
					foreach (Hashtable cdljson in cdlisttable)
					{
						CDList cdl = new CDList();

						// サウンドＣＤＩＤ
						cdl.id = cdljson["cdid"].ToString();
						// サウンドＣＤ名
						cdl.name = cdljson["cdname"].ToString();
						// 開放条件
						cdl.condition = cdljson["condition"].ToString();
						// 解説文
						cdl.caption = cdljson["caption"].ToString();
						// サウンドＣＤＩＭＧファイル名
						cdl.image = cdljson["image"].ToString();
						// 必要アプリVer
						cdl.ver = cdljson["ver"].ToString();

						cd.list.Add(cdl);
					}
				}
				m_cd.Add(cd.characterid, cd);
			}
		}
	}

	/// <summary>
	/// <para>ムービー情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Movie(Hashtable table)
	{
		// ムービーマスタ取得
		ArrayList movietable = table["moviemst"] as ArrayList;

		if (movietable != null)
		{
			// A flat list like Miteru; the character of each movie is stored in its characterid
			// field.
			m_movie = new List<MovieMst>();

			foreach (Hashtable moviejson in movietable)
			{
				MovieMst movie = new MovieMst();

				// ムービーＩＤ
				movie.id = moviejson["movieid"].ToString();
				// ムービー名
				movie.name = moviejson["moviename"].ToString();
				// キャラクターID
				movie.characterid = Convert.ToInt32(moviejson["characterid"].ToString());
				// 開放条件
				movie.condition = moviejson["condition"].ToString();
				// 解説文
				movie.caption = moviejson["caption"].ToString();
				// ムービー動画情報
				movie.image = moviejson["image"].ToString();

				m_movie.Add(movie);
			}
		}
	}

	/// <summary>
	/// <para>Ｂａｔｔｌｅ－Ｔｉｐｓ情報データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Tips(Hashtable table)
	{
		// Ｂａｔｔｌｅ－Ｔｉｐｓマスタ取得
		ArrayList tipstable = table["tipsmst"] as ArrayList;

		if (tipstable != null)
		{
			m_tips = new List<TipsMst>();

			foreach (Hashtable tipsjson in tipstable)
			{
				TipsMst tips = new TipsMst();

				// TIPSID
				tips.tipsid = Convert.ToInt32(tipsjson["seq"].ToString());
				// 解説文
				tips.caption = tipsjson["caption"].ToString();

				m_tips.Add(tips);
			}
		}
	}

	/// <summary>
	/// <para>招待コード設定データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Invcode(Hashtable table)
	{
		// 招待コード設定マスタ取得
		Hashtable invcodectrlmst = table["invcodectrlmst"] as Hashtable;
		if (invcodectrlmst != null)
		{
			// "dispflg" is converted through ToString, so a table without it throws instead of
			// giving 0.
			m_invcode = new InvcodeMstr();

			// 招待コード設定表示フラグ
			m_invcode.dispflg = Convert.ToInt32(invcodectrlmst["dispflg"].ToString());
			// メッセージ
			m_invcode.msg = invcodectrlmst["msg"].ToString();
		}
	}

	/// <summary>
	/// <para>製品販売制御データの取得</para>
	/// </summary>
	/// <param name="table">通信で取得したハッシュデータ</param>
	private void Prodsell(Hashtable table)
	{
		// 製品販売制御マスタ取得
		Hashtable prodsellctrlmstr = table["prodsellctrlmst"] as Hashtable;
		if (prodsellctrlmstr != null)
		{
			// Read the same way as the invite code section: a flag plus a message, with a missing
			// "flg" throwing.
			m_prodsell = new ProdsellctrlMst();

			// 製品販売フラグ
			m_prodsell.flg = Convert.ToInt32(prodsellctrlmstr["flg"].ToString());
			// メッセージ
			m_prodsell.msg = prodsellctrlmstr["msg"].ToString();
		}
	}

	/// <summary>
	/// 解放処理
	/// </summary>
	public override void Release()
	{
		// 緊急情報マスタ
		if (m_urgentInfo != null)
		{
			m_urgentInfo = null;
		}

		// お知らせマスタ
		if (m_info != null)
		{
			// Clear runs before the field is nulled, so any list a caller got earlier from Info()
			// becomes empty as well.
			m_info.Clear();
			m_info = null;
		}

		// バナーマスタ
		if (m_banner != null)
		{
			m_banner.Clear();
			m_banner = null;
		}

		// ストーリーマスタ
		if (m_story != null)
		{
			// Each story's nested dictionary is cleared before the outer list, so references held
			// to inner collections are emptied too.
			foreach (StoryMst v in m_story)
			{
				if (v.storyList != null) v.storyList.Clear();
				v.storyList = null;
			}

			m_story.Clear();
			m_story = null;
		}

		// ガチャマスタ
		if (m_gacha != null)
		{
			foreach (GachaMst v in m_gacha.Values)
			{
				if (v.itemlist != null) v.itemlist.Clear();
				v.itemlist = null;
			}
			m_gacha.Clear();
			m_gacha = null;
		}		

		// ログインボーナスマスタ
		if (m_loginBonus != null)
		{
			foreach (LoginBonusMst v in m_loginBonus.Values)
			{
				// No null check is needed here, because LoginBonus always assigns bounus.
				v.bounus.Clear();
				v.bounus = null;
			}
			m_loginBonus.Clear();
			m_loginBonus = null;
		}

		// キャンペーンマスタ
		if (m_campain != null)
		{
			m_campain = null;
		}

		// キャラクターマスタ
		if (m_chara != null)
		{
			m_chara.Clear();
			m_chara = null;
		}

		// 静止画マスタ
		if (m_still != null)
		{
			foreach (StillMst v in m_still.Values)
			{
				if (v.list != null) v.list.Clear();
				v.list = null;
			}
			m_still.Clear();
			m_still = null;
		}

		// 静止画見てるマスタ
		if (m_miteru != null)
		{
			m_miteru.Clear();
			m_miteru = null;
		}

		// フィルムマスタ
		if (m_film != null)
		{
			foreach (FilmMst v in m_film.Values)
			{
				if (v.list != null) v.list.Clear();
				v.list = null;
			}
			m_film.Clear();
			m_film = null;
		}

		// ボイスマスタ
		if (m_voice != null)
		{
			foreach (VoiceMst v in m_voice.Values)
			{
				if (v.list != null) v.list.Clear();
				v.list = null;
			}
			m_voice.Clear();
			m_voice = null;
		}

		// サウンドCDマスタ
		if (m_cd != null)
		{
			foreach (CDMst v in m_cd.Values)
			{
				if (v.list != null) v.list.Clear();
				v.list = null;
			}
			m_cd.Clear();
			m_cd = null;
		}

		// ムービーマスタ
		if (m_movie != null)
		{
			m_movie.Clear();
			m_movie = null;
		}

		// Ｂａｔｔｌｅ－Ｔｉｐｓマスタ
		if (m_tips != null)
		{
			m_tips.Clear();
			m_tips = null;
		}
		// 招待コード設定マスタ
		if (m_invcode != null)
		{
			m_invcode = null;
		}

		// 製品販売制御マスタ
		if (m_prodsell != null)
		{
			m_prodsell = null;
		}

		// The log line is written on every call, even when no field held data.
		NADebug.Log("MasterInterface_Release");
	}

	/// <summary>
	/// <para>通信で送るデータの作成</para>
	/// </summary>
	/// <param name="no">マスター取得時に必要な区切りナンバー </param>
	public void Command(int no)
	{
		// Builds key=value pairs joined with '&' in a fixed order; the values are appended exactly
		// as the sources return them.
		string prm = "";

		// UID
		prm += "uid=" + DataBase.Inst().Login().UID();

		// ログイン認証が成功時にPHPからもらったチケット情報
		prm += "&ticket=" + NAHsp.GetTicket();
		// アプリバージョン
		prm += "&appver=" + NAFileSave.Inst().Version().app;
		// データバージョン
		prm += "&dataver=" + NAFileSave.Inst().Version().file;
		// OS
		prm += "&os=" + DBGDefine.OS;

		//Ｓ
		prm += "&s=" + DBGDefine.CODING;

		// 区切りナンバー
		prm += "&" + "kind" + "=" + no;

		// For example, with no = 2 the command ends in "&kind=2" and starts with
		// "getMast.nhn?uid=".
		m_command = "getMast.nhn?" + prm;

		// Resets the three URL fields inherited from the base class to empty each time a request
		// is built.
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
		// Returns the string built by the most recent Command(int) call.
		return m_command;
	}

	/// <summary>
	/// <para>通信終了時のコールバック</para>
	/// </summary>
	/// <param name="table">受け取ったレスポンス情報</param>
	public override void ConvertData(Hashtable table)
	{
		// 解放処理
		Release();

		// Release runs before anything is parsed, so data from an earlier response never mixes
		// with the new one. If any parser below throws, the parsers after it do not run and their
		// fields stay null.
		base.ConvertData(table);
		
		// 緊急情報マスタ取得
		UrgentInfo(table);
		
		// お知らせマスタ取得
		Infomation(table);
		
		// バナーマスタ取得
		Banner(table);
		
		// ストーリーマスタ取得
		Story(table);
		
		// ガチャマスタ取得
		Gacha(table);
		
		// ログインボーナスマスタ取得
		LoginBonus(table);

		// キャンペーンマスタ
		Campain(table);
		
		// キャラクターマスタ取得
		Character(table);
		
		// 静止画マスタ取得
		Still(table);
		
		// 静止画見てるマスタ取得
		Miteru(table);
		
		// フィルムマスタ取得
		Film(table);
		
		// ボイスマスタ取得
		Voice(table);
		
		// サウンドCDマスタ取得
		CD(table);
		
		// ムービーマスタ取得
		Movie(table);
		
		// Ｂａｔｔｌｅ－Ｔｉｐｓマスタ取得
		Tips(table);
		
		// 招待コード設定マスタ取得
		Invcode(table);

		// 製品販売制御マスタ取得
		Prodsell(table);
	}
}
