/*
 * UI helpers that act on the shared DataBase and NAFileSave singletons. UpdateUserItemCache adds a
 * newly gained item to the cached user collections and then always runs NewCheck. NewCheck finds
 * the owning character in master data and adds new-item markers for the collection top, tab and
 * bottom-menu button, saving each section it changes. Other helpers format a page counter, find
 * the mission tied to a story position, overwrite cached user fields, and encrypt or decrypt
 * strings with keys derived from a password.
 */
using LitJson;
using PrileLin;
using System;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using UnityEngine;

namespace PrileLin {
public class UIUtil
{
	public static void SetPageText( NATextMesh pageTextMesh, int currentPage, int pageMax )
	{
		if( pageTextMesh == null )
		{
			return;
		}
		
		pageTextMesh.FontSize( 12.0f );
	
		// currentPage is zero-based and shown plus one, e.g. page 2 of 5 shows "3/5"; zero pages
		// still read as one, so an empty list shows "1/1".
		if ( pageMax == 0 )
		{
			pageMax++;
		}
		
		pageTextMesh.Draw( ( currentPage + 1 ).ToString() + "/" + pageMax.ToString() );
	}	
	
	public static void UpdateUserItemCache( int itemType, string itemID )
	{
		switch( itemType )
		{
		case 0:
			// Story IDs whose seventh character is '4' are left alone; IDs under seven characters
			// make this index throw.
			if( itemID[6] != '4' )
			{
				StoryInfo _storyInfo = DataBase.Inst().StoryInfo().StoryInfo( itemID );
				if( _storyInfo != null )
				{
					RewardInfo _rewardInfo = DataBase.Inst().Reward().Item();
					// Copies the count of the current reward item into the story's possession
					// field.
					_storyInfo.possessiontype = _rewardInfo.item.cnt;
				}
				
			}
			break;
			
		case 1:
			Dictionary<string, StillInfo> _stillDic = DataBase.Inst().User().Still();
			
			StillInfo still = new StillInfo();
			
			still.id = itemID;
			
			// Each collection case stores a record holding only the ID and ignores IDs already
			// present, so repeated grants change nothing.
			if ( _stillDic.ContainsKey( itemID ) == false ) {
				_stillDic.Add( itemID, still );
			}
			
			break;
		// Types 2 and 6 change no cache but still reach NewCheck.
		case 2:
			break;
		case 3:
			Dictionary<string, FilmInfo> _filmDic = DataBase.Inst().User().Film();
			
			FilmInfo film = new FilmInfo();
			
			film.id = itemID;
			
			if ( _filmDic.ContainsKey( itemID ) == false ) {
				_filmDic.Add( itemID, film );
			}
			
			break;
		case 4:
			
			Dictionary<string, VoiceInfo> _voiceDic = DataBase.Inst().User().Voice();
			
			VoiceInfo voice = new VoiceInfo();
			
			voice.id = itemID;
			
			if ( _voiceDic.ContainsKey( itemID ) == false ) {
				_voiceDic.Add( itemID, voice );
			}
			
			break;
		case 5:
			
			Dictionary<string, CDInfo> _CDDic = DataBase.Inst().User().CD();
			
			CDInfo cd = new CDInfo();
			
			cd.id = itemID;
			
			if ( _CDDic.ContainsKey( itemID ) == false ) {
				_CDDic.Add( itemID, cd );
			}
			
			break;
		case 6:
			break;
		}
		
		// Runs for every type; NewCheck only acts on 1, 3, 4 and 5.
		NewCheck(itemType, itemID);
		
	}

