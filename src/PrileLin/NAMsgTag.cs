/*
 * Turns a multi-line string with <red>…</red> markup into a block of coloured text pieces laid out
 * line by line. SetMessage splits the string on newlines and cuts each line into runs, each tagged
 * with a colour and its line index. Create then discards any previous block, makes one NATextMesh
 * per run under a new parent GameObject, and records the block's overall width and height. Pos and
 * Anchor move that parent; Anchor uses the recorded size to place the block inside a rectangle.
 * Size and Spacing take effect only at the next SetMessage.
 */
using UnityEngine;

using System.Collections.Generic;

namespace PrileLin
{
	// メッセージ構造体
	public class TagMsg
	{
		public string text;		// 内容
		/// <summary>
		/// Holds a NATextMesh.ColorType value as an int. SetMessage only produces BLACK or RED.
		/// </summary>
		public int color;		// 色値
		/// <summary>
		/// Index of the source line this run belongs to.
		/// </summary>
		public int line;		// 行番号
	}

	//
	// メッセージタグクラス
	//
	public class NAMsgTag
	{
		public enum AnchorType
		{
			LEFT_UP,	// 左上
			CENTER_UP,	// 中央上
			RIGHT_UP,	// 右上
			LEFT_MID,	// 左中央
			CENTER_MID,	// 中央
			RIGHT_MID,	// 右中央
			LEFT_DOWN,	// 左下
			CENTER_DOWN,// 中央下
			RIGHT_DOWN,	// 右下
		};

		private GameObject m_obj;			// オブジェクト
		/// <summary>
		/// Holds one text mesh per run. This class owns them and releases each in Release.
		/// </summary>
		private List<NATextMesh> m_explanation;	// テキストリスト
		/// <summary>
		/// Only width and height are used. Create sets them to the widest line's estimated width
		/// and to the line count times the spacing, and Anchor reads them.
		/// </summary>
		private Rect m_rect;				// 矩形制御
		private float m_size = 12;			// フォントサイズ
		private float m_height = 40;			// 行間隔
		//===================================================================
		/**
		 * 開放
		 */
		//===================================================================
		public void Release()
		{
			if(m_explanation != null)
			{
				for(int i=0; i<m_explanation.Count; i++)
				{	// 行解放
					m_explanation[i].Release();
					m_explanation[i] = null;
				}
				m_explanation.Clear();
				m_explanation = null;
			}

			if(m_obj != null)
			{	// 解放
				Object.Destroy(m_obj);
				m_obj = null;
			}
		}
		//===================================================================
		/**
		 * メッセージ初期化
		 */
		//===================================================================
		public void SetMessage(string msg)
		{
			string[] line = msg.Split('\n');

			// メッセージ分解
			List<TagMsg> list = new List<TagMsg>();

			string text = string.Empty;		// 内容
			// The colour carries over between lines, so an unclosed <red> keeps later lines red
			// until a </red> appears. It starts at 0, which is BLACK.
			int color = 0;				// 色
			int ptr = 0;				// ポインタ

			int index = 0;
			while(index < line.Length)
			{
				string data = line[index];

				// Each pass handles up to one <red>…</red> pair and shortens data to what follows
				// it. A line always ends with one run holding its remaining text, so every line
				// yields at least one run, possibly empty.
				while(true)
				{
					// <red> 検索
					int find = data.IndexOf("<red>");
					if(find == -1)
					{	// 色指定無し
						TagMsg msg_ = new TagMsg();
						msg_.text = data;
						msg_.color = color;
						msg_.line = index;
						list.Add(msg_);
						break;
					}
					else
					{	// <red>発見
						if(list.Count == 0)
						{	// 最初の時は____
							// 5 is the length of "<red>". On the very first run, the text before
							// the tag is stored and the line is cut after the tag.
							TagMsg first_ = new TagMsg();
							first_.text = data.Substring(0, find);
							first_.color = color;
							first_.line = index;
							list.Add(first_);
							ptr = find + 5;
							find = ptr;
							color = (int)NATextMesh.ColorType.RED;
							data = data.Substring(ptr, data.Length - ptr);
							ptr = 0;
						}
						else
						{	// テキストの取得
							// ptr is always 0 here, so this takes all the text before the tag.
							text = data.Substring(ptr, find);

							// 行リスト登録
							TagMsg msg_ = new TagMsg();
							msg_.text = text;
							msg_.color = color;
							msg_.line = index;
							list.Add(msg_);

							ptr = find + 5;
							color = (int)NATextMesh.ColorType.RED;
							data = data.Substring(ptr, data.Length - ptr);
							ptr = 0;
						}

						// </red> 検索
						find = data.IndexOf("</red>");
						// data now begins just after the <red>. If no </red> follows, the loop
						// goes round again and the rest of the line stays red.
						if(find != -1)
						{	// </red>がある？
							if(list.Count == 0)
							{
								text = data.Substring(ptr, find - ptr);
							}
							else
							{
								text = data.Substring(ptr, find);
							}

							// 行リスト登録
							TagMsg msg_ = new TagMsg();
							msg_.text = text;
							msg_.color = color;
							msg_.line = index;
							list.Add(msg_);

							// 6 is the length of "</red>".
							ptr = find + 6;
							color = (int)NATextMesh.ColorType.BLACK;
							data = data.Substring(ptr, data.Length - ptr);
							ptr = 0;
						}
					}
				}

				index++;
			}

			// Each run carries its line index so Create can tell where one line ends and the next
			// begins.
			Create(line, list);
		}
		//===================================================================
		/**
		 * 位置セット
		 */
		//===================================================================
		public void Pos(Vector3 pos)
		{
			if(m_obj != null)
				m_obj.transform.position = pos;
		}
		//===================================================================
		/**
		 * フォントサイズセット
		 */
		//===================================================================
		public void Size(float size)
		{
			m_size = size;
		}

