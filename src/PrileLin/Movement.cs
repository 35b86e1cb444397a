using UnityEngine;

namespace PrileLin
{
	/// <summary>
	/// 移動しろって奴
	/// </summary>
	public class Movement
	{
		/// <summary>
		/// フェードインする
		/// </summary>
		/// <param name="alpha">好きな値</param>
		/// <param name="flg">終わったかの判定</param>
		/// <param name="max">アルファの最大値</param>
		/// <param name="speed">フェードの速さ</param>
		public static void FadeIn(ref float alpha, ref bool flg, float max, float speed)
		{
            // Call once per frame; flg is only ever set to true here, so the caller must reset it
            // before starting a new fade.
            alpha += speed;
            if (alpha >= max)
            {
                alpha = max;
                flg   = true;
            }
		}

		/// <summary>
		/// フェードアウトする
		/// </summary>
		/// <param name="alpha">好きな値</param>
		/// <param name="flg">終わったかの判定</param>
		/// <param name="min">アルファの最小値</param>
		/// <param name="speed">フェードの速さ</param>
		public static void FadeOut(ref float alpha, ref bool flg, float min, float speed)
		{
            alpha -= speed;
            if (alpha <= min)
            {
                alpha = min;
                flg   = true;
            }
		}

		/// <summary>
		/// 揺らす、ランダムver
		/// </summary>
		/// <param name="sw">移動タイプ</param>
		/// <param name="pos">好きな値</param>
		/// <param name="flg">終わったかの判定</param>
		/// <param name="_base">基点の値</param>
		/// <param name="width">幅</param>
		/// <param name="speed">スピード</param>
		public static void ShakeRound(ref byte sw, ref Vector2 pos, ref bool flg,ref byte cnt,Vector2 _base
			, float width, float speed)
		{
			// Does no movement; it reports completion at once so callers waiting on flg never
			// stall.
			flg = true;
		}

		/// <summary>
		/// 揺らす、左右移動
		/// </summary>
		/// <param name="sw">Sw.</param>
		/// <param name="pos">Position.</param>
		/// <param name="flg">If set to <c>true</c> flg.</param>
		/// <param name="cnt">Count.</param>
		/// <param name="_base">Base.</param>
		/// <param name="width">Width.</param>
		/// <param name="speed">Speed.</param>
		public static void ShakeLeftRight(ref byte sw, ref Vector2 pos, ref bool flg, ref byte cnt, Vector2 _base
			, float width, float speed)
		{
			// sw is the phase: 0 moves toward the left extreme, 1 toward the right, and 2 back to
			// the base; cnt counts remaining cycles and must start above zero.
			if (sw == 0)
			{
                pos.x -= speed;
                if (pos.x <= _base.x - width)
                {
                    pos.x = _base.x - width;
                    sw = 1;
                }
				
			}
			else if (sw == 1)
			{
                pos.x += speed;
                if (pos.x >= _base.x + width)
                {
                    pos.x = _base.x + width;
                    sw = 2;
                }
			}
			else if (sw == 2)
			{
                pos.x -= speed;
                if (pos.x <= _base.x)
                {
                    sw = 0;
                    // cnt is a byte, so starting at 0 wraps to 255 here instead of finishing.
                    cnt--;
                    if (cnt == 0)
                    {
                        pos.x = _base.x;
                        flg = true;
                    }
                }
			}
		}

		/// <summary>
		/// 揺らす、上下移動
		/// </summary>
		/// <param name="sw">Sw.</param>
		/// <param name="pos">Position.</param>
		/// <param name="flg">If set to <c>true</c> flg.</param>
		/// <param name="cnt">Count.</param>
		/// <param name="_base">Base.</param>
		/// <param name="width">Width.</param>
		/// <param name="speed">Speed.</param>
		public static void ShakeUpDown(ref byte sw, ref Vector2 pos, ref bool flg, ref byte cnt, Vector2 _base
			, float width, float speed)
		{
            if (sw == 0)
            {
                pos.y -= speed;
                if (pos.y <= _base.y - width)
                {
                    pos.y = _base.y - width;
                    sw = 1;
                }

            }
            else if (sw == 1)
            {
                pos.y += speed;
                if (pos.y >= _base.y + width)
                {
                    pos.y = _base.y + width;
                    sw = 2;
                }
            }
			else if (sw == 2)
            {
                pos.y -= speed;
                if (pos.y <= _base.y)
                {
                    sw = 0;
                    cnt--;
                    if (cnt == 0)
                    {
                        pos.y = _base.y;
                        flg = true;
                    }
                }
			}
		}

