using UnityEngine;
using MilaLia;

namespace PrileLin
{
	/// <summary>
	/// A layout button showing a banner, which takes the player where its BannerMst says. The
	/// transitionno values are SceneMenuTop's own button numbers for the same places (SceneMenuTop.Change):
	/// 2 main story, 3 extra story, 4 angel gacha, 5 item gacha, 9 collection, 10 other; 1 is the gacha
	/// named in extraprm, as SceneGacha reads it, which needs that gacha's info from the server
	/// first; anything else (or no banner data) goes back to the menu top.
	/// On a press the caller asks JumpSceneCheck: unless it answers CommunicateWait, JumpScene changes
	/// the scene at once; otherwise WaitCommunicate is polled until Type leaves CommunicateWait, then
	/// FadeOut and FadeOutWait (polled) change the scene.
	/// </summary>
	public class BannerButton
	{
		public enum enPhaseType
		{
			None,
			CommunicateWait,
			CommunicateSuccess,
			Error,
		}

		// 遷移先NO
		private const int	TRANSITION_GACHA	= 1;
		private const int	TRANSITION_MAIN		= 2;
		private const int	TRANSITION_EXTRA	= 3;
		private const int	TRANSITION_ANGEL	= 4;
		private const int	TRANSITION_ITEM		= 5;
		private const int	TRANSITION_COLLECT	= 9;
		private const int	TRANSITION_OTHER	= 10;

		private NAButton	m_button;
		private int			m_gachaType;		// 問い合わせ中のガチャ種別

		public BannerMst BannerData { get; set; }
		public enPhaseType Type { get; set; }

		public BannerButton( NAButton button )
		{
			m_button = button;
			Type = enPhaseType.None;
		}

		public void ChangeTexture( Material mat )
		{
			m_button.ChangeMaterial( mat );
		}

		/// <summary>
		/// Starts what the jump needs: for a gacha, the request for the gachas of type 1 (then of
		/// type 2 if the gacha is not among them).
		/// </summary>
		public enPhaseType JumpSceneCheck()
		{
			if( BannerData != null && BannerData.transitionno == TRANSITION_GACHA ){
				Request( 1 );
			}else{
				Type = enPhaseType.CommunicateSuccess;
			}
			return Type;
		}

		public void WaitCommunicate()
		{
			if( Type != enPhaseType.CommunicateWait || !DataBase.Inst().IsDone( true ) ){
				return;
			}
			if( DataBase.Inst().ErrorCode() != 0 ){
				Type = enPhaseType.Error;
			}else if( DataBase.Inst().GachaInfo().GachaInfo( BannerData.extraprm ) != null ){
				Type = enPhaseType.CommunicateSuccess;
			}else if( m_gachaType == 1 ){
				Request( 2 );
			}else{
				Type = enPhaseType.Error;
			}
		}

		public void JumpScene( SceneMng scene )
		{
			if( Type == enPhaseType.CommunicateSuccess ){
				Type = enPhaseType.None;
				scene.ChangeScene( NextScene( scene ) );
			}
		}

		public void FadeOut( SceneMng scene )
		{
			scene.Fade.FadeOut( 0 );
		}

		// フェードが終わったら遷移 (毎フレーム呼ぶ)
		public void FadeOutWait( SceneMng scene )
		{
			if( scene.Fade.EndFlg() == false ){
				JumpScene( scene );
			}
		}

		private void Request( int gachaType )
		{
			m_gachaType = gachaType;
			DataBase.Inst().GachaInfo().Command( gachaType );
			DataBase.Inst().Access( DataBase.Type.GachaPrice, true );
			Type = enPhaseType.CommunicateWait;
		}

		private Scene NextScene( SceneMng scene )
		{
			int no = ( BannerData != null ) ? BannerData.transitionno : 0;
			switch( no ){
			case TRANSITION_GACHA:
				GachaInfo info = DataBase.Inst().GachaInfo().GachaInfo( BannerData.extraprm );
				if( m_gachaType == 1 ){
					return new SceneGacha( scene, info );
				}
				return new SceneGacha_minicolle( scene, info );
			case TRANSITION_MAIN:		return new SceneSelectStory( scene, COMMDefine.StoryType.MainVolume, false );
			case TRANSITION_EXTRA:		return new SceneSelectStory( scene, COMMDefine.StoryType.Extra, false );
			case TRANSITION_ANGEL:		return new SceneGachaTop( scene, false, 1 );
			case TRANSITION_ITEM:		return new SceneGachaTop( scene, false, 2 );
			case TRANSITION_COLLECT:	return new SceneCollectionTop( scene, 0 );
			case TRANSITION_OTHER:		return new SceneOther( scene );
			}
			return new SceneMenuTop( scene );
		}
	}
}
