/*
 * Drives one background mesh scaled to the screen width for a script player. Load builds the mesh,
 * TagType applies numbered tag commands, and Proc runs a pending step. Shake tags only store a
 * step function and its parameters; Proc later runs that step once to start a GoTween path tween.
 * Scroll tags start a position tween at once. EndFlg reports false while a tween runs, and the
 * tween's completion callback sets it back to true. Load calls Release first, so loading again
 * replaces the old mesh and tween.
 */
using UnityEngine;
using System;
using PrileLin;

namespace CyneVia
{
	public class ScriptBG
	{
		/// <summary>
		/// Pending effect step set by EffectType. Proc invokes it, and each shake step clears it
		/// after starting its tween.
		/// </summary>
		CommonFunc m_stepFunc;			// ステップの関数
		
		NAMesh m_bg;					// 背景のメッシュ

		/// <summary>
		/// Most recently started tween. Release completes and destroys it.
		/// </summary>
		GoTween m_tweens;				// tween
		
		/// <summary>
		/// Each tween start sets this false and its completion callback sets it true, so callers
		/// can wait on EndFlg.
		/// </summary>
		bool m_flg;						// 演出が終わっているか
		float m_width;					// 演出で動く幅
		/// <summary>
		/// Also multiplies m_speed to give the shake duration, and sets the number of path
		/// waypoints.
		/// </summary>
		byte m_cnt;						// 演出で動く回数
		float m_speed;					// 演出で動くスピード
		/// <summary>
		/// Duration passed to every scroll tween. Tag 23 sets it, and while it is zero the scroll
		/// tags only log.
		/// </summary>
		float m_scrlSpeed;				// スクロールするスピード
		
		Vector2 IMG_SIZE = new Vector2(1024.0f, 1024.0f);	// 背景サイズ
		/// <summary>
		/// Center target of the mesh. Load sets it to half the screen width on both axes, tag 22
		/// offsets it, and the scroll tweens build their targets from it.
		/// </summary>
		Vector2 m_pos = new Vector2(0.0f, 0.0f);	// 座標
		float PRIORITY = 1.0f;						// 描画優先順位
				
		/// <summary>
		/// コンストラクタ
		/// </summary>
		public ScriptBG()
		{
			m_bg = null;
			
			// Starts true, so EndFlg reports done before any effect has run.
			m_flg = true;
			m_width = 0.0f;
			m_cnt = 0;
			m_speed = 0.0f;
			m_scrlSpeed = 0.0f;
	
		}

		/// <summary>
		/// 解放処理
		/// </summary>
		public void Release()
		{
			if(m_tweens != null)
			{
				m_tweens.complete();
				m_tweens.destroy();
				m_tweens = null;					
			}
			
			if(m_bg != null)
			{
				m_bg.Release();	
				m_bg = null;
			}
		}

		/// <summary>
		/// ロード
		/// </summary>
		public void Load(Material mat)
		{
			// Clears any previous mesh and tween first, so loading again does not leave the old
			// mesh behind.
			Release();

			// Uniform scale that fits the 1024-pixel image to the screen width. For example, a
			// 640-wide screen gives 640/1024 = 0.625 on both axes.
			Vector2 scale = new Vector2(NAUtil.ScreenWidth() / IMG_SIZE.x, NAUtil.ScreenWidth() / IMG_SIZE.x);

			// 背景作成
			m_bg = new NAMesh("BG");
			// The middle-center anchor makes Pos place the image's center.
			m_bg.Anchor((int)NAMesh.AnchorType.MIDDLE_CENTER);
			m_bg.SetMesh(mat, IMG_SIZE.x, IMG_SIZE.y);
			m_bg.UV(new Rect(0, 0, IMG_SIZE.x, IMG_SIZE.y));
			m_pos.x = NAUtil.ScreenWidth() / 2.0f;
			m_pos.y = NAUtil.ScreenWidth() / 2.0f;
			m_bg.Pos(new Vector2(m_pos.x, m_pos.y));
			m_bg.PosZ(PRIORITY);
			m_bg.Scale(scale);
		}
		
