/*
 * Test scene for unpacking archives and loading a background. Buttons 0–2 (DL, UnComp, Load) and
 * back (3) each set the next step delegate. DL goes through ZipStart and ZipWait, which step an
 * NAUnComp over four zip names while showing its progress. UnComp sets up the same job directly
 * and waits in CompWait, showing only 0% and 100%. Load queues one path in a fresh NAFileMng and
 * spins m_mesh[0] while LoadWait steps it. When loading finishes, m_mesh[1] is built from the
 * loaded material and scaled to fill the screen.
 */
using PrileLin;

namespace MilaLia
{
  public class SceneUnCompTest : Scene
  {

    NAFile m_file;
    UnityEngine.Material m_mat;
    
    NAButton[] m_button;

    NATextMesh m_text;
    NAUnComp m_comp;
    /// <summary>
    /// Slot 0 is the 64x64 spinner shown during Load; slot 1 is the loaded background, rebuilt on
    /// each finished load.
    /// </summary>
    NAMesh[] m_mesh = new NAMesh[ 2 ];

    NAFileMng m_mng;

    /// <summary>
    /// Accumulated frame time that turns the spinner.
    /// </summary>
    float rot;

    string[] ButtonName = new string[]{
      "DL", "UnComp", "Load",
    };


    public SceneUnCompTest( SceneMng scene )
    {
      m_scene = scene;
    }


    /**	初期化
     */
    public override void Init()
    {
      m_file = new NAFile();
      m_mat = m_file.LoadMaterial( "Texture/Common/common" );
  

      // The spinner stays hidden until Load is pressed, and sits at z 1 while the background uses
      // 0.01.
      m_mesh[0] = new NAMesh();
      m_mesh[0].Anchor( (int)NAMesh.AnchorType.MIDDLE_CENTER);
      m_mesh[0].SetMesh( m_mat, 64, 64 );
      m_mesh[0].UV( new UnityEngine.Rect( 0, 0, 64, 64 ) );
      m_mesh[0].PosZ( 1 );
      m_mesh[0].Visible( false );


      int num = ButtonName.Length;
      m_button = new NAButton[ num + 1 ];
      for( int i = 0; i < num; i++ )
      {
        m_button[ i ] = new NAButton();
        // Buttons are stacked 70 pixels apart at x 88, at y 0, 70 and 140.
        m_button[ i ].NAButtonTap( ButtonName[ i ], m_mat, new UnityEngine.Vector2( 88, i * 70 ), new UnityEngine.Rect( 518, 88, 168, 66 ), new UnityEngine.Rect( 518, 14, 168, 66 ),
          null, OnButton );
        m_button[ i ].SetVarInt( i );
      }
      m_button[ num ] = new NAButton();
      m_button[ num ].NAButtonTap( "back", m_mat,
        new UnityEngine.Vector2( 88, NAUtil.ScreenHeight() - 66 ), new UnityEngine.Rect( 518, 88, 168, 66 ), new UnityEngine.Rect( 518, 14, 168, 66 ),
        null, OnButton );
      m_button[ num ].SetVarInt( num );

      m_text = new NATextMesh();
      m_text.ColorNo( 1 );
      // With three named buttons, num is 3, so the progress text goes at y 210, just below the
      // stack.
      m_text.Pos( new UnityEngine.Vector2( 0, 70 * num ) );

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

      for( int i = 0; i < m_mesh.Length; i++ )
      {
        if( m_mesh[i] != null )
        {
          m_mesh[i].Release();
          m_mesh[i] = null;
        }
      }

      if( m_text != null )
      {
        m_text.Release();
        m_text = null;
      }

      // m_comp is still non-null if the scene is released during an unpack.
      if( m_comp != null )
      {
        m_comp.Release();
        m_comp = null;
      }

      if( m_file != null )
      {
        m_file.Release();
        m_file = null;
      }

      if( m_mng != null )
      {
        m_mng.Release();
        m_mng = null;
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
        // Asks for the menu scene once EndFlg returns false.
        m_scene.ChangeScene( new SceneSampleMng( m_scene ) );
      }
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
      switch( button.GetVarInt() )
      {
      case 0:
        m_mainFunc = ZipStart;
        break;
      case 1:
        // Only this path shows the starting 0%, because CompWait never redraws progress until it
        // writes 100%.
        m_text.Draw( 0 + "%" );
        m_comp = new NAUnComp();
        m_comp.Add( "Sample00.zip" );
        m_comp.Add( "Sample01.zip" );
        m_comp.Add( "Sample02.zip" );
        m_comp.Add( "Sample03.zip" );
        m_mainFunc = CompWait;
        break;
      case 2:
        {
          string path = "bg/bg_0001_03";

          m_mesh[0].Visible( true );

          // An earlier loader is released before a new one replaces it, so pressing Load twice
          // does not leave the first one behind.
          if( m_mng != null )
          {
            m_mng.Release();
            m_mng = null;
          }
          m_mng = new NAFileMng();
          m_mng.Add( path );
          // Loading is started here, and LoadWait steps the manager until EndFlg is true.
          m_mng.LoadStart( false, 0 );
          m_mainFunc = LoadStart;
        }
        break;
      case 3:
        m_mainFunc = FadeOut;
        break;
      }
    }




