/*
 * Runs the character slots of a script scene. Each slot holds one ScriptCharaObj. Script tags
 * arrive through TagType, and m_select picks the slot that later tags act on. Tag 29 must set the
 * chara and height IDs before Load builds the object. Shake and move tags start GoKit tweens on
 * the selected transform and clear m_flg and m_moveFlg. CompleteEnd sets them again and snaps the
 * object to its saved rest position. EndFlg combines that state with each object's own end flag,
 * unless the timer flag is off.
 */
using System;
using UnityEngine;

namespace CyneVia
{
	/// <summary>
	/// Holds fixed lookup tables. EmoUV and EmoTime each have eight rows, and EmoPos and Offset
	/// each have five.
	/// </summary>
	class EmoTbl
	{
		public Rect[] EmoUV = new Rect[]
		{
			new Rect(0,0,64,64),
			new Rect(0,64,64,64),
			new Rect(0,128,64,64),
			new Rect(0,192,64,64),
			new Rect(128,0,64,64),
			new Rect(128,64,64,64),
			new Rect(128,128,64,64),
			new Rect(128,192,64,64),
		};

		public float[][] EmoTime = new float[][]
		{
			new float[]{ 0.6f, 0.6f},
			new float[]{ 0.8f, 0.8f},
			new float[]{ 0.8f, 0.4f},
			new float[]{ 0.6f, 4f},
			new float[]{ 0.8f, 0.4f},
			new float[]{ 0.6f, 0.6f},
			new float[]{ 1.6f, 0.4f},
			new float[]{ 1.2f, 1.2f},
		};

		public Vector2[] EmoPos = new Vector2[]
		{
			new Vector2(87,-754),
			new Vector2(92,-837),
			new Vector2(95,-914),
			new Vector2(67,-490),
			new Vector2(299,-434),
		};

		public float[][] Offset = new float[][]
		{
			new float[]{ 0,250,600 },
			new float[]{ 0,325,730 },
			new float[]{ 0,400,860 },
			new float[]{ 0,80,800 },
			new float[]{ 0,400,800 },
		};
	}

	/// <summary>
	/// スクリプトキャラ
	/// キャラの末っ子
	/// </summary>
	public class ScriptChara
	{
		/// <summary>
		/// Holds 14 positions: the same seven x values at y 640 (indices 0-6) and again at y 1280
		/// (indices 7-13). Tag 36 and MoveType index this table with a script value, so an index
		/// above 13 throws IndexOutOfRangeException.
		/// </summary>
		private Vector2[] PosTbl = new Vector2[]
		{
			new Vector2(-256, 640),
			new Vector2(256, 640),
			new Vector2(412, 640),
			new Vector2(568, 640),
			new Vector2(724, 640),
			new Vector2(880, 640),
			new Vector2(1392, 640),
			new Vector2(-256, 1280),
			new Vector2(256, 1280),
			new Vector2(412, 1280),
			new Vector2(568, 1280),
			new Vector2(724, 1280),
			new Vector2(880, 1280),
			new Vector2(1392, 1280),
		};

		/// <summary>
		/// Sizes every per-slot array, so slot ids run 0-19. m_select is parsed as a byte, and any
		/// value above 19 throws on the first array access.
		/// </summary>
		private const byte OBJ_MAX = 20;

		private byte				  m_select;
		private ScriptCharaObj[]	  m_chara = new ScriptCharaObj[OBJ_MAX];
		private sbyte				  m_charaID;
		private sbyte				  m_heightID;
		/// <summary>
		/// Stays false while any slot's tween is running; CompleteEnd recomputes it from m_moveFlg.
		/// </summary>
		private bool				  m_flg;
		private bool				  m_timerFlg;
		private GoTween[]			  m_tweens = new GoTween[OBJ_MAX];
		/// <summary>
		/// m_width, m_cnt and m_speed are shared effect parameters. Tags 37 and 40 set them, and
		/// they persist into later shakes and moves.
		/// </summary>
		private float				  m_width;
		private byte				  m_cnt;
		private float				  m_speed;
		/// <summary>
		/// Rest position per slot, which CompleteEnd restores when the slot's tween ends.
		/// </summary>
		private Vector3[]			  m_pos = new Vector3[OBJ_MAX];
		private bool[]				  m_moveFlg = new bool[OBJ_MAX];

