// Stand-in for the game's download server (GameState.DL_URL) and banner host: the version list, the
// master zips, a zip per downloadable item built at run time from data/, and blank placeholders for
// the art, sound and movie files that don't exist. Answered by path, whatever the base.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Text;
using System.Text.Json.Nodes;

namespace GameServer
{
	class Downloads
	{
		// Every picture is this PNG: GetImageData refuses 8x8 and smaller (Unity's error image). The
		// .unity3d asset bundles are served as the same PNG bytes; the engine stand-in reads them.
		static readonly byte[] PNG = Png( 16, 16 );
		// Sound is a few silent MPEG-1 Layer III frames (about a quarter second).
		static readonly byte[] MP3 = Mp3( 10 );

		Catalogue		m_cat;
		string			m_dataDir;

		public Downloads( Catalogue cat, string dataDir )
		{
			m_cat = cat;
			m_dataDir = dataDir;
		}

		// null: nothing at this path.
		public Reply Answer( string path )
		{
			string[] seg = path.Split( '/', StringSplitOptions.RemoveEmptyEntries );
			if( seg.Length == 0 ) return null;
			string file = seg[seg.Length - 1], dir = seg.Length > 1 ? seg[seg.Length - 2] : string.Empty;
			if( file == "ver.txt" && dir == "ver" ) return new Reply( 200, "text/plain; charset=utf-8", VerTxt() );
			if( file.EndsWith( ".zip" ) ){
				Dictionary<string, byte[]> entries = ZipEntries( dir, file.Substring( 0, file.Length - 4 ) );
				return entries == null ? null : new Reply( 200, "application/zip", Zip( entries ) );
			}
			return Placeholder( file );
		}

		// The blank file of a picture, bundle, sound or movie; null for any other.
		static Reply Placeholder( string file )
		{
			switch( Path.GetExtension( file ) ){
				case ".png":		return new Reply( 200, "image/png", PNG );
				case ".unity3d":	return new Reply( 200, "application/octet-stream", PNG );
				case ".mp3":		return new Reply( 200, "audio/mpeg", MP3 );
				case ".mp4":		return new Reply( 200, "video/mp4", new byte[0] );
			}
			return null;
		}

		// android/ver/ver.txt: the data version and the master zips, in the shape of save/ver.txt
		// (NAFileSave.VersionListLoad). A master zip is named <type>_<version>.zip.
		byte[] VerTxt()
		{
			JsonObject ver = new JsonObject {
				["ver"] = m_cat.DataVer,
				["master"] = new JsonArray( m_cat.List( "masters" ).Select( m => new JsonObject {
					["fn"] = Catalogue.Str( m["name"] ) + "_" + m_cat.DataVer + ".zip",
				} ).ToArray() ),
			};
			return Json( ver );
		}

