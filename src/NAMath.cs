using System;
using UnityEngine;

/// <summary>
/// 数値の計算をしたり
/// </summary>
public class NAMath
{
	/// <summary>
	/// すべての桁数を利用して0で埋める
	/// ざっくり言うと、タイマーを00:00:00ってのにしたり
	/// </summary>
	/// <returns>The no.</returns>
	/// <param name="no">No.</param>
	/// <param name="max">Max.</param>
	public static string ChangeNo(int no, int max)
	{
		// If no already has max or more digits, loopMax is zero or negative and no zeros are
		// added. For example, no 7 with max 3 gives "007".
		int loopMax = max- no.ToString().Length;
		string buf = string.Empty;

		// The byte counter would loop forever if loopMax were 256 or more.
		for(byte i = 0; i < loopMax; ++i)
		{
			buf += "0";
		}
		buf += no.ToString();

		return buf;
	}

	/// <summary>
	/// 第2位の指定の数値まで切り捨てる
	/// </summary>
	/// <returns>The round down.</returns>
	/// <param name="fValue">F value.</param>
	public static float ToRoundDown(float fValue)
	{
		int iDigits = 2; // 第2位を指定
		double dCoefficient = Math.Pow(10, iDigits);
		// Truncates toward zero: for example 1.239 gives 1.23 and -1.239 gives -1.23. Float to
		// double conversion can make exact values land one step low.
		return fValue > 0 ? (float)(Math.Floor(fValue * dCoefficient) / dCoefficient) : (float)(Math.Ceiling(fValue * dCoefficient) / dCoefficient);
	}

	/// <summary>
	/// 指定の位の数値まで切り捨てる
	/// </summary>
	/// <returns>The round down.</returns>
	/// <param name="fValue">F value.</param>
	/// <param name="iDigits">I digits.</param> 
	public static float ToRoundDown(float fValue, int iDigits)
	{
		double dCoefficient = Math.Pow(10.0, iDigits);
		return fValue > 0 ? (float)(Math.Floor(fValue * dCoefficient) / dCoefficient) : (float)(Math.Ceiling(fValue * dCoefficient) / dCoefficient);
	}

	/// <summary>
	/// 第2位の指定の数値まで切り上げる
	/// </summary>
	/// <returns>The round up.</returns>
	/// <param name="fValue">F value.</param>
	public static float ToRoundUp(float fValue)
	{
		int iDigits = 2; // 第2位を指定
		double dCoefficient = Math.Pow(10, iDigits);
		// Rounds away from zero: for example 1.231 gives 1.24 and -1.231 gives -1.24.
		return fValue > 0 ? (float)(Math.Ceiling(fValue * dCoefficient) / dCoefficient) : (float)(Math.Floor(fValue * dCoefficient) / dCoefficient);
	}

	/// <summary>
	/// 指定の位の数値まで切り上げる
	/// </summary>
	/// <returns>The round up.</returns>
	/// <param name="fValue">F value.</param>
	/// <param name="iDigits">I digits.</param>
	public static float ToRoundUp(float fValue, int iDigits)
	{
		double dCoefficient = Math.Pow(10.0, iDigits);
		return fValue > 0 ? (float)(Math.Ceiling(fValue * dCoefficient) / dCoefficient) : (float)(Math.Floor(fValue * dCoefficient) / dCoefficient);
	}

	/// <summary>
	/// 数字の指定した位を返す
	/// </summary>
	/// <returns>The check.</returns>
	/// <param name="val">Value.</param>
	/// <param name="len">Length.</param>
	/// <param name="i">The index.</param>
	public static int NumberCheck(int val, int len, int i)
	{
		// i is counted from the left of a number len digits long. For example, val 1234, len 4 and
		// i 1 gives 1234 / 100 % 10 = 2. Negative val gives negative digits.
		int num = val / (int)Mathf.Pow(10, len - (i + 1)) % 10;

		return num;
	}

	/// <summary>
	/// いい感じに値を足す
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="target">Target.</param>
	/// <param name="addvalue">Addvalue.</param>
	/// <param name="max">Max.</param>
	/// <param name="min">Minimum.</param>
	public static int AddValue(int target, int addvalue, int max, int min)
	{
		// The sum can overflow int before it is clamped.
		target += addvalue;
		if (target > max)
		{
			target = max;
		}
		else if (target < min)
		{
			target = min;
		}
		return target;
	}

	/// <summary>
	/// バイトまで対応
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="target">Target.</param>
	/// <param name="addvalue">Addvalue.</param>
	/// <param name="maxValue">Max.</param>
	public static byte AddValue(byte target, int addvalue, byte maxValue)
	{
		// The lower bound is 0, so the cast back to byte never sees a negative value.
		return (byte)AddValue(target, addvalue, maxValue, 0);
	}

	/// <summary>
	/// 符号なしショートまで対応
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="target">Target.</param>
	/// <param name="addvalue">Addvalue.</param>
	/// <param name="maxValue">Max.</param>
	public static ushort AddValue(ushort target, int addvalue, ushort maxValue)
	{
		return (ushort)AddValue(target, addvalue,maxValue, 0);
	}

	/// <summary>
	/// いい感じに値を足す
	/// 値は0以下にいかない
	/// </summary>
	/// <returns>The value.</returns>
	/// <param name="target">Target.</param>
	/// <param name="addvalue">Addvalue.</param>
	public static uint AddValue(uint target, int addvalue)
	{
		if (addvalue > 0)
		{
			// Saturates at the maximum instead of wrapping; the comparison is done in a wider
			// signed type, so it is exact.
			if ((UInt32.MaxValue - target) <= addvalue)
			{
				target = UInt32.MaxValue;
			}
			else
			{
				target += (uint)addvalue;
			}
		}

		else
		{
			// If addvalue is Int32.MinValue, the negation overflows.
			uint mabushu = (uint)(-1 * addvalue);
			if (target <= mabushu)
			{
				target = 0;
			}
			else
			{
				target -= mabushu;
			}
		}
		return target;
	}

	/// <summary>
	/// ベジェ曲線の計算、tは 0.0 ~ 1.0
	/// </summary>
	/// <param name="posList">Position list.</param>
	/// <param name="t">T.</param>
	public static Vector2 Bezier(Vector2[] posList, float t)
	{
		Vector2 resVec = new Vector2(0,0);
		// Cubic Bernstein weights; posList needs at least 4 points and only the first 4 are used.
		// t = 0 gives posList[0] and t = 1 gives posList[3].
		float ut = (1.0f - t) * (1.0f - t) * (1.0f - t);
		float etut = t * (1.0f - t) * (1.0f - t);
		float etet = t * t * (1.0f - t);
		float tt = t * t * t;

		resVec.x = posList[0].x * ut + 3.0f * posList[1].x * etut + 3.0f * posList[2].x * etet + posList[3].x * tt;
		resVec.y = posList[0].y * ut + 3.0f * posList[1].y * etut + 3.0f * posList[2].y * etet + posList[3].y * tt;

		return resVec;
	}
}
