// Stand-in for GoKit (prime31's Unity tween library): the timing of a tween. It waits out the
// delay, runs its iterations of the duration (ping-pong turns every other one back), and ends
// at the end values with onComplete; complete() jumps to that end, destroy() drops it silently.
using System;

public abstract class AbstractGoTween
{
	public int		id;

	protected float	m_duration;
	protected float	m_delay;
	protected int	m_iterations;
	protected GoLoopType	m_loopType;
	protected Action<AbstractGoTween>	m_onStart;
	protected Action<AbstractGoTween>	m_onComplete;

	float	m_elapsed;
	bool	m_started;
	bool	m_done;

	// Takes the start values from the target when the delay is over.
	protected abstract void begin();
	// t: 0 start to 1 end (linear in time).
	protected abstract void apply( float t );

	internal void update( float dt )
	{
		m_elapsed += dt;
		if( m_elapsed < m_delay ) return;
		start();

		float run = m_elapsed - m_delay;
		if( run >= m_duration * m_iterations ) {
			finish();
			return;
		}
		int iteration = (int)( run / m_duration );
		float t = ( run - iteration * m_duration ) / m_duration;
		if( m_loopType == GoLoopType.PingPong && iteration % 2 == 1 ) {
			t = 1.0f - t;
		}
		apply( t );
	}

	public void complete()
	{
		if( m_done ) return;
		start();
		finish();
	}

	public void destroy()
	{
		m_done = true;
		Go.removeTween( this );
	}

	void start()
	{
		if( m_started ) return;
		m_started = true;
		begin();
		if( m_onStart != null ) m_onStart( this );
	}

	// After an even count of ping-pong iterations the target is back at its start.
	void finish()
	{
		m_done = true;
		Go.removeTween( this );
		bool back = m_loopType == GoLoopType.PingPong && m_iterations % 2 == 0;
		apply( back ? 0.0f : 1.0f );
		if( m_onComplete != null ) m_onComplete( this );
	}
}
