/*
 * Runs a tag-based scenario script. Load parses a binary blob into three tables: top-level
 * scripts, switch step blocks and if branch blocks. Proc is then called every frame; it updates
 * the fade, background, character, popup, sound and message-window components and then invokes the
 * current step delegate. That delegate acts as a small state machine (message and input, timed
 * wait, choice, file load, fade wait), and each state resumes execution through TagCheck, which
 * splits lines into tag tokens for TagCheckProc and ScriptProc. The resume position is held in
 * m_type, m_id, m_cnt and m_line, and tag strings saved in the play data can be replayed through
 * ScriptDataTag before normal execution continues.
 */
using UnityEngine;
using System;
using System.Collections.Generic;


namespace CyneVia{

public class ScriptEngin
{
	//-----------------------------------------------------------------------------
	// 定数
	//-----------------------------------------------------------------------------
	private const byte AUTO_FRAME = 30;		//!< オート時のフレーム数

	//-----------------------------------------------------------------------------
	// 列挙
	//-----------------------------------------------------------------------------
	//! シナリオタグタイプ列挙
	/** State Type */
	public enum State{
		NONE=0,						//!< なし
		START,						//!< スタート
		FILE,						//!< ファイル
		END,						//!< 終了
	};
	
	public enum TAG : int
	{
		TEXT_WAIT=1,					// テキストバトル終了まで待つ
		FRAME_WAIT,						// フレーム待ち
		SELECT_WAIT,					// 選択肢
		JUMP,							// ジャンプ
		SCRIPT_LOAD,					// スクリプトロード
		SCRIPT_TYPE,
		SCENE_LOAD,						// シーンロード
		DATA_LOAD,						// データロード
	};
	
	/// <summary>
	/// Values line up with the m_type codes that TagCheck compares: 0 for a top-level script, 1 for
	/// a switch step block, 2 for an if branch block.
	/// </summary>
	private enum Type{
		SCRIPT=0,					//!< スクリプト
		SWITCH,						//!< スイッチ
		IF,							//!< if
	};
	
	//-----------------------------------------------------------------------------
	// 変数宣言
	//-----------------------------------------------------------------------------
	private CommonFunc m_stepFunc;	// 関数ポインタ
	
	private PrileLin.NAFileMng	m_file;			// ファイル管理
	private ScriptFade				m_fade;			// フェード
	private ScriptMsgEngin			m_msg;			// メッセージ
	private ScriptMsgWin			m_msgWnd;		// メッセージウインドウ
	private ScriptSelectButton		m_selectBtn;	// 選択肢ボタン
	private ScriptBackground		m_backGround;	// 背景
	private ScriptBG				m_bg;			// BG
	private ScriptChara				m_chara;		// キャラ
	private ScriptPopWindow			m_popWin;		// ポップアップウインドウ
	
	private ScriptSoundMng			m_sound;		// サウンド管理
	

	
	/// <summary>
	/// Top-level scripts in file order; m_id indexes this list when m_type is 0, and tag 65 looks
	/// entries up by name.
	/// </summary>
	private List<ScriptData>	m_script;		// スクリプトデータ
	/// <summary>
	/// Switch blocks; each holds named case groups of lines plus the id, cnt and len of the place
	/// it was entered from, which TagCheck uses to return there.
	/// </summary>
	private StepData[]			m_stepData;		// ステップスクリプトデータ
	/// <summary>
	/// If blocks, laid out like m_stepData except that the case groups are in step and each group
	/// name is a condition string read by IfCheck.
	/// </summary>
	private DevData[]			m_devData;		// 分岐スクリプトデータ
	/// <summary>
	/// Script variables, kept at most one per name by SearchVariableData.
	/// </summary>
	private List<ScriptValue>		m_data;			// 計算用データ
	
	private ScriptBackUp	m_backup;			// バックアップ
	
	private string			m_choiceTag;		// 選択肢鯖キータグ
	
	/// <summary>
	/// Set to 1 by Load while running, 2 by tag 66 when another file must be loaded, and 3 by
	/// TagCheck when the top-level script runs out of lines; StepSpript and StepSelectBtn do
	/// nothing unless it is 1.
	/// </summary>
	private byte	m_end;						// スクリプト終了フラグ
	private byte	m_scriptType;				// スクリプトのロード方式。0：始めから。1：途中から
	
	/// <summary>
	/// Index into the play data's saved tagData while ScriptDataTag replays it; it plays the role
	/// that m_line plays in normal execution.
	/// </summary>
	private int		m_scriptLine;				// スクリプトタグデータ走査中のライン
	/// <summary>
	/// False while saved tag data is being replayed, and set back to true once the replay is used
	/// up or dropped.
	/// </summary>
	private bool	m_scriptFlg;				// スクリプトタグデータ再開確認
	/// <summary>
	/// 0 top-level script, 1 switch block, 2 if block; together with m_id (table entry), m_cnt
	/// (case group) and m_line (next line index) this is the position FileSave stores.
	/// </summary>
	private byte	m_type;						// ラインタイプ
	private int		m_id;						// ラインのID
	private int		m_cnt;						// ラインの段数
	private int		m_line;						// ライン
	
	/// <summary>
	/// Counted down once per frame by StepWaitProc; execution resumes only after it reaches zero.
	/// </summary>
	private int		m_frameTime;				// 停止用フレーム
	private int		m_autoTime;					// オート用フレーム
	
	/// <summary>
	/// -1 means no request; window buttons 4 to 8 store their ID here for the owner to read with
	/// MenuKnd and clear with resetMenuKnd.
	/// </summary>
	private int		m_menuKnd;					// 切り替え（-> ジャンプ）要求
	
	/// <summary>
	/// Indexed by the argument of tag 11, so that argument must be 0 or 1.
	/// </summary>
	public Vector2[] MegPos = new Vector2[]{new Vector2(250,511), new Vector2(250,511)};	// メッセージ窓位置
	
	// スキップダイアログ
	Vector2 skipDlgPos = new Vector2(752, 2);
	Rect	skipDlgRect = new Rect(688, 288, 278, 112);
	/// <summary>
	/// Tap area checked in PlayButton; a tap inside it while the skip dialog is visible hides the
	/// dialog instead of advancing the script.
	/// </summary>
	Rect	hitSkipDlgRect = new Rect(772, 19, 253, 81);
	
	// スキップ矢印
	Vector2 skipArrowPos = new Vector2(846, 573);
	Rect	skipArrowRect = new Rect(970, 305, 48, 48);
	
	// 拡縮用変数
	private byte		m_procStep = 0;
	/// <summary>
	/// Pulse of the skip arrow driven by Proc: the scale rises by 0.02 for 10 frames and falls by
	/// 0.02 for 10 frames, swinging between 1.0 and about 1.2 on a 20-frame cycle.
	/// </summary>
	private float		m_scale = 1.0f;
	private byte		m_procCount = 0;
	
	// フラグ
	private bool 	m_msgFlg;			// メッセージ中断下げないために必要（条件コマンド内）
	private bool 	m_viewFlg;			// 操作パネルの表示しないフラグ
	private bool	m_errorFlg;			// リソースのエラーが発生した
	private bool	m_loadFlg;			// ロードの導通中
	/// <summary>
	/// m_touchFlg marks a touch that PlayButton has accepted; m_sendFlg asks PlayButton to advance
	/// the message or the script.
	/// </summary>
	private bool    m_touchFlg = false;
	private bool    m_sendFlg = false;
	/// <summary>
	/// While true, Proc sets m_sendFlg every frame, so the script keeps advancing without touches.
	/// </summary>
	private bool    m_skipFlg = false;	// スクリプトのスキップ
	/// <summary>
	/// Frames a touch has been held; once it reaches 30, PlayButton advances on every frame.
	/// </summary>
	private int     m_holdTime = 0;
	
	private Material m_matWnd;
	private Material m_matEmo;

	private PrileLin.NAButton m_SkipDlg = null;
	
	private PrileLin.NAButton m_SkipArrow = null;
	
