/*
 * Plays the opening movie, then moves on to the title scene. On pass 0, Load looks for the movie
 * file under the persistent data path; only if it is absent does Load start an NAFileMng download.
 * IsDone reports ready when the file already existed or the manager's EndFlg is set, and it pumps
 * the manager on each poll. Init stops the BGM, launches the fullscreen player and sets m_mainFunc
 * to Change. The first Proc after Init therefore switches to SceneTitle and clears m_mainFunc.
 */
namespace MilaLia
{
    using PrileLin;
    using System.IO;
    using UnityEngine;

    public class SceneOpening : Scene
    {
        private NAFileMng m_fileMng;
        private string m_movie_file;
        private string m_dirPath;
        private const string MOVIE_STR = "binan-CBR-800_452_1";
        /// <summary>
        /// Set by Load. When it is true, IsDone finishes without m_fileMng ever being created.
        /// </summary>
        private bool m_is_exists_file;

        public SceneOpening(SceneMng scene)
        {
            this.m_scene = scene;
        }

        public override void Load(byte count)
        {
            // Only pass 0 does any work. The movie path kept in m_dirPath is reused by Init for
            // playback.
            if (count == 0)
            {
                this.m_movie_file = "movie/binan-CBR-800_452_1";
                this.m_dirPath = Application.persistentDataPath + "/" + this.m_movie_file;
                NADebug.Log("dir_path:" + this.m_dirPath);
                if (File.Exists(this.m_dirPath))
                {
                    this.m_is_exists_file = true;
                }
                else
                {
                    this.m_is_exists_file = false;
                    this.m_fileMng = new NAFileMng();
                    this.m_fileMng.Add(this.m_movie_file);
                    this.m_fileMng.LoadStart(false, 0);
                }
            }
        }

        public override bool IsDone(byte count)
        {
            if (this.m_is_exists_file)
            {
                return true;
            }
            // When the file is absent and m_fileMng is null (before pass 0 or after Release),
            // IsDone keeps returning false.
            if (this.m_fileMng != null)
            {
                this.m_fileMng.Proc();
                if (this.m_fileMng.EndFlg())
                {
                    return true;
                }
            }
            return false;
        }

        public override void Init()
        {
            NADebug.Log("movie_init");
            CommonBGM.Inst().Stop();
            // When NAUtil.iosVer() returns 8 or more, the player gets a file URL built from the
            // path. Lower values get the bare path with .mp4 appended.
            if (NAUtil.iosVer() >= 8)
            {
                Handheld.PlayFullScreenMovie("file://" + this.m_dirPath, Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            }
            else
            {
                Handheld.PlayFullScreenMovie(this.m_dirPath + ".mp4", Color.black, FullScreenMovieControlMode.CancelOnInput, FullScreenMovieScalingMode.AspectFit);
            }
            // Change is queued here rather than called. The scene switch therefore happens on the
            // next Proc.
            this.m_mainFunc = new CommonFunc(this.Change);
        }

        public override void Release()
        {
            if (this.m_fileMng != null)
            {
                this.m_fileMng.Release();
                this.m_fileMng = null;
            }
        }

        private void FadeIn()
        {
            this.m_fade.FadeIn(0, true);
            this.m_mainFunc = new CommonFunc(this.FadeInWait);
        }

        /// <summary>
        /// Both fade wait steps move to Change once the fade's EndFlg reports false. Until then
        /// they run again on each Proc.
        /// </summary>
        private void FadeInWait()
        {
            if (!this.m_fade.EndFlg())
            {
                this.m_mainFunc = new CommonFunc(this.Change);
            }
        }

        private void Updata()
        {
        }

        private void FadeOut()
        {
            this.m_fade.FadeOut(0);
            this.m_mainFunc = new CommonFunc(this.FadeOutWait);
        }

        private void FadeOutWait()
        {
            if (!this.m_fade.EndFlg())
            {
                this.m_mainFunc = new CommonFunc(this.Change);
            }
        }

        public void Change()
        {
            this.m_scene.ChangeScene(new SceneTitle(this.m_scene));
            this.m_mainFunc = null;
        }

        public override void Proc()
        {
            if (this.m_mainFunc != null)
            {
                this.m_mainFunc();
            }
        }

        /// <summary>
        /// Queues FadeOut, whose wait step then hands over to Change.
        /// </summary>
        private void OnButton(NAButton button)
        {
            this.m_mainFunc = new CommonFunc(this.FadeOut);
        }
    }
}
