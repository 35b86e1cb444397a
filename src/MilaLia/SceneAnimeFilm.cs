namespace MilaLia
{
    using PrileLin;
    using UnityEngine;

    /// <summary>
    /// Anime film scene: plays a film already on the device full screen, then goes back to the
    /// collection or to the gacha result it came from.
    /// </summary>
    public class SceneAnimeFilm : Scene
    {
        private int m_characterID;                          //!< キャラＩＤ
        private string m_filmID;                            //!< フィルムＩＤ
        private GachaInfo m_gachaInfo;                      //!< ガチャから来た時のみ
        private int m_currentPage;

        public SceneAnimeFilm(SceneMng scene, int characterID, string filmID, GachaInfo gachaInfo, int page)
        {
            m_scene = scene;
            m_characterID = characterID;
            m_filmID = filmID;
            m_gachaInfo = gachaInfo;
            m_currentPage = page;
        }

        public override void Init()
        {
            CommonBGM.Inst().Stop();
            // Same file the callers check with CheckFile("Texture/animefilm/" + id); the caller
            // has checked (or downloaded) it before making this scene.
            string path = Application.persistentDataPath + "/Texture/animefilm/" + m_filmID;
            if (NAUtil.iosVer() >= 8)
            {
                Handheld.PlayFullScreenMovie("file://" + path, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            }
            else
            {
                Handheld.PlayFullScreenMovie(path + ".mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            }
            m_mainFunc = Change;
        }

        /// <summary>
        /// Goes back the way SceneAnimeFilmDownLoad does.
        /// </summary>
        private void Change()
        {
            if (m_gachaInfo != null)
            {
                m_scene.ChangeScene(new SceneGachaResult(m_scene, m_gachaInfo.id, true, 2, m_gachaInfo));
            }
            else
            {
                m_scene.ChangeScene(new SceneCollectionBase(m_scene, CollectionMenu.emMenuType.AnimeFilm, m_currentPage, m_characterID, true));
            }
            m_mainFunc = null;
        }

        public override void Proc()
        {
            if (m_mainFunc != null)
            {
                m_mainFunc();
            }
        }
    }
}