	//=============================================================================
	// コンストラクタ
	//=============================================================================
	public ScriptEngin(Material wnd, Material emo) 
	{
		m_file		= new PrileLin.NAFileMng();
		m_fade		= new ScriptFade();
		
		m_msg		= new ScriptMsgEngin();
		m_msgWnd	= new ScriptMsgWin();
		m_selectBtn	= new ScriptSelectButton();
		m_backGround= new ScriptBackground();
		m_bg		= new ScriptBG();
		m_chara		= new ScriptChara();
		m_popWin	= new ScriptPopWindow();
		
		m_sound		= new ScriptSoundMng();
		
		
		
		m_backup	= new ScriptBackUp();
		
		m_end		= 0;
		
		m_scriptType = 0;
		
		m_scriptLine = 0;
		
		m_scriptFlg = true;
		
		m_type	= 0;			
		m_id	= 0;				
		m_cnt	= 0;				
		m_line	= 0;				
		
		m_autoTime = 0;
			
		m_menuKnd = -1;
		
		m_msgFlg = false;		
		m_viewFlg = true;
		m_errorFlg = false;		
		m_loadFlg = false;		

		m_touchFlg = false;
		
		m_sendFlg = false;

		m_skipFlg = false;
		
		m_holdTime = 0;
		
		m_matWnd = wnd;
		m_matEmo = emo;
		
		m_SkipDlg = null;
		m_SkipArrow = null;
		
		// Without a window material the message window is not loaded and neither skip button is
		// created; later code checks both buttons for null.
		if(m_matWnd != null)
		{
			m_msgWnd.Load(m_matWnd);
		
			// スキップダイアログ
			m_SkipDlg = new PrileLin.NAButton();
			m_SkipDlg.NAButtonTap(string.Empty, m_matWnd, skipDlgPos, skipDlgRect, skipDlgRect, null, null);
			m_SkipDlg.PosZ(7.0f);
			m_SkipDlg.Visible(true);
			
			// スキップ矢印
			m_SkipArrow = new PrileLin.NAButton();
			m_SkipArrow.NAButtonTap(string.Empty, m_matWnd, skipArrowPos, skipArrowRect, skipArrowRect, null, null);
			m_SkipArrow.PosZ(7.0f);
			m_SkipArrow.Anchor((int)PrileLin.NAMesh.AnchorType.MIDDLE_CENTER);	
			m_SkipArrow.Visible(false);
		}
		
		
		// The message starts at the first MegPos entry until tag 11 picks another.
		m_msg.MsgPos(MegPos[0]);
		
		// 条件が合っていなければ非表示
		COMMDefine.StoryType eStoryType = PrileLin.NAUtil.CheckStoryType(GameState.GetScriptPlayData().label);
		if((eStoryType != COMMDefine.StoryType.MainVolume && eStoryType != COMMDefine.StoryType.Prologue)
			|| (GameState.GetScriptPlayData().No != 1 )
			|| (GameState.GetScriptPlayData().Part != 1 )
			|| (GameState.GetScriptPlayData().line != 0 ))
		{
			removeSkipDlg();
		}
	}
	
	void removeSkipDlg()
	{
		if(m_SkipDlg != null)
		{
			m_SkipDlg.Visible(false);		
		}
	}
	
	/// <summary>
	/// While set, Proc requests a send on every frame, so PlayButton keeps completing messages and
	/// advancing lines.
	/// </summary>
	public void SetSkipFlag(bool bFlag)
	{
		m_skipFlg = bFlag;
	}
	
	//-----------------------------------------------------------------------------
	//!Release
	/*! クラス解放
	  @param	none
	  @retval	none
	  @note		none
	 */
	//-----------------------------------------------------------------------------
	public void Release()
	{
		// Each component is released and its field set to null, starting with the sound manager
		// and ending with the file manager.
		if(m_sound != null)m_sound.Release();		m_sound = null;
		if(m_popWin != null)m_popWin.Release();		m_popWin = null;
		if(m_chara != null) m_chara.Release();		m_chara = null;
		if(m_bg != null)	m_bg.Release();			m_bg = null;
		if(m_backGround != null) m_backGround.Release();	m_backGround = null;
		if(m_selectBtn != null) m_selectBtn.Release();		m_selectBtn = null;
		if(m_msg != null)	m_msg.Release();		m_msg = null;
		if(m_msgWnd != null)m_msgWnd.Release();		m_msgWnd = null;
		if(m_fade != null)	m_fade.Release();		m_fade = null;
		if(m_file != null)	m_file.Release();		m_file = null;
		
		// データ
		if(m_data != null)	m_data.Clear();			m_data = null;
		// Each script's line list is emptied before the list itself is cleared.
		if(m_script != null){
			for(int i=0; i<m_script.Count; ++i){
				m_script[i].line.Clear();
			}
			m_script.Clear();		
			m_script = null;
		}
		
		if(m_backup != null)m_backup.Release();	m_backup = null;
		
		if(m_SkipDlg != null)m_SkipDlg.Release(); m_SkipDlg = null;
		if(m_SkipArrow != null)m_SkipArrow.Release(); m_SkipArrow = null;
	}
	
	//-----------------------------------------------------------------------------
	//!スクリプト終了
	// @param	なし
    // @retval　byte 終了フラグ
	//-----------------------------------------------------------------------------
	public byte EndFlg()
	{
		// The owner polls this to learn that the script is running (1), wants another file (2) or
		// has run out of lines (3).
		return m_end;
	}
	
	//-----------------------------------------------------------------------------
	//!リソースエラー
	// @param	なし
    // @retval　bool エラーフラグ
	//-----------------------------------------------------------------------------
	public bool ErrorFlg()
	{
		return m_errorFlg;
	}
	
	//-----------------------------------------------------------------------------
	//!リソースエラー回避
	// @param	なし
    // @retval　なし
	//-----------------------------------------------------------------------------
	public void ErrorUnlock()
	{
		// Clearing both error flags and reinstalling FileLoad makes the next Proc retry the file
		// manager; FileLoad is where a failed load set m_errorFlg and cleared the step delegate.
		m_errorFlg = false;
		
		m_file.ErrorUnlock();
		m_stepFunc = new CommonFunc(FileLoad);
	}
	
	//-----------------------------------------------------------------------------
	//!エラーファイル名
	// @param	なし
    // @retval　string エラーファイル名
	//-----------------------------------------------------------------------------
	public string ErrorFile()
	{
		return m_file.ErrorFile();
	}
	
	//-----------------------------------------------------------------------------
	//!メニュー要求
	// @param	なし
    // @retval　int メニューの種類
	//-----------------------------------------------------------------------------
	public int MenuKnd()
	{
		return m_menuKnd;
	}

	public void resetMenuKnd()
	{
		m_menuKnd = -1;
	}
	
	//-----------------------------------------------------------------------------
	//!メッセージスピード変更
	// @param	なし
    // @retval　byte なし
	//-----------------------------------------------------------------------------
	public void SetMsgSpeed()
	{
		m_msg.SetMsgSpeed();
	}
	
	//-----------------------------------------------------------------------------
	//!メッセージ表示・非表示
	// @param	flg
	// @note	バトル時などに使用する
    // @retval　byte なし
	//-----------------------------------------------------------------------------
	public void MsgVisible(bool flg)
	{
		m_msg.Visible(flg);
	}
	
	//=============================================================================
	//状態取得関数
	//=============================================================================
	// スクリプト
	public bool ScriptState(){
		// Delegate equality compares target and method, so a fresh delegate over StepSpript equals
		// the stored one exactly when the engine is in its normal message state.
		return (m_stepFunc == new CommonFunc(StepSpript));
	}
	
	//-----------------------------------------------------------------------------
	//!ScriptPlay
	/*! スクリプトロード時に行うべき処理（再生位置リセットなど）
	  @param	なし
	  @note		外部使用可
	 */
	//-----------------------------------------------------------------------------
	public void ScriptPlay(byte type)
	{
		m_scriptType = type;
		if(type == 0){
			m_type	= 0;			
			m_id	= 0;				
			m_cnt	= 0;				
			m_line	= 0;				
		}else{
			m_type	= GameState.GetScriptPlayData().type;			
			m_id	= GameState.GetScriptPlayData().id;				
			m_cnt	= GameState.GetScriptPlayData().cnt;				
			m_line	= GameState.GetScriptPlayData().line;
		}
	}
	
	//=============================================================================
	//コントロール処理
	//=============================================================================
	
	//-----------------------------------------------------------------------------
	//!FileSave
	/*! ファイルセーブ用関数
	  @param	なし
	  @note		外部使用可
	 */
	//-----------------------------------------------------------------------------
	public void FileSave()
	{
		// The position is written into the play data first, so the copy placed in the save holds
		// the current line.
		GameState.ScriptData(m_type, m_id, m_cnt, m_line);
	
		PrileLin.NAFileSave.Inst().ScriptSave().scriptData = GameState.GetScriptPlayData();
	
		m_backup.ScriptData();
	}
	
	public void ScriptDataReturn()
	{
		// Restarts the replay of saved tag data from its first entry and marks the replay as in
		// progress.
		m_scriptFlg = false;
		m_scriptLine = 0;
		ScriptDataTag();
	}
	
