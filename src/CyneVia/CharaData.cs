/*
 * Holds one character's ids, placement, parts, visibility and emotion-timing fields; only id gets
 * a non-default start value, -1.
 */
using UnityEngine;
using PrileLin;

namespace CyneVia
{
	public class CharaData
	{
		public sbyte id;
		public sbyte heightId;

		public byte pos;
		public byte prio;
		public bool front;
		public byte size;
		public int partsFace;
		public int partsCos;
		public int partsCheek;
		public int visible;
		public int partsCheekVisible;
		public int face;

		public byte emo;
		public int emoTime;
		public bool emoFlg;
		
		public CharaData()
		{
			this.id = -1;
		}
	}
}
