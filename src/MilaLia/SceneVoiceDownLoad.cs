/*
 * Runs a scene that downloads the one voice or CD pack named by the play list entry at
 * m_startIndex. Proc calls m_mainFunc each frame, and each step swaps in the next one. Init sends
 * a GetDL request. On success the scene fades in and starts the zip download from the returned
 * URL, and waitDialog shows its progress until the user answers. Yes records the pack's version
 * and reports completion, while No cancels and releases the play data. Every path ends in change,
 * which picks the next scene from m_changeType.
 */
using PrileLin;
using System;
using System.Collections.Generic;

namespace MilaLia
{
	public class SceneVoiceDownLoad : Scene
	{
		/// <summary>
		/// Decides where change goes; None, the value Init sets, leads to the menu top, as after a
		/// failed first request.
		/// </summary>
		private enum emChangeSceneType
		{
			None,
			Voice,
			Collection,
			GachaResult,
			Num
		}

		private DownLoadDialog m_downloadDialog;

		private int m_characterID;

		private int m_startIndex;

		private Dictionary<int, string> m_voicePlayList;

		private SceneVoice.emReturnType m_type;

		private string m_gachaID;

		private NAFileMng m_fileMng;

		private SceneVoiceDownLoad.emChangeSceneType m_changeType;

		private NAFileUpData m_fileDownload;

		/// <summary>
		/// Holds 4 when the pack name contains "vo", 5 when it contains "cd", otherwise 0; change
		/// sends 4 back to the Voice collection menu and any other value to Other.
		/// </summary>
		private int m_cancel_type;

		private int m_currentPage;

		/// <summary>
		/// fileMng may be null and is only released by returnRelease; voicePlayList must hold
		/// startIndex, since Init reads that key without a check.
		/// </summary>
		public SceneVoiceDownLoad(SceneMng scene, int characterID, int startIndex, Dictionary<int, string> voicePlayList, string gachaID, SceneVoice.emReturnType type, int page, NAFileMng fileMng = null, bool isRedownload = false)
		{
			this.m_scene = scene;
			this.m_currentPage = page;
			this.m_characterID = characterID;
			this.m_voicePlayList = voicePlayList;
			this.m_startIndex = startIndex;
			this.m_type = type;
			this.m_gachaID = gachaID;
			NADebug.Log("down_m_gachaID:" + this.m_gachaID);
			this.m_fileMng = fileMng;
		}

		/// <summary>
		/// Only pass 0 creates the dialog, and IsDone reads it for every pass, so Load(0) must run
		/// before IsDone.
		/// </summary>
		public override void Load(byte count)
		{
			switch (count)
			{
			case 0:
				this.m_downloadDialog = new DownLoadDialog(DownLoadDialog.emType.Normal);
				this.m_downloadDialog.Load(0);
				break;
			}
		}

		public override bool IsDone(byte count)
		{
			return this.m_downloadDialog.IsDone(0);
		}

		public override void Init()
		{
			this.m_fileDownload = new NAFileUpData();
			this.m_changeType = SceneVoiceDownLoad.emChangeSceneType.None;
			int num = 0;
			string text = this.m_voicePlayList[this.m_startIndex];
			// The "vo" test comes first, so a name holding both "vo" and "cd" gets 4; the same
			// number goes to the GetDL command and to m_cancel_type.
			if (text.Contains("vo"))
			{
				num = 4;
			}
			else if (text.Contains("cd"))
			{
				num = 5;
			}
			this.m_cancel_type = num;
			DataBase.Inst().GetDL().Command(num, text);
			DataBase.Inst().Access(DataBase.Type.GetDL, true);
			// A character ID of -1 is filled from the first tag found in the pack name, tested in
			// this order, and a name with none of them gets 0; a name holding both "KNG" and "ZAO"
			// gets 3.
			if (this.m_characterID == -1)
			{
				string text2 = this.m_voicePlayList[this.m_startIndex];
				if (text2.IndexOf("YMT") >= 0)
				{
					this.m_characterID = 1;
				}
				else if (text2.IndexOf("YUF") >= 0)
				{
					this.m_characterID = 2;
				}
				else if (text2.IndexOf("KNG") >= 0)
				{
					this.m_characterID = 3;
				}
				else if (text2.IndexOf("NRK") >= 0)
				{
					this.m_characterID = 4;
				}
				else if (text2.IndexOf("ZAO") >= 0)
				{
					this.m_characterID = 5;
				}
				else if (text2.IndexOf("KST") >= 0)
				{
					this.m_characterID = 6;
				}
				else if (text2.IndexOf("ARM") >= 0)
				{
					this.m_characterID = 7;
				}
				else if (text2.IndexOf("GRO") >= 0)
				{
					this.m_characterID = 8;
				}
				else if (text2.IndexOf("HAR") >= 0)
				{
					this.m_characterID = 9;
				}
				else if (text2.IndexOf("SKG") >= 0)
				{
					this.m_characterID = 10;
				}
				else
				{
					this.m_characterID = 0;
				}
			}
			// From here Proc polls the GetDL request every frame.
			this.m_mainFunc = new CommonFunc(this.waitCommunicateGetDownLoadPath);
		}