	//  処理中のデータタグを呼ぶ
	//  Load時には　TagFudge　タグデータが残る
	public void ScriptDataTag()
	{
		// exitFlg is set when a replayed tag stops execution (load, wait, choice or jump). The
		// remaining entries are kept, so the step function that resumes later sees flg nonzero and
		// calls this method again from m_scriptLine.
		bool exitFlg = false;
		// No entries left, which includes an empty list, means nothing to replay. The pending
		// state is cleared and normal processing resumes.
		if(m_scriptLine >= GameState.GetScriptPlayData().tagData.Count)
		{
			GameState.GetScriptPlayData().flg = 0;
			GameState.GetScriptPlayData().tagData.Clear();
			m_scriptFlg = true;
			return;
		}
		for(int i=m_scriptLine; i<GameState.GetScriptPlayData().tagData.Count; ++i)
		{
			string[] wStr = GameState.GetScriptPlayData().tagData[i].Split(new char[] { '=', ',', '(', ')' });
			// m_scriptLine is passed as the line reference, so a stopping tag records the next
			// replay index there instead of in m_line. Message tags never stop during replay,
			// because ScriptProc returns 1 only when flg is 0.
			TagCheckProc(i, wStr, ref m_scriptLine, ref exitFlg);
			
			if(exitFlg) break;
		}
		// Every entry ran without stopping, so the replay is finished and normal execution takes
		// over.
		if(!exitFlg)
		{
			GameState.GetScriptPlayData().flg = 0;
			GameState.GetScriptPlayData().tagData.Clear();
			m_scriptFlg = true;
		}
	}
	
	// タグ処理再開
	public bool ScriptDataFlg()
	{
		// True when no replay of saved tag data is pending.
		return m_scriptFlg;
	}
	
	// タグ処理再開
	public void SetScriptDataFlg()
	{
		m_scriptFlg = true;
	}
	
	//-----------------------------------------------------------------------------
	//!スクリプトデータロード
	/*! バイナリのスクリプトファイルを読み込む
	  @param	data ファイル
	  @note		外部使用可
	 */
	//-----------------------------------------------------------------------------
	public void Load(byte[] data)
	{
		// The blob is read strictly in order, with offset moving past each field. It holds a
		// 32-bit script count, then for each script a zero-terminated name, a 32-bit line count
		// and zero-terminated lines, followed by the step section and the branch section, each led
		// by a 32-bit count. BitConverter reads integers in the platform's byte order, and reading
		// past the end of data throws.
		int i, j, k;			// 汎用カウンタ
		string bText = string.Empty;
		bool	loop;
		byte[] wRead = new byte[2];		// ファイル読み取りバッファ
		int		wCount = 0;		// 文字数カウント用
		
		int		offset = 0;		// オフセット
		int[]	wRes = new int[2];			// 各種格納用変数
		
		//----------------------------
		//スクリプトロード
		//スクリプトデータ
		m_script = new List<ScriptData>();
		m_data	 = new List<ScriptValue>();
		ScriptData	wScrTop = null;
		
		int wNum = BitConverter.ToInt32(data, offset);   // スクリプト数
		offset+=4;
		for(i=0; i<wNum; ++i){
			loop = true;				// ループフラグ
			bText = string.Empty;		// 取得するベースフォルダ文字列
			while( loop ){			// 変数数分ループ
				// Names are decoded one byte at a time, each byte becoming its own character, so
				// only single-byte UTF-8 text comes through unchanged.
				wRead[0] = data[offset];	// offset分ずらしたところから読み取り
				offset++;
				if(wRead[0] == 0){			//ベースフォルダ終端文字
					loop = false;
				}else{
					bText += System.Text.Encoding.UTF8.GetString(wRead, 0, 1);		// 文字列
				}
			}
			wScrTop = new ScriptData();
			wScrTop.name = bText;
			wScrTop.line = new List<string>();
			//-----
			// スクリプトライン数
			wRes[0] = BitConverter.ToInt32(data, offset);
			offset+=4;
			// 各ライン
			for(j=0; j<wRes[0]; ++j){
				loop = true;				// ループフラグ
				bText = string.Empty;		// 取得するベースフォルダ文字列
				wCount = 0;
				// Line text is gathered into a buffer that grows by one byte per character and is
				// decoded as a whole, so multi-byte UTF-8 sequences in lines stay intact.
				Array.Resize(ref wRead, wCount+1);
				while( loop ){			// 変数数分ループ
					wRead[wCount] = data[offset];	// offset分ずらしたところから読み取り
					offset++;
					if(wRead[wCount] == 0){			//ベースフォルダ終端文字
						loop = false;
					}else{
						wCount++;
						Array.Resize(ref wRead, wCount+1);
					}
				}
				bText = System.Text.Encoding.UTF8.GetString(wRead, 0, wCount);		// 文字列
				wScrTop.line.Add(bText);
			}
			// 1スクリプトを登録
			m_script.Add(wScrTop);
		}
		
		
		//------------------------
		// ステップロード
		//-----------------------
		wNum = BitConverter.ToInt32(data, offset);			// ステップ数
		offset+=4;
		if(wNum != 0){
			m_stepData = new StepData[wNum];
			for(i=0; i<wNum; ++i){
				m_stepData[i] = new StepData();
				// ステップID
				m_stepData[i].id = BitConverter.ToInt32(data, offset);			
				offset+=4;
				// 元スクリプトID
				m_stepData[i].cnt = BitConverter.ToInt32(data, offset);			
				offset+=4;
				// 元ライン
				m_stepData[i].len = BitConverter.ToInt32(data, offset);			
				offset+=4;
				loop = true;				
				bText = string.Empty;		// 取得するベースフォルダ文字列
				while( loop ){			// 変数数分ループ
					wRead[0] = data[offset];
					offset++;
					if(wRead[0] == 0){			
						loop = false;
					}else{
						bText += System.Text.Encoding.UTF8.GetString(wRead, 0, 1);		
					}
				}
				m_stepData[i].name = bText;
				//----
				loop = true;				
				bText = string.Empty;		
				while( loop ){			
					wRead[0] = data[offset];	
					offset++;
					if(wRead[0] == 0){			
						loop = false;
					}else{
						bText += System.Text.Encoding.UTF8.GetString(wRead, 0, 1);		
					}
				}
				m_stepData[i].value = bText;
				//----
				wRes[0] = BitConverter.ToInt32(data, offset);
				offset+=4;
				m_stepData[i].line = new List<ScriptData>();
				for(j=0; j<wRes[0]; ++j){
					loop = true;				
					bText = string.Empty;		
					while( loop ){	
						wRead[0] = data[offset];
						offset++;
						if(wRead[0] == 0){		
							loop = false;
						}else{
							bText += System.Text.Encoding.UTF8.GetString(wRead, 0, 1);		
						}
					}
					wScrTop = new ScriptData();
					wScrTop.line = new List<string>();
					wScrTop.name = bText;
					wRes[1] = BitConverter.ToInt32(data, offset);
					offset+=4;
					for(k=0; k<wRes[1]; ++k){
						loop = true;				
						bText = string.Empty;		
						wCount = 0;
						Array.Resize(ref wRead, wCount+1);
						while( loop ){			
							wRead[wCount] = data[offset];	
							offset++;
							if(wRead[wCount] == 0){			//ベースフォルダ終端文字
								loop = false;
							}else{
								wCount++;
								Array.Resize(ref wRead, wCount+1);
							}
						}
						bText = System.Text.Encoding.UTF8.GetString(wRead, 0, wCount);		// 文字列
						wScrTop.line.Add(bText);
					}
					m_stepData[i].line.Add(wScrTop);
				}
			}
		}
		
		//------------------------
		// 分岐ロード
		//-----------------------
		wNum = BitConverter.ToInt32(data, offset);			// 分岐数
		offset+=4;
		if(wNum != 0){
			m_devData = new DevData[wNum];
			for(i=0; i<wNum; ++i){
				m_devData[i] = new DevData();
				// 分岐ID
				m_devData[i].id = BitConverter.ToInt32(data, offset);			
				offset+=4;
				// 元スクリプトID
				m_devData[i].cnt = BitConverter.ToInt32(data, offset);			
				offset+=4;
				// 元ライン
				m_devData[i].len = BitConverter.ToInt32(data, offset);			
				offset+=4;
				loop = true;				
				bText = string.Empty;		
				wCount = 0;
				Array.Resize(ref wRead, wCount+1);
				while( loop ){			
					wRead[wCount] = data[offset];	
					offset++;
					if(wRead[wCount] == 0){			
						loop = false;
					}else{
						wCount++;
						Array.Resize(ref wRead, wCount+1);
					}
				}
				bText = System.Text.Encoding.UTF8.GetString(wRead, 0, wCount);		// 文字列
				m_devData[i].name = bText;
				//----
				wRes[0] = BitConverter.ToInt32(data, offset);
				offset+=4;
				m_devData[i].step = new List<ScriptData>();
				for(j=0; j<wRes[0]; ++j){
					loop = true;				
					bText = string.Empty;		
					wCount = 0;
					Array.Resize(ref wRead, 2);
					while( loop ){			
						wRead[0] = data[offset];	
						offset++;
						if(wRead[0] == 0){			
							loop = false;
						}else{
							bText += System.Text.Encoding.UTF8.GetString(wRead, 0, 1);		
						}
					}
					wScrTop = new ScriptData();
					wScrTop.line = new List<string>();
					wScrTop.name = bText;
					wRes[1] = BitConverter.ToInt32(data, offset);
					offset+=4;
					for(k=0; k<wRes[1]; ++k){
						loop = true;				
						bText = string.Empty;		
						wCount = 0;
						Array.Resize(ref wRead, wCount+1);
						while( loop ){			
							wRead[wCount] = data[offset];	
							offset++;
							if(wRead[wCount] == 0){			
								loop = false;
							}else{
								wCount++;
								Array.Resize(ref wRead, wCount+1);
							}
						}
						bText = System.Text.Encoding.UTF8.GetString(wRead, 0, wCount);		// 文字列
						wScrTop.line.Add(bText);
					}
					m_devData[i].step.Add(wScrTop);
				}
			}
		}
		//-----------------------------------------

		m_end = 1;		// 終了を外す

		//-----------------------------------------
		if(m_scriptType == 0){
			// Execution starts right away only for a fresh start; for a resumed script nothing
			// runs until a later call restarts processing.
			TagCheck(m_line);
		}
		
		//-----------------------------------------
	}
	
