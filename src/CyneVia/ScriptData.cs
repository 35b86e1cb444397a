/*
 * Plain data holders for the scenario system: named lists of script lines, step records that group
 * those lists with an ID, a count and a length, a development variant, and pairs of a name and an
 * integer value.
 */
using System.Collections.Generic;

namespace CyneVia
{

	///<summary>
	///シナリオシステム
    ///データロード管理
	///</summary>
	public class ScriptData
	{
		public string name;
		public List<string> line;
	}

	/// <summary>
    /// ステップデータ
    /// </summary>
	public class StepData
	{
		public int id;
		public int cnt;
		public int len;
		public string name;
		public string value;

		public List<ScriptData> line;
	}

	/// <summary>
    /// 開発用ステップデータ
    /// </summary>
	public class DevData
	{
		public int id;
		public int cnt;
		public int len;
		public string name;

		public List<ScriptData> step;
	}

	public class ScriptValue
	{
		public string Name;
		public int Value;
	}
}
