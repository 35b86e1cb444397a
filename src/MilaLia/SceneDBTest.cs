/*
 * A test scene for running server database commands one at a time. The arrows pick an entry in
 * FileName. "DB Login" runs an NAHsp login and then a profile fetch, polling each step every
 * frame. "DB Load" sets the arguments for the selected command, calls DataBase.Access with the
 * selected index cast to DataBase.Type, and blocks the buttons until IsDone reports completion.
 * NAHsp.Init in Init comes before any login.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
	public class SceneDBTest : Scene
	{
		public SceneDBTest(SceneMng scene)
		{
			m_scene = scene;
		}
		NAFile		m_file = null;
		Material	m_mat;
		NAButton[]	m_button;
		
		// DB
		NATextMesh		m_text;
		/// <summary>
		/// The order of these names must match the LoadFile cases and the DataBase.Type numbering,
		/// because m_select is cast straight to that type.
		/// </summary>
		string[] FileName	= new string[]{"MasterData", "Login", "UserInfo", "SetName", "SetAddress", "StoryInfo", "StoryBuy", "StoryRead", "GachaInfo", "GachaBuy", "Reward", "Invite", "PoductID", "DL", "Complete"};
		string[] ButtonName	= new string[]{"←", "→", "DB Login", "DB Load"};
		int m_select = 0;

		public override void Init()
		{
			m_file	= new NAFile();
			m_mat	= m_file.LoadMaterial("Texture/Common/common");
			m_select = 0;

			int max = ButtonName.Length;
			// Four buttons on a two-column grid plus back, which takes VarInt 4 and sits at the
			// left screen edge.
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
				new Vector2(0, NAUtil.ScreenHeight()-66f), 
				new Rect(518, 88, 168, 66), 
				new Rect(518, 14, 168, 66), 
				null, 
				new NAButtonFunc(OnButton));
			m_button[max].PosZ(2f);
			m_button[max].SetVarInt(max);

			//テキスト
			m_text = new NATextMesh();
			m_text.ColorNo(2);
			m_text.Pos(new Vector2(0f, 0f));
			m_text.PosZ(2f);
			m_text.Draw(FileName[m_select]);

			NAHsp.Init();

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
				m_mainFunc = Login;
				break;
			case 3:
				m_mainFunc = LoadFile;
				break;
			case 4:
				m_scene.ChangeScene(new SceneSampleMng(m_scene));
				m_mainFunc = null;
				break;
			}
			m_text.Draw(FileName[m_select]);
		}

		// ログイン
		public void Login()
		{
			// The login is issued once here; LoginWait then polls for the result on each frame.
			NAHsp.Login();
			m_mainFunc = LoginWait;
		}
		public void LoginWait()
		{
			// The profile is requested only after login succeeds, so it never comes before login.
			if (NAHsp.LoginFlg())
			{
				Debug.Log("------------------------------------------");
				// Logs only whether a ticket exists, not its value.
				Debug.Log("Ticket:" + (NAHsp.GetTicket() != null ? "***" : "null"));
				Debug.Log("Member:" + NAHsp.GetMemberNo());

				NAHsp.Profile();
				m_mainFunc = ProfileWait;
			}
		}
		public void ProfileWait()
		{
			if (NAHsp.ProfileFlg())
			{
				Debug.Log("------------------------------------------");
				Debug.Log("SNO:" + NAHsp.Sno());

				m_mainFunc = Button;
			}
		}

		// DB読み込み
		private void LoadFile()
		{
			// Each case sets fixed test arguments on the chosen command object before Access sends
			// it. For example, m_select 6 sets StoryBuy with ("KH_ST01001", 1) and then calls
			// Access((DataBase.Type)6).
			switch(m_select)
			{
			case 0:
				DataBase.Inst().Master().Command(0);
				break;
			case 1:
				DataBase.Inst().Login().Command(0);
				break;
			case 2:
				DataBase.Inst().User().Command(0);
				break;
			case 3:
				DataBase.Inst().SetName().Command("","","");
				break;
			case 4:
				DataBase.Inst().SetAddress().Command("",0);
				break;
			case 5:
				DataBase.Inst().StoryInfo().Command(0);
				break;
			case 6:
				DataBase.Inst().StoryBuy().Command("KH_ST01001",1);
				break;
			case 7:
				DataBase.Inst().StoryRead().Command("KH_ST01000",1);
				break;
			case 8:
				DataBase.Inst().GachaInfo().Command(1);
				break;
			case 9:
				DataBase.Inst().GachaBuy().Command("G_001",2);
				break;
			case 10:
				DataBase.Inst().Reward().Command(0,0);
				break;
			case 11:
				DataBase.Inst().Invite().Command(1);
				break;
			case 12:
				DataBase.Inst().Product().Command(0);
				break;
			case 13:
				DataBase.Inst().GetDL().Command(0,"");
				break;
			case 14:
				DataBase.Inst().Complete().Command(0,"");
				break;
			}
			DataBase.Inst().Access((DataBase.Type)m_select);
			m_mainFunc = IsDone;
		}
		private void IsDone()
		{
			// The buttons stay inactive until the database reports that the access is done.
			if (DataBase.Inst().IsDone())
				m_mainFunc = Button;
		}
	}
}