	/// <summary>
	/// ギャラリーが新規取得されたとき用の更新処理
	/// </summary>
	/// <param name="item_type">ギャラリータイプ</param>
	/// <param name="item_id">ギャラリーID</param>
	private static void NewCheck(int item_type, string item_id)
	{
		bool _isNew = false;
		int _charaname = 0;
		int _openType = -1;
		// Each case scans every character's list without stopping, so the last match sets the
		// character and tab; with no match they stay 0 and -1.
		switch (item_type) {
		case 1:
			_isNew = true;
			Dictionary<int, StillMst> _dicStill = DataBase.Inst().Master().Still();
			foreach (var still in _dicStill.Values) {
				List<StillList> _listStill = still.list;
				for (int i = 0; i < _listStill.Count; ++i) {
					if (_listStill[i].id == item_id) {
						_charaname = still.characterid;
						_openType = (int)UIParts.BottomMenu.Tab.STILL;
					}
				}
			}
			break;
		case 3:
			_isNew = true;
			Dictionary<int, FilmMst> _dicFilm = DataBase.Inst().Master().Film();
			foreach (var film in _dicFilm.Values) {
		    	List<FilmList> _listFilm = film.list;
				for (int i = 0; i < _listFilm.Count; ++i) {
					if (_listFilm[i].id == item_id) {
						_charaname = film.characterid;
						_openType = (int)UIParts.BottomMenu.Tab.FILM;
					}
				}
			}
			break;
		case 4:
			_isNew = true;
			Dictionary<int, VoiceMst> _dicVoice = DataBase.Inst().Master().Voice();
			foreach (var voice in _dicVoice.Values) {
				List<VoiceList> _listVoice = voice.list;
				for (int i = 0; i < _listVoice.Count; ++i) {
					if (_listVoice[i].id == item_id) {
						_charaname = voice.characterid;
						_openType = (int)UIParts.BottomMenu.Tab.VOICE;
					}
				}
			}
			break;
		case 5:
			_isNew = true;
			Dictionary<int, CDMst> _dicCD = DataBase.Inst().Master().CD();
			foreach (var cd in _dicCD.Values) {
				List<CDList> _listCD = cd.list;
				for (int i = 0; i < _listCD.Count; ++i) {
					if (_listCD[i].id == item_id) {
						_charaname = cd.characterid;
						_openType = (int)UIParts.BottomMenu.Tab.CDMUSIC;
					}
				}
			}
			break;
		}
		
		if (!_isNew) return;
		
		//キャラクター一覧取得
		List<CharacterMst> _dicChara = DataBase.Inst().Master().Chara();
		
		//該当キャラインデックス探索
		int searchIndex = 0;
		// Turns the character ID into its position in the master list; an unknown ID falls back to
		// position 0.
		for (int i = 0; i < _dicChara.Count; ++i) {
			if (_dicChara[i].id == _charaname) {
				searchIndex = i;
				break;
			}
		}

		//---- コレクショントップ項目新規管理
		
		//項目がなければ対象項目を追加
		if (!(NAFileSave.Inst().Menu().top.ContainsKey(searchIndex)))
		{
			// Top markers are keyed by list position, while the tab markers below use the
			// character ID itself.
			NAFileSave.Inst().Menu().top.Add(searchIndex, false);
			//保存(FileSave)
			NAFileSave.Inst().FileSave(NAFileSave.Type.Top);
		}


		//---- コレクション項目新規管理
		
		//該当するギャラリーならタブボタンの新規管理を行う
		if (_openType != -1)
		{
			// Skipped when no master entry matched; the character's tab record is created on first
			// use.
			if (! (NAFileSave.Inst().Menu().collectionTab.ContainsKey(_charaname)))
			{
				NAFileSave.Inst().Menu().collectionTab.Add(_charaname, new CollectionTab());
			}
			if (! (NAFileSave.Inst().Menu().collectionTab[_charaname].tab.ContainsKey(_openType)))
			{
				NAFileSave.Inst().Menu().collectionTab[_charaname].tab.Add(_openType, false);
				//保存(FileSave)
				NAFileSave.Inst().FileSave(NAFileSave.Type.COLLECTION_TAB);
			}
		}
		
		//---- コレクションメニューボタン新規管理
		
		//項目がなければ対象項目を追加
		if (!(NAFileSave.Inst().Menu().menu.ContainsKey((int)UIParts.BottomMenu.Tab.COLLECTION))) {
			// Entries already present keep their value; only missing keys are added as false, and
			// a section is saved only when it changes.
			NAFileSave.Inst().Menu().menu.Add((int)UIParts.BottomMenu.Tab.COLLECTION, false);
			//保存(FileSave)
			NAFileSave.Inst().FileSave(NAFileSave.Type.Menu);
		}
	}