		public ScriptChara()
		{
			m_select = 0;
			m_flg = true;
			m_timerFlg = true;
			m_width = 0;
			m_cnt = 0;
			m_speed = 0;
			for (int i = 0; i < OBJ_MAX; ++i)
			{
				// Starting every slot as not moving lets CompleteEnd's scan clear m_flg once the
				// last running tween finishes.
				m_moveFlg[i] = true;
			}
		}

		/// <summary>
		/// データ開放処理
		/// </summary>
		public void Release()
		{
			for (int i = 0; i < OBJ_MAX; ++i)
			{
				Clear(i);
			}
		}

		/// <summary>
		/// クリア処理
		/// </summary>
		public void Clear(int id)
		{
			// Ends and drops the slot's tween before releasing its object, so no tween keeps
			// driving a released transform.
			if (m_tweens[id] != null)
			{
				m_tweens[id].complete();
				m_tweens[id].destroy();
				m_tweens[id] = null;
			}
			if (m_chara[id] != null)
			{
				m_chara[id].Release();
				m_chara[id] = null;
			}
		}

		/// <summary>
		/// データの読み込み
		/// </summary>
		/// <param name="matCos">Costume material.</param>
		/// <param name="matFace">Face material.</param>
		/// <param name="matCheek">Cheek material.</param>
		/// <param name="emo">Emote material.</param>
		public void Load(Material matCos, Material matFace, Material matCheek, Material emo)
		{
			// Replaces whatever the selected slot held. The object takes the current m_charaID and
			// m_heightID, which are 0 unless tag 29 ran first.
			Clear(m_select);
			m_chara[m_select] = new ScriptCharaObj();
			m_chara[m_select].CharaID(m_charaID);
			m_chara[m_select].HeightID(m_heightID);

			m_chara[m_select].CosLoad(matCos);
			m_chara[m_select].FaceLoad(matFace);
			m_chara[m_select].CheekLoad(matCheek);
			m_chara[m_select].EmoLoad(emo);

			m_chara[m_select].FaceChannel(-1, 0);
			m_chara[m_select].CheekVisible(false);

			Vector3 pos = m_chara[m_select].Pos();
			// Base depth is 2; tags 33 and 35 add prio / 20 on top of it.
			pos.z = 2;
			m_chara[m_select].Pos(pos);
		}

		/// <summary>
		/// キャラタグごとの処理
		/// </summary>
		public void TagType(int type, string[] text)
		{
			Vector3 pos;
			// Arguments start at text[1]. Unknown tags are ignored. Every case except 30
			// dereferences m_chara[m_select] without a null check, so Load must have filled the
			// slot.
			switch (type)
			{
				case 27:
					{
						m_select = Byte.Parse(text[1]);
					}
					break;

				case 29:
					{
						m_charaID = SByte.Parse(text[1]);
						m_heightID = SByte.Parse(text[2]);
					}
					break;

				case 30:
					{
						if (m_chara[m_select] != null)
						{
							m_chara[m_select].Release();
							m_chara[m_select] = null;
							// Leaves the slot holding an empty object rather than null, so later
							// tags still find one.
							m_chara[m_select] = new ScriptCharaObj();
						}
					}
					break;

				case 31:
					{
						// Only the value 1 counts as true; a non-numeric argument throws
						// FormatException.
						bool flg = Byte.Parse(text[1]) == 1 ? true : false;
						m_chara[m_select].CosVisible(flg);
						m_chara[m_select].FaceVisible(1, false, false);
						m_chara[m_select].FaceVisible(2, false, false);
					}
					break;

				case 32:
					{
						bool flg = Byte.Parse(text[1]) == 1 ? true : false;
						m_chara[m_select].CheekVisible(flg);
					}
					break;

				case 41:
					{
						int tex = Int32.Parse(text[1]);
						int tbl = Int32.Parse(text[2]);
						m_chara[m_select].FaceChannel(tex, tbl);
					}
					break;

				case 33:
					{
						pos = m_chara[m_select].Pos();
						int prio = Int32.Parse(text[1]);
						m_chara[m_select].setPrio(prio);
						// For example, prio 10 gives z 2.5, and prio 20 gives z 3, the same depth
						// tag 34 sets.
						pos.z = 2 + prio / 20f;
						m_chara[m_select].Pos(pos);
					}
					break;

				case 34:
					{
						pos = m_chara[m_select].Pos();
						pos.z = 3;
						m_chara[m_select].Pos(pos);
					}
					break;

				case 35:
					{
						pos = m_chara[m_select].Pos();
						pos.z = 2 + m_chara[m_select].getPrio() / 20f;
						m_chara[m_select].Pos(pos);
					}
					break;

				case 36:
					{
						pos = m_chara[m_select].Pos();
						// Replaces only x and y, so the object keeps its current depth.
						pos.x = PosTbl[Int32.Parse(text[1])].x;
						pos.y = PosTbl[Int32.Parse(text[1])].y;
						m_chara[m_select].Pos(pos);
					}
					break;

				case 37:
					{
						m_speed = float.Parse(text[1]);
					}
					break;

				case 38:
					{
						MoveType(Byte.Parse(text[1]));
					}
					break;

				case 39:
					{
						m_chara[m_select].Scale(Byte.Parse(text[1]));
					}
					break;

				case 40:
					{
						// Argument order is type, width, count, speed. The fields are set before
						// EffectType so the shake methods read the new values, and they keep them
						// even when the type is unknown.
						m_width = float.Parse(text[2]);
						m_cnt = Byte.Parse(text[3]);
						m_speed = float.Parse(text[4]);
						EffectType(Byte.Parse(text[1]));
					}
					break;

				case 42:
					{
						m_chara[m_select].EmoChannel(Byte.Parse(text[1]));
						m_chara[m_select].EmoPlay();
						m_chara[m_select].EmoVisible(true);
					}
					break;

				case 43:
					{
						m_chara[m_select].EmoVisible(false);
					}
					break;

				case 44:
					{
						// Tags 44 and 45 decide whether EndFlg waits for motion.
						m_timerFlg = true;
					}
					break;

				case 45:
					{
						m_timerFlg = false;
					}
					break;
			}
		}

