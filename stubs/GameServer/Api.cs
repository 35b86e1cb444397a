// Stand-in for the game's web back end: the 22 requests of DataBase. Each reply carries the envelope
// that NADB.ConvertData reads (retcode, retmsg, retsubcode) and the fields its *Interface.ConvertData
// reads, computed from the player of the uid and the catalogue.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace GameServer
{
	// A request that can't be served: the game shows retmsg with the retcode in its error dialog.
	class Fail : Exception
	{
		public int code, sub;

		// sub 2 (DataBase.RetSubCodeType.DisPlay): the game only shows the message.
		public Fail( int code, string msg, int sub = 2 ) : base( msg )
		{
			this.code = code;
			this.sub = sub;
		}
	}

	class Api
	{
		// retcodes
		const int E_PARAM		= 1;		// a parameter is missing or names nothing
		const int E_MONEY		= 2;		// not enough silver, tickets or points
		const int E_DONE		= 3;		// bought, received or used already
		const int E_NOTYET		= 4;		// nothing to receive yet
		const int E_USER		= 9;		// no player with this uid
		const int E_UPDATE		= 103;		// older data than the download base: SceneAppInit goes to SceneFileUpdate
		const int E_COMMAND		= 404;		// no such request
		// retsubcode (DataBase.RetSubCodeType): 1 back to the title, 2 the message only
		const int SUB_TITLE		= 1;
		const int SUB_DISPLAY	= 2;

		// The mission whose reward the menu gives after the first story (SceneMenuTop, tutorialflg).
		const int TUTORIAL_MISSION = 1001;

		// Sale types (COMMDefine.StorySaleType) and what a purchase gives (COMMDefine.StoryPurchase).
		const int SELL_NOVOICE = 2, SELL_UPDATE = 3, SELL_TICKET = 4;	// 4: FileDef.SaleType.Tryal
		const int OWN_NONE = 0, OWN_TICKET = 1, OWN_NOVOICE = 2, OWN_VOICE = 3;

		// Mission conditions: 1 a story read (condition1 storyid, 2 chapter, 3 part), 2 a story bought,
		// 3 a gacha drawn.
		const int COND_READ = 1, COND_BUY = 2, COND_DRAW = 3;

		static readonly JsonSerializerOptions JSON = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

		Catalogue		m_cat;
		Store			m_store;
		Random			m_random = new Random();
		object			m_lock = new object();

		public Api( Catalogue cat, Store store )
		{
			m_cat = cat;
			m_store = store;
		}

		// UTF-8 JSON, no BOM: Procurios fails on one. host is the one the client asked for; the
		// download addresses handed out name it, so they reach this server the same way.
		public byte[] Answer( string name, Dictionary<string, string> q, string host )
		{
			JsonObject r;
			lock( m_lock ){
				try {
					r = Call( name, q, host );
					m_store.Save();
				} catch( Fail f ) {
					r = Envelope( f.code, f.Message, f.sub );
				} catch( Exception e ) when( e is FormatException || e is OverflowException ) {
					r = Envelope( E_PARAM, "不正なパラメータです。", SUB_DISPLAY );
				}
			}
			return Encoding.UTF8.GetBytes( r.ToJsonString( JSON ) );
		}

		static JsonObject Envelope( int code, string msg, int sub )
		{
			return new JsonObject { ["retcode"] = code, ["retmsg"] = msg, ["retsubcode"] = sub };
		}

		JsonObject Call( string name, Dictionary<string, string> q, string host )
		{
			JsonObject r = Envelope( 0, string.Empty, 0 );
			Account a;
			switch( name ){
				case "getMast":			GetMast( q, r ); break;
				case "login":			Login( q, r ); break;
				case "getInfo":			GetInfo( User( q ), Arg( q, "kind" ), r ); break;
				case "setName":			SetName( User( q ), q ); break;
				case "setAddress":
					a = User( q );
					a.address = Arg( q, "address" );
					a.magflg = Num( q, "magflg" );
					break;
				case "getAddress":
					a = User( q );
					r["address"] = a.address;
					r["magflg"] = a.magflg;
					break;
				case "getStoryPrice":	StoryPrice( User( q ), r ); break;
				case "buyStory":		BuyStory( User( q ), Arg( q, "storyid" ), Num( q, "selltype" ), r ); break;
				case "storyReadEnd":	StoryReadEnd( User( q ), Arg( q, "storyid" ) ); break;
				case "tryalReadEnd":	TryalReadEnd( User( q ), q, r ); break;
				case "getGachaPrice":	GachaPrice( User( q ), Num( q, "gachatype" ), r ); break;
				case "gachaStart":		GachaStart( User( q ), Arg( q, "gachaid" ), Num( q, "selltype" ), r ); break;
				case "receiveReward":	ReceiveReward( User( q ), Num( q, "rewardtype" ), Num( q, "rewardid" ), r ); break;
				case "completeInvite":	CompleteInvite( User( q ), Num( q, "invitecnt" ), r ); break;
				case "getProduct":
					User( q );
					r["prodlist"] = new JsonArray( m_cat.List( "products" ).Select( p => p.DeepClone() ).ToArray() );
					break;
				case "getDLDest":		DLDest( User( q ), Num( q, "itemtype" ), Arg( q, "itemid" ), host, r ); break;
				case "completeDL":
					// Nothing to keep; SceneVoiceDownLoad reports a cd as a voice (kind 4) too.
					User( q );
					break;
				case "getCpTarget":
					User( q );
					if( m_cat.Root["campaigninfo"] == null ) throw new Fail( E_NOTYET, "現在キャンペーンは行っていません。" );
					break;
				case "setStorySave":	SetStorySave( User( q ), q ); break;
				case "getStorySave":	GetStorySave( User( q ), r ); break;
				case "buyItem":			BuyItem( User( q ), Num( q, "itemtype" ), Num( q, "selltype" ), r ); break;
				case "getEventStatus":	EventStatus( User( q ), Num( q, "evno" ), r ); break;
				default:
					throw new Fail( E_COMMAND, "不明なリクエストです。" );
			}
			return r;
		}

		Account User( Dictionary<string, string> q )
		{
			Account a = m_store.ByUid( Arg( q, "uid" ) );
			if( a == null ) throw new Fail( E_USER, "ユーザー情報が見つかりません。", SUB_TITLE );
			return a;
		}

		static string Arg( Dictionary<string, string> q, string key )
		{
			string v;
			if( !q.TryGetValue( key, out v ) ) throw new Fail( E_PARAM, "パラメータ" + key + "がありません。" );
			return v;
		}

		static int Num( Dictionary<string, string> q, string key )
		{
			return int.Parse( Arg( q, key ) );
		}

		static int Int( JsonNode n ) { return Catalogue.Int( n ); }
		static string Str( JsonNode n ) { return Catalogue.Str( n ); }

		// How far this server's clock is set ahead of the machine's.
		public TimeSpan Ahead;

		string Today()
		{
			// The game's day turns at 4:00 (SceneMng.SetCheckTime).
			return (DateTime.Now + Ahead).AddHours( -4 ).ToString( "yyyyMMdd" );
		}

		static void Pay( ref int balance, int price, string msg )
		{
			if( balance < price ) throw new Fail( E_MONEY, msg );
			balance -= price;
		}

		//------------------------------------------------------------------
		// getMast.nhn: the catalogue. When the player's data is older than the download base it comes
		// with 103, and the game goes to the update (whose dialog shows the tips of this master).
		void GetMast( Dictionary<string, string> q, JsonObject r )
		{
			m_cat.MasterReply( r );
			string ver;
			q.TryGetValue( "dataver", out ver );
			if( string.CompareOrdinal( ver ?? string.Empty, m_cat.DataVer ) < 0 ){
				r["retcode"] = E_UPDATE;
				r["retmsg"] = "最新のデータをダウンロードします。";
			}
		}

		// login.privilix: the player of the member number, made on the first login. The first login of
		// a day counts the day and stamps its card.
		void Login( Dictionary<string, string> q, JsonObject r )
		{
			string sno = Arg( q, "sno" );
			if( sno.Length == 0 ) throw new Fail( E_PARAM, "会員番号がありません。", SUB_TITLE );
			Account a = m_store.BySno( sno ) ?? m_store.Create( sno, m_cat.Start );
			string today = Today();
			if( a.lastday != today ){
				a.lastday = today;
				a.logindays++;
				a.newday = true;
				int pos = m_cat.StampPos( a.logindays );
				if( m_cat.Stamp( pos ) != null && !a.bonus.Contains( pos ) ) a.bonus.Add( pos );
			}
			a.session++;
			r["uid"] = a.uid;
			r["s"] = a.session.ToString();
		}

		// getInfo.nhn: kind numbers the sections in the order UserInfoInterface.ConvertData reads them:
		// 1 user, 2 missions, 3 stills, 4 miteru, 5 films, 6 voices, 7 cds, 8 movies, 10 login,
		// 11 invite, 12 clears; 0 is all. The menu's reward check asks "2|10|11|12|13".
		void GetInfo( Account a, string kind, JsonObject r )
		{
			HashSet<string> kinds = new HashSet<string>( kind.Split( '|' ) );
			Func<int, bool> want = n => kinds.Contains( "0" ) || kinds.Contains( n.ToString() );

			if( want( 1 ) ){
				r["user"] = new JsonObject {
					["uid"] = a.uid, ["lastname"] = a.lastname, ["firstname"] = a.firstname,
					["mailaddress"] = a.address, ["invcode"] = a.invcode,
					["silver"] = a.silver, ["ticket"] = a.ticket, ["point"] = a.point,
					["tutorialflg"] = Tutorial( a ), ["magflg"] = a.magflg,
				};
			}
			// Missions stay listed until their reward is received; the reward dialogs read them.
			if( want( 2 ) ){
				r["missioninfo"] = new JsonArray( m_cat.List( "missions" )
					.Where( m => !a.rewarded.Contains( Int( m["missionid"] ) ) ).Select( m => m.DeepClone() ).ToArray() );
			}
			if( want( 3 ) ) r["stillinfo"] = Ids( a.stills, "stillid" );
			if( want( 4 ) ) r["miteruinfo"] = new JsonArray();
			if( want( 5 ) ) r["filminfo"] = Ids( a.films, "filmid" );
			if( want( 6 ) ) r["voiceinfo"] = Ids( a.voices, "voiceid" );
			if( want( 7 ) ) r["cdinfo"] = Ids( a.cds, "cdid" );
			if( want( 8 ) ) r["movieinfo"] = new JsonArray();
			if( want( 10 ) ){
				// addcnt opens the stamp card once, on the first report after a new login day.
				r["logininfo"] = new JsonObject {
					["allcnt"] = m_cat.StampPos( a.logindays ),
					["addcnt"] = a.newday ? 1 : 0,
					["loginbonusinfo"] = new JsonArray( a.bonus.Select( pos => {
						JsonNode s = m_cat.Stamp( pos );
						return new JsonObject {
							["stampcnt"] = pos, ["charaimg"] = Str( s["charaimg"] ), ["title"] = Str( s["title"] ),
							["caption1"] = Str( s["caption1"] ), ["caption2"] = Str( s["caption2"] ),
						};
					} ).ToArray() ),
				};
				a.newday = false;
			}
			if( want( 11 ) && a.invitesNew > 0 ){
				r["inviteinfo"] = new JsonObject {
					["invitecnt"] = a.invitesNew,
					["ticket"] = a.invitesNew * m_cat.InviteTicket,
					["possiblecnt"] = Math.Max( 0, m_cat.InviteMax - a.invitesDone - a.invitesNew ),
				};
			}
			// Cleared missions whose reward is pending.
			if( want( 12 ) ){
				r["clearinfo"] = new JsonArray( a.cleared.Where( id => !a.rewarded.Contains( id ) )
					.Select( id => new JsonObject { ["missionid"] = id } ).ToArray() );
			}
		}

		// 0 before the tutorial mission, 2 while its reward waits, 1 after.
		static int Tutorial( Account a )
		{
			if( a.rewarded.Contains( TUTORIAL_MISSION ) ) return 1;
			return a.cleared.Contains( TUTORIAL_MISSION ) ? 2 : 0;
		}

		static JsonArray Ids( List<string> ids, string key )
		{
			return new JsonArray( ids.Select( id => new JsonObject { [key] = id } ).ToArray() );
		}

		// setName.nhn: the name, and once, the invite code of another player, who is then owed an
		// invite reward.
		void SetName( Account a, Dictionary<string, string> q )
		{
			string last = Arg( q, "lastname" ), first = Arg( q, "firstname" ), inv;
			q.TryGetValue( "invcode", out inv );
			inv = inv ?? string.Empty;
			if( last.Length == 0 || first.Length == 0 ) throw new Fail( E_PARAM, "苗字、名前を入力してください。" );
			if( inv.Length > 0 && inv != a.invcode ){
				if( a.invcode.Length > 0 ) throw new Fail( E_DONE, "招待コードは入力済みです。" );
				Account from = m_store.ByCode( inv );
				if( from == null || from == a ) throw new Fail( E_PARAM, "招待コードが正しくありません。" );
				a.invcode = inv;
				if( from.invitesNew + from.invitesDone < m_cat.InviteMax ) from.invitesNew++;
			}
			a.lastname = last;
			a.firstname = first;
		}

		//------------------------------------------------------------------
		// Stories: free ones (no prices) are owned with voice by everyone.
		int Owned( Account a, JsonNode s )
		{
			if( s["prices"] == null ) return OWN_VOICE;
			int own;
			return a.stories.TryGetValue( Str( s["storyid"] ), out own ) ? own : OWN_NONE;
		}

		// What is left to buy: every edition and the read with a story ticket (third, where
		// SceneExplainStory looks for it), the voice for a voiceless copy, or nothing.
		List<JsonObject> Offers( Account a, JsonNode s )
		{
			List<JsonObject> list = new List<JsonObject>();
			int own = Owned( a, s );
			if( own == OWN_NONE || own == OWN_TICKET ){
				list.AddRange( s["prices"].AsArray().Select( p => p.DeepClone().AsObject() ) );
				list.Add( new JsonObject { ["selltype"] = SELL_TICKET, ["listprice"] = 1, ["price"] = 1, ["label"] = "物語券" } );
			} else if( own == OWN_NOVOICE ){
				JsonNode voice = s["prices"].AsArray().First( p => Int( p["selltype"] ) != SELL_NOVOICE );
				JsonNode novoice = s["prices"].AsArray().First( p => Int( p["selltype"] ) == SELL_NOVOICE );
				list.Add( new JsonObject {
					["selltype"] = SELL_UPDATE,
					["listprice"] = Int( voice["listprice"] ) - Int( novoice["listprice"] ),
					["price"] = Int( voice["price"] ) - Int( novoice["price"] ),
					["label"] = "ボイス追加",
				} );
			}
			return list;
		}

		// getStoryPrice.privilix
		void StoryPrice( Account a, JsonObject r )
		{
			r["user"] = new JsonObject { ["ticket"] = a.ticket, ["tryalcnt"] = a.tryalcnt };
			r["storylist"] = new JsonArray( m_cat.List( "stories" ).Select( s => new JsonObject {
				["storyid"] = Str( s["storyid"] ),
				["possessiontype"] = Owned( a, s ),
				["selltypelist"] = new JsonArray( Offers( a, s ).ToArray() ),
			} ).ToArray() );
			r["itemList"] = new JsonArray( m_cat.List( "items" ).Select( i => i.DeepClone() ).ToArray() );
		}

		// buyStory.nhn: the price comes out of the silver; short silver is refused. The ticket sale
		// type opens the story for a read with a ticket, which tryalReadEnd uses up.
		void BuyStory( Account a, string id, int selltype, JsonObject r )
		{
			JsonNode s = m_cat.Story( id );
			if( s == null || s["prices"] == null ) throw new Fail( E_PARAM, "このストーリーは購入できません。" );
			JsonObject offer = Offers( a, s ).FirstOrDefault( o => Int( o["selltype"] ) == selltype );
			if( offer == null ){
				if( Owned( a, s ) == OWN_VOICE ) throw new Fail( E_DONE, "購入済みです。" );
				throw new Fail( E_PARAM, "この販売種別では購入できません。" );
			}
			if( selltype == SELL_TICKET ){
				if( a.tryalcnt <= 0 ) throw new Fail( E_MONEY, "物語券がありません。" );
				a.stories[id] = OWN_TICKET;
				r["user"] = new JsonObject { ["silver"] = a.silver };
				r["story"] = new JsonObject { ["storyid"] = id, ["possessiontype"] = OWN_TICKET };
				r["missionlist"] = new JsonArray();
				return;
			}
			Pay( ref a.silver, Int( offer["price"] ), "Gが足りません。" );
			a.stories[id] = selltype == SELL_NOVOICE ? OWN_NOVOICE : OWN_VOICE;

			r["user"] = new JsonObject { ["silver"] = a.silver };
			JsonObject story = new JsonObject { ["storyid"] = id, ["possessiontype"] = a.stories[id] };
			// The offer still open goes with it: SceneExplainStory rebuilds the sale list from it.
			JsonObject left = Offers( a, s ).FirstOrDefault();
			if( left != null ){
				foreach( string key in new[] { "selltype", "listprice", "price", "label" } ) story[key] = left[key].DeepClone();
			}
			r["story"] = story;
			r["missionlist"] = Clear( a, COND_BUY, null );
		}

		// storyReadEnd.nhn: a story read to the end gives its stills and clears its missions.
		void StoryReadEnd( Account a, string id )
		{
			JsonNode s = m_cat.Story( id );
			if( s == null || Owned( a, s ) == OWN_NONE ) throw new Fail( E_PARAM, "このストーリーは読めません。" );
			if( !a.read.Contains( id ) ) a.read.Add( id );
			foreach( JsonNode still in m_cat.List( "stills" ).Where( n => Str( n["storyid"] ) == id ) ){
				Give( a, 1, Str( still["stillid"] ), 1 );
			}
			Clear( a, COND_READ, c => Str( c["condition1"] ) == id );
		}

		// tryalReadEnd.nhn: a part read with a story ticket uses the ticket.
		void TryalReadEnd( Account a, Dictionary<string, string> q, JsonObject r )
		{
			string id = Arg( q, "storyid" ), chapter = Num( q, "chapterno" ).ToString(), part = Num( q, "partno" ).ToString();
			if( m_cat.Story( id ) == null ) throw new Fail( E_PARAM, "ストーリーがありません。" );
			if( a.tryalcnt <= 0 ) throw new Fail( E_MONEY, "物語券がありません。" );
			a.tryalcnt--;
			r["missionlist"] = Clear( a, COND_READ, c => Str( c["condition1"] ) == id && Str( c["condition2"] ) == chapter && Str( c["condition3"] ) == part );
		}

		// Clears the player's missions of a condition; gives the ids newly cleared.
		JsonArray Clear( Account a, int type, Func<JsonNode, bool> match )
		{
			JsonArray list = new JsonArray();
			foreach( JsonNode m in m_cat.List( "missions" ) ){
				int id = Int( m["missionid"] );
				if( a.cleared.Contains( id ) ) continue;
				if( m["conditionlist"].AsArray().Any( c => Int( c["conditiontype"] ) == type && (match == null || match( c )) ) ){
					a.cleared.Add( id );
					list.Add( new JsonObject { ["missionid"] = id } );
				}
			}
			return list;
		}

		//------------------------------------------------------------------
		// Gachas
		int Poss( Account a, JsonNode g )
		{
			return g["itemlist"].AsArray().Count( i => Has( a, i ) );
		}

		// A gacha item the player has: a story (0, a mini episode) drawn, or a collection item.
		static bool Has( Account a, JsonNode i )
		{
			string id = Str( i["itemid"] );
			return Int( i["itemtype"] ) == 0 ? a.stories.ContainsKey( id ) : a.Owned( Int( i["itemtype"] ) )?.Contains( id ) == true;
		}

		// A draw is off once everything is owned, and the free draw once a day.
		JsonObject GachaInfo( Account a, JsonNode g )
		{
			string id = Str( g["gachaid"] );
			bool complete = Poss( a, g ) >= g["itemlist"].AsArray().Count;
			string day;
			bool freeUsed = a.freedraw.TryGetValue( id, out day ) && day == Today();
			JsonObject info = new JsonObject {
				["gachaid"] = id,
				["posscnt"] = Poss( a, g ),
				["selltypelist"] = new JsonArray( g["sells"].AsArray().Select( s => {
					JsonObject o = s.DeepClone().AsObject();
					o["enabled"] = complete || (Int( s["selltype"] ) == 0 && freeUsed) ? 0 : 1;
					o["onsale"] = 1;
					return o;
				} ).ToArray() ),
			};
			// The mini-collection (type 2) lists its episodes, the story items, as
			// SceneGacha_minicolle shows them: possst 2 once drawn, 0 before.
			if( Int( g["gachatype"] ) == 2 ){
				info["collectlist"] = new JsonArray( g["itemlist"].AsArray().Where( i => Int( i["itemtype"] ) == 0 ).Select( i => new JsonObject {
					["title"] = Str( i["caption"] ), ["storyid"] = Str( i["itemid"] ), ["label"] = 0, ["color"] = 0, ["possst"] = Has( a, i ) ? 2 : 0,
				} ).ToArray() );
			}
			return info;
		}

		// getGachaPrice.privilix
		void GachaPrice( Account a, int type, JsonObject r )
		{
			r["user"] = new JsonObject { ["ticket"] = a.ticket, ["tryalcnt"] = a.tryalcnt };
			r["gachalist"] = new JsonArray( m_cat.List( "gachas" ).Where( g => Int( g["gachatype"] ) == type ).Select( g => GachaInfo( a, g ) ).ToArray() );
		}

		// gachaStart.privilix: the price in what the sale type takes (0 free once a day, 1 tickets,
		// 5 and 6 points, others silver), then cnt items drawn at random from the gacha's items.
		void GachaStart( Account a, string id, int selltype, JsonObject r )
		{
			JsonNode g = m_cat.Gacha( id );
			if( g == null ) throw new Fail( E_PARAM, "このガチャはありません。" );
			JsonNode sell = g["sells"].AsArray().FirstOrDefault( s => Int( s["selltype"] ) == selltype );
			if( sell == null ) throw new Fail( E_PARAM, "この販売種別では引けません。" );
			JsonArray items = g["itemlist"].AsArray();
			if( Poss( a, g ) >= items.Count ) throw new Fail( E_DONE, "すべて入手済みです。" );
			int price = Int( sell["price"] );
			switch( selltype ){
				case 0:
					string day;
					if( a.freedraw.TryGetValue( id, out day ) && day == Today() ) throw new Fail( E_DONE, "無料で引けるのは1日1回です。" );
					a.freedraw[id] = Today();
					break;
				case 1:			Pay( ref a.ticket, price, "無料券が足りません。" ); break;
				case 5: case 6:	Pay( ref a.point, price, "ポイントが足りません。" ); break;
				default:		Pay( ref a.silver, price, "Gが足りません。" ); break;
			}

			JsonArray got = new JsonArray();
			for( int i = 0; i < Int( sell["cnt"] ); i++ ){
				JsonNode item = items[ m_random.Next( items.Count ) ];
				// A story item (a mini episode) is had with its voice.
				Give( a, Int( item["itemtype"] ), Str( item["itemid"] ), Int( item["itemtype"] ) == 0 ? OWN_VOICE : 1 );
				JsonObject row = item.DeepClone().AsObject();
				JsonNode c = m_cat.Collection( Int( item["itemtype"] ), Str( item["itemid"] ) );
				row["characterid"] = c == null ? 0 : Int( c["characterid"] );
				got.Add( row );
			}
			r["itemlist"] = got;
			r["user"] = new JsonObject { ["silver"] = a.silver, ["ticket"] = a.ticket, ["point"] = a.point };
			r["gacha"] = GachaInfo( a, g );
			r["missionlist"] = Clear( a, COND_DRAW, null );
		}

		// What an item gives, as RewardDialog and UIUtil.UpdateUserItemCache apply it: 0 a story (cnt is
		// its possessiontype), 7 a pack (itemid "0" tickets, else points), 8 story tickets, else the
		// collection item.
		static void Give( Account a, int itemtype, string itemid, int cnt )
		{
			switch( itemtype ){
				case 0: a.stories[itemid] = cnt; break;
				case 7:
					if( itemid == "0" ) a.ticket += cnt;
					else a.point += cnt;
					break;
				case 8: a.tryalcnt += cnt; break;
				default:
					List<string> owned = a.Owned( itemtype );
					if( owned != null && !owned.Contains( itemid ) ) owned.Add( itemid );
					break;
			}
		}

		// receiveReward.privilix: rewardtype 0 a cleared mission (rewardid its id), 1 a login stamp
		// (rewardid its stampcnt); each is given once.
		void ReceiveReward( Account a, int type, int id, JsonObject r )
		{
			JsonNode item;
			if( type == 0 ){
				JsonNode m = m_cat.Mission( id );
				if( m == null ) throw new Fail( E_PARAM, "ミッションがありません。" );
				if( a.rewarded.Contains( id ) ) throw new Fail( E_DONE, "この報酬は受け取り済みです。" );
				if( !a.cleared.Contains( id ) ) throw new Fail( E_NOTYET, "ミッションを達成していません。" );
				a.rewarded.Add( id );
				item = m["item"];
			} else if( type == 1 ){
				if( !a.bonus.Contains( id ) ) throw new Fail( E_DONE, "このログインボーナスは受け取り済みです。" );
				a.bonus.Remove( id );
				item = m_cat.Stamp( id )["item"];
			} else {
				throw new Fail( E_PARAM, "報酬の種類が正しくありません。" );
			}
			Give( a, Int( item["itemtype"] ), Str( item["itemid"] ), Int( item["cnt"] ) );
			r["item"] = item.DeepClone();
			r["user"] = new JsonObject { ["ticket"] = a.ticket, ["point"] = a.point };
		}

		// completeInvite.privilix: the invites counted so far give their tickets.
		void CompleteInvite( Account a, int cnt, JsonObject r )
		{
			int n = Math.Min( cnt, a.invitesNew );
			if( n <= 0 ) throw new Fail( E_NOTYET, "受け取れる招待報酬がありません。" );
			a.invitesNew -= n;
			a.invitesDone += n;
			a.ticket += n * m_cat.InviteTicket;
			r["user"] = new JsonObject { ["ticket"] = a.ticket };
		}

		// getDLDest.privilix: the full URL of the zip of an item the player has, which
		// NAFileUpData fetches as it is (itemtype as GetDlDestInterface.ItemType: 0 story, 1 still,
		// 3 film, 4 voice, 5 cd).
		void DLDest( Account a, int itemtype, string id, string host, JsonObject r )
		{
			string dir, ver;
			if( itemtype == 0 ){
				JsonNode s = m_cat.Story( id );
				if( s == null || Owned( a, s ) == OWN_NONE ) throw new Fail( E_PARAM, "ダウンロードできないストーリーです。" );
				dir = "stories";
				ver = Str( s["ver"] );
			} else {
				JsonNode c = m_cat.Collection( itemtype, id );
				if( c == null || !a.Owned( itemtype ).Contains( id ) ) throw new Fail( E_PARAM, "ダウンロードできないアイテムです。" );
				dir = Catalogue.COLLECTION[itemtype][0];
				ver = Str( c["ver"] );
			}
			r["downloadpass"] = "http://" + host + "/dl/" + dir + "/" + id + ".zip";
			r["ver"] = ver;
		}

		// setStorySave.nhn: stch must be what NAFileSave.getSaveDataFromDB reads back (groups of 4 digits).
		void SetStorySave( Account a, Dictionary<string, string> q )
		{
			string sid = Arg( q, "sid" ), stch = Arg( q, "stch" );
			if( m_cat.Story( sid ) == null ) throw new Fail( E_PARAM, "ストーリーがありません。" );
			if( stch.Length % 4 != 0 || !stch.All( char.IsAsciiDigit ) ) throw new Fail( E_PARAM, "セーブデータが正しくありません。" );
			a.saves[sid] = new StorySave {
				epno = Num( q, "epno" ), ptno = Num( q, "ptno" ), brno = Num( q, "brno" ),
				stch = stch, isrd = Num( q, "isrd" ), clrd = Num( q, "clrd" ),
			};
		}

		// getStorySave.privilix: what setStorySave stored.
		void GetStorySave( Account a, JsonObject r )
		{
			r["storysave"] = new JsonArray( a.saves.Select( kv => new JsonObject {
				["sid"] = kv.Key, ["epno"] = kv.Value.epno, ["ptno"] = kv.Value.ptno, ["brno"] = kv.Value.brno,
				["stch"] = kv.Value.stch, ["isrd"] = kv.Value.isrd,
			} ).ToArray() );
			r["storymemory"] = new JsonArray( a.saves.Select( kv => new JsonObject {
				["sid"] = kv.Key, ["clrd"] = kv.Value.clrd,
			} ).ToArray() );
		}

		// buyItem.nhn: story tickets for silver. SceneExplainStory adds the reply's tryalcnt to the
		// count it holds, so the reply carries the number bought.
		void BuyItem( Account a, int itemtype, int selltype, JsonObject r )
		{
			JsonNode item = m_cat.List( "items" ).FirstOrDefault( i => Int( i["itemtype"] ) == itemtype && Int( i["selltype"] ) == selltype );
			if( item == null ) throw new Fail( E_PARAM, "このアイテムは購入できません。" );
			Pay( ref a.silver, Int( item["price"] ), "Gが足りません。" );
			a.tryalcnt += Int( item["sellcnt"] );
			r["user"] = new JsonObject { ["tryalcnt"] = Int( item["sellcnt"] ) };
		}

		// getEventStatus.privilix: the event of evno, with the player's points.
		void EventStatus( Account a, int evno, JsonObject r )
		{
			JsonNode ev = m_cat.Find( "events", "evno", evno.ToString() );
			if( ev == null ) throw new Fail( E_NOTYET, "開催中のイベントはありません。" );
			r["event"] = new JsonObject {
				["name"] = Str( ev["name"] ), ["startdt"] = Str( ev["startdt"] ), ["enddt"] = Str( ev["enddt"] ),
				["point"] = a.point, ["url"] = Str( ev["url"] ),
			};
		}

		// util/showCodeInput.nhn: the page the game opens in a web view, with the player's own invite code.
		public string CodePage( Dictionary<string, string> q )
		{
			lock( m_lock ){
				string uid;
				q.TryGetValue( "uid", out uid );
				Account a = m_store.ByUid( uid ?? string.Empty );
				return "<html><body><p>招待コード</p><p>" + (a == null ? "-" : a.code) + "</p></body></html>";
			}
		}
	}
}
