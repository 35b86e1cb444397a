/*
 * Shows the saved script log as a scrollable list, using a fixed pool of five text meshes that are
 * redrawn as the view scrolls. Load starts the layout load and IsDone polls it, calling Init once
 * it is ready; Init builds the meshes and leaves the dialog closed. InitLog then fills the cells
 * and positions the scroll bar near the newest entries. Each frame, Proc reads the touch state:
 * dragging the list shifts the scroll offset, while dragging the scroll bar maps the finger's y
 * straight onto it, and release clears both modes.
 */
using UnityEngine;
using PrileLin;

namespace MilaLia
{
	// テキストログ表示ダイアログ
	//
	public class TextLogDialog : DialogBase
	{
		// テキストのインスタンス（表示するセルの数）
		NATextMesh[] m_text = new NATextMesh[5];

		// スクロールバー
		NAButton m_scroll_bar;

		// スクロールバータッチフラグ
		bool m_scrollBarFlg;

		// スライドスワイプ用一時記憶座標Y
		float m_prevSlideY;

		// スワイプによる移動量
		float m_ySlide;

		// スワイプしているか？
		bool m_flgSlide;

		// ログの表示開始行
		int m_cellStart;

		// セル１つの高さは全角28文字：56×２行＋上下各10＝112 
		int m_cellSize = 112;

		// 画面に表示するセルの数 = m_text.Length
		int m_maxCellVisible;

		// 現在の行
		int m_page;

		// 最終行
		int m_pageMax;

		// スライド最大値
		int m_scrollMax;

		// コンストラクタ
		//
		public TextLogDialog()
		{
			m_flgSlide = false;
			m_ySlide = 0;
			m_maxCellVisible = m_text.Length;
		}

		// ロード
		//
		// [in] count 遅延カウント
		//
		public override void Load(byte count)
		{
			m_layout = new NALayOut();
			m_layout.FileLoad("ui/story_menu/dialog_txtlog", OnButton, false);
		}

		// ロードが完了しているか？
		//
		// [in] count 遅延カウント
		//
		public override bool IsDone(byte count)
		{
			// レイアウトが転送されているなら表示物を生成
			m_layout.Proc();
			if (m_layout.FileWait()) Init();
			else return false;
			return true;
		}

		// 表示物を生成
		//
		public override void Init()
		{
			// ツリー作成
			m_parent.name = "テキストログ";
			m_layout.SetParent(m_parent, 0f);

			for(int i=0; i<m_text.Length; i++)
			{
				m_text[i] = new NATextMesh();
				m_text[i].Align((int)NATextMesh.AlignType.LEFT);
				m_text[i].ColorNo(0);
				m_text[i].FontSize(11);
				m_text[i].Parent(m_parent);
			}

			m_layout.GetButton(1).TextDraw("とじる");
			m_layout.GetButton(1).TextColor(1);   		// グレー

			m_parent.transform.position = new Vector3(0f, 0f, (float)NADefine.Depth.DIALOG);

			m_scroll_bar = m_layout.GetButton(5);
			m_scroll_bar.TapCallBack(TapButton);
			m_scrollBarFlg = false; 

			// キャンセルボタンのＳＥを無効にする
			m_stop_se = true;

			// 非表示状態から開始
			base.Close();
		}

		// ログを文章にセットする　-1しているのは、最新ログからだと、見えない部分がでるので、１つ上から見えるようにしている
		//
		public void InitLog()
		{
			m_pageMax = NAFileSave.Inst().ScriptSave().log.Count-1;
			// With 10 entries, m_pageMax is 9 and m_page becomes 6, so entries 6 to 9 fill four
			// cells and the fifth is blank; m_scrollMax is 6*112=672.
			m_page = m_pageMax - (m_maxCellVisible - 2);
			m_scrollMax = (m_pageMax - (m_maxCellVisible - 2)) * m_cellSize;
			if(m_page < 0) m_page = 0;

			// セルの開始位置
			m_cellStart = m_page * m_cellSize;

			int j = m_page;
			for(int i = 0; i < m_text.Length; i++)
			{
				// 最新のログから表示する
				if(j <= m_pageMax)
				{
					m_text[i].Draw(NAFileSave.Inst().ScriptSave().log[j]);
				}
				else
				{
					m_text[i].Draw(string.Empty);
				}
				// Here m_cellStart equals m_page*m_cellSize, so the cells sit at y=96, 208, 320,
				// 432 and 544.
				m_text[i].Pos(new Vector2(268, (float)(96+m_cellStart - m_page * m_cellSize + m_cellSize * i)));
				m_text[i].PosZ((float)NADefine.Depth.DIALOG_OBJ);

				j++;
			}

			// ページ数がセル数より多いかどうか？
			if(m_pageMax < m_maxCellVisible - 1)
			{
				// With four or fewer entries m_scrollMax is zero or negative, so the bar is hidden
				// and never used as a divisor.
				m_scroll_bar.Visible(false);
			}
			else
			{
				// Maps offset 0..m_scrollMax onto the 392-unit track from 82 to 474 with integer
				// division; for example, 336 of 672 gives 278.
				m_scroll_bar.SetPos(new Vector2(845, (float)((392) * m_cellStart/m_scrollMax + 82)));
				m_scroll_bar.Visible(true);
			}
		}

