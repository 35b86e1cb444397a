// Stand-in for the game's script tool chain: writes the story engine's compiled script (.nasb, read by
// CyneVia.ScriptEngin.Load) from a readable source in data/. Three tables: scripts, switch steps and
// if blocks; int32 counts little-endian, strings UTF-8 ending in a NUL byte.
using System.IO;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	static class Nasb
	{
		// src: { scripts: [{name, lines}], steps: [{id, cnt, len, name, value, cases}], ifs: [{id, cnt, len, name, cases}] },
		// a case being {name, lines}. id, cnt and len say where a block returns to (script index, case, line).
		public static byte[] Build( JsonNode src )
		{
			MemoryStream ms = new MemoryStream();
			BinaryWriter w = new BinaryWriter( ms );
			JsonArray scripts = src["scripts"].AsArray();
			w.Write( scripts.Count );
			foreach( JsonNode s in scripts ){
				Str( w, s["name"] );
				Lines( w, s["lines"] );
			}
			foreach( string table in new[] { "steps", "ifs" } ){
				JsonArray blocks = src[table] as JsonArray ?? new JsonArray();
				w.Write( blocks.Count );
				foreach( JsonNode b in blocks ){
					w.Write( Catalogue.Int( b["id"] ) );
					w.Write( Catalogue.Int( b["cnt"] ) );
					w.Write( Catalogue.Int( b["len"] ) );
					Str( w, b["name"] );
					if( table == "steps" ) Str( w, b["value"] );	// the variable that picks the case
					JsonArray cases = b["cases"].AsArray();
					w.Write( cases.Count );
					foreach( JsonNode c in cases ){
						Str( w, c["name"] );
						Lines( w, c["lines"] );
					}
				}
			}
			w.Flush();
			return ms.ToArray();
		}

		// One script of plain lines, no blocks.
		public static byte[] Build( string[] lines )
		{
			return Build( new JsonObject {
				["scripts"] = new JsonArray( new JsonObject { ["name"] = "main", ["lines"] = new JsonArray( lines.Select( l => (JsonNode)l ).ToArray() ) } ),
			} );
		}

		static void Lines( BinaryWriter w, JsonNode lines )
		{
			JsonArray a = lines.AsArray();
			w.Write( a.Count );
			foreach( JsonNode l in a ) Str( w, l );
		}

		static void Str( BinaryWriter w, JsonNode s )
		{
			w.Write( Encoding.UTF8.GetBytes( Catalogue.Str( s ) ) );
			w.Write( (byte)0 );
		}
	}
}
