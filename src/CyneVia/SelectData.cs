/*
 * Holds a label and a text list. cnt starts at -1 and the list starts empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyneVia
{
	public class SelectData
	{
		public sbyte cnt; 		// 作成してる回数
		public string label;	// タグの名前
		public List<string> text; 
		
		public SelectData()
		{
			this.cnt = -1;
			this.text = new List<string>();	
		}
	}
}
