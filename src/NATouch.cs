using UnityEngine;

/// <summary>
/// Touch input of the whole game: one finger, read once a frame by Update (SceneMng calls it before
/// the scene's Proc) through Unity's mouse, which on a touch screen follows the first finger.
/// GetAction gives 0 idle, 1 pressed this frame, 2 held (every frame while down, even still), 3
/// released this frame. Positions are in the game's design pixels (NAUtil.ScreenWidth x ScreenHeight,
/// origin top left), the space of the camera and of every hit rect; the release frame still has the
/// position, and while up it is zero.
/// </summary>
public static class NATouch
{
	// 指
	public const int FINGER1			= 0;

	// GetActionの値 (呼び出し側ごとの名前)
	public const int TOUCH_PRESS		= 1;
	public const int TOUCH_MOVE			= 2;
	public const int TOUCH_RELEASE		= 3;
	public const int NAACTION_MOVE		= 2;
	public const int NAACTION_END		= 3;
	public const int ACTION_END			= 3;

	private static int		m_action;
	private static Vector2	m_pos;
	private static Vector2	m_oldPos;

	public static void Initialize()
	{
		m_action	= 0;
		m_pos		= Vector2.zero;
		m_oldPos	= Vector2.zero;
	}

	//1フレームに1回
	public static void Update()
	{
		m_oldPos = m_pos;
		if( Input.GetMouseButtonDown(0) ){
			// 押した時は移動なし
			m_action = TOUCH_PRESS;
			m_pos = Design( Input.mousePosition );
			m_oldPos = m_pos;
		}else if( Input.GetMouseButtonUp(0) ){
			m_action = TOUCH_RELEASE;
			m_pos = Design( Input.mousePosition );
		}else if( Input.GetMouseButton(0) ){
			m_action = TOUCH_MOVE;
			m_pos = Design( Input.mousePosition );
		}else{
			// 離している間は位置なし (SceneMng.DBGTouch は 0 を触れていないと読む)
			m_action = 0;
			m_pos = Vector2.zero;
		}
	}

	public static int GetAction( int finger = FINGER1 )
	{
		return m_action;
	}

	public static Vector2 GetPos( int finger = FINGER1 )
	{
		return m_pos;
	}

	public static Vector2 GetOldPos( int finger = FINGER1 )
	{
		return m_oldPos;
	}

	// 前フレームからの移動量
	public static Vector2 GetMovePos( int finger = FINGER1 )
	{
		return new Vector2( m_pos.x - m_oldPos.x, m_pos.y - m_oldPos.y );
	}

	// Unity screen pixels (origin bottom left) to design pixels (origin top left).
	private static Vector2 Design( Vector2 screen )
	{
		return new Vector2( screen.x * PrileLin.NAUtil.ScreenWidth() / Screen.width, ( Screen.height - screen.y ) * PrileLin.NAUtil.ScreenHeight() / Screen.height );
	}
}

/// <summary>
/// The touch states under the names NAScroll and NASlider compare with; same values as
/// NATouch.GetAction.
/// </summary>
public class MOTION
{
	public enum TOUCH : byte
	{
		BEGIN	= 1,
		MOVE	= 2,
		CANCEL	= 3,
	}
}
