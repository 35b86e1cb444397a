/*
 * Registers asset files under Application.persistentDataPath, then loads them, deletes them or
 * deletes folders of the same names, one step per call. Add and Add2 store each name under the key
 * held in m_select, with an extension picked from the name's folder tag. LoadStart, DeleteStart or
 * DirStart put a step method into m_mainFunc, and each Proc call runs it. FileLoad reuses an
 * object cached by ResourceManager, reads a local file or starts a download, and FileWait polls
 * that NAFile, saves downloaded bytes and stores the result in the material, audio or layout map.
 * EndFlg, ErrorFlg and Progress report the state, and the getters look results up by m_select.
 */
namespace PrileLin
{
	using UnityEngine;
	using System;
	using System.IO;

	using System.Collections.Generic;

	public class NAFileMng
	{
		/// <summary>
		/// Its values are indices into data, so Layout pairs with "ui/", Sound with "sound/" and
		/// Movie with "movie/"; DeleteData reuses the same numbers as material, audio and layout
		/// codes.
		/// </summary>
		private enum Type
		{
			Layout = 0,
			Sound = 1,
			Movie = 2,
		}
		//ローカルのファイルを取得するやつ
		public CommonFunc m_mainFunc;
		/// <summary>
		/// Registration keys in the order they were added; during a load m_select is a position in
		/// this list, not a key.
		/// </summary>
		private	List<int>					m_keyList;
		/// <summary>
		/// Registration key to the stored relative file name, extension included.
		/// </summary>
		private Dictionary<int, string>		m_list;
		/// <summary>
		/// One NAFile per key once FileLoad has started it; an existing entry makes FileLoad skip
		/// that key.
		/// </summary>
		private Dictionary<int, NAFile>		m_file;
		private Dictionary<int, Material>	m_mat;
		private Dictionary<int, AudioClip>	m_audio;
		private Dictionary<int, LayoutData>	m_layouts;
		/// <summary>
		/// Key of the file being loaded, read by FileWait, ErrorFile and ErrorUnlock.
		/// </summary>
		private int							m_key;
		/// <summary>
		/// True when no step is running; it starts true so EndFlg reports idle before the first
		/// load.
		/// </summary>
		private bool						m_flg;
		/// <summary>
		/// Set when the file is fetched with LoadNet, telling FileWait to write the bytes to disk.
		/// </summary>
		private bool						m_localFlg;
		private bool						m_errorFlg;
		private string						m_errorString;
		private float						m_progress;
		/// <summary>
		/// Serves both as the next key handed out by DeleteAndAdd and as the current position in
		/// m_keyList during a load.
		/// </summary>
		private int							m_select;
		/// <summary>
		/// True for a single-file load started by LoadStart(true, ...), which stops after one file.
		/// </summary>
		private bool						m_loadFlg;
		private string						m_dirPath;
		private string						m_fmtIMG = ".png";
		private string						m_fmtIMG1 = ".unity3d";
		private string						m_fmtSound = ".mp3";
		private string						m_fmtMovie = ".mp4";
		private string						m_fmtLayout = ".lda";
		private string[]					data = new string[]{ "ui/", "sound/", "movie/" };

		public NAFileMng()
		{
			m_keyList = new List<int>();
			m_list = new Dictionary<int,string>();
			m_file = new Dictionary<int, NAFile>();
			m_mat = new Dictionary<int, Material>();
			m_audio = new Dictionary<int, AudioClip>();
			m_layouts = new Dictionary<int, LayoutData>();
			m_flg = true;
			m_errorFlg = false;
			m_loadFlg = false;
			m_dirPath = Application.persistentDataPath + "/";
			m_mainFunc = null;
		}

		public void Release()
		{
			// Every NAFile is released and all collections are set to null; after this Add does
			// nothing, because DeleteAndAdd checks m_list for null.
			if( m_layouts != null ){
				m_layouts.Clear();
				m_layouts = null;
			}
			if( m_mat != null ){
				m_mat.Clear();
				m_mat = null;
			}
			if( m_audio != null ){
				m_audio.Clear();
				m_audio = null;
			}
			if( m_file != null ){
				foreach( NAFile file in m_file.Values ){
					if( file != null ){
						file.Release();
					}
				}
				m_file.Clear();
				m_file = null;
			}
			if( m_list != null ){
				m_list.Clear();
				m_list = null;
			}
			if( m_keyList !=null ){
				m_keyList.Clear();
				m_keyList = null;
			}
		}