		// The files of a zip, by the folder getDLDest names (dl/<list>/<id>.zip) or master/.
		Dictionary<string, byte[]> ZipEntries( string dir, string name )
		{
			Dictionary<string, byte[]> entries = new Dictionary<string, byte[]>();
			JsonNode n;
			switch( dir ){
				case "master":
					n = m_cat.Master( name.Substring( 0, Math.Max( 0, name.LastIndexOf( '_' ) ) ) );
					if( n == null ) return null;
					foreach( JsonNode f in n["files"].AsArray() ) entries[ Catalogue.Str( f ) ] = Placeholder( Catalogue.Str( f ) )?.body ?? new byte[0];
					return entries;

				// The story's scripts, one file per chapter and part, at the path SceneScript reads
				// (script/<chara>/<kind>/<scriptfile>_NN_PPA.nasb), and its voice folder. The last
				// chapter has one file per ending, A to C: ScriptResult picks it by the state the
				// chapter before ended on (branch 2 - (state - 100)). A part before its chapter's last
				// ends by naming the next part's file (the link tag).
				case "stories":
					n = m_cat.Story( name );
					if( n == null ) return null;
					string sf = Catalogue.Str( n["scriptfile"] );
					JsonNode src = Catalogue.Read( Path.Combine( m_dataDir, Catalogue.Str( n["script"] ) ) );
					byte[] nasb = Nasb.Build( src );
					// An extra story's kind is the five characters after the chara (BAN01), the others' the last three.
					string kind = Catalogue.Int( n["storytype"] ) == 4 ? sf.Substring( 3, 5 ) : sf.Substring( sf.Length - 3 );
					// A mini episode (type 5) is one file, its scriptfile (SceneGacha_minicolle).
					if( Catalogue.Int( n["storytype"] ) == 5 ) entries[ "script/" + sf.Substring( 0, 3 ) + "/MIN/" + sf + ".nasb" ] = nasb;
					else for( int ch = 1; ch <= Catalogue.Int( n["chaptercnt"] ); ch++ ){
						for( int pt = 1; pt <= Catalogue.Int( n["partcnt"] ); pt++ ){
							foreach( char b in ch == Catalogue.Int( n["chaptercnt"] ) ? "ABC" : "A" )
								entries[ "script/" + sf.Substring( 0, 3 ) + "/" + kind + "/" + sf + "_" + ch.ToString( "D2" ) + "_" + pt.ToString( "D2" ) + b + ".nasb" ] =
									pt < Catalogue.Int( n["partcnt"] ) ? Nasb.Build( Link( src, ch, pt + 1, b - 'A' ) ) : nasb;
						}
					}
					entries[ Catalogue.Str( n["voicedir"] ) + "/" + sf + "_01.mp3" ] = MP3;
					return entries;

				// A still: its header (SceneStill, HeaderLoad.Type.Still), its caption script, picture
				// and the PNG the SAVE button copies (still/<id>.png). The script loads the picture
				// first: the engine reads a script only after a data_start has loaded something.
				case "stills":
					n = m_cat.Collection( 1, name );
					if( n == null ) return null;
					entries[ "still/header/" + name + ".dat" ] = Json( new JsonObject { ["file"] = "still/script/" + name, ["img0"] = "Texture/still/" + name } );
					entries[ "still/script/" + name + ".nasb" ] = Nasb.Build( new[] {
						"data_add=\"Texture/still/" + name + "\"",
						"data_start",
						"text_name=\"" + CharaName( n ) + "\"",
						"text_print=\"" + Catalogue.Str( n["text"] ) + "▼\"",
					} );
					entries[ "Texture/still/" + name + ".unity3d" ] = PNG;
					entries[ "still/" + name + ".png" ] = PNG;
					return entries;

				// A voice or cd: its header (SceneVoice, HeaderLoad.Type.CD) and its sound.
				case "voices":
				case "cds":
					n = m_cat.Collection( dir == "voices" ? 4 : 5, name );
					if( n == null ) return null;
					string sound = dir == "voices" ? "sound/voice/" + name.Split( '_' )[1] + "/" + name : "sound/cd/" + name;
					entries[ "cd/header/" + name + ".dat" ] = Json( new JsonObject { ["file"] = sound } );
					entries[ sound + ".mp3" ] = MP3;
					return entries;

				// A film: the picture the collection checks for (CollectionAnimeFilm) and the movie
				// SceneAnimeFilm plays.
				case "films":
					if( m_cat.Collection( 3, name ) == null ) return null;
					entries[ "Texture/animefilm/" + name + ".unity3d" ] = PNG;
					entries[ "Texture/animefilm/" + name + ".mp4" ] = new byte[0];
					return entries;
			}
			return null;
		}

		// The story's source with its last line (the story's end, state 100) ending the part with
		// state -1 (the story goes on), then naming the file to go on to.
		static JsonNode Link( JsonNode src, int ch, int pt, int branch )
		{
			JsonNode s = src.DeepClone();
			JsonArray lines = s["scripts"][0]["lines"].AsArray();
			lines[lines.Count - 1] = "storyEnd=\"-1\"";
			lines.Add( "link=\"" + ch + "," + pt + "," + branch + "\"" );
			return s;
		}

