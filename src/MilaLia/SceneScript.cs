/*
 * Plays one story script as a scene. The scene manager loads it in stages 0 to 5 through Load and
 * IsDone: two textures, the script file, then the save, settings, log and end dialogs. Each
 * finished stage except the last calls OneMoreLoad. Init then installs ScriptLoad, and Proc runs
 * whatever state m_mainFunc holds: fade-in, Main, a dialog state, Error or fade-out. Main polls
 * the engine for its end code and menu requests. FadeOutEnd moves to the result scene after a
 * finished story, or to a story or gacha scene after a menu exit. EndConnect reports a finished
 * final part.
 */
using UnityEngine;
using System;
using System.IO;
using System.Collections.Generic;
using ICSharpCode.SharpZipLib.Zip;
using PrileLin;

namespace MilaLia
{
	public class SceneScript : Scene
	{
	    NAFile m_file;
		NAFileMng m_fileMng;	    	// ファイルマネージャー
		CyneVia.ScriptEngin m_script;	// スクリプトエンジン
		
		/// <summary>
		/// 0 starts a new play and 1 resumes saved progress through ScriptWait. ScriptWait resets
		/// it to 0 once the engine has restored its data.
		/// </summary>
		byte m_type;					// 新規かコンティニューか
		/// <summary>
		/// Stays 0 until FileLoadWait builds the engine. After that, FileLoad reuses the stored
		/// file name and Error may resume play.
		/// </summary>
		byte m_loadType;				// ロードタイプ
		
		/// <summary>
		/// Set when a menu action starts. FadeOutEnd and EndConnect use it to tell a menu exit
		/// apart from a finished story.
		/// </summary>
		bool m_menuFlg;					// メニューの表示中か
		bool m_skipFlg;					// スキップ
		
		SaveDialog m_save;				// セーブダイアログ
		SettingDialog m_setting;		// 設定ダイアログ
		TextLogDialog m_log;			// ログ画面
		EndDialog m_end;				// 終了ダイアログ

		
		/// <summary>
		/// Passed on to ScriptResult and to the gacha scenes that FadeOutEnd may open.
		/// </summary>
		GachaInfo m_gachaInfo;
		bool m_bFromResult;