	/// <summary>
	/// Puts the skip arrow pulse back to its unscaled starting point.
	/// </summary>
	private void ScaleReset()
	{
		m_procStep = 0;		// スキップボタンのアニメーションステップ
		m_scale = 1.0f;		// 現在の拡大・縮小率
		m_procCount = 0;	// 拡大・縮小カウンタ
	}
	
	
	//-----------------------------------------------------------------------------
	//!スクリプトメイン処理
	/*! 毎フレーム呼び出される関数　Onすることでスクリプト処理を続行する
	  @param	なし
	  @note		
	 */
	//-----------------------------------------------------------------------------
	public void Proc()
	{
		
		// Components run first, so the step delegate below sees their current end flags in the
		// same frame.
		m_fade.Proc();
		if(m_selectBtn != null) m_selectBtn.Proc();
		if(m_bg != null)	m_bg.Proc();
		if(m_chara != null) m_chara.Proc();
		if(m_popWin != null) m_popWin.Proc();
		if(m_sound != null)	m_sound.Proc();
		
		if(m_msgWnd != null)	m_msgWnd.Proc();
	
		// Proc
		if(m_stepFunc != null){
			// m_stepFunc holds the current state; null means execution is stopped, either after
			// tag 66 or after a failed file load.
			m_stepFunc();
			// タッチ確認
			if(NATouch.GetAction(0) == 3){
				m_touchFlg = false;
				m_sendFlg = false;
				m_holdTime = 0;
			}
			
			// Set after the step delegate has run, so the forced send takes effect in PlayButton
			// on the next frame.
			if(m_skipFlg)
			{
				m_sendFlg = true;
			}
		}
		
		// The arrow shows only while the current message is fully displayed, and it follows the
		// window visibility; the scale applied is the one from before this frame's update.
		if(m_msg.SkipFlg()){
			if(m_SkipArrow != null) {
				m_SkipArrow.Visible(m_viewFlg);
				if(m_SkipArrow.Visible()){
					m_SkipArrow.Scale(new Vector2(m_scale, m_scale));
					
					// 拡縮
					if(m_procStep == 0){
						m_procCount++;
						m_scale = m_scale + 0.02f;
						if(m_procCount >= 10){
							m_procStep++;
							m_procCount = 0;
						}
					}else{
						m_procCount++;
						m_scale = m_scale - 0.02f;
						if(m_procCount >= 10){
							m_procStep = 0;
							m_procCount = 0;
						}
					}
				}else{
					ScaleReset();
				}
			}
		}else{
			ScaleReset();
			if(m_SkipArrow != null) m_SkipArrow.Visible(false);
		}
	}
	
	//-----------------------------------------------------------------------------
	//!bgmをポーズ・再生す
	// @note	スクリプト上でのPauseやResumeは意図通り動かなかったのでC#側で操作する
	//-----------------------------------------------------------------------------
	public void bgmVolumeChange()
	{
		m_sound.bgmVolumeChange();
	}
	
	/// <summary>
	/// Starts a fade with tag 9 and waits for it in StepFadeWait; StepFadeOut does the same with
	/// tag 10.
	/// </summary>
	private void StepFadeIn()
	{
		m_fade.TagType(9, "15");
		m_stepFunc = new CommonFunc(StepFadeWait);
	}

	private void StepFadeOut()
	{
		m_fade.TagType(10, "15");
		m_stepFunc = new CommonFunc(StepFadeWait);
	}

	/// <summary>
	/// Once the fade ends, StepSpript is installed before execution resumes, because the resumed
	/// tags may install a different step delegate.
	/// </summary>
	private void StepFadeWait()
	{
		if(m_fade.EndFlg() == true){
			m_stepFunc = new CommonFunc(StepSpript);
			if(GameState.GetScriptPlayData().flg == 0){
				TagCheck(m_line);
			}else{
				ScriptDataTag();
			}
		}
	}
	
	/// <summary>
	/// Drives the file manager each frame until it ends, then hides the loading display and either
	/// resumes execution or records the error and stops.
	/// </summary>
	private void FileLoad()
	{	
		m_file.Proc();
		//----
		if(m_file.EndFlg() == true){
			PrileLin.Loading.Inst().OFF();
			if(m_file.ErrorFlg() == false){
				m_sendFlg = false;
				// Installed before resuming, so a wait or load tag reached by TagCheck can replace
				// it.
				m_stepFunc = new CommonFunc(StepSpript);
				
				// 処理中タグがあるかどうかで分岐
				if(GameState.GetScriptPlayData().flg == 0){
					TagCheck(m_line);
				}else{
					ScriptDataTag();
				}
			}else{
				m_errorFlg = true;
				m_stepFunc = null;
			}
		}
	}
	
	/// <summary>
	/// Example: a frame wait of 3 becomes 2, then 1, then 0 on the third call. If every component
	/// also reports finished on that call, execution resumes; otherwise it keeps waiting at 0.
	/// </summary>
	private void StepWaitProc()
	{
		m_frameTime--;
		if(m_frameTime < 0)m_frameTime = 0;
		
		if(m_fade.EndFlg() == true && m_msgWnd.EndFlg() == true && m_bg.EndFlg() == true
		 && m_chara.EndFlg() == true && m_popWin.EndFlg() == true && m_sound.EndFlg() == true){
			if(m_frameTime == 0){
				m_sendFlg = false;
				m_stepFunc = new CommonFunc(StepSpript);
				// 処理中タグがあるかどうかで分岐
				if(GameState.GetScriptPlayData().flg == 0){										TagCheck(m_line);
				}else{
					ScriptDataTag();
				}
			}
		}
	}

	/// <summary>
	/// Waits for the player's choice. Until one is made it handles the message-window buttons as
	/// StepSpript does, and also shows or hides the choice buttons when the window is toggled.
	/// </summary>
	private void StepSelectBtn()
	{
		// スクリプトスタート
		if(m_end == 1){
			// 通常確認
			if(m_viewFlg == true){
				// 選択肢のあとにすぐ閉じた際は処理しない
				if(m_selectBtn.GetID() != -1){
					// 選択肢の値を保存
					if(PrileLin.NAFileSave.Inst().ScriptSave().param.sel.ContainsKey(m_choiceTag) == true){
						// The old entry is removed first because Dictionary.Add throws on a key
						// that already exists; choosing again under the same key overwrites the
						// stored choice.
						PrileLin.NAFileSave.Inst().ScriptSave().param.sel.Remove(m_choiceTag);
					}
					PrileLin.NAFileSave.Inst().ScriptSave().param.sel.Add(m_choiceTag, m_selectBtn.GetID());
					
					// Installed before TagCheck because the following tags may install another
					// step delegate.
					m_stepFunc = new CommonFunc(StepSpript);
					TagCheck(m_line);
					m_selectBtn.Visible(false);
					
					m_backup.resetSelection();
				}else{
					if(m_msgWnd.ButtonID() == 2){
						m_msgWnd.showMenu(true);
						m_selectBtn.changeColision(m_msgWnd.MenuFlg());
					}else if(m_msgWnd.ButtonID() == 3){
						m_msgWnd.showMenu(false);
						m_selectBtn.changeColision(m_msgWnd.MenuFlg());
					}else if(4 <= m_msgWnd.ButtonID() && m_msgWnd.ButtonID() <= 8){
						m_menuKnd = m_msgWnd.ButtonID();
					}else if(m_msgWnd.ButtonID() == 0){		// オートボタン
						// wType is computed before the toggle: it is 0 when auto mode is being
						// switched off and 1 when it is being switched on.
						byte wType = (byte)(m_msg.AutoFlg() == true ? 0: 1);
						m_msg.AutoFlg(!m_msg.AutoFlg());
						m_msgWnd.SendButton(wType);
					}else if(m_msgWnd.ButtonID() == 1){		// 削除（変）
						m_viewFlg = !m_viewFlg;
						m_msgWnd.Visible(m_viewFlg);
						m_msg.Visible(m_viewFlg);
						m_selectBtn.Visible(m_viewFlg);
					}
				}
			}else{
				if(NATouch.GetAction(0) == 3){
					m_viewFlg = !m_viewFlg;
					m_msgWnd.Visible(m_viewFlg);
					m_msg.Visible(m_viewFlg);
					m_selectBtn.Visible(m_viewFlg);
				}
			}
		}
	}
	