		/// <summary>
		/// キャラ側のタイマー制御
		/// </summary>
		public bool EndFlg()
		{
			// 終了フラグ
			bool moveFlg = true;
			// Every loaded object must report its end, and unloaded slots are skipped.
			for (int i = 0; i < OBJ_MAX; ++i)
			{
				if (m_chara[i] == null) { continue; }
				if (!m_chara[i].EndFlg()) { moveFlg = false; }
			}
			// With the timer flag on, the result is true only when no tween runs and every object
			// has ended.
			if (m_timerFlg) { return (m_flg && moveFlg); }
			// タイマーフラグがOFFならば、通常は遷移するのでそれをする
			return true;
		}

		/// <summary>
		/// 動作処理
		/// </summary>
		public void Proc()
		{
			// 各シーンの動作
			for (int i = 0; i < OBJ_MAX; ++i)
			{
				if (m_chara[i] == null) { continue; }
				m_chara[i].Proc();
			}
		}

		/// <summary>
		/// エフェクト切り替え
		/// </summary>
		/// <param name="type">Type.</param>
		private void EffectType(byte type)
		{
			switch (type)
			{
				// 揺らす
				case 0:                
                    ShakeRundom();		
					break;

				// 横揺れ
				case 1:			
                    ShakeLeftRight();	
					break;

				// 縦揺れ
				case 2:				
                    ShakeUpDown();	
					break;

				default:
					break;
			}
		}

		/// <summary>
		/// シェイク、ランダムの動き
		/// </summary>
		private void ShakeRundom()
		{
            // A zero speed logs and returns before the flags change, so EndFlg does not wait on a
            // tween that never starts.
            if(m_speed == 0)
            {
                NADebug.Log("スピード0は無理です");
                return;
            }
            m_flg = false;
			m_moveFlg[m_select] = false;
			// Builds 3 * m_cnt points to match the other shakes: num random points, then the start
			// point last. For example, m_cnt 2 gives num 5 and a path of 6 points.
			int num = 3 * m_cnt - 1;
			Vector3 pos = m_chara[m_select].Pos();
			m_pos[m_select] = pos;
			// The tween moves the transform at Pos plus PosY, while m_pos keeps the plain Pos that
			// CompleteEnd restores.
			pos.y += m_chara[m_select].PosY();
			Vector3[] path = new Vector3[num + 1];
			for (int i = 0; i < num; ++i)
			{
				path[i].Set(pos.x + UnityEngine.Random.Range(-m_width, m_width), pos.y + UnityEngine.Random.Range(-m_width, m_width), pos.z);
			}
			path[num].Set(pos.x, pos.y, pos.z);
			GoSpline spline = new GoSpline(path);
			// Duration scales with the count: speed 0.1 and count 3 give 0.3.
			m_tweens[m_select] = new GoTween(m_chara[m_select].Obj().transform, m_speed * m_cnt,
											new GoTweenConfig().setEaseType(GoEaseType.Linear).
											positionPath(spline).setId(m_select).
											onComplete(CompleteEnd));
			Go.addTween(m_tweens[m_select]);
		}

