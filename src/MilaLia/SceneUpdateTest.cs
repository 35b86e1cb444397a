/*
 * Test scene for a data update and a local image load. Update (0) creates an NAFileUpData for a
 * fixed path, steps it while drawing its progress, and releases it when done. Load (1) builds a
 * path under Application.persistentDataPath, requests it through NAFile.LocalNet, then waits for
 * ConectState. It then replaces the background mesh with one made from the fetched image, scaled
 * to the screen. Back (2) changes to the menu scene and clears the step delegate.
 */
using PrileLin;

namespace MilaLia
{
  public class SceneUpdateTest : Scene
  {
    NAFile m_file;
    UnityEngine.Material m_mat;
    
    NAButton[] m_button;
    NAFileUpData m_update;
    NATextMesh m_text;

    NAFile m_mng;
    NAMesh m_mesh;

    string[] ButtonName = new string[]{
      "Update", "Load",
    };


    public SceneUpdateTest( SceneMng scene )
    {
      m_scene = scene;
    }


    /**	初期化
     */
    public override void Init()
    {
      m_file = new NAFile();
      m_mat = m_file.LoadMaterial( "Texture/Common/common" );
      
      int num = ButtonName.Length;
      m_button = new NAButton[ num + 1 ];
      for( int i = 0; i < num; i++ )
      {
        m_button[ i ] = new NAButton();
        // Repeat-type buttons in two columns: Update at (88, 50) and Load at (268, 50). All
        // buttons, including back, are placed at z 2, while the loaded image uses 0.01.
        m_button[ i ].NAButtonRepeat( ButtonName[ i ], m_mat, new UnityEngine.Vector2( 88 + ( i % 2 ) * 180, 50 + ( i / 2 ) * 66 ), new UnityEngine.Rect( 518, 88, 168, 66 ), new UnityEngine.Rect( 518, 14, 168, 66 ),
          null, OnButton );
        m_button[ i ].PosZ( 2 );
        m_button[ i ].SetVarInt( i );
      }
      m_button[ num ] = new NAButton();
      m_button[ num ].NAButtonRepeat( "back", m_mat,
        new UnityEngine.Vector2( 88, NAUtil.ScreenHeight() - 66 ), new UnityEngine.Rect( 518, 88, 168, 66 ), new UnityEngine.Rect( 518, 14, 168, 66 ),
        null, OnButton );
      m_button[ num ].PosZ( 2 );
      m_button[ num ].SetVarInt( num );

      m_text = new NATextMesh();
      m_text.ColorNo( 1 );
      // Progress is shown at (10, 140), below the buttons.
      m_text.Pos( new UnityEngine.Vector2( 10, 140 ) );

      m_mainFunc = FadeIn;
    }


    /**	開放
     */
     public override void Release()
    {
      if( m_mesh != null )
      {
        m_mesh.Release();
        m_mesh = null;
      }

      if( m_mng != null )
      {
        m_mng.Release();
        m_mng = null;
      }

      if( m_text != null )
      {
        m_text.Release();
        m_text = null;
      }

      if( m_update != null )
      {
        m_update.Release();
        m_update = null;
      }

      for( int i = 0; i < m_button.Length; i++ )
      {
        if( m_button[ i ] != null )
        {
          m_button[ i ].Release();
          m_button[ i ] = null;
        }
      }

      // m_file is released last, after the buttons built with its material.
      if( m_file != null )
      {
        m_file.Release();
        m_file = null;
      }
    }


    /**	フェード
     */
     public void FadeIn()
    {
      m_fade.FadeIn( 0, true );
      m_mainFunc = FadeInWait;
    }
    public void FadeInWait()
    {
      if( !m_fade.EndFlg() )
      {
        m_mainFunc = Button;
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
    private void Button()
    {
      for( int i = 0; i < m_button.Length; i++ )
      {
        m_button[ i ].Proc();
      }
    }


    /**	ボタン入力
     */
    void OnButton( NAButton button )
    {
      switch( button.GetVarInt() )
      {
      case 0:
        m_mainFunc = UpdateStart;
        break;
      case 1:
        m_mainFunc = FileLoad;
        break;
      case 2:
        m_scene.ChangeScene( new SceneSampleMng( m_scene ) );
        // Clearing the delegate stops Proc from running any further step of this scene.
        m_mainFunc = null;
        break;
      }
    }

    
    void UpdateStart()
    {
      // A new updater is created on every press; UpdateWait releases it when it ends.
      m_update = new NAFileUpData();
      m_update.FileLoad( "ver/Ver100.dat" );
      m_mainFunc = UpdateWait;
    }

    void UpdateWait()
    {
      m_update.Proc();

      // Progress is redrawn on each step, including the final one before release.
      m_text.Draw( m_update.Progress() + "%" );

      if( m_update.EndFlg() )
      {
        if( m_update != null )
        {
          m_update.Release();
          m_update = null;
        }
        m_mainFunc = Button;
      }

    }

    void FileLoad()
    {
      string path = string.Empty;

      // The request path becomes "<persistentDataPath>/Texture/menu/bg_menu.png".
      path = UnityEngine.Application.persistentDataPath + "/";

      // Any earlier loader is released before a new one replaces it.
      if( m_mng != null )
      {
        m_mng.Release();
        m_mng = null;
      }

      m_mng = new NAFile();
      m_mng.LocalNet( path + "Texture/menu/bg_menu.png", string.Empty );

      m_mainFunc = FileWait;
    }

    void FileWait()
    {
      // Polled on every step until ConectState is true; until then, the buttons are not processed.
      if( m_mng.ConectState() == true )
      {

        // The previous image mesh is released so that only one background exists.
        if( m_mesh != null )
        {
          m_mesh.Release();
          m_mesh = null;
        }

        UnityEngine.Texture2D texture = m_mng.GetImageData();
        UnityEngine.Material material = m_mng.LoadMaterial( texture, false );

        m_mesh = new NAMesh();

        m_mesh.SetMesh( material, 512, 288 );

        m_mesh.UV( new UnityEngine.Rect( 0, 0, 512, 288 ) );
        // Scales the 512x288 image to the screen; for example, a 1280x720 screen gives 2.5 on both
        // axes.
        m_mesh.Scale(
          new UnityEngine.Vector2(
            NAUtil.ScreenWidth() / 512f,
            NAUtil.ScreenHeight() / 288f ) );
        m_mesh.PosZ( 0.01f );

        m_mainFunc = Button;
      }
    }
  }
}
