/*
 * Pairs an NAMesh with a Rect in two public fields, both filled by the constructor and open to
 * change afterwards.
 */
using UnityEngine;

namespace PrileLin
{
	//===================================================================
	/**
	 *	ワイプデータ
	 */
	//===================================================================
	public class WipeDATA
	{
		public NAMesh	tex;
		public Rect		src;
		public WipeDATA(NAMesh _tex, Rect _src)
		{
			tex = _tex;
			src = _src;
		}
	}
} // namespace