    /// <summary>
    /// Creates the job one frame after the tap and then hands over to ZipWait.
    /// </summary>
    void ZipStart()
    {
      m_comp = new NAUnComp();
      m_comp.Add( "Sample00.zip" );
      m_comp.Add( "Sample01.zip" );
      m_comp.Add( "Sample02.zip" );
      m_comp.Add( "Sample03.zip" );
      m_mainFunc = ZipWait;
    }

    void ZipWait()
    {
      // The job is stepped once per call and its progress percentage is redrawn.
      m_comp.Proc();
      m_text.Draw( m_comp.Progress() + "%" );

      if( m_comp.EndFlg() )
      {
        // Once finished, the job is released and dropped, and control returns to button polling.
        m_comp.Release();
        m_comp = null;
        m_mainFunc = Button;
      }
    }


    
    void CompWait()
    {
      m_comp.Proc();

      if( m_comp.EndFlg() )
      {
        m_comp.Release();
        m_comp = null;
        m_text.Draw( "100%" );
        m_mainFunc = Button;
      }
    }
    

    /// <summary>
    /// Spends one step before LoadWait begins polling the manager.
    /// </summary>
    void LoadStart()
    {
      m_mainFunc = LoadWait;
    }


    void LoadWait()
    {
      // rot grows by the frame time on every call, so the spinner keeps turning while the manager
      // loads.
      m_mesh[0].Rot( rot+=UnityEngine.Time.deltaTime );
      m_mng.Proc();
      m_text.Draw( m_mng.Progress() + "%" );

      if( m_mng.EndFlg() )
      {
        if( m_mesh[ 1 ] != null )
        {
          m_mesh[ 1 ].Release();
          m_mesh[ 1 ] = null;
        }

        m_mesh[0].Visible( false );
        // Selects entry 0, matching the single path added in OnButton, before its material is
        // read.
        m_mng.SetSelect( 0 );

        m_mesh[ 1 ] = new NAMesh();
        m_mesh[ 1 ].SetMesh( m_mng.GetMaterial(), 512, 288 );
        m_mesh[ 1 ].UV( new UnityEngine.Rect( 0, 0, 512, 288 ) );
        // Stretches the 512x288 image to the screen; for example, a 1024x576 screen gives a scale
        // of (2, 2).
        m_mesh[ 1 ].Scale( new UnityEngine.Vector2( NAUtil.ScreenWidth() / 512f, NAUtil.ScreenHeight() / 288f ) );
        m_mesh[ 1 ].PosZ( 0.01f );

        m_mainFunc = Button;
      }
    }

  }
}