	/// <summary>
	/// In the normal state, with no window button pressed, it advances the message text, runs auto
	/// advance once the text is finished and handles touches; otherwise it acts on the button ID.
	/// While the window is hidden, touch action 3 shows it again.
	/// </summary>
	private void StepSpript()
	{
		// スクリプトスタート
		if(m_end == 1){
			// 通常確認
			if(m_viewFlg == true){
				// メッセージウインドウ上の操作ボタンを確認する
				if(m_msgWnd.ButtonID() == -1){							// ボタンを押していない（触っているということ）
					m_msg.Proc();
					
					// オート処理（スキップ可能な時にオート可能）
					if(m_msg.EndFlg() == true){
						AutoButton();
					}
					
					PlayButton();
					
				}else if(m_msgWnd.ButtonID() == 2){		// 各メニュー押下時にメッセージウインドウ内で表示・非表示を切り替える
					m_msgWnd.showMenu(true);
					m_selectBtn.changeColision(m_msgWnd.MenuFlg());
				}else if(m_msgWnd.ButtonID() == 3){
					m_msgWnd.showMenu(false);
					m_selectBtn.changeColision(m_msgWnd.MenuFlg());
				}else if(4 <= m_msgWnd.ButtonID() && m_msgWnd.ButtonID() <= 8){
					m_menuKnd = m_msgWnd.ButtonID();
				}else if(m_msgWnd.ButtonID() == 0){		// オートボタン
					byte wType = (byte)(m_msg.AutoFlg() == true ? 0: 1);
					m_msg.AutoFlg(!m_msg.AutoFlg());
					m_msgWnd.SendButton(wType);
				}else if(m_msgWnd.ButtonID() == 1){		// 削除（変）
					m_viewFlg = !m_viewFlg;
					m_msgWnd.Visible(m_viewFlg);
					m_msg.Visible(m_viewFlg);
				}
			}else{		// 表示していない場合はタップで再度表示							
				if(NATouch.GetAction(0) == 3){
					m_viewFlg = !m_viewFlg;
					m_msgWnd.Visible(m_viewFlg);
					m_msg.Visible(m_viewFlg);
				}
			}
		}
	
		// Shows the arrow whenever the message is fully displayed; Proc then applies the
		// visibility and the pulse.
		if(m_msg.SkipFlg()){
			if(m_SkipArrow != null) m_SkipArrow.Visible(true);
		}
	}
	
	/// <summary>
	/// Auto advance happens at least AUTO_FRAME (30) frames after the message finished, and only on
	/// a frame where no voice is playing. While a voice plays, the counter keeps rising and the
	/// check repeats each frame; TagCheck resets the counter to 0.
	/// </summary>
	private void AutoButton()
	{
		if(m_msg.SkipFlg() && m_msg.AutoFlg()){
			m_autoTime++;
			if(m_autoTime >= AUTO_FRAME){
				if(!m_sound.voiceIsPlaying()){
					m_autoTime = 0;
					TagCheck(m_line);
				}
			}
		}
	}			
	
	/// <summary>
	/// Touch action 1 starts a touch and sends once. During action 2 the send follows m_skipFlg
	/// until the touch has been held long enough, after which it sends every frame. A send either
	/// completes the message display or, when the display is already complete, issues sound tag 56
	/// and continues the script.
	/// </summary>
	private void PlayButton()
	{
		// タッチ表示非表示
		if( m_touchFlg == false ){
			bool wResult = false;
			if(NATouch.GetAction(0) == 1){
				// A touch that lands on the visible skip dialog only hides the dialog; it neither
				// starts a touch nor advances anything.
				if(m_SkipDlg != null && m_SkipDlg.Visible() == true
					 && PrileLin.Colision.CollisionPointRect(NATouch.GetPos(0), hitSkipDlgRect)) {
					removeSkipDlg();
					wResult = true;
				}
				if(!wResult) {
					m_touchFlg = true;
					m_sendFlg = true;
					m_holdTime = 0;
				}
			}
		}else{			
			if(NATouch.GetAction(0) == 2){
				
				m_sendFlg = m_skipFlg;
				// Because of the post-increment, frames with m_holdTime 0 to 29 do not send and
				// the 31st action-2 frame does. From then on m_holdTime stays at 30, so every
				// frame sends.
				if(m_holdTime++ >= 30){
					m_holdTime = 30;
					m_sendFlg = true;
				}
			}
		}
		
		// 送信
		if(m_sendFlg == true){
			// A send on an unfinished message only completes it, so one tap never both finishes
			// the text and moves to the next line.
			if(m_msg.SkipFlg() == false){  // 文字スキップ済み等メッセージウインドウ操作
				m_msg.SkipFlg(true);
				return;
			}else{					// スクリプト継続
				m_sound.TagType(56, new string[]{string.Empty});
				
				TagCheck(m_line);
			}
		}
	}
	
	
	//-----------------------------------------------------------------------------
	//!TagCheck
	/*! ライン処理時の入り口
	  @param	start 最初のチェックからスタートする場合の値
	  @note		内容が変わるたびに呼ぶ
	 */
	//-----------------------------------------------------------------------------
	private void TagCheck(int start)
	{
		// Runs lines from start in the current block until a tag stops execution. wPlus is 1 only
		// when returning to a top-level script, so the calling line is skipped; returning to an if
		// block resumes at len itself.
		int wPlus = 0;
		
		// A position already past the end of its block is resolved first: a top-level script ends,
		// and a step or branch block returns to its caller.
		if(m_type == (byte)0){							// スクリプトの場合
			if(m_line >= m_script[m_id].line.Count){
				m_end = (byte)3;
				return;
			}
		}else if(m_type == (byte)1){					// Stepの場合
			if(m_line >= m_stepData[m_id].line[m_cnt].line.Count){
				// スクリプトに対して
				if(m_stepData[m_id].name.CompareTo("script") == 0){
					wPlus = 1;
					m_type = 0;
				// 分岐に対して
				}else if(m_stepData[m_id].name.CompareTo("if") == 0){
					m_type = 2;
				}
				m_cnt	= m_stepData[m_id].cnt;							// どのステップから呼ばれていますか？
				m_line	= m_stepData[m_id].len+wPlus;					// どのステップでよばれていますか？
				m_id	= m_stepData[m_id].id;							// どのスクリプトから呼ばれていますか？
				TagCheck(m_line);
				return;
			}
		}else if(m_type == (byte)2){					// 分岐の場合
			if(m_line >= m_devData[m_id].step[m_cnt].line.Count){
				// スクリプトに対して
				if(m_devData[m_id].name.CompareTo("script") == 0){
					wPlus = 1;
					m_type = 0;
				// スイッチんに対して
				}else if(m_devData[m_id].name.CompareTo("switch") == 0){
					m_type = 1;
				}
				m_cnt	= m_devData[m_id].cnt;							// どのステップから呼ばれていますか？
				m_line	= m_devData[m_id].len+wPlus;					// どのステップでよばれていますか？
				m_id	= m_devData[m_id].id;							// どのスクリプトから呼ばれていますか？
				TagCheck(m_line);
				return;
			}
		}
		
		bool exitFlg = false;
		
		// Any script progress restarts the auto-advance count.
		m_autoTime = 0;		// オートフレームカウント初期化

		// ライン処理
		if(m_type == (byte)0){
			// Each line is split on '=', ',', '(' and ')', so token 0 is the tag and the rest are
			// its arguments; m_line is passed by reference so that a stopping tag stores the next
			// line to run.
			for(int i=start; i<m_script[m_id].line.Count; ++i){
				string[] wStr = m_script[m_id].line[i].Split(new char[] { '=', ',', '(', ')' });
				TagCheckProc(i, wStr, ref m_line, ref exitFlg);
				if(exitFlg) break;
			}
			// The top-level script ran out of lines without a stop, so it is over.
			if(!exitFlg) m_end = (byte)3;
		}else if(m_type == (byte)1){							// Stepの場合
			for(int i=start; i<m_stepData[m_id].line[m_cnt].line.Count; ++i){
				string[] wStr = m_stepData[m_id].line[m_cnt].line[i].Split(new char[] { '=', ',', '(', ')' });
				TagCheckProc(i, wStr, ref m_line, ref exitFlg);
				if(exitFlg) break;
			}
			// The block finished without a stop, so control returns to the caller recorded in the
			// block and continues there, just as at the top of this method.
			if(!exitFlg){
				// スクリプトに対して
				if(m_stepData[m_id].name.CompareTo("script") == 0){
					wPlus = 1;
					m_type = 0;
				// 分岐に対して
				}else if(m_stepData[m_id].name.CompareTo("if") == 0){
					m_type = 2;
				}
				m_cnt	= m_stepData[m_id].cnt;							// どのステップから呼ばれていますか？
				m_line	= m_stepData[m_id].len+wPlus;					// どのステップでよばれていますか？
				m_id	= m_stepData[m_id].id;							// どのスクリプトから呼ばれていますか？
				TagCheck(m_line);
			}
		}else if(m_type == (byte)2){							// 分岐の場合
			for(int i=start; i<m_devData[m_id].step[m_cnt].line.Count; ++i){
				string[] wStr = m_devData[m_id].step[m_cnt].line[i].Split(new char[] { '=', ',', '(', ')' });
				TagCheckProc(i, wStr, ref m_line, ref exitFlg);
				if(exitFlg) break;
			}
			if(!exitFlg){
				// スクリプトに対して
				if(m_devData[m_id].name.CompareTo("script") == 0){
					wPlus = 1;
					m_type = 0;
				// スイッチんに対して
				}else if(m_devData[m_id].name.CompareTo("switch") == 0){
					m_type = 1;
				}
				m_cnt	= m_devData[m_id].cnt;							// どのステップから呼ばれていますか？
				m_line	= m_devData[m_id].len+wPlus;					// どのステップでよばれていますか？
				m_id	= m_devData[m_id].id;							// どのスクリプトから呼ばれていますか？
				TagCheck(m_line);
			}
		}
	}
	