		/// <summary>
		/// Each field is nulled after release so a second call skips it; m_fileMng is not released
		/// here.
		/// </summary>
		public override void Release()
		{
			if (this.m_downloadDialog != null)
			{
				this.m_downloadDialog.Release();
				this.m_downloadDialog = null;
			}
			if (this.m_fileDownload != null)
			{
				this.m_fileDownload.Release();
				this.m_fileDownload = null;
			}
		}

		private void FadeIn()
		{
			this.m_fade.FadeIn(0, true);
			this.m_mainFunc = new CommonFunc(this.FadeInWait);
		}

		/// <summary>
		/// The download starts only once EndFlg returns false, using the URL stored by the GetDL
		/// reply, and the step then moves to waitDialog.
		/// </summary>
		private void FadeInWait()
		{
			if (!this.m_fade.EndFlg())
			{
				string url = DataBase.Inst().GetDL().Url();
				this.m_fileDownload.LoadZipStart(url, false);
				this.m_mainFunc = new CommonFunc(this.waitDialog);
			}
		}

		private void Updata()
		{
			if (this.m_downloadDialog != null)
			{
				this.m_downloadDialog.Proc();
			}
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
				this.m_mainFunc = new CommonFunc(this.change);
			}
		}

		private void change()
		{
			this.m_downloadDialog.Close();
			SceneVoiceDownLoad.emChangeSceneType changeType = this.m_changeType;
			// Voice reopens SceneVoice with the same list, index, return type and page; Collection
			// goes to the collection menu, GachaResult to the gacha result, and None to the menu
			// top.
			if (changeType != SceneVoiceDownLoad.emChangeSceneType.Voice)
			{
				if (changeType != SceneVoiceDownLoad.emChangeSceneType.Collection)
				{
					if (changeType != SceneVoiceDownLoad.emChangeSceneType.GachaResult)
					{
						this.m_scene.ChangeScene(new SceneMenuTop(this.m_scene));
					}
					else
					{
						this.m_scene.ChangeScene(new SceneGachaResult(this.m_scene, this.m_gachaID, true, 1, null));
					}
				}
				else if (this.m_cancel_type == 4)
				{
					this.m_scene.ChangeScene(new SceneCollectionBase(this.m_scene, CollectionMenu.emMenuType.Voice, this.m_currentPage, this.m_characterID, true));
				}
				else
				{
					this.m_scene.ChangeScene(new SceneCollectionBase(this.m_scene, CollectionMenu.emMenuType.Other, this.m_currentPage, this.m_characterID, true));
				}
			}
			else
			{
				this.m_scene.ChangeScene(new SceneVoice(this.m_scene, this.m_characterID, this.m_startIndex, this.m_voicePlayList, this.m_gachaID, this.m_type, this.m_fileMng, this.m_currentPage));
			}
			// With m_mainFunc null, Proc does nothing from here on.
			this.m_mainFunc = null;
		}

		public override void Proc()
		{
			if (this.m_mainFunc != null)
			{
				this.m_mainFunc();
			}
		}