		//ファイルの登録
		public void Add( string file )
		{
			DeleteAndAdd( false,  file );
		}

		public void Add2( string file )
		{
			DeleteAndAdd( true,  file );
		}

		/// <summary>
		/// Appends an extension picked by the first folder tag found, stores the name under key
		/// m_select and advances it. For example "ui/top" with m_select 3 is stored as "ui/top.lda"
		/// under key 3, and m_select becomes 4; a name with no tag gets ".unity3d".
		/// </summary>
		public void DeleteAndAdd( bool bDelete, string file )
		{
			if( m_list != null ){
				// Code passed to DeleteData: 0 materials, 1 audio, 2 layouts; movie and untagged
				// names keep 0.
				int type = 0;
				bool flg = false;
				// Tags are tested in array order, so "sound/ui/a" matches "ui/" first and gets
				// ".lda".
				for( int i = 0; i < data.Length; i++ ){
					if( file.IndexOf( data[i] ) >= 0 ){
						if( i == (int)Type.Layout ){
							file += m_fmtLayout;
							flg = true;
							type = 2;
						}else if( i == (int)Type.Sound ){
							file += m_fmtSound;
							flg = true;
							type = 1;
						}else{
							file += m_fmtMovie;
							flg = true;
						}
						if( flg ){
							break;
						}
					}
				}
				if( flg == false ){
					file += m_fmtIMG1;
				}
				//すでにあったら消す
				if( bDelete){
					// Drops any result and NAFile already held under the key that is about to be
					// used.
					DeleteData( type, m_select );
					//type0イメージ type1サウンド type2バイナリ 
				}
				if( !m_list.ContainsKey(m_select) ){
					m_list.Add( m_select, file );
					m_keyList.Add(m_select);
				}else{
					// A key already taken is logged and the name is not stored, but m_select still
					// advances.
					NADebug.Log( "file ng:" + m_select + file );
				}
				++m_select;
			}
		}

		//ロードの起動
		public void LoadStart( bool flg = false, int select = 0 )
		{
			// With flg false every registered file is loaded from position 0. With flg true only
			// the file registered as select is loaded, after its position in m_keyList is found;
			// if select is not registered, m_select keeps its previous value. The loading itself
			// happens in later Proc calls.
			m_flg = false;
			m_progress = 0.0f;
			if( flg == false ){
				m_select = 0;
			}else{
				//登録番号から登録ファイルの番号を抜き出す
				for( int i = 0; i < m_keyList.Count; i++ )
				{
					if( m_keyList[i] == select ){
						m_select = i;
						break;
					}
				}
			}
			m_loadFlg = flg;
			m_mainFunc = FileLoad;
		}

		public void LoadCnt()
		{
			++m_select;
		}

		//削除の起動
		public void DeleteStart()
		{
			// The whole deletion runs within the next single Proc call; DirStart below works the
			// same way for folders.
			m_flg = false;
			m_progress = 0.0f;
			m_select = 0;
			m_mainFunc = FileDelete;
		}
		//フォルダの削除の起動
		public void DirStart()
		{
			m_flg = false;
			m_progress = 0.0f;
			m_select = 0;
			m_mainFunc = DirDelete;
		}
		//ロードが終わったかを調べる
		public bool EndFlg()
		{
			return m_flg;
		}

		//エラー発生の確認
		public bool ErrorFlg()
		{
			return m_errorFlg;
		}

		//エラー文字列取得
		public string ErrorString()
		{
			return m_errorString;
		}

		//エラーファイルの取得
		public string ErrorFile(){
			// Returns the stored name, extension included, of the file at m_key, or an empty
			// string if that key is no longer registered.
			if( m_list.ContainsKey(m_key) ){
				return m_list[m_key];
			}
			return string.Empty;
		}

		//ロードのエラー解除
		public void ErrorUnlock()
		{
			// Retries the failed file: dropping its NAFile makes FileLoad start it afresh at the
			// same m_select on the next Proc. This relies on m_file holding m_key, as it does
			// after any error FileWait reports.
			m_errorString = string.Empty;
			m_errorFlg = false;
			m_flg = false;
			if( m_file[m_key] != null ){
				m_file[m_key].Release();
				m_file[m_key] = null;
			}
			m_file.Remove(m_key);
			m_mainFunc = FileLoad;
		}