	/// <summary>
	/// 暗号化.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="sourceString">Source string.</param>
	/// <param name="password">Password.</param>
	public static string EncryptString(string sourceString, string password)
	{
		//RijndaelManagedオブジェクトの作成
		System.Security.Cryptography.RijndaelManaged rijndael =
			new System.Security.Cryptography.RijndaelManaged();
		//パスワードから共有キーと初期化ベクタを作成
		byte[] key, iv;
		// Key and IV come from the password on every call, so one password always gives the same
		// pair and DecryptString can reverse the output.
		UIUtil.GenerateKeyFromPassword(
			password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
		rijndael.Key = key;
		// Under the default CBC mode and PKCS7 padding, output is padded to whole 16-byte blocks,
		// e.g. 5 UTF-8 bytes become 16 bytes and 24 Base64 characters.
		rijndael.IV = iv;
		//文字列をバイト型配列に変換
		byte[] strBytes = System.Text.Encoding.UTF8.GetBytes(sourceString);
		
		//対称暗号化オブジェクトの作成
		System.Security.Cryptography.ICryptoTransform encryptor =
			rijndael.CreateEncryptor();
		//バイト型配列を暗号化する
		byte[] encBytes = encryptor.TransformFinalBlock(
			strBytes, 0, strBytes.Length);
		//リソースを解放する
		encryptor.Dispose();
		
		//バイト型配列を文字列に変換して返す
		return System.Convert.ToBase64String(encBytes);
	}
	
	/// <summary>
	/// 複合化.
	/// </summary>
	/// <returns>The string.</returns>
	/// <param name="sourceString">Source string.</param>
	/// <param name="password">Password.</param>
	public static string DecryptString(string sourceString, string password)
	{
		//RijndaelManagedオブジェクトを作成
		System.Security.Cryptography.RijndaelManaged rijndael =
			new System.Security.Cryptography.RijndaelManaged();
		//パスワードから共有キーと初期化ベクタを作成
		byte[] key, iv;
		// Requires the password used for encryption; input that isn't valid Base64 throws
		// FormatException.
		UIUtil.GenerateKeyFromPassword(
			password, rijndael.KeySize, out key, rijndael.BlockSize, out iv);
		rijndael.Key = key;
		rijndael.IV = iv;
		//文字列をバイト型配列に戻す
		byte[] strBytes = System.Convert.FromBase64String(sourceString);
		
		//対称暗号化オブジェクトの作成
		System.Security.Cryptography.ICryptoTransform decryptor =
			rijndael.CreateDecryptor();
		//バイト型配列を複合化する
		byte[] decBytes = decryptor.TransformFinalBlock(
			strBytes, 0, strBytes.Length);
		//リソースを解放する
		decryptor.Dispose();
		
		//バイト型配列を文字列に戻して返す
		return System.Text.Encoding.UTF8.GetString(decBytes);
	}
	
	//.NET FrameworkのドキュメントのRijndaelManagedクラスのサンプルそのまま
	private static void GenerateKeyFromPassword(string password, int keySize,
	                                            out byte[] key, int blockSize, out byte[] iv)
	{
		// Fixed salt shared by both directions; Rfc2898DeriveBytes rejects salts shorter than
		// eight bytes.
		byte[] salt = System.Text.Encoding.UTF8.GetBytes("saltは必ず8バイト以上");
		//System.Security.Cryptography.Rfc2898DeriveBytesクラスを使用して、
		//パスワードと塩からキーと初期化ベクタを取得する
		System.Security.Cryptography.Rfc2898DeriveBytes deriveBytes =
			new System.Security.Cryptography.Rfc2898DeriveBytes(password, salt);
		//反復処理回数を指定する デフォルトで1000回
		deriveBytes.IterationCount = 1000;
		
		//共有キーと初期化ベクタを生成する
		key = deriveBytes.GetBytes(keySize / 8);
		// GetBytes calls continue one PBKDF2 stream, so the IV is the bytes following the key: 32
		// key bytes then 16 IV bytes at default sizes.
		iv = deriveBytes.GetBytes(blockSize / 8);
	}
	
	public static int GetStoryMissionID(string storyID, string chapterNo, string partNo, List<int> missionList = null )
	{
		int _ret = -1;
		
		Dictionary<int, MissionInfo> _dic = DataBase.Inst().User().Mission();
		
		foreach( var mission in _dic.Values )
		{
			List<ConditionList> _list = mission.conditionList;
			
			UserInfo user = DataBase.Inst().User().User();
			
			// Mission 1002 is passed over while the user's invcode is empty.
			if ( mission.missionid == 1002 &&  string.IsNullOrEmpty(user.invcode) ){
				continue;
			}

			for ( int i = 0; i < _list.Count; i++ )
			{
				if( _list[i].conditiontype == 1 )
				{
					// Only type-1 conditions count, and story, chapter and part must all match.
					if( _list[i].condition1 == storyID && _list[i].condition2 == chapterNo && _list[i].condition3 == partNo )
					{
						// Missions already in missionList are skipped; continue moves on to the
						// next condition, and the first other match in dictionary order is
						// returned.
						if ( missionList != null ){

							bool findFlg = false;
							foreach (int missionID in missionList ){
								if ( missionID == mission.missionid ){
									findFlg = true;
									break;
								}
							}
							if( findFlg ){
								continue;
							}
						}

						return mission.missionid;
					}
				}
			}
		}
		
		return _ret;
		
	}

	/// <summary>
	/// ユーザー名の変更後にキャッシュの更新をおこなう.
	/// </summary>
	/// <param name="last_name">Last_name.</param>
	/// <param name="first_name">First_name.</param>
	/// <param name="invcode">Invcode.</param>
	public static void UpdateUserInfoCache(string last_name, string first_name, string invcode)
	{
		//新名を格納
		DataBase.Inst().User().User().lastname = last_name;
		// Only the cached user record changes; nothing here writes to storage or the server.
		DataBase.Inst().User().User().firstname = first_name;
		DataBase.Inst().User().User().invcode = invcode;
	}

	/// <summary>
	/// メールアドレス通知の更新キャッシュ.
	/// </summary>
	/// <param name="mailAdress">Mail adress.</param>
	/// <param name="magFlg">Mag flg.</param>
	public static void UpdateSetAddressCache(string mailAdress, int magFlg)
	{
		//新アドレス、切り替えられた新通知設定適応
		DataBase.Inst().User().User().mailaddress = mailAdress;
		DataBase.Inst().User().User().magflg = magFlg;
	}
}
}