		/// <summary>
		///  コンストラクタ
		/// </summary>
	    public SceneScript(SceneMng scene, GachaInfo gachaInfo, bool bFromResult)
		{
			// A saved flag of 1 restores the saved play state. Otherwise the log and tag data are
			// reset for a fresh play.
			if(NAFileSave.Inst().ScriptSave().scriptData.flg == 1)
			{
				GameState.SetScriptPlayData(NAFileSave.Inst().ScriptSave().scriptData);
			}
			else
			{
				NAFileSave.Inst().ScriptSave().log = new System.Collections.Generic.List<string>();
				if(GameState.GetScriptPlayData().tagData != null)
				{
					GameState.GetScriptPlayData().tagData.Clear();	
				}
				// Selection history is cleared only when starting at number 1, part 1.
				if(GameState.GetScriptPlayData().No == 1 && GameState.GetScriptPlayData().Part == 1)
				{
					NAFileSave.Inst().ScriptSave().param.sel.Clear();
				}
				GameState.Scriptinish(false);
			}
			m_scene = scene;
			
			m_gachaInfo = gachaInfo;
			m_bFromResult = bFromResult;

			// Read after the restore above, so a restored save, whose flg is 1, marks this as a
			// continue.
			m_type = GameState.GetScriptPlayData().flg;
			m_loadType = 0;
			
			m_menuFlg = false;
			
			m_skipFlg = false;
			
			// スリープしない様にする
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
				
		/// <summary>
		///  解放
		/// </summary>
		public override void Release()
		{
			if(m_save != null)
			{
				m_save.Release();
				m_save = null;	
			}
			
			if(m_setting != null)
			{
				m_setting.Release();
				m_setting = null;	
			}
			
			if(m_log != null)
			{
				m_log.Release();
				m_log = null;
			}
			
			if(m_script != null)
			{
				m_script.Release();
				m_script = null;	
			}
			
			if(m_fileMng != null)
			{
				m_fileMng.Release();
				m_fileMng = null;
			}
			
			if(m_end != null)
			{
				m_end.Release();
				m_end = null;
			}
			
			// スリープに設定を元に戻す
			Screen.sleepTimeout = SleepTimeout.SystemSetting;
		}
		
		/// <summary>
		///  ロード
		/// </summary>
		public override void Load(byte count)
		{
			// Stages must run in order. Case 3 passes m_script to SettingDialog, and m_script
			// exists only after stage 1's IsDone has succeeded.
			switch(count)
			{
			case 0:
				// 画像のロード
				m_fileMng = new NAFileMng();
				// Add order fixes the material indices: FileLoadWait selects indices 0 and 1 and
				// passes them to the engine in that order.
				m_fileMng.Add("Texture/unique/texture_unique_03");
				m_fileMng.Add("chara/emotion00");
				m_fileMng.SetSelect(0);
				m_fileMng.LoadStart(false, 0);
				break;
			case 1:
				// ファイルのロード
				FileLoad();
				break;
			case 2:
				// セーブ
				m_save = new SaveDialog(false, 0);
				m_save.Load(2);
				break;
			case 3:
				// 設定
				m_setting = new SettingDialog(m_script);
				m_setting.Load(3);
				break;
			case 4:
				// テキストログ
				m_log = new TextLogDialog();
				m_log.Load(4);
				break;
			case 5:
				// 終了
				m_end = new EndDialog();
				m_end.Load(5);
				break;
			}
		}
		
		/// <summary>
		///  ロードがすべて終わっているか
		/// </summary>
		public override bool IsDone(byte count)
		{
			// エラー
			if(GetErrorType() != 0)
			{
				// Any recorded error ends the wait at once, so a failing stage stops being polled.
				return true;
			}
			
			// 終了をチェック
			switch(count)
			{
			case 0:
				// 終わったら次に流す
				m_fileMng.Proc();
				if(m_fileMng.EndFlg() == true)
				{
					if(m_fileMng.ErrorFlg() == true)
					{
						// エラー処理
						CheckFile(m_fileMng.ErrorFile());

						SetErrorType(HKADefine.emErrorType.NetTexture, HKADefine.emErrorProcType.Loading);
						return true;
					}
					else
					{
						m_scene.OneMoreLoad();
						return true;
					}
				}
				break;
			case 1:
				// 終わったら次に流す
				if(FileLoadWait() == true)
				{
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 2:
				// 終わったら次に流す
				if(m_save.IsDone(2) == true)
				{
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 3:
				// 終わったら次に流す
				if(m_setting.IsDone(3) == true)
				{
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 4:
				// 終わったら次に流す
				if(m_log.IsDone(4) == true)
				{
					m_scene.OneMoreLoad();
					return true;
				}
				break;
			case 5:
				// 終わったら次に流す
				if(m_end.IsDone(5) == true)
				{
					// This is the last stage, so OneMoreLoad is not called.
					return true;
				}
				break;
			}
			// 終わってない
			return false;
		}
		
		/// <summary>
		/// 初期化
		/// </summary>
		public override void Init()
		{
			// Only load count 1 installs the first state. Other counts leave m_mainFunc unchanged.
			byte count = m_scene.GetLoadCount();
			switch(count)
			{
			case 1:
				// 次にスクリプトを読み込んだあと
				m_mainFunc = ScriptLoad;
				break;			
			}
		}

		/// <summary>
		/// 処理（masterからしか呼ばれない）
		/// </summary>
		public override void Proc()
		{
			if (m_mainFunc != null)
			{
				m_mainFunc();
			}
		}
		
		/// <summary>
		/// スクリプトがロードされた直後の処理
		/// </summary>
		private void ScriptLoad()
		{
			m_fade.Speed(0);
			if (m_type == 0)
			{
				// 新規からの始まり
				m_mainFunc = FadeInStart;
			}
			else if(m_type == 1)
			{
				// コンティニューからの始まり
				m_script.ScriptDataReturn();
				// ScriptWait then calls the engine's Proc until its restore reports done.
				m_mainFunc = ScriptWait;
			}
		}
		
		/// <summary>
		/// スクリプトがロードされてエラーをチェックする処理
		/// </summary>
		private void ScriptWait()
		{
			if(!m_script.ErrorFlg())
			{
				m_script.Proc();
				// Once ScriptDataFlg turns true, clearing m_type lets the resumed play fade in
				// like a new one.
				if(m_script.ScriptDataFlg())
				{
					m_type = 0;
					m_mainFunc = FadeInStart;
				}
			}
			else
			{
				// Marks the engine as loaded, so Error can hand control back to Main once the
				// error clears.
				m_loadType = 1;
				m_mainFunc = Error;
			}
		}
		
		/// <summary>
		/// 最初のフェードイン開始
		/// </summary>
		private void FadeInStart()
		{
			// 全開で
			m_fade.FadeIn(0, false);
			// 演出待ち処理
			m_mainFunc = FadeInEnd;
		}
		
		/// <summary>
		/// 最初のフェードイン終了
		/// </summary>
		private void FadeInEnd()
		{
			// 終わっていたら
			if(m_fade.EndFlg() == false)
			{
				// ファイルロードを待つ
				m_mainFunc = Main;
			}
		}
		
		/// <summary>
		/// セーブ
		/// </summary>
		private void Save()
		{
			// 終了
			if(m_save != null)
			{
				m_save.Proc();
				// Only a Yes result returns to play. Until then this state keeps calling the
				// dialog's Proc.
				if(m_save.Result == DialogBase.emResult.Yes)
				{
					m_save.Close();
					m_script.resetMenuKnd();
					m_menuFlg = false;
					// Resetting flg and tag data and then calling SetScriptDataFlg is done by
					// every dialog that resumes play.
					GameState.GetScriptPlayData().flg = 0;
					GameState.GetScriptPlayData().tagData.Clear();
					m_script.SetScriptDataFlg();
					m_mainFunc = Main;
				}
			}
		}
		
		/// <summary>
		/// 終了
		/// </summary>
		private void End()
		{
			if(m_end != null)
			{
				m_end.Proc();
				// Yes leaves the story with m_menuFlg still true, so FadeOutEnd opens a menu
				// scene. No resumes play like the other dialogs.
				if(m_end.Result == DialogBase.emResult.Yes)
				{
					m_end.Close();
					m_mainFunc = FadeOutStart;
				}
				else if(m_end.Result == DialogBase.emResult.No)
				{
					m_end.Close();
					m_script.resetMenuKnd();
					m_menuFlg = false;
					GameState.GetScriptPlayData().flg = 0;
					GameState.GetScriptPlayData().tagData.Clear();
					m_script.SetScriptDataFlg();
					m_mainFunc = Main;
				}
			}
		}
		
		/// <summary>
		/// オプション
		/// </summary>
		private void Option()
		{
			// 終了
			if(m_setting != null)
			{
				m_setting.Proc();
				if(m_setting.Result == DialogBase.emResult.Yes)
				{
					m_setting.Close();
					m_script.resetMenuKnd();
					m_menuFlg = false;
					GameState.GetScriptPlayData().flg = 0;
					GameState.GetScriptPlayData().tagData.Clear();
					m_script.SetScriptDataFlg();
					// Only Option reapplies the message speed before resuming.
					m_script.SetMsgSpeed();
					m_mainFunc = Main;
				}
			}
		}
		
		/// <summary>
		/// 履歴
		/// </summary>
		private void History()
		{
			// 終了
			if(m_log != null)
			{
				m_log.Proc();
				if(m_log.Result == DialogBase.emResult.Yes)
				{
					m_log.Close();
					m_script.resetMenuKnd();
					m_menuFlg = false;
					GameState.GetScriptPlayData().flg = 0;
					GameState.GetScriptPlayData().tagData.Clear();
					m_script.SetScriptDataFlg();
					m_mainFunc = Main;
				}
			}
		}

		/// <summary>
		/// スクリプトのメイン処理
		/// </summary>
		private void Main()
		{
			// Errors are checked before Proc, so the engine is not advanced while an error is
			// pending.
			if(m_script.ErrorFlg())
			{
				// エラー処理
				CheckFile(m_script.ErrorFile());
				SetErrorType(HKADefine.emErrorType.NetTexture, HKADefine.emErrorProcType.Loading);
				m_mainFunc = Error;
				return;
			}
			else
			{
				// 更新
				m_script.Proc();
			}

			// 終了
			switch(m_script.EndFlg())
			{
			// End codes 2 and 3 both fade out with m_menuFlg false, which leads to the result
			// scene. A menu request checked below in the same call overrides this state.
			case 2:
				// 次へ進むボタンで終了
				m_mainFunc = FadeOutStart;
				break;
			case 3:
				// 自動で終わった場合
				m_mainFunc = FadeOutStart;
				break;
			}
			
			// メニュー
			if(m_script.MenuKnd() == 4)
			{
				m_menuFlg = true;
				m_script.FileSave();
				m_save.Open();
				m_mainFunc = Save;
			}
			else if(m_script.MenuKnd() == 5)
			{
				m_menuFlg = true;
				m_script.FileSave();
				m_setting.Open();
				m_mainFunc = Option;
			}
			else if(m_script.MenuKnd() == 6)
			{
				m_menuFlg = true;
				m_script.FileSave();
				m_end.Open();
				m_mainFunc = End;
			}
			else if(m_script.MenuKnd() == 7)
			{
				// Flips skip on each request, then resets the menu kind so the toggle fires only
				// once.
				m_skipFlg = (m_skipFlg == false)?true:false;
				m_script.SetSkipFlag(m_skipFlg);
				m_script.resetMenuKnd();
				m_menuFlg = false;
			}
			else if(m_script.MenuKnd() == 8)
			{
				m_menuFlg = true;
				m_script.FileSave();
				m_log.InitLog();
				m_log.Open();
				m_mainFunc = History;
			}
		}
		
		/// <summary>
		/// ファイル読み込みの処理
		/// </summary>
		private void FileProc()
		{
			if(m_file.ConectState() == true)
			{
				// エラーでなければ
				if(m_file.Error().CompareTo(string.Empty) == 0 && m_file.GetByteData() != null)
				{
					if(m_script != null)
					{
						m_script.Release();
						m_script = null;	
					}			

					// スクリプトクラスを作成時にファイルアクセス
					Material[] mat = new Material[2];
					for(int i=0; i<2; i++)
					{
						m_fileMng.SetSelect(i);
						mat[i] = m_fileMng.GetMaterial();
					}
					m_script = new CyneVia.ScriptEngin(mat[0], mat[1]);
					m_script.Load(m_file.GetByteData());
									
					// ファイル読み込みクリア
					m_file.Release();
					m_file = null;
					m_mainFunc = Main;
				}
				else
				{
					SetErrorType(HKADefine.emErrorType.NetBinary, HKADefine.emErrorProcType.IsDone);
					m_mainFunc = Error;
				}
			}
		}

		/// <summary>
		/// フェードアウト開始
		/// </summary>
		private void FadeOutStart()
		{
			// はやめ
			m_fade.Speed(30);
			
			m_fade.FadeOut(0);
			// 演出待ち処理
			m_mainFunc = FadeOutEnd;
		}
		
		/// <summary>
		/// フェードアウト終了
		/// </summary>
		private void FadeOutEnd()
		{
			// 終わっていたら
			if(m_fade.EndFlg() == false)
			{
				// A finished story goes to ScriptResult. A menu exit picks a scene from the story
				// type below.
				if(m_menuFlg == false)
				{
					// 最終状態にしあげてからリザルトに行く
					GameState.ScriptDataClear();
					m_scene.ChangeScene(new ScriptResult(m_scene, m_gachaInfo, m_bFromResult));
				}
				else
				{
					// メニューへ戻る				
					m_mainFunc = null;
					// m_mainFunc was set to null just above, so Proc does nothing more while the
					// scene changes.
					GameState.ScriptDataClear();
					COMMDefine.StoryType storytype = NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);

					// Stories opened from memories return there first, whatever their type.
					if(GameState.GetScriptPlayData().fromMemories == true)
					{
						StoryInfo info = DataBase.Inst().StoryInfo().StoryInfo(GameState.GetScriptPlayData().label);
						m_scene.ChangeScene(new SceneMemories(m_scene, storytype,
										(COMMDefine.StoryPurchase)info.possessiontype, GameState.GetScriptPlayData().label));
					}
					else if(storytype == COMMDefine.StoryType.Prologue || storytype == COMMDefine.StoryType.MainVolume || storytype == COMMDefine.StoryType.Extra)
					{
						StoryInfo info = DataBase.Inst().StoryInfo().StoryInfo(GameState.GetScriptPlayData().label);
						m_scene.ChangeScene(new SceneExplainStory(m_scene, storytype, (COMMDefine.StoryPurchase)info.possessiontype, GameState.GetScriptPlayData().label));
					}
					else if (storytype == COMMDefine.StoryType.Mini || storytype == COMMDefine.StoryType.Sample)
					{
						// Mini and sample stories return to the gacha result or collection scene
						// when gacha info exists, and to story selection otherwise.
						if (m_gachaInfo != null)
						{
							if(m_bFromResult == true)
							{
								m_scene.ChangeScene(new SceneGachaResult(m_scene, m_gachaInfo.id, true, 2, m_gachaInfo));
							}
							else
							{
								m_scene.ChangeScene(new SceneGacha_minicolle(m_scene, m_gachaInfo));
							}
						}
						else
						{
							// The flag is true only for main or extra types, so it is always false
							// in this branch.
							m_scene.ChangeScene(new SceneSelectStory(m_scene, storytype, (storytype == COMMDefine.StoryType.MainVolume || storytype == COMMDefine.StoryType.Extra)?true:false));
						}
					}
					else
					{
						m_scene.ChangeScene(new SceneSelectStory(m_scene, storytype, (storytype == COMMDefine.StoryType.MainVolume || storytype == COMMDefine.StoryType.Extra)?true:false));
					}
					
					// 再生していた音楽止める
					CommonBGM.Inst().Stop();
				}
			}
		}

		/// <summary>
		/// 終了した後に通信開始
		/// </summary>
		public override void EndConnect()
		{
			// Only a finished story reports reading. Menu exits skip it.
			if(m_menuFlg == false)
			{
				// ストーリーリードは最終話が終わった時に送る
				string str = GameState.GetScriptPlayData().label;
				List<StoryMst> mst = DataBase.Inst().Master().Story();
				StoryMst tmp = null;
				COMMDefine.StoryType type = NAUtil.CheckStoryType(str);
				// Takes the first master entry whose story type matches the type of the label.
				for(int i=0; i<mst.Count; i++)
				{
					if(mst[i].storytype == (int)type)
					{
						tmp = mst[i];
						break;	
					}
				}
				
				int chapter = tmp.storyList[str].chaptercnt;
				int part = tmp.storyList[str].partcnt;
				
				// For main volumes at the last chapter whose entry label is 3, the final part is
				// taken as 5.
				if(type == COMMDefine.StoryType.MainVolume && GameState.GetScriptPlayData().No == chapter && tmp.storyList[str].label == 3)
				{
					part = 5;
				}
				
				// Reports only at the last part of the last chapter. For example, chaptercnt 3 and
				// partcnt 4 need No 3 and Part 4.
				if(GameState.GetScriptPlayData().No == chapter &&	// 最終章で
				   GameState.GetScriptPlayData().Part == part)		// 最終パート
				{
					// Prologue and main volume stories send the play state. Other types send the
					// chapter count.
					if(type == COMMDefine.StoryType.Prologue || type == COMMDefine.StoryType.MainVolume)
					{
						DataBase.Inst().StoryRead().Command(str, GameState.GetScriptPlayData().state);
					}
					else
					{
						DataBase.Inst().StoryRead().Command(str, chapter);
					}
					DataBase.Inst().Access(DataBase.Type.StoryRead, true);
				}
			}
		}
				
		/// <summary>
		/// ファイルロード
		/// </summary>
		private void FileLoad()
		{
			string path = string.Empty;
			string root = string.Empty;
			// Before the first successful load, the name is built from play data. Afterwards the
			// stored file name is reused.
			if(m_loadType == 0)
			{
				// ファイル名を見つける
				if(GameState.GetScriptPlayData().No == 0) 
				{
					// Samples use chara/kind/charakind_sample and add _NN only from part 2 on. For
					// example, part 2 gives _sample_02.
					path = COMMDefine.ScriptChara[(byte)GameState.GetScriptPlayData().Heroine] + "/";
					path += COMMDefine.ScriptKind[(byte)GameState.GetScriptPlayData().Kind] + "/";
					path += COMMDefine.ScriptChara[(byte)GameState.GetScriptPlayData().Heroine] + COMMDefine.ScriptKind[(byte)GameState.GetScriptPlayData().Kind] + 
						"_sample" + ((GameState.GetScriptPlayData().Part <= 1) ? string.Empty : "_" + GameState.GetScriptPlayData().Part.ToString("D2"));
					GameState.ScriptFile(path);
				}
				else
				{
					// Numbered stories add _NN for No, then _NN for Part unless Part is 0, then
					// the branch suffix. For example, No 3 and Part 2 give _03_02 plus the suffix.
					path = COMMDefine.ScriptChara[(byte)GameState.GetScriptPlayData().Heroine] + "/";
					path += COMMDefine.ScriptKind[(byte)GameState.GetScriptPlayData().Kind] + "/";
					path += COMMDefine.ScriptChara[(byte)GameState.GetScriptPlayData().Heroine] + COMMDefine.ScriptKind[(byte)GameState.GetScriptPlayData().Kind] + 
							"_" +GameState.GetScriptPlayData().No.ToString("D2") + ((GameState.GetScriptPlayData().Part == 0) ? string.Empty : "_" + GameState.GetScriptPlayData().Part.ToString("D2")) + COMMDefine.ScriptType[(byte)GameState.GetScriptPlayData().Branch];
					GameState.ScriptFile(path);
				}
				root = Application.persistentDataPath + "/";	
			}
			else
			{
				// ファイル名をそのまま使う
				path = GameState.GetScriptPlayData().scriptFile;
				root = Application.persistentDataPath + "/";				
			}
			
			NADebug.Log("file:" + path + "/" + GameState.GetScriptPlayData().Branch);
			m_file = new NAFile();
			// The full path is persistentDataPath/script/<path>.nasb. The bare path is passed as
			// the second argument.
			m_file.LocalNet(root + "script/" + path + ".nasb", path);
		}
		/// <summary>
		/// ファイル読み込みを待つ
		/// </summary>
		private bool FileLoadWait()
		{
			// 繋いでいるステータスかの確認用
			if(m_file != null)
			{
				if(m_file.ConectState() == true)
				{
					// エラーでなければ
					if(m_file.Error().CompareTo(string.Empty) == 0 && m_file.GetByteData() != null)
					{
						// スクリプトクラスを作成時にファイルアクセス
						Material[] mat = new Material[2];
						for(int i=0; i<2; i++)
						{
							m_fileMng.SetSelect(i);
							mat[i] = m_fileMng.GetMaterial();
						}
						m_script = new CyneVia.ScriptEngin(mat[0], mat[1]);
						// ScriptPlay receives the new or continue type before the script bytes are
						// loaded.
						m_script.ScriptPlay(m_type);
						m_script.Load(m_file.GetByteData());
											
						// ファイル読み込みクリア
						m_file.Release();
						m_file = null;
						
						// From here on, FileLoad reuses the stored name and Error may resume Main.
						m_loadType = 1;
						return true;
					}
					else
					{
						SetErrorType(HKADefine.emErrorType.NetBinary, HKADefine.emErrorProcType.IsDone);
						m_mainFunc = Error;						
					}
				}
			}
			
			// Also returns false while m_file is still connecting, or after a read error.
			return false;
		}

		private void Error()
		{
			// Resumes only after the engine exists and IsError returns false. Until then it stays
			// in this state.
			if(m_loadType == 1 && IsError() == false)
			{
				m_script.ErrorUnlock();
				m_mainFunc = Main;
			}
		}
		
		/// <summary>
		/// ファイルをチェックして見つからなかったらマスターから削除する
		/// </summary>
		private void CheckFile(string file)
		{
			// バージョンリストをデータから作成
			NAFileSave.Inst().VersionListLoad();
			// ファイル名で分けてチェックに入る
			file = Path.GetFileNameWithoutExtension(file);
			// Only the first underscore-separated token of the failed name is compared. A name
			// without underscores, such as emotion00, is matched whole.
			string[] str = file.Split('_');
			// Walks backward so that RemoveAt does not shift entries not yet visited.
			for(int i=NAFileSave.Inst().VersionList().master.Count-1; i>=0; i--)
			{
				string master = NAFileSave.Inst().VersionList().master[i];
				string[] masterStr = master.Split('_');
				// タグごとに削除
				if(str[0].CompareTo("bg") == 0)
				{
					if(masterStr[0].CompareTo("bg") == 0)
					{
						NAFileSave.Inst().VersionList().master.RemoveAt(i);	
					}
				}
				else if(str[0].CompareTo("m") == 0 || str[0].CompareTo("emotion00") == 0)
				{
					// Failed names starting with m or emotion00 drop every chara entry.
					if(masterStr[0].CompareTo("chara") == 0)
					{
						NAFileSave.Inst().VersionList().master.RemoveAt(i);	
					}
				}
				else if(str[0].CompareTo("s") == 0)
				{
					// Prefix s drops both subchara and mob entries.
					if(masterStr[0].CompareTo("subchara") == 0)
					{
						NAFileSave.Inst().VersionList().master.RemoveAt(i);	
					}
					if(masterStr[0].CompareTo("mob") == 0)
					{
						NAFileSave.Inst().VersionList().master.RemoveAt(i);	
					}
				}
				else if(str[0].CompareTo("i") == 0)
				{
					if(masterStr[0].CompareTo("item") == 0)
					{
						NAFileSave.Inst().VersionList().master.RemoveAt(i);	
					}
				}
				else if(str[0].CompareTo("st") == 0)
				{
					if(masterStr[0].CompareTo("still") == 0)
					{
						NAFileSave.Inst().VersionList().master.RemoveAt(i);	
					}
				}
				else if(str[0].CompareTo("BGM") == 0)
				{
					// Audio prefixes match by starts-with, so any entry beginning with bgm or se
					// is dropped.
					if(masterStr[0].IndexOf("bgm") == 0)
					{
						NAFileSave.Inst().VersionList().master.RemoveAt(i);
					}	
				}
				else if(str[0].CompareTo("SE") == 0)
				{
					if(masterStr[0].IndexOf("se") == 0)
					{
						NAFileSave.Inst().VersionList().master.RemoveAt(i);
					}	
				}
				else if(str[0].CompareTo("v") == 0)
				{
					// For v, the current story's version number is decremented instead, then
					// FileCheck runs and the outer loop stops. This happens only if the master
					// list is non-empty.
					for(int j=0; j<NAFileSave.Inst().VersionList().story.Count; j++)
					{
						if(NAFileSave.Inst().VersionList().story[j].name.CompareTo(GameState.GetScriptPlayData().label) == 0)
						{
							// int.Parse throws if the stored version is not a number.
							int data = int.Parse(NAFileSave.Inst().VersionList().story[j].ver);
							data--;
							NAFileSave.Inst().VersionList().story[j].ver = data.ToString();
							break;
						}
					}
					// チェックして帰る
					NACheckFile.Inst().FileCheck();
					break;
				}
				else
				{
					// Any other prefix drops the entries whose first token is Texture.
					if(masterStr[0].CompareTo("Texture") == 0)
						NAFileSave.Inst().VersionList().master.RemoveAt(i);	
				}
			}
		}
	}
}
