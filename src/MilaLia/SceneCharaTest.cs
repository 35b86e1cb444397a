/*
 * A test scene for building a character from chosen texture parts and playing its emotion overlay.
 * Init builds a grid of arrow buttons plus load, emotion and back buttons, and every button routes
 * to OnButton with its array index stored via SetVarInt. OnButton steps the selection counters and
 * redraws the part names. Proc runs whichever step m_mainFunc holds: fade-in, then Button polling,
 * then LoadFile and IsDone for an asynchronous load through m_fileMng[0], then back to Button.
 * Once m_cahra exists it is advanced every frame.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
	public class SceneCharaTest : Scene
	{
		public SceneCharaTest(SceneMng scene)
		{
			m_scene = scene;
		}
		//ファイル1
		private NAFile		m_file = null;
		/// <summary>
		/// Shared UI material that every button draws from; it is loaded through m_file in Init.
		/// </summary>
		private Material	m_mat;
		private NAButton[]	m_button;
		private NATextMesh[] m_text;
		// キャラクター
		private CyneVia.ScriptCharaObj		m_cahra;
		/// <summary>
		/// Character codes indexed by m_chara; each code goes into both the displayed part names
		/// and the load folder "chara/&lt;code&gt;/".
		/// </summary>
		private string[] MainName			= new string[]{ "TME", "MZK", "KRM" };
		/// <summary>
		/// The first 28 entries are decrement/increment pairs laid out four per row, followed by
		/// the load and emotion labels; a button's index here is the key OnButton switches on.
		/// </summary>
		private string[] ButtonName			= new string[]{
			"←", "→", "←", "→",
			"←", "→", "←", "→",
			"←", "→", "←", "→",
			"←", "→", "←", "→",
			"←", "→", "←", "→",
			"←", "→", "←", "→",
			"←", "→", "←", "→",
			"Chara Load",
			"Emo Play"};
		private int m_chara					= 0;
		/// <summary>
		/// For each part, the field ending in 0 picks the variant and the one ending in 1 picks the
		/// sub number. A variant of -1 means the part is left out of both the labels and the load.
		/// The two values are formatted as three and two digits.
		/// </summary>
		private int m_cosBack0				= -1;
		private int m_cosBack1				= 0;
		private int m_cosFront0				= -1;
		private int m_cosFront1				= 0;
		private int m_face0					= -1;
		private int m_face1					= 0;
		private int m_hairFront0			= -1;
		private int m_hairFront1			= 0;
		/// <summary>
		/// -1 hides the emotion overlay; 0 to 7 select an emotion channel.
		/// </summary>
		private int m_emo					= -1;
		private byte[] EmoID				= new byte[]{ 0, 1, 0};
		// マテリアル
		private Material[]	m_charaMat			= new Material[7];
		/// <summary>
		/// Upper bounds at which the variant counters wrap back round.
		/// </summary>
		private int COS_MAX					= 4;
		private int FACE_MAX				= 4;
		private int HAIR_FRONT_MAX			= 1;
		// ファイルマン
		private NAFileMng[] m_fileMng		= new NAFileMng[2];

		public override void Init()
		{
			m_file	= new NAFile();
			m_mat	= m_file.LoadMaterial("Texture/Common/common");
			m_chara = 0;

			//キャラテクスチャ
			m_cosBack0	 = -1;
			m_cosBack1	 = 0;
			m_cosFront0	 = -1;
			m_cosFront1	 = 0;
			m_face0		 = -1;
			m_face1		 = 0;
			m_hairFront0 = -1;
			m_hairFront1 = 0;
			m_emo		 = -1;

			// ButtonName has 30 entries, so the array has room for 31 buttons and the back button
			// takes the last slot with VarInt 30.
			int max = ButtonName.Length;
			m_button = new NAButton[max+1];
			// Arrow button i sits at x = 88 + (i % 4) * 90 and y = (i / 4) * 80. For example, i =
			// 5 is column 1, row 1, at (178, 80).
			for( int i = 0; i < max-2; i++ )
			{
				m_button[i] = new NAButton();
				m_button[i].NAButtonRepeat(
					ButtonName[i],
					m_mat, 
					new Vector2(88 + i % 4 * 90, (i/4) * 80), 
					new Rect(359, 76, 143, 46), 
					new Rect(359, 17, 143, 46), 
					null, 
					new NAButtonFunc(OnButton));
				m_button[i].Scale(new Vector2(0.5f, 1f));
				m_button[i].PosZ(2f);
				m_button[i].SetVarInt(i);
			}

			// The load button gets VarInt 28 and the emotion button gets 29, matching the OnButton
			// cases.
			m_button[max-2] = new NAButton();
			m_button[max-2].NAButtonRepeat(
				ButtonName[max-2],
				m_mat, 
				new Vector2(270f, 555f+30f), 
				new Rect(359, 76, 143, 46), 
				new Rect(359, 17, 143, 46), 
				null, 
				new NAButtonFunc(OnButton));
			m_button[max-2].Scale(new Vector2(0.5f, 1f));
			m_button[max-2].PosZ(2f);
			m_button[max-2].SetVarInt(max-2);

			m_button[max-1] = new NAButton();
			m_button[max-1].NAButtonRepeat(
				ButtonName[max-1],
				m_mat, 
				new Vector2(360, 555+30), 
				new Rect(359, 76, 143, 46), 
				new Rect(359, 17, 143, 46), 
				null, 
				new NAButtonFunc(OnButton));
			m_button[max-1].Scale(new Vector2(0.5f, 1f));
			m_button[max-1].PosZ(2f);
			m_button[max-1].SetVarInt(max-1);

			// VarInt 30 matches no explicit case, so OnButton's default branch leaves the scene.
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

			// テキスト
			m_text = new NATextMesh[8];
			for (int i = 0; i < m_text.Length; i++)
			{
				m_text[i] = new NATextMesh();
				m_text[i].ColorNo(2);
				m_text[i].Pos(new Vector2(100f, 50 + 80*i));
				m_text[i].FontSize(10f);
				m_text[i].PosZ(2f);
			}
			m_text[0].Draw(MainName[m_chara]);
			m_text[7].Pos(new Vector2(270f, 50f));
			m_text[7].Draw("エモ:" + m_emo);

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
			if (m_cahra != null)
			{
				m_cahra.Release();
				m_cahra = null;
			}
			for (int i = 0; i < m_text.Length; i++)
			{
				if (m_text[i] != null)
				{
					m_text[i].Release();
					m_text[i] = null;
				}
			}
			for (int i = 0; i < m_fileMng.Length; i++)
			{
				if (m_fileMng[i] != null)
				{
					m_fileMng[i].Release();
					m_fileMng[i] = null;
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

			// The character is updated every frame whatever step runs, so it keeps animating while
			// buttons are polled or a new load is pending.
			if (m_cahra != null)
			{
				m_cahra.Proc();
			}
		}
		/// <summary>
		/// Button presses call OnButton from inside this loop, so a press takes effect within the
		/// same Proc.
		/// </summary>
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
			// Each case steps one counter and wraps it round. For example, m_chara at 0 pressed
			// left becomes MainName.Length - 1 = 2.
			case 0:
				m_chara --;
				if (m_chara < 0)
					m_chara = MainName.Length-1;
				break;
			case 1:
				m_chara ++;
				if (m_chara > MainName.Length-1)
					m_chara = 0;
				break;
			// The emotion counter cycles through -1 to 7, so pressing left from -1 jumps to 7.
			case 2:
				m_emo --;
				if (m_emo < -1)
					m_emo = 7;
				break;
			case 3:
				m_emo ++;
				if (m_emo > 7)
					m_emo = -1;
				break;
			// The back costume variant cycles from -1 to COS_MAX, which is six values with COS_MAX
			// = 4.
			case 4:
				m_cosBack0 --;
				if (m_cosBack0 < -1)
					m_cosBack0 = COS_MAX;
				break;
			case 5:
				m_cosBack0 ++;
				if (m_cosBack0 > COS_MAX)
					m_cosBack0 = -1;
				break;
			// The back costume sub number cycles from 0 to 11.
			case 6:
				m_cosBack1 --;
				if (m_cosBack1 < 0)
					m_cosBack1 = 11;
				break;
			case 7:
				m_cosBack1 ++;
				if (m_cosBack1 > 11)
					m_cosBack1 = 0;
				break;
			case 8:
				m_cosFront0 --;
				if (m_cosFront0 < -1)
					m_cosFront0 = COS_MAX;
				break;
			case 9:
				m_cosFront0 ++;
				if (m_cosFront0 > COS_MAX)
					m_cosFront0 = -1;
				break;
			case 10:
				m_cosFront1 --;
				if (m_cosFront1 < 0)
					m_cosFront1 = 0;
				break;
			case 11:
				m_cosFront1 ++;
				if (m_cosFront1 > 0)
					m_cosFront1 = 0;
				break;
			case 12:
				m_face0 --;
				if (m_face0 < 0)
					m_face0 = FACE_MAX;
				break;
			case 13:
				m_face0 ++;
				if (m_face0 > FACE_MAX)
					m_face0 = 0;
				break;
			case 14:
				m_face1 --;
				if (m_face1 < 0)
					m_face1 = 4;
				break;
			case 15:
				m_face1 ++;
				if (m_face1 > 4)
					m_face1 = 0;
				break;
			case 20:
				m_hairFront0 --;
				if (m_hairFront0 < -1)
					m_hairFront0 = HAIR_FRONT_MAX;
				break;
			case 21:
				m_hairFront0 ++;
				if (m_hairFront0 > HAIR_FRONT_MAX)
					m_hairFront0 = -1;
				break;
			case 22:
				m_hairFront1 --;
				if (m_hairFront1 < 0)
					m_hairFront1 = 4;
				break;
			case 23:
				m_hairFront1 ++;
				if (m_hairFront1 > 4)
					m_hairFront1 = 0;
				break;
			// This only schedules the load; LoadFile runs on the next Proc.
			case 28:
				m_mainFunc = LoadFile;
				break;
			// This has no effect until a character has been loaded.
			case 29:
				if (m_cahra != null)
				{
					if (m_emo != -1)
					{
						m_cahra.EmoChannel((byte)m_emo);
						m_cahra.EmoPlay();
						m_cahra.EmoVisible(true);
					}
					else
					{
						m_cahra.EmoVisible(false);
					}
				}
				break;
			default:
				m_scene.ChangeScene(new SceneSampleMng(m_scene));
				m_mainFunc = null;
				break;
			}
			m_text[0].Draw(MainName[m_chara]);

			if (m_cosBack0 == -1)
				m_text[1].Draw("");
			else
				m_text[1].Draw("m_" + MainName[m_chara] + "_BK_" + m_cosBack0.ToString("000") + "_" + m_cosBack1.ToString("00"));

			if (m_cosFront0 == -1)
				m_text[2].Draw("");
			else
				m_text[2].Draw("m_" + MainName[m_chara] + "_CS_" + m_cosFront0.ToString("000") + "_" + m_cosFront1.ToString("00"));

			if (m_face0 == -1)
				m_text[3].Draw("");
			else
				m_text[3].Draw("m_" + MainName[m_chara] + "_FC_" + m_face0.ToString("000") + "_" + m_face1.ToString("00"));
			
			if (m_hairFront0 == -1)
				m_text[5].Draw("");
			else
				m_text[5].Draw("m_" + MainName[m_chara] + "_HF_" + m_hairFront0.ToString("000") + "_" + m_hairFront1.ToString("00"));
			
			m_text[7].Draw("エモ:" + m_emo);
		}

		private void LoadFile()
		{
			// Any earlier manager is released first, so only one load is in flight.
			if (m_fileMng[0] != null)
			{
				m_fileMng[0].Release();
				m_fileMng[0] = null;
			}
			string name = "chara/" + MainName[m_chara] + "/";
			// SetSelect before each Add ties the file to the slot that IsDone reads back with the
			// same index.
			string[] fileName = new string[7];
			m_fileMng[0] = new NAFileMng();
			if (m_cosBack0 != -1)
			{
				fileName[0] = name + "m_" + MainName[m_chara] + "_BK_" + m_cosBack0.ToString("000") + "_" + m_cosBack1.ToString("00");
				m_fileMng[0].SetSelect(0);
				m_fileMng[0].Add(fileName[0]);
			}
			if (m_cosFront0 != -1)
			{
				fileName[1] = name + "m_" + MainName[m_chara] + "_CS_" + m_cosFront0.ToString("000") + "_" + m_cosFront1.ToString("00");
				m_fileMng[0].SetSelect(1);
				m_fileMng[0].Add(fileName[1]);
			}
			if (m_face0 != -1)
			{
				fileName[2] = name + "m_" + MainName[m_chara] + "_FC_" + m_face0.ToString("000") + "_" + m_face1.ToString("00");
				m_fileMng[0].SetSelect(2);
				m_fileMng[0].Add(fileName[2]);
			}
			if (m_hairFront0 != -1)
			{
				fileName[4] = name + "m_" + MainName[m_chara] + "_HF_" + m_hairFront0.ToString("000") + "_" + m_hairFront1.ToString("00");
				m_fileMng[0].SetSelect(4);
				m_fileMng[0].Add(fileName[4]);
			}
			// The emotion file is always added, so a load never has an empty list even when every
			// part is -1.
			fileName[6] = "chara/emotion00";
			m_fileMng[0].SetSelect(6);
			m_fileMng[0].Add(fileName[6]);
			// The selection is reset to slot 0 before the load starts.
			m_fileMng[0].SetSelect(0);
			m_fileMng[0].LoadStart();
			m_mainFunc = IsDone;
		}
		/// <summary>
		/// Polled every frame until the manager reports it has finished.
		/// </summary>
		private void IsDone()
		{
			m_fileMng[0].Proc();
			if (m_fileMng[0].EndFlg())
			{
				if (!m_fileMng[0].ErrorFlg())
				{
					// The old character and every material slot are destroyed before the new
					// character is built.
					if (m_cahra != null)
					{
						for (int i = 0; i < m_charaMat.Length; i++)
						{
							Object.Destroy(m_charaMat[i]);
							m_charaMat[i] = null;
						}
						m_cahra.Release();
						m_cahra = null;
					}

					m_fileMng[0].SetSelect(0);
					m_cahra = new CyneVia.ScriptCharaObj();
					// The cast to sbyte is exact because m_chara stays between 0 and 2.
					m_cahra.CharaID((sbyte)m_chara);
					if (m_cosBack0 != -1)
					{
						m_fileMng[0].SetSelect(0);
						m_charaMat[0] = m_fileMng[0].GetMaterial();
					}
					if (m_cosFront0 != -1)
					{
						m_fileMng[0].SetSelect(1);
						m_charaMat[1] = m_fileMng[0].GetMaterial();
					}
					if (m_charaMat[0] != null)
					{
						// The costume is built from the back material in slot 0.
						m_cahra.CosLoad(m_charaMat[0]);
					}
					if (m_face0 != -1)
					{
						m_fileMng[0].SetSelect(2);
						m_charaMat[2] = m_fileMng[0].GetMaterial();
						m_cahra.FaceLoad(m_charaMat[2]);
					}
					if (m_hairFront0 != -1)
					{
						m_fileMng[0].SetSelect(4);
						m_charaMat[4] = m_fileMng[0].GetMaterial();
					}
					if (m_charaMat[3] != null)
					{
						m_cahra.CheekLoad(m_charaMat[3]);
					}
					m_fileMng[0].SetSelect(6);
					m_charaMat[6] = m_fileMng[0].GetMaterial();
					m_cahra.EmoLoad(m_charaMat[6]);

					// Fixed screen position for the loaded character, with the same depth as the
					// UI.
					Vector3 pos = Vector3.zero;
					pos.x = 800f;
					pos.y = 640f;
					pos.z = 2f;
					m_cahra.Pos(pos);
				}
				else
				{
					// On error the previous character is kept, and control still returns to the
					// buttons.
					Debug.Log("error");
				}

				m_mainFunc = Button;
			}
		}
 	}
}