		/// <summary>
		/// シェイク、左右の動き
		/// </summary>
		private void ShakeLeftRight()
		{
            if(m_speed == 0)
            {
                NADebug.Log("スピード0は無理です");
                return;
            }
            m_flg = false;
			m_moveFlg[m_select] = false;
			Vector3 pos = m_chara[m_select].Pos();
			m_pos[m_select] = pos;
			pos.y += m_chara[m_select].PosY();
			// Each cycle adds three points: +width, -width, then back to centre. A count of 2
			// gives 6 points.
			Vector3[] path = new Vector3[3 * m_cnt];
			for (int i = 0; i < m_cnt; ++i)
			{
				path[i * 3].Set(pos.x + m_width, pos.y, pos.z);
				path[i * 3 + 1].Set(pos.x - m_width, pos.y, pos.z);
				path[i * 3 + 2].Set(pos.x, pos.y, pos.z);
			}
			GoSpline spline = new GoSpline(path);
			m_tweens[m_select] = new GoTween(m_chara[m_select].Obj().transform, m_speed * m_cnt,
											new GoTweenConfig().setEaseType(GoEaseType.Linear).
											positionPath(spline).setId(m_select).
											onComplete(CompleteEnd));
			Go.addTween(m_tweens[m_select]);
		}

		/// <summary>
		/// シェイク、縦のうごき
		/// </summary>
		private void ShakeUpDown()
		{
            if(m_speed == 0)
            {
                NADebug.Log("スピード0は無理です");
                return;
            }
            m_flg = false;
			m_moveFlg[m_select] = false;
			Vector3 pos = m_chara[m_select].Pos();
			m_pos[m_select] = pos;
			pos.y += m_chara[m_select].PosY();
			Vector3[] path = new Vector3[3 * m_cnt];
			for (int i = 0; i < m_cnt; ++i)
			{
				path[i * 3].Set(pos.x, pos.y + m_width, pos.z);
				path[i * 3 + 1].Set(pos.x, pos.y - m_width, pos.z);
				path[i * 3 + 2].Set(pos.x, pos.y, pos.z);
			}
			GoSpline spline = new GoSpline(path);
			m_tweens[m_select] = new GoTween(m_chara[m_select].Obj().transform, m_speed * m_cnt,
											new GoTweenConfig().setEaseType(GoEaseType.Linear).
											positionPath(spline).setId(m_select).
											onComplete(CompleteEnd));
			Go.addTween(m_tweens[m_select]);
		}

		/// <summary>
		/// 指定の場所にうごく
		/// </summary>
		private void MoveType(byte type)
		{
            if(m_speed == 0)
            {
                NADebug.Log("スピード0は無理です");
                return;
            }
            m_flg = false;
			m_moveFlg[m_select] = false;
			// The target comes from PosTbl with the current depth kept. The duration is m_speed
			// alone, not multiplied by m_cnt.
			Vector3 pos = PosTbl[type];
			pos.z = m_chara[m_select].Pos().z;
			m_pos[m_select] = pos;
			pos.y += m_chara[m_select].PosY();
			m_tweens[m_select] = new GoTween(m_chara[m_select].Obj().transform, m_speed, 
											new GoTweenConfig().setEaseType(GoEaseType.Linear).
											position(pos).setId(m_select).onComplete(CompleteEnd));
			Go.addTween(m_tweens[m_select]);
		}

		/// <summary>
		/// 制御処理
		/// </summary>
		private void CompleteEnd(AbstractGoTween state)
		{
			// state.id is the slot passed to setId when the tween was built. m_flg returns to true
			// only if no other slot is still moving.
			m_moveFlg[state.id] = true;
			m_flg = true;
			for (int i = 0; i < OBJ_MAX; ++i)
			{
				if (m_moveFlg[i] == false)
				{
					m_flg = false;
					break;
				}
			}
			m_chara[state.id].Pos(m_pos[state.id]);
		}
	}
}