	//-----------------------------------------------------------------------------
	//!TagCheckProc
	/*! ライン（タグ）にともなう、スクリプト処理
	  @param	i：スクリプトの位置　、str：取得ライン　、exitfLG：スクリプト中断かどうか
	  @param	line：スクリプトの場合でかつ外にスクリプトがあった場合に使用
	  @note		TagCheckより呼ばれる
	 */
	//-----------------------------------------------------------------------------
	private void TagCheckProc(int i, string[] str, ref int line, ref bool exitFlg)
	{
		// Records the line for the backup when SaveTagCheck lists its tag number, then runs it in
		// ScriptProc. The returned code decides whether the line loop stops, which line comes next
		// and which step delegate runs; code 0 lets the loop continue.
		int wType = ScriptTag.TagType(str[0]);				// スクリプトのタグタイプを取得
		
		// スクリプト保存用
		if(SaveTagCheck(wType) == true){
			// Recorded before execution, so the backup also sees tags that stop the loop.
			m_backup.FoggedCheck(str);
		}
		
		// 処理を行うタグを管理
		switch(ScriptProc(wType, str, ref line)){
			// Stops at the end of a message page and keeps the current step delegate; the next
			// line is i+1.
			case 1:				// 文字中のウェイト
				exitFlg = true;
				line = i+1;
				break;
			// Stops until StepWaitProc sees every component finished and the frame count at zero.
			case 2:				// 汎用処理中wait
				exitFlg = true;
				line = i+1;
				m_stepFunc = new CommonFunc(StepWaitProc);
				break;
			case 3:				// selectBtnの表示してからWait
				// If the message is not yet fully displayed, any pending replay data is dropped
				// and the display is completed, so the choice is made in the normal state.
				if(m_msg.SkipFlg() == false){			// ユーザーが操作できるなら　タグ状態をリセット
					GameState.GetScriptPlayData().flg = 0;
					GameState.GetScriptPlayData().tagData.Clear();
					m_scriptFlg = true;
					
					m_msg.SkipFlg(true);
				}
				exitFlg = true;
				line = i+1;
				m_stepFunc = new CommonFunc(StepSelectBtn);
				break;
			// ScriptProc has already set m_id and the line to jump to, so execution resumes there
			// at once, through the replay if one is pending.
			case 4:				// ジャンプ
				exitFlg = true;
				
				// 処理中タグがあるかどうかで分岐
				if(GameState.GetScriptPlayData().flg == 0){
					TagCheck(line);
				}else{
					ScriptDataTag();
				}
				break;
			// Stops everything: the step delegate is cleared and m_end becomes 2, so the owner
			// loads the file for which ScriptProc stored NextNo, NextPart and NextBranch.
			case 5:				// スクリプト先受け
				exitFlg = true;
				m_id	= 0;
				line	= 0;
				m_end	= (byte)2;
				m_stepFunc = null;
				break;
			// Entering a script, switch or if block: ScriptProc has set the new position, so
			// execution continues from it right away.
			case 6:				// スクリプト再
				exitFlg = true;
				
				// 処理中タグがあるかどうかで分岐
				if(GameState.GetScriptPlayData().flg == 0){
					TagCheck(line);
				}else{
					ScriptDataTag();
				}
				break;
			case 7:				// 動作停止なし
				exitFlg = true;
				line = i+1;
				break;
			// Stops until FileLoad reports that the file manager has finished.
			case 8:				// ロード用＋ウエイト
				exitFlg = true;
				line = i+1;
				m_stepFunc = new CommonFunc(FileLoad);
				break;
		}
	}
	
