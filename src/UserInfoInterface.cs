/*
 * Holds one user's data parsed from the getInfo response. Command builds the query for a chosen
 * scope and can drop mission and clear data first; ConvertData then nulls the login, invite and
 * clear lists through Init and runs the section parsers in a fixed order, each filling its own
 * field from one key of the response table. Mission, still, miteru, film, voice, CD and movie
 * entries add to dictionaries that CreateUserItems must have created, so after Release it has to
 * run again before the next ConvertData.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// ユーザー情報取得IFクラス
/// </summary>
public class UserInfoInterface : NADB
{
	/// <summary>
	/// ユーザー
	/// </summary>
	private UserInfo					m_user;
	
	/// <summary>
	/// ミッション
	/// </summary>
	private Dictionary<int, MissionInfo>	m_mission;
	
	/// <summary>
	/// スチル
	/// </summary>
	private Dictionary<string, StillInfo>	m_still;
	
	/// <summary>
	/// 見てるあるーむ
	/// </summary>
	private Dictionary<string, MiteruInfo>	m_miteru;
	
	/// <summary>
	/// フィルム
	/// </summary>
	private Dictionary<string, FilmInfo>	m_film;
	
	/// <summary>
	/// ボイス
	/// </summary>
	private Dictionary<string, VoiceInfo>	m_voice;
	
	/// <summary>
	/// CD
	/// </summary>
	private Dictionary<string, CDInfo>		m_cd;
	
	/// <summary>
	/// ムービー
	/// </summary>
	private Dictionary<string, MovieInfo>	m_movie;
	
	/// <summary>
	/// ログイン情報
	/// </summary>
	private List<LoginInfo>				m_login;
	
	/// <summary>
	/// 招待者
	/// </summary>
	private List<InviteInfo>				m_invite;
	
	/// <summary>
	/// クリアデータ
	/// </summary>
	private Dictionary<int, ClearInfo>		m_clear;
	
	/// <summary>
	/// コンストラクタ
	/// </summary>
	public UserInfoInterface(){
		// The dictionaries exist from construction, so the first ConvertData can add to them.
		CreateUserItems();
	}
	
	/// <summary>
	/// Replaces the seven dictionaries with empty ones; user, login, invite and clear are left
	/// alone, as their parsers create them.
	/// </summary>
	public void CreateUserItems(){
		m_mission = new Dictionary<int, MissionInfo>();
		m_still = new Dictionary<string, StillInfo>();
		m_miteru = new Dictionary<string, MiteruInfo>();
		m_film = new Dictionary<string, FilmInfo>();
		m_voice = new Dictionary<string, VoiceInfo>();
		m_cd = new Dictionary<string, CDInfo>();		
		m_movie = new Dictionary<string, MovieInfo>();		
	}
	
	/// <summary>
	/// リリース
	/// </summary>
	public override void Release()
	{
		// Nulls every field, so each getter returns null afterwards until CreateUserItems and
		// ConvertData run again.
		if(m_user != null){
			m_user = null;
		}
		
		if(m_mission != null){
			foreach (MissionInfo info in m_mission.Values)
			{
				// Each mission's condition list is emptied in place before the dictionary goes, so
				// references held elsewhere see it empty.
				if(info.conditionList != null){
					info.conditionList.Clear();
					info.conditionList = null;
				}

				if(info.conditionList != null){
					info.conditionList.Clear();
					info.conditionList = null;
				}
			}
			
			// m_mission is nulled here, unlike Command, which only empties it.
			m_mission.Clear();
			m_mission = null;
		}
		
		if(m_still != null){
			m_still.Clear();
			m_still = null;
		}
		
		if(m_miteru != null){
			m_miteru.Clear();
			m_miteru = null;
		}
		
		if(m_film != null){
			m_film.Clear();
			m_film = null;
		}
		
		if(m_voice != null){
			m_voice.Clear();
			m_voice = null;
		}
		
		if(m_cd != null){
			m_cd.Clear();
			m_cd = null;
		}
		
		if(m_movie != null){
			m_movie.Clear();
			m_movie = null;
		}
		
		// Login() only sets LoginInfo.list when "loginbonusinfo" was an array.
		if(m_login != null){
			foreach(LoginInfo info in m_login){
				if(info.list != null){
					info.list.Clear();
					info.list = null;
				}
			}
			m_login.Clear();
			m_login = null;
		}
		
		if(m_invite != null){
			m_invite.Clear();
			m_invite = null;
		}
		
		if(m_clear != null){
			m_clear.Clear();
			m_clear = null;
		}
		NADebug.Log("UserInfoInterface_Release");
	}
	
	/// <summary>
	/// コマンド設定
	/// </summary>
	public void Command(int no)
	{
		// no picks the kind parameter: 2 asks for kinds 2, 3, 6, 7, 10, 11, 12 and 13, 1 asks for
		// 2, 10, 11, 12 and 13, and any other value keeps kind=0. Any positive no also drops the
		// clear data and empties the mission dictionary before the request.
		string param = "uid=" + DataBase.Inst().Login().UID() +
			           "&ticket=" + NAHsp.GetTicket() +
			           "&appver=" + PrileLin.NAFileSave.Inst().Version().app +
			           "&dataver=" + PrileLin.NAFileSave.Inst().Version().file +
			           "&os=" + DBGDefine.OS +
					   "&s=" + DBGDefine.CODING + 
					   "&kind=0";		// 取得対象選択 全て
		
		
		// アナザーストーリー
		if( no == 2 ){
			// Percent-encodes the separator: UTF-8 gives byte 7C, BitConverter writes "7C", and
			// the prefix makes "%7C", so the value reads 2%7C3%7C6 and so on.
			string buf = "|";
			byte[] bytes_u8 = System.Text.Encoding.UTF8.GetBytes(buf);
			buf = System.BitConverter.ToString(bytes_u8);
			buf = "%" + buf.Replace("-", "%");
			param = "uid=" + DataBase.Inst().Login().UID() +
			        "&ticket=" + NAHsp.GetTicket() +
				    "&appver=" + PrileLin.NAFileSave.Inst().Version().app +
					"&dataver=" + PrileLin.NAFileSave.Inst().Version().file +
					"&os=" + DBGDefine.OS +
					"&s=" + DBGDefine.CODING + 
					"&kind=" + "2" + 
					buf + "3" +
					buf + "6" +
					buf + "7" +
					buf + "10" +
					buf + "11" +
					buf + "12" +
					buf + "13";
		}
		
		// player1 用　
		else if( no == 1 ){
			string buf = "|";
			byte[] bytes_u8 = System.Text.Encoding.UTF8.GetBytes(buf);
			buf = System.BitConverter.ToString(bytes_u8);
			buf = "%" + buf.Replace("-", "%");
			param = "uid=" + DataBase.Inst().Login().UID() +
			        "&ticket=" + NAHsp.GetTicket() +
				    "&appver=" + PrileLin.NAFileSave.Inst().Version().app +
					"&dataver=" + PrileLin.NAFileSave.Inst().Version().file +
					"&os=" + DBGDefine.OS +
					"&s=" + DBGDefine.CODING + 
					"&kind=" + "2" + 
					buf + "10" +
					buf + "11" +
					buf + "12" +
					buf + "13";
		}
		
		
		// m_clear becomes null and is rebuilt by the next Clear parse, while m_mission is only
		// emptied so the Mission parser can still index into it.
		if( no > 0 ){
			// クリアデータ破棄
			if(m_clear != null){
				m_clear.Clear();
				m_clear = null;
			}
			
			// ストーリーの時はミッションもクリア
			if(m_mission != null){
				foreach(MissionInfo info in m_mission.Values){
					if(info.conditionList != null){
						info.conditionList.Clear();
						info.conditionList = null;
					}

					if(info.conditionList != null){
						info.conditionList.Clear();
						info.conditionList = null;
					}
				}
				
				m_mission.Clear();
			}
		}
		
		m_command = "getInfo.nhn?" + param;
		m_appUrl = string.Empty;
		m_gameUrl = string.Empty;
		m_fileUrl = string.Empty;
	}
	
	public override string Command()
	{
		return m_command;
	}
	
	/// <summary>
	/// 取得データをコンバート
	/// </summary>
	public override void ConvertData(Hashtable table)
	{
		// Init nulls login, invite and clear so they show only this reply; user is replaced only
		// when the reply has a user section, and the dictionaries keep earlier entries.
		Init();
		
		base.ConvertData(table);
		
		User(table);
		
		Mission(table);
		
		Still(table);
		
		Miteru(table);
		
		Film(table);
		
		Voice(table);
		
		CD(table);
		
		Movie(table);
		
		Login(table);
		
		Invite(table);
		
		Clear(table);
	}
	
	/// <summary>
	/// ユーザーを取得
	/// </summary>
	public UserInfo User()
	{
		// The getters hand back the fields themselves, so callers share and can change the stored
		// collections, and any of them may be null before parsing or after Release.
		return m_user;
	}
	
	/// <summary>
	/// ミッションを取得
	/// </summary>
	public Dictionary<int, MissionInfo> Mission()
	{
		return m_mission;
	}
	
	/// <summary>
	/// スチルを取得
	/// </summary>
	public Dictionary<string, StillInfo> Still()
	{
		return m_still;
	}
	
	/// <summary>
	/// 見てるあるーむを取得
	/// </summary>
	public Dictionary<string, MiteruInfo> Miteru()
	{
		return m_miteru;
	}
	
	/// <summary>
	/// フィルムを取得
	/// </summary>
	public Dictionary<string, FilmInfo> Film()
	{
		return m_film;
	}
	
	/// <summary>
	/// ボイスを取得
	/// </summary>
	public Dictionary<string, VoiceInfo> Voice()
	{
		return m_voice;
	}
	
	/// <summary>
	/// CDを取得
	/// </summary>
	public Dictionary<string, CDInfo> CD()
	{
		return m_cd;
	}
	
	/// <summary>
	/// ムービーを取得
	/// </summary>
	public Dictionary<string, MovieInfo> Movie()
	{
		return m_movie;
	}
	
	/// <summary>
	/// ログインを取得
	/// </summary>
	public List<LoginInfo> Login()
	{
		return m_login;
	}
	
	/// <summary>
	/// 招待情報を取得
	/// </summary>
	public List<InviteInfo> Invite()
	{
		return m_invite;
	}
	
	/// <summary>
	/// クリアを取得
	/// </summary>
	public Dictionary<int, ClearInfo> Clear()
	{
		return m_clear;
	}
	
	/// <summary>
	/// Unlike Init, this also empties the list before dropping it, so holders of the old reference
	/// see it empty.
	/// </summary>
	public void ClearInvite(){
		if(m_invite != null){
			m_invite.Clear();
			m_invite = null;
		}
	}
	
	/// <summary>
	/// ユーザー
	/// </summary>
	private void User(Hashtable table)
	{
		// A missing key reads as null from the Hashtable: uid and invcode then throw on ToString,
		// the numeric fields convert to 0, and the guarded name, mail and password fields keep
		// their defaults.
		Hashtable user = table["user"] as Hashtable;
		if(user != null){
			m_user = new UserInfo();
			m_user.id = user["uid"].ToString();
			if(user["lastname"] != null) m_user.lastname = user["lastname"].ToString();
			if(user["firstname"] != null) m_user.firstname = user["firstname"].ToString();
			if(user["mailaddress"] != null) m_user.mailaddress = user["mailaddress"].ToString();
			m_user.invcode = user["invcode"].ToString();		
			m_user.silver = System.Convert.ToInt32(user["silver"]);
			m_user.ticket = System.Convert.ToInt32(user["ticket"]);
			m_user.point = System.Convert.ToInt32(user["point"]);	
			m_user.tutorialflg = System.Convert.ToInt32(user["tutorialflg"]);
			if(user["password"] != null) m_user.password = user["password"].ToString();
			m_user.magflg = System.Convert.ToInt32(user["magflg"]);
		}
	}
	
	/// <summary>
	/// ミッション
	/// </summary>
	private void Mission(Hashtable table)
	{
		ArrayList missioninfo = table["missioninfo"] as ArrayList;
		if(missioninfo != null){
			foreach(Hashtable info in missioninfo){
				MissionInfo list = new MissionInfo();
				list.missionid = System.Convert.ToInt32(info["missionid"]);
				// startdt and enddt must be present, and a reward section must carry all five text
				// fields, or ToString throws.
				list.startdt = info["startdt"].ToString();
				list.enddt = info["enddt"].ToString();
				
				ArrayList conditionlist = info["conditionlist"] as ArrayList;
				if(conditionlist != null){
					list.conditionList = new List<ConditionList>();
					
					foreach(Hashtable hash in conditionlist){
						ConditionList condition = new ConditionList();
						// The type reads 0 when missing, and the three optional strings stay null
						// when absent.
						condition.conditiontype = System.Convert.ToInt32(hash["conditiontype"]);
						if(hash["condition1"] != null) condition.condition1 = hash["condition1"].ToString();
						if(hash["condition2"] != null) condition.condition2 = hash["condition2"].ToString();
						if(hash["condition3"] != null) condition.condition3 = hash["condition3"].ToString();
						
						list.conditionList.Add(condition);
					}
				}
				Hashtable reward = info["reward"] as Hashtable;
				if(reward != null){
					// The single reward object becomes a one-element list.
					list.rewardList = new List<RewardList>();
					
					RewardList rewardList = new RewardList();
					rewardList.image = reward["image"].ToString();
					rewardList.title = reward["title"].ToString();
					rewardList.caption1 = reward["caption1"].ToString();
					rewardList.caption2 = reward["caption2"].ToString();
					rewardList.url = reward["url"].ToString();
					list.rewardList.Add(rewardList);
				}
				
				// A repeated missionid (one left from an earlier call when no was 0, as TestScript's
				// second getInfo) replaces the old entry.
				m_mission[list.missionid] = list;
			}
		}
	}
	
	/// <summary>
	/// スチル
	/// </summary>
	private void Still(Hashtable table)
	{
		ArrayList stillinfo = table["stillinfo"] as ArrayList;
		if(stillinfo != null){
			foreach(Hashtable info in stillinfo){
				// The first entry for an id wins here and in Film, Voice and CD, whereas Miteru
				// and Movie let the last one replace it.
				string id = info["stillid"].ToString();
				
				if(!m_still.ContainsKey(id)){
					StillInfo list = new StillInfo();
					list.id = id;
					
					m_still.Add(list.id, list);
				}
			}
		}
	}
	
	/// <summary>
	/// 見てるあるーむ
	/// </summary>
	private void Miteru(Hashtable table)
	{
		ArrayList miteruinfo = table["miteruinfo"] as ArrayList;
		if(miteruinfo != null){
			foreach(Hashtable info in miteruinfo){
				MiteruInfo list = new MiteruInfo();
				list.id = info["miteruid"].ToString();
				
				// A repeated id (a second call without reset) replaces the old entry.
				m_miteru[list.id] = list;
			}
		}
	}
	
	/// <summary>
	/// フィルム
	/// </summary>
	private void Film(Hashtable table)
	{
		ArrayList filminfo = table["filminfo"] as ArrayList;
		if(filminfo != null){
			foreach(Hashtable info in filminfo){
				string id = info["filmid"].ToString();
				
				if(!m_film.ContainsKey(id)){
					FilmInfo list = new FilmInfo();
					list.id = id;
					
					m_film.Add(list.id, list);
				}
			}
		}
	}
	
	/// <summary>
	/// ボイス
	/// </summary>
	private void Voice(Hashtable table)
	{
		ArrayList voiceinfo = table["voiceinfo"] as ArrayList;
		if(voiceinfo != null){
			foreach(Hashtable info in voiceinfo){
				string id = info["voiceid"].ToString();
				
				if(!m_voice.ContainsKey(id)){
					VoiceInfo list = new VoiceInfo();
					list.id = id;
					
					m_voice.Add(list.id, list);
				}	
			}
		}
	}
	
	/// <summary>
	/// CD
	/// </summary>
	private void CD(Hashtable table)
	{
		ArrayList cdinfo = table["cdinfo"] as ArrayList;
		if(cdinfo != null){
			foreach(Hashtable info in cdinfo){
				string id = info["cdid"].ToString();
				
				if(!m_cd.ContainsKey(id)){
					CDInfo list = new CDInfo();
					list.id = id;
					
					m_cd.Add(list.id, list);
				}
			}
		}
	}
	
	/// <summary>
	/// ムービー
	/// </summary>
	private void Movie(Hashtable table)
	{
		ArrayList movieinfo = table["movieinfo"] as ArrayList;
		if(movieinfo != null){
			foreach(Hashtable info in movieinfo){
				MovieInfo list = new MovieInfo();
				list.id = info["movieid"].ToString();
				
				// The last entry with a given movieid wins.
				m_movie[list.id] = list;
			}
		}
	}
	
	/// <summary>
	/// ログイン
	/// </summary>
	private void Login(Hashtable table)
	{
		Hashtable logininfo = table["logininfo"] as Hashtable;
		if(logininfo != null){
			// Built only when logininfo is a table; otherwise the list stays null after Init.
			m_login = new List<LoginInfo>();
			LoginInfo login = new LoginInfo();
			// allcnt and addcnt read 0 when missing.
			login.allcnt = System.Convert.ToInt32(logininfo["allcnt"]); 
			login.addcnt = System.Convert.ToInt32(logininfo["addcnt"]); 
			
			ArrayList loginbonusinfo = logininfo["loginbonusinfo"] as ArrayList;
			if(loginbonusinfo != null){
				login.list = new Dictionary<int, LoginBonusInfo>();
				// Bonuses are keyed 0, 1, 2 and so on in array order.
				int i = 0;
				foreach(Hashtable info in loginbonusinfo){
					LoginBonusInfo list = new LoginBonusInfo();
					list.stampcnt = System.Convert.ToInt32(info["stampcnt"]);
					// charaimg, title and both captions are required in each bonus entry.
					list.charaimg = info["charaimg"].ToString();
					list.title = info["title"].ToString();
					list.caption1 = info["caption1"].ToString();
					list.caption2 = info["caption2"].ToString();
					
					login.list.Add(i, list);
					
					i++;
				}
			}
			
			m_login.Add(login);
		}
	}
	
	/// <summary>
	/// 招待
	/// </summary>
	private void Invite(Hashtable table)
	{
		Hashtable inviteinfo = table["inviteinfo"] as Hashtable;
		if(inviteinfo != null){
			// Built only when inviteinfo is present; the counts read 0 when missing.
			m_invite = new List<InviteInfo>();
			InviteInfo info = new InviteInfo();
			info.invitecnt = System.Convert.ToInt32(inviteinfo["invitecnt"]);
			info.ticket = System.Convert.ToInt32(inviteinfo["ticket"]);
			info.possiblecnt = System.Convert.ToInt32(inviteinfo["possiblecnt"]);
			
			m_invite.Add(info);
		}
	}
	
	/// <summary>
	/// クリア
	/// </summary>
	private void Clear(Hashtable table)
	{
		// i runs across both sources: two server entries take keys 0 and 1, and three locally
		// stored ids then take 2, 3 and 4.
		int i = 0;
		ArrayList clearinfo = table["clearinfo"] as ArrayList;
		if(clearinfo != null){
			m_clear = new Dictionary<int, ClearInfo>();
			
			foreach(Hashtable info in clearinfo){
				if(!m_clear.ContainsKey(i)){
					ClearInfo clear = new ClearInfo();
					// The id comes from the entry's missionid and reads 0 when missing.
					clear.id = System.Convert.ToInt32(info["missionid"]);
					
					m_clear.Add(i, clear);
					
					i++;
				}
			}
		}
		
		// Locally stored clear ids are appended even when the reply had no clearinfo, and an id
		// present in both sources gets two keys.
		if (PrileLin.NAFileSave.Inst().ClerInfo().Count > 0)
		{
			if(m_clear == null){
				m_clear = new Dictionary<int, ClearInfo>();
			}
			
			
			for(int cnt=0;cnt<PrileLin.NAFileSave.Inst().ClerInfo().Count;cnt++){
				if(!m_clear.ContainsKey(i)){
					ClearInfo info = new ClearInfo();
					info.id = PrileLin.NAFileSave.Inst().ClerInfo()[cnt];

					m_clear.Add(i, info);

					i++;
				}
			}
		}
	}
	
	
	/// <summary>
	/// 破棄
	/// </summary>
	private void Init()
	{
		// Only these three are dropped; the dictionaries and the user object survive a new parse.
		if(m_login != null){
			m_login = null;
		}
		
		if(m_invite != null){
			m_invite = null;
		}
		
		if(m_clear != null){
			m_clear = null;
		}
		
		NADebug.Log("UserInfoInterface_Clear");
	}		
}
