/*
 * Holds a version list: an overall version string, names of required data, and version-and-name
 * entries for movie, CD, still and story files.
 */
namespace PrileLin
{
	using System.Collections.Generic;

	public class FileData
	{
		public string	ver;
		public string	name;
	}
	public class VerList
	{
		public string					ver;		//バージョン情報
		
		public List<string>				master;		//最低限の情報データリスト
		public List<FileData>			film;		//ムービー再生の時のデータリスト
		public List<FileData>			cd;			//CDファイルの時のデータリスト
		public List<FileData>			still;		//スチル一覧で出たやつ
		public List<FileData>			story;		//ストーリーで取ったやつ
	}
}
