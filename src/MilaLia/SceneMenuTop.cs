/*
 * Drives the main menu screen: it loads the menu layout and its dialogs in seven staged steps,
 * then runs as a per-frame state machine in which m_mainFunc names the step that Proc calls next.
 * Button presses arrive through OnButton, which records the button value in m_id and reaches
 * Change either directly or after a fade; Change then switches scene or opens a dialog over the
 * menu. When the scene's check time has passed, a reconnect chain reloads master, login and user
 * data and walks emCheckType to show pending mission rewards, the login bonus, the invite reward
 * and information. Menu save flags in NAFileSave decide which badge meshes are shown.
 */
namespace MilaLia
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using PrileLin;
    using UnityEngine;

    /// <summary>
    /// メニュートップ
    /// </summary>
    public class SceneMenuTop : Scene
    {
        /// <summary>
        /// Holds the menu layout created in Load stage 0. Its button callback is OnButton, and its
        /// meshes, addressed by index, are the badges toggled throughout the class. Release
        /// releases it and sets it to null.
        /// </summary>
        private NALayOut          m_layout;
        private InfoDialog        m_info;
        /// <summary>
        /// Holds the value read from the last pressed button, and Change dispatches on it. It
        /// starts at -1, which matches no case in Change.
        /// </summary>
        private int               m_id = -1;
        private BannerButton      m_bannerButton;
        /// <summary>
        /// Set in Load when the user's tutorialflg is 2. FadeInWait then shows the reward for
        /// mission 1001 if the user still has that mission.
        /// </summary>
        private bool              m_presentFlg;
        private MenuInfoDialog    m_menuInfoDialog;
        private PurchaseGameMoneyDialog m_purchaseDialog;
        /// <summary>
        /// Index cursor into the Clear dictionary for the reconnect flow, used by checkFlow and
        /// waitRewardDialog. reconnect resets it to 0, and waitRewardDialog moves it past each
        /// reward it shows.
        /// </summary>
        private int               m_rewardCount;
        private LoginBonusDialog  m_bonusDialog;
        private RewardDialog      m_rewardDialog;
        /// <summary>
        /// These two fields are the cursors for the manual claim flow in CheckReward: one into the
        /// Clear dictionary keys and one into the login bonus list keys. Init and Change case 7
        /// reset both to 0 before a claim run starts.
        /// </summary>
        private int               m_missionRewardCount;
        private int               m_loginRewardCount;
        /// <summary>
        /// Set by DialogAppInit after the reward error dialog. When it is set, Change restarts at
        /// SceneAppInit instead of dispatching on m_id.
        /// </summary>
        private bool              m_re_init;

        /// <summary>
        /// Current step of checkFlow. It moves forward in enum order, one step per frame while a
        /// step has nothing to show, and the dialog wait methods set it to the step that follows
        /// them.
        /// </summary>
        private emCheckType m_type;

        /// <summary>
        /// Steps of the check that runs after a reconnect, handled in this order by checkFlow:
        /// pending mission clear rewards, login bonus, invite reward, then information.
        /// </summary>
        private enum emCheckType
        {
            UnacquiredBonus,
            LoginBonus,
            InviteBonus,
            Information,

            Num,
        }

        /// <summary>
        /// Only stores the scene manager and clears the present flag. Load creates the layout and
        /// dialogs later, and Init wires them up.
        /// </summary>
        public SceneMenuTop(SceneMng scene)
        {
            m_scene   = scene;
            m_presentFlg = false;
        }

        /// <summary>
        /// Starts one loading stage per count value. Stage 0 loads the menu layout, stages 1 and 2
        /// load the two parts of the information dialog, 3 the menu info dialog, 4 the reward
        /// dialog, 5 the login bonus dialog and 6 the purchase dialog. IsDone polls each stage with
        /// the same count, so the object created here must exist before IsDone or Init uses it.
        /// </summary>
        public override void Load(byte count)
        {
            switch(count)
            {
                case 0:
                {
					UserInfo userInfo = DataBase.Inst().User().User();

					// A value of 2 marks the tutorial present as still pending. Only the flag is
					// recorded here; the dialog opens later in FadeInWait.
					if(userInfo.tutorialflg == 2)
					{
						m_presentFlg = true;
					}

                    m_layout  = new NALayOut();
                    // OnButton becomes the callback for every button in this layout, so each press
                    // arrives there carrying the button's int value.
                    m_layout.FileLoad("ui/menu/menu", OnButton, false);
                }
                break;


                case 1:
                {
                    m_info      = new InfoDialog(ref m_scene);
                    m_info.Load(0); 
                } break;
                case 2:
                {
                    m_info.Load(1);
                } break;
                case 3:
                {
					m_menuInfoDialog = new MenuInfoDialog();
					m_menuInfoDialog.Load(0);
                } break;

                case 4:
					{
						m_rewardDialog = new RewardDialog(ref m_scene);
						m_rewardDialog.Load(0);
                }

                break;
                case 5:
					{
					m_bonusDialog = new LoginBonusDialog();
					m_bonusDialog.Load(0);
                }

                break;
				case 6:
					{
						m_purchaseDialog = new PurchaseGameMoneyDialog(ref m_scene);
						m_purchaseDialog.Load(0);
                    }
                    break;
            }
        }

        /// <summary>
        /// Returns true when the stage that Load started with the same count has finished. Stages 0
        /// to 5 also call OneMoreLoad so the scene manager runs one more stage; stage 6 does not,
        /// which makes it the last stage.
        /// </summary>
        public override bool IsDone(byte count)
        {
            switch(count)
            {
                case 0:
					{
						if(m_layout.FileWait() == true)
                    {
                        m_scene.OneMoreLoad();
                        return(true);
                    }
                } break;
                case 1:
                {
                    if(m_info.IsDone(0) == true)
                    {
                        m_scene.OneMoreLoad();
                        return(true);
                    }
                } break;
                case 2:
                {
                    if(m_info.IsDone(1) == true)
                    {
                        m_scene.OneMoreLoad();
                        return(true);
                    }
                } break;
                case 3:
                {
                    if(m_menuInfoDialog.IsDone(0) == true)
                    {
                        m_scene.OneMoreLoad();
                        return(true);
                    }
                } break;

                case 4:
				{
					if(m_rewardDialog.IsDone(0) == true)
					{
						m_scene.OneMoreLoad();
						return(true);
					}

                }

                break;

                case 5:
				{
						if(m_bonusDialog.IsDone(0) == true)
						{
							m_scene.OneMoreLoad();
							return(true);
						}
                    }
                    break;

				case 6:
					{
						if(m_purchaseDialog.IsDone(0) == true)
						{
							return(true);
						}
                    }
                    break;

            }

            return(false);
        }

        /// <summary>
        /// Does nothing while the scene's load count is below 5. Past that point it sets up the
        /// banner, badge meshes, dialogs, invite button layout and BGM, then hands the frame loop
        /// to FadeIn.
        /// </summary>
        public override void Init()
        {
            if(m_scene.GetLoadCount() < 5)
            {
                return;
            }
            
			// Banner button 24 takes the first banner material from CommonBanner before it is
			// wrapped in a BannerButton.
			m_layout.GetButton( 24 ).ChangeMaterial( CommonBanner.Ins().GetMaterial( 0 ) );
            m_bannerButton     = new BannerButton(m_layout.GetButton(24));

			// 広告はメルによる
			List< BannerMst > bannerList = DataBase.Inst().Master().Banner();
			// Takes the first master banner entry whose no is 0. If no entry matches, BannerData
			// is left unset.
			for( int i = 0; i < bannerList.Count; i++ )
			{
				if( bannerList[ i ].no == 0 )
				{
					m_bannerButton.BannerData = bannerList[ i ];
					break;
				}
			}


			// Meshes 22 and 23 show only while tutorialflg is 0. Both are hidden first, so any
			// other value leaves them hidden.
			UserInfo userInfo = DataBase.Inst().User().User();
			//チュートリアル終了チェック
			m_layout.GetMesh(22).Visible(false);
			m_layout.GetMesh(23).Visible(false);


			if(userInfo.tutorialflg == 0)
			{
				m_layout.GetMesh(22).Visible(true);
				m_layout.GetMesh(23).Visible(true);
			}

			// For these flags, a key present in the saved menu dictionary means the item was
			// already visited, so its badge mesh is hidden. Only the key's presence is checked
			// here; its bool value is never read.
			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.MAIN_STORY))
			{
				m_layout.GetMesh(12).Visible(false);	
			}

			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.EXTRA_STORY))
			{
				m_layout.GetMesh(13).Visible(false);	
			}

			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_GACHA_PICKUP))
			{
				m_layout.GetMesh(14).Visible(false);	
			}

			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ITEM_GACHA))
			{
				m_layout.GetMesh(15).Visible(false);	
			}

			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ROOM))
			{
				m_layout.GetMesh(16).Visible(false);
			}

			//クリア報酬
			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.CLEAR_GET) == false)
			{
				// Clear rewards and the angel book follow the opposite rule: the mesh stays
				// visible only while the key is present. Change case 9 removes the angel book key
				// when the book is opened.
				m_layout.GetMesh(17).Visible(false);	
			}


			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.INFORMATION))
			{
				m_layout.GetMesh(18).Visible(false);	
			}

			//天使図鑑に未読の天使がいた場合表示
			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_BOOK) == false)
			{
				m_layout.GetMesh(19).Visible(false);	
			}



			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.OTHER))
			{
				m_layout.GetMesh(20).Visible(false);	
			}

			if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.PURCHAES))
			{
				m_layout.GetMesh(21).Visible(false);	
			}

			// Mesh 17 is also hidden when there is no clear info in user data, none in the save
			// file, and the invite visibility flag is off, even if the CLEAR_GET key exists.
			if(DataBase.Inst().User().Clear().Count <= 0 && 
			   NAFileSave.Inst().ClerInfo().Count <= 0 && GameState.INVITE_VISIBLE == false)
			{
				m_layout.GetMesh(17).Visible(false);	
			}

            Story_Check();

            m_info.Init();

			m_menuInfoDialog.Init(MenuInfoDialog.Type.ShopInfo0);

			m_rewardDialog.Init();
            // The cursors are reset here so that the first claim run starts at key 0.
            m_rewardCount = 0;
            m_missionRewardCount = 0;
            m_loginRewardCount = 0;




			m_bonusDialog.Init();


			// These four badges are hidden unconditionally. As a result, the saved-flag checks
			// above for meshes 16, 18, 20 and 21 have no visible effect once Init returns.
			m_layout.GetMesh(16).Visible(false);
			m_layout.GetMesh(20).Visible(false);
			m_layout.GetMesh(18).Visible(false);
			m_layout.GetMesh(21).Visible(false);

            //招待コード表示フラグ
            InvcodeMstr invmst = DataBase.Inst().Master().Invcode();
            int dispflg = 0;
            // A missing invite master is treated the same as dispflg 0.
            if (invmst != null) {
                dispflg = invmst.dispflg;
            }
            // Example: dispflg 0 hides button 6, makes button 3 valid and switches it to type 2.
            // Any nonzero value leaves both buttons as the layout defines them.
            if (dispflg == 0) {
                //招待コードボタンを非表示にして、エピソードボタンを大きくする
                m_layout.GetButton(6).Visible( false );
                NAButton epiButton = m_layout.GetButton(3);
                epiButton.SetValid(true);
                epiButton.ButtonType(2);
            }

			CommonBGM.Inst().Play(CommonBGM.BGM_TYPE.BGM019);
				m_layout.GetButton(11).Visible(true);

				m_layout.GetMesh(13).Visible(false);
			// From here Proc calls FadeIn on the next frame, which starts the fade chain.
			m_mainFunc = this.FadeIn;
        }

		void Story_Check()
		{
		}

        /// <summary>
        /// Releases the layout and each dialog that Load created, and sets each field to null. The
        /// null checks let it run even when loading stopped before every stage created its object.
        /// </summary>
        public override void Release()
        {
            if(m_layout != null)
            {
                m_layout.Release();
                m_layout = null;
            }

            if(m_info != null)
            {
                m_info.Release();
                m_info = null;
            }

            if(m_menuInfoDialog != null)
            {
                m_menuInfoDialog.Release();
                m_menuInfoDialog = null;
            }
            
            if(m_rewardDialog != null)
            {
                m_rewardDialog.Release();
                m_rewardDialog = null;
            }

			if(m_bonusDialog != null)
			{
				m_bonusDialog.Release();
				m_bonusDialog = null;
			}

			if(m_purchaseDialog != null)
			{
				m_purchaseDialog.Release();
				m_purchaseDialog = null;
			}
		}

        /// <summary>
        /// Starts the fade-in and hands the next frame to FadeInWait.
        /// </summary>
        private void FadeIn()
        {
            m_fade.FadeIn(0, true);
            m_mainFunc = this.FadeInWait;
        }

        /// <summary>
        /// Polls until EndFlg reports false, then picks the first state after the fade. That is the
        /// tutorial reward for mission 1001 if it is still pending; otherwise the reconnect chain
        /// if the scene's check time has passed; otherwise the idle Update loop.
        /// </summary>
        private void FadeInWait()
        {
            if(m_fade.EndFlg() == false)
            {
				if(m_presentFlg == true && DataBase.Inst().User().Mission().ContainsKey(1001) == true)
				{
					m_rewardDialog.Open(1001, false);
					m_mainFunc = this.waitThutorialRewardDialog;

					UserInfo userInfo = DataBase.Inst().User().User();
					// The flag moves from 2 to 1 as soon as the dialog opens, before the user
					// confirms it.
					userInfo.tutorialflg = 1;
				}
				else
				{
					// When the stored check time is in the past, SetCheckTime is called and the
					// reconnect chain runs before the menu becomes idle.
					if(m_scene.CheckTime < DateTime.Now)
					{
						m_scene.SetCheckTime();

						m_mainFunc = this.reconnect;
					}
					else
					{
						m_mainFunc = this.Update;
					}
				}
            }
        }

        /// <summary>
        /// Idle state: lets the layout process input, and that processing is what calls OnButton.
        /// </summary>
        private void Update()
        {
            if(m_layout != null)
            {
                m_layout.Proc();
            }
        }

        /// <summary>
        /// FadeOut and FadeOutWait mirror the fade-in pair and end in Change, so buttons routed
        /// through FadeOut act only after the screen has faded.
        /// </summary>
        private void FadeOut()
        {
            m_fade.FadeOut(0);
            m_mainFunc = this.FadeOutWait;
        }

        private void FadeOutWait()
        {
            if(m_fade.EndFlg() == false)
            {
                m_mainFunc = this.Change;
            }
        }

        /// <summary>
        /// Acts on the pressed button once any fade is done. Scene-changing cases mark the matching
        /// menu save key and hide its badge, then leave the switch to save the menu file and clear
        /// m_mainFunc, so this scene does no more per-frame work. Cases 7, 8 and 24 return early
        /// and keep the menu running in a new state instead.
        /// </summary>
        public void Change()
        {
            if(m_re_init == true)
            {
                // Restart path set by DialogAppInit. The menu file is still saved on this path.
                m_scene.ChangeScene(new SceneAppInit(m_scene));

                NAFileSave.Inst().FileSave(NAFileSave.Type.Menu);
                m_mainFunc = null;
            }
            else
            {
                switch(m_id)
                {
                    case 1:
                    {
                        m_scene.ChangeScene(new SceneTitle(m_scene));
                    } break;
                    case 2:
                    {
                        m_scene.ChangeScene(new SceneSelectStory(m_scene, COMMDefine.StoryType.MainVolume, false));
						// The key is added only when absent because Dictionary.Add throws on a
						// duplicate key. The same pattern recurs in the cases below.
						if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.MAIN_STORY) == false)
						{
							NAFileSave.Inst().Menu().menu.Add((int)MenuSave.TYPE.MAIN_STORY, false);		
						}
						m_layout.GetMesh(12).Visible(false);	

                     } break;
                    case 3:
                    {
                        m_scene.ChangeScene(new SceneSelectStory(m_scene, COMMDefine.StoryType.Extra, false));
						if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.EXTRA_STORY) == false)
						{
							NAFileSave.Inst().Menu().menu.Add((int)MenuSave.TYPE.EXTRA_STORY, false);		
						}
						m_layout.GetMesh(13).Visible(false);	

                    } break;
                    case 4:		// エンジェル召喚
                    {
						if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_GACHA_PICKUP) == false)
						{
							NAFileSave.Inst().Menu().menu.Add((int)MenuSave.TYPE.ANGEL_GACHA_PICKUP, false);		
						}
						m_layout.GetMesh(14).Visible(false);

                        // エンジェル召喚画面へ遷移
						m_scene.ChangeScene(new SceneGachaTop(m_scene, false, 1 ));
                    } break;
                    case 5:		// アイテム召喚
                    {
						if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ITEM_GACHA) == false)
						{
							NAFileSave.Inst().Menu().menu.Add((int)MenuSave.TYPE.ITEM_GACHA, false);		
						}
						m_layout.GetMesh(15).Visible(false);

                        // アイテム召喚画面へ遷移
						m_scene.ChangeScene(new SceneGachaTop(m_scene, false, 2));
                    } break;
					case 6:		// 招待コード
                    {
                    } break;
                    // Claim rewards: resets the claim cursors, sends user command 1 and waits for
                    // the reply in waitCommunicateUserInfo. Unlike the other cases, this one
                    // removes the INFORMATION key, and it hides mesh 17.
                    case 7:
                    {
                        m_rewardCount = 0;
                        m_missionRewardCount = 0;
                        m_loginRewardCount = 0;

                        DataBase.Inst().User().Command(1);
                        DataBase.Inst().Access(DataBase.Type.User, true);
				
                        m_mainFunc = this.waitCommunicateUserInfo;
						if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.INFORMATION) == true)
						{
							NAFileSave.Inst().Menu().menu.Remove((int)MenuSave.TYPE.INFORMATION);	
						}
						m_layout.GetMesh(17).Visible(false);	

                    }

                    // Returning here skips the save and the null assignment below, so the state
                    // set above stays in force.
                    return;
					// Opens the information dialog over the menu and marks it as read. InfoProc
					// returns to Update once the dialog reports any result.
					case 8:
					{
						//未読情報を開く
						m_info.Open();
						if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.INFORMATION) == false)
						{
							NAFileSave.Inst().Menu().menu.Add((int)MenuSave.TYPE.INFORMATION, false);		
						}
						m_layout.GetMesh(18).Visible(false);	
						m_mainFunc = this.InfoProc;
					}
					return;
					case 9:
					{
						// Removing the angel book key keeps its badge hidden until the key is
						// added again, which matches the inverted rule in Init.
						if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_BOOK) == true)
						{
							NAFileSave.Inst().Menu().menu.Remove((int)MenuSave.TYPE.ANGEL_BOOK);	
						}
						m_layout.GetMesh(19).Visible(false);	
                        m_scene.ChangeScene(new SceneCollectionTop(m_scene, 0));
					}

					break;
					case 10:
					{
						if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.OTHER) == false)
						{
							NAFileSave.Inst().Menu().menu.Add((int)MenuSave.TYPE.OTHER, false);		
						}
						m_layout.GetMesh(20).Visible(false);	

						m_scene.ChangeScene(new SceneOther(m_scene));
					}
					break;
					case 24:
					{
						// If the banner check is not waiting on communication, the jump happens
						// now and the menu goes back to idle. Otherwise waitBanner polls until the
						// banner communication ends.
						if( m_bannerButton.JumpSceneCheck() != BannerButton.enPhaseType.CommunicateWait )
						{
							m_bannerButton.JumpScene( m_scene );
							m_mainFunc = this.Update;
						}
						else
						{
							m_mainFunc = this.waitBanner;
						}
						return;
					}
                }

                // Every case that breaks reaches this point, including ids with no case. All of
                // them save the menu file and stop this scene's frame loop.
                NAFileSave.Inst().FileSave(NAFileSave.Type.Menu);
                m_mainFunc = null;
            }
        }

        /// <summary>
        /// Called each frame. A null m_mainFunc means the scene has handed off, and nothing runs.
        /// </summary>
        public override void Proc()
        {
            if(m_mainFunc != null)
            {
                m_mainFunc();
            }
        }

        /// <summary>
        /// Waits on the common dialog opened by OpenRewardError. Only a Yes result closes it, sets
        /// the restart flag and fades out toward Change.
        /// </summary>
        private void DialogAppInit()
        {
            CommonDialog.Inst().Proc();

            DialogBase.emResult res = CommonDialog.Inst().Result;

            if(res == DialogBase.emResult.Yes)
            {
                CommonDialog.Inst().Close();

                m_re_init  = true;
                m_mainFunc = this.FadeOut;
            }
        }

		/// <summary>
		/// Shown when a clear reward points to a mission id that is not in the user's mission data,
		/// after the reward dialog's cache for that id is updated. Confirming it leads back to app
		/// init.
		/// </summary>
		private void OpenRewardError()
		{
			CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
			CommonDialog.Inst().SetText("エラー", "エラーを修正したので\nタイトルに戻ります。");
			m_mainFunc = this.DialogAppInit;
		}

        /// <summary>
        /// Records the button value and picks how to reach Change. Example: id 2 plays SE001 and
        /// fades out before Change opens the main story scene; id 7 plays SE001 and goes straight
        /// to Change; id 1 plays SE003 and then fades out.
        /// </summary>
        private void OnButton(NAButton button)
        {
            m_id = button.GetVarInt();
	
			// The purchase button is handled completely here, before any sound or fade, and the
			// menu stays up under the dialog.
			if(m_id == 11)
			{
				if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.PURCHAES) == false)
				{
					NAFileSave.Inst().Menu().menu.Add((int)MenuSave.TYPE.PURCHAES, false);		
				}
				m_layout.GetMesh(21).Visible(false);

				m_purchaseDialog.Open(PurchaseGameMoneyDialog.emType.Normal);

				m_mainFunc = this.purchaseDialogWait;
				return;
			}
	
            if(m_id == 1)
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE003);
            }
            else
            {
                CommonSE.Inst().Play(CommonSE.SE_TYPE.SE001);
            }

            // Id 6 opens a web view and leaves m_mainFunc unchanged, so the menu keeps running
            // Update behind it.
            if(m_id == 6)
            {
				if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ROOM) == false)
				{
					NAFileSave.Inst().Menu().menu.Add((int)MenuSave.TYPE.ROOM, false);		
				}
				m_layout.GetMesh(16).Visible(false);
                NAHsp.WebView("http://static.portal.example/games/howtoplay/index.html");
            }
            else if(m_id == 8 || m_id == 7 || m_id == 24)
            {
                // These ids open dialogs or start communication over the menu, so they go to
                // Change without fading out.
                m_mainFunc = this.Change;
            }
            else
            {
                m_mainFunc = this.FadeOut;
            }

        }

		/// <summary>
		/// Polls banner communication each frame. On success it fades out through the banner
		/// button; on Error it shows the database error message and returns to Update after
		/// confirmation; on any other type it keeps polling.
		/// </summary>
		private void waitBanner( )
		{
			m_bannerButton.WaitCommunicate();
			if( m_bannerButton.Type == BannerButton.enPhaseType.CommunicateWait )
			{
				return;
			}
			
			if( m_bannerButton.Type == BannerButton.enPhaseType.CommunicateSuccess )
			{
				m_bannerButton.FadeOut( m_scene );
				m_mainFunc = this.waitBannerFadeOut;
			}
			else if( m_bannerButton.Type == BannerButton.enPhaseType.Error )
			{
				CommonDialog.Inst().Open( CommonDialog.emType.OK, CommonDialog.emSize.Large );
				CommonDialog.Inst().SetText( "エラー", DataBase.Inst().ErrorMsg() );
				m_mainFunc = this.waitErrorDialog;
			}
		}

		/// <summary>
		/// This state never reassigns m_mainFunc. From here, each frame only calls FadeOutWait on
		/// the banner button with the scene.
		/// </summary>
		void waitBannerFadeOut( )
		{
			m_bannerButton.FadeOutWait( m_scene );
		}


		/// <summary>
		/// Shared confirmation state for error and notice dialogs. Only Yes closes the dialog and
		/// returns to Update; any other non-None result keeps the dialog processing.
		/// </summary>
		private void waitErrorDialog( )
		{
			CommonDialog.Inst().Proc();
			DialogBase.emResult result = CommonDialog.Inst().Result;
			if( result == DialogBase.emResult.None )
			{
				return;
			}
			else if( result == DialogBase.emResult.Yes )
			{
				CommonDialog.Inst().Close();

				m_mainFunc = this.Update;
			}
		}



		/// <summary>
		/// Any non-None result from the information dialog returns to Update. The dialog is not
		/// closed here.
		/// </summary>
		private void InfoProc( )
		{
			if( m_info != null )
			{
				m_info.Proc();
				if( m_info.Result != DialogBase.emResult.None )
				{
					m_mainFunc = this.Update;
				}
			}
		}


        /// <summary>
        /// After the tutorial reward is confirmed, shows the mission 1002 reward when the user has
        /// a non-empty invite code and that mission exists. Otherwise it chooses between reconnect
        /// and Update by the check time, as FadeInWait does. Mesh 19 reappears whenever the angel
        /// book key is present.
        /// </summary>
        private void waitThutorialRewardDialog()
        {
            m_rewardDialog.Proc();

            DialogBase.emResult res = m_rewardDialog.Result;
            if(res != DialogBase.emResult.None)
            {
                if(res == DialogBase.emResult.Yes)
                {
                    m_rewardDialog.Close();

			        if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_BOOK) == true)
					{
						m_layout.GetMesh(19).Visible(true);	
					}

					UserInfo userInfo = DataBase.Inst().User().User();
					if(string.IsNullOrEmpty(userInfo.invcode) == false && DataBase.Inst().User().Mission().ContainsKey(1002) == true)
					{
						m_rewardDialog.Open(1002, false);//成功
						m_mainFunc = this.waitInviteInfoDialog;
					}
					else
					{
						if(m_scene.CheckTime < DateTime.Now)
						{
							m_scene.SetCheckTime();

							m_mainFunc = this.reconnect;
						}
						else
						{
							m_mainFunc = this.Update;
						}
				    }
                }
            }
        }

        /// <summary>
        /// Final step of the tutorial present chain. After confirmation it makes the same
        /// check-time choice between reconnect and Update.
        /// </summary>
        private void waitInviteInfoDialog()
        {
            m_rewardDialog.Proc();

            DialogBase.emResult res = m_rewardDialog.Result;
            if(res != DialogBase.emResult.None)
            {
                if(res == DialogBase.emResult.Yes)
                {
                    m_rewardDialog.Close();

			        if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_BOOK) == true)
					{
						m_layout.GetMesh(19).Visible(true);	
					}

					if(m_scene.CheckTime < DateTime.Now)
					{
						m_scene.SetCheckTime();

						m_mainFunc = this.reconnect;
					}
					else
					{
						m_mainFunc = this.Update;
					}
                }
            }
        }

        /// <summary>
        /// Confirmation step of the manual claim flow. Each Yes calls CheckReward(true), which
        /// opens the next pending reward if there is one; once it returns false, the menu goes back
        /// to Update.
        /// </summary>
        private void waitNotGetRewardDialog()
        {
            m_rewardDialog.Proc();

            DialogBase.emResult res = m_rewardDialog.Result;
            if(res != DialogBase.emResult.None)
            {
                if(res == DialogBase.emResult.Yes)
                {
                    m_rewardDialog.Close();

			        if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_BOOK) == true)
					{
						m_layout.GetMesh(19).Visible(true);	
					}

                    if(CheckReward(true))
                    {
                        return;
                    }

			        m_mainFunc = this.Update;
                }
            }
        }



        //------------------
        //FLOW
        //------------------
        private void waitCommunicateUserInfo()
        {
            // Waits for the user reply requested by Change case 7. Success needs both an empty
            // error string and error code 0. On failure the error type is set to display only and
            // a communication error dialog is shown.
            if(DataBase.Inst().IsDone(true) == true)
            {
                if(DataBase.Inst().Error().CompareTo(string.Empty) == 0 &&
                    DataBase.Inst().ErrorCode() == 0)
                {
                    CheckReward(false);
                }
                else
                {
                    DataBase.Inst().SetErrorType(DataBase.ErrorType.DisplayOnly);
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                    CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
                    m_mainFunc = this.waitErrorDialog;
                }
            }
        }

        /// <summary>
        /// Opens the next pending reward for the manual claim flow and returns true, or returns
        /// false when nothing is left. The order is mission clear rewards by ascending key from
        /// m_missionRewardCount, then the login bonus at key m_loginRewardCount, then the invite
        /// reward. is_next false marks the first call, which shows a no-rewards notice when all
        /// three sources are empty.
        /// </summary>
        private bool CheckReward(bool is_next)
        {
            Dictionary<int, ClearInfo> clearInfo = DataBase.Inst().User().Clear();
            List<LoginInfo> loginInfo = DataBase.Inst().User().Login();
            LoginBonusInfo bonusInfo = null;

            NADebug.Log("clearInfo.Count:" + clearInfo.Count);
            NADebug.Log("loginInfo.Count:" + loginInfo.Count);

            // Only loginInfo[0] is consulted, so the login list must hold at least one entry here.
            // A null Invite() counts as no invite reward.
            if(clearInfo.Count <= 0 && loginInfo[0].list.Count <= 0 && DataBase.Inst().User().Invite() == null)
            {
                if(is_next == false)
                {
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Small);
                    CommonDialog.Inst().SetText("受け取り可能な報酬が\nありません。");
                    m_mainFunc = this.waitErrorDialog;
                }

                NADebug.Log("reward_none");
                return(false);
            }

            // 未受領のミッションクリア報酬
            if(clearInfo.Count > 0)
            {
                // Example with clear keys {0, 2, 5}: the first call finds key 0 and moves the
                // cursor to 1. The next call scans 1 to 5, stops at 2 and leaves the cursor at 3.
                // The next stops at 5 and leaves 6. After that, the scan from 6 to 5 does not run,
                // and the login bonus is checked.
                if(clearInfo.ContainsKey(m_missionRewardCount) == true)
                {
                    Dictionary<int, MissionInfo> missionDat = DataBase.Inst().User().Mission();

                    int id = clearInfo[m_missionRewardCount].id;

                    // A clear entry whose mission id is missing from mission data ends the run
                    // with the error dialog and a restart instead of opening the reward.
                    if(missionDat.ContainsKey(id) == false)
                    {
                        m_rewardDialog.updateCache(id);

                        OpenRewardError();
                        return(true);
                    }

                    m_rewardDialog.Open(id, false);
                    m_mainFunc = this.waitNotGetRewardDialog;
                    m_missionRewardCount++;

                    return(true);
                }

                for(int i = m_missionRewardCount; i <= clearInfo.Keys.Max(); i++)
                {
                    if(clearInfo.ContainsKey(i) == true)
                    {
                        m_missionRewardCount = i;

                        Dictionary<int, MissionInfo> missionDat = DataBase.Inst().User().Mission();

                        int id = clearInfo[m_missionRewardCount].id;

                        if(missionDat.ContainsKey(id) == false)
                        {
                            m_rewardDialog.updateCache(id);

                            OpenRewardError();
                            return(true);
                        }

                        m_rewardDialog.Open(id, false);
                        m_mainFunc = this.waitNotGetRewardDialog;
                        m_missionRewardCount++;

                        return(true);
                    }
                }
            }

            // 未受領のログインボーナス
            if(loginInfo[0].list.Count > 0 && loginInfo[0].list.ContainsKey(m_loginRewardCount) == true)
            {
                // The login bonus cursor advances one key per call and stops at the first missing
                // key, unlike the mission scan, which skips gaps.
                bonusInfo = loginInfo[0].list[m_loginRewardCount];
                m_rewardDialog.Open(bonusInfo, m_loginRewardCount);
                m_mainFunc = this.waitNotGetRewardDialog;
                m_loginRewardCount++;

                return(true);
            }

            // 招待報酬
            if(DataBase.Inst().User().Invite() != null)
            {
                // The invite reward is shown by the menu info dialog, with its counts narrowed to
                // byte.
                List<InviteInfo> inviteInfo = DataBase.Inst().User().Invite();
                m_menuInfoDialog.SetInvitation((byte)inviteInfo[0].invitecnt, (byte)inviteInfo[0].ticket, (byte)inviteInfo[0].possiblecnt);
                m_menuInfoDialog.Open(MenuInfoDialog.Type.Invitation);
                m_mainFunc = this.waitNotGetReconnectMenuInfoDialog;

                return(true);
            }

            return(false);
        }

        /// <summary>
        /// Starts a full reload: releases master, login and user data, rebuilds user items and
        /// resets the reconnect reward cursor. The chain that follows requests master, then login,
        /// then user data, each step waiting for the previous reply, and ends in loginCheck.
        /// </summary>
        private void reconnect()
        {
            DataBase.Inst().Master().Release();
            DataBase.Inst().Login().Release();
            DataBase.Inst().User().Release();
            DataBase.Inst().User().CreateUserItems();

            m_rewardCount = 0;

            m_mainFunc = this.startCommunicateMasterData;
        }

        private void startCommunicateMasterData()
        {
            DataBase.Inst().Master().Command(0);
            DataBase.Inst().Access(DataBase.Type.Master, true);

            m_mainFunc = this.waitCommunicateMasterData;
        }

        /// <summary>
        /// Each wait step polls IsDone(true) and moves on only when the error string is empty and
        /// the error code is 0. Any failure shows a communication error and drops to
        /// waitErrorDialog, which returns to Update without retrying.
        /// </summary>
        private void waitCommunicateMasterData()
        {
            if(DataBase.Inst().IsDone(true) == true)
            {
                NADebug.Log("IsDone_Master");

                if(DataBase.Inst().Error().CompareTo(string.Empty) == 0 &&
                    DataBase.Inst().ErrorCode() == 0)
                {
                    m_mainFunc = this.startCommunicateGameLogin;
                }
                else
                {
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                    CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
                    m_mainFunc = this.waitErrorDialog;
                }
            }
        }

        private void startCommunicateGameLogin()
        {
            DataBase.Inst().Login().Command(0);
            DataBase.Inst().Access(DataBase.Type.Login, true);

            m_mainFunc = this.waitCommunicateGameLogin;
        }

        private void waitCommunicateGameLogin()
        {
            if(DataBase.Inst().IsDone(true) == true)
            {
                NADebug.Log("IsDone_Login");

                if(DataBase.Inst().Error().CompareTo(string.Empty) == 0 &&
                    DataBase.Inst().ErrorCode() == 0)
                {
                    // User command 0 is requested here directly, with no separate start step as
                    // there is for master and login.
                    DataBase.Inst().User().Command(0);
                    DataBase.Inst().Access(DataBase.Type.User, true);

                    m_mainFunc = this.waitCommunicateUser;
                }
                else
                {
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                    CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
                    m_mainFunc = this.waitErrorDialog;
                }
            }
        }

        private void waitCommunicateUser()
        {
            if(DataBase.Inst().IsDone(true) == true)
            {
                NADebug.Log("IsDone_User");

                if(DataBase.Inst().Error().CompareTo(string.Empty) == 0 &&
                    DataBase.Inst().ErrorCode() == 0)
                {
                    m_mainFunc = this.loginCheck;
                }
                else
                {
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
                    CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
                    m_mainFunc = this.waitErrorDialog;
                }
            }
        }

        /// <summary>
        /// Starts checkFlow at its first step.
        /// </summary>
        private void loginCheck()
        {
            m_type     = emCheckType.UnacquiredBonus;
            m_mainFunc = this.checkFlow;
        }

        /// <summary>
        /// Runs one emCheckType step per call. A step with nothing to show only advances m_type and
        /// leaves m_mainFunc as checkFlow, so the next frame handles the next step. A step with
        /// something to show opens a dialog and hands control to its wait method, which later sets
        /// m_type and resumes here. Information is the last step and ends in Update.
        /// </summary>
        private void checkFlow()
        {
            switch(m_type)
            {
                case emCheckType.UnacquiredBonus:
                {
                    // 未受領のミッションクリア報酬のチェック
                    Dictionary<int, ClearInfo> ClearMdat = DataBase.Inst().User().Clear();

                    if(ClearMdat != null)
                    {
                        if(ClearMdat.Count > 0)
                        {
                            Dictionary<int, MissionInfo> missionDat = DataBase.Inst().User().Mission();

                            // The entry at m_rewardCount is read directly, so this relies on key
                            // m_rewardCount being present. reconnect sets the cursor to 0 before
                            // this step runs.
                            int id = ClearMdat[m_rewardCount].id;

                            if(missionDat.ContainsKey(id) == false)
                            {
                                m_rewardDialog.updateCache(id);

                                OpenRewardError();
                                return;
                            }

                            m_rewardDialog.Open(id, false);
                            m_mainFunc = this.waitRewardDialog;
                        }
                        else
                        {
                            m_type = emCheckType.LoginBonus;
                        }
                    }
                    else
                    {
                        m_type = emCheckType.LoginBonus;
                    }
                }
                break;

                case emCheckType.LoginBonus:
                {
                    List<LoginInfo> loginInfo = DataBase.Inst().User().Login();

                    NADebug.Log("LoginCount:" + loginInfo[0].addcnt);

                    // addcnt 0 means no login bonus was added by this login. Otherwise addcnt is
                    // set to 0 before the dialog opens, so returning to this step does not show
                    // the bonus again.
                    if(loginInfo[0].addcnt == 0)
                    {
                        m_type = emCheckType.InviteBonus;
                    }
                    else
                    {
                        m_rewardDialog.Close();

                        if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_BOOK) == true)
                        {
                            m_layout.GetMesh(19).Visible(true);
                        }

                        loginInfo[0].addcnt = 0;

                        // The login bonus dialog receives the reward dialog, which was closed just
                        // above.
                        m_bonusDialog.Open(m_rewardDialog);
                        m_mainFunc = this.waitLoginBonusDialog;
                    }
                }
                break;

                case emCheckType.InviteBonus:
                {
                    if(DataBase.Inst().User().Invite() == null)
                    {
                        m_type = emCheckType.Information;
                    }
                    else
                    {
                        List<InviteInfo> inviteInfo = DataBase.Inst().User().Invite();

                        m_rewardDialog.Close();

                        if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_BOOK) == true)
                        {
                            m_layout.GetMesh(19).Visible(true);
                        }

                        m_bonusDialog.Close();

                        // Unlike CheckReward, the reconnect flow opens the menu info dialog as
                        // type Nothing and does not clear the invite afterwards.
                        m_menuInfoDialog.SetInvitation((byte)inviteInfo[0].invitecnt, (byte)inviteInfo[0].ticket, (byte)inviteInfo[0].possiblecnt);
                        m_menuInfoDialog.Open(MenuInfoDialog.Type.Nothing);
                        m_mainFunc = this.waitReconnectMenuInfoDialog;
                    }
                }
                break;

                case emCheckType.Information:
                {
                    // With no information in master data, the flow ends in Update. Otherwise the
                    // other dialogs are closed and the information dialog opens.
                    if(DataBase.Inst().Master().Info() == null)
                    {
                        m_mainFunc = this.Update;
                    }
                    else
                    {
                        m_rewardDialog.Close();

                        if(NAFileSave.Inst().Menu().menu.ContainsKey((int)MenuSave.TYPE.ANGEL_BOOK) == true)
                        {
                            m_layout.GetMesh(19).Visible(true);
                        }

                        m_bonusDialog.Close();
                        m_menuInfoDialog.Close();

                        m_info.Open();
                        m_mainFunc = this.waitInfoDialog;
                    }
                }
                break;
            }
        }

        /// <summary>
        /// On Yes, hides banner button 24 and reloads the banners before the invite step. m_type is
        /// set first so that BannerWait resumes checkFlow at InviteBonus.
        /// </summary>
        private void waitLoginBonusDialog()
        {
            m_bonusDialog.Proc();

            DialogBase.emResult res = m_bonusDialog.Result;
            if(res != DialogBase.emResult.None)
            {
                if(res == DialogBase.emResult.Yes)
                {
                    m_layout.GetButton(24).Visible(false);

                    m_type     = emCheckType.InviteBonus;
                    m_mainFunc = this.BannerLoad;
                }
            }
        }

        //--------------------------
        //ここからバナー
        //--------------------------
        private void BannerLoad()
        {
            // Clears and reloads the common banners, then hands off to BannerWait, which polls
            // until loading ends.
            CommonBanner.Ins().Clear();
            CommonBanner.Ins().Load();

            m_mainFunc = this.BannerWait;
        }

        private void BannerWait()
        {
            CommonBanner.Ins().Proc();
            if(CommonBanner.Ins().EndFlg() == true)
            {
                // On success, the new first material goes onto button 24, the button is shown
                // again, and the information dialog receives the banners too. On failure, the app
                // returns to init after the user confirms.
                if(CommonBanner.Ins().ErrorFlg() == false)
                {
					m_layout.GetButton( 24 ).ChangeMaterial( CommonBanner.Ins().GetMaterial( 0 ) );
                    m_layout.GetButton(24).Visible(true);

                    //お知らせにもセット
                    m_info.SetBanner();

                    m_mainFunc = this.checkFlow;
                }
                else
                {
                    DataBase.Inst().SetErrorType(DataBase.ErrorType.None);
                    CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Small);
                    CommonDialog.Inst().SetText(string.Empty, "バナーの読み込みに失敗しました。\nタイトルに戻ります。");

                    m_mainFunc = this.ErrorDialogWait;
                }
            }
        }

        /// <summary>
        /// Waits for any result on the banner error dialog, closes it, and restarts at SceneAppInit
        /// when the result is Yes.
        /// </summary>
        private void ErrorDialogWait()
        {
            CommonDialog.Inst().Proc();

            if(CommonDialog.Inst().Result != DialogBase.emResult.None)
            {
                CommonDialog.Inst().Close();

                if(CommonDialog.Inst().Result == DialogBase.emResult.Yes)
                {
                    m_scene.ChangeScene(new SceneAppInit(m_scene));
                    m_mainFunc = null;
                }
            }
        }

		/// <summary>
		/// End of the reconnect flow: once the information dialog reports a result, the menu goes
		/// idle.
		/// </summary>
		private void waitInfoDialog()
		{
			if(m_info != null)
			{
				m_info.Proc();
				if( m_info.Result != DialogBase.emResult.None )
				{
					m_mainFunc = this.Update;
				}
			}
		}


        /// <summary>
        /// Invite step of the reconnect flow. Yes moves to the Information step, whose branch
        /// closes this dialog.
        /// </summary>
        private void waitReconnectMenuInfoDialog()
        {
            m_menuInfoDialog.Proc();

            DialogBase.emResult res = m_menuInfoDialog.Result;
            if(res != DialogBase.emResult.None)
            {
                if(res == DialogBase.emResult.Yes)
                {
					m_type = emCheckType.Information;
                    m_mainFunc = this.checkFlow;
                }
            }
        }

        /// <summary>
        /// Invite step of the manual claim flow. On Yes it closes the dialog, clears the user's
        /// invite data and the invite visibility flag, then asks CheckReward(true) for anything
        /// still pending before going idle.
        /// </summary>
        private void waitNotGetReconnectMenuInfoDialog()
        {
            m_menuInfoDialog.Proc();

            DialogBase.emResult res = m_menuInfoDialog.Result;
            if(res != DialogBase.emResult.None)
            {
                if(res == DialogBase.emResult.Yes)
                {
                    m_menuInfoDialog.Close();
                    DataBase.Inst().User().ClearInvite();
                    GameState.INVITE_VISIBLE = false;

                    if(CheckReward(true))
                    {
                        return;
                    }

                    m_mainFunc = this.Update;
                }
            }
        }

        /// <summary>
        /// Confirmation step for mission clear rewards in the reconnect flow. It opens the next
        /// reward itself and stays the current state until none remain, then moves checkFlow to
        /// LoginBonus.
        /// </summary>
        private void waitRewardDialog()
        {
            m_rewardDialog.Proc();

            DialogBase.emResult res = m_rewardDialog.Result;
            if(res != DialogBase.emResult.None)
            {
                if(res == DialogBase.emResult.Yes)
                {
                    // The reward cursor moves forward before the lookup. If no key is found from
                    // there up to the highest key, the flow moves on to the login bonus.
                    m_rewardCount += 1;

                    // 未受領のミッションクリア報酬のチェック
                    Dictionary<int, ClearInfo> ClearMdat = DataBase.Inst().User().Clear();

                    // An empty Clear dictionary skips straight to the login bonus.
                    if(ClearMdat.Count > 0)
                    {
                        // 該当するIDが無い時は次のインデックスを送る
                        if(ClearMdat.ContainsKey(m_rewardCount) == true)
                        {
                            Dictionary<int, MissionInfo> missionDat = DataBase.Inst().User().Mission();

                            int id = ClearMdat[m_rewardCount].id;

                            if(missionDat.ContainsKey(id) == false)
                            {
                                m_rewardDialog.updateCache(id);

                                OpenRewardError();
                                return;
                            }

                            m_rewardDialog.Open(id, false);

                            m_mainFunc = this.waitRewardDialog;

                            return;
                        }
                        else
                        {
                            // Example with keys {0, 3}: after key 0 the cursor becomes 1, which is
                            // absent, so the scan from 1 to 3 stops at 3 and opens that reward.
                            // Next the cursor becomes 4, the scan from 4 to 3 does not run, and
                            // the flow moves on.
                            for(int i = m_rewardCount; i <= ClearMdat.Keys.Max(); i++)
                            {
                                if(ClearMdat.ContainsKey(i) == true)
                                {
                                    m_rewardCount = i;

                                    Dictionary<int, MissionInfo> missionDat = DataBase.Inst().User().Mission();

                                    int id = ClearMdat[m_rewardCount].id;

                                    if(missionDat.ContainsKey(id) == false)
                                    {
                                        m_rewardDialog.updateCache(id);

                                        OpenRewardError();
                                        return;
                                    }

                                    m_rewardDialog.Open(id, false);

                                    m_mainFunc  = this.waitRewardDialog;

                                    return;
                                }
                            }
                        }
                    }

                    m_type     = emCheckType.LoginBonus;
                    m_mainFunc = this.checkFlow;
                }
            }
        }












        /// <summary>
        /// Keeps the purchase dialog processing until it returns Yes, then closes it and goes idle.
        /// Any other result leaves the dialog open.
        /// </summary>
        private void purchaseDialogWait()
        {
            m_purchaseDialog.Proc();

            DialogBase.emResult res = m_purchaseDialog.Result;
            if(res != DialogBase.emResult.None)
            {
                if(res == DialogBase.emResult.Yes)
                {
                    m_purchaseDialog.Close();

                    m_mainFunc = this.Update;
                }
            }
        }
    }
}
