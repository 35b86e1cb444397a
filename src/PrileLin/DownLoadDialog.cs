/*
 * Shows a download progress dialog with a title, an "n / 100" counter, a gauge scaled to the
 * percentage and a rotating tip. Load(0) starts the layout file, and IsDone pumps it and runs Init
 * once it has loaded. After that the caller passes the percentage each frame through Proc(int).
 * Reaching 100 moves the state to Complete and relabels the button, so OnButton reports No during
 * the download and Yes afterwards. The device is kept awake from construction until the OK press
 * in the Complete state restores the system setting.
 */
using System.Collections.Generic;
using UnityEngine;

namespace PrileLin
{
	public class DownLoadDialog : DialogBase
	{
		/// <summary>
		/// 状態.
		/// </summary>
		public enum emState
		{
			Update = 0,
			Complete,			

			Num,
		}

		/// <summary>
		/// 起動状態.
		/// </summary>
		public enum emType
		{
			FirstTime = 0,		// 初回起動
			Normal,				// 通常起動

			Num,
		}
		
		private NAButton m_okButton = null;				// OKボタン

		//ボックス
		private NAMesh m_textBox = null;				// テキストボックス
        //タイトル
		private NAMesh m_textBoxTitle = null;			
		private NAMesh m_textBoxPercent = null;			//パーセント
		
		private NAMesh m_gauge = null;					// ダウンロードゲージ
		
		
		
		private NATextMesh m_text = null;				// 説明文
		private NATextMesh m_textTitle = null;			// タイトル
		private NATextMesh m_textPercent = null;		// パーセント
		
		
		/// <summary>
		/// The previous and current values let updateGauge skip redrawing when the percentage
		/// passed in has not changed since the last frame.
		/// </summary>
		private int m_beforePercent = 0;				// １つ前のパーセンテージ
		private int m_currentPercent = 0;				// 現在のパーセンテージ

		private float m_gaugeWidth = 0f;

		private const int TIPS_COUNT = 13;
		private emType m_type = emType.Normal;			// 起動状態

		/// <summary>
		/// Seconds since the current tip appeared. m_tipsIndex keeps the last shown index so
		/// setTips never shows the same tip twice in a row.
		/// </summary>
		private float m_tipsCount = 0f;
		private int m_tipsIndex = -1;
		
		private emState m_state = emState.Update;
		
		public DownLoadDialog(emType type)
		{
			m_id = -1;
			m_type = type;
			m_tipsIndex = -1;
			// Sleep stays disabled for the whole download; only OnButton in the Complete state
			// sets it back to the system setting.
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}

		public override void Load(byte count)
		{
			switch (count)
			{
				// 0
				case 0:
					m_layout = new NALayOut();
					m_layout.FileLoad("ui/download/download", OnButton, true);
					break;
			}
		}

		public override bool IsDone(byte count)
		{
			m_layout.Proc();

			if (m_layout.FileWait())
			{
				// Init runs on the frame the layout finishes loading, so every mesh and button
				// lookup in Init needs the layout to be ready.
				Init();
				return true;
			}

			return false;
		}

		public override void Init()
		{
			base.Init();
			
			m_okButton = m_layout.GetButton(3);
			m_okButton.TextDraw("キャンセル");

			if (m_type == emType.FirstTime)
			{
				// 初回起動ならキャンセルボタンを非表示
				m_okButton.Visible(false);
			}
			
			m_textBox = m_layout.GetMesh(4);
			m_textBoxTitle = m_layout.GetMesh(1);
			m_textBoxPercent = m_layout.GetMesh(2);
			m_gauge = m_layout.GetMesh(6);

			// The full UV width is stored before the gauge is shrunk, because updateGauge scales
			// this stored width rather than the current one.
			m_gaugeWidth = m_gauge.UV().width;

			m_textTitle = new NATextMesh();
			m_textTitle.SetPositionToNAMesh(m_textBoxTitle, NATextMesh.AnchorType.CENTER_MID, true);
			m_textTitle.Draw("ダウンロード中");

			m_currentPercent = 0;
			m_beforePercent = m_currentPercent;
			m_textPercent = new NATextMesh();
			m_textPercent.SetPositionToNAMesh(m_textBoxPercent, NATextMesh.AnchorType.CENTER_MID, true);
			m_textPercent.Draw(m_currentPercent.ToString()+" / 100");
			m_text = new NATextMesh();
			m_text.SetPositionToNAMesh(m_textBox, NATextMesh.AnchorType.CENTER_MID, true);
			setTips();
			
			Rect gaugeUV = m_gauge.UV();
			// Only the drawn size collapses to width zero; the UV rectangle keeps its full width
			// until the first updateGauge call.
			gaugeUV.Set(gaugeUV.xMin, gaugeUV.yMin, 0f, gaugeUV.height);
			m_gauge.Size (gaugeUV);

			m_tipsCount = 0f;
			
			m_state = emState.Update;

		}

