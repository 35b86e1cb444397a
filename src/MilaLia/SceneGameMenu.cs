/*
 * Runs the in-story menu scene, loading its layout and three dialogs over four load steps. It
 * drives itself through m_mainFunc, a per-frame delegate that moves from fade-in to the button
 * menu, to the save, settings or log dialogs, and back. Button 2 and button 6 both end in a
 * fade-out; m_changeFlg then decides where the scene goes next. If m_changeFlg is false, the scene
 * goes back to the script scene. If it is true, it goes to a gacha scene or the top menu,
 * depending on the story type and the gacha info passed in.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
	public class SceneGameMenu : Scene
	{
		private NALayOut m_layout                        ;
		private SaveDialog m_save                        ;
		private SettingDialog m_setting                  ;
		private TextLogDialog m_log                      ;
		private NATextMesh m_titleTextMesh               ;
		/// <summary>
		/// Set only by button 6; when false at the end of the fade-out, the scene returns to the
		/// script scene instead of leaving the story.
		/// </summary>
		private bool m_changeFlg                         ;
		private GachaInfo m_gachaInfo                    ;
		private bool m_bFromResult                       ;

		/// <summary>
		/// The gacha info and from-result flag are kept only to pass on to whichever scene follows
		/// this one.
		/// </summary>
		public SceneGameMenu( SceneMng scene, GachaInfo gachaInfo, bool bFromResult )
		{
			m_scene                               = scene;
			m_gachaInfo                           = gachaInfo;
			m_bFromResult  = bFromResult  ;
		}
		public  override void Load( byte count )
		{
			// Each load count creates one resource: 0 the layout, 1 the save dialog, 2 the
			// settings dialog, 3 the log dialog.
			switch( count ){
				case 0:
					m_layout                              = new NALayOut();
					m_layout.FileLoad( "ui/story_menu/story_menu" ,OnButton ,false );
					return;
				case 1:
					m_save                                = new SaveDialog( false ,0 );
					m_save.Load( 1 );
					return;
				case 2:
					m_setting                             = new SettingDialog();
					m_setting.Load( 2 );
					return;
				case 3:
					m_log                                 = new TextLogDialog();
					m_log.Load( 3 );
					return;
			}
		}
		public  override bool IsDone( byte count )
		{
			switch( count ){
				case 0:
					if( m_layout.FileWait() == true ){
						// Steps 0 to 2 ask the scene manager for one more load step after
						// finishing; step 3 does not, so it is the last.
						m_scene.OneMoreLoad();
						return true;
					}
					return false;
				case 1:
					if( m_save.IsDone( 1 ) == true ){
						m_scene.OneMoreLoad();
						return true;
					}
					return false;
				case 2:
					if( m_setting.IsDone( 2 ) == true ){
						m_scene.OneMoreLoad();
						return true;
					}
					return false;
				case 3:
					if( m_log.IsDone( 3 ) == true ){
						return true;
					}
					return false;
			}
			return false;
		}
		public  override void Init()
		{
			// Init acts only at load count 3, once all four resources exist.
			if( m_scene.GetLoadCount() == 3 ){
				m_titleTextMesh                       = new NATextMesh();
				m_titleTextMesh.SetPositionToNAMesh( m_layout.GetMesh( 7 ) ,NATextMesh.AnchorType.LEFT_UP ,true );
				m_titleTextMesh.Align( (byte)0 );
				m_titleTextMesh.FontSize( 18f );
				m_titleTextMesh.Draw( "ストーリーメニュー" );
				CommonBGM.Inst().Play( CommonBGM.BGM_TYPE.BGM019 );
				m_mainFunc                   = FadeIn;
				m_changeFlg                           = false;
				COMMDefine.StoryType scriptType = NAUtil.CheckStoryType( GameState.GetScriptPlayData().label );
				// The save button is enabled only for replays from memories or tickets, or for
				// Mini, Sample and Extra stories.
				if( ( GameState.GetScriptPlayData().fromMemories == true || GameState.GetScriptPlayData().ticketType == true )
						|| ( scriptType == COMMDefine.StoryType.Mini || scriptType == COMMDefine.StoryType.Sample || scriptType == COMMDefine.StoryType.Extra ) ){
					m_layout.GetButton( 3 ).SetValid( true );
					m_layout.GetButton( 3 ).ButtonType( 0 );
				}
			}
		}
		public  override void Release()
		{
			if( m_save != null ){
				m_save.Release();
				m_save                                = null;
			}
			if( m_setting != null ){
				m_setting.Release();
				m_setting                             = null;
			}
			if( m_log != null ){
				m_log.Release();
				m_log                                 = null;
			}
			if( m_layout != null ){
				m_layout.Release();
				m_layout                              = null;
			}
			if( m_titleTextMesh != null ){
				m_titleTextMesh.Release();
				m_titleTextMesh                       = null;
			}
		}
		private void FadeIn()
		{
			m_fade.FadeIn( 0 ,true );
			m_mainFunc                       = FadeInWait;
		}
		private void FadeInWait()
		{
			// Moves to the menu once the fade object's EndFlg reports false; until then the menu
			// ignores input because the layout is not processed.
			if( m_fade.EndFlg() == false ){
				m_mainFunc                   = Menu;
			}
		}
		private void FadeOut()
		{
			m_fade.FadeOut( 0 );
			m_mainFunc                       = FadeOutWait;
		}
		private void FadeOutWait()
		{
			if( m_fade.EndFlg() == false ){
				// Clearing the delegate stops Proc from running anything while the scene change
				// takes effect.
				m_mainFunc = null;
				if( m_changeFlg == true ){
					COMMDefine.StoryType scriptType = NAUtil.CheckStoryType( GameState.GetScriptPlayData().label );
					// Only Mini and Sample stories with gacha info return to a gacha scene; the
					// from-result flag picks the result screen, and every other case goes to the
					// top menu.
					if( scriptType == COMMDefine.StoryType.Mini || scriptType == COMMDefine.StoryType.Sample ){
						if( m_gachaInfo != null ){
							if( m_bFromResult == true ){
								m_scene.ChangeScene( new SceneGachaResult( m_scene, m_gachaInfo.id, true, 2, m_gachaInfo ) );
							} else {
								m_scene.ChangeScene( new SceneGacha_minicolle( m_scene, m_gachaInfo ) );
							}
						} else {
							m_scene.ChangeScene( new SceneMenuTop( m_scene ) );
						}
					} else {
						m_scene.ChangeScene( new SceneMenuTop( m_scene ) );
					}
				} else {
					CommonBGM.Inst().Stop();
					// Drops the newest script log entry before going back to the script scene.
					int index = NAFileSave.Inst().ScriptSave().log.Count - 1;
					NAFileSave.Inst().ScriptSave().log.RemoveAt( index );
					// Hands the gacha info to the scene manager so it is still available after the
					// script scene ends.
					m_scene.setGachaInfo( m_gachaInfo, m_bFromResult );
					m_scene.ChangeScene( SceneMng.emSceneNo.Script );
				}
			}
		}

		public  override void Proc()
		{
			if( m_mainFunc != null ){
				m_mainFunc();
			}
		}
		private void Menu()
		{
			if( m_layout != null ){
				m_layout.Proc();
			}
		}
		private void Save()
		{
			if( m_save != null ){
				m_save.Proc();
				// Each dialog handler runs its dialog until it reports Yes, then closes it and
				// returns control to Menu.
				if( m_save.Result == DialogBase.emResult.Yes ){
					m_save.Close();
					m_mainFunc                       = Menu;
				}
			}
		}
		private void Option()
		{
			if( m_setting != null ){
				m_setting.Proc();
				if( m_setting.Result == DialogBase.emResult.Yes ){
					m_setting.Close();
					m_mainFunc                       = Menu;
				}
			}
		}
		private void History()
		{
			if( m_log != null ){
				m_log.Proc();
				if( m_log.Result == DialogBase.emResult.Yes ){
					m_log.Close();
					m_mainFunc                       = Menu;
				}
			}
		}
		private void OnButton( NAButton button )
		{
			// Button 2 plays a different sound from the rest, and the sound plays before the
			// switch, even for values it does not handle.
			if( button.GetVarInt() == 2 ){
				CommonSE.Inst().Play( CommonSE.SE_TYPE.SE003 );
			} else {
				CommonSE.Inst().Play( CommonSE.SE_TYPE.SE001 );
			}
			switch( button.GetVarInt() ){
				case 2://ホーム
					m_mainFunc                   = FadeOut;
					return;
				case 3://セーブ
					m_save.Open();
					m_mainFunc                       = Save;
					return;
				case 5://ログ
					m_log.Open();
					m_mainFunc                       = History;
					return;
				case 4://環境設定
					m_setting.Open();
					m_mainFunc                       = Option;
					return;
				case 6://スキップ
					// Clears the tag data and resets the script flag before fading out, so the
					// story is left rather than resumed.
					m_changeFlg                       = true;
					if( GameState.GetScriptPlayData().tagData != null ){
						GameState.GetScriptPlayData().tagData.Clear();
					}
					NAFileSave.Inst().ScriptSave().scriptData.flg = 0;
					m_mainFunc                   = FadeOut;
					return;
			}
		}

	}
}