		string CharaName( JsonNode item )
		{
			JsonNode c = m_cat.Find( "charactermst", "characterid", item["characterid"].ToString() );
			return c == null ? string.Empty : Catalogue.Str( c["name"] );
		}

		// ver.txt and header files are JSON text.
		static byte[] Json( JsonObject h )
		{
			return Encoding.UTF8.GetBytes( h.ToJsonString() );
		}

		static byte[] Zip( Dictionary<string, byte[]> entries )
		{
			MemoryStream ms = new MemoryStream();
			using( ZipArchive zip = new ZipArchive( ms, ZipArchiveMode.Create, true ) ){
				foreach( KeyValuePair<string, byte[]> kv in entries ){
					using( Stream s = zip.CreateEntry( kv.Key ).Open() ) s.Write( kv.Value, 0, kv.Value.Length );
				}
			}
			return ms.ToArray();
		}

		//------------------------------------------------------------------
		// A grey RGBA PNG.
		static byte[] Png( int w, int h )
		{
			byte[] raw = new byte[h * (1 + w * 4)];
			for( int y = 0; y < h; y++ ){
				for( int x = 0; x < w; x++ ){
					int p = y * (1 + w * 4) + 1 + x * 4;
					raw[p] = raw[p + 1] = raw[p + 2] = 0x80;
					raw[p + 3] = 0xFF;
				}
			}
			MemoryStream z = new MemoryStream();
			using( ZLibStream zs = new ZLibStream( z, CompressionLevel.Optimal, true ) ) zs.Write( raw, 0, raw.Length );

			MemoryStream png = new MemoryStream();
			png.Write( new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A } );
			byte[] ihdr = new byte[13];
			BigEndian( ihdr, 0, w );
			BigEndian( ihdr, 4, h );
			ihdr[8] = 8;		// bit depth
			ihdr[9] = 6;		// RGBA
			Chunk( png, "IHDR", ihdr );
			Chunk( png, "IDAT", z.ToArray() );
			Chunk( png, "IEND", new byte[0] );
			return png.ToArray();
		}

		static void Chunk( MemoryStream png, string type, byte[] data )
		{
			byte[] len = new byte[4], crc = new byte[4];
			BigEndian( len, 0, data.Length );
			byte[] body = Encoding.ASCII.GetBytes( type ).Concat( data ).ToArray();
			BigEndian( crc, 0, (int)Crc32( body ) );
			png.Write( len );
			png.Write( body );
			png.Write( crc );
		}

		static void BigEndian( byte[] b, int at, int v )
		{
			b[at] = (byte)(v >> 24);
			b[at + 1] = (byte)(v >> 16);
			b[at + 2] = (byte)(v >> 8);
			b[at + 3] = (byte)v;
		}

		static uint Crc32( byte[] data )
		{
			uint crc = 0xFFFFFFFF;
			foreach( byte b in data ){
				crc ^= b;
				for( int k = 0; k < 8; k++ ) crc = (crc & 1) != 0 ? (crc >> 1) ^ 0xEDB88320 : crc >> 1;
			}
			return ~crc;
		}

		// MPEG-1 Layer III, 128 kbit/s, 44.1 kHz, mono: 417-byte frames whose side information is all
		// zero, which decode to silence.
		static byte[] Mp3( int frames )
		{
			byte[] mp3 = new byte[frames * 417];
			for( int i = 0; i < frames; i++ ){
				mp3[i * 417] = 0xFF;
				mp3[i * 417 + 1] = 0xFB;
				mp3[i * 417 + 2] = 0x90;
				mp3[i * 417 + 3] = 0xC0;
			}
			return mp3;
		}
	}
}
