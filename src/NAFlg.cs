/*
 * Keeps a growable set of on/off flags packed 32 to a uint word, where flag n lives in word n/32
 * at bit n%32. Flags are loaded from and written back to a hex string whose last 8 characters are
 * word 0. CreateFlgs must run first: until then Is returns false, Set does nothing and
 * CreateString gives "0". Set widens the word array when an index lies past its end. The static
 * byte methods do the same packing with bytes, two hex characters each.
 */
using System;

public class NAFlg
{
	uint[] m_flgs;
	string m_flg_str = string.Empty;
	public NAFlg ()
	{
		
	}
	~NAFlg ()
	{
		m_flg_str = string.Empty;
		m_flgs = null;
	}
	public void CreateFlgs (string flg_str)
	{
		m_flg_str = flg_str;
		// Example: "1ff0000000a" (11 chars) gives two words, word 0 = 0xa from the last 8
		// characters and word 1 = 0x1ff from the leading 3.
		m_flgs = StringFlgParser (flg_str);
	}
	public string CreateString ()
	{
		if (m_flgs == null) {
			return "0";
		}
		// Each word is written as 8 hex digits, highest word first, so a loaded "1ff" comes back
		// as "000001ff".
		m_flg_str = FlgArrayToString (m_flgs);
		return m_flg_str;
	}
	public bool Is (uint index)
	{
		if (m_flgs == null) {
			return false;
		}
		return IsFlg (m_flgs, index);
	}
	public void Set (uint index, bool flg)
	{
		if (m_flgs == null) {
			return;
		}
		// The array must be grown before SetFlg, because OnFlg and OffFlg silently ignore an index
		// beyond the last word.
		m_flgs = ExtendFlgArrayBuffer (m_flgs, index);
		SetFlg (m_flgs, index, flg);
	}
	/// <summary>
	/// Bitsの数を数える
	/// </summary>
	public uint BitsNum ()
	{
		if (m_flgs == null) {
			return 0;
		}
		int i = 0;
		int max_flg = m_flgs.Length;
		uint val = 0;
		for (i = 0; i < max_flg; i++) {
			uint n = m_flgs [i];
			// Parallel bit count: adjacent 1-, 2-, 4-, 8- and 16-bit fields are summed in place,
			// so the word ends as its number of set bits, e.g. 0xF0 gives 4.
			n = (n & 0x55555555) + (n >> 1 & 0x55555555);
			n = (n & 0x33333333) + (n >> 2 & 0x33333333);
			n = (n & 0x0f0f0f0f) + (n >> 4 & 0x0f0f0f0f);
			n = (n & 0x00ff00ff) + (n >> 8 & 0x00ff00ff);
			n = (n & 0x0000ffff) + (n >> 16 & 0x0000ffff);
			val = val + n;
		}
		return val;
	}
	public long LastIndex ()
	{
		if (m_flgs == null) {
			return -1;
		}
		int i = 0;
		int max_flg = m_flgs.Length;
		// Scans from the highest word and highest bit down, so the first hit is the largest set
		// index; a word 1 of 0x20 returns 32*1+5 = 37.
		for (i = max_flg - 1; i >= 0; i--) {
			uint n = m_flgs [i];
			if (n > 0) {
				for (int bit = 31; bit >= 0; bit--) {
					if ((n >> bit) > 0) {
						return 32 * i + bit;
					}
				}
			}
		}
		// Reached when no bits are set, including an all-zero array.
		return -1;
	}
	public string DebugString {
		get {
			CreateString ();
			return m_flg_str;
		}
	}
	//--- FlgArrayを取得して使う用-----
	bool IsFlg (uint[] flgs, uint no)
	{
		if (flgs == null) {
			return false;
		}
		// no >> 5 is the word index; for no = 37 that is word 1, and 37 % 32 = 5 is the bit in it.
		uint array = no >> 5;
		if (flgs.Length <= array) {
			return false;
		}
		int bitpos = (int)(no % 32);
		uint i = ((uint)1) << bitpos;
		if ((flgs [array] & i) == 0) {
			return false;
		}
		return true;
	}
	void OnFlg (uint[] flgs, uint no)
	{
		if (flgs == null) {
			return;
		}
		uint array = no >> 5;
		if (flgs.Length <= array) {
			return;
		}
		int bitpos = (int)(no % 32);
		uint i = ((uint)1) << bitpos;
		flgs [array] = flgs [array] | i;
	}
	void OffFlg (uint[] flgs, uint no)
	{
		if (flgs == null) {
			return;
		}
		uint array = no >> 5;
		if (flgs.Length <= array) {
			return;
		}
		int bitpos = (int)(no % 32);
		uint i = ((uint)1) << bitpos;
		flgs [array] = flgs [array] & (~i);
	}
	void SetFlg (uint[] flgs, uint no, bool bf)
	{
		if (bf) {
			OnFlg (flgs, no);
		} else {
			OffFlg (flgs, no);
		}
	}
	string FlgArrayToString (uint[] flgs)
	{
		string s = string.Empty;
		if (flgs == null) {
			return s;
		}
		for (int i = flgs.Length - 1; i >= 0; i--) {
            s += flgs[i].ToString("x08");
		}
		return s;
	}
	uint[] StringFlgParser (string flg)
	{
		// An empty string or "0" yields a single zero word rather than an empty array.
		if (flg.Length <= 0 || flg.CompareTo ("0") == 0) {
			uint[] r = new uint[1];
			r [0] = 0;
			return r;
		}
		int index = flg.Length;
		int fl = (int)System.Math.Ceiling ((double)flg.Length / 8.0f);
		uint[] flgs = new uint[fl];
		for (int i = 0; i < fl; i++) {
			flgs [i] = 0;
			if (index <= 0) {
				break;
			}
			int leg = 8;
			// Cuts 8 characters at a time from the right; the leftmost piece may be shorter and
			// its length is reduced by the overshoot.
			index = index - 8;
			if (index < 0) {
				leg = leg + index;
				index = 0;
			}
			string str = flg.Substring (index, leg);
			flgs [i] = Convert.ToUInt32 (str, 16);
		}
		return flgs;
	}
	uint[] ExtendFlgArrayBuffer (uint[] arrayBuffer, uint no)
	{
		// For no = 70 the word index is 2, so an array of length 2 or less is replaced by a
		// zero-filled copy of length 3.
		uint size = (uint)(no >> 5);
		if (arrayBuffer.Length > size) {
			return arrayBuffer;
		}
		uint[] r = new uint[size + 1];
		Array.Clear (r, 0, r.Length);
		Array.Copy (arrayBuffer, r, arrayBuffer.Length);
		return r;
	}

