// Stand-in for the game's web back end (the game server behind DataBase, the download server behind
// GameState.DL_URL and the banner host): a plain HTTP/1.1 server on 127.0.0.1. It takes the origin form
// "GET /path?query" and the proxy form "GET http://anyhost/path?query" alike and answers by path, so the
// game reaches it through HTTP_PROXY whatever host the code names. Written on TcpListener because
// HttpListener rejects proxy-form request lines.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace GameServer
{
	// One answer: status, content type and body.
	class Reply
	{
		public int		status;
		public string	type;
		public byte[]	body;

		public Reply( int status, string type, byte[] body )
		{
			this.status = status;
			this.type = type;
			this.body = body;
		}
	}

	public class Server
	{
		TcpListener		m_listener;
		Thread			m_thread;
		Catalogue		m_cat;
		Api				m_api;
		Downloads		m_dl;

		// One line per request; the command line prints them, a test may set null.
		public Action<string> Log = Console.WriteLine;

		// dataDir holds catalogue.json and the story sources; stateFile (may be null) keeps the players.
		public Server( string dataDir, string stateFile )
		{
			m_cat = new Catalogue( dataDir );
			m_api = new Api( m_cat, new Store( stateFile ) );
			m_dl = new Downloads( m_cat, dataDir );
		}

		// The data folder copied beside the assembly.
		public Server( string stateFile ) : this( Path.Combine( AppContext.BaseDirectory, "data" ), stateFile )
		{
		}

		// How far the server's clock is set ahead of the machine's (its day turns at 4:00 of that clock).
		public TimeSpan Ahead { get { return m_api.Ahead; } set { m_api.Ahead = value; } }

		// How long an item download (dl/...) takes to start answering, as on a slow line; none unless set.
		public TimeSpan DownloadTime;

		// The requests (by path) a test's own call makes this server refuse, as one that can't be
		// reached: each is answered 503. None unless set.
		public Func<string, bool> Refuse;

		// The version of the download data; a request with an older dataver is sent to the update.
		public string DataVersion { get { return m_cat.DataVer; } }

		public int Port { get { return ((IPEndPoint)m_listener.LocalEndpoint).Port; } }

		// Port 0 takes a free port; the port listened on is returned.
		public int Start( int port )
		{
			m_listener = new TcpListener( IPAddress.Loopback, port );
			m_listener.Start();
			m_thread = new Thread( Accept );
			m_thread.IsBackground = true;
			m_thread.Start();
			return Port;
		}

		public void Stop()
		{
			m_listener.Stop();
			m_thread.Join();
		}

		void Accept()
		{
			while( true ){
				TcpClient client;
				try {
					client = m_listener.AcceptTcpClient();
				} catch( SocketException ) {
					return;		// Stop
				} catch( InvalidOperationException ) {
					return;		// stopped before it listened, or disposed
				}
				ThreadPool.QueueUserWorkItem( _ => Serve( client ) );
			}
		}

		// One request per connection; the reply closes it. A client gone before its reply (the game
		// disposes a WWW it stops waiting for) only ends that connection.
		void Serve( TcpClient client )
		{
			try {
				Serve( client.GetStream() );
			} catch( IOException ) {
			} catch( SocketException ) {
			} finally {
				client.Close();
			}
		}

		void Serve( NetworkStream stream )
		{
			string head = ReadHead( stream );
			if( head == null ) return;
			string[] line = head.Split( "\r\n" )[0].Split( ' ' );
			Reply reply;
			string path = string.Empty;
			if( line.Length != 3 || !line[2].StartsWith( "HTTP/" ) ){
				reply = Text( 400, "bad request" );
			} else if( line[0] != "GET" ){
				reply = Text( 405, "GET only" );
			} else {
				path = PathOf( line[1] );
				string query = line[1].IndexOf( '?' ) >= 0 ? line[1].Substring( line[1].IndexOf( '?' ) + 1 ) : string.Empty;
				Func<string, bool> refuse = Refuse;
				reply = refuse != null && refuse( path ) ? Text( 503, "unavailable" ) : Answer( path, query, HostOf( line[1], head ) );
			}
			if( path.StartsWith( "/dl/" ) ) Thread.Sleep( DownloadTime );
			Write( stream, reply );
			Action<string> log = Log;
			if( log != null ) log( line[0] + " " + path + " -> " + reply.status + " " + reply.body.Length + "b" );
		}

		Reply Answer( string path, string query, string host )
		{
			string name = path.Substring( path.LastIndexOf( '/' ) + 1 );
			// The game server's requests end .nhn or .privilix, whatever prefix the base URL has.
			if( name.EndsWith( ".nhn" ) || name.EndsWith( ".privilix" ) ){
				name = name.Substring( 0, name.LastIndexOf( '.' ) );
				Dictionary<string, string> q = Query( query );
				if( name == "showCodeInput" ){
					return new Reply( 200, "text/html; charset=utf-8", Encoding.UTF8.GetBytes( m_api.CodePage( q ) ) );
				}
				return new Reply( 200, "application/json; charset=utf-8", m_api.Answer( name, q, host ) );
			}
			Reply file = m_dl.Answer( path );
			return file ?? Text( 404, "not found: " + path );
		}

		static Reply Text( int status, string text )
		{
			return new Reply( status, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes( text ) );
		}

		// "http://host/a/b" and "/a/b" both give "/a/b".
		static string PathOf( string target )
		{
			int q = target.IndexOf( '?' );
			if( q >= 0 ) target = target.Substring( 0, q );
			int scheme = target.IndexOf( "://" );
			if( scheme >= 0 ){
				int slash = target.IndexOf( '/', scheme + 3 );
				target = slash >= 0 ? target.Substring( slash ) : "/";
			}
			return target;
		}

		// The host the client asked for: the proxy form's, else the Host header, else this server.
		string HostOf( string target, string head )
		{
			int scheme = target.IndexOf( "://" );
			if( scheme >= 0 ){
				string rest = target.Substring( scheme + 3 );
				int end = rest.IndexOfAny( new[] { '/', '?' } );
				return end >= 0 ? rest.Substring( 0, end ) : rest;
			}
			foreach( string h in head.Split( "\r\n" ) ){
				if( h.StartsWith( "Host:", StringComparison.OrdinalIgnoreCase ) ) return h.Substring( 5 ).Trim();
			}
			return "127.0.0.1:" + Port;
		}

		// The game escapes nothing but names and the "|" of kind, which it writes as %XX of each UTF-8
		// byte; an empty name comes as a lone "%", which decodes to nothing.
		static Dictionary<string, string> Query( string query )
		{
			Dictionary<string, string> q = new Dictionary<string, string>();
			foreach( string pair in query.Split( '&', StringSplitOptions.RemoveEmptyEntries ) ){
				int eq = pair.IndexOf( '=' );
				string key = eq >= 0 ? pair.Substring( 0, eq ) : pair;
				q[ key ] = eq >= 0 ? Decode( pair.Substring( eq + 1 ) ) : string.Empty;
			}
			return q;
		}

		static string Decode( string s )
		{
			List<byte> bytes = new List<byte>();
			for( int i = 0; i < s.Length; i++ ){
				if( s[i] == '%' ){
					if( i + 2 < s.Length && Uri.IsHexDigit( s[i + 1] ) && Uri.IsHexDigit( s[i + 2] ) ){
						bytes.Add( Convert.ToByte( s.Substring( i + 1, 2 ), 16 ) );
						i += 2;
					}
				} else {
					bytes.Add( (byte)s[i] );		// the head was read as ASCII
				}
			}
			return Encoding.UTF8.GetString( bytes.ToArray() );
		}

		// Request line and headers, up to the blank line; a GET has no body to read.
		static string ReadHead( NetworkStream stream )
		{
			List<byte> head = new List<byte>();
			while( head.Count < 65536 ){
				int b = stream.ReadByte();
				if( b < 0 ) return null;
				head.Add( (byte)b );
				int n = head.Count;
				if( n >= 4 && head[n - 4] == '\r' && head[n - 3] == '\n' && head[n - 2] == '\r' && head[n - 1] == '\n' ){
					return Encoding.ASCII.GetString( head.ToArray() );
				}
			}
			return null;
		}

		static void Write( NetworkStream stream, Reply reply )
		{
			string head = "HTTP/1.1 " + reply.status + " " + (reply.status == 200 ? "OK" : "Error") + "\r\n"
				+ "Content-Type: " + reply.type + "\r\n"
				+ "Content-Length: " + reply.body.Length + "\r\n"
				+ "Connection: close\r\n\r\n";
			byte[] bytes = Encoding.ASCII.GetBytes( head );
			stream.Write( bytes, 0, bytes.Length );
			stream.Write( reply.body, 0, reply.body.Length );
			stream.Flush();
		}
	}
}
