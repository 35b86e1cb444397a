// Stand-in for the game's web back end, run from the command line:
//   GameServer <port> [--state FILE]
// listens on 127.0.0.1:<port> (0 takes a free one) until Ctrl+C; FILE keeps the players between runs.
using System;
using System.Threading;

namespace GameServer
{
	static class Program
	{
		static int Main( string[] args )
		{
			int port;
			if( args.Length < 1 || !int.TryParse( args[0], out port ) ){
				Console.Error.WriteLine( "usage: GameServer <port> [--state FILE]" );
				return 2;
			}
			string state = null;
			for( int i = 1; i < args.Length - 1; i++ ){
				if( args[i] == "--state" ) state = args[i + 1];
			}

			Server server = new Server( state );
			port = server.Start( port );
			Console.WriteLine( "game server on 127.0.0.1:" + port + " (data " + server.DataVersion + ")" );

			ManualResetEvent quit = new ManualResetEvent( false );
			Console.CancelKeyPress += ( s, e ) => { e.Cancel = true; quit.Set(); };
			AppDomain.CurrentDomain.ProcessExit += ( s, e ) => quit.Set();
			quit.WaitOne();
			server.Stop();
			return 0;
		}
	}
}
