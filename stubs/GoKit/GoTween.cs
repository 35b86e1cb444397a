// Stand-in for GoKit (prime31's Unity tween library): a tween of one target (a Transform, or
// any object for floatProp) over a duration, set up from a GoTweenConfig.
using System.Collections.Generic;

public class GoTween : AbstractGoTween
{
	object	m_target;
	List<GoTweenProperty>	m_props;

	public GoTween( object target, float duration, GoTweenConfig config )
	{
		m_target = target;
		m_duration = duration;
		m_props = config.m_props;
		m_delay = config.m_delay;
		m_iterations = config.m_iterations;
		m_loopType = config.m_loopType;
		id = config.m_id;
		m_onStart = config.m_onStart;
		m_onComplete = config.m_onComplete;
	}

	protected override void begin()
	{
		foreach( GoTweenProperty prop in m_props ) {
			prop.begin( m_target );
		}
	}

	protected override void apply( float t )
	{
		foreach( GoTweenProperty prop in m_props ) {
			prop.apply( m_target, t );
		}
	}
}
