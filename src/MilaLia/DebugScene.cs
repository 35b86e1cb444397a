using PrileLin;

namespace MilaLia
{
  /// <summary>
  /// Debug top menu (SceneMng's DebugTop): one button per test scene, and back to the title.
  /// </summary>
  public class DebugScene : Scene
  {
    NAFile m_file;
    UnityEngine.Material m_mat;
    
    NAButton[] m_button;

    /// <summary>
    /// Index of the pressed button; -1 until one is pressed.
    /// </summary>
    int m_id;

    string[] ButtonName = new string[]{
      "Sample Menu", "Script", "BG", "Charging", "Device", "File",
      "Game Menu", "Header", "Keyboard", "Sample00", "Sample03", "Sample04",
      "Sample05", "Sample06", "UnComp", "Update",
    };

    public DebugScene(SceneMng scene)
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
      // The last slot is the back button (title).
      m_button = new NAButton[ num + 1 ];
      for( int i = 0; i < num; i++ )
      {
        m_button[ i ] = new NAButton();
        m_button[ i ].NAButtonTap( ButtonName[ i ], m_mat,
          new UnityEngine.Vector2( 88 + ( i % 3 ) * 180, ( i / 3 ) * 66 ), new UnityEngine.Rect( 518, 88, 168, 66 ), new UnityEngine.Rect( 518, 14, 168, 66 ),
          null, OnButton );
        m_button[ i ].SetVarInt( i );
      }
      m_button[ num ] = new NAButton();
      m_button[ num ].NAButtonTap( "title", m_mat,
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


    void Change()
    {
      switch( m_id )
      {
      case 0: m_scene.ChangeScene( new SceneSampleMng( m_scene ) ); break;
      case 1: m_scene.ChangeScene( new TestScript( m_scene ) ); break;
      case 2: m_scene.ChangeScene( new SceneBGTest( m_scene ) ); break;
      case 3: m_scene.ChangeScene( new SceneChargingTest( m_scene ) ); break;
      case 4: m_scene.ChangeScene( new SceneDeviceTest( m_scene ) ); break;
      case 5: m_scene.ChangeScene( new SceneFileTest( m_scene ) ); break;
      case 6: m_scene.ChangeScene( new SceneGameMenu( m_scene, null, false ) ); break;
      case 7: m_scene.ChangeScene( new SceneHeaderTest( m_scene ) ); break;
      case 8: m_scene.ChangeScene( new SceneKeyboardTest( m_scene ) ); break;
      case 9: m_scene.ChangeScene( new SceneSample00( m_scene ) ); break;
      case 10: m_scene.ChangeScene( new SceneSample03( m_scene ) ); break;
      case 11: m_scene.ChangeScene( new SceneSample04( m_scene ) ); break;
      case 12: m_scene.ChangeScene( new SceneSample05( m_scene ) ); break;
      case 13: m_scene.ChangeScene( new SceneSample06( m_scene ) ); break;
      case 14: m_scene.ChangeScene( new SceneUnCompTest( m_scene ) ); break;
      case 15: m_scene.ChangeScene( new SceneUpdateTest( m_scene ) ); break;
      default: m_scene.ChangeScene( new SceneTitle( m_scene ) ); break;
      }
      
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
      m_id = button.GetVarInt();
      m_mainFunc = FadeOut;
    }
  }
}
