// Stand-in for the Procurios JSON decoder (Procurios.Public.JSON, a single-file parser that
// Unity projects vendor): JsonDecode turns text into Hashtable / ArrayList / double / string /
// bool / null, the model that DataBase and NAFileSave read. The parsing itself is System.Text.Json's.
using System.Collections;
using System.Text.Json;

namespace Procurios.Public
{
	public class JSON
	{
		// Text that is no JSON gives null, so a caller's "as Hashtable" is null too.
		// Trailing commas are accepted: ver.txt is written with them.
		public static object JsonDecode( string json )
		{
			if( json == null ) return null;
			try {
				using( JsonDocument doc = JsonDocument.Parse( json, new JsonDocumentOptions { AllowTrailingCommas = true } ) ) {
					return Value( doc.RootElement );
				}
			}
			catch( JsonException ) {
				return null;
			}
		}

		static object Value( JsonElement e )
		{
			switch( e.ValueKind ) {
				case JsonValueKind.Object: {
						Hashtable table = new Hashtable();
						// A repeated key keeps its last value.
						foreach( JsonProperty p in e.EnumerateObject() ) {
							table[ p.Name ] = Value( p.Value );
						}
						return table;
					}
				case JsonValueKind.Array: {
						ArrayList list = new ArrayList();
						foreach( JsonElement item in e.EnumerateArray() ) {
							list.Add( Value( item ) );
						}
						return list;
					}
				// Every number is a double, as callers read them through Convert.
				case JsonValueKind.Number:	return e.GetDouble();
				case JsonValueKind.String:	return e.GetString();
				case JsonValueKind.True:	return true;
				case JsonValueKind.False:	return false;
				default:					return null;
			}
		}
	}
}