		//============================================================
		/**
		 * 行間セット
		 */
		//============================================================
		public void Spacing(float height)
		{
			m_height = height;
		}

		//============================================================
		/**
		 * 表示セット
		 */
		//============================================================
		public void Visible(bool flg)
		{
			if(m_obj != null)
			{
				// Activates or deactivates the parent and all its text children together.
				m_obj.SetActiveRecursively(flg);
			}
		}
		//============================================================
		/**
		 * アンカー
		 */
		//============================================================
		public void Anchor(int type, Rect rect)
		{
			// Needs SetMessage first, since m_obj and m_rect come from Create. Type values follow
			// this class's AnchorType order, and y grows towards the DOWN edge of rect. Example:
			// rect (0,0,200,100), block 80×40, CENTER_MID gives x = 100 − 40 = 60 and y = 50 − 20
			// = 30. An unknown type keeps the current x and y.
			Vector3 pos = m_obj.transform.position;

			float x = rect.x + rect.width;
			float y = rect.y + rect.height;
			float center_x = rect.x + rect.width / 2.0f;
			float center_y = rect.y + rect.height / 2.0f;

			switch(type)
			{
			case (int)AnchorType.LEFT_UP:
				pos.x = rect.x;
				pos.y = rect.y;
			break;
			case (int)AnchorType.CENTER_UP:
				pos.x = center_x - m_rect.width/2;
				pos.y = rect.y;
				break;
			case (int)AnchorType.RIGHT_UP:
				pos.x = x - m_rect.width;
				pos.y = rect.y;
				break;

			case (int)AnchorType.LEFT_MID:
				pos.x = rect.x;
				pos.y = center_y - m_rect.height/2;
				break;
			case (int)AnchorType.CENTER_MID:
				pos.x = center_x - m_rect.width/2;
				pos.y = center_y - m_rect.height/2;
				break;
			case (int)AnchorType.RIGHT_MID:
				pos.x = x - m_rect.width;
				pos.y = center_y - m_rect.height/2;
				break;

			case (int)AnchorType.LEFT_DOWN:
				pos.x = rect.x;
				pos.y = y - m_rect.height;
				break;
			case (int)AnchorType.CENTER_DOWN:
				pos.x = center_x - m_rect.width/2;
				pos.y = y - m_rect.height;
				break;
			case (int)AnchorType.RIGHT_DOWN:
				pos.x = x - m_rect.width;
				pos.y = y - m_rect.height;
				break;
			}

			pos.z = m_obj.transform.position.z;
			m_obj.transform.position = pos;
		}
		//===================================================================
		/**
		 * 作成
		 */
		//===================================================================
		private void Create(string[] line, List<TagMsg> list)
		{
			// Drops any earlier block first, so a second SetMessage replaces the block instead of
			// adding to it.
			Release();

			m_obj = new GameObject("メッセージ");
			m_explanation = new List<NATextMesh>();

			m_rect = new Rect(0, 0, 0, 0);

			int cnt = 0;
			float x = 0;
			for(int i=0; i<list.Count; i++)
			{
				// A run from a later source line starts a new line. X goes back to 0, and Y
				// becomes line index times spacing.
				if(list[i].line != cnt)
				{	// 行が変われば改行
					x = 0;
					cnt = list[i].line;
				}

				// テキスト作成
				NATextMesh mesh = new NATextMesh();
				mesh.ColorNo(list[i].color);
				mesh.FontSize(m_size);
				mesh.Pos(new Vector2(x, cnt*m_height));
				mesh.Draw(list[i].text);
				// Parenting to m_obj lets Pos, Anchor, Visible and Release act on the whole block
				// at once.
				mesh.Parent(m_obj);
				m_explanation.Add(mesh);

				// 幅加算
				x += mesh.Length();

				// 最大幅保存
				if(m_rect.width < x)
					m_rect.width = x;
			}

			// 最大高さ決定
			m_rect.height = (cnt + 1) * m_height;
		}
	} // NAMsgTag
} // namespace