		/// <summary>
		/// まんま平均値のを移動
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="vec0">Vec0.</param>
		/// <param name="vec1">Vec1.</param>
		/// <param name="frame">Frame.</param>
		public static Vector2 AverageValue(Vector2 vec0, Vector2 vec1, int frame)
		{
			Vector2 vec = new Vector2();
			vec.x = vec1.x - vec0.x;
			vec.y = vec1.y - vec0.y;

			// Per-frame step for linear movement, for example a distance of 100 over 20 frames
			// gives 5 per frame; frame must not be zero, or the float division yields infinity or
			// NaN.
			vec.x /= frame;
			vec.y /= frame;

			return vec;
		}

		/// <summary>
		/// 加速移動用スピード
		/// </summary>
		/// <returns>The value.</returns>
		/// <param name="vec0">Vec0.</param>
		/// <param name="vec1">Vec1.</param>
		/// <param name="frame">Frame.</param>
		public static Vector2 AccelValue(Vector2 vec0, Vector2 vec1, int frame)
		{
			Vector2 vec = new Vector2();
			vec.x = vec1.x - vec0.x;
			vec.y = vec1.y - vec0.y;
			// Distance divided by frame squared; for example 100 over 10 frames gives 1.
			vec.x /= frame * frame;
			vec.y /= frame * frame;

			return vec;
		}

		/// <summary>
		/// めっちゃ加速する移動
		/// </summary>
		/// <param name="vec0">Vec0.</param>
		/// <param name="vec1">Vec1.</param>
		/// <param name="speed">Speed.</param>
		/// <param name="flg">If set to <c>true</c> flg.</param>
		public static void MoveAccel(ref Vector2 vec0, Vector2 vec1, Vector2 speed, ref bool flg)
		{
			vec0.x += speed.x;
			// The sign of the speed decides which side counts as overshooting, so the clamp works
			// in either direction.
			if (speed.x >= 0)
			{
				if (vec0.x > vec1.x)
				{
					vec0.x = vec1.x;
				}
			}
			else
			{
				if (vec0.x < vec1.x)
				{
					vec0.x = vec1.x;
				}
			}
			vec0.y += speed.y;
			if (speed.y >= 0)
			{
				if (vec0.y > vec1.y)
				{
					vec0.y = vec1.y;
				}
			}
			else
			{
				if (vec0.y < vec1.y)
				{
					vec0.y = vec1.y;
				}
			}
			// Exact float equality is reached because both axes are clamped onto the target.
			if (vec0.x == vec1.x && vec0.y == vec1.y)
			{
				flg = true;
			}
		}

		/// <summary>
		/// 徐々に減速する移動
		/// </summary>
		/// <param name="vec0">Vec0.</param>
		/// <param name="vec1">Vec1.</param>
		/// <param name="speed">Speed.</param>
		/// <param name="flg">If set to <c>true</c> flg.</param>
		public static void SlowDown(ref Vector2 vec0, Vector2 vec1, float speed, ref bool flg)
		{
			Vector2 vec;
			vec.x = vec1.x - vec0.x;
			vec.y = vec1.y - vec0.y;
			if(vec.x != 0)
            {
                vec.x *= speed;
                // The step keeps the sign of the remaining distance and is at least 0.1 in size,
                // so this converges from either side of the target.
                if (vec.x > -0.1f && vec.x < 0.1f)
                {
                    vec.x = vec1.x > vec0.x ? 0.1f : -0.1f;
                }
			}
			if(vec.y != 0)
            {
				vec.y *= speed;
                if (vec.y > -0.1f && vec.y < 0.1f)
                {
                    vec.y = vec1.y > vec0.y ? 0.1f : -0.1f;
                }
			}
			vec0.x +=vec.x;
            if (vec.x >= 0 ? vec0.x >= vec1.x : vec0.x <= vec1.x)
            {
                vec0.x = vec1.x;
            }

            vec0.y +=vec.y;
            if (vec.y >= 0 ? vec0.y >= vec1.y : vec0.y <= vec1.y)
            {
                vec0.y = vec1.y;
            }
            if (vec0.x == vec1.x && vec0.y == vec1.y)
			{
				flg = true;
			}
		}