		/// <summary>
		/// タグのタイプ
		/// </summary>
		public void TagType(int type, string[] text)
		{
			// Tag numbers 19 to 26 are handled and any other type is ignored. Arguments are read
			// from text[1] onward.
			switch(type)
			{
			case 19:
				// Only 1 shows the background; any other value hides it. byte.Parse throws for a
				// value outside 0-255.
				byte visibleFlg = byte.Parse(text[1]);
				bool vis = (visibleFlg == 1)?true:false;
				if(m_bg != null)
				{
					m_bg.Visible(vis);
				}
				break;
			case 20:
				// Kinds 0, 1 and 2 pick a shader by name. Other kinds leave the shader unchanged.
				byte knd = byte.Parse(text[1]);
				switch(knd)
				{
				case 0:
					m_bg.ChangeShader("Unlit/Transparent");		
					break;
				case 1:
					m_bg.ChangeShader("NA/Sepiatone Effect");		
					break;
				case 2:
					m_bg.ChangeShader("NA/Grayscale Effect");		
					break;
				}
				break;
			case 21:
				// This only chooses the shake step. The width, count and speed parsed next are
				// read when Proc later runs that step.
				EffectType(byte.Parse(text[1]));				// タイプ
				m_width =  float.Parse(text[2]);				// 揺れ幅
				m_cnt = byte.Parse(text[3]);					// 揺れる回数
				m_speed = float.Parse(text[4]);					// 揺れるスピード
				break;
			case 22:
				// Arguments are offsets from the centered position. For example, 10 and -20 on a
				// 640-wide screen give (330, 300).
				m_pos.x = float.Parse(text[1]) + NAUtil.ScreenWidth() / 2.0f;
				m_pos.y = float.Parse(text[2]) + NAUtil.ScreenWidth() / 2.0f;
				if(m_bg != null)
				{
					m_bg.Pos(new Vector2(m_pos.x, m_pos.y));
				}
				break;
			case 23:
				// Only stores the duration. It must be set before tags 24-26, or those tags log
				// and do nothing.
				m_scrlSpeed = float.Parse(text[1]);
				break;
			case 24:
				// 0 scrolls right and 1 scrolls left; 2 and 3 also pass through to down and up.
				MoveType(byte.Parse(text[1]));
				break;
			case 25:
				// Adding 2 maps argument 0 to MoveDown and argument 1 to MoveUp.
				MoveType((byte)(byte.Parse(text[1]) + 2));
				break;
			case 26:
				// Scrolls to offsets from the center, given in the same form as tag 22.
				MoveLock(float.Parse(text[1]), float.Parse(text[2]));
				break;
			}
		}
		
		/// <summary>
		/// タグの背景の演出処理が終わっているか
		/// </summary>
		public bool EndFlg()
		{
			return m_flg;
		}

		/// <summary>
		/// 処理
		/// </summary>
		public void Proc()
		{
			if(m_stepFunc != null)
			{
				m_stepFunc();
			}
		}
		
		void EffectType(byte type)
		{
			// Types 0, 1 and 2 select a random, horizontal or vertical shake. Other values leave
			// the previous step in place.
			switch(type)
			{
			case 0:
				// ランダム
				m_stepFunc = ShakeRundom;
				break;
			case 1:
				// 左右
				m_stepFunc = ShakeLeftRight;
				break;
			case 2:
				// 縦
				m_stepFunc = ShakeUpDown;
				break;
			}
		}
		