		//ロードのプログレスバーを取得
		public float Progress()
		{
			if( m_keyList.Count > 1 ){
				// The count of finished files (m_select) plus the current file's fraction is
				// scaled over all files: 4 files, position 1 and m_progress 0.5 give (0.5 + 1) / 4
				// * 100 = 37.5.
				return ( m_progress + (float)m_select ) / (float)m_keyList.Count * 100.0f;	//複数件の場合
			}
			return m_progress * 100.0f;
		}
		public void SetSelect( int no )
		{
			m_select = no;
		}
		public int GetSelect()
		{
			return m_select;
		}
		//画像の取得(複数取得可能)
		public Material GetMaterial()
		{
			// Looked up with m_select, which after a full load points at the last file and after a
			// single load at the loaded one.
			if( m_mat.ContainsKey(m_select) ){
				return m_mat[m_select];
			}
			return null;
		}
		public int GetMaterialCount()
		{
			return m_mat.Count;
		}
		//音声の取得(複数取得可能)
		public AudioClip GetAudio()
		{
			if( m_audio.ContainsKey(m_select) ){
				return m_audio[m_select];
			}
			return null;
		}
		public int GetAudioCount()
		{
			return m_audio.Count;
		}

		//レイアウトデータの取得(複数取得可能)
		public LayoutData GetLayoutData()
		{
			// Unlike GetMaterial and GetAudio, this indexer throws KeyNotFoundException when no
			// layout is stored for m_select.
			return m_layouts[m_select];
		}
		//データ削除
		public void DeleteData( int type, int no )
		{
			switch( type ){
			case (int)Type.Layout:	//イメージ
				m_mat.Remove( no );
				break;
			case (int)Type.Sound:	//サウンド
				m_audio.Remove( no );
				break;
			case (int)Type.Movie:	//レイアウト
				// The key is removed, so a later m_layouts.Add for the same key can store it again.
				m_layouts.Remove( no );
				break;
			}
			// The registration is dropped only when an NAFile exists for the key, so a key that
			// was never loaded stays in m_list and m_keyList.
			if( m_file.ContainsKey(no) ){
				if( m_file[no] != null ){
					m_file[no].Release();
					m_file[no] = null;
				}
				m_file.Remove(no);
				m_list.Remove(no);
				for( int i = 0; i < m_keyList.Count; i++ ){
					if( m_keyList[i] == no ){
						m_keyList.RemoveAt(i);
						break;
					}
				}
			}

			NAUtil.CashClear();
		}
		//メイン処理
		public void Proc()
		{
			// Each call runs one step; the step methods replace m_mainFunc to move on and set it
			// to null when finished or failed.
			if( m_mainFunc != null ){
				m_mainFunc();
			}
		}

		public void ScreenShot( string file )
		{
			file = m_dirPath + file + ".png";
			// Directory.Exists is given the full file path, so the parent folder is normally
			// created; CreateDirectory leaves an existing folder unchanged.
			if( Directory.Exists( file) == false ){
				string path = Path.GetDirectoryName(file);
				Directory.CreateDirectory(path);
			}
			Application.CaptureScreenshot( file );
		}

		public bool CheckFile( string fileName, int type = 0 )
		{
			string ext=string.Empty;

			// These codes differ from those of DeleteData: 0 mp3, 1 png, 2 unity3d, 3 mp4, 4 .dat,
			// 5 .nasb; any other value checks the name with no extension.
			switch( type ){
			case 0:
				ext = m_fmtSound;
				break;
			case 1:
				ext = m_fmtIMG;
				break;
			case 2:
				ext = m_fmtIMG1;
				break;
			case 3:
				ext = m_fmtMovie;
				break;
			case 4:
				ext = ".dat";
				break;
			case 5:
				ext = ".nasb";
				break;
			}
			fileName = m_dirPath + fileName + ext;
			NADebug.Log( "CheckFile::fileName = " + fileName );
			//ファイルがあるかどうか
			if( File.Exists( fileName ) ){
				return true;
			}
			return false;
		}

		public bool CheckDir( string fileName )
		{
			fileName = m_dirPath + fileName;

			//フォルダがある
			if( Directory.Exists( fileName ) ){
				return true;
			}
			return false;
		}
	
