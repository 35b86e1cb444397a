// Stand-in for GoKit (prime31's Unity tween library): the values a tween moves, each from the
// target's value when the tween starts to its end value (start + value when relative).
using System.Reflection;
using UnityEngine;

internal abstract class GoTweenProperty
{
	public abstract void begin( object target );
	public abstract void apply( object target, float t );

	protected static Vector3 lerp( Vector3 a, Vector3 b, float t )
	{
		return new Vector3( a.x + ( b.x - a.x ) * t, a.y + ( b.y - a.y ) * t, a.z + ( b.z - a.z ) * t );
	}

	protected static Vector3 add( Vector3 a, Vector3 b )
	{
		return new Vector3( a.x + b.x, a.y + b.y, a.z + b.z );
	}
}

// Transform.position, or Transform.localScale when scale is asked
internal class GoTransformProperty : GoTweenProperty
{
	Vector3	m_value;
	bool	m_relative;
	bool	m_scale;
	Vector3	m_start;
	Vector3	m_end;

	public GoTransformProperty( Vector3 value, bool relative, bool scale )
	{
		m_value = value;
		m_relative = relative;
		m_scale = scale;
	}

	public override void begin( object target )
	{
		Transform t = (Transform)target;
		m_start = m_scale ? t.localScale : t.position;
		m_end = m_relative ? add( m_start, m_value ) : m_value;
	}

	public override void apply( object target, float t )
	{
		Vector3 v = lerp( m_start, m_end, t );
		if( m_scale ) ( (Transform)target ).localScale = v;
		else ( (Transform)target ).position = v;
	}
}

// Transform.position along the spline, from where the target stands through its nodes
// (nodes offset by that start when relative).
internal class GoPositionPathProperty : GoTweenProperty
{
	GoSpline	m_path;
	bool		m_relative;
	Vector3		m_start;

	public GoPositionPathProperty( GoSpline path, bool relative )
	{
		m_path = path;
		m_relative = relative;
	}

	public override void begin( object target )
	{
		m_start = ( (Transform)target ).position;
	}

	public override void apply( object target, float t )
	{
		( (Transform)target ).position = m_path.point( m_start, m_relative, t );
	}
}

// A float property of any object, found by name (AudioSource.volume for the BGM fades).
internal class GoFloatProperty : GoTweenProperty
{
	string	m_name;
	float	m_start;
	float	m_end;
	PropertyInfo	m_info;

	public GoFloatProperty( string name, float value )
	{
		m_name = name;
		m_end = value;
	}

	public override void begin( object target )
	{
		m_info = target.GetType().GetProperty( m_name );
		m_start = (float)m_info.GetValue( target );
	}

	public override void apply( object target, float t )
	{
		m_info.SetValue( target, m_start + ( m_end - m_start ) * t );
	}
}