		/// <summary>
		/// ランダムに揺らす
		/// </summary>
		void ShakeRundom()
		{
			// Returning here leaves m_stepFunc set, so every Proc call logs again until another
			// step replaces it.
			if(m_speed == 0.0f)
			{
				NADebug.Log("スピード0は無理です");
				return;
			}
			
			m_flg = false;
			
			// モーションさせる
			int size = 3 * m_cnt - 1;
			Vector2 pos = m_bg.Pos();
			Vector3[] path = new Vector3[size + 1];
			for(int i=0; i<size; i++)
			{
				path[i].Set(pos.x + UnityEngine.Random.Range(-m_width, m_width), 
					 	pos.y + UnityEngine.Random.Range(-m_width, m_width),
					 	PRIORITY);
			}
			// The last waypoint is the start position, so the shake ends where it began.
			path[size].Set(pos.x, pos.y, PRIORITY);
     		GoSpline spline = new GoSpline(path);
			
			// Duration scales with the count. For example, speed 0.5 and count 2 give 1.0.
			m_tweens = new GoTween(m_bg.Obj().transform, (float)m_speed * m_cnt, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.positionPath(spline, false, GoLookAtType.None, null)
					.onComplete(CompleteEnd)
					);
			Go.addTween(m_tweens);
		
			// Cleared so that Proc starts this tween only once.
			m_stepFunc = null;
		}
		
		/// <summary>
		/// 左右に揺らす
		/// </summary>
		void ShakeLeftRight()
		{
			if(m_speed == 0.0f)
			{
				NADebug.Log("スピード0は無理です");
				return;
			}
			
			m_flg = false;
			
			// モーションさせる
			Vector2 pos = m_bg.Pos();
			// Each of the m_cnt cycles adds three waypoints: right by m_width, left by m_width,
			// then back to the start.
			Vector3[] path = new Vector3[3 * m_cnt];
			for(int i=0; i<m_cnt; i++)
			{
				path[i * 3].Set(pos.x + m_width, 
					 pos.y,
					 PRIORITY);
				path[i * 3 + 1].Set(pos.x - m_width, 
					 pos.y,
					 PRIORITY);
				path[i * 3 + 2].Set(pos.x, 
					 pos.y,
					 PRIORITY);
			}
     		GoSpline spline = new GoSpline(path);
			m_tweens = new GoTween(m_bg.Obj().transform, (float)m_speed * m_cnt, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.positionPath(spline, false, GoLookAtType.None, null)
					.onComplete(CompleteEnd)
					);
			Go.addTween(m_tweens);			

			m_stepFunc = null;
		}
		
		/// <summary>
		/// 縦に揺らす
		/// </summary>
		void ShakeUpDown()
		{
			if(m_speed == 0.0f)
			{
				NADebug.Log("スピード0は無理です");
				return;
			}
			
			m_flg = false;
			
			// モーションさせる		
			Vector2 pos = m_bg.Pos();
			// The same three-point cycle as ShakeLeftRight, but along y.
			Vector3[] path = new Vector3[3 * m_cnt];
			for(int i=0; i<m_cnt; i++)
			{
				path[i * 3].Set(pos.x, 
					 pos.y + m_width,
					 PRIORITY);
				path[i * 3 + 1].Set(pos.x, 
					 pos.y - m_width,
					 PRIORITY);
				path[i * 3 + 2].Set(pos.x, 
					 pos.y,
					 PRIORITY);
			}
     		GoSpline spline = new GoSpline(path, false);
			m_tweens = new GoTween(m_bg.Obj().transform, (float)m_speed * m_cnt, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.positionPath(spline, false, GoLookAtType.None, null)
					.onComplete(CompleteEnd)
					);
			Go.addTween(m_tweens);
			m_stepFunc = null;
		}

		void MoveType(byte type)
		{
			// Called directly by tags 24 and 25, so scrolling starts at once rather than through
			// Proc.
			switch(type)
			{
			case 0:
				// 右
				MoveRight();
				break;
			case 1:
				// 左
				MoveLeft();
				break;
			case 2:
				// 下
				MoveDown();
				break;
			case 3:
				// 上
				MoveUp();
				break;
			}
		}		
		
