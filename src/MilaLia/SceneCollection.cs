using UnityEngine;
using System;
using System.Collections.Generic;
using PrileLin;

namespace MilaLia
{
    /// <summary>
    /// コレクションデータのＤＬが必要なとき
    /// </summary>
    public class SceneAnimeFilmDownLoad : Scene
    {
        private enum emChangeSceneType
        {
            None = 0,
            AnimeFilm,
            Collection,
			GachaMini,
            Num,
        };

        private DownLoadDialog m_downloadDialog;            //!< ダウンロードダイアログ
        private int m_characterID;                          //!< キャラＩＤ
        private NAFileUpData m_fileDownload;
        private string m_filmID;
        private emChangeSceneType m_changeType;
        private GachaInfo m_gachaInfo;
        private int m_currentPage;

        public SceneAnimeFilmDownLoad(SceneMng scene, int characterID, string filmID, GachaInfo gachaInfo, int page)
        {
            m_scene = scene;
            m_currentPage = page;
            m_characterID = characterID;
            m_filmID = filmID;
            m_gachaInfo = gachaInfo;
        }

        public override void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    m_downloadDialog = new DownLoadDialog(DownLoadDialog.emType.Normal);
                    m_downloadDialog.Load(0);
                    break;
            }
        }

        public override bool IsDone(byte count)
        {
            if (m_downloadDialog.IsDone(0))
            {
                return true;
            }

            return false;
        }

        public override void Init()
        {
            m_fileDownload = new NAFileUpData();

            DataBase.Inst().GetDL().Command(3, m_filmID);
            DataBase.Inst().Access(DataBase.Type.GetDL, true);

            m_mainFunc = waitCommunicateGetDownLoadPath;
        }

        public override void Release()
        {
            if (m_downloadDialog != null)
            {
                m_downloadDialog.Release();
                m_downloadDialog = null;
            }

            if (m_fileDownload != null)
            {
                m_fileDownload.Release();
                m_fileDownload = null;
            }
        }

        private void FadeIn()
        {
            m_fade.FadeIn(0, true);

            m_mainFunc = FadeInWait;
        }

        private void FadeInWait()
        {
            if (m_fade.EndFlg() == false)
            {
                string url = DataBase.Inst().GetDL().Url();
                m_fileDownload.LoadZipStart(url, false);
                m_mainFunc = waitDialog;
            }
        }

        private void Updata()
        {
            if (m_downloadDialog != null)
            {
                m_downloadDialog.Proc();
            }
        }

        private void FadeOut()
        {
            m_fade.FadeOut(0);

            m_mainFunc = FadeOutWait;
        }

        private void FadeOutWait()
        {
            if (m_fade.EndFlg() == false)
            {
                m_mainFunc = change;
            }
        }

        private void change()
        {
            m_downloadDialog.Close();

            switch( m_changeType )
            {
                case emChangeSceneType.AnimeFilm:
                    m_scene.ChangeScene(new SceneAnimeFilm(m_scene, m_characterID, m_filmID, m_gachaInfo, m_currentPage));
                    break;

                case emChangeSceneType.Collection:
                    m_scene.ChangeScene(new SceneCollectionBase(m_scene, CollectionMenu.emMenuType.AnimeFilm, m_currentPage, m_characterID, true));
                    break;

				case emChangeSceneType.GachaMini:
					m_scene.ChangeScene(new SceneGachaResult(m_scene, m_gachaInfo.id, true, 2, m_gachaInfo));
					break;

                default:
                    m_scene.ChangeScene(new SceneMenuTop(m_scene));
                    break;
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

        private void waitDialog()
        {
            m_fileDownload.Proc();

            m_downloadDialog.Proc((int)m_fileDownload.Progress());

            DialogBase.emResult result = m_downloadDialog.Result;

            if (m_fileDownload.ZipFlg() == true)
            {
                m_downloadDialog.Text(1);
            }
            else if (m_fileDownload.EndFlg() == true)
            {
                m_downloadDialog.Text(2);
            }
            
            if (result != DialogBase.emResult.None)
            {
                if (result == DialogBase.emResult.Yes)
                {
                    FileData save = new FileData();
                    save.ver = DataBase.Inst().GetDL().Ver();
                    save.name = m_filmID;

					bool bWrite = true;
					for (int i = 0; i < NAFileSave.Inst().VersionList().film.Count; i++)
					{
						if( NAFileSave.Inst().VersionList().film[i].name.CompareTo(save.name) == 0 )
						{
							NAFileSave.Inst().VersionList().film[i] = save;
							bWrite = false;
						}
					}

					if (bWrite == true)
					{
                   		NAFileSave.Inst().VersionList().film.Add(save);
					}
					NAFileSave.Inst().VersionListSave();

                    DataBase.Inst().Complete().Command(3, m_filmID);
                    DataBase.Inst().Access(DataBase.Type.CompleteDL, true);
                    m_mainFunc = waitCommunicateDownLoadCompleted;
                    m_changeType = emChangeSceneType.AnimeFilm;
                }
                else if (result == DialogBase.emResult.No)
                {
                    m_mainFunc = FadeOut;
                    m_fileDownload.DLCancel();
					if(m_gachaInfo != null)
					{
						m_changeType = emChangeSceneType.GachaMini;
					}
					else
					{
						m_changeType = emChangeSceneType.Collection;
					}
                }
            }
        }

        private void waitCommunicateGetDownLoadPath()
        {
            if (DataBase.Inst().IsDone(true))
            {
                NADebug.Log("IsDone::GetDL");

                if (DataBase.Inst().ErrorCode() == 0)
                {
                    m_mainFunc = FadeIn;
                }
                else
                {
                    SetErrorType(HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.IsDone);
                }
            }
        }

        private void waitCommunicateDownLoadCompleted()
        {
            if (DataBase.Inst().IsDone(true))
            {
                NADebug.Log("IsDone::GetDL");

                if (DataBase.Inst().ErrorCode() == 0)
                {
                    m_mainFunc = FadeOut;
                }
                else
                {
                    SetErrorType(HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.IsDone);
                    m_mainFunc = waitErrorDialog;
                }
            }
        }

        private void waitErrorDialog()
        {
            CommonDialog.Inst().Proc();
            DialogBase.emResult result = CommonDialog.Inst().Result;

            if (result != DialogBase.emResult.None)
            {
                if (result == DialogBase.emResult.Yes)
                {
                }
            }
        }
    }





    /// <summary>
    /// データのＤＬが必要なとき
    /// </summary>
    public class SceneFileUpdate : Scene
    {
        private DownLoadDialog m_downloadDialog;            //!< ダウンロードダイアログ
        private HeaderLoad m_header;
        private NAFileUpData m_fileUpdate;
        private string m_listData;
        private int m_fileCnt;
        private string[] m_fileList;
        private string m_fileType;
        private string m_fileID;

        public SceneFileUpdate(SceneMng scene)
        {
            m_scene = scene;
        }

        public override void Release()
        {
            if (m_downloadDialog != null)
            {
                m_downloadDialog.Release();
                m_downloadDialog = null;
            }

            if (m_header != null)
            {
                m_header.Release();
                m_header = null;
            }

            if (m_fileUpdate != null)
            {
                m_fileUpdate.Release();
                m_fileUpdate = null;
            }
        }

        public override void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    m_downloadDialog = new DownLoadDialog(DownLoadDialog.emType.FirstTime);
                    m_downloadDialog.Load(0);
                    break;

                case 1:
                    {
                        m_header = new HeaderLoad();
                        string verPath = string.Empty;

#if UNITY_ANDROID
                        verPath += "android/";
#elif UNITY_IPHONE
                        verPath += "ios/";
#else
                        verPath += "android/";
#endif
                        verPath += "ver/ver.txt";

                        m_header.LoadFile(HeaderLoad.Type.Version, verPath, true);
                    }
                    break;
            }
        }

        public override bool IsDone(byte count)
        {
            switch (count)
            {
                case 0:
                    if (m_downloadDialog.IsDone(0))
                    {
                        m_scene.OneMoreLoad();
                        return true;
                    }

                    break;

                case 1:
                    m_header.Proc();

                    if (m_header.EndFlg() == true)
                    {
                        return true;
                    }
                    break;
            }

            return false;
        }

        public override void Init()
        {
            if (m_scene.GetLoadCount() == 1)
            {
                NAFileSave.Inst().Version().file = m_header.Version().ver;

                // マスターチェック
                int i;
                List<string> check = new List<string>();
                m_listData = string.Empty;
                for (i = 0; i < m_header.Version().master.Count; i++)
                {
                    bool flg = true;
                    string[] version = m_header.Version().master[i].Split('_');

                    if (NAFileSave.Inst().VersionList().master != null)
                    {
                        for (int j = 0; j < NAFileSave.Inst().VersionList().master.Count; j++)
                        {
                            string[] localVersion = NAFileSave.Inst().VersionList().master[j].Split('_');

                            bool flg2 = false;

                            if (version[0] == localVersion[0])
                            {
                                // 同タイプは1つだけチェックしていいので。。
                                for (int k = 0; k < check.Count; k++)
                                {
                                    if (check[k] == localVersion[0] + localVersion[1])
                                    {
                                        flg2 = true;
                                        break;
                                    }
                                }

                                if (flg2 == true)
                                {
                                    continue;
                                }
                                else
                                {
                                    // チェックされていなかったら
                                    check.Add(localVersion[0] + localVersion[1]);
                                }

                                version[1] = version[1].Replace(".zip", string.Empty);
                                localVersion[1] = localVersion[1].Replace(".zip", string.Empty);

                                if (TimerComp(localVersion[1], version[1]) == false)
                                {
                                    flg = false;
                                }
                                break;
                            }
                        }
                    }

                    if (flg == true)
                    {
                        m_listData += "master/" + m_header.Version().master[i] + "\n";
                    }
                }
                check.Clear();
                check = null;

                if (string.IsNullOrEmpty(m_listData) == false)
                {
                    m_listData = m_listData.Remove(m_listData.Length - 1, 1);
                    NADebug.Log("file:" + m_listData);
                    m_mainFunc = FadeIn;
                }
                else
                {
                    if (NACheckFile.Inst().Flg() == true)
                    {
                        m_mainFunc = FadeIn;
                    }
                    else
                    {
                        m_mainFunc = FadeOutWait;
                    }
                }
            }
        }

        private void FadeIn()
        {
            m_fade.FadeIn(0, true);

            m_mainFunc = FadeInWait;
        }

        private void FadeInWait()
        {
            if (m_fade.EndFlg() == false)
            {
                if (NACheckFile.Inst().Flg() == true)
                {
                    m_fileList = NACheckFile.Inst().FileList().Split('\n');
                    m_fileCnt = 0;
                    m_mainFunc = UpdateLoad;
                }
                else
                {
                    m_mainFunc = FileVerLoad;
                }
            }
        }

        private void Updata()
        {
            if (m_downloadDialog != null)
            {
                m_downloadDialog.Proc();
            }
        }

        private void FadeOut()
        {
            m_fade.FadeOut(0);

            m_mainFunc = FadeOutWait;
        }

        private void FadeOutWait()
        {
            if (m_fade.EndFlg() == false)
            {
                ResourceManager.setFix(COMMDefine.TEX_PATH_LIST[0] + ".png", true);
                ResourceManager.setFix(COMMDefine.TEX_PATH_LIST[0] + ".unity3d", true);
                m_scene.ChangeScene(new SceneAppInit(m_scene));
            }
        }

        public override void Proc()
        {
            if (m_mainFunc != null)
            {
                m_mainFunc();
            }
        }
        private void FileVerLoad()
        {
            //--------------------------------------------------
            string url = string.Empty;

#if UNITY_ANDROID
			url += "android/ver/";
#elif UNITY_IPHONE
			url += "ios/ver/";
#else
			url += "android/ver/";
#endif
			//--------------------------------------------------

			m_fileUpdate = new NAFileUpData();
            m_fileUpdate.LoadZipStart(m_listData, true);
            m_mainFunc = dialogWait;
        }

        private void dialogWait()
        {
            m_fileUpdate.Proc();

            m_downloadDialog.Proc((int)m_fileUpdate.Progress());

            if (m_fileUpdate.ErrorFlg() == true)
            {
                DataBase.Inst().SetErrorType(DataBase.ErrorType.None);
				CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
				CommonDialog.Inst().SetText("通信に失敗しました。", "ゲームをプレイするには、\nデータの取得が必要です。\n電波環境の良いところで、\n「OK」を押してください。");
                m_mainFunc = Error;
            }
            else if (m_fileUpdate.ZipFlg() == true)
            {
                m_downloadDialog.Text(1);
            }
            else
            {
                m_downloadDialog.Text(0);
                if (m_fileUpdate.EndFlg() == true)
                {
                    NAFileSave.Inst().VersionList().ver = m_header.Version().ver;
					string[] files = m_listData.Split('\n');
					for (int i = 0; i < files.Length; i++)
					{
						// An entry added here is "master/<type>_<ver>.zip", one read from ver.txt has no
						// folder, so the type is taken from the file name.
						string type = System.IO.Path.GetFileName(files[i]).Split('_')[0];
						NAFileSave.Inst().VersionList().master.RemoveAll(m => System.IO.Path.GetFileName(m).Split('_')[0] == type);
					}
					for (int i = 0; i < files.Length; i++)
					{
						NAFileSave.Inst().VersionList().master.Add(files[i]);
					}
                    NAFileSave.Inst().VersionListSave();
                    NAFileSave.Inst().FileSave(NAFileSave.Type.Version);
                    m_mainFunc = FadeOut;
                }
            }
        }

        private void UpdateLoad()
        {
            string[] list = m_fileList[m_fileCnt].Split('/');

            m_fileType = list[0];
            m_fileID = list[1];
            switch (m_fileType)
            {
                case "still":
                    {
                        DataBase.Inst().GetDL().Command(1, m_fileID);
                    }
                    break;

                case "animefilm":
                    {
                        DataBase.Inst().GetDL().Command(3, m_fileID);
                    }
                    break;

                case "cd":
                    {
                        string substr = m_fileID.Substring(0, 2);
                        if (substr.CompareTo("vo") == 0)
                        {
                            DataBase.Inst().GetDL().Command(4, m_fileID);
                        }
                        else
                        {
                            DataBase.Inst().GetDL().Command(5, m_fileID);
                        }
                    }
                    break;

                case "story":
                    {
                        DataBase.Inst().GetDL().Command(0, m_fileID);
                    }
                    break;
            }
            DataBase.Inst().Access(DataBase.Type.GetDL, false);

            m_mainFunc = LoadPath;
        }

        private void LoadPath()
        {
            if (DataBase.Inst().IsDone(true))
            {
                if (DataBase.Inst().ErrorCode() == 0)
                {
                    m_mainFunc = LoadData;
                }
                else
                {
                    SetErrorType(HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.IsDone);
                    m_mainFunc = UpdateError;
                }
            }
        }

        private void LoadData()
        {
            string url = string.Empty;
            url = DataBase.Inst().GetDL().Url();
            
            m_fileUpdate = new NAFileUpData();
            m_fileUpdate.LoadZipStart(url, false);
            m_mainFunc = UpdateLoadWait;
        }

        private void UpdateLoadWait()
        {
            m_fileUpdate.Proc();

            if (m_fileUpdate.ErrorFlg() == true)
            {
                SetErrorType(HKADefine.emErrorType.ProgramTop, HKADefine.emErrorProcType.Loading);
                m_mainFunc = UpdateError;
            }
            else if (m_fileUpdate.ZipFlg() == true)
            {
                m_downloadDialog.Text(1);
            }
            else
            {
                m_downloadDialog.Text(0);
                if (m_fileUpdate.EndFlg() == true)
                {
                    switch (m_fileType)
                    {
                        case "still":
                            {
                                for (int i = 0; i < NAFileSave.Inst().VersionList().still.Count; i++)
                                {
                                    if (NAFileSave.Inst().VersionList().still[i].name == m_fileID)
                                    {
                                        NAFileSave.Inst().VersionList().still[i].ver = DataBase.Inst().GetDL().Ver();
                                    }
                                }
                            }
                            break;

                        case "animefilm":
                            {
                                for (int i = 0; i < NAFileSave.Inst().VersionList().film.Count; i++)
                                {
                                    if (NAFileSave.Inst().VersionList().film[i].name == m_fileID)
                                    {
                                        NAFileSave.Inst().VersionList().film[i].ver = DataBase.Inst().GetDL().Ver();
                                    }
                                }
                            }
                            break;

                        case "cd":
                            {
                                for (int i = 0; i < NAFileSave.Inst().VersionList().cd.Count; i++)
                                {
                                    if (NAFileSave.Inst().VersionList().cd[i].name == m_fileID)
                                    {
                                        NAFileSave.Inst().VersionList().cd[i].ver = DataBase.Inst().GetDL().Ver();
                                    }
                                }
                            }
                            break;

                        case "story":
                            {
                                for (int i = 0; i < NAFileSave.Inst().VersionList().story.Count; i++)
                                {
                                    if (NAFileSave.Inst().VersionList().story[i].name == m_fileID)
                                    {
                                        NAFileSave.Inst().VersionList().story[i].ver = DataBase.Inst().GetDL().Ver();
                                    }
                                }
                            }
                            break;
                    }

                    m_fileCnt++;

                    if (m_fileCnt < m_fileList.Length)
                    {
                        m_mainFunc = UpdateLoad;
                    }
                    else
                    {
                        NAFileSave.Inst().VersionListSave();

						m_mainFunc = FadeOut;
                    }
                }
            }
            if( m_fileList.Length > 1 )
            {
                m_downloadDialog.Proc((int)( (float)m_fileCnt / (float)(m_fileList.Length-1) * 100.0f ));
            }
			else
			{
				m_downloadDialog.Proc((int)m_fileUpdate.Progress());
			}
        }

        private void Error()
        {
            CommonDialog.Inst().Proc();
            if (CommonDialog.Inst().Result != DialogBase.emResult.None)
            {
                CommonDialog.Inst().Close();
                m_fileUpdate.ErrorUnlock();
                m_mainFunc = dialogWait;
            }
        }

        private void UpdateError()
        {
        }

        private bool TimerComp(string now, string before)
        {
            //201403111500
            int year = int.Parse(now.Substring(0, 4));
            int month = int.Parse(now.Substring(4, 2));
            int day = int.Parse(now.Substring(6, 2));
            int _hour = int.Parse(now.Substring(8, 2));
      
            DateTime nowTime = new DateTime(year, month, day);
            
            year = int.Parse(before.Substring(0, 4));
            month = int.Parse(before.Substring(4, 2));
            day = int.Parse(before.Substring(6, 2));
            int _beforeHour = int.Parse(before.Substring(8, 2));

            DateTime beforeTime = new DateTime(year, month, day);

            // 値が大きいものが最新ファイル bool trueで新規ファイルとして処理したいのタイム内部の判定は逆にしている
			switch (beforeTime.CompareTo(nowTime))
            {
                case 0:
                    {
                        if (_hour < _beforeHour)
                        {
                            return true;
                        }
                    }
                    break;
                case 1:
                    return true;
                default:
                    break;
            }

            return false;
        }
    }















    /// <summary>
    /// コレクションデータのＤＬが必要なとき
    /// </summary>
    public class SceneStillDownLoad : Scene
    {
        private enum emChangeSceneType
        {
            None = 0,
            Still,
            Collection,
            Num,
        };

        private DownLoadDialog m_downloadDialog;            //!< ダウンロードダイアログ
        private int m_characterID;                  //!< キャラＩＤ
        private NAFileUpData m_fileDownload;
        private StillList m_stillList;
        private emChangeSceneType m_changeType;
        private int m_currentPage;

        public SceneStillDownLoad(SceneMng scene, StillList list, int characterID, int page)
        {
            m_scene = scene;
            m_currentPage = page;
            m_characterID = characterID;
            m_stillList = list;
        }

        public override void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    m_downloadDialog = new DownLoadDialog(DownLoadDialog.emType.Normal);
                    m_downloadDialog.Load(0);
                    break;
            }
        }

        public override bool IsDone(byte count)
        {
            if (m_downloadDialog.IsDone(0))
            {
                return true;
            }

            return false;
        }

        public override void Init()
        {
            m_fileDownload = new NAFileUpData();

            DataBase.Inst().GetDL().Command(1, m_stillList.id);
            DataBase.Inst().Access(DataBase.Type.GetDL, true);

            m_mainFunc = waitCommunicateGetDownLoadPath;
        }

        public override void Release()
        {
            if (m_downloadDialog != null)
            {
                m_downloadDialog.Release();
                m_downloadDialog = null;
            }

            if (m_fileDownload != null)
            {
                m_fileDownload.Release();
                m_fileDownload = null;
            }
        }

        private void FadeIn()
        {
            m_fade.FadeIn(0, true);

            m_mainFunc = FadeInWait;
        }

        private void FadeInWait()
        {
            if (m_fade.EndFlg() == false)
            {
                string url = DataBase.Inst().GetDL().Url();
                m_fileDownload.LoadZipStart(url, false);
                m_mainFunc = waitDialog;
            }
        }

        private void Updata()
        {
            if (m_downloadDialog != null)
            {
                m_downloadDialog.Proc();
            }
        }

        private void FadeOut()
        {
            m_fade.FadeOut(0);

            m_mainFunc = FadeOutWait;
        }

        private void FadeOutWait()
        {
            if (m_fade.EndFlg() == false)
            {
                m_mainFunc = change;
            }
        }

        private void change()
        {
            m_downloadDialog.Close();

            switch (m_changeType)
            {
                case emChangeSceneType.Still:
                    m_scene.ChangeScene(new SceneStill(m_scene, m_stillList, m_characterID, m_currentPage));
                    break;

                case emChangeSceneType.Collection:
                    m_scene.ChangeScene(new SceneCollectionBase(m_scene, CollectionMenu.emMenuType.Story, m_currentPage, m_characterID, true));
                    break;

                default:
                    m_scene.ChangeScene(new SceneMenuTop(m_scene));
                    break;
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

        private void waitDialog()
        {
            m_fileDownload.Proc();

            m_downloadDialog.Proc((int)m_fileDownload.Progress());

            DialogBase.emResult result = m_downloadDialog.Result;

            if (m_fileDownload.ZipFlg() == true)
            {
                m_downloadDialog.Text(1);
            }
            else if (m_fileDownload.EndFlg() == true)
            {
                m_downloadDialog.Text(2);
            }

            if (result != DialogBase.emResult.None)
            {
                if (result == DialogBase.emResult.Yes)
                {
                    FileData save = new FileData();
                    save.ver = DataBase.Inst().GetDL().Ver();
                    save.name = m_stillList.id;

					bool bWrite = true;
					for (int i = 0; i < NAFileSave.Inst().VersionList().still.Count; i++)
					{
						if( NAFileSave.Inst().VersionList().still[i].name.CompareTo(save.name) == 0 )
						{
							NAFileSave.Inst().VersionList().still[i] = save;
							bWrite = false;
						}
					}

					if (bWrite == true)
					{
                    	NAFileSave.Inst().VersionList().still.Add(save);
					}
					NAFileSave.Inst().VersionListSave();

                    DataBase.Inst().Complete().Command(1, m_stillList.id);
                    DataBase.Inst().Access(DataBase.Type.CompleteDL, true);
                    m_mainFunc = waitCommunicateDownLoadCompleted;
                    m_changeType = emChangeSceneType.Still;
                }
                else if (result == DialogBase.emResult.No)
                {
                    m_mainFunc = FadeOut;
                    m_fileDownload.DLCancel();
                    m_changeType = emChangeSceneType.Collection;
                }
            }
        }

        private void waitCommunicateGetDownLoadPath()
        {
            if (DataBase.Inst().IsDone(true))
            {
                NADebug.Log("IsDone::GetDL");

                if (DataBase.Inst().ErrorCode() == 0)
                {
                    m_mainFunc = FadeIn;
                }
                else
                {
                    SetErrorType(HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.IsDone);
                }
            }
        }

        private void waitCommunicateDownLoadCompleted()
        {
            if (DataBase.Inst().IsDone(true))
            {
                NADebug.Log("IsDone::GetDL");

                if (DataBase.Inst().ErrorCode() == 0)
                {
                    m_mainFunc = FadeOut;
                }
                else
                {
                    SetErrorType(HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.IsDone);
                    m_mainFunc = waitErrorDialog;
                }
            }
        }

        private void waitErrorDialog()
        {
            CommonDialog.Inst().Proc();
            DialogBase.emResult result = CommonDialog.Inst().Result;

            if (result != DialogBase.emResult.None)
            {
                if (result == DialogBase.emResult.Yes)
                {
                }
            }
        }
    }






    /// <summary>
    /// ストーリー画像データのＤＬが必要なとき
    /// </summary>
    public class SceneStoryDownLoad : Scene
    {
        private enum emChangeSceneType
        {
            None = 0,
            ExplainStory,
            Script,
            Num,
        };

        private DownLoadDialog m_downloadDialog;            //!< ダウンロードダイアログ
        private NAFileUpData m_fileDownload;
        private emChangeSceneType m_changeType;
        private COMMDefine.StoryPurchase m_Type;
        private COMMDefine.StoryType m_StoryType;
        private string m_storyID;
        private GachaInfo m_gachaInfo;
        private bool m_bFromResult;

        public SceneStoryDownLoad(SceneMng scene, COMMDefine.StoryType storyType, COMMDefine.StoryPurchase purchaseType, string storyID, GachaInfo gachaInfo, bool bFromResult)
        {
            m_scene = scene;
            m_StoryType     = storyType;
            m_Type          = purchaseType;
            m_storyID       = storyID;
            m_gachaInfo     = gachaInfo;
            m_bFromResult = bFromResult;
        }

        public override void Load(byte count)
        {
            switch (count)
            {
                case 0:
                    m_downloadDialog = new DownLoadDialog(DownLoadDialog.emType.Normal);
                    m_downloadDialog.Load(0);
                    break;
            }
        }

        public override bool IsDone(byte count)
        {
            if (m_downloadDialog.IsDone(0))
            {
                return true;
            }

            return false;
        }

        public override void Init()
        {
            m_fileDownload = new NAFileUpData();

            DataBase.Inst().GetDL().Command(0, m_storyID);
            DataBase.Inst().Access(DataBase.Type.GetDL, true);

            m_mainFunc = waitCommunicateGetDownLoadPath;
        }

        public override void Release()
        {
            if (m_downloadDialog != null)
            {
                m_downloadDialog.Release();
                m_downloadDialog = null;
            }

            if (m_fileDownload != null)
            {
                m_fileDownload.Release();
                m_fileDownload = null;
            }
        }

        private void FadeIn()
        {
            m_fade.FadeIn(0, true);

            m_mainFunc = FadeInWait;
        }

        private void FadeInWait()
        {
            if (m_fade.EndFlg() == false)
            {
                string url = DataBase.Inst().GetDL().Url();
                m_fileDownload.LoadZipStart(url, false);
                m_mainFunc = waitDialog;
            }
        }

        private void Updata()
        {
            if (m_downloadDialog != null)
            {
                m_downloadDialog.Proc();
            }
        }

        private void FadeOut()
        {
            m_fade.FadeOut(0);

            m_mainFunc = FadeOutWait;
        }

        private void FadeOutWait()
        {
            if (m_fade.EndFlg() == false)
            {
                m_mainFunc = change;
            }
        }

        private void change()
        {
            m_downloadDialog.Close();

            switch( m_changeType )
            {
                case emChangeSceneType.Script:
                    m_scene.ChangeScene(new ScriptStart(m_scene, m_gachaInfo, m_bFromResult));
                    break;

                case emChangeSceneType.ExplainStory:
                    if (m_gachaInfo != null)
                    {
                        if (m_bFromResult)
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
                        m_scene.ChangeScene(new SceneExplainStory(m_scene, m_StoryType, m_Type, m_storyID));
                    }
                    break;

                default:
                    m_scene.ChangeScene(new SceneMenuTop(m_scene));
                    break;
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

        private void waitDialog()
        {
            m_fileDownload.Proc();

            m_downloadDialog.Proc((int)m_fileDownload.Progress());

            DialogBase.emResult result = m_downloadDialog.Result;

            if (m_fileDownload.ZipFlg() == true)
            {
                m_downloadDialog.Text(1);
            }
            else if (m_fileDownload.EndFlg() == true)
            {
                m_downloadDialog.Text(2);
            }
            
            if (result != DialogBase.emResult.None)
            {
                if (result == DialogBase.emResult.Yes)
                {
                    FileData save = new FileData();
                    save.ver = DataBase.Inst().GetDL().Ver();
                    save.name = m_storyID;

                    bool bWrite = true;
                    for (int i = 0; i < NAFileSave.Inst().VersionList().story.Count; i++)
                    {
                        if (NAFileSave.Inst().VersionList().story[i].name.CompareTo(save.name) == 0)
                        {
                            if (NAFileSave.Inst().VersionList().story[i].ver.CompareTo(save.ver) != 0)
                            {
                                NAFileSave.Inst().VersionList().story[i].ver = save.ver;
                                NAFileSave.Inst().VersionListSave();
                            }
                            bWrite = false;
                        }
                    }

                    if (bWrite == true)
                    {
                        NAFileSave.Inst().VersionList().story.Add(save);
                        NAFileSave.Inst().VersionListSave();
                    }

                    DataBase.Inst().Complete().Command(0, m_storyID);
                    DataBase.Inst().Access(DataBase.Type.CompleteDL, true);
                    m_mainFunc = waitCommunicateDownLoadCompleted;
                    m_changeType = emChangeSceneType.Script;
                }
                else if (result == DialogBase.emResult.No)
                {
                    m_mainFunc = FadeOut;
                    m_fileDownload.DLCancel();
                    m_changeType = emChangeSceneType.ExplainStory;
                }
            }
        }

        private void waitCommunicateGetDownLoadPath()
        {
            if (DataBase.Inst().IsDone(true))
            {
                NADebug.Log("IsDone::GetDL");
                m_mainFunc = FadeIn;

                if (DataBase.Inst().ErrorCode() == 0)
                {
                    m_mainFunc = FadeIn;
                }
                else
                {
                    SetErrorType(HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.IsDone);
                }
            }
        }

        private void waitCommunicateDownLoadCompleted()
        {
            if (DataBase.Inst().IsDone(true))
            {
                NADebug.Log("IsDone::GetDL");

                if (DataBase.Inst().ErrorCode() == 0)
                {
                    m_mainFunc = FadeOut;
                }
                else
                {
                    SetErrorType(HKADefine.emErrorType.NetTop, HKADefine.emErrorProcType.IsDone);
                    m_mainFunc = waitErrorDialog;
                }
            }
        }

        private void waitErrorDialog()
        {
            CommonDialog.Inst().Proc();
            DialogBase.emResult result = CommonDialog.Inst().Result;

            if (result != DialogBase.emResult.None)
            {
                if (result == DialogBase.emResult.Yes)
                {
                }
            }
        }
    }
}