		//非同期でファイルを取ってくる
		private void FileLoad()
		{
			m_errorFlg = false;

			// Throws if m_select is past the end of m_keyList, so a load needs at least one
			// registered file.
			m_key = m_keyList[m_select];

			//書き込みファイルの指定
			string	pathFile = m_dirPath + m_list[m_key];
			if( m_file.ContainsKey( m_key ) == false ){
				//ローカルファイルへの書き込みをそのまま行う
				m_localFlg = false;
				NAFile  localFile = new NAFile();
				//ローカルファイル確認
				if( File.Exists( pathFile ) ){										//ローカルファイルが存在した場合

					// A local file under "ui/" is read with LocalFile, and FileWait stores the
					// result.
					if( m_list[m_key].IndexOf( data[0] ) >= 0 ){					//画像データ
						localFile.LocalFile( m_list[m_key] );
						m_file.Add( m_key, localFile );
						m_mainFunc = FileWait;
					}else if( m_list[m_key].IndexOf( data[1] ) >= 0 ){				//サウンドデータ

						// A clip already held by ResourceManager is reused and its count raised,
						// so no file is read and the next file is handled on the next Proc without
						// going through FileWait.
						AudioClip audio = ResourceManager.SearchAudioClip( m_list[m_key] );
						if( audio == null ){
							localFile.LocalNet( pathFile, m_list[m_key] );
							m_file.Add( m_key, localFile );
							m_mainFunc = FileWait;
						}else{
							ResourceManager.incrementCountObject( m_list[m_key] );
							m_audio.Add( m_key, audio );
							m_file.Add( m_key, localFile );
							// The load ends in single-file mode or at the last position; otherwise
							// m_select moves on and m_mainFunc stays FileLoad.
							if( m_loadFlg || m_select >= m_keyList.Count - 1 ){
								m_flg = true;
								m_mainFunc = null;
							}else{
								m_select++;
							}
						}
					}else{																//画像データ
							// Any other local file follows the same reuse rule, using the material
							// cache.
							Material mat = ResourceManager.SearchMaterial(m_list[m_key]);
							if( mat == null ){
								localFile.LocalNet( pathFile, m_list[m_key] );
								m_file.Add( m_key, localFile );
								m_mainFunc = FileWait;
							}else{
								ResourceManager.incrementCountObject( m_list[m_key] );
								m_mat.Add( m_key, mat );
								m_file.Add( m_key, localFile );
								if( m_loadFlg || m_select >= m_keyList.Count - 1 ){
									m_flg = true;
									m_mainFunc = null;
								}else{
									m_select++;
								}
							}
					}
				}else{																	//無かった場合
					// Missing files under "ui/" or "se/" go through LocalFile; any other file is
					// downloaded with LoadNet and marked for saving in FileWait.
					if( m_list[m_key].IndexOf( data[0] ) >= 0 || m_list[m_key].IndexOf( "se/" ) >= 0 ){						//画像データのみ
						localFile.LocalFile( m_list[m_key] );
					}else{
						localFile.LoadNet( m_list[m_key] );
						m_localFlg = true;
					}
					m_file.Add( m_key, localFile );
					m_mainFunc = FileWait;
				}
			}else{
				if( m_loadFlg || m_select >= m_keyList.Count - 1 ){
					m_flg = true;
					m_mainFunc = null;
				}else{
					++m_select;
					m_mainFunc = FileLoad;
				}
			}
		}

