// Stand-in for GoKit (prime31's Unity tween library): Go keeps the tweens that Go.addTween
// registers and moves them on by Time.deltaTime once a frame, on the host's frame tick.
using System.Collections.Generic;
using UnityEngine;

public static class Go
{
	static List<AbstractGoTween>	m_tweens = new List<AbstractGoTween>();

	static Go()
	{
		Host.FrameTick += update;
	}

	public static void addTween( AbstractGoTween tween )
	{
		m_tweens.Add( tween );
	}

	// Tweens still running.
	public static int tweenCount
	{
		get { return m_tweens.Count; }
	}

	internal static void removeTween( AbstractGoTween tween )
	{
		m_tweens.Remove( tween );
	}

	// A completion handler may add or drop tweens, so the frame runs over a copy.
	static void update()
	{
		float dt = Time.deltaTime;
		foreach( AbstractGoTween tween in m_tweens.ToArray() ) {
			if( m_tweens.Contains( tween ) ) {
				tween.update( dt );
			}
		}
	}
}