		public override void Release()
		{
			ResourceManager.setFix(COMMDefine.TEX_PATH_LIST[0] + ".png", true);
			ResourceManager.setFix(COMMDefine.TEX_PATH_LIST[0] + ".unity3d", true);
			
			base.Release();


			
			if (m_text != null)
			{
				m_text.Release();
				m_text = null;
			}
			if (m_textTitle != null)
			{
				m_textTitle.Release();
				m_textTitle = null;
			}
			if (m_textPercent != null)
			{
				m_textPercent.Release();
				m_textPercent = null;
			}
		}

		/// <summary>
		/// Call once per frame with the current percentage. Values are used only in the Update
		/// state, so input after Complete is ignored.
		/// </summary>
		public void Proc(int percent)
		{
			base.Proc();

			if (m_layout != null)
			{
				m_layout.Proc();
			}

			switch (m_state)
			{
				case emState.Update:
				{
					update(percent);
				}
				break;
			}
		}

		protected override void OnButton(NAButton button)
		{
			base.OnButton(button);

			// m_id is taken from the button's int value before the state decides between No (still
			// downloading) and Yes (finished).
			m_id = button.GetVarInt();

			switch (m_state)
			{
				case emState.Update:
				{
					//DL+解凍処理をキャンセルするので、ゲームを終了させる
					m_result = emResult.No;

					// SE 次へをした
					PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE003);
				}
				break;

				case emState.Complete:
				{
					m_result = emResult.Yes;					
					// SE タイトル画面へ進行
					PrileLin.CommonSE.Inst().Play(PrileLin.CommonSE.SE_TYPE.SE008);	

					//強制スリープ解除
					Screen.sleepTimeout = SleepTimeout.SystemSetting;
				}
				break;
			}
		}

		public override void Close()
		{
			base.Close();
		}

		public override void Open()
		{
			base.Open();
		}
		
		/// <summary>
		/// ウィンドウのタイトル、ボタン用のテキストを変更.
		/// </summary>
		/// <param name="type">0:ダウンロード中,1:解凍中,2:完了.</param>
		public void
		Text(byte type)
		{
			// Type 1 re-enables the cancel button and type 2 disables it; any value other than 0,
			// 1 or 2 changes nothing.
			switch (type)
			{
				case 0:
					m_textTitle.Draw("ダウンロード中");
					break;

				case 1:
					m_textTitle.Draw("解凍中");
					m_okButton.SetValid(true);	// キャンセルを有効に戻す。
					m_okButton.ButtonType(2);
					break;

				case 2:
					m_textTitle.Draw("完了");
					
					m_okButton.SetValid(false); // キャンセルを無効に
					m_okButton.ButtonType(0);
					break;
			}
		}

		/// <summary>
		/// Tipsを設定します
		/// </summary>
		private void setTips()
		{
			List<TipsMst>	tips = DataBase.Inst().Master().Tips();
			int index = 0;
			
			do
			{
				// Draws again until the index differs from the previous tip; on the first call
				// m_tipsIndex is -1, so any index is accepted.
				index = NAUtil.GetRandamInt(0, tips.Count);
			}while(m_tipsIndex == index);

			m_tipsIndex = index;
			
			m_text.Draw(tips[index].caption);
		}
		
		/// <summary>
		/// ダウンロードゲージの動的更新.
		/// </summary>
		private void updateGauge()
		{
			// The negative clamp comes after this check, so a repeated negative value returns here
			// without a redraw.
			if (m_beforePercent == m_currentPercent) return;

			NADebug.Log(m_currentPercent.ToString()+"%");

			// iOSでエラーが取得できなかった時の対応
			if (m_currentPercent < 0)
			{
				m_currentPercent = 0;
			}

			Rect gaugeUV = m_gauge.UV();
			// Example: with a stored width of 400 at 25 percent, the width is 25 * 4 = 100; both
			// UV and Size get this cropped rectangle.
			float width = m_currentPercent * (m_gaugeWidth / 100.0f);

			gaugeUV.Set (gaugeUV.xMin, gaugeUV.yMin, width, gaugeUV.height);
			m_gauge.UV(gaugeUV);
			m_gauge.Size (gaugeUV);
			m_textPercent.Draw(m_currentPercent.ToString()+" / 100");
		}

		/// <summary>
		/// 更新.
		/// </summary>
		private void update(int percent)
		{
			m_beforePercent = m_currentPercent;
			m_currentPercent = percent;
				
			updateGauge();

			m_tipsCount += Time.deltaTime;

			// sec rounds the elapsed time up once it passes a tenth of a second. For example, 12.1
			// s gives (int)13.0 = 13, which meets TIPS_COUNT and swaps the tip. Because the timer
			// resets at 13, min stays 0.
			int min = (int)(m_tipsCount / 60);
			int	sec = (int)(m_tipsCount + 0.9f);

			sec -= (min * 60);

			if (sec >= TIPS_COUNT)
			{
				m_tipsCount = 0.0f;
				setTips();
			}

			// Exactly 100 moves the state to Complete. After that Proc stops calling update, so
			// the gauge and the tip no longer change.
			if (m_currentPercent == 100)
			{
				m_state = emState.Complete;
				m_okButton.TextDraw("ＯＫ");
				m_okButton.TextColor(1);
			}
		}
	}
}
