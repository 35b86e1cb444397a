/*
 * Shows the explanation screen for one story and lets the user buy, unlock, start or resume it.
 * Five numbered load steps bring in the layout, the two dialogs, the background and up to three
 * sample voice clips, and Init then reads master story data and this story's save. Proc calls
 * whatever method m_mainFunc holds, and each state method hands control to the next one by
 * reassigning it. OnButton records the pressed button in m_id and picks a dialog wait, a coin
 * check or FadeOut; after the fade, change acts on m_id. Purchase replies update the shared user
 * silver and story sale info, and setMenuButton and setParchaseButton then rebuild the buttons
 * from that data.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using NDataDef;
using PrileLin;

namespace MilaLia
{
	public class SceneExplainStory : Scene
	{
		/// <summary>
		/// waitcommunicate replaces this after a purchase with the possession type from the reply,
		/// and both button builders branch on it.
		/// </summary>
		private COMMDefine.StoryPurchase m_Type;		//!< @brief 購入状態

		/// <summary>
		/// Selects which StoryMst entry is searched for m_storyID; change() turns a value of 0 into
		/// MainVolume before returning to the story list.
		/// </summary>
		private COMMDefine.StoryType m_StoryType;		//!< @brief ストーリー種別

		/// <summary>
		/// Loaded in load step 0 with OnButton as its button callback; buttons and meshes are
		/// reached through layOut_story_explanation values or through raw indexes.
		/// </summary>
		private NALayOut m_layout;

		private NAMesh m_bg;

		/// <summary>
		/// Holds the variable int of the last pressed button so change() can act on it after the
		/// fade; it stays -1 until a button is pressed.
		/// </summary>
		private int m_id = -1;

		/// <summary>
		/// Label of this story's master entry. The code tests the values 0, 1 and 3; a label of 3
		/// makes a fresh start begin at sequence 6 instead of 1, and the label also indexes
		/// ScriptVoiceFolder.
		/// </summary>
		private int m_label;

		/// <summary>
		/// Built in Init by replacing the last character of the story id with "0", and only when
		/// sample clips exist; while empty it turns off the lock check and PrevScriptLoad.
		/// </summary>
		private string m_prevstoryID;

		private string m_prevTitle;

		/// <summary>
		/// Finish state of the previous-part save, read through NAFileSave in Init.
		/// </summary>
		private bool m_bPrevFinished;

		/// <summary>
		/// Same id as the previous part, but ending in "1", read in Init together with its finish
		/// flag.
		/// </summary>
		private string m_nextstoryID;

		private bool m_bNextFinished;

		private string m_storyID;

		/// <summary>
		/// Finish flag of this story's own save, loaded by ScriptLoad in Init.
		/// </summary>
		private bool m_bFinished;

		/// <summary>
		/// The purchase, start, continue, ticket, end and memories buttons are cached from the
		/// layout in Init; setMenuButton and setParchaseButton switch their visibility and validity
		/// on every rebuild.
		/// </summary>
		private NAButton m_voisceParchaseButton;

		private NAButton m_noVoisceParchaseButton;

		private NAButton m_startButton;

		private NAButton m_continueButton;

		private NAButton m_ticketreadButton;

		private NAButton m_ticketbuyButton;

		private NAButton m_endButton;

		private NAButton m_memoriesButton;

		private NATextMesh m_titleTextMesh;

		/// <summary>
		/// Opened in Normal mode from the silver button, or in Shortage mode when the balance is
		/// below the chosen price; purchaseDialogWait polls it.
		/// </summary>
		private PurchaseGameMoneyDialog m_purchaseDialog;

		/// <summary>
		/// The three price labels are created on first use in setParchaseButton and reused on later
		/// calls. Left holds the voiced offer, center the unvoiced offer, and right the ticket
		/// count with reading progress.
		/// </summary>
		private NATextMesh m_leftLabelTextMesh;

		private NATextMesh m_centerLabelTextMesh;

		private NATextMesh m_rightLabelTextMesh;

		/// <summary>
		/// Slot 0 holds the synopsis and slot 1 the caption, both filled in setText.
		/// </summary>
		private NAMsgTag[] m_msg = new NAMsgTag[2];

		/// <summary>
		/// Becomes false when a label-3 story is locked behind an unfinished previous part;
		/// setParchaseButton then shows only the locked message.
		/// </summary>
		private bool m_bOpened = true;

		private Material m_charaMaterial;

		/// <summary>
		/// Charged price for the voiced offer: the lower of the entry's price and listprice.
		/// </summary>
		private int m_leftPrice;

		private int m_rightPrice;

		/// <summary>
		/// Starts at 100 in the constructor and is replaced by the ticket item's price when item
		/// info exists; waitcommunicateTicket subtracts it from the local silver.
		/// </summary>
		private int m_ticketPrice;

		/// <summary>
		/// Number of tickets one purchase gives, shown in the confirmation text; it stays 0 when no
		/// item info is found.
		/// </summary>
		private int m_ticketCnt;

		/// <summary>
		/// Which offer the confirmation applies to: 0 for the left button, 1 for the right, -1 for
		/// the ticket purchase.
		/// </summary>
		private int m_selectedPurchaseIndex;

		private RewardDialog m_rewardDialog;

		/// <summary>
		/// Number of mission reward dialogs already opened for the current purchase reply, used as
		/// the index of the next mission id.
		/// </summary>
		private int m_rewardCount;

		/// <summary>
		/// Loads the story's character image, which Init starts and waitCharaFile polls.
		/// </summary>
		private NAFileMng m_charaFileFileMng;

		private NAFileMng m_bgFileMng;

		/// <summary>
		/// Set when a ticket read is confirmed. waitcommunicate then forces the TicketOn possession
		/// type and fades out instead of returning to Update; it is cleared after a handled reply.
		/// </summary>
		private bool m_isUseTicket;

		/// <summary>
		/// True when the save flag loaded in Init equals 0xFF; most start and continue decisions
		/// branch on it.
		/// </summary>
		private bool m_isNothingSaveFile;

		/// <summary>
		/// Set when the ticket-read dialog offers to start over, so change() starts from the
		/// beginning instead of continuing.
		/// </summary>
		private bool m_isTicketFromBigining;

		/// <summary>
		/// True when only the unvoiced offer exists. checkPurchase then always buys entry 0, and
		/// setParchaseButton returns early.
		/// </summary>
		private bool m_isPurchaseOnlyNoVoice;

		// サンプルボイス
		private NASound[] m_sample_voice = new NASound[3];
		/// <summary>
		/// Holds the sample clips, and is created only when m_sample_num is above 0, so Init and
		/// Release check it for null.
		/// </summary>
		private NAFileMng m_file;
		/// <summary>
		/// Count of sample clips, from 0 to 3, chosen in the constructor from the script path.
		/// </summary>
		private int m_sample_num;
		/// <summary>
		/// Clip names; load step 4 rewrites each used slot by adding the "sound/se/" prefix.
		/// </summary>
		private string[] m_sample_path = new string[3];

		private const float TEXT_LINE = 1.2f;

		/// <summary>
		/// Target position for sample button 5, set only by the single-clip branches of the
		/// constructor and otherwise left at 0.
		/// </summary>
		private int m_sampleVoicePosX;
		private int m_sampleVoicePosY;

		/// <summary>
		/// Read from NAFileSave right after the finish check of the previous part, and shown in the
		/// locked message as its episode and part.
		/// </summary>
		private int m_prevNo;
		private int m_prevPart;
		/// <summary>
		/// The three lines of the locked message, created only in the locked branch of
		/// setParchaseButton.
		/// </summary>
		private NATextMesh m_unopenTextMesh1;
		private NATextMesh m_unopenTextMesh2;
		private NATextMesh m_unopenTextMesh3;

		/// <summary>
		/// Sample clip names without a folder; the constructor picks them and load step 4 adds the
		/// folder prefix.
		/// </summary>
		private const string YMT_SAMPLE_VOICE = "Chikyu_CM_NA1";
		private const string NRK_SAMPLE_VOICE = "vo_G_002_NRK07";
		private const string ZAO_SAMPLE_VOICE = "vo_G_002_ZAO07";
		private const string YUF_SAMPLE_VOICE = "vo_G_001_YUF04";
		private const string KNG_SAMPLE_VOICE = "vo_G_001_KNG04";
		private const string GRO_SAMPLE_VOICE = "vo_G_002_GRO01";
		private const string ARM_SAMPLE_VOICE = "vo_G_003_ARM01";
		private const string KST_SAMPLE_VOICE = "vo_G_001_KST01";
		private const string HAR_SAMPLE_VOICE = "vo_G_001_HAR01";
		private const string SKG_SAMPLE_VOICE = "vo_G_001_SKG01";

		/// <summary>
		/// @brief	コンストラクタ
		/// @param	scene		シーンマネージャー
		/// @param	purchaseType	購入状態
		/// @param	storyID
		/// </summary>
		public SceneExplainStory( SceneMng scene,  COMMDefine.StoryType storyType, COMMDefine.StoryPurchase purchaseType, string storyID )
		{
			m_scene = scene;
			m_Type = purchaseType;
			m_StoryType = storyType;
			m_prevstoryID = string.Empty;
			m_bPrevFinished = false;
			m_prevTitle = string.Empty;
			m_nextstoryID = string.Empty;
			m_bNextFinished = false;
			m_storyID = storyID;
			m_bFinished = false;

			m_leftPrice = 0;
			m_rightPrice = 0;
			// The ticket price keeps this value until setParchaseButton finds the ticket item's
			// info.
			m_ticketPrice = 100;

			// Uses the first StoryMst whose storytype equals m_StoryType, the same search Init,
			// setText and changeScene repeat. Such an entry must exist and must contain m_storyID,
			// because the lookups below index it directly.
			var story = DataBase.Inst().Master().Story();
			StoryMst storyList = null;
			for (int i = 0; i < story.Count; i++)
			{
				if (story[i].storytype == (int)m_StoryType)
				{
					storyList = story[i];
					break;
				}
			}

			string path = storyList.storyList[m_storyID].scriptfile;
			this.m_label = storyList.storyList[m_storyID].label;
			NADebug.Log("fileName:" + path);

			// The sample set comes from the first substring that matches the script path, tested
			// in this order. For example, a path containing "STKHON" gives three clips and leaves
			// the position fields at 0. A path matching none of them keeps m_sample_num at 0, so
			// no clip file is loaded and the sample buttons get no clip.
			m_sample_num = 0;
			if (path.Contains("YMTHON"))
			{
				m_sample_num = 1;
				m_sample_path[0] = YMT_SAMPLE_VOICE;
				m_sampleVoicePosX = 825;
				m_sampleVoicePosY = 234;
			}
			else if (path.Contains("NRKZAOHON"))
			{
				m_sample_num = 2;
				m_sample_path[0] = NRK_SAMPLE_VOICE;
				m_sample_path[1] = ZAO_SAMPLE_VOICE;
			}
			else if (path.Contains("YUFKNGHON"))
			{
				m_sample_num = 2;
				m_sample_path[0] = YUF_SAMPLE_VOICE;
				m_sample_path[1] = KNG_SAMPLE_VOICE;
			}
			else if (path.Contains("STKHON"))
			{
				m_sample_num = 3;
				m_sample_path[0] = GRO_SAMPLE_VOICE;
				m_sample_path[1] = ARM_SAMPLE_VOICE;
				m_sample_path[2] = KST_SAMPLE_VOICE;
			}
			else if (path.Contains("HARHON"))
			{
				m_sample_num = 1;
				m_sample_path[0] = HAR_SAMPLE_VOICE;
				m_sampleVoicePosX = 608;
				m_sampleVoicePosY = 388;
			}
			else if (path.Contains("SKGHON"))
			{
				m_sample_num = 1;
				m_sample_path[0] = SKG_SAMPLE_VOICE;
				m_sampleVoicePosX = 612;
				m_sampleVoicePosY = 389;
			}
		}

		public override void Load(byte count)
		{
			// Called with counts 0 to 4. Each count starts one asynchronous load, which IsDone
			// then polls with the same count.
			switch(count)
			{
			case 0:
				m_layout = new NALayOut();
				m_layout.FileLoad("ui/story/story_explanation", new NAButtonFunc(OnButton), false);
				break;

			case 1:
				m_purchaseDialog = new PurchaseGameMoneyDialog(ref m_scene);
				m_purchaseDialog.Load (0);
				break;

			case 2:
				m_rewardDialog = new RewardDialog(ref m_scene);
				m_rewardDialog.Load((byte)0);
				break;

			case 3:
				// Background texture, used in Init as a single 512 by 512 material.
				m_bgFileMng = new NAFileMng();

				string fileName = "menu/bg_menu";
				m_bgFileMng.Add("Texture/" + fileName);
				m_bgFileMng.LoadStart(false, 0);
				break;

			// サンプルボイス再生ファイル読込
			case 4:
				// Rewrites m_sample_path in place, so each name gets the prefix exactly once for
				// this instance, and adds the files in slot order so Init can select them by
				// index.
				if( m_sample_num > 0 )
				{
					m_file = new NAFileMng();
					for ( int i = 0; i < m_sample_num; ++i )
					{
						m_sample_path[i] = "sound/se/" + m_sample_path[i];
						m_file.Add( m_sample_path[i] );
					}
					
					m_file.LoadStart(false,0);
				}
				break;
			}
		}

		public override bool IsDone(byte count)
		{
			// Returns true once the step with the same count has finished. Steps 0 to 3 also call
			// m_scene.OneMoreLoad and step 4 does not; any other count returns false.
			switch(count)
			{
			case 0:
				if (m_layout.FileWait())
				{
					m_scene.OneMoreLoad();
					return true;
				}
				break;

			case 1:
				if (m_purchaseDialog.IsDone(0))
				{
					m_scene.OneMoreLoad();
					return true;
				}
				break;

			case 2:
				if (m_rewardDialog.IsDone(0))
				{
					m_scene.OneMoreLoad();
					return true;
				}
				break;

			case 3:
				// The file manager moves forward only while Proc is called, so this poll also
				// drives the load.
				m_bgFileMng.Proc();

				if (m_bgFileMng.EndFlg())
				{
					m_scene.OneMoreLoad();
					return true;
				}
				break;

			// サンプルボイス再生ファイル読込
			case 4:
				// With no sample clips there is nothing to wait for, and the step finishes at
				// once.
				if ( m_sample_num > 0 )
				{
					m_file.Proc();
					
					if (m_file.EndFlg() == true)
					{
						return true;
					}
				}
				else
				{
					return true;
				}
				break;
			}

			return false;
		}

		public override void Init()
		{
			// Does nothing while the scene manager's load count is below 4. The rest uses
			// m_layout, m_bgFileMng, m_rewardDialog and m_file from the load steps.
			if (m_scene.GetLoadCount() < 4)
			{
				return;
			}

			// サンプルボイス再生ファイル処理
			if( m_file != null )
			{
				// Selecting index i in m_file gets the clip for slot i, which matches the order
				// the clips were added in load step 4.
				for ( int i = 0; i < m_sample_num; ++i )
				{
					m_file.SetSelect(i);
					m_sample_voice[i] = new NASound();
					m_sample_voice[i].Initialize();
					m_sample_voice[i].SetAudioClip( m_file.GetAudio() );
				}
			}

			CommonBGM.Inst().Play(CommonBGM.BGM_TYPE.BGM019);

			m_bg = new NAMesh();

			m_bgFileMng.SetSelect(0);
			// A 512 by 512 texture scaled by 2.22 and 2.23 covers about 1137 by 1142 units, at z
			// 0.5.
			m_bg.SetMesh(m_bgFileMng.GetMaterial(), 512.0f, 512.0f);
			m_bg.UV(new Rect(0.0f, 0.0f, 512.0f, 512.0f));
			m_bg.Pos(new Vector2(0.0f, 0.0f));
			m_bg.Scale(new Vector2(2.22f, 2.23f));
			m_bg.PosZ(0.5f);

			// サンプルボイス系のボタン
			m_layout.GetButton(5).Visible(false);
			// Sample buttons 5 to 10 start hidden. SetValid gets false for the group that matches
			// the clip count (button 5 for one clip, 6 and 7 for two, 8 to 10 for three) and true
			// for the rest.
			m_layout.GetButton(5).SetValid( m_sample_num == 1 ? false : true );

			if( m_sample_num == 1)
			{
				// Only the single-clip stories carry a position, so only in that case is button 5
				// moved to their coordinates.
				m_layout.GetButton(5).SetPos( new Vector2(m_sampleVoicePosX, m_sampleVoicePosY) );
				m_layout.GetButton(5).SetPos( new Vector2(m_sampleVoicePosX, m_sampleVoicePosY) );
			}

			m_layout.GetButton(6).Visible(false);
			m_layout.GetButton(6).SetValid( m_sample_num == 2 ? false : true );

			m_layout.GetButton(7).Visible(false);
			m_layout.GetButton(7).SetValid( m_sample_num == 2 ? false : true );

			m_layout.GetButton(8).Visible(false);
			m_layout.GetButton(8).SetValid( m_sample_num == 3 ? false : true );

			m_layout.GetButton(9).Visible(false);
			m_layout.GetButton(9).SetValid( m_sample_num == 3 ? false : true );

			m_layout.GetButton(10).Visible(false);
			m_layout.GetButton(10).SetValid( m_sample_num == 3 ? false : true );

			// ロック中背景
			m_layout.GetMesh(28).Visible(false);

			// ボタン初期化
			m_voisceParchaseButton = m_layout.GetButton((int)layOut_story_explanation.btn_common_03_l);
			m_noVoisceParchaseButton = m_layout.GetButton((int)layOut_story_explanation.btn_common_03_r);
			m_startButton = m_layout.GetButton((int)layOut_story_explanation.btn_start_01);
			m_continueButton = m_layout.GetButton((int)layOut_story_explanation.btn_next_01);
			// Button 15 is only hidden here and is not cached in a field.
			m_layout.GetButton(15).Visible(false);
			m_ticketreadButton = m_layout.GetButton((int)layOut_story_explanation.btn_ticketread_01);
			m_ticketbuyButton = m_layout.GetButton((int)layOut_story_explanation.btn_ticketbuy_01);
			m_endButton = m_layout.GetButton((int)layOut_story_explanation.btn_end_01);
			m_memoriesButton = m_layout.GetButton((int)layOut_story_explanation.btn_memories);
			// Mesh 34 starts hidden; setMenuButton shows it when the saved memories button count
			// differs from the memories count.
			m_layout.GetMesh(34).Visible(false);

			// Created here and filled below; waitCharaFile polls it, and the image is applied to
			// the story_chara mesh once it has loaded.
			m_charaFileFileMng = new NAFileMng();

			//ここからキャラ画像
			m_layout.GetMesh(32).Visible(false);
			var story = DataBase.Inst().Master().Story();
			StoryMst storyList = null;
			for (int i = 0; i < story.Count; i++)
			{
				if (story[i].storytype == (int)m_StoryType)
				{
					storyList = story[i];
					break;
				}
			}
			// The character image path comes from the master entry and gets the "Texture/" prefix.
			var image = "Texture/" + storyList.storyList[m_storyID].image;

			//報酬Dialog初期化
			m_rewardDialog.Init();
			// The reward dialog is reset, and so is the index of the next mission reward to show.
			m_rewardCount = 0;

			m_charaFileFileMng.Add(image);

			m_charaFileFileMng.LoadStart(false, 0);

			m_isUseTicket = false;

			//前編が読了しているかチェック
			if (m_sample_num > 0)
			{
				// Sibling ids are made by replacing the last character of this story's id: "X1"
				// gives "X0" for the previous part and "X1" for the next. For an id already ending
				// in "1", m_nextstoryID therefore equals m_storyID.
				m_prevstoryID = storyList.storyList[m_storyID].id.Substring(0,storyList.storyList[m_storyID].id.Length-1) + "0";
				m_bPrevFinished = NAFileSave.Inst().isStoryFinish(m_prevstoryID);
				// getNo and getPart are read straight after isStoryFinish on the previous id, and
				// are used only in the locked message.
				m_prevNo = NAFileSave.Inst().getNo();
				m_prevPart = NAFileSave.Inst().getPart();
				m_nextstoryID = storyList.storyList[m_storyID].id.Substring(0, storyList.storyList[m_storyID].id.Length - 1) + "1";
				m_bNextFinished = NAFileSave.Inst().isStoryFinish(m_nextstoryID);
			}


			// 物語の途中から再生確認
			NAFileSave.Inst().ScriptLoad(m_storyID);
			this.m_isNothingSaveFile = true;
			this.m_bFinished = NAFileSave.Inst().ScriptSave().scriptData.finish;
			this.m_isTicketFromBigining = false;
			if (NAFileSave.Inst().ScriptSave().scriptData.flg != 0xFF)
			{
				this.m_isNothingSaveFile = false;
			}

			m_bOpened = true;
			// The story is locked only when all of these hold: the label is 3, a previous-part id
			// exists, that part is unfinished, m_Type is neither VoiceOff nor VoiceOn, and the
			// story has no save of its own.
			if ( this.m_label == 3
				&& m_prevstoryID.Length > 0
				&& !m_bPrevFinished
				&& m_Type != COMMDefine.StoryPurchase.VoiceOff
				&& m_Type != COMMDefine.StoryPurchase.VoiceOn
				&& this.m_isNothingSaveFile )
			{
				m_prevTitle = storyList.storyList[m_prevstoryID].title;
				m_bOpened = false;
			}

			// From here on Proc runs waitCharaFile every frame until the image is ready.
			m_mainFunc = waitCharaFile;
		}

		private void waitCharaFile()
		{
			// Once the image has loaded, the buttons and texts are built. setMenuButton has to run
			// before setParchaseButton, because it resets visibility and sets
			// m_isPurchaseOnlyNoVoice, which the second call reads.
			m_charaFileFileMng.Proc();

			if (m_charaFileFileMng.EndFlg())
			{
				setMenuButton();
				setText();
				setParchaseButton();

				m_charaFileFileMng.SetSelect(0);
				m_layout.GetMesh((int)layOut_story_explanation.story_chara).ChangeMaterial(m_charaFileFileMng.GetMaterial());

				m_mainFunc = FadeIn;
			}
		}

		public override void Release()
		{
			// Frees everything the load steps, Init and the button builders created, nulling each
			// reference so that a later call skips it.
			if (m_msg != null)
			{
				for (int i = 0; i < m_msg.Length; i++)
				{
					m_msg[i].Release();
					m_msg[i] = null;
				}
			}

			if (m_titleTextMesh != null)
			{
				m_titleTextMesh.Release();
				m_titleTextMesh = null;
			}

			if (m_unopenTextMesh1 != null)
			{
				m_unopenTextMesh1.Release();
				m_unopenTextMesh1 = null;
			}

			if (m_unopenTextMesh2 != null)
			{
				m_unopenTextMesh2.Release();
				m_unopenTextMesh2 = null;
			}

			if (m_unopenTextMesh3 != null)
			{
				m_unopenTextMesh3.Release();
				m_unopenTextMesh3 = null;
			}

			if (m_layout != null)
			{
				m_layout.Release();
				m_layout = null;
			}

			if (m_bg != null)
			{
				m_bg.Release();
				m_bg = null;
			}

			if (m_purchaseDialog != null)
			{
				m_purchaseDialog.Release();
				m_purchaseDialog = null;
			}

			if (m_leftLabelTextMesh != null)
			{
				m_leftLabelTextMesh.Release();
				m_leftLabelTextMesh = null;
			}

			if (m_charaFileFileMng != null)
			{
				m_charaFileFileMng.Release();
				m_charaFileFileMng = null;
			}

			if (m_rewardDialog != null)
			{
				m_rewardDialog.Release();
				m_rewardDialog = null;
			}

			if (m_bgFileMng != null)
			{
				m_bgFileMng.Release();
				m_bgFileMng = null;
			}

			if (m_centerLabelTextMesh != null)
			{
				m_centerLabelTextMesh.Release();
				m_centerLabelTextMesh = null;
			}

			if (m_rightLabelTextMesh != null)
			{
				m_rightLabelTextMesh.Release();
				m_rightLabelTextMesh = null;
			}

			// Only the first m_sample_num voice slots were filled in Init, so the loop stops
			// there.
			for( int i = 0; i < m_sample_num; ++i )
			{
				if ( m_sample_voice[i] != null )
				{
					m_sample_voice[i].Release();
					m_sample_voice[i] = null;
				}
			}
			
			if ( m_file != null )
			{
				m_file.Release();
				m_file = null;
			}
		}

		public override void Proc()
		{
			// Runs the current state once per call; a null m_mainFunc stops all work, which
			// change() sets after most scene changes.
			if (m_mainFunc != null)
			{
				m_mainFunc();
			}
		}

		private void FadeIn()
		{
			// Starts the fade once and moves to FadeInWait, which switches to Update according to
			// m_fade.EndFlg().
			m_fade.FadeIn(0, true);

			m_mainFunc = FadeInWait;
		}

		private void FadeInWait()
		{
			if (!m_fade.EndFlg())
			{
				m_mainFunc = Update;
			}
		}

		/// <summary>
		/// Idle state: only the layout is processed, which is how button presses reach OnButton.
		/// </summary>
		private void Update()
		{
			if (m_layout != null)
			{
				m_layout.Proc();
			}
		}

		private void FadeOut()
		{
			// Starts the fade-out; FadeOutWait moves on to change depending on m_fade.EndFlg().
			m_fade.FadeOut(0);

			m_mainFunc = FadeOutWait;
		}

		private void FadeOutWait()
		{
			if (!m_fade.EndFlg())
			{
				m_mainFunc = change;
			}
		}

		private void change()
		{
			// Acts on the m_id that OnButton saved. The purchase and silver cases return to keep
			// the state they set; every other case, including an unmatched id, sets m_mainFunc to
			// null afterwards.
			switch((layOut_story_explanation)m_id)
			{
			case layOut_story_explanation.btn_back:
				//特典だったら戻る場所が違う
				if ((int)m_StoryType == 0)
				{
					m_StoryType = COMMDefine.StoryType.MainVolume;
				}
				m_scene.ChangeScene(new SceneSelectStory(m_scene,m_StoryType, true));
				break;
			case layOut_story_explanation.btn_memories:
				//メモリーズ
				m_scene.ChangeScene(new SceneMemories(m_scene, m_StoryType, m_Type, m_storyID));
				break;
			case layOut_story_explanation.btn_start_01:
				changeScene(false);
				break;
			
			case layOut_story_explanation.btn_next_01:
				changeScene(true);
				break;

			case layOut_story_explanation.btn_ticketbuy_01:
				checkPurchase(-1);
				break;

			// Starts over when the ticket dialog offered a fresh start; otherwise it continues
			// whenever a save exists and starts fresh when none does.
			case layOut_story_explanation.btn_ticketread_01:
				if (m_isTicketFromBigining)
				{
					changeScene(false);
				}
				else
				{
					changeScene(!(this.m_isNothingSaveFile));
				}
				break;

			case layOut_story_explanation.btn_common_03_l:
				checkPurchase(0);
				return;

			case layOut_story_explanation.btn_common_03_r:
				checkPurchase(1);
				return;

			// Reached directly from OnButton without a fade; the purchase dialog is polled by
			// purchaseDialogWait until it returns Yes.
			case layOut_story_explanation.btn_silver:
				m_purchaseDialog.Open( PurchaseGameMoneyDialog.emType.Normal );
				m_mainFunc = purchaseDialogWait;
				return;
			}

			m_mainFunc = null;
		}

		private void OnButton(NAButton button)
		{
			// Every later state reads this stored value instead of the button itself.
			m_id = button.GetVarInt();

			if (m_id == (int)layOut_story_explanation.btn_back)
			{
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
			}
			else if (m_id == (int)layOut_story_explanation.btn_memories)
			{
				NAFileSave.Inst().setMemoriesBtn();
				NAFileSave.Inst().ScriptMemoryBtnSave(m_storyID);
				CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
			}
			else
			{
				// サンプルボイス再生ファイル処理
				if ( 5 <= m_id && m_id <= 10 )
				{
					// Sample buttons play their clip and return before any sound effect or state
					// change. Buttons 7 and 9 map to clip 1, 10 to clip 2, and the rest to clip 0.
					// For example, m_id 9 with three clips stops clips 0 and 2 and plays clip 1. A
					// clip index at or beyond m_sample_num, or a clip that is already playing,
					// does nothing.
					int sampleNum = 0;
					
					if( m_id == 7 )
					{
						sampleNum = 1;
					}
					else if( m_id == 9 )
					{
						sampleNum = 1;
					}
					else if( m_id == 10 )
					{
						sampleNum = 2;
					}
					
					if( sampleNum < m_sample_num && !m_sample_voice[sampleNum].IsPlaying() )
					{
						for ( int i = 0; i < m_sample_num; ++i )
						{
							if( sampleNum == i ) continue;

							if( m_sample_voice[i].IsPlaying() )
							{
								m_sample_voice[i].Stop();
							}
						}

						m_sample_voice[sampleNum].Play();
					}
					return;
				}
				else
				{
					CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
				}
			}

			// For labels 0 and 1, only an existing save asks for overwrite confirmation; without
			// one, start falls through to FadeOut. For other labels every path opens a dialog.
			// With a save and the previous part finished, waitOverWriteDialog is used; otherwise
			// waitFinishDialogBegin, whose Yes also sets m_isUseTicket.
			if (((layOut_story_explanation)m_id) == layOut_story_explanation.btn_start_01)
			{
				//前編はセーブデータがある場合だけ上書き確認ダイアログを出す
				bool isExplain = false;
				if (this.m_label == 0 || this.m_label == 1)
				{
					if (!(this.m_isNothingSaveFile))
					{
						CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Large);
						CommonDialog.Inst().SetText(
							"セーブデータがあります",
							"ストーリー内でセーブを行うと\n既存のデータに上書きされます\nゲームを始めますか？"
						);
						m_mainFunc = waitOverWriteDialog;
						return;
					}
				}
				else
				{
					//途中のデータがある場合
					if (!(this.m_isNothingSaveFile))
					{
						//前編に完読しているかチェック
						if (m_bPrevFinished)
						{
							CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Large);
							if(m_bNextFinished)
							{
								CommonDialog.Inst().SetText(
									string.Empty,
									"後編をはじめから読むためには、\n前編読了のセーブが必要です。\n\n現在のデータで読みこんで、\n最初から始めますか？"
								);
							}
							else
							{
								CommonDialog.Inst().SetText(
									"セーブデータがあります", 
									"ストーリー内でセーブを行うと\n既存のデータに上書きされます\nゲームを始めますか？"
								);
							}
							m_mainFunc = waitOverWriteDialog;
							return;
						}
						else
						{
							// This dialog and the Yes/No ones share the waitFinishDialogBegin
							// state, which only leaves on a Yes or No result.
							CommonDialog.Inst().Open(CommonDialog.emType.CLOSE, CommonDialog.emSize.Large);
							CommonDialog.Inst().SetText(
									string.Empty,
									"後編をはじめから読むためには、\n前編読了のセーブが必要です。\n\n前編を読了まで進めてください。"
								);
							isExplain = true;
						}
					}
					else
					{
						//前編に完読しているかチェック
						if (m_bPrevFinished)
						{
							CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Large);
							CommonDialog.Inst().SetText(
									string.Empty,
									"後編をはじめから読むためには、\n前編読了のセーブが必要です。\n\n現在のデータで読みこんで、\n最初から始めますか？"
								);
							isExplain = true;
						}
						else
						{
							CommonDialog.Inst().Open(CommonDialog.emType.CLOSE, CommonDialog.emSize.Large);
							CommonDialog.Inst().SetText(
									string.Empty,
									"後編をはじめから読むためには、\n前編読了のセーブが必要です。\n\n前編を読了まで進めてください。"
								);
							isExplain = true;
						}
					}

					if (isExplain)
					{
						m_mainFunc = waitFinishDialogBegin;
						return;
					}
				}
			}

			// The purchase buttons record which offer was chosen and compare the balance with its
			// price. The request itself goes out only after Yes in waitCommonDialog.
			if (((layOut_story_explanation)m_id) == layOut_story_explanation.btn_common_03_l)
			{
				m_selectedPurchaseIndex = 0;
				checkUserMoney(m_leftPrice);
				return;
			}
			else if (((layOut_story_explanation)m_id) == layOut_story_explanation.btn_common_03_r)
			{
				m_selectedPurchaseIndex = 1;
				checkUserMoney(m_rightPrice);
				return;
			}
			else if (((layOut_story_explanation)m_id) == layOut_story_explanation.btn_ticketbuy_01)
			{
				m_selectedPurchaseIndex = -1;
				checkUserMoney(m_ticketPrice);
				return;
			}
			else if (((layOut_story_explanation)m_id) == layOut_story_explanation.btn_ticketread_01)
			{
				// For label 1, a dialog appears only when the previous part is finished. For label
				// 3, it appears when the next part is finished, or when there is no save. In those
				// cases waitFinishDialogTryal sends the request on Yes; otherwise the request goes
				// out at once.
				bool isAlert = false;
				m_isTicketFromBigining = false;
				if (this.m_label == 1)
				{
					//前編に完読しているかチェック
					if(m_bPrevFinished)
					{
						if (m_bNextFinished)
						{
							//そもそも物語券を使えること
							CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Large);
							CommonDialog.Inst().SetText(
								string.Empty,
								"物語後編を読了しました。\n\n後編を読了すると、\n前編を最初から読み直すことができます。\n\n最初から始めますか？"
							);
							this.m_isTicketFromBigining = true;
							isAlert = true;
						}
						else
						{
							CommonDialog.Inst().Open(CommonDialog.emType.CLOSE, CommonDialog.emSize.Large);
							CommonDialog.Inst().SetText(
								string.Empty,
								"物語前編を読了しました。\n無料で後編に進みましょう！\n\n後編を読了すると、\n前編を最初から読み直すことができます。"
							);
							isAlert = true;
						}
					}
				}
				else if (this.m_label == 3)
				{
					if (m_bNextFinished)
					{
						if (m_bPrevFinished)
						{
							//そもそも物語券を使えること
							CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Large);
							CommonDialog.Inst().SetText(
								string.Empty,
								"物語前編を読了しました。\n\n前編を読了すると、\n後編を最初から読み直すことができます。\n\n最初から始めますか？"
							);
							this.m_isTicketFromBigining = true;
							isAlert = true;
						}
						else
						{
							CommonDialog.Inst().Open(CommonDialog.emType.CLOSE, CommonDialog.emSize.Large);
							CommonDialog.Inst().SetText(
								string.Empty,
								"物語後編を読了しました。\n\n後編を読了すると、\n前編を最初から読み直すことができます。"
							);
							isAlert = true;
						}
					}
					else if (m_isNothingSaveFile)
					{
						if (m_bPrevFinished) 
						{
							CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Large);
							CommonDialog.Inst().SetText(
								string.Empty,
								"後編をはじめから読むためには、\n前編読了のセーブが必要です。\n\n現在のデータで読みこんで、\n最初から始めますか？"
							);
							this.m_isTicketFromBigining = true;
							isAlert = true;
						}
						else
						{
							CommonDialog.Inst().Open(CommonDialog.emType.CLOSE, CommonDialog.emSize.Large);
							CommonDialog.Inst().SetText(
								string.Empty,
								"後編をはじめから読むためには、\n前編読了のセーブが必要です。\n\n前編を読了まで進めてください。"
							);
							isAlert = true;
						}
					}
				}

				if (isAlert)
				{
					m_mainFunc = waitFinishDialogTryal;
					return;
				}
				else
				{
					// Index 2 buys the third sale entry, unless m_isPurchaseOnlyNoVoice forces
					// entry 0.
					m_isUseTicket = true;
					checkPurchase(2);
					return;
				}
			}
			else if (((layOut_story_explanation)m_id) == layOut_story_explanation.btn_end_01)
			{
				// The end button opens an information dialog; for labels other than 1 and 3 no
				// text is set here.
				CommonDialog.Inst().Open(CommonDialog.emType.CLOSE, CommonDialog.emSize.Large);
				if (this.m_label == 1)
				{
					CommonDialog.Inst().SetText(
						string.Empty,
						"物語前編を読了しました。\n後編に進みましょう！\n「はじめから」を押すと、\n" +
						"前編を最初から読み直すこともできます。\n※選択肢の結果は、「前編読了」時に\n" +
						"「後編はじめから」を押すと反映されます。"
					);
				}
				else if (this.m_label == 3)
				{
					CommonDialog.Inst().SetText(
						string.Empty,
						"物語後編を読了しました。\n\n前編「はじめから」を押すと、\n最初から読み直すこともできます。"
					);
				}
				m_mainFunc = waitFinishDialogBegin;
				return;
			}
			else if(((layOut_story_explanation)m_id) == layOut_story_explanation.btn_silver)
			{
				// The coin button skips the fade and goes straight to change, which opens the
				// purchase dialog.
				m_mainFunc = change;
				return;
			}

			// Any button not handled above, such as back, memories, start without a dialog, or
			// continue, fades out before change acts on m_id.
			m_mainFunc = FadeOut;
		}

		private void waitFinishDialogBegin()
		{
			// Polls the shared CommonDialog every frame; any result other than Yes or No keeps
			// this state.
			CommonDialog.Inst().Proc();
			DialogBase.emResult result = CommonDialog.Inst().Result;
			if (result == DialogBase.emResult.Yes)
			{
				CommonDialog.Inst().Close();
				// Marks the read as a ticket read before fading out; change() then acts on the
				// stored m_id.
				m_isUseTicket = true;
				m_mainFunc = FadeOut;
			}
			else if (result == DialogBase.emResult.No)
			{
				CommonDialog.Inst().Close();
				m_mainFunc = Update;
			}
		}

		private void waitFinishDialogTryal()
		{
			// On Yes, checkPurchase(2) sends the ticket read and replaces m_mainFunc with
			// waitcommunicate; No goes back to Update.
			CommonDialog.Inst().Proc();

			DialogBase.emResult result = CommonDialog.Inst().Result;
			if (result == DialogBase.emResult.Yes)
			{
				CommonDialog.Inst().Close();
				m_isUseTicket = true;
				checkPurchase(2);
			}
			else if (result == DialogBase.emResult.No)
			{
				CommonDialog.Inst().Close();
				m_mainFunc = Update;
			}
		}


		private void setText()
		{	
			var story = DataBase.Inst().Master().Story();
			StoryMst storyList = null;
			for (int i = 0; i < story.Count; i++)
			{
				if (story[i].storytype == (int)m_StoryType)
				{
					storyList = story[i];
					break;
				}
			}

			//タイトル
			m_titleTextMesh = new NATextMesh();
			// The title is anchored at the top left of the txtbox_title mesh and is drawn once,
			// from the master entry.
			m_titleTextMesh.SetPositionToNAMesh(m_layout.GetMesh((int)layOut_story_explanation.txtbox_title), NATextMesh.AnchorType.LEFT_UP, true);
			m_titleTextMesh.Align((int)NATextMesh.AlignType.LEFT);
			m_titleTextMesh.FontSize(17.0f);
			m_titleTextMesh.Draw(storyList.storyList[m_storyID].title);

			UserInfo	userInfo = DataBase.Inst().User().User();
			// Shows the user's current silver; purchaseDialogWait, waitcommunicateTicket and
			// waitcommunicate redraw it after each change.
			m_layout.GetButton((int)layOut_story_explanation.btn_silver).TextDraw(userInfo.silver.ToString());

			//あらすじ
			m_msg[0] = new NAMsgTag();
			// The synopsis and caption are placed at fixed screen positions with their own size
			// and spacing.
			m_msg[0].Size(9.6f);
			m_msg[0].Spacing(30);
			m_msg[0].SetMessage(storyList.storyList[m_storyID].text);
			m_msg[0].Pos(new Vector3(113, 98));

			//注釈
			m_msg[1] = new NAMsgTag();
			m_msg[1].Size(9.6f);
			m_msg[1].Spacing(27);
			m_msg[1].SetMessage(storyList.storyList[m_storyID].caption);
			m_msg[1].Pos(new Vector3(120, 470));
		}

		private void setMenuButton()
		{
			// First hides every button, icon and label related to purchases, then shows them
			// according to m_Type. It runs again after each purchase, so this reset removes
			// buttons from the previous state.
			m_isPurchaseOnlyNoVoice = false;
			m_startButton.Visible(false);
			m_continueButton.Visible(false);
			m_voisceParchaseButton.Visible(false);
			m_noVoisceParchaseButton.Visible(false);
			m_ticketreadButton.Visible(false);
			m_ticketbuyButton.Visible(false);
			m_endButton.Visible(false);
			m_memoriesButton.Visible(false);


			m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_01).Visible(false);
			m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_02).Visible(false);
			m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_03).Visible(false);

			m_layout.GetMesh((int)layOut_story_explanation.ui_limit_01).Visible(false);
			m_layout.GetMesh((int)layOut_story_explanation.ui_limit_02).Visible(false);
			

			// The labels may not exist yet on the first call, because setParchaseButton creates
			// them.
			if (m_leftLabelTextMesh != null)
			{
				m_leftLabelTextMesh.Visible(false);
			}

			if (m_centerLabelTextMesh != null)
			{
				m_centerLabelTextMesh.Visible(false);
			}

			if (m_rightLabelTextMesh != null)
			{
				m_rightLabelTextMesh.Visible(false);
			}

			// The number of sale entries decides the offers. In VoiceOff, a non-empty list adds
			// the voiced button, and an empty one marks the story as unvoiced-only. In None or
			// TicketOn, one entry or fewer shows only the unvoiced button, more shows both, and
			// exactly three adds the ticket buttons. A null param shows nothing for those states.
			StoryInfo param = DataBase.Inst().StoryInfo().StoryInfo(m_storyID);
			switch (m_Type)
			{
			case COMMDefine.StoryPurchase.VoiceOn:
				{
					m_startButton.Visible(true);
					m_continueButton.Visible(!m_bFinished);
					m_endButton.Visible(m_bFinished);
				}
				break;

			case COMMDefine.StoryPurchase.VoiceOff:
				if (param != null)
				{
					if (param.list.Count > 0)
					{
						m_startButton.Visible(true);
						m_continueButton.Visible(!m_bFinished);
						m_endButton.Visible(m_bFinished);
						m_voisceParchaseButton.Visible(true);
					}
					else
					{
						m_startButton.Visible(true);
						m_continueButton.Visible(!m_bFinished);
						m_endButton.Visible(m_bFinished);
						this.m_isPurchaseOnlyNoVoice = true;
					}
				}

				break;

			case COMMDefine.StoryPurchase.None:
			case COMMDefine.StoryPurchase.TicketOn:
				if (param != null)
				{
					if (param.list.Count <= 1)
					{
						//ボイス無しシナリオ
						m_noVoisceParchaseButton.Visible(true);
					}
					else
					{
						//ボイス有りシナリオ
						m_voisceParchaseButton.Visible(true);
						//ボイス無しシナリオ
						m_noVoisceParchaseButton.Visible(true);

						if (param.list.Count == 3)
						{
							//物語券
							m_ticketreadButton.Visible(true);
							m_ticketbuyButton.Visible(true);

							m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_03).Visible(false);
						}
					}
				}
				break;

			// Any other purchase state shows both purchase buttons.
			default:
				m_voisceParchaseButton.Visible(true);
				m_noVoisceParchaseButton.Visible(true);
				break;
			}

			//セーブファイルが無い場合の続きからボタン
			if (this.m_isNothingSaveFile)
			{
				// Without save data, continue gets button type 2 and the end button is hidden,
				// even when m_bFinished is true.
				m_continueButton.SetValid(true);
				m_continueButton.ButtonType(2);
				m_endButton.Visible(false);
			}

			//特典は続きから押せない
			if (m_StoryType == COMMDefine.StoryType.Extra)
			{
				// Extra stories never show continue, whatever the cases above set.
				m_continueButton.Visible(false);

				m_continueButton.SetValid(true);
			}

			// Loads this story's memories counts. The memories button appears when any memories
			// exist, and mesh 34 also appears when the saved button count differs; OnButton
			// updates that count when the button is pressed.
			NAFileSave.Inst().ScriptMemoryLoad(m_storyID);
			NAFileSave.Inst().ScriptMemoryBtnLoad(m_storyID);
			if( NAFileSave.Inst().getMemories() > 0 )
			{
				m_memoriesButton.Visible(true);
				if (NAFileSave.Inst().getMemoriesBtn() != NAFileSave.Inst().getMemories())
				{
					this.m_layout.GetMesh(34).Visible(true);
				}
			}
		}

		//マジックナンバー注意　story.schemeを見ること
		private void setParchaseButton()
		{
			// Returns at once when voiced content is owned or only the unvoiced offer exists. The
			// flag is set by setMenuButton or by this method's single-entry branch, so a later
			// call in that state changes nothing.
			if (m_Type == COMMDefine.StoryPurchase.VoiceOn || this.m_isPurchaseOnlyNoVoice)
			{
				return;
			}

			StoryInfo param = DataBase.Inst().StoryInfo().StoryInfo(m_storyID);
			m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_03).Visible(false);
			if(param!=null && param.list!=null)
			{
				// Locked stories hide every action and show the ui_unopened mesh with three text
				// lines. For example, m_prevNo 3 and m_prevPart 2 give the first line with "3話
				// パート2".
				if (!m_bOpened)
				{
					//前編を再生してない
					m_startButton.Visible(false);
					m_continueButton.Visible(false);
					m_endButton.Visible(false);
					m_voisceParchaseButton.Visible(false);
					m_noVoisceParchaseButton.Visible(false);
					m_ticketreadButton.Visible(false);
					m_ticketbuyButton.Visible(false);

					if (m_leftLabelTextMesh != null)
					{
						m_leftLabelTextMesh.Visible(false);
					}
					
					if (m_centerLabelTextMesh != null)
					{
						m_centerLabelTextMesh.Visible(false);
					}
					
					if (m_rightLabelTextMesh != null)
					{
						m_rightLabelTextMesh.Visible(false);
					}

					m_layout.GetMesh((int)layOut_story_explanation.ui_unopened).Visible(true);
					StringBuilder tempStr = new StringBuilder();
					tempStr.Append("前編の状態：");
					tempStr.Append(m_prevNo.ToString());
					tempStr.Append("話 パート");
					tempStr.Append(m_prevPart.ToString());


					//タイトル
					m_unopenTextMesh1 = new NATextMesh();
					m_unopenTextMesh1.SetPositionToNAMesh(m_layout.GetMesh((int)layOut_story_explanation.text_unopened1), NATextMesh.AnchorType.LEFT_UP, true);
					m_unopenTextMesh1.Align((int)NATextMesh.AlignType.LEFT);
					m_unopenTextMesh1.FontSize(14.0f);
					m_unopenTextMesh1.Draw(tempStr.ToString());


					
					m_unopenTextMesh2 = new NATextMesh();
					m_unopenTextMesh2.SetPositionToNAMesh(m_layout.GetMesh((int)layOut_story_explanation.text_unopened2), NATextMesh.AnchorType.LEFT_UP, true);
					m_unopenTextMesh2.Align((int)NATextMesh.AlignType.LEFT);
					m_unopenTextMesh2.FontSize(11.0f);
					m_unopenTextMesh2.Draw("「" + m_prevTitle + "」");

					m_unopenTextMesh3 = new NATextMesh();
					m_unopenTextMesh3.SetPositionToNAMesh(m_layout.GetMesh((int)layOut_story_explanation.text_unopened3), NATextMesh.AnchorType.LEFT_UP, true);
					m_unopenTextMesh3.Align((int)NATextMesh.AlignType.LEFT);
					m_unopenTextMesh3.FontSize(11.0f);
					m_unopenTextMesh3.Draw("を読み終わると、読めるようになります。");
					return;
				}

				if (param.list.Count == 0)
				{
					// No sale entries: start, and continue for non-Extra stories, are shown with
					// button type 2, and every purchase button is hidden.
					m_startButton.Visible(true);
					if (m_StoryType != COMMDefine.StoryType.Extra)
					{
						m_continueButton.Visible(true);
					}

					m_endButton.Visible(false);

					//初回に途中から読めてしまう可能性があるので
					//はじめからinvalidにしておけば通信後にはtrue+紋様になるはず
					m_startButton.SetValid(true);
					m_startButton.ButtonType(2);
					m_continueButton.SetValid(true);
					m_continueButton.ButtonType(2);

					m_voisceParchaseButton.Visible(false);
					m_noVoisceParchaseButton.Visible(false);
					m_ticketreadButton.Visible(false);
					m_ticketbuyButton.Visible(false);
					return;
				}
				else if (param.list.Count == 1)
				{
					StringBuilder stringBuilder = new StringBuilder();
					// When m_Type casts to 0, the single entry is shown in the center as the
					// unvoiced offer and sets m_isPurchaseOnlyNoVoice. Any other state shows it on
					// the left as the voiced offer.
					if((int)m_Type == 0)
					{
						bool isSpSale = false;
						// A price that differs from the list price shows the limited mesh instead
						// of the normal icon, and puts the special-price text before the amount.
						if (param.list[0].price != param.list[0].listprice)
						{
							isSpSale = true;
							m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_02).Visible(false);
							m_layout.GetMesh((int)layOut_story_explanation.ui_limit_02).Visible(true);
						}
						else
						{
							m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_02).Visible(true);
							m_layout.GetMesh((int)layOut_story_explanation.ui_limit_02).Visible(false);
						}

						string tempType = string.Empty;
						if (!string.IsNullOrEmpty(param.list[0].label))
						{
							tempType = param.list[0].label;
						}
						
						if (tempType.Length > 0)
						{
							stringBuilder.Append(tempType);
							stringBuilder.Append(Environment.NewLine);
						}

						stringBuilder.Append("ボイス無しシナリオ");
						stringBuilder.Append(Environment.NewLine);

						// The charged price is the lower of price and listprice. For example,
						// listprice 300 and price 200 give 200. Price 400 with listprice 300 gives
						// 300, yet the sale marking still shows, because the two values differ.
						m_rightPrice = param.list[0].listprice;
						if (param.list[0].price < param.list[0].listprice)
						{
							m_rightPrice = param.list[0].price;
						}

						string tempPrice = m_rightPrice.ToString();
						if (isSpSale)
						{
							tempPrice = "特別価格" + tempPrice;
						}
						stringBuilder.Append(tempPrice);
						stringBuilder.Append("Ｇ");

						// The label is created on the first call, positioned on its icon mesh, and
						// then redrawn on later calls.
						if (m_centerLabelTextMesh == null)
						{
							m_centerLabelTextMesh = new NATextMesh();
							m_centerLabelTextMesh.SetPositionToNAMesh(m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_02), NATextMesh.AnchorType.CENTER_MID, false);
						}
						m_centerLabelTextMesh.Align((int)NATextMesh.AlignType.CENTER);
						m_centerLabelTextMesh.Pos(new Vector2(92.0f, 32.0f));
						m_centerLabelTextMesh.Visible(true);
						m_centerLabelTextMesh.Draw(stringBuilder.ToString());
						m_centerLabelTextMesh.FontSize(8.0f);
						this.m_isPurchaseOnlyNoVoice = true;
					}
					else
					{
						bool isSpSale = false;
						if (param.list[0].price != param.list[0].listprice)
						{
							isSpSale = true;
							m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_01).Visible(false);
							m_layout.GetMesh((int)layOut_story_explanation.ui_limit_01).Visible(true);
						}
						else
						{
							m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_01).Visible(true);
							m_layout.GetMesh((int)layOut_story_explanation.ui_limit_01).Visible(false);
						}

						string tempType = string.Empty;
						if (!string.IsNullOrEmpty(param.list[0].label))
						{
							tempType = param.list[0].label;
						}

						if (tempType.Length > 0)
						{
							stringBuilder.Append(tempType);
							stringBuilder.Append(Environment.NewLine);
						}

						stringBuilder.Append("ボイス有りシナリオ");
						stringBuilder.Append(Environment.NewLine);

						m_leftPrice = param.list[0].listprice;
						if (param.list[0].price < param.list[0].listprice)
						{
							m_leftPrice = param.list[0].price;
						}

						string tempPrice = m_leftPrice.ToString();
						if (isSpSale)
						{
							tempPrice = "特別価格" + tempPrice;
						}
						stringBuilder.Append(tempPrice);
						stringBuilder.Append("Ｇ");

						if (m_leftLabelTextMesh == null)
						{
							m_leftLabelTextMesh = new NATextMesh();
							m_leftLabelTextMesh.SetPositionToNAMesh(m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_01), NATextMesh.AnchorType.CENTER_MID, false);
						}
						m_leftLabelTextMesh.Align((int)NATextMesh.AlignType.CENTER);
						m_leftLabelTextMesh.Pos(new Vector2(92.0f, 32.0f));
						m_leftLabelTextMesh.Visible(true);
						m_leftLabelTextMesh.Draw(stringBuilder.ToString());
						m_leftLabelTextMesh.FontSize(8.0f);
					}
				}
				else
				{
					// Two or more entries: entry 0 becomes the voiced offer on the left and entry
					// 1 the unvoiced offer in the center, with the same lower-price rule filling
					// m_leftPrice and m_rightPrice.
					StringBuilder stringBuilder = new StringBuilder();

					bool isSpSale = false;
					if (param.list[0].price != param.list[0].listprice)
					{
						isSpSale = true;
						m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_01).Visible(false);
						m_layout.GetMesh((int)layOut_story_explanation.ui_limit_01).Visible(true);
					}
					else
					{
						m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_01).Visible(true);
						m_layout.GetMesh((int)layOut_story_explanation.ui_limit_01).Visible(false);
					}

					string tempType = string.Empty;
					if (!string.IsNullOrEmpty(param.list[0].label))
					{
						tempType = param.list[0].label;
					}
					
					if (tempType.Length > 0)
					{
						stringBuilder.Append(tempType);
						stringBuilder.Append(Environment.NewLine);
					}

					stringBuilder.Append("ボイス有りシナリオ");
					stringBuilder.Append(Environment.NewLine);

					m_leftPrice = param.list[0].listprice;
					if (param.list[0].price < param.list[0].listprice)
					{
						m_leftPrice = param.list[0].price;
					}

					string tempPrice = m_leftPrice.ToString();
					if (isSpSale)
					{
						tempPrice = "特別価格" + tempPrice;
					}
					stringBuilder.Append(tempPrice);
					stringBuilder.Append("Ｇ");

					if (m_leftLabelTextMesh == null)
					{
						m_leftLabelTextMesh = new NATextMesh();
						m_leftLabelTextMesh.SetPositionToNAMesh(m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_01), NATextMesh.AnchorType.CENTER_MID, false);
					}
					m_leftLabelTextMesh.Align((int)NATextMesh.AlignType.CENTER);
					m_leftLabelTextMesh.Pos(new Vector2(92.0f, 32.0f));
					m_leftLabelTextMesh.Visible(true);
					m_leftLabelTextMesh.Draw(stringBuilder.ToString());
					m_leftLabelTextMesh.FontSize(8.0f);

					// Clears the builder so it can be reused for the center label.
					stringBuilder.Remove(0, stringBuilder.Length);

					if (param.list.Count > 1)
					{
						isSpSale = false;
						if (param.list[1].price != param.list[1].listprice)
						{
							isSpSale = true;
							m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_02).Visible(false);
							m_layout.GetMesh((int)layOut_story_explanation.ui_limit_02).Visible(true);
						}
						else
						{
							m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_02).Visible(true);
							m_layout.GetMesh((int)layOut_story_explanation.ui_limit_02).Visible(false);
						}

						tempType = string.Empty;
						if (!string.IsNullOrEmpty(param.list[1].label))
						{
							tempType = param.list[1].label;
						}

						if (tempType.Length > 0)
						{
							stringBuilder.Append(tempType);
							stringBuilder.Append(Environment.NewLine);
						}

						stringBuilder.Append("ボイス無しシナリオ");
						stringBuilder.Append(Environment.NewLine);

						m_rightPrice = param.list[1].listprice;
						if (param.list[1].price < param.list[1].listprice)
						{
							m_rightPrice = param.list[1].price;
						}

						tempPrice = m_rightPrice.ToString();
						if (isSpSale)
						{
							tempPrice = "特別価格" + tempPrice;
						}
						stringBuilder.Append(tempPrice);
						stringBuilder.Append("Ｇ");
					}

					if (m_centerLabelTextMesh == null)
					{
						m_centerLabelTextMesh = new NATextMesh();
						m_centerLabelTextMesh.SetPositionToNAMesh(m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_02), NATextMesh.AnchorType.CENTER_MID, false);
					}
					m_centerLabelTextMesh.Align((int)NATextMesh.AlignType.CENTER);
					m_centerLabelTextMesh.Pos(new Vector2(92.0f, 32.0f));
					m_centerLabelTextMesh.Visible(true);
					m_centerLabelTextMesh.Draw(stringBuilder.ToString());
					m_centerLabelTextMesh.FontSize(8.0f);

					// A third entry adds the ticket label. The ticket count is the user's tryalcnt
					// only when entry 2's saletype is Tryal; otherwise 0 is shown and the buy path
					// below is taken.
					if (param.list.Count >= 3)
					{
						stringBuilder.Remove(0, stringBuilder.Length);
						int tryalcnt = 0;
						//物語券
						if (param.list[2].saletype == (int)FileDef.SaleType.Tryal)
						{
							tryalcnt = DataBase.Inst().User().User().tryalcnt;
						}

						stringBuilder.Append("物語券：" + tryalcnt.ToString() + "枚");
						stringBuilder.Append(Environment.NewLine);
						if (this.m_bFinished)
						{
							//読了済
							stringBuilder.Append("読了");
						}
						else
						{
							// Progress text: a finished story shows its finished word. Otherwise
							// it shows the saved No and Part, or the start values when there is no
							// save: episode 6 part 1 for label 3, and episode 1 part 1 for others.
							int no = (byte)(this.m_label == 3 ? 6 : 1);
							int part = 1;
							if (!this.m_isNothingSaveFile)
							{
								no = NAFileSave.Inst().ScriptSave().scriptData.No;
								part = NAFileSave.Inst().ScriptSave().scriptData.Part;
							}
							stringBuilder.Append(no.ToString() + "話" + "　" + "パート" + part.ToString());
						}


						if (m_rightLabelTextMesh == null)
						{
							m_rightLabelTextMesh = new NATextMesh();
							m_rightLabelTextMesh.SetPositionToNAMesh(m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_03), NATextMesh.AnchorType.CENTER_MID, false);
						}
						m_rightLabelTextMesh.Align((int)NATextMesh.AlignType.CENTER);
						m_rightLabelTextMesh.Pos(new Vector2(92.0f, 32.0f));
						m_rightLabelTextMesh.Visible(true);
						m_rightLabelTextMesh.Draw(stringBuilder.ToString());
						m_rightLabelTextMesh.FontSize(8.0f);

						m_layout.GetMesh((int)layOut_story_explanation.ui_common_icon_03).Visible(true);

						//物語券持っていない場合
						if (tryalcnt == 0)
						{
							// With no tickets, read is hidden and buy is shown. Ticket price and
							// count come from the item info; without it they keep their earlier
							// values (100 and 0 on first use), and the sale mesh is hidden.
							m_ticketreadButton.Visible(false);
							m_ticketreadButton.SetValid(true);

							m_ticketbuyButton.Visible(true);
							m_ticketbuyButton.SetValid(false);

							ItemInfo item = DataBase.Inst().StoryInfo().ItemInfo((int)COMMDefine.ItemType.TryalTicket);

							//物語券を購入していい
							if (item != null)
							{
								this.m_ticketPrice = item.price;
								this.m_ticketCnt = item.sellcnt;
								m_layout.GetMesh((int)layOut_story_explanation.ui_sale).Visible(item.salestate == (int)ItemInfo.ItemSalestate.Sale);
							}
							else
							{
								m_layout.GetMesh((int)layOut_story_explanation.ui_sale).Visible(false);
							}
						}
						else
						{
							// With tickets, read is shown and buy is hidden, and their SetValid
							// values are swapped compared with the no-ticket case.
							m_ticketreadButton.Visible(true);
							m_ticketreadButton.SetValid(false);
							m_ticketbuyButton.Visible(false);
							m_ticketbuyButton.SetValid(true);
						}
					}
				}
			}
		}

		private string getStoryTypeText()
		{
			// Any story type not listed falls back to the main-volume text.
			switch (this.m_StoryType)
			{
			case COMMDefine.StoryType.MainVolume:
				return "本編";
			
			case COMMDefine.StoryType.Epilogue:
				return "エピローグ";

			case COMMDefine.StoryType.Sequel:
				return "続編";

			case COMMDefine.StoryType.Extra:
				return "番外編";
			}

			return "本編";
		}

		private void purchaseDialogWait()
		{
			// Only a Yes result leaves this state, after redrawing silver from the user info;
			// every other result keeps polling.
			m_purchaseDialog.Proc();
			switch (m_purchaseDialog.Result)
			{
			case DialogBase.emResult.None:
				break;

			case DialogBase.emResult.Yes:
				UserInfo	userInfo = DataBase.Inst().User().User();
				m_layout.GetButton((int)layOut_story_explanation.btn_silver).TextDraw(userInfo.silver.ToString());
				m_purchaseDialog.Close();
				m_mainFunc = Update;
				break;

			default:
				break;
			}
		}

		//UIがないから購入ボタンのなかにいれた
		//コマンド発行して終えます
		private void checkPurchase(int index)
		{
			// A negative index buys the ticket item through BuyItem and moves to
			// waitcommunicateTicket. Without item info nothing is sent and m_mainFunc is left
			// unchanged.
			if (index < 0)
			{
				ItemInfo item = DataBase.Inst().StoryInfo().ItemInfo((int)COMMDefine.ItemType.TryalTicket);
				if (item != null)
				{
					DataBase.Inst().BuyItem().Command((int)COMMDefine.ItemType.TryalTicket, item.selltype);
					DataBase.Inst().Access(DataBase.Type.BuyItem, true);
					
					m_mainFunc = waitcommunicateTicket;
				}
				return;
			}

			// Other indexes send the saletype of that sale entry through StoryBuy, so param and
			// the chosen entry must exist.
			StoryInfo param = DataBase.Inst().StoryInfo().StoryInfo(m_storyID);

			//ボイス無ししかないは1つ目なのでindex0にしておく
			if (this.m_isPurchaseOnlyNoVoice)
			{
				// For example, the right button's index 1 becomes 0 when only the unvoiced offer
				// exists, because that offer is the first entry.
				index = 0;
			}
			DataBase.Inst().StoryBuy().Command(m_storyID, param.list[index].saletype);
			DataBase.Inst().Access(DataBase.Type.StoryBuy, true);
			m_memoriesButton.SetValid(true);
			m_startButton.SetValid(true);
			m_continueButton.SetValid(true);

			m_mainFunc = waitcommunicate;
		}

		private void waitcommunicateTicket()
		{
			// On success, adds the bought ticket count to the local tryalcnt before
			// setParchaseButton, so the ticket label and buttons show the new count. Silver is
			// then reduced locally by m_ticketPrice rather than read from the reply.
			if (DataBase.Inst().IsDone(true))
			{
				if (DataBase.Inst().ErrorCode() == 0)
				{
					UserInfo userInfo = DataBase.Inst().User().User();
					userInfo.tryalcnt += DataBase.Inst().BuyItem().tryalcnt();

					setParchaseButton();

					userInfo.silver -= this.m_ticketPrice;
					m_layout.GetButton((int)layOut_story_explanation.btn_silver).TextDraw(userInfo.silver.ToString());
					m_mainFunc = Update;
				}
				else
				{
					// On a failed request an OK dialog opens; errorDialogWait only processes it
					// and never changes m_mainFunc.
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
					m_mainFunc = errorDialogWait;
				}
			}
		}

		private void waitcommunicate()
		{
			// Waits for the StoryBuy reply started in checkPurchase.
			if (DataBase.Inst().IsDone(true))
			{
				if (DataBase.Inst().ErrorCode() == 0)
				{
					//初期化
					m_rewardCount = 0;

					//このparamから読み取って問題因子ない
					StoryBuyInterface.StoryBuyReturnValue param = DataBase.Inst().StoryBuy().Param();
					UserInfo userInfo = DataBase.Inst().User().User();
					// The user's silver is replaced by the value in the reply and redrawn.
					userInfo.silver = param.silver;
					m_layout.GetButton((int)layOut_story_explanation.btn_silver).TextDraw(userInfo.silver.ToString());

					//ここでの処理はサバイバルのパターンしか処理してないので注意！！！
					StoryInfo list = DataBase.Inst().StoryInfo().StoryInfo(m_storyID);
					// A possession type of -1 in the reply keeps the current one, and a ticket
					// read overrides it with TicketOn.
					list.possessiontype = param.possessiontype != -1 ? param.possessiontype : list.possessiontype;
					if (m_isUseTicket)
					{
						list.possessiontype = (int)COMMDefine.StoryPurchase.TicketOn;
					}

					// Unless the story is now held by ticket, the sale list is rebuilt from the
					// reply. It is cleared, and then gets one entry only when both selltype and
					// price differ from -1. An empty list makes the next setParchaseButton show
					// start and continue without purchase buttons.
					if (list.possessiontype != (int)COMMDefine.StoryPurchase.TicketOn)
					{
						int listCnt = list.list.Count;
						for (int i = 0; i < listCnt; i++)
						{
							list.list[i] = null;
						}
						list.list.Clear();

						if (param.selltype != -1)
						{
							SaleTypeList addList = new SaleTypeList();
							if (param.price != -1)
							{
								addList.label = param.label;
								addList.listprice = param.listprice;
								addList.price = param.price;
								addList.saletype = param.selltype;
								list.list.Add(addList);
							}
						}
					}

					// m_Type follows the new possession, so the rebuild below shows the buttons
					// for the owned state.
					m_Type = (COMMDefine.StoryPurchase)list.possessiontype;

					//UIを再度入れなおしてこの処理に挟まないでください
					setMenuButton();
					// The two rebuilds run in this order and must keep it, for the same reason as
					// in waitCharaFile.
					setParchaseButton();

					//通信の結果クリア報酬が表示出来る
					if (param.missionIDList != null)
					{
						for (int i = 0; i < param.missionIDList.Count; i++)
						{
							NADebug.Log("mission:" + param.missionIDList[i]);
						}

						// Opens the first mission reward and counts it; waitRewardDialog shows the
						// rest, then releases StoryBuy. Returning here skips both the
						// m_isUseTicket reset and the FadeOut below, so this path ends in
						// waitRewardDialog and then Update.
						if (param.missionIDList.Count > 0)
						{
							m_rewardDialog.Open(param.missionIDList[m_rewardCount], false);
							m_mainFunc = waitRewardDialog;
							m_rewardCount++;
							return;
						}

					}

					DataBase.Inst().StoryBuy().Release();

					// A ticket read goes on to FadeOut, after which change acts on the stored
					// ticket-read id; a plain purchase returns to Update.
					if (m_isUseTicket)
					{
						m_mainFunc = FadeOut;
					}
					else
					{
						m_mainFunc = Update;
					}
				}
				else
				{
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
					m_mainFunc = errorDialogWait;
				}

				// Runs after both success without rewards and failure, so the next purchase starts
				// without the ticket flag.
				this.m_isUseTicket = false;
			}	
		}

		private void errorDialogWait()
		{
			// Keeps processing the error dialog; this state has no exit.
			CommonDialog.Inst().Proc();
		}

		private void waitOverWriteDialog()
		{
			CommonDialog.Inst().Proc();
			// Yes fades out toward change, and No returns to Update; None and other results keep
			// waiting.
			switch (CommonDialog.Inst().Result)
			{
			case DialogBase.emResult.None:
				break;

			case DialogBase.emResult.Yes:
				CommonDialog.Inst().Close();
				m_mainFunc = FadeOut;
				break;

			case DialogBase.emResult.No:
				CommonDialog.Inst().Close();
				m_mainFunc = Update;
				break;

			default:
				break;
			}
		}

		private void checkUserMoney(int price)
		{
			//ゲームコインが足りているかチェック
			UserInfo	userInfo = DataBase.Inst().User().User();
			// A balance equal to the price is enough: silver 100 against price 100 opens the
			// confirmation.
			if (userInfo.silver >= price)
			{
				CommonDialog.Inst().Open(CommonDialog.emType.YesNo, CommonDialog.emSize.Small);
				if (m_selectedPurchaseIndex < 0)
				{
					// Ticket purchases show the price and count; for example, price 150 and count
					// 3 put "150G" and "3" into the text.
					CommonDialog.Inst().SetText(string.Empty, string.Format("{0}Gを消費して\n物語券{1}枚を\n購入します", m_ticketPrice.ToString(), m_ticketCnt.ToString()));
				}
				else
				{
					CommonDialog.Inst().SetText(string.Empty, "購入しますか？");
				}
				m_mainFunc = waitCommonDialog;
			}
			else
			{
				// A short balance opens the coin purchase dialog in Shortage mode instead of the
				// confirmation.
				m_purchaseDialog.Open(PurchaseGameMoneyDialog.emType.Shortage);
				m_mainFunc = purchaseDialogWait;
			}
		}

		private void waitCommonDialog()
		{
			CommonDialog.Inst().Proc();
			// Yes sends the purchase for m_selectedPurchaseIndex; checkPurchase then sets the next
			// state.
			switch (CommonDialog.Inst().Result)
			{
			case DialogBase.emResult.None:
				break;

			case DialogBase.emResult.Yes:
				CommonDialog.Inst().Close();
				checkPurchase(m_selectedPurchaseIndex);
				break;

			case DialogBase.emResult.No:
				CommonDialog.Inst().Close();
				m_mainFunc = Update;
				break;

			default:
				break;
			}
		}

		/// <summary>
		/// 報酬Dialogを呼び出す処理
		/// </summary>
		private void waitRewardDialog()
		{
			m_rewardDialog.Proc();

			// Only a Yes result advances; every other result keeps polling.
			switch (m_rewardDialog.Result)
			{
			case DialogBase.emResult.None:
				break;

			case DialogBase.emResult.Yes:
				m_rewardDialog.Close();
				StoryBuyInterface.StoryBuyReturnValue param = DataBase.Inst().StoryBuy().Param();
				if (param.missionIDList != null)
				{
					for (int i = 0; i < param.missionIDList.Count; i++)
					{
						NADebug.Log("mission:" + param.missionIDList[i]);
					}
					// Shows the remaining mission ids one by one. With two ids, waitcommunicate
					// opens the first and sets the count to 1, and this state opens the second and
					// sets it to 2. The next Yes then releases StoryBuy and returns to Update.
					if (m_rewardCount < param.missionIDList.Count)
					{
						m_rewardDialog.Open(param.missionIDList[m_rewardCount], false);
						m_rewardCount++;
						m_mainFunc = waitRewardDialog;
						return;
					}
					
				}
				DataBase.Inst().StoryBuy().Release();
				m_mainFunc = Update;

				break;
			}
		}

		private void changeScene(bool isContinue)
		{
			// Works out script start parameters from the master entry and save data, then changes
			// to either script playback or the download scene.
			var story = DataBase.Inst().Master().Story();
			StoryMst storyList = null;
			for (int i = 0; i < story.Count; i++)
			{
				if (story[i].storytype == (int)m_StoryType)
				{
					storyList = story[i];
					break;
				}
			}

			string path = storyList.storyList[m_storyID].scriptfile;
			// kind is the first three characters of the script path. group is five characters from
			// index 3 for Extra stories and the last three otherwise: "ABCDEFGHIJ" gives "DEFGH"
			// for Extra and "HIJ" for others, so Extra paths need at least eight characters.
			string kind = path.Substring(0, 3);
			string group = string.Empty;
			if (m_StoryType == COMMDefine.StoryType.Extra)
			{
				group = path.Substring(3, 5);
			}
			else
			{
				group = path.Substring(path.Length - 3, 3);
			}
			// The ids come from kind and group, and kind is then replaced by the character name
			// used to build the file paths.
			int characterID = NAUtil.GetScriptCharaID(kind);
			int groupID = NAUtil.GetScriptKindID(group);

			byte number = 0;
			kind = NAUtil.GetScriptCharaName(characterID);

			NAFileMng file = new NAFileMng();

			bool bDown = false;

			StoryInfo info = DataBase.Inst().StoryInfo().StoryInfo(m_storyID);
			// Ticket possession plays without voice with ticketType set, VoiceOff plays without
			// voice, and every other type plays with voice. The voice choice is copied into the
			// save data.
			GameState.GetScriptPlayData().fromMemories = false;
			if (info.possessiontype == (int)COMMDefine.StoryPurchase.TicketOn)
			{
				GameState.GetScriptPlayData().ticketType = true;
				GameState.GetScriptPlayData().voiceType = false;
			}
			else if (info.possessiontype == (int)COMMDefine.StoryPurchase.VoiceOff)
			{
				GameState.GetScriptPlayData().ticketType = false;
				GameState.GetScriptPlayData().voiceType = false;
			}
			else
			{
				GameState.GetScriptPlayData().ticketType = false;
				GameState.GetScriptPlayData().voiceType = true;
			}

			NAFileSave.Inst().ScriptSave().scriptData.voiceType = GameState.GetScriptPlayData().voiceType;

			// Start position is sequence 6 for label 3 and 1 otherwise, part 1. Continuing
			// replaces these with the saved No and Part when save data exists.
			int seq = (byte)(this.m_label == 3 ? 6 : 1);
			int part = 1;
			if (isContinue)
			{
				if (NAFileSave.Inst().ScriptSave().scriptData != null)
				{
					// セーブと復帰の仕様変更に合わせて復帰箇所を設定する
					seq		= NAFileSave.Inst().ScriptSave().scriptData.No;
					part	= NAFileSave.Inst().ScriptSave().scriptData.Part;
							
					// When the saved sequence equals ScriptSeqCnt, the saved Branch is passed as
					// the number, and the saved state is copied into the play data after
					// ScriptFileID.
					if( seq == COMMDefine.ScriptSeqCnt )	// 特殊演出時は選択肢まで戻る用の分岐が必要になる
					{
						number = (byte)NAFileSave.Inst().ScriptSave().scriptData.Branch;
					}
				}
				
				GameState.ScriptFileID(m_storyID, (byte)characterID, (byte)groupID, (byte)seq, (byte)part, (byte)number );

				// 特殊演出時の状態
				if( seq == COMMDefine.ScriptSeqCnt )
				{
					GameState.GetScriptPlayData().state = NAFileSave.Inst().ScriptSave().scriptData.state;
				}
			}
			else
			{
				// A fresh start clears the save flag and the stored selections. A label-3 story
				// whose previous part is finished also loads that part's save through
				// PrevScriptLoad.
				NAFileSave.Inst().ScriptSave().scriptData.flg = 0;
				NAFileSave.Inst().ScriptSave().param.sel.Clear();

				if (this.m_label == 3 && m_prevstoryID.Length > 0 && m_bPrevFinished)
				{
					NAFileSave.Inst().PrevScriptLoad(m_prevstoryID);
				}

				GameState.ScriptFileID(m_storyID, (byte)characterID, (byte)groupID, (byte)seq, (byte)part, (byte)number);
			}

			// The first script file of the chosen sequence is checked with the value 5; if it is
			// missing, the download scene is used.
			string scriptName = GameState.CreateScriptFileName((byte)characterID, (byte)groupID, (byte)seq, 1, 0);
			if (!file.CheckFile("script/" + kind + "/" + group + "/" + scriptName, 5))
			{
				bDown = true;
			}

			//ファイルがなければもう一度ダウンロードさせる
			int index = -1;
			// A story id that is absent from the saved version list also forces the download.
			for (int i = 0; i < NAFileSave.Inst().VersionList().story.Count; i++)
			{
				if (NAFileSave.Inst().VersionList().story[i].name.CompareTo(m_storyID) == 0)
				{
					index = i;
					break;
				}
			}
			if (index < 0)
			{
				bDown = true;
			}

			//ボイスフォルダの有無を確認する
			if (info.possessiontype == 3)
			{
				// For possession type 3, the voice folder for this character, group and label must
				// exist. When it is missing the download is forced.
				string voicepath = "sound/voice/" + COMMDefine.ScriptChara[characterID] + "/";
				voicepath += COMMDefine.ScriptKind[groupID] + COMMDefine.ScriptVoiceFolder[this.m_label];
				if (!file.CheckDir(voicepath))
				{
					if (index >= 0)
					{
						//バージョンを減らして次にはじめたら再ダウンロードさせる
						int version = int.Parse(NAFileSave.Inst().VersionList().story[index].ver);
						// A listed version such as "5" is saved as "4", so ver must parse as an
						// integer.
						version--;
						NAFileSave.Inst().VersionList().story[index].ver = version.ToString();
						NAFileSave.Inst().VersionListSave();
					}

					bDown = true;
				}
			}

			if (bDown)
			{
				// The temporary file manager is released after ChangeScene on both the download
				// path and the playback path.
				m_scene.ChangeScene(new SceneStoryDownLoad(m_scene, m_StoryType, this.m_Type, this.m_storyID, null, false));
				file.Release();
				return;
			}

			m_scene.ChangeScene(new ScriptStart(m_scene, null, false));
			file.Release();
		}

	}
}
