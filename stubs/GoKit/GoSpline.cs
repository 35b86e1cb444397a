// Stand-in for GoKit (prime31's Unity tween library): a path through a list of nodes, walked
// at an even speed (each stretch gets time by its length). Curved through the nodes
// (Catmull-Rom) unless straight lines are asked for.
using UnityEngine;

public class GoSpline
{
	Vector3[]	m_nodes;
	bool		m_straight;

	public GoSpline( Vector3[] nodes, bool useStraightLines = false )
	{
		m_nodes = nodes;
		m_straight = useStraightLines;
	}

	// The point at t (0 to 1) on the path that starts at start and runs through the nodes.
	internal Vector3 point( Vector3 start, bool relative, float t )
	{
		Vector3[] p = new Vector3[m_nodes.Length + 1];
		p[0] = start;
		for( int i = 0; i < m_nodes.Length; ++i ) {
			p[i + 1] = m_nodes[i];
			if( relative ) {
				p[i + 1] = new Vector3( start.x + p[i + 1].x, start.y + p[i + 1].y, start.z + p[i + 1].z );
			}
		}

		float total = 0.0f;
		float[] len = new float[p.Length - 1];
		for( int i = 0; i < len.Length; ++i ) {
			len[i] = distance( p[i], p[i + 1] );
			total += len[i];
		}
		if( total <= 0.0f || t >= 1.0f ) return p[p.Length - 1];

		// Find the stretch that holds t and the place in it.
		float d = t * total;
		int seg = 0;
		while( seg < len.Length - 1 && d > len[seg] ) {
			d -= len[seg];
			++seg;
		}
		float u = len[seg] > 0.0f ? d / len[seg] : 1.0f;

		Vector3 a = p[seg];
		Vector3 b = p[seg + 1];
		if( m_straight ) {
			return new Vector3( a.x + ( b.x - a.x ) * u, a.y + ( b.y - a.y ) * u, a.z + ( b.z - a.z ) * u );
		}
		Vector3 a0 = p[seg > 0 ? seg - 1 : seg];
		Vector3 b1 = p[seg + 2 < p.Length ? seg + 2 : seg + 1];
		return new Vector3( catmullRom( a0.x, a.x, b.x, b1.x, u ),
							catmullRom( a0.y, a.y, b.y, b1.y, u ),
							catmullRom( a0.z, a.z, b.z, b1.z, u ) );
	}

	static float distance( Vector3 a, Vector3 b )
	{
		float x = b.x - a.x, y = b.y - a.y, z = b.z - a.z;
		return (float)System.Math.Sqrt( x * x + y * y + z * z );
	}

	// Passes through p1 at u 0 and p2 at u 1, bending toward p0 and p3.
	static float catmullRom( float p0, float p1, float p2, float p3, float u )
	{
		float u2 = u * u, u3 = u2 * u;
		return 0.5f * ( 2.0f * p1 + ( p2 - p0 ) * u + ( 2.0f * p0 - 5.0f * p1 + 4.0f * p2 - p3 ) * u2 + ( 3.0f * p1 - p0 - 3.0f * p2 + p3 ) * u3 );
	}
}