		/// <summary>
		/// サインで移動、結果はmoveに入る
		/// </summary>
		/// <param name="move">Move.</param>
		/// <param name="amp">Amp.</param>
		/// <param name="rot">Rot.</param>
		public static void SinMove(ref float move, int amp, int rot)
		{
			float deg2rad = rot * Mathf.PI / 180;
			float sin = Mathf.Sin(deg2rad);
			move = sin * amp;
		}

		/// <summary>
		/// 等速直線移動、移動結果はaccelValueめんどくさいから無し
		/// </summary>
		/// <param name="vec0">Vec0.</param>
		public static void AverageMove(ref Vector2 vec0, Vector2 vec1,Vector2 speed)
		{
			vec0.x += speed.x;
			if (speed.x >= 0)
			{
				if (vec0.x > vec1.x)
				{
					vec0.x = vec1.x;
				}
			}
			else
			{
				if (vec0.x < vec1.x)
				{
					vec0.x = vec1.x;
				}
			}
			vec0.y += speed.y;
			if (speed.y >= 0)
			{
				if (vec0.y > vec1.y)
				{
					vec0.y = vec1.y;
				}
			}
			else
			{
				if (vec0.y < vec1.y)
				{
					vec0.y = vec1.y;
				}
			}
		}

		/// <summary>
		/// だんだん速くなって最後にゆっくりになる移動
		/// </summary>
		/// <returns>The slow move.</returns>
		/// <param name="vec0">Vec0.</param>
		/// <param name="frame">Frame.</param>
		/// <param name="max">Max.</param>
		public static Vector2 AccelSlowMove(Vector2 vec0 ,Vector2 vec1, byte frame, byte max)
		{
			Vector2 tmp;
			// 9 * frame / max is computed in floating point before Log10, so cos rises smoothly;
			// max must not be zero.
			double cos = 1 + 9.0 * frame / max;
			cos = System.Math.Log10(cos);
			tmp.x = (float)((vec1.x - vec0.x) * cos);
			tmp.y = (float)((vec1.y - vec0.y) * cos);

			vec0.x += tmp.x;
			vec0.y += tmp.y;

			return vec0;
		}

		/// <summary>
		/// 落下移動
		/// </summary>
		/// <param name="vec0">Vec0.</param>
		/// <param name="dir">Dir.</param>
		/// <param name="limitY">LimitY.</param>
		public static void FallMove(ref Vector2 vec0, ref Vector2 dir, float limitY)
		{
			// Gravity is added every call before the move, so dir.y is the velocity for this
			// frame.
			dir.y += 0.98f;
			vec0.x += dir.x;
			vec0.y += dir.y;
			if (vec0.y > limitY)
			{
				vec0.y = limitY;
				// Bounce at limitY: the velocity is reversed and keeps 60%, for example 10 becomes
				// -6.
				dir.y *= -1;
				dir.y *= 0.6f;
			}
		}

		/// <summary>
		/// 円運動移動、円運動をしない場合は 回転0を入れろってことさ
		/// </summary>
		/// <returns>The move.</returns>
		/// <param name="vec0">Vec0.</param>
		/// <param name="r">Radius.</param>
		/// <param name="rot">Rot.</param>
		public static Vector2 CircleMove(Vector2 vec0, float r, float rot)
		{
			double rad = rot * System.Math.PI / 180;
			// Returns the point on the circle of radius r around vec0 at angle rot in degrees;
			// with rot 0 it is offset by r along x.
			vec0.x = (float)(vec0.x + (System.Math.Cos(rad) * r));
			vec0.y = (float)(vec0.y + (System.Math.Sin(rad) * r));

			return vec0;
	    }
	}
}
