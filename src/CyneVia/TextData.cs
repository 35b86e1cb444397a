/*
 * Pairs a name with a list of text lines, initially empty.
 */
using UnityEngine;
using System.Collections.Generic;

namespace CyneVia
{
	public class TextData
	{
		public string name;
		public List<string> text;
		
		public TextData()
		{
			this.text = new List<string>();	
		}
	}
}