	/// <summary>
	/// A token 0 beginning with "script", "switch" or "if" is treated as a block entry before any
	/// tag number is examined; all other tags are dispatched on the number. The return value is the
	/// code TagCheckProc acts on: 0 continue, 1 message wait, 2 general wait, 3 choice, 4 jump, 5
	/// another file, 6 block entry, 8 file load.
	/// </summary>
	private byte ScriptProc(int no, string[] str, ref int line)
	{
		int		i;			// カウンタ
		
		// 汎用のリプレース
		if(str.Length > 1){
			// Quotes, semicolons and NUL characters are removed from every argument, so "\"abc\";"
			// arrives as abc.
			for(i=1; i<str.Length; ++i){
				str[i] = str[i].Replace("\0", string.Empty);
				str[i] = str[i].Replace("\"", string.Empty);
				str[i] = str[i].Replace(";", string.Empty);
			}
		}else{
			// A tag without arguments gets an empty str[1], so handlers can read str[1] without a
			// length check.
			Array.Resize(ref str, 2);
			str[1] = string.Empty;
		}
		
		//-------------------
		// スクリプトに関するタグ
		//-------------------
		// スクリプトが分岐されたとき
		if(str[0].IndexOf("script") == 0){
			// Returns to the top of the first script; m_cnt is left unchanged.
			m_id = 0;
			line = 0;
			m_type = 0;
			return 6;
		}
		
		// 作成したスイッチ分岐が選ばれる
		if(str[0].IndexOf("switch") == 0){
			// The block number follows the word, so "switch3" enters step block 3 at the case
			// group chosen by SwitchCheck.
			m_id = int.Parse(str[0].Replace("switch", string.Empty));
			m_cnt = SwitchCheck();
			line = 0;
			m_type = 1;
			return 6;
		}
		
		// 作成した分岐ifに飛ばされたとき
		if(str[0].IndexOf("if") == 0){
			// IfCheck runs once to test for a match and a second time to fetch the index.
			m_id = int.Parse(str[0].Replace("if", string.Empty));
			m_type = 2;
			if(IfCheck() != -1){
				i = IfCheck();
				m_cnt = i;
				line = 0;
			}else{
				// When no condition matches, the position is set to the end of case group 0, so
				// TagCheck sees the block as exhausted and returns straight to its caller.
				m_cnt = 0;
				line = m_devData[m_id].step[m_cnt].line.Count;
			}
			return 6;
		}
		
		//-------------
		// その他のタグ
		//-------------
		if(no == 2){						// リソースのロード（音データ以外）
			// An argument containing "voice" after its first character is added to the file list
			// only when voiceType is set; otherwise the file manager's LoadCnt is called instead.
			if(str[1].IndexOf("voice") > 0){
				if(GameState.GetScriptPlayData().voiceType){					// サークルならアセットバンドル
					m_file.Add2(str[1]);
				}else{															// AAは外部リソース
					m_file.LoadCnt();
				}
			}else{
				m_file.Add2(str[1]);
			}
		}else if(no == 3){					// リソースのロードスタート
			// The loading display is switched on only at the first load start of this engine;
			// FileLoad switches it off when loading ends.
			if(m_loadFlg == false){
				m_loadFlg = true;
				PrileLin.Loading.Inst().ON(false, false, false);
			}
			m_file.LoadStart(false, 0);
			return 8;
		}else if(no == 4){					// リソースの選択番号指定
			m_file.SetSelect(int.Parse(str[1]));
		}else if(no == 5){					// ロードスタート＋Proc
			m_file.SetSelect(int.Parse(str[1]));
			if(str[2].IndexOf("voice") > 0){
				if(GameState.GetScriptPlayData().voiceType){					// サークルならアセットバンドル
					m_file.Add2(str[2]);
				}else{															// AAは外部リソース
					m_file.LoadCnt();
				}
			}else{
				m_file.Add2(str[2]);
			}
			if(m_loadFlg == false){
				m_loadFlg = true;
				PrileLin.Loading.Inst().ON(false, false, false);
			}
			m_file.LoadStart(false, 0);
			return 8;
		}else if(6 <= no && no <= 8){		// メッセージ制御
			// The first message tag after a page end clears the message. The flag then stays set
			// until a line with "▼" after its first character ends the page.
			if(m_msgFlg == false){
				m_msgFlg = true;
				m_msg.Clear();
			}
				
			m_msg.TagType(no, str[1]);
			// At a page end execution stops for the player, except during replay, where 0 is
			// returned so the replay keeps running.
			if(str[1].IndexOf("▼") > 0){
				m_msgFlg = false;
				
				// 処理中タグがあるかどうかで分岐
				if(GameState.GetScriptPlayData().flg == 0){
					return 1;
				}
			}
		}else if(9 <= no && no <= 10){		// フェード制御
			// Fade tags always wait for the fade to finish.
			m_fade.TagType(no, str[1]);
			return 2;
		}else if(11 <= no && no <= 14){		// 表示画面（メッセージウインドウ）制御
			if(no == 11){
				// Sets both the name position and the message position, the latter taken from
				// MegPos.
				int wID = int.Parse(str[1]);
				m_msg.NamePos(wID);		// 名前位置セット
				m_msg.MsgPos(MegPos[wID]);		// メッセージ位置セット
			}
			
			if(m_matWnd != null){
				m_msgWnd.TagType(no, str);
			}
		}else if(no == 15){					// 選択ボタン制御
			// Token 2 is kept as the key under which StepSelectBtn saves the chosen ID.
			m_selectBtn.TagType(no, str);
				
			// セーブ用の（セレクト）キータグにズラし
			m_choiceTag = str[2];
			
			m_selectBtn.Load(m_matWnd, str, m_msgWnd.MenuFlg());
			m_selectBtn.Visible(true);
			return 3;
		}else if(no == 16){						// 選択ボタンの値取出し
			ScriptValue wValue = new ScriptValue();
			wValue.Name = str[1];
			wValue.Value = m_selectBtn.GetID();
			SearchVariableData(wValue);
		}else if(17 <= no && no <= 18){		// （バック）背景制御
			m_backGround.TagType(no, str);
		}else if(19 <= no && no <= 26){		// BG制御
			// With argument 1, the BG first loads the material of resource 0.
			if(no == 19 && byte.Parse(str[1]) == (byte)1){
				m_file.SetSelect(0);
				m_bg.Load(m_file.GetMaterial());
			}
			
			m_bg.TagType(no, str);
		}else if(no == 28){					// キャラ画像（３分）をロード
			m_file.SetSelect(int.Parse(str[1]));
			Material wMat1 = m_file.GetMaterial();
			m_file.SetSelect(int.Parse(str[2]));
			Material wMat2 = m_file.GetMaterial();
			m_file.SetSelect(int.Parse(str[3]));
			Material wMat3 = m_file.GetMaterial();
			m_chara.Load(wMat1, wMat2, wMat3, m_matEmo);
		}else if(27 <= no && no <= 45){					// キャラ制御
			m_chara.TagType(no, str);
			// A positive frame count on tag 42 waits that many frames; otherwise any character tag
			// waits while the character component is still busy.
			if(no == 42 && str.Length >= 3 && str[2].Length > 0){				// waitのフレーム数指定がされているなら
				int wCnt = int.Parse(str[2]);
				if(wCnt > 0){
					m_frameTime = wCnt;
					return 2;
				}
			}
			if(m_chara.EndFlg() == false){
				return 2;
			}
		}else if(46 <= no && no <= 47){		// ポップアップ制御
			// Tag 46 loads the popup material from the given resource index; both popup tags then
			// wait.
			if(no == 46){
				m_file.SetSelect(int.Parse(str[1]));
				m_popWin.Load(m_file.GetMaterial());
			}
			m_popWin.TagType(no, str);
			return 2;
		}else if(48 <= no && no <= 56){		// サウンド指定＋再生指定
			m_sound.TagType(no, str);
			// TagType always runs first; loading and playing happen only for the tags below and
			// depend on the token count.
			if(no == 48){					// BGM
				if(str.Length == 3 && str[2].Length > 0){
					m_file.SetSelect(int.Parse(str[2]));
					m_sound.Load(0, m_file.GetAudio());
				}
			}else if(no == 53){				// SE
				if(str.Length >= 2 && str[1].Length > 0){
					m_file.SetSelect(int.Parse(str[1]));
					m_sound.Load(1, m_file.GetAudio());
				}
				// The channel token is 1-based: "2" selects channel 1, while "0" and "1" both give
				// channel 0. The SE plays right away only when there are at most three tokens.
				byte wPlayCh = 0;		// デフォルトは「SE１」
				if(str.Length >= 3 && str[2].Length > 0){
					wPlayCh = byte.Parse(str[2]);
					if(wPlayCh > 0)wPlayCh--;
				}
				if(str.Length <= 3){
					m_sound.sePlay(wPlayCh);
				}
			}else if(no == 55){				// ボイス
				if(str.Length >= 2 && str[1].Length > 0){
					m_file.SetSelect(int.Parse(str[1]));
					m_sound.Load(2, m_file.GetAudio());
				}
				// The voice plays right away only when the tag has no tokens beyond its file
				// index.
				if(str.Length <= 2){
					m_sound.voicePlay();
				}}
		}else if(no == 57){					// 数値ランダム
			ScriptValue wValue = new ScriptValue();
			wValue.Name = str[1];
			// Stores a random value between tokens 2 and 3 in the variable named by token 1.
			wValue.Value = PrileLin.NAUtil.GetRandamInt(int.Parse(str[2]), int.Parse(str[3]));
			SearchVariableData(wValue);
		}else if(no == 58){					// 変数への値設定
			ScriptValue wValue = new ScriptValue();
			wValue.Name = str[1];
			wValue.Value = int.Parse(str[2]);
			SearchVariableData(wValue);
		}else if(no == 59){					// 変数の値追加
			ScriptValue wValue = new ScriptValue();
			wValue.Name = str[1];
			// An unknown variable reads as -1, so adding 5 to an unset variable stores 4.
			wValue.Value = (GetChangeData(str[1])+ int.Parse(str[2]));
			SearchVariableData(wValue);
		}else if(no == 60){					// 変数の値減算
			ScriptValue wValue = new ScriptValue();
			wValue.Name = str[1];
			wValue.Value = (GetChangeData(str[1]) - int.Parse(str[2]));
			SearchVariableData(wValue);
		}else if(no == 61){					// 選択肢の値を変数に格納
			ScriptValue wValue = new ScriptValue();
			wValue.Name = str[3];
			// Stores 0 when no choice has been saved at all; otherwise reads the choice saved
			// under token 1 into the variable named by token 3.
			if(PrileLin.NAFileSave.Inst().ScriptSave().param.sel.Count == 0){
				wValue.Value = 0;
			}else{
				wValue.Value = PrileLin.NAFileSave.Inst().ScriptSave().param.sel[str[1]];
			}
			SearchVariableData(wValue);
		}else if(no == 62){					// ★スクリプト終了
			// Stores the end state from token 1 and reports the script as finished to GameState;
			// execution continues with the next line.
			GameState.GetScriptPlayData().state = int.Parse(str[1]);
			GameState.Scriptinish(true);
		}else if(no == 63){					//フレーム待ち（オート無しで処理を待たせる）
			// Waits the given number of frames, together with the component checks in
			// StepWaitProc.
			m_frameTime = int.Parse(str[1]);
			return 2;
		}else if(no == 64){					// ★オート無し待ち（Wait()のようにずっと待つ）
			// Enters the same wait without setting a frame count, so StepWaitProc counts down from
			// whatever m_frameTime already holds.
			return 2;
		}else if(no == 65){					//★同一ファイルのスクリプトに飛ぶ
			for(i=0; i<m_script.Count; ++i){
				if(m_script[i].name == str[1]){
					line = 0;
					m_id = i;
					break;
				}
			}
			m_type = 0;
			return 4;
		}else if(no == 66){					//★指定ファイルのスクリプトに飛ぶ
			// Records the next file's No, Part and Branch for the owner, who sees m_end become 2
			// after TagCheckProc handles code 5.
			GameState.GetScriptPlayData().NextNo = byte.Parse(str[1]);
			GameState.GetScriptPlayData().NextPart = byte.Parse(str[2]);
			GameState.GetScriptPlayData().NextBranch = byte.Parse(str[3]);
			m_type = 0;
			return 5;
		}
		
		return 0;
	}
	
	
	//-----------------------------------------------------------------------------
	//!isNumeric
	/*! 数値かどうか
	  @param	str 文字列
	  @retval	数字かどうか
	 */
	//-----------------------------------------------------------------------------
	private bool isNumeric(string str)
	{
		// A string counts as numeric when it contains no ASCII letter, so "", "-3" and "1.5" all
		// pass.
		bool num = true;
		for (int i = 0; i < str.Length; i++){
			if ('a' <= str[i] && str[i] <= 'z' || 'A' <= str[i] && str[i] <= 'Z') {
				num = false;
				break;
			}
		}
		return num;
	}
	
