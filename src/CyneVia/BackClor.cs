/*
 * Plain data holder pairing a signed color value with a byte flag.
 */
using UnityEngine;

namespace CyneVia
{
	public class BackClor
	{
		public sbyte color;
		public byte flg;
	}
}