		/// <summary>
		/// 右へスクロールする
		/// </summary>
		void MoveRight()
		{
			if(m_scrlSpeed == 0.0f)
			{
				NADebug.Log("スピード0は無理です");
				return;
			}
			
			m_flg = false;
			// Keeps the current y and targets the horizontal center for x. MoveLeft computes the
			// same target.
			m_pos = m_bg.Pos();
			m_pos.x = 0.0f + NAUtil.ScreenWidth() / 2.0f;
			m_tweens = new GoTween(m_bg.Obj().transform, m_scrlSpeed, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.position(m_pos, false)
					.onComplete(CompleteScrlEnd)
					);
			Go.addTween(m_tweens);
			
			// Clearing the step cancels any shake still waiting for Proc.
			m_stepFunc = null;
		}
		
		/// <summary>
		/// 左へスクロールする
		/// </summary>
		void MoveLeft()
		{
			if(m_scrlSpeed == 0.0f)
			{
				NADebug.Log("スピード0は無理です");
				return;
			}
			
			m_flg = false;
			m_pos = m_bg.Pos();
			m_pos.x = 0.0f + NAUtil.ScreenWidth() / 2.0f;
			m_tweens = new GoTween(m_bg.Obj().transform, m_scrlSpeed, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.position(m_pos, false)
					.onComplete(CompleteScrlEnd)
					);
			Go.addTween(m_tweens);
			
			m_stepFunc = null;
		}

		/// <summary>
		/// 下にスクロールする
		/// </summary>
		void MoveDown()
		{
			if(m_scrlSpeed == 0.0f)
			{
				NADebug.Log("スピード0は無理です");
				return;
			}
			
			m_flg = false;
			m_pos = m_bg.Pos();
			// The y target is -496 plus half the screen width. For example, a 640-wide screen
			// gives -176.
			m_pos.y = -496.0f + NAUtil.ScreenWidth() / 2.0f;
			m_tweens = new GoTween(m_bg.Obj().transform, m_scrlSpeed, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.position(m_pos, false)
					.onComplete(CompleteScrlEnd)
					);
			Go.addTween(m_tweens);

			m_stepFunc = null;
		}

		/// <summary>
		/// 上にスクロールする
		/// </summary>
		void MoveUp()
		{
			if(m_scrlSpeed == 0.0f)
			{
				NADebug.Log("スピード0は無理です");
				return;
			}
			
			m_flg = false;
			m_pos = m_bg.Pos();
			// The y target is half the screen width, the same value Load starts with.
			m_pos.y = 0.0f + NAUtil.ScreenWidth() / 2.0f;
			m_tweens = new GoTween(m_bg.Obj().transform, m_scrlSpeed, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.position(m_pos, false)
					.onComplete(CompleteScrlEnd)
					);
			Go.addTween(m_tweens);
			
			m_stepFunc = null;
		}

		/// <summary>
		/// 指定の位置にスクロールする
		/// </summary>
		void MoveLock(float x, float y)
		{
			if(m_scrlSpeed == 0.0f)
			{
				NADebug.Log("スピード0は無理です");
				return;
			}
			
			m_flg = false;
			// Unlike the directional scrolls, both axes come from the arguments and the current
			// position is not read.
			m_pos.x = x + NAUtil.ScreenWidth() / 2.0f;
			m_pos.y = y + NAUtil.ScreenWidth() / 2.0f;
			m_tweens = new GoTween(m_bg.Obj().transform, m_scrlSpeed, 
					new GoTweenConfig()
					.setEaseType(GoEaseType.Linear)
					.position(m_pos, false)
					.onComplete(CompleteScrlEnd)
					);
			Go.addTween(m_tweens);

			m_stepFunc = null;
		}
		
		/// <summary>
		/// 終了した時の関数
		/// </summary>
		void CompleteEnd(AbstractGoTween state)
		{
			// Shake paths end at their start point, and m_pos is left unchanged.
			m_flg = true;
			m_bg.Pos(m_bg.Pos());
		}
		
		/// <summary>
		/// スクロール終了した時の関数
		/// </summary>
		void CompleteScrlEnd(AbstractGoTween state)
		{
			m_flg = true;
			// Snaps the mesh to the scroll target stored in m_pos.
			m_bg.Pos(m_pos);
		}
	}
}
