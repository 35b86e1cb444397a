/*
 * A purchase test scene. The arrows step through a fixed list of product IDs, and the charge
 * button starts a purchase of the selected ID through NAKPController, tagged with the member
 * number from NAHsp. Init requests validation for the whole list, and Proc redraws the
 * controller's purchase and validation states each frame while a step is running. Control moves
 * from fade-in to button polling, and back returns to SceneSampleMng.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
	public class SceneChargingTest : Scene
	{
		/// <summary>
		/// Product IDs indexed by m_select, which wraps at both ends.
		/// </summary>
		string[] productIDs	= new string[]{
			"i_10242_g_0001",
			"i_10242_g_0002",
			"i_10242_g_0003",
			"i_10242_g_0004",
			"i_10242_g_0005"
		};
		int m_select = 0;
		string[] ButtonName	= new string[]{
			"←", "→",
			"Charg"};
		NATextMesh[] m_text	= new NATextMesh[3];

		public SceneChargingTest(SceneMng scene)
		{
			m_scene = scene;
		}
		
		//ファイル1
		NAFile		m_file = null;
		Material	m_mat;
		NAButton[]	m_button;

		public override void Init()
		{
			m_file	= new NAFile();
			m_mat	= m_file.LoadMaterial("Texture/Common/common");

			int max = ButtonName.Length;
			// Button i sits at x = 88 + (i % 2) * 180 and y = 50 + (i / 2) * 66, so the charge
			// button (i = 2) lands at (88, 116); back takes VarInt 3.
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

			for (int i = 0; i < m_text.Length; i++)
			{
				m_text[i] = new NATextMesh();
				m_text[i].ColorNo(2);
				m_text[i].Pos(new Vector2(0f, 0f));
				m_text[i].PosZ(2f);
			}
			m_text[0].Draw(productIDs[0]);

			// Validation is requested once for the whole list before the first frame.
			NAKPController.RequestProductValidation(productIDs);

			m_mainFunc = FadeIn;
		}
		public override void Release()
		{
			for (int i = 0; i < m_text.Length; i++)
			{
				if (m_text[i] != null)
				{
					m_text[i].Release();
					m_text[i] = null;
				}
			}
			for (int i = 0; i < m_button.Length; i++)
			{
				if (m_button[i] != null)
				{
					m_button[i].Release();
					m_button[i] = null;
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
			// The state lines are refreshed only while m_mainFunc is set; after back clears it
			// they stop updating.
			if (m_mainFunc != null)
			{
				m_mainFunc();

				m_text[1].Pos(new Vector2(0f, 200f));
				m_text[1].Draw("Purchase" + NAKPController.GetPurchaseState().ToString());
				m_text[2].Pos(new Vector2(0f, 250f));
				m_text[2].Draw("Validation:" + NAKPController.GetValidationState().ToString());
			}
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
					m_select = productIDs.Length-1;
				break;
			case 1:
				m_select ++;
				if (m_select >= productIDs.Length)
					m_select = 0;
				break;
			case 2:
				// Buys the currently selected product, passing an empty string as the third
				// argument.
				NAKPController.ProductPurchase(productIDs[m_select], NAHsp.GetMemberNo(), ""); 
				break;
			case 3:
				m_scene.ChangeScene(new SceneSampleMng(m_scene));
				m_mainFunc = null;
				break;
			}
			m_text[0].Draw(productIDs[m_select]);
		}
	}
}
