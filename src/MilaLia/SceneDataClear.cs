/*
 * A scene for wiping locally stored data folders. The arrows cycle through FileName, and "Data
 * Del" schedules FileDelete for the next frame. FileDelete recursively deletes the matching folder
 * under Application.persistentDataPath and then returns to button polling. Back, and any other
 * index not matched by OnButton, leaves for SceneSampleMng.
 */
using UnityEngine;
using PrileLin;
using System.IO;

namespace MilaLia
{
	public class SceneDataClear : Scene
	{
		public SceneDataClear(SceneMng scene)
		{
			m_scene = scene;
		}
		NAFile		m_file = null;
		Material	m_mat;
		NAButton[]	m_button;
		
		NATextMesh		m_text;
		NAFileMng m_fileMng = null;
		/// <summary>
		/// Labels shown to the user; their positions map in FileDelete to the folders save, script,
		/// still and cd.
		/// </summary>
		string[] FileName	= new string[]{ "Master", "Story", "Still", "CD"};
		string[] ButtonName	= new string[]{"←", "→", "Data Del"};
		int m_select = 0;

		public override void Init()
		{
			m_file	= new NAFile();
			m_mat	= m_file.LoadMaterial("Texture/Common/common");
			m_select = 0;

			int max = ButtonName.Length;
			m_button = new NAButton[max+1];
			for( int i = 0; i < max; i++ )
			{
				m_button[i] = new NAButton();
				m_button[i].NAButtonRepeat(
					ButtonName[i],
					m_mat, 
					new Vector2(88 + i % 2 * 180, 50 + (i/2) * 66), 
					new Rect(518, 88, 168, 66), 
					new Rect(518, 14, 168, 66), 
					null, 
					new NAButtonFunc(OnButton));
				m_button[i].PosZ(2f);
				m_button[i].SetVarInt(i);
			}

			m_button[max] = new NAButton();
			m_button[max].NAButtonRepeat(
				"back",
				m_mat, 
				new Vector2(88, NAUtil.ScreenHeight()-66f), 
				new Rect(518, 88, 168, 66), 
				new Rect(518, 14, 168, 66), 
				null, 
				new NAButtonFunc(OnButton));
			m_button[max].PosZ(2f);
			m_button[max].SetVarInt(max);

			//テキスト
			m_text = new NATextMesh();
			m_text.ColorNo(2);
			m_text.Pos(new Vector2(88f, 0f));
			m_text.PosZ(2f);
			m_text.Draw(FileName[m_select]);

			m_mainFunc = FadeIn;
		}
		public override void Release()
		{
			for (int i = 0; i < m_button.Length; i++)
			{
				if (m_button[i] != null)
				{
					m_button[i].Release();
					m_button[i] = null;
				}
			}
			if (m_text != null)
			{
				m_text.Release();
				m_text = null;
			}
			if (m_fileMng != null)
			{
				m_fileMng.Release();
				m_fileMng = null;
			}
			if (m_file != null)
			{
				m_file.Release();
				m_file = null;
			}
		}
		public void FadeIn()
		{
			m_fade.FadeIn(0);
			m_mainFunc = FadeInWait;
		}
		public void FadeInWait()
		{
			if (!m_fade.EndFlg())
			{
				m_mainFunc = Button;
			}
		}
		public override void Proc()
		{
			if (m_mainFunc != null)
				m_mainFunc();
		}
		private void Button()
		{
			for (int i = 0; i < m_button.Length; i++)
			{
				m_button[i].Proc();
			}
		}
		private void OnButton(NAButton button)
		{
			switch (button.GetVarInt())
			{
			case 0:
				m_select --;
				if (m_select < 0)
					m_select = FileName.Length-1;
				break;
			case 1:
				m_select ++;
				if (m_select > FileName.Length-1)
					m_select = 0;
				break;
			case 2:
				m_mainFunc = FileDelete;
				break;
			default:
				m_scene.ChangeScene(new SceneSampleMng(m_scene));
				m_mainFunc = null;
				break;
			}
			m_text.Draw(FileName[m_select]);
		}
		
		// ファイル削除
		private void FileDelete()
		{
			string Dir = string.Empty;
			// The position of the selected label picks the folder, so the displayed name and the
			// folder name differ.
			switch(m_select)
			{
			case 0:
				Dir = "save";
				break;
			case 1:
				Dir = "script";
				break;
			case 2:
				Dir = "still";
				break;
			case 3:
				Dir = "cd";
				break;
			}

			string path = string.Empty;
			path = Application.persistentDataPath + "/";
			string dir = path + Dir;
			// Directory.Delete throws when the folder is missing, so this check makes a repeated
			// delete harmless.
			if (Directory.Exists(dir))
			{
				DirectoryInfo directory = new DirectoryInfo(dir);
				// Passing true removes all contents as well; without it a folder that is not empty
				// would throw.
				directory.Delete(true);
			}

			// Deletion runs in a single frame, then control returns to button polling.
			m_mainFunc = Button;
		}
	}
}
