// Stand-in for GoKit (prime31's Unity tween library): the chain that says what a tween moves
// (position, scale, position along a path, a float property by name) and its delay, iterations,
// ease, id and callbacks.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GoTweenConfig
{
	internal List<GoTweenProperty>	m_props = new List<GoTweenProperty>();
	internal float		m_delay;
	internal int		m_iterations = 1;
	internal GoLoopType	m_loopType;
	internal int		m_id;
	internal Action<AbstractGoTween>	m_onStart;
	internal Action<AbstractGoTween>	m_onComplete;

	public GoTweenConfig position( Vector3 endValue, bool isRelative = false )
	{
		m_props.Add( new GoTransformProperty( endValue, isRelative, false ) );
		return this;
	}

	// The look-at choices are ignored: the game only asks for GoLookAtType.None.
	public GoTweenConfig positionPath( GoSpline path, bool isRelative = false, GoLookAtType lookAtType = GoLookAtType.None, Transform lookTarget = null )
	{
		m_props.Add( new GoPositionPathProperty( path, isRelative ) );
		return this;
	}

	public GoTweenConfig scale( Vector3 endValue, bool isRelative = false )
	{
		m_props.Add( new GoTransformProperty( endValue, isRelative, true ) );
		return this;
	}

	public GoTweenConfig floatProp( string propertyName, float endValue )
	{
		m_props.Add( new GoFloatProperty( propertyName, endValue ) );
		return this;
	}

	public GoTweenConfig setDelay( float seconds )
	{
		m_delay = seconds;
		return this;
	}

	public GoTweenConfig setIterations( int iterations, GoLoopType loopType )
	{
		m_iterations = iterations;
		m_loopType = loopType;
		return this;
	}

	// Linear is the only ease the game asks for, and the one every tween here runs with.
	public GoTweenConfig setEaseType( GoEaseType easeType )
	{
		return this;
	}

	public GoTweenConfig setId( int id )
	{
		m_id = id;
		return this;
	}

	public GoTweenConfig onStart( Action<AbstractGoTween> onStart )
	{
		m_onStart = onStart;
		return this;
	}

	public GoTweenConfig onComplete( Action<AbstractGoTween> onComplete )
	{
		m_onComplete = onComplete;
		return this;
	}
}