		// 解放
		//
		public override void Release()
		{
			for(int i = 0; i < m_text.Length; i++)
			{
				m_text[i].Release();
				m_text[i] = null;
			}

			base.Release();
		}

		// ダイアログを表示する
		//
		public override void Open()
		{
			m_stop_se = true;
			base.Open();
			CommonSE.Inst().Play(CommonSE.SE_TYPE.SE004);
		}

		// ダイアログを消す
		//
		public override void Close()
		{
			base.Close();
			CommonSE.Inst().Play(CommonSE.SE_TYPE.SE005);
		}

		// 毎フレームの処理
		//
		public override void Proc()
		{
			if(m_layout != null)
			{
				m_layout.Proc();

				// スワイプ処理
				if(NATouch.GetAction() == NATouch.TOUCH_PRESS)
				{
					m_prevSlideY = NATouch.GetPos().y;
					if(!m_scrollBarFlg)
					{
						m_flgSlide = true;
					}
				}
				else if(NATouch.GetAction() == NATouch.TOUCH_MOVE)
				{
					if(m_scrollBarFlg)
					{
						SlidProc();
					}
					else if(m_flgSlide)
					{
						m_ySlide = NATouch.GetPos().y - m_prevSlideY;
						// The drag delta is truncated and doubled, so a finger move of 5 shifts
						// the offset by 10 the other way.
						m_cellStart -= ((int)m_ySlide * 2);
						m_prevSlideY = NATouch.GetPos().y;
					}

					// Clamping keeps m_page within the log's indices, so the loop below reads only
					// existing entries.
					if(m_cellStart > m_scrollMax) m_cellStart = m_scrollMax;
					if(m_cellStart < 0) m_cellStart = 0;

					// m_page is the first visible entry and the remainder is the sub-cell shift;
					// an offset of 250 gives page 2 and a first cell at y=70.
					m_page = m_cellStart / m_cellSize;
					int j = 0;
					for(int i = m_page; i <= m_pageMax; i++)
					{
						m_text[j].Draw(NAFileSave.Inst().ScriptSave().log[i]);
						m_text[j].Pos(new Vector2(268, (float)(96 - (m_cellStart - m_page * m_cellSize) + m_cellSize * j)));
						m_text[j].PosZ((float)NADefine.Depth.DIALOG_OBJ);
						j++;
						if(j >= m_maxCellVisible) break;
					}

					// Near the end of the log, the cells left over are blanked.
					for(int i = j; i < m_maxCellVisible; i++)
					{
						m_text[i].Draw(string.Empty);
					}

					if(m_pageMax >= m_maxCellVisible - 1)
					{
						m_scroll_bar.SetPos(new Vector2(845, (float)((392) * m_cellStart/m_scrollMax + 82)));
					}
				}
				else if(NATouch.GetAction() == NATouch.TOUCH_RELEASE)
				{
					m_flgSlide = false;
					m_ySlide = 0;
					m_scrollBarFlg = false;
				}
			}
		}

		// スライド処理
		//
		void SlidProc()
		{
			// ページ数がセル数より少ないならスルー
			if(m_pageMax < m_maxCellVisible - 1)
			{
				return;
			}

			float y = NATouch.GetPos().y;

			// バーの範囲内に納めている
			if(y < 82)
			{
				y = 82;
			}
			else if(y > 474)
			{
				y = 474;
			}
			// This is the inverse of the bar mapping: y=278 gives 672*196/392=336.
			m_cellStart = (int)((m_scrollMax) * (y - 82)/392);
		}

		// ボタンのイベント処理
		protected override void OnButton(NAButton button)
		{
				int btnNo = button.GetVarInt();
				switch(btnNo)
				{
				// とじる
				case 1:
					// Only the close button sets a result.
					m_result = emResult.Yes;
					break;
				}
		}

		// レイダイアログ上のボタンがタップされた
		void TapButton(NAButton button)
		{ 
			// Proc routes move events to SlidProc while this flag is set, and release clears it.
			m_scrollBarFlg = true;
		}
	}
}
