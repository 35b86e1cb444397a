using UnityEngine;
using PrileLin;

/// <summary>
/// アニメーション再生クラス
/// バックグラウンドでアニメーション再生に利用する。
/// </summary>
public class NAAnim
{
	private CommonFunc			m_stepFunc;		//	ステップ更新用関数
	private	PrileLin.NAMesh	m_mesh;			//	メッシュ
	private	float				m_time;			//	カウント時間
	private	int					m_cnt;			//	アニメーション番号
	private	Rect[]				m_rect;			//	アニメーションパターン
	private	float[]				m_animTime;		//	パターンごとの再生秒数
	private	bool				m_loopFlg;		//	ループフラグ
	
	public NAAnim( Material mat , Rect rect )
	{
		// 初期化
		m_time = 0.0f;
		m_cnt = 0;
		m_loopFlg = true;
		
		// メッシュ生成
		m_mesh = new PrileLin.NAMesh();
		m_mesh.SetMesh( mat , rect.width , rect.height );
		m_mesh.UV( rect );
		
	}
	
	/// <summary>
	/// 解放
	/// </summary>
	public void Release()
	{
		if( m_mesh != null )
		{
			m_mesh.Release();
			m_mesh = null;
		}
	}
	
	/// <summary>
	/// シェーダー変更
	/// </summary>
	/// <param name='name'>
	/// 名前
	/// </param>
	public void ChangeShader( string name )
	{
		if( m_mesh != null )
		{
			m_mesh.ChangeShader( name );
		}
	}
	
	/// <summary>
	/// アニメーションパターン設定
	/// </summary>
	/// <param name='rect'>
	/// 設定パターン
	/// </param>
	public void AnimPattern( Rect[] rect )
	{
		m_rect = rect;
		if( m_mesh != null )
		{
			m_mesh.UV( m_rect[ 0 ] );
		}
	}
	
	/// <summary>
	/// アニメーション時間設定
	/// </summary>
	/// <param name='time'>
	/// 時間
	/// </param>
	public void AnimTime( float[] time )
	{
		m_animTime = time;
	}
		
	/// <summary>
	/// ループフラグ設定
	/// </summary>
	/// <param name='flg'>
	/// フラグ
	/// </param>
	public void LoopFlg( bool flg )
	{
		m_loopFlg = flg;
	}
	
	/// <summary>
	/// 親オブジェクト設定
	/// </summary>
	/// <param name='obj'>
	/// ゲームオブジェクト
	/// </param>
	public void Parent( GameObject obj )
	{
		if( m_mesh != null )
		{
			m_mesh.Parent( obj );
		}
	}
	
	/// <summary>
	/// アンカー設定
	/// </summary>
	/// <param name='type'>
	/// この変数に 0:左上 1:右上 2:左下 3:右下 4:中心
	/// </param>
	public void Anchor( int type )
	{
		if( m_mesh != null )
		{
			m_mesh.Anchor( type );
		}
	}
	
	/// <summary>
	/// 座標設定
	/// </summary>
	/// <param name='pos'>
	/// 座標
	/// </param>
	public void Pos( Vector2 pos )
	{
		if( m_mesh != null )
		{
			m_mesh.Pos( pos );
		}
	}
	
	/// <summary>
	/// Z座標設定
	/// </summary>
	/// <param name='z'>
	/// Ｚ座標
	/// </param>
	public void PosZ( float z )
	{
		if( m_mesh != null )
		{
			m_mesh.PosZ( z );
		}
	}

	/// <summary>
	/// UV設定
	/// </summary>
	/// <param name='rect'>
	/// uv
	/// </param>
	public void UV( Rect rect )
	{
		if( m_mesh != null )
		{
			m_mesh.UV( rect );
		}
	}
	
	/// <summary>
	/// UV取得
	/// </summary>
	/// <returns>
	/// uv
	/// </returns>
	public Rect UV()
	{
		return m_mesh.UV();
	}

	/// <summary>
	/// 表示フラグ設定
	/// </summary>
	/// <param name='flg'>
	/// フラグ
	/// </param>
	public void Visible( bool flg )
	{
		if( m_mesh != null )
		{
			m_mesh.Visible( flg );
		}
	}
	
	/// <summary>
	/// 再生
	/// </summary>
	public void Play()
	{	
		// 再生設定
		m_time = 0.0f;
		m_cnt = 0;
		// 更新設定
		m_stepFunc = new CommonFunc( StepPlay );
	}

	/// <summary>
	/// ポーズ
	/// </summary>
	/// <param name='id'>
	/// Index番号
	/// </param>
	public void Pause( int id )
	{
		// Shows frame id and stops updating. m_rect must already be set and must contain id.
		if( m_mesh != null )
		{
			m_mesh.UV( m_rect[id] );
		}
		m_stepFunc = null;
	}

	/// <summary>
	/// 停止
	/// </summary>
	public void Stop()
	{
		// 更新設定
		m_stepFunc = null;
	}
	
	/// <summary>
	/// 処理更新
	/// </summary>
	public void Proc()
	{
		if( m_stepFunc != null )
		{
			m_stepFunc();
		}
	}
	
	/// <summary>
	/// 再生処理
	/// </summary>
	private void StepPlay()
	{
		m_time += Time.deltaTime;
		// m_animTime and m_rect must be set and be the same length before Play. The frame index
		// wraps using the length of m_animTime.
		if( m_time >= m_animTime[ m_cnt ] )
		{
			m_time = 0.0f;
			m_cnt++;
			if( m_cnt > m_animTime.Length-1 )
			{
				m_cnt = 0;
			}
			
			if( m_mesh != null )
			{
				m_mesh.UV( m_rect[ m_cnt ] );
			}
			// Without looping, playback stops on the last frame of the sequence.
			if( !m_loopFlg && m_cnt == m_animTime.Length-1 )
			{
				m_stepFunc = null;
			}
		}
	}
}
