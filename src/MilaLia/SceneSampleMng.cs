/*
 * Debug menu scene. Init builds a 3-column grid of seven buttons plus a back button, then sets the
 * step delegate to FadeIn. Proc then runs FadeIn, FadeInWait and Button in turn, and Button polls
 * every button. A tap stores the button's index and switches to FadeOut, then FadeOutWait, then
 * Change, which hands the manager the scene for that index and clears the delegate.
 */
using PrileLin;

namespace MilaLia
{
  public class SceneSampleMng : Scene
  {
    NAFile m_file;
    UnityEngine.Material m_mat;
    
    NAButton[] m_button;

    protected int m_id;

    /// <summary>
    /// A name's array index doubles as the id passed to Change, so reordering names changes which
    /// scene each button opens.
    /// </summary>
    protected string[] ButtonName = new string[]{
      "Setting", "file test", "DB", "Chara", "Sub Chara", "File Change", "Data Clear",
    };

    public SceneSampleMng(SceneMng scene)
    {
      m_scene = scene;
    }


    /**	初期化
     */
    public override void Init()
    {
      m_id = -1;

      m_file = new NAFile();
      m_mat = m_file.LoadMaterial( "Texture/Common/common" );
      
      int num = ButtonName.Length;
      // The extra slot holds the back button, which gets id 7; Change has no case for 7, so back
      // goes to DebugScene.
      m_button = new NAButton[ num + 1 ];
      for( int i = 0; i < num; i++ )
      {
        m_button[ i ] = new NAButton();
        // Column is i % 3 and row is i / 3: for i = 4 ("Sub Chara") x = 88 + 180 = 268 and y = 66.
        m_button[ i ].NAButtonTap( ButtonName[ i ], m_mat,
          new UnityEngine.Vector2( 88 + ( i % 3 ) * 180, ( i / 3 ) * 66 ), new UnityEngine.Rect( 518, 88, 168, 66 ), new UnityEngine.Rect( 518, 14, 168, 66 ),
          null, OnButton );
        m_button[ i ].SetVarInt( i );
      }
      m_button[ num ] = new NAButton();
      m_button[ num ].NAButtonTap( "back", m_mat,
        new UnityEngine.Vector2( 88, NAUtil.ScreenHeight() - 66 ), new UnityEngine.Rect( 518, 88, 168, 66 ), new UnityEngine.Rect( 518, 14, 168, 66 ),
        null, OnButton );
      m_button[ num ].SetVarInt( num );

      m_mainFunc = FadeIn;
    }


    /**	開放
     */
     public override void Release()
    {
      for( int i = 0; i < m_button.Length; i++ )
      {
        if( m_button[ i ] != null )
        {
          m_button[ i ].Release();
          m_button[ i ] = null;
        }
      }

      if( m_file != null )
      {
        m_file.Release();
        m_file = null;
      }
    }


    /**	フェード
     */
     void FadeIn()
    {
      m_fade.FadeIn( 0, true );
      m_mainFunc = FadeInWait;
    }
    void FadeInWait()
    {
      // Button polling starts on the first call where EndFlg returns false.
      if( !m_fade.EndFlg() )
      {
        m_mainFunc = Button;
      }
    }
    public void Button()
    {
      for( int i = 0; i < m_button.Length; i++ )
      {
        m_button[ i ].Proc();
      }
    }
     void FadeOut()
    {
      m_fade.FadeOut( 0 );
      m_mainFunc = FadeOutWait;
    }
    void FadeOutWait()
    {
      if( !m_fade.EndFlg() )
      {
        m_mainFunc = Change;
      }
    }


     protected virtual void Change()
    {
      // Index 4 ("Sub Chara") and the back button's 7 have no case here, so both fall to the
      // default and open DebugScene.
      switch( m_id )
      {
      case 0: m_scene.ChangeScene( new SceneSetParam( m_scene ) ); break;
      case 1: m_scene.ChangeScene( new SceneSample02( m_scene ) ); break;
      case 2: m_scene.ChangeScene( new SceneDBTest( m_scene ) ); break;
      case 3: m_scene.ChangeScene( new SceneCharaTest( m_scene ) ); break;
      case 5: m_scene.ChangeScene( new SceneFileChange( m_scene ) ); break;
      case 6: m_scene.ChangeScene( new SceneDataClear( m_scene ) ); break;
      default: m_scene.ChangeScene( new DebugScene( m_scene ) ); break;
      }
      
      // Clearing the delegate makes Proc do nothing afterwards, so ChangeScene is requested only
      // once.
      m_mainFunc = null;
    }
    
  
    /**	アップデート
     */
    public override void Proc()
    {
      if( m_mainFunc != null )
      {
        m_mainFunc();
      }
    }


    /**	ボタン入力
     */
    void OnButton( NAButton button )
    {
      // The value read back is the index that Init gave the button through SetVarInt, which Change
      // later switches on.
      m_id = button.GetVarInt();
      m_mainFunc = FadeOut;
    }
  }
}