	//-----------------------------------------------------------------------------
	//!GetChangeData
	/*! 計算データ数値取得用
	  @param	str 文字列
	  @retval	計算用データの値
	 */
	//-----------------------------------------------------------------------------
	private int GetChangeData(string str)
	{
		// Linear search by exact name that returns the first match, or -1 for an unknown name;
		// callers cannot tell that apart from a stored -1.
		for(int i=0; i<m_data.Count; ++i){
			if(str == m_data[i].Name){
				return m_data[i].Value;
			}
		}
		return -1;
	}
	
	
	//-----------------------------------------------------------------------------
	//!SearchVariableData
	/*! 計算データの登録（同名があれば置き換え）
	  @param	str 計算データ
	 */
	//-----------------------------------------------------------------------------
	private void SearchVariableData(ScriptValue str)
	{
		// Replaces a value by removing it and appending the new one, so an updated variable moves
		// to the end of the list and each name appears at most once.
		for(int i=0; i<m_data.Count; ++i){
			if(m_data[i].Name.CompareTo(str.Name) == 0){
				m_data.RemoveAt(i);
				break;
			}
		}
		
		m_data.Add(str);
	}
	
	//-----------------------------------------------------------------------------
	//!SwitchCheck
	/*! スイッチのチェックを行う
	 */
	//-----------------------------------------------------------------------------
	private int SwitchCheck()
	{
		// Example: the block's value names variable "v" holding 2, and its groups are named "1",
		// "2" and "all". The value is compared as the text "2", so group 1 is chosen. A group
		// named "all" wins if it comes first, and with no match group 0 is used.
		int wCount = 0;
		string wChange = GetChangeData(m_stepData[m_id].value).ToString();
		for(int i=0; i<m_stepData[m_id].line.Count; ++i){
			if(m_stepData[m_id].line[i].name.CompareTo("all") == 0){
				wCount = i;
				break;
			}else if(m_stepData[m_id].line[i].name.CompareTo(wChange) == 0){
				wCount = i;
				break;
			}
		}
		return wCount;
	}
	
	//-----------------------------------------------------------------------------
	//!IfCheck
	/*! 分岐のチェックを行う
	 */
	//-----------------------------------------------------------------------------
	private int IfCheck()
	{
		// Returns the index of the first case group in the current if block whose name is "all" or
		// whose condition holds, or -1 when none does.
		int answer = -1;
		string[] wCalc = new string[]{"&&","||","==","!=",">=","<=",">","<"};
		string[] wCom;
		List<string> list = new List<string>();
		List<bool> wRes = new List<bool>();
		
		string str = string.Empty;
		bool flag = false;
		
		for(int i=0; i<m_devData[m_id].step.Count; ++i){
			str = m_devData[m_id].step[i].name;
			str = str.Replace(")", string.Empty);
			
			// 出力データ
			if(str.CompareTo("all") == 0){
				answer = i;
				break;
			}else{
			// 条件式なら
			// 条件式文字列を分割
				wCom = str.Split(wCalc, StringSplitOptions.RemoveEmptyEntries);
				
				// 条件で使用された文字を取得
				list.Clear();
				wRes.Clear();
				// Example: "a==1&&b==2" splits into a, 1, b, 2, and this loop recovers "==", "&&",
				// "==" by cutting each operand off the front and taking the text up to the next
				// operand.
				for (int j = 0; j < wCom.Length - 1; j++) {					// 条件式半角数
					str = str.Remove(0, wCom[j].Length);					// 条件式から値削除
					int wIndex = str.IndexOf(wCom[j + 1]);					// 次の値テキスト位置INDEX（式条件文字位置をそのまま切り取る数値）
					string wStr = str.Substring(0, wIndex);					// 次の値テキスト位置INDEX（式条件文字位置をそのまま切り取る数値）
					list.Add(wStr);
					str = str.Remove(0, wStr.Length);
				}
				
				//------前段計算
				for (int j = 0; j < wCom.Length; j++) {
					// 数値じゃ無かったら変数だから変数を取り出す
					int outInt;
					// Operands that are not integers are treated as variable names and replaced by
					// their values, which is -1 for an unknown name.
					bool wResult = int.TryParse(wCom[j], System.Globalization.NumberStyles.Any, null, out outInt);
					if(!wResult){
						wCom[j] = GetChangeData(wCom[j]).ToString();
					}
				}
				
				// 条件の中身を判定
				// 左側
				for (int j = 0; j < wCom.Length; j += 2) {
					// Operands are compared in pairs, each with the operator at the same index:
					// pair (a, 1) uses list[0] and pair (b, 2) uses list[2], while the logical
					// operators sit at the odd indexes between them.
					flag = CompareData(int.Parse(wCom[j]), int.Parse(wCom[j+1]), list[j]);
					wRes.Add(flag);
				}
					
				
				// A single comparison is its own answer; several are combined by PluralCompare.
				PluralCompare(ref list, ref wRes, ref flag);

				if (flag==true) {
					answer = i;
					break;
				}
			} 
		}
		
		list.Clear();
		wRes.Clear();
		return answer;
	}
	
	private bool CompareData(int str0, int str1, string comp)
	{
		// Any other operator string, including "&&" and "||", yields false.
		if (comp.CompareTo("==") == 0) {
			if (str0 == str1) {
				return true;
			}
		} else if (comp.CompareTo("!=") == 0) {
			if (str0 != str1) {
				return true;
			}
		} else if (comp.CompareTo(">=") == 0) {
			if (str0 >= str1) {
				return true;
			}
		} else if (comp.CompareTo("<=") == 0) {
			if (str0 <= str1) {
				return true;
			}
		} else if (comp.CompareTo(">") == 0) {
			if (str0 > str1) {
				return true;
			}
		} else if (comp.CompareTo("<") == 0) {
			if (str0 < str1) {
				return true;
			}
		}
		
		return false;
	}
	
	private void PluralCompare(ref List<string> list, ref List<bool> result, ref bool flg)
	{
		// Combines results strictly left to right, with no precedence, using the logical operators
		// at the odd positions of list. An "&&" with both sides true, or an "||" with both sides
		// false, folds its pair into one result and recurses. An "&&" with a false side ends with
		// false, and an "||" with a true side ends with true. Example: true && false || true gives
		// false.
		if (result.Count == 1) {
			flg = result[0];
		} else {
			for (int i = 0; i < result.Count; i++) {
				string temp = list[i + 1];
				if (temp.CompareTo("&&") == 0) {
					if (result[0] == true && result[1] == true) {
						result[0] = true;
						result.RemoveAt(1);
						list.RemoveAt(1);
						list.RemoveAt(0);
						flg = true;
						PluralCompare(ref list, ref result, ref flg);
					} else {
						flg = false;
						break;
					}
				} else if (temp.CompareTo("||") == 0) {
					if (result[0] == false && result[1] == false) {
						result[0] = false;
						result.RemoveAt(1);
						list.RemoveAt(1);
						list.RemoveAt(0);
						flg = true;
						PluralCompare(ref list, ref result, ref flg);
					} else {
						flg = true;
						break;
					}
				}
			}
		}
	}
	private bool SaveTagCheck(int no)
	{
		// Tag numbers whose lines TagCheckProc passes to the backup; fade, wait, variable and jump
		// tags are not among them.
		if(no == 6 || no == 7 || no == 8     // メッセージ関連
			|| no == 11 || no == 13			// メッセージウインドウ
			|| no == 2 || no == 4 || no == 5 || no == 15		//セレクトボタン
			|| no == 17 || no == 18			// バック
			|| no == 19 || no == 20 || no == 22	// BG
			|| no == 27 || no == 29 || no == 30 || no == 28 || no == 31 || no == 32 || no == 36 || no == 38 || no == 33 || no == 34 || no == 35 || no == 39 || no == 41 || no == 42 || no == 43	 // キャラ
			|| no == 46 || no == 47			// ポップアップ
			|| no == 48 || no == 49 || no == 51	// サウンド
			|| no == 50 || no == 53 || no == 55)	// サウンド
		{
			return true;
		}
		
		return false;
	}
}

}