	//------------------- 指定のbitの値をuint(32bit)それぞれで扱わず、byte(8bit)で取り出す----------------------
	// Byte版 --------------
	public static byte GetBitFiledToByte (uint[] flgs, uint no)
	{
		if (flgs == null) {
			return 0;
		}
		// Here no counts bytes, four per word: no = 5 reads word 1 shifted right by 8 bits.
		uint offset = no / (32 / 8);
		if (flgs.Length <= offset) {
			return 0;
		}
		uint flg_bit_offset = ((no % (32 / 8)) * 8);
		return (byte)((flgs [offset] >> (int)flg_bit_offset) & (0xff));
	}
	// ＦｌｇByte配列-> string 
	// Byte配列を使ったほうが、Flgを圧縮できる
	public static string FlgByteArrayToString (byte[] flgs)
	{
		string s = string.Empty;
		if (flgs == null) {
			return s;
		}
		for (int i = flgs.Length - 1; i >= 0; i--) {
            s+=flgs[i].ToString("x02");
		}
		return s;
	}
	// ＦｌｇString -> byte配列
	// byteのArrayを使う場合は、こちらで処理をする
	public static byte[] StringFlgParserToByte (string flg)
	{
		if (flg.Length <= 0 || flg.CompareTo ("0") == 0) {
            byte[] r = new byte[1];
			r [0] = 0;
			return r;
		}
		int index = flg.Length;
		// 16進文字は　両側で１バイトを表すので、 /2で１バイトずつの配列にする ex AABBCC → AA, BB, CC に配列を１つ１つ分けたい
		int fl = (int)System.Math.Ceiling ((double)flg.Length / 2.0f);
		byte[] flgs = new byte[fl];
		for (int i = 0; i < fl; i++) {
			flgs [i] = 0;
			if (index <= 0) {
				break;
			}
			int leg = 2;
			index = index - 2;
			if (index < 0) {
				leg = leg + index;
				index = 0;
			}
			string str = flg.Substring (index, leg);
			flgs [i] = Convert.ToByte (str, 16);
		}
		return flgs;
	}
	public static byte[] ExtendFlgArrayBufferToByte (byte[] arrayBuffer, uint no)
	{
        // Unlike the uint version, no is already the byte index, so the result has at least no + 1
        // bytes.
        uint size = (uint)(no);
		if (arrayBuffer.Length > size) {
			return arrayBuffer;
		}
		byte[] r = new byte[size + 1];
		Array.Clear (r, 0, r.Length);
        Array.Copy(arrayBuffer, r, arrayBuffer.Length);
		return r;
	}
}
