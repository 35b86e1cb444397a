// Stand-in for the game's web back end: its players, one per uid, made at login from the member
// number, kept in memory and, with --state FILE, in that file between runs.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	// A story save as setStorySave sends it and getStorySave gives it back.
	class StorySave
	{
		public int		epno, ptno, brno, isrd, clrd;
		public string	stch = string.Empty;
	}

	class Account
	{
		public string	uid, sno;
		public string	code;									// this player's own invite code
		public string	lastname = string.Empty, firstname = string.Empty;
		public string	invcode = string.Empty;					// the code this player entered
		public string	address = string.Empty;
		public int		magflg, silver, ticket, point, tryalcnt, session;
		public Dictionary<string, int>	stories = new Dictionary<string, int>();	// storyid -> possessiontype
		public List<string>	stills = new List<string>(), voices = new List<string>(), films = new List<string>(), cds = new List<string>();
		public List<string>	read = new List<string>();			// stories read to the end
		public List<int>	cleared = new List<int>(), rewarded = new List<int>();	// mission ids
		public int		logindays;
		public string	lastday = string.Empty;
		public bool		newday;									// a login counted a day the user info has not reported yet
		public List<int>	bonus = new List<int>();				// login-bonus stamps not received yet
		public int		invitesNew, invitesDone;				// players who entered this player's code
		public Dictionary<string, string>	freedraw = new Dictionary<string, string>();	// gachaid -> day of the free draw
		public Dictionary<string, StorySave>	saves = new Dictionary<string, StorySave>();

		// The owned list of a collection item type (1 still, 3 film, 4 voice, 5 cd).
		public List<string> Owned( int itemtype )
		{
			switch( itemtype ){
				case 1: return stills;
				case 3: return films;
				case 4: return voices;
				case 5: return cds;
			}
			return null;
		}
	}

	class Store
	{
		static readonly JsonSerializerOptions OPTIONS = new JsonSerializerOptions {
			IncludeFields = true,
			WriteIndented = true,
			Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
		};

		string			m_file;
		List<Account>	m_accounts;

		public Store( string file )
		{
			m_file = file;
			m_accounts = new List<Account>();
			if( file != null && File.Exists( file ) ){
				m_accounts = JsonSerializer.Deserialize<List<Account>>( File.ReadAllText( file ), OPTIONS );
			}
		}

		public Account BySno( string sno ) { return m_accounts.Find( a => a.sno == sno ); }
		public Account ByUid( string uid ) { return m_accounts.Find( a => a.uid == uid ); }
		public Account ByCode( string code ) { return m_accounts.Find( a => a.code == code ); }

		public Account Create( string sno, JsonObject start )
		{
			Account a = new Account();
			long uid = 100000001 + m_accounts.Count;
			a.uid = uid.ToString();
			a.sno = sno;
			// Invite codes are short ASCII (the name screen cuts them to 9 characters).
			a.code = "KH" + Convert.ToString( uid, 16 ).ToUpperInvariant();
			a.silver = Catalogue.Int( start["silver"] );
			a.ticket = Catalogue.Int( start["ticket"] );
			a.point = Catalogue.Int( start["point"] );
			a.tryalcnt = Catalogue.Int( start["tryalcnt"] );
			m_accounts.Add( a );
			return a;
		}

		public void Save()
		{
			if( m_file == null ) return;
			string tmp = m_file + ".tmp";
			File.WriteAllText( tmp, JsonSerializer.Serialize( m_accounts, OPTIONS ) );
			File.Move( tmp, m_file, true );
		}
	}
}
