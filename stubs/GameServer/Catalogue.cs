// Stand-in for the game's web back end: its catalogue, read from data/catalogue.json. The entries keep
// the names the master reply (getMast, MasterInterface.ConvertData) gives them, plus what only the
// server uses (prices, sells, items, stamps' rewards, which story a still comes with).
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	class Catalogue
	{
		// A login-bonus card holds this many stamps (LoginBonusDialog.ONE_ROUND_MAX).
		const int ROUND_STAMPS = 15;

		JsonObject		m_root;

		public Catalogue( string dataDir )
		{
			m_root = Read( Path.Combine( dataDir, "catalogue.json" ) ).AsObject();
			Walk( m_root );
		}

		// The data files are JSON with // comments.
		public static JsonNode Read( string path )
		{
			return JsonNode.Parse( File.ReadAllText( path ), null, new JsonDocumentOptions { CommentHandling = JsonCommentHandling.Skip } );
		}

		// A parsed node fills itself on first use; filled once here, the catalogue is only read after,
		// from any thread.
		static void Walk( JsonNode n )
		{
			if( n is JsonObject o ){
				foreach( KeyValuePair<string, JsonNode> p in o ) Walk( p.Value );
			} else if( n is JsonArray a ){
				foreach( JsonNode x in a ) Walk( x );
			}
		}

		public JsonObject Root { get { return m_root; } }

		public static int Int( JsonNode n ) { return n.GetValue<int>(); }
		public static string Str( JsonNode n ) { return n == null ? string.Empty : n.GetValue<string>(); }

		public string DataVer { get { return Str( m_root["dataver"] ); } }
		public JsonObject Start { get { return m_root["start"].AsObject(); } }
		public int InviteTicket { get { return Int( m_root["invite"]["ticket"] ); } }
		public int InviteMax { get { return Int( m_root["invite"]["max"] ); } }

		public IEnumerable<JsonNode> List( string key )
		{
			JsonArray a = m_root[key] as JsonArray;
			return a == null ? Enumerable.Empty<JsonNode>() : a;
		}

		public JsonNode Find( string key, string idKey, string id )
		{
			return List( key ).FirstOrDefault( n => n[idKey].ToString() == id );
		}

		public JsonNode Story( string id ) { return Find( "stories", "storyid", id ); }
		public JsonNode Gacha( string id ) { return Find( "gachas", "gachaid", id ); }
		public JsonNode Mission( int id ) { return Find( "missions", "missionid", id.ToString() ); }
		public JsonNode Master( string name ) { return Find( "masters", "name", name ); }

		// The collection lists by item type (1 still, 3 film, 4 voice, 5 cd): the catalogue's list, its id
		// key, the master's section and its list field.
		public static readonly Dictionary<int, string[]> COLLECTION = new Dictionary<int, string[]> {
			{ 1, new[] { "stills", "stillid", "stillmst", "stilllist" } },
			{ 3, new[] { "films", "filmid", "filmmst", "filmlist" } },
			{ 4, new[] { "voices", "voiceid", "voicemst", "voicelist" } },
			{ 5, new[] { "cds", "cdid", "cdmst", "cdlist" } },
		};

		public JsonNode Collection( int itemtype, string id )
		{
			return COLLECTION.ContainsKey( itemtype ) ? Find( COLLECTION[itemtype][0], COLLECTION[itemtype][1], id ) : null;
		}

		// The stamp card position of a login day: cards repeat once every round has been used, so the
		// position always has a round in loginbonusmst.
		public int StampPos( int days )
		{
			int rounds = List( "loginbonus" ).Count();
			return (days - 1) % (rounds * ROUND_STAMPS) + 1;
		}

		public JsonNode Stamp( int stampcnt )
		{
			return List( "loginbonus" ).SelectMany( r => r["stamps"].AsArray() ).FirstOrDefault( s => Int( s["stampcnt"] ) == stampcnt );
		}

		// getMast: every section the title and the scenes read, built from the catalogue, added to r.
		// Nested lists are always present, as MasterInterface.Release clears them without a null check.
		public void MasterReply( JsonObject r )
		{
			foreach( string key in new[] { "urgentinfo", "normalinfo", "bannerinfo", "campaigninfo", "charactermst", "tipsmst", "invcodectrlmst", "prodsellctrlmst" } ){
				if( m_root[key] != null ) r[key] = m_root[key].DeepClone();
			}

			// Story types 0 and 1 are always sent: save sync (NAFileSave.getSaveDataFromDB) reads both.
			JsonArray storymst = new JsonArray();
			foreach( int type in new[] { 0, 1 }.Concat( List( "stories" ).Select( s => Int( s["storytype"] ) ) ).Distinct() ){
				storymst.Add( new JsonObject {
					["storytype"] = type,
					["storylist"] = new JsonArray( List( "stories" ).Where( s => Int( s["storytype"] ) == type ).Select( s => s.DeepClone() ).ToArray() ),
				} );
			}
			r["storymst"] = storymst;

			JsonArray gachamst = new JsonArray();
			foreach( JsonNode g in List( "gachas" ) ){
				JsonObject m = g.DeepClone().AsObject();
				m["allcnt"] = g["itemlist"].AsArray().Count;
				gachamst.Add( m );
			}
			r["gachamst"] = gachamst;

			JsonArray bonus = new JsonArray();
			foreach( JsonNode round in List( "loginbonus" ) ){
				JsonObject m = round.DeepClone().AsObject();
				m["loginbonuslist"] = new JsonArray( round["stamps"].AsArray().Select( s => new JsonObject {
					["stampcnt"] = Int( s["stampcnt"] ),
					["icon"] = Str( s["icon"] ),
				} ).ToArray() );
				bonus.Add( m );
			}
			r["loginbonusmst"] = bonus;

			// Collections are grouped by character, one entry for each character (an empty list where
			// it has none): the collection's tabs look their character up in each.
			foreach( string[] c in COLLECTION.Values ){
				JsonArray mst = new JsonArray();
				foreach( int chara in List( "charactermst" ).Select( n => Int( n["characterid"] ) ) ){
					mst.Add( new JsonObject {
						["characterid"] = chara,
						[c[3]] = new JsonArray( List( c[0] ).Where( n => Int( n["characterid"] ) == chara ).Select( n => n.DeepClone() ).ToArray() ),
					} );
				}
				r[c[2]] = mst;
			}
			r["miterumst"] = new JsonArray();
			r["moviemst"] = new JsonArray();
		}
	}
}
