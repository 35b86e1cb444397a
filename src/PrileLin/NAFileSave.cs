/*
 * Keeps the game's save data in memory and moves it to and from files under
 * Application.persistentDataPath/save: one binary file per Type value, one binary story file per
 * script id (plus two int32 memory files), and a JSON-like ver.txt list. FileLoad and FileSave
 * route each Type to a paired private reader and writer, and each reader parses the byte layout
 * its writer produces, so the two must change together. LoadInit reads every Type once at start-up
 * and then reads the version list. The script methods share m_script, so ScriptLoad or
 * getSaveDataFromDB must build its parts before PrevScriptLoad or ScriptSave use them.
 * setSaveDataToDB and getSaveDataFromDB turn story progress into a digit string and back.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using Procurios.Public;

namespace PrileLin {
    // ***************************************************************************************************

    public class NAFileSave
    {
        // セーブファイル名
        private string[] SaveFileName = new string[] {
            ////////////////////////////////////
            // for nadep
            ////////////////////////////////////
            "version.dat",
            "option.dat",
            "menu.data",
            "mainStory.dat",
            "episode.dat",
            "sequel.dat",
            "extra.dat",
            "top.dat",
            "collection.dat",
            "shop.dat",
            "gacha.dat",
            "gacha_time.dat",
            "movie.dat",
            "clearInfo.dat",
            "collection_tab.dat",
            "voicegacha_help",
            "minigacha_help"
        };
        /// <summary>
        /// Each value is an index into SaveFileName, so the two must keep the same order: Version
        /// is 0 and maps to the first file name, and MiniGachaHelp is 16, the last of the 17 names.
        /// Max equals the name count and is not a file; passing it to FileLoad, FileSave or
        /// FileDelete throws IndexOutOfRangeException.
        /// </summary>
        public enum Type
        {
            Version = 0,        // バージョン
            Option,             // オプション
            Menu,               // 全体
            MainStory,			// ストーリーのセーブデータ[main]
            Epilogue,			// ストーリーのセーブデータ[Epilogue]
            Sequel,             // ストーリーのセーブデータ[Sequelcg]
            Extra,              // ストーリーのセーブデータ[extra]
            Top,           // ストーリーのセーブデータ[top]
            Collection,         // コレクション
            SHOP,				// SHOPの開放データ
            GACHA,				// ガチャ結果
            GACHA_TIME,         // ガチャの購入時間
            MOVIE,              // ムービー見たフラグ
            CLER_INFO,          // クリア情報
            COLLECTION_TAB,		// コレクション開放時のタブ状態保存用
            VoiceGachaHelp,     // ボイスガチャヘルプ
            MiniGachaHelp,      // ミニゲーム説明
            Max,
        } ;
        // ***************************************************************************************************

        private static NAFileSave m_file;

        /// <summary>
        /// Filled by VersionLoad. If the version file is missing or unreadable, it gets hard-coded
        /// defaults that are written straight back to disk.
        /// </summary>
        private Version m_version = new Version();
        private Option m_option = new Option();
        /// <summary>
        /// Stays null until VersionListLoad runs, so VersionList() returns null before LoadInit has
        /// finished.
        /// </summary>
        private VerList m_ver;
        private Menu m_menu = new Menu();
        /// <summary>
        /// Holds the story state shared by ScriptLoad, PrevScriptLoad, getSaveDataFromDB and the
        /// ScriptSave writer. Its scriptData, param and log parts are rebuilt on each load.
        /// </summary>
        private ScriptSave m_script = new ScriptSave();
        /// <summary>
        /// Raw text that is kept and saved as UTF-8 bytes. Nothing in this class parses it.
        /// </summary>
        private string m_gachaTime = string.Empty;
        /// <summary>
        /// Clear ids read from clearInfo.dat. ClearInfoLoad appends to this list instead of
        /// replacing it.
        /// </summary>
        private List<int> m_clerInfo = new List<int>();

        // 動作用
        private int m_no = 1;
        /// <summary>
        /// m_no and m_part are reset to 1 by isStoryFinish and then overwritten from the script
        /// file's third and fourth bytes, if the file exists.
        /// </summary>
        private int m_part = 1;

        private string m_strSaveData = string.Empty;	// DBから取ってきたものを入れる
        /// <summary>
        /// m_nSaveNo, m_nSavePart and m_nSaveBranch are filled only by setSaveDataToDB and read
        /// back through getSaveNo, getSavePart and getSaveBranch.
        /// </summary>
        private int m_nSaveNo = 0;
        private int m_nSavePart = 0;
        private int m_nSaveBranch = 0;
        /// <summary>
        /// Finish flag taken from the script file by setSaveDataToDB. It stays false when the file
        /// is missing or empty.
        /// </summary>
        private bool m_bFinish;
		
		/// <summary>
		/// Bitmask with one bit per branch, where bit n stands for branch n (see
		/// makeMemorySetting). It is loaded from and saved to the per-id _memory.dat file.
		/// </summary>
		private int m_nMemories;
        /// <summary>
        /// Separate copy of the memory mask kept in _memorybtn.dat. It only follows m_nMemories
        /// when setMemoriesBtn or getSaveMemoryFromDB copies it.
        /// </summary>
        private int m_nMemoriesBtn;

        /// インスタンスを返す
        public static NAFileSave Inst() { 
            // Created lazily on the first call, and later calls return the same object. Release
            // does not reset m_file, so after Release this instance keeps its nulled fields.
            if( m_file==null )m_file = new NAFileSave();
            return m_file;
        }

        /// <summary>
        /// Field initialisers already create the Version, Option, Menu, ScriptSave and clear-info
        /// containers, so the constructor has nothing left to do.
        /// </summary>
        public NAFileSave() {
        }

		//========================================================
		/// <summary>
		/// データ解放
		/// </summary>
		//========================================================
		public void Release()
		{
            // Release clears and nulls every container. Afterwards the getters return null, and
            // load or save calls that reach into m_menu, m_script or m_clerInfo throw (the
            // try-wrapped loaders swallow it) until new objects are assigned.
            if (m_version != null)
            {
                m_version = null;
            }
			if( m_option != null )
			{
				m_option = null;
			}
			if (m_menu != null)
			{
                if (m_menu.menu != null)
                {
                    m_menu.menu.Clear();
                    m_menu.menu = null;
                }
                if (m_menu.mainStory != null)
                {
                    m_menu.mainStory.Clear();
                    m_menu.mainStory = null;
                }
                if (m_menu.epilogue != null)
                {
                    m_menu.epilogue.Clear();
                    m_menu.epilogue = null;
                }
                if (m_menu.sequel != null)
                {
                    m_menu.sequel.Clear();
                    m_menu.sequel = null;
                }
                if (m_menu.extra != null)
                {
                    m_menu.extra.Clear();
                    m_menu.extra = null;
                }
                if (m_menu.top != null)
                {
                    m_menu.top.Clear();
                    m_menu.top = null;
                }
                // Each Collection's four sub-dictionaries are emptied before the outer dictionary,
                // so references held elsewhere to those dictionaries also see them empty.
                if (m_menu.collection != null)
				{
                    foreach(Collection t in m_menu.collection.Values)
					{
                        if (t.still != null)
						{
                            t.still.Clear();
                            t.still = null;
                        }
                        if (t.film != null)
                        {
                            t.film.Clear();
                            t.film = null;
                        }
                        if (t.voice != null)
                        {
                            t.voice.Clear();
                            t.voice = null;
                        }
                        if (t.sp != null)
                        {
                            t.sp.Clear();
                            t.sp = null;
                        }
                    }
                    m_menu.collection.Clear();
                    m_menu.collection = null;
				}
                if (m_menu.collectionTab != null)
                {
                    foreach (CollectionTab t in m_menu.collectionTab.Values)
                    {
                        if (t.tab != null)
                        {
                            t.tab.Clear();
                            t.tab = null;
                        }
                    }
                    m_menu.collectionTab.Clear();
                    m_menu.collectionTab = null;
                }
                if (m_menu.gacha != null)
				{
                    m_menu.gacha.Clear ();
                    m_menu.gacha = null;
                }
                // Setting m_menu to null also drops the scalar flags movie, voicegachaHelp and
                // minigachaHelp, which have no containers to clear.
                m_menu = null;
			}
            if (m_clerInfo != null)
            {
                m_clerInfo.Clear();
                m_clerInfo = null;
            }
            // The version list is cleared by the same helper VersionListLoad uses, so m_ver ends
            // as null.
            VersionListClear();

            // スクリプト
            if (m_script != null)
            {
                if (m_script.scriptData != null)
                {
                    m_script.scriptData = null;
                }
                if (m_script.param != null)
                {
                    if (m_script.param.sel != null)
                    {
                        m_script.param.sel.Clear();
                        m_script.param.sel = null;
                    }
                    m_script.param = null;
                }
                if (m_script.log != null)
                {
                    m_script.log.Clear();
                    m_script.log = null;
                }
                m_script = null;
            }
		}

        /// <summary>
        /// ファイルを全て削除する
        /// </summary>
        public void AllDelete()
        {
            string dir;
            dir = Application.persistentDataPath;
            // Only the top-level folders are listed and each is deleted recursively, so the whole
            // save tree (save/ and save/script/) goes. Files that sit directly in
            // persistentDataPath are kept.
            var subdirs = Directory.GetDirectories( dir, "*", System.IO.SearchOption.TopDirectoryOnly );
            for( int i=0; i<subdirs.Length; ++i ) {
                if( Directory.Exists(subdirs[i]) ) {
                    NADebug.Log("del:"+subdirs[i]);
                    Directory.Delete( subdirs[i], true );
                }
            }
        }

        /// <summary>
        /// ファイルから読み込み
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        public void FileLoad(Type type)
        {
            // The file name comes from SaveFileName at the enum's integer value, so this index
            // depends on the order kept in Type.
            string path = Application.persistentDataPath + "/save/" + SaveFileName[(int)type];

            byte[] data = null;
            if (File.Exists(path))
            {
                data = File.ReadAllBytes(path);
            }

            // When the file is absent, data stays null, and each loader treats null as "no save
            // yet" and applies its own defaults (or, for some types, leaves the current values
            // alone).
            switch (type)
            {
                case Type.Version: VersionLoad(data); break;
                case Type.Option: OptionLoad(data); break;
                case Type.Menu: MenuLoad(data); break;
                case Type.MainStory: MainStoryLoad(data); break;
                case Type.Epilogue: EpilogueLoad(data); break;
                case Type.Sequel: SequelLoad(data); break;
                case Type.Extra: ExtraLoad(data); break;
                case Type.Top: TopLoad(data); break;
                case Type.Collection: CollectionLoad(data); break;
                case Type.COLLECTION_TAB: CollectionTabLoad(data); break;
                case Type.SHOP: ShopLoad(data); break;
                case Type.GACHA: GachaResultLoad(data); break;
                case Type.GACHA_TIME: GachaTimeLoad(data); break;
                case Type.MOVIE: MovieLoad(data); break;
                case Type.CLER_INFO: ClearInfoLoad(data); break;
                case Type.VoiceGachaHelp: VoiceGachaHelpLoad(data); break;
                case Type.MiniGachaHelp: MiniGachaHelpLoad(data); break;
            }
        }

        /// <summary>
        /// セーブデータ初期化
        /// </summary>
        public void LoadInit()
        {
			// Version is loaded first. If it is missing or corrupt, VersionLoad writes a fresh
			// version file before anything else is read.
			Inst().FileLoad(Type.Version);
		    Inst().FileLoad(Type.Option);
			Inst().FileLoad(Type.Menu);
			Inst().FileLoad(Type.MainStory);
			Inst().FileLoad(Type.Epilogue);
			Inst().FileLoad(Type.Sequel);
			Inst().FileLoad(Type.Extra);
			Inst().FileLoad(Type.Top);
			Inst().FileLoad(Type.Collection);
			Inst().FileLoad(Type.COLLECTION_TAB);
			Inst().FileLoad(Type.SHOP);
			Inst().FileLoad(Type.GACHA);
			Inst().FileLoad(Type.GACHA_TIME);
			Inst().FileLoad(Type.MOVIE);
			Inst().FileLoad(Type.CLER_INFO);
            Inst().FileLoad(Type.VoiceGachaHelp);
            Inst().FileLoad(Type.MiniGachaHelp);

            // The version list is read last. Then the stored app version string is compared with
            // the built-in one, and the version file is rewritten only when they differ.
            Inst().VersionListLoad();

            // アプリバージョンが違っていたら変更する
            if( m_version.app != "2015111201" ) {
                // Only the app field is replaced. The other version fields keep what VersionLoad
                // read, so FileSave writes them back unchanged.
                m_version.app = "2015111201";
                Inst().FileSave(NAFileSave.Type.Version);
            }
        }

        /// <summary>
        /// ファイルにセーブ
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        public void FileSave(Type type)
        {
            // Same path rule as FileLoad, so a Type saved here is exactly the file FileLoad reads
            // back.
            string path = Application.persistentDataPath + "/save/" + SaveFileName[(int)type];

            // The check is made against the full file path. Directory.CreateDirectory does nothing
            // when the folder already exists, so in effect the save folder is ensured on every
            // write.
            if (Directory.Exists(path) == false)
            {
                // フォルダパス取得
                string dir = Path.GetDirectoryName(path);
                Directory.CreateDirectory(dir);
            }

            // FileMode.Create truncates any earlier file, so a writer that writes nothing leaves
            // an empty file, which the loaders treat as having no data.
            using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                // This encoding applies to writer.Write(string), which VersionSave uses for the
                // length-prefixed app and file strings. Byte arrays from Encoding.UTF8.GetBytes
                // are written as they are.
                using (BinaryWriter writer = new BinaryWriter(fileStream, Encoding.GetEncoding("UTF-8")))
                {
                    switch ((Type)type)
                    {
                        case Type.Version: VersionSave(writer); break;
                        case Type.Option: OptionSave(writer); break;
                        case Type.Menu: MenuSave(writer); break;
                        case Type.MainStory: MainStorySave(writer); break;
                        case Type.Epilogue: EpilogueSave(writer); break;
                        case Type.Sequel: SequelSave(writer); break;
                        case Type.Extra: ExtraSave(writer); break;
                        case Type.Top: TopSave(writer); break;
                        case Type.Collection: CollectionSave(writer); break;
                        case Type.COLLECTION_TAB: CollectionTabSave(writer); break;
                        case Type.SHOP: ShopSave(writer); break;
                        case Type.GACHA: GachaResultSave(writer); break;
                        case Type.GACHA_TIME: GachaTimeSave(writer); break;
                        case Type.MOVIE: MovieSave(writer); break;
                        case Type.CLER_INFO: ClearInfoSave(writer); break;
                        case Type.VoiceGachaHelp: VoiceGachaHelpSave(writer); break;
                        case Type.MiniGachaHelp: MiniGachaHelpSave(writer); break;
                    }

                    writer.Close();
                }
                fileStream.Close();
            }
        }

        /// <summary>
        /// ファイルにセーブ
        /// </summary>
        public void ScriptSave(string id)
        {
			// Each story id has its own file at save/script/<id>.dat. isStoryFinish, ScriptLoad,
			// PrevScriptLoad and setSaveDataToDB all read this same path.
			string path = Application.persistentDataPath + "/save/";
            // スクリプト保存
			path += "script/"+id+".dat";

            if (Directory.Exists(path) == false)
            {
                // フォルダパス取得
                string dir = Path.GetDirectoryName(path);
                Directory.CreateDirectory(dir);
            }

            // Truncating here means that if the ScriptSave writer returns early because scriptData
            // is null, the id's file becomes empty, and the readers skip empty files.
            using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
            {
                using (BinaryWriter writer = new BinaryWriter(fileStream, Encoding.GetEncoding("UTF-8")))
                {
                    this.ScriptSave(writer);

                    writer.Close();
                }
                fileStream.Close();
            }
        }

        /// <summary>
        /// ファイルを削除する
        /// </summary>
        /// <param name="type">ファイルタイプ</param>
        public void FileDelete(Type type)
        {
            // A missing file is not an error. The in-memory data for that Type is left untouched.
            string path = Application.persistentDataPath + "/save/" + SaveFileName[(int)type];
            if (File.Exists(path))
            {
                File.Delete(path);
            }
        }

        /// <summary>
        /// バージョンデータを返す
        /// </summary>
        public Version Version() { return m_version; }

        /// <summary>
        /// オプションデータを返す
        /// </summary>
        public Option Option() { return m_option; }

        /// <summary>
        /// 全体データを返す
        /// </summary>
        public Menu Menu() { return m_menu; }

        /// <summary>
        /// ScriptSaveデータを返す
        /// </summary>
        public ScriptSave ScriptSave() { return m_script; }

        /// <summary>
        /// ガチャ購入時間を返す
        /// </summary>
        public string GachaTime() { return m_gachaTime; }

        /// <summary>
        /// ガチャ購入時間を設定する
        /// </summary>
        public void GachaTime(string time) { m_gachaTime = time; }

        /// <summary>
        /// クリアデータを返す
        /// </summary>
        public List<int> ClerInfo() { return m_clerInfo; }

        /// <summary>
        /// バージョンファイルリストを返す
        /// </summary>
        public VerList VersionList() { return m_ver; }

		// プライベート
        /// <summary>
		/// バージョンデータ読み込み
        /// </summary>
        /// <param name="data">データ</param>
        private void VersionLoad(byte[] data) {
            // Any exception while parsing, such as a short file or a bad length, falls into the
            // catch below, which resets every field to defaults and rewrites the file.
            try{
                if( data != null ) {
                    // The offsets assume the layout written by VersionSave, where
                    // writer.Write(string) puts a one-byte length before a 10-byte string. So app
                    // sits at bytes 1–10, file's length byte at 11, and file at 12–21. This holds
                    // only while both strings are exactly 10 UTF-8 bytes long.
                    m_version.app  = Encoding.UTF8.GetString( data, 1, 10 );
                    m_version.file = Encoding.UTF8.GetString( data, 12, 10 );

                    // 22 is the first byte after the two fixed strings (1 + 10 + 1 + 10). From
                    // here on each field is a 4-byte length followed by that many UTF-8 bytes.
                    int index = 22;

					// uid
					int length = BitConverter.ToInt32(data, index);
					index += 4;
					m_version.uid = Encoding.UTF8.GetString( data, index, length );

					// Example: a uid of 5 bytes starts at 26 (22 + 4), so sno's length field
					// starts at 31.
					index += length;

					// sno
					length = BitConverter.ToInt32(data, index);
					index += 4;
					m_version.sno = Encoding.UTF8.GetString( data, index, length );

					index += length;

					// address
					length = BitConverter.ToInt32(data, index);
					index += 4;
					m_version.address = Encoding.UTF8.GetString( data, index, length );

					index += length;

					// app url
					length = BitConverter.ToInt32(data, index);
					index += 4;
					m_version.app_url = Encoding.UTF8.GetString( data, index, length );

					index += length;

					// db url
					length = BitConverter.ToInt32(data, index);
					index += 4;
					m_version.db_url = Encoding.UTF8.GetString( data, index, length );

                }else{
                    // With no file yet, the defaults are written at once, so the next start finds
                    // a valid version file.
                    m_version.app = "2015111201";
                    m_version.file = "2013111501";
					m_version.uid = string.Empty;
					m_version.sno = string.Empty;
					m_version.address = string.Empty;
					m_version.app_url = "";
					m_version.db_url = "";
                    FileSave(Type.Version);
                }
            }catch( Exception ){
                // Corrupt data is replaced instead of kept, and FileSave overwrites the damaged
                // file with the defaults.
                m_version.app = "2015111201";
                m_version.file = "2013111501";
				m_version.uid = string.Empty;
				m_version.sno = string.Empty;
				m_version.address = string.Empty;
				m_version.app_url = string.Empty;
				m_version.db_url = string.Empty;
                FileSave(Type.Version);
            }
        }

        /// <summary>
        /// バージョンデータ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void VersionSave(BinaryWriter writer) {
            // These two go through the string overload, which writes a 7-bit encoded length prefix
            // and then the text. That prefix is the single byte VersionLoad skips at offsets 0 and
            // 11.
            writer.Write( m_version.app );
            writer.Write( m_version.file );

			// uid
			byte[] uid = Encoding.UTF8.GetBytes(m_version.uid);
			// The remaining fields use an explicit int32 length plus raw bytes, matching the
			// ToInt32 + GetString pairs in VersionLoad.
			writer.Write(uid.Length);
			writer.Write(uid);

			// sno
			byte[] sno = Encoding.UTF8.GetBytes(m_version.sno);
			writer.Write(sno.Length);
			writer.Write(sno);

			// address
			byte[] url = Encoding.UTF8.GetBytes(m_version.address);
			writer.Write(url.Length);
			writer.Write(url);

			// app url
			byte[] app_url = Encoding.UTF8.GetBytes(m_version.app_url);
			writer.Write(app_url.Length);
			writer.Write(app_url);

			// db url
			byte[] db_url = Encoding.UTF8.GetBytes(m_version.db_url);
			writer.Write(db_url.Length);
			writer.Write(db_url);
        }

        /// <summary>
        /// オプションデータ読み込み
        /// </summary>
        /// <param name="data">データ</param>
        private void OptionLoad( byte[] data ) {
            try{
                if( data != null ) {
                    // One byte per setting at fixed offsets 0–4. This matches OptionSave only
                    // while each field is written as a single byte (vib is a bool, which
                    // BinaryWriter writes as one byte).
                    m_option.bgm   = data[0];
                    m_option.se    = data[1];
                    m_option.voice = data[2];
                    // A file shorter than 5 bytes throws on one of these reads. The catch then
                    // applies the same defaults as a missing file, but leaves the file on disk as
                    // it is.
                    m_option.vib   = BitConverter.ToBoolean( data, 3 );
                    m_option.msg   = data[4];
                }else{
                    // Defaults used when there is no option file. Nothing is written back here,
                    // unlike VersionLoad.
                    m_option.bgm   = 2;
                    m_option.se    = 4;
                    m_option.voice = 10;
                    m_option.vib   = true;
                    m_option.msg   = 1;
                }
            }catch( Exception ){
                m_option.bgm   = 2;
                m_option.se    = 4;
                m_option.voice = 10;
                m_option.vib   = true;
                m_option.msg   = 1;
            }
        }

        /// <summary>
        /// オプションデータ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void OptionSave( BinaryWriter writer ) {
            // Order must match OptionLoad: bgm, se, voice, vib, msg.
            writer.Write( m_option.bgm );
            writer.Write( m_option.se );
            writer.Write( m_option.voice );
            writer.Write( m_option.vib );
            writer.Write( m_option.msg );
        }

        /// <summary>
        /// セーブ読み込み
        /// </summary>
        /// <param name="data">データ</param>
        private void MenuLoad( byte[] data ) {
            // The same count-then-pairs format is used by the Menu, MainStory, Epilogue, Sequel,
            // Extra, Top, SHOP and GACHA files: an int32 count, then count entries of int32 key
            // plus one bool byte. Example: two entries take 4 + 2 × 5 = 14 bytes.
            int index = 0;
            try{
                // A fresh dictionary is assigned before parsing, so a missing file gives an empty
                // table. A parse error keeps the entries read before the failure.
                m_menu.menu = new Dictionary<int, bool>();

                if( data != null ) {
                    ////////////////////////////////////////////////////////////////////////
                    // データ数
                    ////////////////////////////////////////////////////////////////////////
                    int cnt = BitConverter.ToInt32( data, index );
                    // Each key/value read advances the offset by 4 and then by 1, matching
                    // BinaryWriter's 4-byte int and 1-byte bool.
                    index += 4;

                    ////////////////////////////////////////////////////////////////////////
                    // データ
                    for(int i=0;i<cnt;i++){
                        // キー
                        int key = BitConverter.ToInt32( data, index );
                        index += 4;
                        
                        // バリュー
						bool flg = BitConverter.ToBoolean( data, index );
						index ++;

						// A key repeated in the file makes Add throw. The catch ends loading at
						// that point, and the entries before it stay.
						m_menu.menu.Add( key, flg );
                    }
                }
            }catch( Exception ){
            }
        }

        /// <summary>
        /// セーブ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void MenuSave( BinaryWriter writer ) {
			// Writes the same count-then-pairs layout MenuLoad reads. Entries come out in the
			// dictionary's enumeration order, and the loader does not depend on that order.
			writer.Write(m_menu.menu.Count);
			foreach (KeyValuePair<int, bool> pair in m_menu.menu) {
				writer.Write( pair.Key);
				writer.Write( pair.Value);
			}
        }

        /// <summary>
        /// MainStoryセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void MainStoryLoad(byte[] data)
		{
			int index = 0;
			try
			{
				// Same format and failure behaviour as MenuLoad, stored in mainStory (file
				// mainStory.dat).
				m_menu.mainStory = new Dictionary<int, bool>();

				if (data != null)
				{
					////////////////////////////////////////////////////////////////////////
					// データ数
					////////////////////////////////////////////////////////////////////////
					int cnt = BitConverter.ToInt32(data, index);
					index += 4;

					////////////////////////////////////////////////////////////////////////
					// データ
					for (int i = 0; i < cnt; i++)
					{
						// キー
						int key = BitConverter.ToInt32(data, index);
						index += 4;

						// バリュー
						bool flg = BitConverter.ToBoolean(data, index);
						index++;

						// A duplicate key here throws into the empty catch and stops the load,
						// leaving the earlier entries.
						m_menu.mainStory.Add(key, flg);
					}
				}
			}
			catch (Exception)
			{
			}
		}

        /// <summary>
        /// MainStoryセーブ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void MainStorySave( BinaryWriter writer ) {
			// Throws if mainStory is null, for example after Release or if this Type was never
			// loaded.
			writer.Write(m_menu.mainStory.Count);
			foreach (KeyValuePair<int, bool> pair in m_menu.mainStory) {
				writer.Write( pair.Key);
				writer.Write( pair.Value);
			}
        }

		/// <summary>
		/// Epilogueセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void EpilogueLoad(byte[] data)
		{
			int index = 0;
			try
			{
				// Same format as MenuLoad, stored in epilogue and read from the file named
				// episode.dat.
				m_menu.epilogue = new Dictionary<int, bool>();

				if (data != null)
				{
					////////////////////////////////////////////////////////////////////////
					// データ数
					////////////////////////////////////////////////////////////////////////
					int cnt = BitConverter.ToInt32(data, index);
					index += 4;

					////////////////////////////////////////////////////////////////////////
					// データ
					for (int i = 0; i < cnt; i++)
					{
						// キー
						int key = BitConverter.ToInt32(data, index);
						index += 4;

						// バリュー
						bool flg = BitConverter.ToBoolean(data, index);
						index++;

						m_menu.epilogue.Add(key, flg);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// Epilogueセーブ書き込み
		/// </summary>
		/// <param name="writer">バイナリ書き込み</param>
		private void EpilogueSave(BinaryWriter writer)
        {
			writer.Write(m_menu.epilogue.Count);
			foreach (KeyValuePair<int, bool> pair in m_menu.epilogue) {
				writer.Write( pair.Key);
				writer.Write( pair.Value);
			}
        }

		/// <summary>
		/// Sequelセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void SequelLoad(byte[] data)
		{
			int index = 0;
			try
			{
				// Same format as MenuLoad, stored in sequel.
				m_menu.sequel = new Dictionary<int, bool>();

				if (data != null)
				{
					////////////////////////////////////////////////////////////////////////
					// データ数
					////////////////////////////////////////////////////////////////////////
					int cnt = BitConverter.ToInt32(data, index);
					index += 4;

					////////////////////////////////////////////////////////////////////////
					// データ
					for (int i = 0; i < cnt; i++)
					{
						// キー
						int key = BitConverter.ToInt32(data, index);
						index += 4;

						// バリュー
						bool flg = BitConverter.ToBoolean(data, index);
						index++;

						m_menu.sequel.Add(key, flg);
					}
				}
			}
			catch (Exception)
			{
			}
		}

        /// <summary>
        /// Sequelセーブ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void SequelSave( BinaryWriter writer ) {
			writer.Write(m_menu.sequel.Count);
			foreach (KeyValuePair<int, bool> pair in m_menu.sequel) {
				writer.Write( pair.Key);
				writer.Write( pair.Value);
			}
        }

		/// <summary>
		/// Extraセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void ExtraLoad(byte[] data)
		{
			int index = 0;
			try
			{
				// Same format as MenuLoad, stored in extra.
				m_menu.extra = new Dictionary<int, bool>();

				if (data != null)
				{
					////////////////////////////////////////////////////////////////////////
					// データ数
					////////////////////////////////////////////////////////////////////////
					int cnt = BitConverter.ToInt32(data, index);
					index += 4;

					////////////////////////////////////////////////////////////////////////
					// データ
					for (int i = 0; i < cnt; i++)
					{
						// キー
						int key = BitConverter.ToInt32(data, index);
						index += 4;

						// バリュー
						bool flg = BitConverter.ToBoolean(data, index);
						index++;

						m_menu.extra.Add(key, flg);
					}
				}
			}
			catch (Exception)
			{
			}
		}

        /// <summary>
        /// Extraセーブ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void ExtraSave( BinaryWriter writer ) {
			writer.Write(m_menu.extra.Count);
			foreach (KeyValuePair<int, bool> pair in m_menu.extra) {
				writer.Write( pair.Key);
				writer.Write( pair.Value);
			}
        }

		/// <summary>
		/// TOPセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void TopLoad(byte[] data)
		{
			int index = 0;
			try
			{
				// Same format as MenuLoad, stored in top.
				m_menu.top = new Dictionary<int, bool>();

				if (data != null)
				{
					////////////////////////////////////////////////////////////////////////
					// データ数
					////////////////////////////////////////////////////////////////////////
					int cnt = BitConverter.ToInt32(data, index);
					index += 4;

					////////////////////////////////////////////////////////////////////////
					// データ
					for (int i = 0; i < cnt; i++)
					{
						// キー
						int key = BitConverter.ToInt32(data, index);
						index += 4;

						// バリュー
						bool flg = BitConverter.ToBoolean(data, index);
						index++;

						m_menu.top.Add(key, flg);
					}
				}
			}
			catch (Exception)
			{
			}
		}

		/// <summary>
		/// TOPセーブ書き込み
		/// </summary>
		/// <param name="writer">バイナリ書き込み</param>
		private void TopSave(BinaryWriter writer)
		{
			writer.Write(m_menu.top.Count);
			foreach (KeyValuePair<int, bool> pair in m_menu.top)
			{
				writer.Write(pair.Key);
				writer.Write(pair.Value);
			}
		}

        /// <summary>
        /// コレクション読み込み
        /// </summary>
        /// <param name="data">データ</param>
        private void CollectionLoad( byte[] data ) {
            int index = 0;

            try{
                // The collection file is nested. It starts with an int32 costume count; each
                // costume has an int32 id and then four count-then-pairs tables in the fixed order
                // still, film, voice, sp.
                m_menu.collection = new Dictionary<int, Collection>();

                if( data != null ) {
                    ////////////////////////////////////////////////////////////////////////
                    // 衣装指定数
                    ////////////////////////////////////////////////////////////////////////
                    int count = BitConverter.ToInt32( data, index );	index += 4;

                    // Example: one costume whose still table is {5:true} and whose other tables
                    // are empty takes 4 + 4 + (4 + 5) + 4 + 4 + 4 = 29 bytes.
                    for( int costume = 0; costume < count; costume ++ ){
                        // 衣装指定 取得
                        int costumeId = BitConverter.ToInt32( data, index );	index += 4;

                        // 衣装指定設定
                        Collection p = new Collection();

						////////////////////////////////////////////////////////////////////////
						// 静止画オープン情報
						{
							// データ数
							int cnt = BitConverter.ToInt32( data, index );	index += 4;

							// データ
							if( cnt != 0 ){
								// A count of 0 skips the loop, and the offset has already moved
								// past the 4-byte count.
								for(int i = 0; i < cnt; i++){
									// キー
									int key = BitConverter.ToInt32( data, index );	index += 4;

									// バリュー
									bool flg = BitConverter.ToBoolean( data, index );	index++;

									// p.still must already exist on a new Collection. If Add
									// throws, the catch stops the load, and the costume being
									// built is not added.
									p.still.Add( key, flg );
								}
							}
						}

						////////////////////////////////////////////////////////////////////////
						// アニメ＆ムービーオープン情報
						{
							// データ数
							int cnt = BitConverter.ToInt32( data, index );	index += 4;

							// データ
							if( cnt != 0 ){
								for(int i = 0; i < cnt; i++){
									// キー
									int key = BitConverter.ToInt32( data, index );	index += 4;

									// バリュー
									bool flg = BitConverter.ToBoolean( data, index );	index++;

									p.film.Add( key, flg );
								}
							}
						}

						////////////////////////////////////////////////////////////////////////
						// ボイスオープン情報
						{
							// データ数
							int cnt = BitConverter.ToInt32( data, index );	index += 4;

							// データ
							if( cnt != 0 ){
								for(int i = 0; i < cnt; i++){
									// キー
									int key = BitConverter.ToInt32( data, index );	index += 4;

									// バリュー
									bool flg = BitConverter.ToBoolean( data, index );	index++;

									p.voice.Add( key, flg );
								}
							}
						}

						////////////////////////////////////////////////////////////////////////
						// SPオープン情報
						{
							// データ数
							int cnt = BitConverter.ToInt32( data, index );	index += 4;

							// データ
							if( cnt != 0 ){
								for(int i = 0; i < cnt; i++){
									// キー
									int key = BitConverter.ToInt32( data, index );	index += 4;

									// バリュー
									bool flg = BitConverter.ToBoolean( data, index );	index++;

									p.sp.Add( key, flg );
								}
							}
						}

						////////////////////////////////////////////////////////////////////////
						// コレクション設定
						m_menu.collection.Add( costumeId, p );
						////////////////////////////////////////////////////////////////////////
                    }
                }
            }catch( Exception ){
            }
        }

        /// <summary>
        /// コレクションセーブ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void CollectionSave( BinaryWriter writer ) {
			////////////////////////////////////////////////////////////////////////
			// 衣装指定数
			writer.Write(m_menu.collection.Count);
			// Tables are written in the same still, film, voice, sp order CollectionLoad reads,
			// each as its count followed by key/bool pairs.
			foreach (KeyValuePair<int, Collection> collection in m_menu.collection) {
				// 衣装指定
				Collection p = collection.Value;
				// 衣装指定 データ作成
				writer.Write( collection.Key);

				////////////////////////////////////////////////////////////////////////
				// 静止画情報
				if( p.still != null ) {
					// The count goes out before the pairs so that the loader knows how many 5-byte
					// entries follow.
					writer.Write(p.still.Count);
					// データ
					foreach (KeyValuePair<int, bool> still in p.still) {
						writer.Write( still.Key);
						writer.Write( still.Value);
					}
				}

				////////////////////////////////////////////////////////////////////////
				// アニメ＆ムービー情報
				if( p.film != null ) {
					writer.Write(p.film.Count);
					// データ
					foreach (KeyValuePair<int, bool> film in p.film) {
						writer.Write( film.Key);
						writer.Write( film.Value);
					}
				}

				////////////////////////////////////////////////////////////////////////
				// ボイス情報
				if( p.voice != null ) {
					writer.Write(p.voice.Count);
					// データ
					foreach (KeyValuePair<int, bool> voice in p.voice) {
						writer.Write( voice.Key);
						writer.Write( voice.Value);
					}
				}

				////////////////////////////////////////////////////////////////////////
				// special情報
				if( p.sp != null ) {
					writer.Write(p.sp.Count);
					// データ
					foreach (KeyValuePair<int, bool> sp in p.sp) {
						writer.Write( sp.Key);
						writer.Write( sp.Value);
					}
				}
			}
        }

		/// <summary>
		/// コレクションタブセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void CollectionTabLoad(byte[] data)
		{
			int index = 0;

			try
			{
				// Same nesting as CollectionLoad but with one table per costume: int32 costume
				// count, then per costume an int32 id and one count-then-pairs tab table.
				m_menu.collectionTab = new Dictionary<int, CollectionTab>();

				if( data != null ) {
					////////////////////////////////////////////////////////////////////////
					// 衣装指定数
					////////////////////////////////////////////////////////////////////////
					int count = BitConverter.ToInt32( data, index );	index += 4;

					for( int costume = 0; costume < count; costume ++ ){
						// 衣装指定 取得
						int costumeId = BitConverter.ToInt32( data, index );	index += 4;

						// 衣装指定設定
						CollectionTab p = new CollectionTab();

						////////////////////////////////////////////////////////////////////////
						// タブ情報
						{
							// データ数
							int cnt = BitConverter.ToInt32( data, index );	index += 4;

							// データ
							if( cnt != 0 ){
								for(int i = 0; i < cnt; i++){
									// キー
									int key = BitConverter.ToInt32( data, index );	index += 4;

									// バリュー
									bool flg = BitConverter.ToBoolean( data, index );	index++;

									p.tab.Add( key, flg );
								}
							}
						}

						////////////////////////////////////////////////////////////////////////
						// コレクション設定
						m_menu.collectionTab.Add( costumeId, p );
						////////////////////////////////////////////////////////////////////////
					}
				}
			}catch( Exception ){
			}
		}

		/// <summary>
		/// コレクションタブセーブ書き込み
		/// </summary>
		/// <param name="writer">バイナリ書き込み</param>
		private void CollectionTabSave(BinaryWriter writer)
		{
			////////////////////////////////////////////////////////////////////////
			// 衣装指定数
			writer.Write(m_menu.collectionTab.Count);
			// Each costume is written as its id followed by its tab table, the order
			// CollectionTabLoad expects.
			foreach (KeyValuePair<int, CollectionTab> collection in m_menu.collectionTab) {

				// 衣装指定
				CollectionTab p = collection.Value;
				// 衣装指定 データ作成
				writer.Write( collection.Key);

				////////////////////////////////////////////////////////////////////////
				// タブ情報
				if( p.tab != null ) {
					writer.Write(p.tab.Count);
					// データ
					foreach (KeyValuePair<int, bool> tab in p.tab) {
						writer.Write( tab.Key);
						writer.Write( tab.Value);
					}
				}
			}        
		}

		/// <summary>
		/// SHOPセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void ShopLoad( byte[] data ) {
			int index = 0;
			try{
				// Same format as MenuLoad, stored in shop.
				m_menu.shop = new Dictionary<int, bool>();

				if( data != null ) {
					////////////////////////////////////////////////////////////////////////
					// データ数
					////////////////////////////////////////////////////////////////////////
					int cnt = BitConverter.ToInt32( data, index );
					index += 4;

					////////////////////////////////////////////////////////////////////////
					// データ
					for(int i=0;i<cnt;i++){
						// キー
						int key = BitConverter.ToInt32( data, index );
						index += 4;

						// バリュー
						bool flg = BitConverter.ToBoolean( data, index );
						index ++;

						m_menu.shop.Add( key, flg );
					}
				}
			}catch( Exception ){
			}
		}

		/// <summary>
		/// SHOPセーブ書き込み
		/// </summary>
		/// <param name="writer">バイナリ書き込み</param>
		private void ShopSave( BinaryWriter writer ) {
			writer.Write(m_menu.shop.Count);
			foreach (KeyValuePair<int, bool> pair in m_menu.shop) {
				writer.Write( pair.Key);
				writer.Write( pair.Value);
			}
		}

		/// <summary>
		/// GACHAセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void GachaResultLoad( byte[] data ) {
			int index = 0;
			try{
				// Same format as MenuLoad, stored in gacha.
				m_menu.gacha = new Dictionary<int, bool>();

				if( data != null ) {
					////////////////////////////////////////////////////////////////////////
					// データ数
					////////////////////////////////////////////////////////////////////////
					int cnt = BitConverter.ToInt32( data, index );
					index += 4;

					////////////////////////////////////////////////////////////////////////
					// データ
					for(int i=0;i<cnt;i++){
						// キー
						int key = BitConverter.ToInt32( data, index );
						index += 4;

						// バリュー
						bool flg = BitConverter.ToBoolean( data, index );
						index ++;

						m_menu.gacha.Add( key, flg );
					}
				}
			}catch( Exception ){
			}
		}

		/// <summary>
		/// GACHAセーブ書き込み
		/// </summary>
		/// <param name="writer">バイナリ書き込み</param>
		private void GachaResultSave( BinaryWriter writer ) {
			writer.Write(m_menu.gacha.Count);
			foreach (KeyValuePair<int, bool> pair in m_menu.gacha) {
				writer.Write( pair.Key);
				writer.Write( pair.Value);
			}
		}

		/// <summary>
		/// GachaTimeセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void GachaTimeLoad( byte[] data ) {
			int index = 0;
			try{
				// Unlike the other loaders, this one also skips an empty file, and m_gachaTime
				// keeps its previous value in that case.
				if( data != null && data.Length > 0 ) {
					////////////////////////////////////////////////////////////////////////
					// データ数
					////////////////////////////////////////////////////////////////////////
					int cnt = BitConverter.ToInt32( data, index );
					index += 4;
                    // Example: a stored 19-byte string has a length field of 19 and is read from
                    // bytes 4–22. A zero length gives an empty string.
                    m_gachaTime = Encoding.UTF8.GetString( data, index, cnt );
				}
			}catch( Exception ){
			}
		}

		/// <summary>
		/// GachaTimeセーブ書き込み
		/// </summary>
		/// <param name="writer">バイナリ書き込み</param>
		private void GachaTimeSave( BinaryWriter writer ) {
            // Written as int32 byte count plus UTF-8 bytes, which is what GachaTimeLoad reads
            // back.
            var tGacha = Encoding.UTF8.GetBytes( m_gachaTime );
            writer.Write(tGacha.Length);
            writer.Write(tGacha);
		}
		
        /// <summary>
        /// ムービーセーブ読み込み
        /// </summary>
        /// <param name="data">データ</param>
        private void MovieLoad( byte[] data ) {
            // Without a file, the movie flag defaults to true. A read error keeps whichever value
            // was set last.
            m_menu.movie = true;

            try{
                if( data != null ) {
                    // Only the first byte is read; it is the single bool MovieSave writes.
                    m_menu.movie = BitConverter.ToBoolean( data, 0 );
                }
            }catch( Exception ){
            }
        }

        /// <summary>
        /// ムービーセーブ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void MovieSave( BinaryWriter writer ) {
            writer.Write( m_menu.movie );
        }

        /// <summary>
        /// VoiceGachaHelpセーブ読み込み
        /// </summary>
        /// <param name="data">データ</param>
        private void VoiceGachaHelpLoad( byte[] data ) {
            try{
                if( data != null ) {
                    // There is no default here. If the file is missing, voicegachaHelp keeps
                    // whatever Menu already held.
                    m_menu.voicegachaHelp = BitConverter.ToBoolean( data, 0 );
                    NADebug.Log("voicegachaHelp:"+m_menu.voicegachaHelp);
                }
            }catch( Exception ){
            }
        }

        /// <summary>
        /// VoiceGachaHelpセーブ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void VoiceGachaHelpSave( BinaryWriter writer ) {
            writer.Write( m_menu.voicegachaHelp );
        }

        /// <summary>
        /// MiniGachaHelpセーブ読み込み
        /// </summary>
        /// <param name="data">データ</param>
        private void MiniGachaHelpLoad( byte[] data ) {
            try{
                if( data != null ) {
                    // Same as the voice gacha help flag: one bool at offset 0, and no change when
                    // the file is absent.
                    m_menu.minigachaHelp = BitConverter.ToBoolean( data, 0 );
                    NADebug.Log("minigachaHelp:"+m_menu.minigachaHelp);
                }
            }catch( Exception ){
            }
        }

        /// <summary>
        /// MiniGachaHelpセーブ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void MiniGachaHelpSave( BinaryWriter writer ) {
            writer.Write( m_menu.minigachaHelp );
        }

		/// <summary>
		/// ClearInfoセーブ読み込み
		/// </summary>
		/// <param name="data">データ</param>
		private void ClearInfoLoad( byte[] data ) {
			int index = 0;
			try{
				// Format is an int32 count followed by that many int32 ids.
				if( data != null ) {
					////////////////////////////////////////////////////////////////////////
					// データ数
					////////////////////////////////////////////////////////////////////////
					int cnt = BitConverter.ToInt32( data, index );
					index += 4;

					////////////////////////////////////////////////////////////////////////
					// データ
					for(int i=0;i<cnt;i++){
						// バリュー
						int id = BitConverter.ToInt32( data, index );
						index += 4;

                        // Ids are appended to the existing list, so calling ClearInfoLoad twice
                        // leaves each id in the list twice.
                        m_clerInfo.Add( id );
					}
				}
			}catch( Exception ){
			}
		}

		/// <summary>
		/// ClearInfoセーブ書き込み
		/// </summary>
		/// <param name="writer">バイナリ書き込み</param>
		private void ClearInfoSave( BinaryWriter writer ) {
			// Writes the same count-then-ids layout, in list order.
			writer.Write(m_clerInfo.Count);
            for(int i = 0; i < m_clerInfo.Count; i++)
			{
                writer.Write( m_clerInfo[i] );
			}
		}

        // バージョンリスト保存
        public void VersionListSave() {
            string path = string.Empty; 
            path = Application.persistentDataPath + "/";
            // リストパス
            path += "save/ver.txt";

            // 出力
            StreamWriter sw = new StreamWriter( path, false, Encoding.GetEncoding("utf-8") );

            // The list is written as text line by line with one object per array entry, in the
            // shape VersionListLoad decodes with JSON.JsonDecode. StreamWriter with append false
            // replaces the old file.
            sw.WriteLine("{");
            sw.WriteLine("\t\"ver\" : \"" + m_ver.ver + "\",");
            sw.WriteLine("\t\"master\" : [");
            if(m_ver.master != null)
            {
                for(int i=0;i<m_ver.master.Count;i++)
                {
                    // マスターはパス付きのファイル名
                    string file = Path.GetFileName(m_ver.master[i]);
                    // Only the file name part of each master path is stored, so VersionListLoad
                    // gets bare names back, not the original paths.
                    sw.WriteLine("\t\t{\"fn\":\""+file+"\"},");
                }
            }
            sw.WriteLine("\t],");


            sw.WriteLine("\t\"animefilm\" : [");
            if(m_ver.film != null)
            {
                for(int i=0;i<m_ver.film.Count;i++)
                {
                    // film, cd, still and story entries each keep a ver and an fn (name) field.
                    // VersionListLoad reads them into FileData in the same way.
                    sw.WriteLine("\t\t{\"ver\":\""+m_ver.film[i].ver+"\", \"fn\":\""+m_ver.film[i].name+"\"},");
                }
            }
            sw.WriteLine("\t],");

            sw.WriteLine("\t\"cd\" : [");
            if(m_ver.cd != null)
            {
                for(int i=0;i<m_ver.cd.Count;i++)
                {
                    sw.WriteLine("\t\t{\"ver\":\""+m_ver.cd[i].ver+"\", \"fn\":\""+m_ver.cd[i].name+"\"},");
                }
            }
            sw.WriteLine("\t],");

            sw.WriteLine("\t\"still\" : [");
            if(m_ver.still != null)
            {
                for(int i=0;i<m_ver.still.Count;i++)
                {
                    sw.WriteLine("\t\t{\"ver\":\""+m_ver.still[i].ver+"\", \"fn\":\""+m_ver.still[i].name+"\"},");
                }
            }
            sw.WriteLine("\t],");

            sw.WriteLine("\t\"story\" : [");
            if(m_ver.story != null)
            {
                for(int i=0;i<m_ver.story.Count;i++)
                {
                    sw.WriteLine("\t\t{\"ver\":\""+m_ver.story[i].ver+"\", \"fn\":\""+m_ver.story[i].name+"\"},");
                }
            }
            sw.WriteLine("\t],");

            sw.WriteLine("}");

            // The writer is closed explicitly, which flushes the text to disk.
            sw.Close();
        }

        // バージョンリスト読み込み
        public void VersionListLoad() {
            string path = string.Empty; 
            path = Application.persistentDataPath + "/";
            // リストパス
            path += "save/ver.txt";

			// リストクリア
			VersionListClear();
            // 初期化
            m_ver = new VerList();  // 全体
            // All five lists exist even when there is no ver.txt or the decode fails, so callers
            // of VersionList() can enumerate them without null checks.
            m_ver.master = new List<string>();
            m_ver.film   = new List<FileData>();
            m_ver.cd     = new List<FileData>();
            m_ver.still  = new List<FileData>();
            m_ver.story  = new List<FileData>();

			// ファイルがなかったら戻る
			if( !File.Exists(path) ) return;

            // ここから読んでいく
            string json = string.Empty;

            // 読み込み
            using( StreamReader sr = new StreamReader( path, Encoding.GetEncoding("utf-8") ) )
            {
                // Reading stops at the end of the file. The whole text is handed to the JSON
                // decoder at once.
                json = sr.ReadToEnd();
            }

            // JSONデコード
            Hashtable hashlist = JSON.JsonDecode( json ) as Hashtable;
            // When the text does not decode to an object, the method returns with the empty lists
            // set up above.
            if( hashlist == null ) return;

            // 全体ハッシュ取得
            m_ver.ver = hashlist["ver"].ToString();

            // master
            if( hashlist["master"] != null ){
                // Each master element must be an object with an "fn" key. A missing "ver" key at
                // the top, or a missing "fn", makes ToString throw, and nothing here catches it.
                ArrayList masterList = hashlist["master"] as ArrayList;
                foreach ( Hashtable master in masterList )
                {
                    string file = master["fn"].ToString();
                    m_ver.master.Add(file);
                }
            }

            // film
            if( hashlist["animefilm"] != null ){
                ArrayList filmList = hashlist["animefilm"] as ArrayList;
                // The film, cd, still and story sections are parsed the same way, each element
                // becoming a FileData with ver and name.
                foreach ( Hashtable item in filmList )
                {
                    FileData file = new FileData();
                    file.ver  = item["ver"].ToString();
                    file.name = item["fn"].ToString();
                    m_ver.film.Add(file);
                }
            }

            // cd
            if( hashlist["cd"] != null ){
                ArrayList cdList = hashlist["cd"] as ArrayList;
                foreach ( Hashtable item in cdList )
                {
                    FileData file = new FileData();
                    file.ver  = item["ver"].ToString();
                    file.name = item["fn"].ToString();
                    m_ver.cd.Add(file);
                }
            }

            // still
            if( hashlist["still"] != null ){
                ArrayList stillList = hashlist["still"] as ArrayList;
                foreach ( Hashtable item in stillList )
                {
                    FileData file = new FileData();
                    file.ver  = item["ver"].ToString();
                    file.name = item["fn"].ToString();
                    m_ver.still.Add(file);
                }
            }

            // story
            if( hashlist["story"] != null ){
                ArrayList storyList = hashlist["story"] as ArrayList;
                foreach ( Hashtable item in storyList )
                {
                    FileData file = new FileData();
                    file.ver  = item["ver"].ToString();
                    file.name = item["fn"].ToString();
                    m_ver.story.Add(file);
                }
            }
        }

		private void VersionListClear(){
			// Empties each list before dropping it, so any caller still holding one of these lists
			// sees it empty.
			if (m_ver != null)
			{
				if( m_ver.master != null )
				{
					m_ver.master.Clear();
					m_ver.master = null;
				}
				if( m_ver.film != null )
				{
					m_ver.film.Clear();
					m_ver.film = null;
				}
				if( m_ver.cd != null )
				{
					m_ver.cd.Clear();
					m_ver.cd = null;
				}
				if( m_ver.still != null )
				{
					m_ver.still.Clear();
					m_ver.still = null;
				}
				if( m_ver.story != null )
				{
					m_ver.story.Clear();
					m_ver.story = null;
				}
                m_ver = null;
			}
		}
		
		// *******
		// ストーリー
		// *******

		/// <summary>
		/// 一番：共通
		/// </summary>
		public int getNo()
        {
            // Returns the value set by the last isStoryFinish call, which is 1 when there was no
            // file.
            return m_no;
        }

		/// <summary>
		/// 部：共通
		/// </summary>
		public int getPart(){
			return m_part;
		}

		/// <summary>
		/// ストーリー終了情報取得
		/// </summary>
		public bool isStoryFinish( string id )
        {
			string path = Application.persistentDataPath + "/save/";
			// スクリプト保存
			path += "script/"+id+".dat";

			byte[] data = null;
			int index = 0;

			// Both values are reset before the file check, so a missing file leaves them at 1.
			m_no = 1;
			m_part = 1;

            bool flg = false;

			// A missing file counts as not finished.
			if( File.Exists(path) ) {
				data = File.ReadAllBytes( path );
			}else{
				return false;
			}

            // This walks the script file layout written by ScriptSave without keeping most fields:
            // 9 single bytes, the label (int32 length plus bytes), no and type bytes, four int32
            // fields, then the finish bool. An empty file returns false.
            if( data.Length > 0 ) {
                // 主人公情報　見ていらない
                index++;

                // 種類　見ていらない
                index++;
                
                // 一番
                m_no = data[index];
                    
                // No is at byte 2 and Part at byte 3. Heroine and Kind before them are skipped.
                index ++;

                // 部
                m_part = data[index];
                
                index ++;

                // 支部　見ていらない
                index ++;
                
                // 次回一番　見ていらない
                index ++;

                // 次回部　見ていらない
                index ++;

                // 次回支部　見ていらない
                index ++;

                // 表示フラグ
                index ++;

                // LABEL
                int length = BitConverter.ToInt32(data, index);
                index += 4;

                // Skipping the label by its stored length keeps the later fixed fields aligned.
                // Example: a 3-byte label puts no at 16 and the finish flag at 34.
                index += length;

                // NO
                index ++;

                // TYPE
                index ++;

                // ID
                index += 4;

                // CNT
                index += 4;

                // LINE
                index += 4;

                // STATE
                index += 4;

                // Finish
                flg = BitConverter.ToBoolean(data, index);
            }

			// Returns the finish flag from the file, or false when there was nothing to read.
			return flg;
		}
		
        /// <summary>
        /// ファイルから読み込み
        /// </summary>
        public void ScriptLoad( string id ) {
			string path = Application.persistentDataPath + "/save/";
			// スクリプト保存
			path += "script/"+id+".dat";
			
			byte[] data = null;
			int index = 0;
			
			// All containers are rebuilt before the file check, so a missing or empty file still
			// leaves non-null, empty scriptData, param.sel and log for ScriptSave and
			// PrevScriptLoad.
			m_script.scriptData = new ScriptPlayData();

			m_script.param = new Select();
			m_script.param.sel = new Dictionary<string, int>();
			
			m_script.log = new List<string>();


            // 初期化
			m_script.scriptData.label = string.Empty;
            // A missing file leaves the display flag at 255, the label empty, and finish and
            // voiceType false.
            m_script.scriptData.flg = (byte)255;
            m_script.scriptData.finish = false;
            m_script.scriptData.voiceType = false;

			// Nothing below is wrapped in try/catch. A truncated file throws to the caller, and
			// the fields read up to that point stay set.
			if( File.Exists(path) ) {
				data = File.ReadAllBytes( path );
			}else{
				return;
			}
			
            // Field order follows the ScriptSave writer exactly. The first nine bytes are Heroine,
            // Kind, No, Part, Branch, NextNo, NextPart, NextBranch and flg.
            if( data.Length > 0 ) {
                // 主人公情報
                m_script.scriptData.Heroine = data[index];
                index ++;

                // 種類
                m_script.scriptData.Kind = data[index];
                index ++;
                
                // 一番
                m_script.scriptData.No = data[index];
                    
                index ++;

                // 部
                m_script.scriptData.Part = data[index];
                
                index ++;

                // 支部
                m_script.scriptData.Branch = data[index];
                index ++;
                
                // 次回一番
                m_script.scriptData.NextNo = data[index];
                index ++;

                // 次回部
                m_script.scriptData.NextPart = data[index];
                index ++;

                // 次回支部
                m_script.scriptData.NextBranch = data[index];
                index ++;

                // 表示フラグ
                m_script.scriptData.flg = data[index];
                index ++;

                // LABEL
                int length = BitConverter.ToInt32(data, index);
                index += 4;
                // The label bytes start at offset 13, after 9 single bytes and the 4-byte length.
                m_script.scriptData.label = Encoding.UTF8.GetString(data, index, length);

                // Everything after the label is found relative to its length, so a wrong length
                // shifts every later field.
                index += length;

                // NO
                m_script.scriptData.no = data[index];
                index ++;

                // TYPE
                m_script.scriptData.type = data[index];
                index ++;

                // ID
                m_script.scriptData.id = BitConverter.ToInt32(data, index); ;
                index += 4;

                // CNT
                m_script.scriptData.cnt = BitConverter.ToInt32(data, index); ;
                index += 4;

                // LINE
                m_script.scriptData.line = BitConverter.ToInt32(data, index); 
                index += 4;

                // STATE
                m_script.scriptData.state = BitConverter.ToInt32(data, index); 
                index += 4;

                // Finish
                m_script.scriptData.finish = BitConverter.ToBoolean(data, index); 
                index ++;

                // VoiceType
                m_script.scriptData.voiceType = BitConverter.ToBoolean(data, index); 
                index ++;

                // tagData
                // 要素数
				int tagLength = BitConverter.ToInt32(data, index);
				index += 4;

                // A new list is always created here, so after a successful read tagData is never
                // null, even when its stored count is 0.
                m_script.scriptData.tagData = new List<string>();
                 
				// Each tag is an int32 byte length followed by UTF-8 bytes, in the order saved.
				for(int cnt = 0; cnt < tagLength; cnt++)
				{
					length = BitConverter.ToInt32(data, index);
		            index += 4;
                    
					string text = Encoding.UTF8.GetString(data, index, length);
					index += length;
                    m_script.scriptData.tagData.Add(text);
				}



                // param
                // 要素数
                int seCount = BitConverter.ToInt32(data, index);
                index += 4;
                
				// Each selection entry is a length-prefixed UTF-8 key followed by an int32 value.
				for(int cnt = 0; cnt < seCount; cnt++)
				{
					length = BitConverter.ToInt32(data, index);
					index += 4;
					string text = Encoding.UTF8.GetString(data, index, length);
					index += length;
                    int zokusei = BitConverter.ToInt32(data, index);
                    index += 4;
                    
                    // A key that appears twice makes Add throw ArgumentException, and this method
                    // does not catch it.
                    m_script.param.sel.Add( text, zokusei );
				}

                // log
                // 要素数
                 seCount = BitConverter.ToInt32(data, index);
                index += 4;
                 
				// Log lines use the same length-plus-bytes encoding as tags.
				for(int cnt = 0; cnt < seCount; cnt++)
				{
					length = BitConverter.ToInt32(data, index);
					index += 4;
					string text = Encoding.UTF8.GetString(data, index, length);
					index += length;
                    
                    m_script.log.Add( text );
				}
            }
        }

        /// <summary>
        /// ファイルから読み込み
        /// </summary>
        public void PrevScriptLoad( string id ) {
			string path = Application.persistentDataPath + "/save/";
			// スクリプト保存
			path += "script/"+id+".dat";
			
			byte[] data = null;
			int index = 0;
			
			// param.sel must already exist, as built by ScriptLoad or getSaveDataFromDB. Otherwise
			// the method returns without reading.
			if( m_script.param == null ) return;
			if( m_script.param.sel == null ) return;
			
			if( File.Exists(path) ) {
				data = File.ReadAllBytes( path );
			}else{
				return;
			} 
			
            // Uses scriptData, so it must not be null. Only No, Part and the selections are taken;
            // other fields are skipped by size. The finish and voiceType bytes are skipped here,
            // unlike in isStoryFinish.
            if( data.Length > 0 ) {
                // 主人公情報 使わないのでスキップ
                index ++;

                // 種類 使わないのでスキップ
                index ++;
                
                // 一番
                m_script.scriptData.No = data[index];
                // Overwrites the current No and Part with those of the previous file, so the
                // current scriptData reports the earlier story position.
                index ++;

                // 部
                m_script.scriptData.Part = data[index];
                index ++;

                // 支部 使わないのでスキップ
                index ++;

                // 次回一番 使わないのでスキップ
                index ++;

                // 次回部 使わないのでスキップ
                index ++;

                // 次回支部 使わないのでスキップ
                index ++;

                // 表示フラグ 使わないのでスキップ
                index ++;

                // LABEL
                int length = BitConverter.ToInt32(data, index);
                index += 4;

                // The label and tags are skipped by their stored lengths only to reach the
                // selection table.
                index += length;

                // NO 使わないのでスキップ
                index ++;

                // TYPE 使わないのでスキップ
                index ++;

                // ID 使わないのでスキップ
                index += 4;

                // CNT 使わないのでスキップ
                index += 4;

                // LINE 使わないのでスキップ
                index += 4;

                // STATE 使わないのでスキップ
                index += 4;

                // Finish 使わないのでスキップ
                index ++;

                // VoiceType 使わないのでスキップ
                index ++;

                // tagData
                // 要素数
				int tagLength = BitConverter.ToInt32(data, index);
				index += 4;

				// Tag strings are decoded and thrown away; only the offset matters.
				for(int cnt = 0; cnt < tagLength; cnt++)
				{
					length = BitConverter.ToInt32(data, index);
		            index += 4;

					string text = Encoding.UTF8.GetString(data, index, length);
					index += length;
				}

                // param
                // 要素数
                int seCount = BitConverter.ToInt32(data, index);
                index += 4;
                
				for(int cnt = 0; cnt < seCount; cnt++)
				{
					length = BitConverter.ToInt32(data, index);
					index += 4;
					string text = Encoding.UTF8.GetString(data, index, length);
					index += length;
                    int zokusei = BitConverter.ToInt32(data, index);
                    index += 4;
                    
                    // Merges the previous file's selections into the current ones. A key already
                    // present makes Add throw, and the exception reaches the caller.
                    m_script.param.sel.Add( text, zokusei );
				}
            }
        }
        /// <summary>
        /// セーブ書き込み
        /// </summary>
        /// <param name="writer">バイナリ書き込み</param>
        private void ScriptSave( BinaryWriter writer ) {
            int cnt;

            int count = 0;

			// With no scriptData nothing is written at all, so the file opened by ScriptSave(id)
			// ends up empty.
			if( m_script.scriptData == null ) return;

            // 主人公情報
            writer.Write(m_script.scriptData.Heroine);
            // 種類
            writer.Write(m_script.scriptData.Kind);
            // 一番
            writer.Write(m_script.scriptData.No);
            // 部
            writer.Write(m_script.scriptData.Part);
            // 支部
            writer.Write(m_script.scriptData.Branch);
            // 次回一番
            writer.Write(m_script.scriptData.NextNo);
            // 次回部
            writer.Write(m_script.scriptData.NextPart);
            // 次回支部
            writer.Write(m_script.scriptData.NextBranch);
            // 表示フラグ
            writer.Write(m_script.scriptData.flg);
            // LABEL
            byte[] label = Encoding.UTF8.GetBytes( m_script.scriptData.label );
            // Label is stored as int32 byte length plus UTF-8 bytes, the form every reader skips
            // or decodes.
            writer.Write(label.Length);
            writer.Write( label );
            // NO
            writer.Write(m_script.scriptData.no);
            // TYPE
            writer.Write(m_script.scriptData.type);
            // ID
            writer.Write(m_script.scriptData.id);
            // CNT
            writer.Write(m_script.scriptData.cnt);
            // LINE
            writer.Write(m_script.scriptData.line);
            // STATE
            writer.Write(m_script.scriptData.state);
            // finish
            writer.Write(m_script.scriptData.finish);
            // voiceType
            writer.Write(m_script.scriptData.voiceType);

			// tagData
			if( m_script.scriptData.tagData != null )
			{
				// Count goes first, then each tag as length plus bytes. A null list is written as
				// a count of 0 so the readers stay aligned.
				writer.Write(m_script.scriptData.tagData.Count);

				for(int i=0;i<m_script.scriptData.tagData.Count;i++)
				{
					byte[] text = Encoding.UTF8.GetBytes( m_script.scriptData.tagData[i] );
                    
					writer.Write(text.Length);
					writer.Write( text );
				}
			}else{
                // ない
				writer.Write(count);
			}

			// Param
			if( m_script.param != null ) {
				// Both param and param.sel must exist for the table to be written.
				if( m_script.param.sel != null ) {
					// Each entry is written as key length, key bytes and an int32 value, the
					// triple the readers parse.
					writer.Write(m_script.param.sel.Count);
					foreach (KeyValuePair<string, int> pair in m_script.param.sel) {
									
						byte[] text = Encoding.UTF8.GetBytes(pair.Key);
						
						writer.Write(text.Length);
						writer.Write(text);
	                    writer.Write(pair.Value );
					}
				}
			}else{
                // ない
				writer.Write(count);
			}
            
			// Log
			if( m_script.log != null )
			{
				// Log lines are written as a count followed by length-prefixed strings. A null log
				// falls back to the zero count below.
				writer.Write(m_script.log.Count);
				
				for(cnt=0;cnt<m_script.log.Count;cnt++)
				{
					byte[] text = Encoding.UTF8.GetBytes( m_script.log[cnt] );
					
					writer.Write(text.Length);
					writer.Write( text );
				}
			}else{
                // ない
				writer.Write(count);
			}

            // Called only after a full write, not on the early return for missing scriptData.
            NAUtil.setSaveDataUpdate(true);
        }

		/// <summary>
		/// セーブデータを取得する（スキップ時に使用）
		/// </summary>
		/// <param name="id">台詞のファイル名</param>
		/// <param name="nNo">1番</param>
		/// <param name="nPart">部</param>
		/// <param name="nBranch">支部</param>
		/// <param name="strSaveData">選択肢</param>
		/// <param name="bFinished">終了</param>
		public void getSaveDataFromDB( string id, int nNo, int nPart, int nBranch, string strSaveData, bool bFinished )
		{
			// Takes the story master list and picks the main story (storytype 0) and epilogue
			// (storytype 1) entries, which are needed to map id to a script file name.
			List<StoryMst> tStoryMst = DataBase.Inst().Master().Story();
			StoryMst tMaster = null;
			StoryMst tStoryMst_epi = null;
			
			// 先にストーリーを探す
            int i;
			int cnt = 0;
			// The loop stops after the second match of either type. It returns one entry of each
			// only when the first two matches found are one type 0 and one type 1.
			for( i = 0; i < tStoryMst.Count; ++i )
			{
				if(tStoryMst[i].storytype == 0)
				{
					tMaster = tStoryMst[i];
					cnt++;
				}

				if( tStoryMst[i].storytype == 1 )
				{
					tStoryMst_epi = tStoryMst[ i ];
					cnt++;
				}

				// If fewer than two matches exist, the loop runs to the end and keeps the last
				// match found for each type.
				if( cnt >= 2 ) break;
			}
            
            // メインストーリーかエピローグから探す
            string filename = string.Empty;
			// The main story is checked first. id must be in one of the two lists; otherwise
			// filename stays empty and the Substring calls below throw
			// ArgumentOutOfRangeException.
			if( tMaster.storyList.ContainsKey(id) )
            {
				filename = tMaster.storyList[id].scriptfile;
            }else if( tStoryMst_epi.storyList.ContainsKey(id) )
            {
				filename = tStoryMst_epi.storyList[id].scriptfile;
			}

			// キャラ
			string charaword = filename.Substring( 0, 3 );

			// 種類
			string kindword = filename.Substring( filename.Length - 3, 3 );
			
			// 取得
			int nChara = NAUtil.GetScriptCharaID( charaword );
			// The first three and the last three characters of the script file name are turned
			// into numeric ids by NAUtil. nChara also selects the selection key format below.
			int nKind  = NAUtil.GetScriptKindID ( kindword );
			
			int index = 0;
			
			// Fresh containers replace whatever was loaded before, so the rebuilt state comes only
			// from the arguments.
			m_script.scriptData = new ScriptPlayData();
			
			m_script.param = new Select();
			m_script.param.sel = new Dictionary<string, int>();
			
			m_script.log = new List<string>();
			
			
			// 初期化
			m_script.scriptData.Heroine			= (byte)nChara;
			// The byte casts keep only the low 8 bits, so No, Part and Branch fit in one byte each
			// only for values 0–255.
			m_script.scriptData.Kind			= (byte)nKind;
			m_script.scriptData.No				= (byte)nNo;
			m_script.scriptData.Part			= (byte)nPart;
			m_script.scriptData.Branch			= (byte)nBranch;
			// Next position is set to the current one, and the label is set to id.
			m_script.scriptData.NextNo			= m_script.scriptData.No;
			m_script.scriptData.NextPart		= m_script.scriptData.Part;
			m_script.scriptData.NextBranch		= m_script.scriptData.Branch;
			m_script.scriptData.flg				= 0;
			m_script.scriptData.label			= id;
			m_script.scriptData.no				= 0;
			m_script.scriptData.type				= 0;
			m_script.scriptData.id				= 0;
			m_script.scriptData.cnt				= 0;
			m_script.scriptData.line				= 0;
			// State is set to -1, while no, type, id, cnt and line start at 0.
			m_script.scriptData.state			= - 1;
			m_script.scriptData.finish			= bFinished;
			m_script.scriptData.voiceType		= false;
			
			
			// tagData ends as null here, and ScriptSave then writes a tag count of 0 for it.
			if( m_script.scriptData.tagData != null )
			{
				m_script.scriptData.tagData.Clear();
				m_script.scriptData.tagData = null;
			}

			int nNumString;
			int nNum;
			int nWeight;
			int nNumDo = 0;
			// strSaveData is read in groups of four digits: selection number, option number,
			// weight, chosen value. The length must be a multiple of 4, or Substring throws
			// partway.
			if( strSaveData.Length > 0 )
			{
				while( true )
				{
					// A 0 here means 10, so each of the first two positions can stand for 1–10
					// with a single character.
					string strNum = strSaveData.Substring( nNumDo, 1 );
					nNum = int.Parse( strNum );
					// Example: the group "0521" gives nNum 10, nNumString 5, nWeight 2 and value
					// 1.
					if( nNum == 0 ) nNum = 10;
					nNumDo ++;
					
					strNum = strSaveData.Substring( nNumDo, 1 );
					nNumString = int.Parse( strNum );
					if( nNumString == 0 ) nNumString = 10;
					nNumDo ++;
					
					// The weight digit is used as it is; 0 stays 0.
					strNum = strSaveData.Substring( nNumDo, 1 );
					nWeight = int.Parse( strNum );
					nNumDo ++;
					
					// The fourth digit becomes the stored int value of the selection.
					strNum = strSaveData.Substring( nNumDo, 1 );
					
                    string test = string.Format(COMMDefine.ScriptSelection[nChara], nNum, nNumString, nWeight );
					// The key is built from the per-character format in
					// COMMDefine.ScriptSelection. Two groups that give the same key make Add
					// throw.
					m_script.param.sel.Add( string.Format(COMMDefine.ScriptSelection[nChara], nNum, nNumString, nWeight ), int.Parse( strNum ) );
					
					nNumDo ++;
					// The loop ends exactly at the end of the string when the length is a multiple
					// of 4.
					if( nNumDo >= strSaveData.Length ) { break; } 
				}
			}
			
			// 履歴
            if( m_script.log != null ) { 
				// log is nulled instead of left empty, so ScriptSave writes a log count of 0.
				m_script.log.Clear();
				m_script.log = null;
			}
			
			// セーブ
			ScriptSave( id );
		}

		/// <summary>
		/// メモリーを取得する
		/// </summary>
		/// <param name="id">台詞のファイル名</param>
		/// <param name="nMemories">メモリー</param>
		public void getSaveMemoryFromDB( string id, int nMemories )
		{
			// Both the memory value and the button value take the server value, and both files
			// are written.
			m_nMemories = nMemories;
            m_nMemoriesBtn = nMemories;
			ScriptMemorySave( id );
			ScriptMemoryBtnSave( id );
		}

		/// <summary>
		/// セーブデータを取得する
		/// </summary>
		/// <param name="id">台詞のファイル名</param>
		public bool setSaveDataToDB( string id )
		{
			// Reads the script file and builds the compact digit string that getSaveDataFromDB
			// parses, along with No, Part, Branch and the finish flag.
			string path = Application.persistentDataPath + "/save/";
			// スクリプト保存
			path += "script/"+id+".dat";
			
			byte[] data = null;
			int index = 0;
			
			// All outputs are reset first, so a missing file returns false with an empty string
			// and zeros.
			m_strSaveData = string.Empty;		// ただの文字列
			m_nSaveNo = 0;						// 1番
			m_nSavePart = 0;					// 部
			m_nSaveBranch = 0;					// 支部
			m_bFinish = false;

			
			if( File.Exists(path) ) {
				data = File.ReadAllBytes( path );
			}else{
				return false;
			}

			// An empty file still returns true with the reset values.
			if( data.Length > 0 ) {
				// 主人公情報 使わないのでスキップ
				index ++;
				
				// 種類 使わないのでスキップ
				index ++;
				
				// 一番
				m_nSaveNo = data[index]; 	index ++;
				
				// 部
				m_nSavePart = data[index];	index ++;
				
				// 支部
				m_nSaveBranch = data[index];	index ++;
				
				// 次回一番 使わないのでスキップ
				index ++;
				
				// 次回部 使わないのでスキップ
				index ++;
				
				// 次回支部 使わないのでスキップ
				index ++;
				
				// 表示フラグ 使わないのでスキップ
				index ++;
				
				// LABEL
				int length = BitConverter.ToInt32(data, index); index += 4;
				// The label is skipped by its stored length; the fixed fields after it follow the
				// ScriptSave layout.
				index += length;
				
				// NO 使わないのでスキップ
				index ++;
				
				// TYPE 使わないのでスキップ
				index ++;
				
				// ID 使わないのでスキップ
				index += 4;
				
				// CNT 使わないのでスキップ
				index += 4;
				
				// LINE 使わないのでスキップ
				index += 4;
				
				// STATE 使わないのでスキップ
				index += 4;
				
				// Finish
				m_bFinish = BitConverter.ToBoolean(data, index); index ++;
				
				// VoiceType 使わないのでスキップ
				index ++;

				// tagData
				// 要素数
				int tagLength = BitConverter.ToInt32(data, index);
				index += 4;
                
				for(int cnt = 0; cnt < tagLength; cnt++)
				{
					length = BitConverter.ToInt32(data, index);
					index += 4;

					string text = Encoding.UTF8.GetString(data, index, length);
					index += length;
				}
				
				// param
				// 要素数
				int seCount = BitConverter.ToInt32(data, index);
				// Each selection is read as key length, key bytes and an int32 value, as
				// ScriptSave wrote it.
				index += 4;
				
				// Only keys without the substring "11" are turned into digits. Other entries are
				// read and skipped.
				for(int cnt = 0; cnt < seCount; cnt++)
				{
					length = BitConverter.ToInt32(data, index);
					index += 4;
					
					// 文字列
					string text = Encoding.UTF8.GetString(data, index, length);
					index += length;
					
					// 値
					int zokusei = BitConverter.ToInt32(data, index);
					index += 4;
					
					// IDだけなら格納
					if( text.IndexOf("11") < 0 )
					{
						// Replacing "10" with "0" mirrors the 0→10 rule in getSaveDataFromDB.
						// Example: a key with digit characters "a10b5c2" becomes "a0b5c2" and
						// yields "052"; with value 1 the group is "0521".
						StringBuilder tStringBuilder = new StringBuilder();
						
                        // v.4.00 仕様変更
						int tCount = 0;
						
						text = text.Replace("10","0");
						char c;
						foreach( char tChar in text )
						{
							c = tChar;
							
							// Only the digits 0–9 are kept, and collection stops after the third
							// one.
							if( c.Equals('1') || c.Equals('2') || c.Equals('3') ||
							    c.Equals('4') || c.Equals('5') || c.Equals('6') ||
							    c.Equals('7') || c.Equals('8') || c.Equals('9') || c.Equals('0') )
							{
								tStringBuilder.Append(c.ToString());
								tCount++;
							}

							// 最大3つ
							if( tCount == 3 )
								break;
							
							
						}
						
                        // 末尾に選択肢の回答
						m_strSaveData += tStringBuilder.ToString();
                        // 選択した回答の末尾
                        m_strSaveData += zokusei.ToString();
					}
				}
			}

			// The value is appended with ToString. getSaveDataFromDB reads one character for it,
			// so the two agree only for values 0–9.
			return true;
		}

		/// <summary>
		/// 一番記録用
		/// </summary>
		/// <returns>自分の番号</returns>
		public int getSaveNo()
		{
			// Set by setSaveDataToDB. It is 0 when no file was read.
			return m_nSaveNo;
		}

		/// <summary>
		/// 部記録用
		/// </summary>
		/// <returns>自分の番号</returns>
		public int getSavePart()
		{
			return m_nSavePart;
		}

		/// <summary>
		/// 支部記録用
		/// </summary>
		/// <returns>自分の番号</returns>
		public int getSaveBranch()
		{
			return m_nSaveBranch;
		}
		/// <summary>
		/// 終わったか
		/// </summary>
		public bool getFinish()
		{
			return m_bFinish;
		}

		/// <summary>
		/// セーブデータの文字列を返す
		/// </summary>
		/// <returns>セーブデータの文字列</returns>
		public string getSaveData()
		{
			return m_strSaveData;
		}

		/// <summary>
		/// 支部に対応するビット値を返す
		/// </summary>
		private int makeMemorySetting( int nBranch )
		{
			// Returns 2 to the power nBranch, the bit that isExistMemories tests and addMemories
			// sets in m_nMemories. Example: branch 3 gives 8. For nBranch 0 or below the result is
			// 1; at 31 the unchecked multiply gives int.MinValue, and from 32 on it gives 0.
			int nPow = 1;
			for( int i = 0; i < nBranch; ++ i )
			{
				nPow *= 2;
			}
			return nPow;
		}

		/// <summary>
		/// メモリーが記録済みか返す
		/// </summary>
		public bool isExistMemories( int nBranch )	{ return ( m_nMemories & makeMemorySetting( nBranch ) ) == 0 ? false : true; }

		/// <summary>
		/// メモリーを追加する
		/// </summary>
		public void addMemories( int nBranch ) 	{ if( isExistMemories( nBranch ) == false ) { m_nMemories |= makeMemorySetting( nBranch ); } }

		/// <summary>
		/// メモリーを返す
		/// </summary>
		public int getMemories()				{ return m_nMemories; }

		/// <summary>
		/// メモリーを読み込む
		/// </summary>
		/// <param name='id'>
		/// 台詞のファイル名
		/// </param>
		public void ScriptMemoryLoad(string id){
			// The mask is cleared first, so a missing or empty _memory.dat leaves no branches
			// recorded.
			m_nMemories = 0;

			string path = Application.persistentDataPath + "/save/";
			// スクリプト保存
			path += "script/"+id+"_memory.dat";

			byte[] data = null;

			if( File.Exists(path) ) {
				data = File.ReadAllBytes( path );
			}else{
				return;
			}

			if( data.Length > 0 ) {
				// The file holds one int32, as written by ScriptMemorySave.
				m_nMemories = BitConverter.ToInt32(data, 0);
			}
		}

        /// <summary>
        /// メモリーを記録する
        /// </summary>
        /// <param name='id'>
        /// 台詞のファイル名
        /// </param>
        public void ScriptMemorySave(string id){
			string path = Application.persistentDataPath + "/save/";
			// スクリプト保存
			path += "script/"+id+"_memory.dat";

			// As in FileSave, CreateDirectory just ensures save/script exists before the file is
			// opened.
			if( Directory.Exists(path) == false )
			{
				// フォルダパス取得
				string dir = Path.GetDirectoryName(path);
				Directory.CreateDirectory(dir);
			}

			using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
			{
				using (BinaryWriter writer = new BinaryWriter(fileStream, Encoding.GetEncoding("UTF-8")))
				{
					// The whole memory mask is stored as a single 4-byte int, and the file is
					// replaced each time.
					writer.Write(m_nMemories);
					writer.Close();
				}
				fileStream.Close();
			}

		}

		/// <summary>
		/// ミニゲーム用のMemoryBtnを返す
		/// </summary>
		public int getMemoriesBtn()
		{
			return m_nMemoriesBtn;
		}
        public void setMemoriesBtn()
        {
            // Copies the current memory mask into the button mask. It is not saved until
            // ScriptMemoryBtnSave is called.
            m_nMemoriesBtn = m_nMemories;
        }

        /// <summary>
        /// ミニゲーム用のMemoryBtnを読み込む
        /// </summary>
        /// <param name='id'>
        /// 台詞のファイル名
        /// </param>
        public void ScriptMemoryBtnLoad( string id ) {
			// Cleared before reading, so without _memorybtn.dat the button mask is 0.
			m_nMemoriesBtn = 0;

			string path = Application.persistentDataPath + "/save/";
			// スクリプト保存
			path += "script/"+id+"_memorybtn.dat";

			byte[] data = null;

			if( File.Exists(path) ) {
				data = File.ReadAllBytes( path );
			}else{
				return;
			}

			if( data.Length > 0 ) {
				// Reads the single int32 that ScriptMemoryBtnSave writes.
				m_nMemoriesBtn = BitConverter.ToInt32(data, 0);
			}
		}

        /// <summary>
        /// ミニゲーム用のMemoryBtnを記録する
        /// </summary>
        /// <param name='id'>
        /// 台詞のファイル名
        /// </param>
        public void ScriptMemoryBtnSave( string id ) {
			string path = Application.persistentDataPath + "/save/";
			// スクリプト保存
			path += "script/"+id+"_memorybtn.dat";

			if( Directory.Exists(path) == false )
			{
				// フォルダパス取得
				string dir = Path.GetDirectoryName(path);
				Directory.CreateDirectory(dir);
			}

			using (FileStream fileStream = new FileStream(path, FileMode.Create, FileAccess.Write))
			{
				using (BinaryWriter writer = new BinaryWriter(fileStream, Encoding.GetEncoding("UTF-8")))
				{
					// Stores only the button mask, in its own file next to the _memory.dat file.
					writer.Write(m_nMemoriesBtn);
					writer.Close();
				}
				fileStream.Close();
			}

		}
	}
}