		private void waitDialog()
		{
			// The download is advanced before its progress is read, so the dialog shows this
			// frame's value; the zip stage sets text 1 and a finished download text 2.
			this.m_fileDownload.Proc();
			this.m_downloadDialog.Proc((int)this.m_fileDownload.Progress());
			DialogBase.emResult result = this.m_downloadDialog.Result;
			if (this.m_fileDownload.ZipFlg())
			{
				this.m_downloadDialog.Text(1);
			}
			else if (this.m_fileDownload.EndFlg())
			{
				this.m_downloadDialog.Text(2);
			}
			if (result != DialogBase.emResult.None)
			{
				if (result != DialogBase.emResult.Yes)
				{
					if (result == DialogBase.emResult.No)
					{
						// No cancels the download and clears the play list; any return type other
						// than Collection leads to the gacha result.
						this.m_mainFunc = new CommonFunc(this.FadeOut);
						this.m_fileDownload.DLCancel();
						this.returnRelease();
						if (this.m_type == SceneVoice.emReturnType.Collection)
						{
							this.m_changeType = SceneVoiceDownLoad.emChangeSceneType.Collection;
						}
						else
						{
							this.m_changeType = SceneVoiceDownLoad.emChangeSceneType.GachaResult;
						}
					}
				}
				else
				{
					// Yes records the pack name with the version from the GetDL reply.
					FileData fileData = new FileData();
					fileData.ver = DataBase.Inst().GetDL().Ver();
					fileData.name = this.m_voicePlayList[this.m_startIndex];
					bool flag = true;
					int i = 0;
					// The loop keeps scanning after a match. A pack already in the list is not
					// added again; its entry takes the new version.
					while (i < NAFileSave.Inst().VersionList().cd.Count)
					{
						if (NAFileSave.Inst().VersionList().cd[i].name.CompareTo(fileData.name) == 0)
						{
							NAFileSave.Inst().VersionList().cd[i] = fileData;
							flag = false;
						}
						i++;
					}
					if (flag)
					{
						NAFileSave.Inst().VersionList().cd.Add(fileData);
					}
					// The list is saved before completion is reported, so a failed report still
					// leaves the version recorded.
					NAFileSave.Inst().VersionListSave();
					DataBase.Inst().Complete().Command(4, this.m_voicePlayList[this.m_startIndex]);
					DataBase.Inst().Access(DataBase.Type.CompleteDL, true);
					this.m_mainFunc = new CommonFunc(this.waitCommunicateDownLoadCompleted);
					// Setting Voice here means change reopens SceneVoice whether the completion
					// report succeeds or fails.
					this.m_changeType = SceneVoiceDownLoad.emChangeSceneType.Voice;
				}
			}
		}

		private void returnRelease()
		{
			if (this.m_fileMng != null)
			{
				this.m_fileMng.Release();
				this.m_fileMng = null;
			}
			// The play list object passed to the constructor is emptied, so the caller's
			// dictionary loses its entries too.
			this.m_voicePlayList.Clear();
		}

		private void waitCommunicateGetDownLoadPath()
		{
			if (DataBase.Inst().IsDone(true))
			{
				NADebug.Log("IsDone::GetDL");
				if (DataBase.Inst().ErrorCode() == 0)
				{
					this.m_mainFunc = new CommonFunc(this.FadeIn);
				}
				else
				{
					// On a failed request the error dialog is shown; once answered, the scene
					// changes by m_changeType.
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
					this.m_mainFunc = new CommonFunc(this.ErrorDialogProc);
				}
			}
		}

		private void ErrorDialogProc()
		{
			CommonDialog.Inst().Proc();
			// Any answer closes the dialog and goes straight to change, with no fade.
			if (CommonDialog.Inst().Result != DialogBase.emResult.None)
			{
				CommonDialog.Inst().Close();
				this.m_mainFunc = new CommonFunc(this.change);
			}
		}

		private void waitCommunicateDownLoadCompleted()
		{
			if (DataBase.Inst().IsDone(true))
			{
				NADebug.Log("IsDone::GetDL");
				if (DataBase.Inst().ErrorCode() == 0)
				{
					// Success fades out first; FadeOutWait then hands over to change.
					this.m_mainFunc = new CommonFunc(this.FadeOut);
				}
				else
				{
					CommonDialog.Inst().Open(CommonDialog.emType.OK, CommonDialog.emSize.Large);
					CommonDialog.Inst().SetText("エラー", "通信に失敗しました。");
					this.m_mainFunc = new CommonFunc(this.ErrorDialogProc);
				}
			}
		}
	}
}
