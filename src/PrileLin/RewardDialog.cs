/*
 * Shows a reward dialog for three cases: a mission or campaign reward, a login bonus, or a
 * story-memory unlock, each set up by its own Open overload. Button presses send a reward command
 * to DataBase and set the phase to CommunicateWait, which Proc polls every frame. On success,
 * updateCache applies the returned item to the cached user data, drops the claimed mission, clear
 * entry or login stamp, and reports Yes. On failure, a CommonDialog error is shown, the mission is
 * recorded for a later retry, and the phase moves to ErrorDialogWait.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using MilaLia;

namespace PrileLin
{
	/// <summary>
	/// 報酬ダイアログ.
	/// </summary>
	public class RewardDialog : DialogBase
	{
		private const int TEXTURE_OFFSET = 2;
		private const int ICON_COLUMN_MAX = 5;
		/// <summary>
		/// CHARA_TEXTURE_RECT_X and CHARA_TEXTURE_RECT_Y are the cell width and height, and
		/// CHARA_COLUMN_MAX is the number of cells per row, which changeCharaTexture uses to find a
		/// character frame's UV origin.
		/// </summary>
		private const int CHARA_TEXTURE_RECT_Y = 432;
		private const int CHARA_TEXTURE_RECT_X = 223;
		private const int CHARA_COLUMN_MAX = 4;

		/// <summary>
		/// Horizontal shift applied to button 4 when it stands alone as OK for a campaign with no
		/// URL.
		/// </summary>
		private const float BTN_RIGHT_OFFSET = 128.0f;

		/// <summary>
		/// Init creates this many text meshes; the setText overloads draw into indices 0 to 2.
		/// </summary>
		private byte MESSAGE_NUM_MAX = 4;
		private List<NATextMesh> m_textMeshs = null;

		private enum Phase
		{
			Nothing = 0,

			Wait,
			CommunicateWait,
			ErrorDialogWait,
			HspLogin,
			FadeOutWait,

			Num,
		};

		private enum BonusType
		{
			Nothing = 0,
			LoginBonus,
			MissionBonus,
			CampaignBonus,

			Num,
		};

		/// <summary>
		/// Routes Proc every frame; Nothing means the dialog has finished and m_result holds the
		/// outcome.
		/// </summary>
		private Phase m_pahseType = Phase.Nothing;
		private BonusType m_bonusType = BonusType.Nothing;
		/// <summary>
		/// m_stampCount comes from a login bonus and is sent with command 1. m_bonusIndex is the
		/// key removed from the login list after a successful claim.
		/// </summary>
		private int m_missionID = 0;
		private int m_stampCount = 0;
		private int m_bonusIndex = 0;
		private bool m_isReadEnd = false;
		/// <summary>
		/// m_entry_after marks a "later" press so the failure text differs. m_memory_get makes OK
		/// finish without a request. m_error_hsp makes the error dialog for a failed login return
		/// to Wait.
		/// </summary>
		private bool m_entry_after = false;
		private bool m_memory_get = false;
		private bool m_error_hsp = false;
		private MilaLia.SceneMng m_scene = null;

		public RewardDialog(ref MilaLia.SceneMng scene)
		{
			m_scene = scene;
		}

		public override void Load(byte count)
		{
			m_layout = new NALayOut();
			m_layout.FileLoad("ui/menuinfo/dialog_ll", OnButton, false);
		}

		public override bool IsDone(byte count)
		{
			m_layout.Proc();

			if (m_layout.FileWait())
			{
				return true;
			}

			return false;
		}

		public override void Init()
		{
			// Init needs the layout loaded by IsDone. The text meshes are built only when the list
			// is null, so later Init calls reuse them.
			m_parent.name = typeof(RewardDialog).Name + "_parent";
			m_layout.SetParent(m_parent, 5.0f);

			m_pahseType = Phase.Wait;
			m_bonusType = BonusType.Nothing;

			if(m_textMeshs == null)
			{
				m_textMeshs = new List<NATextMesh>();
				for ( int i = 0; i < MESSAGE_NUM_MAX; ++i )
				{
					m_textMeshs.Add(new NATextMesh());
					m_textMeshs[i].Align((int)TextAnchor.UpperLeft);	// メッシュの左寄せにしておく
				}
			}

			// Init ends with Close; each Open overload later resets the phase and content before
			// calling the base Open.
			Close();
		}

		public override void Release()
		{
			if(m_textMeshs != null)
			{
				for(int i = 0; i< m_textMeshs.Count; ++i)
				{
					if(m_textMeshs[i] != null)
					{
						m_textMeshs[i].Release();
						m_textMeshs[i] = null;
					}
				}
				m_textMeshs.Clear();
			}

			base.Release();
		}

		public void Open(int missionID, bool readEnd = false)
		{
			
			m_pahseType = Phase.Wait;
			m_missionID = missionID;
			m_isReadEnd = readEnd;
			m_entry_after = false;
			m_memory_get = false;
			
			// IDs below 9000 are missions and the rest are campaigns. For example, 6123 is a
			// mission in the 6000–6999 band handled next, and 9100 is a campaign.
			if(m_missionID < 9000)
			{
				m_bonusType = BonusType.MissionBonus;
			}
			else
			{
				m_bonusType = BonusType.CampaignBonus;
			}
			
			// Missions in 6000–6999 skip the visible reward: the claim is sent at once, the images
			// and buttons are hidden, and the text meshes are blanked, so the dialog only waits
			// for the reply.
			if (m_bonusType == BonusType.MissionBonus && m_missionID >= 6000 && m_missionID <= 6999)
			{
				DataBase.Inst().Reward().Command(0, m_missionID);
				DataBase.Inst().Access(DataBase.Type.Reward, true);
				
				m_pahseType = Phase.CommunicateWait;
				Open();
				m_layout.GetMesh(0).Visible(false);
				m_layout.GetMesh(1).Visible(false);
				
				m_layout.GetButton(2).Visible ( false );
				m_layout.GetButton(3).Visible ( false );
				m_layout.GetButton(4).Visible ( false );
				
				m_textMeshs[0].SetPositionToNAMesh(m_layout.GetMesh(5), NATextMesh.AnchorType.CENTER_MID, true);
				m_textMeshs[0].Draw(string.Empty);
				m_textMeshs[0].Parent(m_parent);
				
				m_layout.GetMesh(6).Visible(false);
				m_layout.GetMesh(7).Visible(false);
				m_layout.GetMesh(8).Visible(false);
				
				m_textMeshs[1].SetPositionToNAMesh(m_layout.GetMesh(9), NATextMesh.AnchorType.LEFT_UP, true);
				m_textMeshs[1].Draw(string.Empty);
				m_textMeshs[1].Parent(m_parent);
				
				m_textMeshs[2].SetPositionToNAMesh(m_layout.GetMesh(10), NATextMesh.AnchorType.LEFT_UP, true);
				m_textMeshs[2].Draw(string.Empty);
				m_textMeshs[2].Parent(m_parent);

				
				return;
			}
			
			m_layout.GetMesh(0).Visible(true);
			m_layout.GetMesh(1).Visible(true);
			
			m_layout.GetMesh(6).Visible(true);
			m_layout.GetMesh(7).Visible(false);
			m_layout.GetMesh(8).Visible(true);
			
			
			Dictionary<int, MissionInfo> missionInfo = DataBase.Inst().User().Mission();
			
			// The mission must be in the cached user data and have at least one reward, because
			// the indexer and rewardList[0] are read directly here.
			MissionInfo info = missionInfo[m_missionID];
			setText(info);
			changeCharaTexture(info.rewardList[0].image);
			
			m_stop_se = true;
			
			Open();
			
			// SE 報酬アイテムが出てきます。
			PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE011);
		}

		/// <summary>
		/// Login bonus mode; the index is kept so updateCache can remove that stamp from the login
		/// list after the claim succeeds.
		/// </summary>
		public void Open(LoginBonusInfo bonusinfo, int bonusuIndex)
		{
			m_pahseType = Phase.Wait;
			m_bonusType = BonusType.LoginBonus;
			m_bonusIndex = bonusuIndex;
			m_memory_get = false;

			setText(bonusinfo);
			changeCharaTexture(bonusinfo.charaimg);

			Open();
		}

		public void Open(COMMDefine.StoryType type,StoryList story,int branch)
		{
			m_memory_get = true;

			m_pahseType = Phase.Wait;

			m_entry_after = false;

			m_layout.GetMesh(0).Visible(true);
			m_layout.GetMesh(1).Visible(true);
			
			m_layout.GetMesh(6).Visible(true);
			m_layout.GetMesh(7).Visible(false);
			m_layout.GetMesh(8).Visible(true);

			m_stop_se = true;
			// Memory mode always uses frame 0, which is mesh 6 unflipped at UV origin 0, 0.
			changeCharaTexture("0");
			setText(type,story, branch);

			Open();

			//効果音を出す
			// SE 報酬アイテムが出てきます。
			PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE011);
		}


		public override void Close()
		{
			base.Close();
		}

		/// <summary>
		/// Only the Wait phase pumps the layout; the other phases poll the network request, the
		/// login or the error dialog, and FadeOutWait does nothing here.
		/// </summary>
		public override void Proc()
		{
			switch (m_pahseType)
			{
				case Phase.Wait: // 外部からの終了通知待ち
					if (m_layout != null)
					{
						m_layout.Proc();
					}
				break;

				case Phase.CommunicateWait: // 通信結果待ち
					waitCommunicate();
				break;

				case Phase.ErrorDialogWait: // エラーダイアログ待ち
					waitErrorDialog();
				break;

				case Phase.HspLogin:
					HspLoginWait();
				break;

				case Phase.FadeOutWait: // フェード終了待ち
				break;
			}
		}

		/// <summary>
		/// Public form of the post-claim cleanup. It takes the mission ID, derives the bonus type
		/// from it again, and checks for a missing reward item or mission. Unlike the private
		/// updateCache, it does not handle item type 8.
		/// </summary>
		public void updateCache(int missionID)
		{
			m_missionID = missionID;

			if(m_missionID < 9000)
			{
				m_bonusType = BonusType.MissionBonus;
			}
			else
			{
				m_bonusType = BonusType.CampaignBonus;
			}

			RewardInfo input = DataBase.Inst().Reward().Item();
			if (input != null)
			{
				if (input.item != null)
				{
					// パック入手か？
					if (input.item.itemtype == 7)
					{
						UserInfo user = DataBase.Inst().User().User();
						// Item type 7 is a pack: item ID "0" copies the server's ticket count, and
						// any other ID copies the point count. Both overwrite the cached value
						// rather than add to it.
						if (input.item.itemid == 0.ToString())
						{
							// チケットパック
							NADebug.Log("ticket:" + input.user.ticket);
							user.ticket = input.user.ticket;
						}
						else
						{
							// ぽいんとぱく
							NADebug.Log("ticket:" + input.user.point);
							user.point = input.user.point;
						}
					}
					else
					{
						NADebug.Log("itemtype:" + input.item.itemtype);
						NADebug.Log("itemid:" + input.item.itemid);

						// For other item types, the item cache is refreshed only when the response
						// sets update_item_cache.
						if(input.update_item_cache)
						{
							// アイテムのキャッシュを更新
							NADebug.Log("アイテムのキャッシュを更新");
							UIUtil.UpdateUserItemCache(input.item.itemtype, input.item.itemid);
						}
						else
						{
							//アイテムのキャッシュを更新をスキップ
							NADebug.Log("アイテムのキャッシュを更新をスキップ");
						}
					}
				}
			}

			if (m_bonusType == BonusType.MissionBonus || m_bonusType == BonusType.CampaignBonus)
			{
				// The claimed mission is released and removed from the cache, then its ClearInfo
				// and any saved ClerInfo entry with the same ID are removed, so no pending record
				// of it remains.
				if (DataBase.Inst().User().Mission().ContainsKey(m_missionID))
				{
					DataBase.Inst().User().Mission()[m_missionID].Release();
					DataBase.Inst().User().Mission()[m_missionID] = null;
					DataBase.Inst().User().Mission().Remove(m_missionID);
				}


				Dictionary<int,ClearInfo> clear = DataBase.Inst().User().Clear();

				if(clear != null)
				{
					int index = -1;

					// The loop stops at the first key whose ClearInfo has this ID; removal waits
					// until after the loop because a Dictionary cannot change while it is
					// enumerated.
					foreach(int key in clear.Keys)
					{
						if(clear[key].id == m_missionID)
						{
							index = key;
							break;
						}

					}

					if(index != -1)
					{
						clear.Remove(index);
					}

				}

				// The saved list is written back to file only when a matching entry was found and
				// removed.
				if (NAFileSave.Inst().ClerInfo().Count > 0)
				{
					bool isFind = false;
					int index = 0;

					for (int i = 0; i < NAFileSave.Inst().ClerInfo().Count; i++)
					{
						if (m_missionID == NAFileSave.Inst().ClerInfo()[i])
						{
							isFind = true;
							index = i;
							break;
						}
					}

					if (isFind)
					{
						//見つかった
						NAFileSave.Inst().ClerInfo().RemoveAt(index);
						NAFileSave.Inst().FileSave(NAFileSave.Type.CLER_INFO);
					}
				}
			}
			else
			{
				// Any bonus type other than mission or campaign is handled as a login bonus.
				// login[0] must exist, and only the key m_bonusIndex is removed.
				List<LoginInfo> login = DataBase.Inst().User().Login();
				//ログインボーナスの場合、Loginの下にあるデータを更新する
				//データが入っているリストループ

				if(login[0].list.Count>0)
				{
					if (login[0].list.ContainsKey(m_bonusIndex))
					{
						login[0].list.Remove(m_bonusIndex);
					}
				}
			}

			// Reward data is released last, after every value needed from it has been copied.
			DataBase.Inst().Reward().Release();

		}
		
		protected override void OnButton(NAButton button)
		{
			// SE ストーリー進行とメニューをした
			PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE001);
			
			// Button values: 2 is OK, 3 is "apply now", and 4 is "later" or the lone OK for a
			// campaign with no URL.
			switch (button.GetVarInt())
			{
				// OK
				case 2:
				// Memory mode has no server claim, so OK finishes at once with Yes.
				if ( m_memory_get )
				{
					m_result = DialogBase.emResult.Yes;
					m_pahseType = Phase.Nothing;
				}
				else
				{
					// Command 0 claims by mission ID. Any other case reaching here, such as a
					// login bonus, claims with command 1 and the stamp count; campaign dialogs
					// hide button 2.
					if (m_bonusType == BonusType.MissionBonus)
					{
						DataBase.Inst().Reward().Command(0, m_missionID);
					}
					else
					{
						DataBase.Inst().Reward().Command(1, m_stampCount);
					}
					
					DataBase.Inst().Access(DataBase.Type.Reward, true);
					
					m_pahseType = Phase.CommunicateWait;
				}
				break;
				
				// 今応募
				case 3:

					// While paused, an HSP login must finish first, and HspLoginWait then opens
					// the URL and sends the claim; otherwise both happen at once.
					if ( GameState.GetPause() )
					{
						Loading.Inst().ON (true, true, false);

						m_pahseType = Phase.HspLogin;
						NAHsp.Login();

					}
					else
					{
						OpenCamUrl();

						DataBase.Inst().Reward().Command(0, m_missionID);
						DataBase.Inst().Access(DataBase.Type.Reward, true);
						
						m_pahseType = Phase.CommunicateWait;
					}

					break;
				// 後で
				case 4:
					// m_entry_after only changes the error text if this claim fails.
					m_entry_after = true;
					
					DataBase.Inst().Reward().Command(0, m_missionID);
					DataBase.Inst().Access(DataBase.Type.Reward, true);
					
					m_pahseType = Phase.CommunicateWait;
					
					break;
			}
		}


		/// <summary>
		/// HSPのログインを待ちます.
		/// </summary>
		void
		HspLoginWait()
		{
			// ログインが終了しているなら
			if(NAHsp.LoginFlg())
			{
				// Nothing happens until the login flag is set; the loading overlay switched on in
				// OnButton is then turned off whatever the outcome.
				Loading.Inst().OFF();

				// ログイン結果確認
				if ( NAHsp.LoginSuccessFlg(true) )
				{
					// ポーズ状態を元に戻す
					GameState.SetPause ( false );

					OpenCamUrl();
					
					DataBase.Inst().Reward().Command(0, m_missionID);
					DataBase.Inst().Access(DataBase.Type.Reward, true);
					
					m_pahseType = Phase.CommunicateWait;
				}
				else
				{
					// With m_error_hsp set, waitErrorDialog returns to Wait instead of finishing,
					// so the user can press the button again.
					m_error_hsp = true;

					// Error
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetTextDirect("エラー", "通信に失敗しました。");
					
					m_pahseType = Phase.ErrorDialogWait;
				}
			}
		}


		/// <summary>
		/// フェードアウト終了待ち.
		/// </summary>
		void
		FadeOutWait()
		{
			// Switches to a new SceneAppInit while the fade's end flag is false.
			if ( !m_scene.Fade.EndFlg() )
			{
				// タイトル画面へ
				m_scene.ChangeScene(new SceneAppInit(m_scene));
			}
		}
		
		/// <summary>
		/// 報酬のURLで指定されたページを開きます.
		/// </summary>
		private void OpenCamUrl()
		{
			Dictionary<int,MissionInfo> missionInfo = DataBase.Inst().User().Mission();

			// Needs the mission in the cached data with at least one reward; only the URL is used,
			// and the other fields are just logged.
			string title = missionInfo[m_missionID].rewardList[0].title;
			string caption1 = missionInfo[m_missionID].rewardList[0].caption1;
			string caption2 = missionInfo[m_missionID].rewardList[0].caption2;
			string url = missionInfo[m_missionID].rewardList[0].url;

			NADebug.Log("title:"+ title);
			NADebug.Log("cap1:"+ caption1);
			NADebug.Log("cap2:" + caption2);
			NADebug.Log("url:" + url);

			// WebView起動
			NAHsp.WebView(url);		


			return;
		}

		/// <summary>
		/// 説明文を表示
		/// </summary>
		/// <param name="info"></param>
		private void setText(MissionInfo info)
		{
			// Title and captions come from the first reward only. With an empty list the texts
			// keep their previous content, but the buttons are still set.
			if (info.rewardList.Count > 0)
			{
				//クリアー時のタイトル
				m_textMeshs[0].SetPositionToNAMesh(m_layout.GetMesh(5), NATextMesh.AnchorType.CENTER_MID, true);
				m_textMeshs[0].Draw(info.rewardList[0].title);
				m_textMeshs[0].FontSize(15);
				m_textMeshs[0].Parent(m_parent);

				//クリアー時のテキスト１
				m_textMeshs[1].SetPositionToNAMesh(m_layout.GetMesh(9), NATextMesh.AnchorType.LEFT_UP, true);
				m_textMeshs[1].Draw(info.rewardList[0].caption1);
				m_textMeshs[1].FontSize(13);
				m_textMeshs[1].Parent(m_parent);

				//クリアー時のテキスト2
				m_textMeshs[2].SetPositionToNAMesh(m_layout.GetMesh(10), NATextMesh.AnchorType.LEFT_UP, true);
				m_textMeshs[2].Draw(info.rewardList[0].caption2);
				m_textMeshs[2].FontSize(13);
				m_textMeshs[2].Parent(m_parent);


			}

			// Button 4 is reset to its default position first, because the no-URL branch shifts it
			// left by BTN_RIGHT_OFFSET and the dialog object is reused.
			m_layout.GetButton(4).SetDefaultPos();

			if (m_bonusType == BonusType.MissionBonus)
			{
				m_layout.GetButton(2).Visible ( true );
				m_layout.GetButton(3).Visible ( false );
				m_layout.GetButton(4).Visible ( false );
				
				//クリアー時のOKボタン
				m_layout.GetButton(2).TextDraw("ＯＫ");
				
				m_layout.GetButton(2).TextColor(1);
			}
			else
			{
				m_layout.GetButton(2).Visible ( false );
				
				// The campaign branch reads rewardList[0] outside the Count check above, so a
				// campaign needs at least one reward.
				string url = info.rewardList[0].url;

				// URLが存在しない。
				if (string.IsNullOrEmpty(url))
				{
					// OKボタンを出す。
					m_layout.GetButton(3).Visible ( false );
					m_layout.GetButton(4).Visible ( true );
					m_layout.GetButton(4).SetOffset(new Vector2(-BTN_RIGHT_OFFSET, 0));
					
					//クリアー時のOKボタン
					m_layout.GetButton(4).TextDraw("ＯＫ");
					m_layout.GetButton(4).TextColor(1);
				}
				else
				{
					// 「いますぐ」と「後で」を表示
					m_layout.GetButton(3).Visible ( true );
					m_layout.GetButton(4).Visible ( true );
					
					m_layout.GetButton(3).TextDraw("今応募");
					m_layout.GetButton(3).TextColor(1);
					
					m_layout.GetButton(4).TextDraw("後で");
					m_layout.GetButton(4).TextColor(1);
				}
			}
		}

		/// <summary>
		/// 説明文を表示
		/// </summary>
		/// <param name="bonusinfo"></param>
		private void setText(LoginBonusInfo bonusinfo)
		{
			if (bonusinfo != null)
			{
				// Stored here for the command 1 request that OK sends.
				m_stampCount = bonusinfo.stampcnt;

				m_textMeshs[0].SetPositionToNAMesh(m_layout.GetMesh(5), NATextMesh.AnchorType.CENTER_MID, true);
				m_textMeshs[0].Draw(bonusinfo.title);
				m_textMeshs[0].Parent(m_parent);
				
				m_textMeshs[1].SetPositionToNAMesh(m_layout.GetMesh(9), NATextMesh.AnchorType.LEFT_UP, true);
				m_textMeshs[1].Draw(bonusinfo.caption1);
				m_textMeshs[1].Parent(m_parent);
				
				m_textMeshs[2].SetPositionToNAMesh(m_layout.GetMesh(10), NATextMesh.AnchorType.LEFT_UP, true);
				m_textMeshs[2].Draw(bonusinfo.caption2);
				m_textMeshs[2].Parent(m_parent);

				
			}

			m_layout.GetButton(2).Visible ( true );
			m_layout.GetButton(3).Visible ( false );
			m_layout.GetButton(4).Visible ( false );

			//クリアー時のOKボタン
			m_layout.GetButton(2).TextDraw("ＯＫ");
			
			m_layout.GetButton(2).TextColor(1);
		}

		/// <summary>
		/// 記憶の読了の表示
		/// </summary>
		/// <param name="type"></param>
		/// <param name="story"></param>
		/// <param name="branch"></param>
		private void setText(COMMDefine.StoryType type,StoryList story,int branch)
		{
			if (story != null)
			{
				string text = string.Empty;
				string title = story.title;
				string title2 = string.Empty;
				
				// Example: a main-story entry with label 3 and branch b gets a second title line
				// "ルート" plus ScriptType[b] and story_name "本編・後編". With another label the title
				// stays one line and the name becomes "本編・前編", and the prologue stays "プロローグ".
				string story_name = type == COMMDefine.StoryType.Prologue ? "プロローグ" : "本編";

				if (story.label == 3)
				{
					title2 = "ルート" + COMMDefine.ScriptType[branch];
					title += "\n" + title2;
				}
				
				m_textMeshs[0].SetPositionToNAMesh(m_layout.GetMesh(5), NATextMesh.AnchorType.CENTER_MID, true);
				m_textMeshs[0].Draw("思い出開放");
				m_textMeshs[0].FontSize(15);
				m_textMeshs[0].Parent(m_parent);
				
				// The first caption uses the bare story name; the 前編/後編 suffix is added only after
				// this text is built.
				text = string.Format("思い出が開放されました。\n{0}から確認してみてくださいね。",story_name);
				
				m_textMeshs[1].SetPositionToNAMesh(m_layout.GetMesh(9), NATextMesh.AnchorType.LEFT_UP, true);
				m_textMeshs[1].Draw(text);
				m_textMeshs[1].FontSize(13);
				m_textMeshs[1].Parent(m_parent);

				if (type != COMMDefine.StoryType.Prologue)
				{
					story_name = story_name + "・" +( story.label == 3 ? "後編" : "前編");
				}
				
				text = string.Format("クリア：\n{0}　読了\n\n開放：\n{1}思い出　{2}",title, story_name, title2);

				m_textMeshs[2].SetPositionToNAMesh(m_layout.GetMesh(10), NATextMesh.AnchorType.LEFT_UP, true);
				m_textMeshs[2].Draw(text);
				m_textMeshs[2].FontSize(13);
				m_textMeshs[2].Parent(m_parent);
			}

			
			m_layout.GetButton(2).Visible ( true );
			m_layout.GetButton(3).Visible ( false );
			m_layout.GetButton(4).Visible ( false );
			
			//クリアー時のOKボタン
			m_layout.GetButton(2).TextDraw("ＯＫ");
			
			m_layout.GetButton(2).TextColor(1);
		}

		/// <summary>
		/// 通信終了待ち
		/// </summary>
		void
		waitCommunicate()
		{
			// IsDone(true) polls the request; nothing changes until it reports done.
			if (DataBase.Inst().IsDone(true))
			{
				if (DataBase.Inst().ErrorCode() == 0)
				{
					updateCache();
					
					m_result = DialogBase.emResult.Yes;
					m_pahseType = Phase.Nothing;
				}
				else
				{
					// On failure, saved menu entry 7 is added as false when missing, and the menu
					// file is saved either way.
					if ( !NAFileSave.Inst().Menu().menu.ContainsKey ( 7 ) )
					{
						NAFileSave.Inst().Menu().menu.Add ( 7, false );
					}
					NAFileSave.Inst().FileSave ( NAFileSave.Type.Menu );

					string error_msg = DataBase.Inst().ErrorMsg ( );
					// In this branch ErrorCode is nonzero, so the server message is replaced by
					// the retry text, and a "later" press swaps in the shorter notice.
					if ( DataBase.Inst().ErrorCode() != 0 )
					{
						error_msg = "通信に失敗しました。\n通信状態の良い場所でメニュ\nー画面の「報酬再受取ボタン\n」を押して受け取ってくださ\nい。";
					}
					if ( m_entry_after )
					{
						error_msg = "通信に失敗しました。\n後で再度ダイアログが\n表示されます。";
					}


					// Error
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetTextDirect("エラー", error_msg);
								
					m_pahseType = Phase.ErrorDialogWait;

					// With readEnd set, the mission ID is added to the saved ClerInfo list once,
					// so a later successful updateCache can remove it again.
					if (m_isReadEnd)
					{
						bool isFind = false;

						for (int i = 0; i < NAFileSave.Inst().ClerInfo().Count; i++)
						{
							if (m_missionID == NAFileSave.Inst().ClerInfo()[i])
							{
								isFind = true;
								break;
							}
						}

						if (!isFind)
						{
							//見つからなかった。
							NAFileSave.Inst().ClerInfo().Add(m_missionID);
							NAFileSave.Inst().FileSave(NAFileSave.Type.CLER_INFO);
						}

					}

					//ミッションだったら
					if (m_bonusType == BonusType.MissionBonus)
					{
						// Here isFind means "not found": a ClearInfo is added only when no entry
						// has this ID. The new key starts at the current Count and moves past any
						// key already in use.
						bool isFind = true;
						//Clear情報に追加していなかったら
						foreach(ClearInfo clear in DataBase.Inst().User().Clear().Values)
						{
							if (clear.id == m_missionID)
							{
								isFind = false;
								break;
							}
						}
						//クリア情報にデータがなかったら
						if (isFind)
						{
							ClearInfo input = new ClearInfo();
							input.id = m_missionID;
							// Example: with keys 0, 1 and 3, Count is 3, which is already taken,
							// so the loop settles on 4.
							int newKey = DataBase.Inst().User().Clear().Count;
							while (DataBase.Inst().User().Clear().ContainsKey(newKey))
							{
								newKey++;
							}
							DataBase.Inst().User().Clear().Add(newKey, input);
						}
					}
				}
			}
		}

		/// <summary>
		/// エラーダイアログを待つ.
		/// </summary>
		void
		waitErrorDialog()
		{
			// Only Yes closes the common dialog; No and any other result keep this phase waiting.
			CommonDialog.Inst().Proc();

			DialogBase.emResult result = CommonDialog.Inst().Result;
			switch ( result )
			{
				case DialogBase.emResult.No:
				default:
					break;

				case DialogBase.emResult.Yes:
					CommonDialog.Inst().Close();

					// After a failed HSP login the dialog goes back to Wait instead of finishing.
					if ( m_error_hsp )
					{
						m_error_hsp = false;
						
						// リトライ処理
						m_pahseType = Phase.Wait;
						break;
					}
					
					m_result = DialogBase.emResult.Yes;
					m_pahseType = Phase.Nothing;
					break;
			}
		}

		/// <summary>
		/// Applies a successful claim and needs a reward item with a non-null item. Type 8 adds its
		/// count to tryalcnt and then also passes through the non-pack branch below.
		/// </summary>
		void updateCache()
		{
			RewardInfo input = DataBase.Inst().Reward().Item();

			// レベル報酬
			if (input.item.itemtype == 8)
			{
				
				UserInfo user = DataBase.Inst().User().User();
				
				user.tryalcnt += input.item.cnt;
			}

			// パック入手か？
			if (input.item.itemtype == 7)
			{
				UserInfo user = DataBase.Inst().User().User();
				if (input.item.itemid == 0.ToString())
				{
					// チケットパック
					NADebug.Log("ticket:" + input.user.ticket);
					user.ticket = input.user.ticket;
				}
				else
				{
					// ぽいんとぱく
					NADebug.Log("ticket:" + input.user.point);
					user.point = input.user.point;
				}
			}
			else
			{
				NADebug.Log("itemtype:" + input.item.itemtype);
				NADebug.Log("itemid:" + input.item.itemid);
				
				if(input.update_item_cache)
				{
					// アイテムのキャッシュを更新
					NADebug.Log("アイテムのキャッシュを更新");
					UIUtil.UpdateUserItemCache(input.item.itemtype, input.item.itemid);
				}
				else
				{
					NADebug.Log("アイテムのキャッシュを更新をスキップ");
				}
			}
			
			if (m_bonusType == BonusType.MissionBonus || m_bonusType == BonusType.CampaignBonus)
			{
				// Here the mission must be in the cache, since the Dictionary indexer throws
				// KeyNotFoundException when the key is absent.
				DataBase.Inst().User().Mission()[m_missionID].Release();
				DataBase.Inst().User().Mission()[m_missionID] = null;
				DataBase.Inst().User().Mission().Remove(m_missionID);

				Dictionary<int,ClearInfo> clear = DataBase.Inst().User().Clear();
				
				if(clear != null)
				{
					int index = -1;
					
					foreach(int key in clear.Keys)
					{
						if(clear[key].id == m_missionID)
						{
							index = key;
							break;
						}
						
					}
					
					if(index != -1)
					{
						clear.Remove(index);
					}
					
				}

				if (NAFileSave.Inst().ClerInfo().Count > 0)
				{
					bool isFind = false;
					int index = 0;

					for (int i = 0; i < NAFileSave.Inst().ClerInfo().Count; i++)
					{
						if (m_missionID == NAFileSave.Inst().ClerInfo()[i])
						{
							isFind = true;
							index = i;
							break;
						}
					}

					if (isFind)
					{
						//見つかった
						NAFileSave.Inst().ClerInfo().RemoveAt(index);
						NAFileSave.Inst().FileSave(NAFileSave.Type.CLER_INFO);
					}
				}
			}
			else
			{
				List<LoginInfo> login = DataBase.Inst().User().Login();
				//ログインボーナスの場合、Loginの下にあるデータを更新する
				//データが入っているリストループ
				
				if(login[0].list.Count>0)
				{
					if (login[0].list.ContainsKey(m_bonusIndex))
					{
						login[0].list.Remove(m_bonusIndex);
					}

				}
				
			}
			
			DataBase.Inst().Reward().Release();
			
		}

		void changeCharaTexture(string textureID) {
			bool flip = false;
			Rect rect = m_layout.GetMesh(6).UV ();
			int textureIndex;
			// An ID that does not parse as an int falls back to frame 1.
			if (!int.TryParse ( textureID, out textureIndex ) ) textureIndex = 1;
			// IDs 8 and up draw on the mirrored mesh 7, with 8 subtracted to get the cell.
			if ( textureIndex >= 8 )
			{
				flip = true;
				textureIndex -= 8;
			}

			// Example: "6" gives row 1, col 2, so UV origin 446, 432 on mesh 6; "13" becomes 5,
			// giving row 1, col 1, origin 223, 432 on mesh 7.
			int row = textureIndex / CHARA_COLUMN_MAX;

			int col = textureIndex - (row * CHARA_COLUMN_MAX);

			float xMin = col * CHARA_TEXTURE_RECT_X;
			float yMin = row * CHARA_TEXTURE_RECT_Y;

			// Width and height are taken from mesh 6's UV for either mesh; only the origin moves.
			rect.Set ( xMin, yMin, rect.width, rect.height );

			if ( flip )
			{
				m_layout.GetMesh(6).Visible ( false );
				m_layout.GetMesh(7).Visible ( true );
				m_layout.GetMesh(7).UV ( rect );
			}
			else
			{
				m_layout.GetMesh(7).Visible ( false );
				m_layout.GetMesh(6).Visible ( true );
				m_layout.GetMesh(6).UV ( rect );
			}
		}
	}
}
