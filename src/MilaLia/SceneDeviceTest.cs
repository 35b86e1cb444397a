/*
 * Shows device memory and disk figures with a single back button. The three values are read once
 * in Init and drawn in units of 1048576, so they do not refresh while the scene is open. Control
 * runs through fade-in and then polling of the back button.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
	public class SceneDeviceTest : Scene
	{
		public SceneDeviceTest(SceneMng scene)
		{
			m_scene = scene;
		}
		NAFile		m_file = null;
		Material	m_mat;
		NAButton		m_button;
		NATextMesh[]	m_text = new NATextMesh[3];

		public override void Init()
		{
			m_file	= new NAFile();
			m_mat	= m_file.LoadMaterial("Texture/Common/common");

			m_button = new NAButton();
			m_button.NAButtonRepeat(
				"back",
				m_mat, 
				new Vector2(88, NAUtil.ScreenHeight()-66f), 
				new Rect(518, 88, 168, 66), 
				new Rect(518, 14, 168, 66), 
				null, 
				new NAButtonFunc(OnButton));
			m_button.PosZ(2f);
			m_button.SetVarInt(0);

			//テキスト
			for (int i = 0; i < m_text.Length; i++)
			{
				m_text[i] = new NATextMesh();
				m_text[i].ColorNo(2);
				// The three lines are drawn 30 units apart from the top.
				m_text[i].Pos(new Vector2(0f, i*30f));
				m_text[i].PosZ(2f);
			}
			// Each raw figure is divided by 1048576 (1024 x 1024); a reading of 536870912 shows as
			// 512M.
			m_text[0].Draw("free memory:" + (DeviceMemory.FreeMemory() / 1048576.0f) + "M");
			m_text[1].Draw("use memory:" + (DeviceMemory.UseMemory() / 1048576.0f) + "M");
			m_text[2].Draw("free disk:" + (float)DeviceMemory.FreeDisk() / 1048576.0f + "M");

			m_mainFunc = FadeIn;
		}
		public override void Release()
		{
			if (m_button != null)
			{
				m_button.Release();
				m_button = null;
			}
			for (int i = 0; i < m_text.Length; i++)
			{
				if (m_text[i] != null)
				{
					m_text[i].Release();
					m_text[i] = null;
				}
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
			// The null check guards against polling after Release has cleared the button.
			if (m_button != null)
				m_button.Proc();
		}
		private void OnButton(NAButton button)
		{
			switch (button.GetVarInt())
			{
			// Back is the only button, with VarInt 0, and it returns to SceneSampleMng.
			case 0:
				m_scene.ChangeScene(new SceneSampleMng(m_scene));
				m_mainFunc = null;
				return;
			}
		}
	}
}
