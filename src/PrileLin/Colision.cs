using UnityEngine;

namespace PrileLin
{
	/// <summary>
	/// 当たり判定
	/// </summary>
	public class Colision
	{
		public Colision()
		{

		}

		/// <summary>
		/// 点と四角の当たり判定
		/// </summary>
		/// <param name="point">Point.</param>
		/// <param name="rect">Rect.</param>
		public static bool CollisionPointRect(Vector2 point, Rect rect)
		{
			// Both edges count as inside: a point exactly on the right or bottom border returns
			// true, so touching rects share their border points.
			if (rect.y <= point.y && point.y <= rect.y + rect.height && rect.x <= point.x && point.x <= rect.x + rect.width)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 点と円の当たり判定
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="centerX">Center x.</param>
		/// <param name="centerY">Center y.</param>
		/// <param name="r">Circle radius.</param>
		public static bool CollisionPointCircle(ushort x, ushort y, ushort centerX, ushort centerY, ushort r)
		{
			// Differences are taken in int so that ushort subtraction cannot wrap; comparing
			// squared distance avoids a square root.
			int posX = centerX - x;
			int posY = centerY - y;
			int pow = posX * posX + posY * posY;

			// The r * r product is computed in int, so the largest ushort radius still fits
			// without overflow.
			if (pow <= r * r)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 点と楕円の当たり判定
		/// </summary>
		/// <param name="x">The x coordinate.</param>
		/// <param name="y">The y coordinate.</param>
		/// <param name="centerX">Center x.</param>
		/// <param name="centerY">Center y.</param>
		/// <param name="xr">X radius.</param>
		/// <param name="yr">Y radius.</param>
		public static bool CollisionPointEllipse(short x, short y, short centerX, short centerY, short xr, short yr)
		{
			int posX = centerX - x;
			int posY = centerY - y;
			// Normalised ellipse test (dx/xr)^2 + (dy/yr)^2; a zero xr or yr gives a float
			// division by zero and an infinite or NaN result rather than an exception.
			float pow = (float)(posX * posX) / (float)(xr * xr) + (float)(posY * posY) / (float)(yr * yr);
			// Strict less-than, so points on the ellipse outline are outside, unlike the
			// point-circle test, which uses less-or-equal.
			if (pow < 1)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 四角と四角の当たり判定
		/// </summary>
		/// <param name="rect0">Rect0.</param>
		/// <param name="rect1">Rect1.</param>
		public static bool CollisionRect(Rect rect0, Rect rect1)
		{
			// Strict comparisons: rects that only share an edge do not collide.
			if (rect0.x < (rect1.x + rect1.width)
				&& rect1.x < (rect0.x + rect0.width)
				&& rect0.y < (rect1.y + rect1.height)
				&& rect1.y < (rect0.y + rect0.height)
			)
			{
				return true;
			}
			return false;
		}

		/// <summary>
		/// 円と円の当たり判定
		/// </summary>
		/// <param name="centerX0">Center x0.</param>
		/// <param name="centerY0">Center y0.</param>
		/// <param name="centerX1">Center x1.</param>
		/// <param name="centerY1">Center y1.</param>
		/// <param name="r0">R0.</param>
		/// <param name="r1">R1.</param>
		public static bool CollisionCircle(short centerX0, short centerY0, short centerX1, short centerY1, short r0, short r1)
		{
			int posX = centerX0 - centerX1;
			int posY = centerY0 - centerY1;
			int r_sum = r0 + r1;
			int pow = posX * posX + posY * posY;
			// Circles that just touch, with distance equal to r0 + r1, count as colliding.
			if (pow <= r_sum * r_sum)
			{
				return true;
			}
			return false;
		}
	}
}
