/*
 * Singleton that compares stored file versions from NAFileSave against master data versions and
 * collects each stored file whose master version is newer as a newline-separated list of prefixed
 * paths. FileCheck rebuilds the list and the flag; Flg and FileList only report the result of the
 * last run.
 */
using UnityEngine;

namespace PrileLin
{
	public class NACheckFile
	{
		/// <summary>
		/// Shared instance handed out by Inst; Release drops it, so the next Inst returns a fresh
		/// object with no list and a false flag.
		/// </summary>
		static private NACheckFile m_file;
		private bool				m_flg;
		private string				m_fileList;
		
		
		public NACheckFile ()
		{
		}
		
		static public NACheckFile Inst()
		{
			if( m_file == null ){
				m_file = new NACheckFile();
			}
			
			return m_file;
		}

		public void Release()
		{
			if( m_file != null ){
				m_file = null;
			}
		}

		public bool Flg()
		{
			return m_flg;
		}

		public string FileList()
		{
			return m_fileList;
		}

		public void FileCheck()
		{
			// Reset first so a run with no newer files leaves an empty list and a false flag.
			m_fileList = string.Empty;
			m_flg = false;
			
			// スチル
			if( NAFileSave.Inst().VersionList().still != null ){
				for( int i=0;i<NAFileSave.Inst().VersionList().still.Count;i++ ){
					bool flg = false;
					string name = NAFileSave.Inst().VersionList().still[i].name;
					string ver = NAFileSave.Inst().VersionList().still[i].ver;
					
					// The inner break stops at the first master entry whose id matches, newer or
					// not; the outer loop only stops once a newer match is found, so other masters
					// holding the same id are still checked.
					foreach (StillMst mst in DataBase.Inst().Master().Still().Values)
					{
						foreach(StillList list in mst.list){
							if( name == list.id ){
								if( TimerComp(ver, list.ver) ){
									flg = true;
								}
								break;
							}
						}
						
						if( flg ){
							break;	
						}
					}
					
					if( flg ){
						// Each newer file adds one line with its category prefix.
						m_fileList += "still/" + name + "\n";	
					}
				}
			}
			
			// フィルム
			if( NAFileSave.Inst().VersionList().film != null ){
				for( int i=0;i<NAFileSave.Inst().VersionList().film.Count;i++ ){
					bool flg = false;
					string name = NAFileSave.Inst().VersionList().film[i].name;
					string ver = NAFileSave.Inst().VersionList().film[i].ver;
					
					foreach (FilmMst mst in DataBase.Inst().Master().Film().Values)
					{
						foreach(FilmList list in mst.list){
							if( name == list.id ){
								if( TimerComp(ver, list.ver) ){
									flg = true;
								}
								break;
							}
						}
						
						if( flg ){
							break;	
						}
					}
					
					if( flg ){
						m_fileList += "animefilm/" + name + "\n";	
					}				
				}
			}
			
			// ボイス
			if( NAFileSave.Inst().VersionList().cd != null ){
				for( int i=0;i<NAFileSave.Inst().VersionList().cd.Count;i++ ){
					bool flg = false;
					string name = NAFileSave.Inst().VersionList().cd[i].name;
					string ver = NAFileSave.Inst().VersionList().cd[i].ver;
					
					foreach (VoiceMst mst in DataBase.Inst().Master().Voice().Values)
					{
						foreach(VoiceList list in mst.list){
							if( name == list.id ){
								if( TimerComp(ver, list.ver) ){
									flg = true;
								}
								break;
							}
						}
						
						if( flg ){
							break;	
						}
					}
					
					if( flg ){
						m_fileList += "cd/" + name + "\n";	
					}				
				}
			}
			
			// CD
			if( NAFileSave.Inst().VersionList().cd != null ){
				for( int i=0;i<NAFileSave.Inst().VersionList().cd.Count;i++ ){
					bool flg = false;
					string name = NAFileSave.Inst().VersionList().cd[i].name;
					string ver = NAFileSave.Inst().VersionList().cd[i].ver;
					
					foreach (CDMst mst in DataBase.Inst().Master().CD().Values)
					{
						foreach(CDList list in mst.list){
							if( name == list.id ){
								if( TimerComp(ver, list.ver) ){
									flg = true;
								}
								break;
							}
						}
						
						if( flg ){
							break;	
						}
					}
					
					if( flg ){
						m_fileList += "cd/" + name + "\n";	
					}				
				}
			}
			
			// ストーリー
			if( NAFileSave.Inst().VersionList().story != null ){
				for( int i=0;i<NAFileSave.Inst().VersionList().story.Count;i++ ){
					bool flg = false;
					string name = NAFileSave.Inst().VersionList().story[i].name;
					string ver = NAFileSave.Inst().VersionList().story[i].ver;
					
					foreach(StoryMst mst in DataBase.Inst().Master().Story()){
						foreach(StoryList list in mst.storyList.Values){
							if( name == list.id ){
								if( TimerComp(ver, list.ver) ){
									flg = true;
								}
								break;
							}
						}
						
						if( flg ){
							break;	
						}
					}
					
					if( flg ){
						m_fileList += "story/" + name + "\n";	
					}
				}	
			}
			
			// チェック
			if(!string.IsNullOrEmpty(m_fileList)){
				// Drops the trailing newline, so entries still/a and story/b yield two lines with
				// no empty line after them.
				m_fileList = m_fileList.Remove(m_fileList.Length-1, 1);
				NADebug.Log("file:" + m_fileList);
				
				m_flg = true;
			}
		}

		/// <summary>
		/// Returns true when the master stamp (before) is later than the stored stamp (now). Both
		/// must be at least ten digits of year, month, day and hour, or Substring or Parse throws;
		/// dates are compared first and the hour only breaks a tie, so stored hour 10 against
		/// master hour 14 on the same day gives true.
		/// </summary>
		private bool TimerComp( string now, string before )
		{
			int nowYear = int.Parse(now.Substring(0, 4));
			int nowMonth = int.Parse(now.Substring(4, 2));
			int nowDay = int.Parse(now.Substring(6, 2));
			int nowHour = int.Parse(now.Substring(8, 2));
			
			System.DateTime nowTime = new System.DateTime(nowYear, nowMonth, nowDay);
			
			int beforeYear = int.Parse(before.Substring(0, 4));
			int beforeMonth = int.Parse(before.Substring(4, 2));
			int beforeDay = int.Parse(before.Substring(6, 2));
			int beforeHour = int.Parse(before.Substring(8, 2));
			
			System.DateTime beforeTime = new System.DateTime(beforeYear, beforeMonth, beforeDay);
			
			// CompareTo gives 1 when the master date is later, -1 when it is earlier and 0 when
			// they are equal.
			int cnt = beforeTime.CompareTo(nowTime);
			switch( cnt ){
			case 0:
				if( nowHour < beforeHour ){
					return true;	
				}
				
				return false;
			case 1:
				return true;
			case -1:
				return false;
			}		
			
			return false;
		}
	}
}