		//ファイルのロード終了待ち
		private void FileWait()
		{
			// The current file's progress is copied on each call until ConectState reports the
			// transfer done.
			m_progress = m_file[m_key].Progress();
			//ロード終了
			if( m_file[m_key].ConectState() ){
				// Any error text from the NAFile ends the whole load with m_errorFlg set;
				// ErrorUnlock can retry it.
				if( m_file[m_key].Error().CompareTo( string.Empty ) != 0 ){
					m_errorString = m_file[m_key].Error();
					m_errorFlg = true;
					m_flg = true;
					m_mainFunc = null;
					return;
				}
				string pathFile = m_dirPath + m_list[m_key];
				string ext = Path.GetExtension( pathFile );
				if( m_localFlg == true ){
					// Downloaded bytes are saved only if no file exists at the path; on failure
					// the partial file is deleted and the load stops with the exception message.
					try{
						if( Directory.Exists( pathFile ) == false ){
							string path = Path.GetDirectoryName( pathFile );
							Directory.CreateDirectory( path );
						}
						if( File.Exists ( pathFile ) == false ){
							File.WriteAllBytes( pathFile, m_file[m_key].GetByteData() );
						}
					} catch ( Exception excep ) {
						Debug.Log("write error:" + excep.Message);
						File.Delete( pathFile );
						m_errorString = excep.Message;
						m_errorFlg = true;
						m_flg = true;
						m_mainFunc = null;
						return;
					}
				}
				// The stored extension decides where the result goes; ".mp4" matches none of
				// these, so nothing is stored for movies.
				if( ext.CompareTo( m_fmtIMG ) == 0 ){
					Texture2D back = m_file[m_key].GetImageData();

					if( back == null ){
						m_errorString = "Not Texture";
						m_errorFlg = true;
						m_flg = true;
						m_mainFunc = null;
						return;
					}

					// The second argument is true when the path contains "chara".
					m_mat.Add( m_key, m_file[m_key].LoadMaterial( back, (pathFile.IndexOf("chara") >= 0)?true:false ) );
				} else if( ext.CompareTo( m_fmtIMG1 ) == 0 ){
					Texture2D back = m_file[m_key].GetBundleData();

					if( back == null ){
						m_errorString = "Not Texture";
						m_errorFlg = true;
						m_flg = true;
						m_mainFunc = null;
						return;
					}

					m_mat.Add( m_key, m_file[m_key].LoadMaterial( back, (pathFile.IndexOf("chara") >= 0)?true:false ) );
				} else if( ext.CompareTo( m_fmtSound ) == 0 ){
					AudioClip clip = m_file[m_key].GetAudioClipData();

					if( clip == null ){
						m_errorString = "Not Sound";
						m_errorFlg = true;
						m_flg = true;
						m_mainFunc = null;
						return;
					}
					m_audio.Add( m_key, clip );
				} else if( ext.CompareTo( m_fmtLayout ) == 0  ){
					LayoutData layout = m_file[m_key].GetLayoutData();

					m_layouts.Add( m_key, layout );
				}
				// In a full load m_select moves on; past the end it is stepped back so it keeps
				// pointing at the last file, so with 3 files it ends at 2. A single-file load
				// stops at once.
				if( m_loadFlg == false ){		//通常ロード
					++m_select;
					if( m_select < m_keyList.Count ){	//最後にきてない
						m_progress = 0.0f;
						m_mainFunc = FileLoad;
					}else{		//ファイルが最後まで行った
						m_select--;
						m_flg = true;
						m_mainFunc = null;
					}
				}else{						//容量計算のみ
					m_flg = true;
					m_mainFunc = null;
				}
			}
		}

		//単体ファイルの削除
		private void FileDelete()
		{
			// This reads m_list through the keys held in m_keyList, so gaps left by DeleteData
			// are skipped.
			for( int i = 0; i < m_list.Count; i++ )
			{
				string pathFile = m_dirPath + m_list[m_keyList[i]];
				// An exception stops the loop and leaves m_select at the last position that
				// succeeded, while the lines after the loop still mark the step finished.
				try{
					if( File.Exists( pathFile ) ){
						File.Delete( pathFile );
					}
				} catch ( Exception excep ) {
					//エラー
					m_errorString = excep.Message;
					m_errorFlg = true;
					m_flg = true;
					m_mainFunc = null;
					break;
				}
				m_select = i;
			}
			// Progress is reported as complete even when the loop ended on an error.
			m_progress = 1.0f;
			m_flg = true;
			m_mainFunc = null;
		}
		//ディレクトリの削除
		private void DirDelete()
		{
			for( int i = 0; i < m_list.Count; i++ )
			{
				// Each registered name, extension included, is treated as a folder and deleted
				// with all its contents.
				string dir = m_dirPath + m_list[m_keyList[i]];
				try{
					if( Directory.Exists( dir ) ){
						DirectoryInfo info = new DirectoryInfo( dir );
						info.Delete( true );
					}
				} catch ( Exception excep ) {
					//エラー
					m_errorString = excep.Message;
					m_errorFlg = true;
					m_flg = true;
					m_mainFunc = null;
					break;
				}
				m_select = i;
			}
			m_progress = 1.0f;
			m_flg = true;
			m_mainFunc = null;
		}
	}
}
