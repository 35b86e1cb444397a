/*
 * Debug editor for saved selection values. One of six script ids is picked with the top arrows,
 * its list of selection keys is shown, and each key's value can be cycled through 0–4 with its own
 * arrow pair. Set writes the values into the two saved scripts named for that id, and Clear
 * removes those keys from both scripts. m_nwoID indexes ScriptID and Select in parallel, and
 * m_select[i] belongs to the key Select[m_nwoID][i]. OnButton updates that state, then redraws the
 * header and value texts.
 */
using System.Collections.Generic;
using PrileLin;

namespace MilaLia
{
  public class SceneSetParam : Scene
  {
    /// <summary>
    /// The key is the position chosen with buttons 0 and 1 and equals the index into Select; the
    /// value is the key into Script0 and Script1.
    /// </summary>
    Dictionary<int, string> ScriptID = new Dictionary<int, string>()
    {
      {0, "ymthon"} ,
      {1, "nrkzaohon"} ,
      {2, "yufknghon"} ,
      {3, "stkhon"} ,
      {4, "harhon"} ,
      {5, "skghon"} ,
    };
    /// <summary>
    /// Script0 and Script1 give two save-script names per id; for example, id 0 maps to
    /// "BL_ST01000" and "BL_ST01001", and Set and Clear update both.
    /// </summary>
    Dictionary<string, string> Script0 = new Dictionary<string, string>()
    {
      {"ymthon", "BL_ST01000"} ,
      {"nrkzaohon", "BL_ST01010"} ,
      {"yufknghon", "BL_ST01020"} ,
      {"stkhon", "BL_ST01030"} ,
      {"harhon", "BL_ST01040"} ,
      {"skghon", "BL_ST01050"} ,
    };
    Dictionary<string, string> Script1 = new Dictionary<string, string>()
    {
      {"ymthon", "BL_ST01001"} ,
      {"nrkzaohon", "BL_ST01011"} ,
      {"yufknghon", "BL_ST01021"} ,
      {"stkhon", "BL_ST01031"} ,
      {"harhon", "BL_ST01041"} ,
      {"skghon", "BL_ST01051"} ,
    };

    /// <summary>
    /// One key list per ScriptID index, in the same order. Lists hold 19 or 20 entries, and the 20
    /// rows prepared in Init cover the longest list.
    /// </summary>
    string[][] Select = new string[][]{
      new string[]{
        "ymthon_1_2_0_c001", "ymthon_1_8_0_c001",
        "ymthon_2_4_0_c001", "ymthon_2_9_0_c001",
        "ymthon_3_1_0_c001", "ymthon_3_10_0_c001",
        "ymthon_4_4_0_c001", "ymthon_4_10_0_c001",
        "ymthon_5_4_0_c001", "ymthon_5_8_0_c001",
        "ymthon_6_5_0_c001", "ymthon_6_7_0_c001",
        "ymthon_7_4_0_c001", "ymthon_7_9_0_c001",
        "ymthon_8_3_0_c001", "ymthon_8_7_0_c001",
        "ymthon_9_3_0_c001", "ymthon_9_7_0_c001",
        "ymthon_10_7_0_c001", "ymthon_10_9_0_c001",
      },
      new string[]{
        "nrkzaohon_1_4_0_c001", 
        "nrkzaohon_2_5_0_c001", "nrkzaohon_2_10_0_c001",
        "nrkzaohon_3_3_0_c001", "nrkzaohon_3_9_0_c001",
        "nrkzaohon_4_3_0_c001", "nrkzaohon_4_7_0_c001",
        "nrkzaohon_5_3_0_c001", "nrkzaohon_5_6_0_c001",
        "nrkzaohon_6_4_0_c001", "nrkzaohon_6_9_0_c001",
        "nrkzaohon_7_1_0_c001", "nrkzaohon_7_10_0_c001",
        "nrkzaohon_8_5_0_c001", "nrkzaohon_8_7_0_c001",
        "nrkzaohon_9_1_0_c001", "nrkzaohon_9_9_0_c001",
        "nrkzaohon_10_3_0_c001", "nrkzaohon_10_6_0_c001",
      },
      new string[]{
        "yufknghon_1_1_0_c001", "yufknghon_1_10_0_c001",
        "yufknghon_2_2_0_c001", "yufknghon_2_6_0_c001",
        "yufknghon_3_8_0_c001",
        "yufknghon_4_2_0_c001", "yufknghon_4_8_0_c001",
        "yufknghon_5_3_0_c001", "yufknghon_5_6_0_c001",
        "yufknghon_6_2_0_c001", "yufknghon_6_9_0_c001",
        "yufknghon_7_3_0_c001", "yufknghon_7_5_0_c001",
        "yufknghon_8_2_0_c001", "yufknghon_8_7_0_c001",
        "yufknghon_9_1_0_c001", "yufknghon_9_2_0_c001",
        "yufknghon_10_3_0_c001", "yufknghon_10_5_0_c001",
      },
      new string[]{
        "stkhon_1_4_0_c001", "stkhon_1_8_0_c001",
        "stkhon_2_4_0_c001", "stkhon_2_8_0_c001",
        "stkhon_3_4_0_c001", "stkhon_3_9_0_c001",
        "stkhon_4_5_0_c001", "stkhon_4_10_0_c001",
        "stkhon_5_5_0_c001", "stkhon_5_8_0_c001",
        "stkhon_6_4_0_c001", "stkhon_6_9_0_c001",
        "stkhon_7_4_0_c001", "stkhon_7_9_0_c001",
        "stkhon_8_2_0_c001", "stkhon_8_9_0_c001",
        "stkhon_9_2_0_c001", "stkhon_9_7_0_c001",
        "stkhon_10_1_0_c001", "stkhon_10_10_0_c001",
      },
      new string[]{
        "harhon_1_4_0_c001", "harhon_1_8_0_c001",
        "harhon_2_4_0_c001", "harhon_2_8_0_c001",
        "harhon_3_4_0_c001", "harhon_3_9_0_c001",
        "harhon_4_5_0_c001", "harhon_4_10_0_c001",
        "harhon_5_5_0_c001", "harhon_5_8_0_c001",
        "harhon_6_4_0_c001", "harhon_6_9_0_c001",
        "harhon_7_4_0_c001", "harhon_7_9_0_c001",
        "harhon_8_2_0_c001", "harhon_8_9_0_c001",
        "harhon_9_2_0_c001", "harhon_9_7_0_c001",
        "harhon_10_1_0_c001", "harhon_10_10_0_c001",
      },
      new string[]{
        "skghon_1_4_0_c001", "skghon_1_8_0_c001",
        "skghon_2_4_0_c001", "skghon_2_8_0_c001",
        "skghon_3_4_0_c001", "skghon_3_9_0_c001",
        "skghon_4_5_0_c001", "skghon_4_10_0_c001",
        "skghon_5_5_0_c001", "skghon_5_8_0_c001",
        "skghon_6_4_0_c001", "skghon_6_9_0_c001",
        "skghon_7_4_0_c001", "skghon_7_9_0_c001",
        "skghon_8_2_0_c001", "skghon_8_9_0_c001",
        "skghon_9_2_0_c001", "skghon_9_7_0_c001",
        "skghon_10_1_0_c001", "skghon_10_10_0_c001",
      },
    };

    /// <summary>
    /// 44 labels, giving ids 0–43: 0 and 1 step the script id, pairs 2–41 step one value row each
    /// (even lowers, odd raises), 42 is Set and 43 is Clear. The back button appended in Init
    /// receives id 44.
    /// </summary>
    string[] ButtonName = new string[]{
      "←", "→","←", "→","←", "→","←", "→","←", "→","←", "→","←", "→","←", "→","←", "→","←", "→",
      "←", "→","←", "→","←", "→","←", "→","←", "→","←", "→","←", "→","←", "→","←", "→","←", "→",
      "←", "→",
      "Set", "Clear",
    };

    NAFile m_file;
    UnityEngine.Material m_mat;
    
    NAButton[] m_button;


    /// <summary>
    /// m_text[0] shows the current script id, and m_text[1..20] show the keys; m_param[0..19] show
    /// the matching values on the same screen rows.
    /// </summary>
    NATextMesh[] m_text;
    NATextMesh[] m_param;

    /// <summary>
    /// m_beforeID starts at 0 like m_nwoID, so the list is redrawn only after a press actually
    /// changes the id.
    /// </summary>
    int m_nwoID;
    int m_beforeID;

    /// <summary>
    /// One value per key row, kept in 0–4 by the wrap-around in OnButton.
    /// </summary>
    int[] m_select;

    /// <summary>
    /// Sets the number of key rows, value texts and m_select entries, and must be at least the
    /// longest Select list.
    /// </summary>
    int m_MaxSel;

    public SceneSetParam( SceneMng scene )
    {
      m_MaxSel = 20;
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
        // Even ids sit in the left column at x 88 and odd ids in the right column at x 488, with
        // row i / 2 placed 23 pixels apart. Button pair 2r, 2r+1 therefore lines up with m_text[r]
        // and m_param[r-1]; for example, ids 2 and 3 share y 43 with the first key and its value.
        m_button[ i ].NAButtonTap( ButtonName[ i ], m_mat,
          new UnityEngine.Vector2( 88 + ( i % 2 ) * 400, 20 + ( i / 2 ) * 23 ), new UnityEngine.Rect( 359, 76, 143, 22 ), new UnityEngine.Rect( 359, 17, 143, 22 ),
          null, OnButton );
        m_button[ i ].SetVarInt( i );
      }
      m_button[ num ] = new NAButton();
      m_button[ num ].NAButtonTap( "back", m_mat,
        new UnityEngine.Vector2( 720, NAUtil.ScreenHeight() - 66 ), new UnityEngine.Rect( 518, 88, 168, 66 ), new UnityEngine.Rect( 518, 14, 168, 66 ),
        null, OnButton );
      m_button[ num ].SetVarInt( num );

      m_text = new NATextMesh[ 1 + m_MaxSel ];
      for( int i = 0; i < m_text.Length; i++ )
      {
        m_text[ i ] = new NATextMesh();
        m_text[ i ].ColorNo( 1 );
        // Text row i sits at y 20 + i*23, matching the rows of the button pairs.
        m_text[ i ].Pos( new UnityEngine.Vector2( 270, 20 + i * 23 ) );
      }
      m_text[ 0 ].Draw( ScriptID[ 0 ] );


      m_nwoID = 0;

      int tnum = Select[ m_nwoID ].Length;
      for( int i = 0; i < tnum; i++ )
      {
        // Offset by one because m_text[0] is the header.
        m_text[ 1+i ].Draw( Select[ m_nwoID ][ i ] );
      }

      m_param = new NATextMesh[ m_MaxSel ];
      for( int i = 0; i < m_param.Length; i++ )
      {
        m_param[ i ] = new NATextMesh();
        m_param[ i ].ColorNo( 1 );
        // Value row i is drawn at the same y as m_text[i + 1], so it sits beside its key.
        m_param[ i ].Pos( new UnityEngine.Vector2( 680, 20 + ( i + 1 ) * 23 ) );

        if( i < tnum )
        {
          m_param[ i ].Draw( "0" );
        }
        else
        {
          m_param[ i ].Draw( string.Empty );
        }
      }

      // Every value starts at 0, matching the "0" texts drawn above.
      m_select = new int[ m_MaxSel ];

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

      for( int i = 0; i < m_text.Length; i++ )
      {
        m_text[ i ].Release();
        m_text[ i ] = null;
      }

      for( int i = 0; i < m_param.Length; i++ )
      {
        m_param[ i ].Release();
        m_param[ i ] = null;
      }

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
    public void Button()
    {
      for( int i = 0; i < m_button.Length; i++ )
      {
        m_button[ i ].Proc();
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
      // Steps the script id down with wrap-around over ScriptID.Count (6): 0 becomes 5.
      case 0:
        m_nwoID--;
        if( m_nwoID < 0 ){ m_nwoID = ScriptID.Count - 1; }
        break;
      case 1:
        // Steps up with wrap-around: 5 becomes 0.
        m_nwoID++;
        if( m_nwoID > ScriptID.Count - 1 ){ m_nwoID = 0; }
        break;
      case 42:
        ScriptSave();
        break;
      case 43:
        ScriptClear();
        break;
      case 44:
        m_scene.ChangeScene( new SceneSampleMng( m_scene ) );
        break;
      default:
        // Row index is (id - 2) / 2. For example, id 7 gives row 2 and raises it (4 wraps to 0),
        // while id 6 also gives row 2 and lowers it (0 wraps to 4).
        if( button.GetVarInt() % 2 == 0 )
        {
          m_select[ ( button.GetVarInt() - 2 ) / 2 ]--;
          if( m_select[ ( button.GetVarInt() - 2 ) / 2 ] < 0 ){ m_select[ ( button.GetVarInt() - 2 ) / 2 ] = 4; }
        }
        else
        {
          m_select[ ( button.GetVarInt() - 2 ) / 2 ]++;
          if( m_select[ ( button.GetVarInt() - 2 ) / 2 ] > 4 ){ m_select[ ( button.GetVarInt() - 2 ) / 2 ] = 0; }
        }
        break;
      }

      // On an id change, the key list and values are redrawn for the new script. Value rows past
      // the list length are blanked and hidden, and all selections reset to 0.
      if( m_beforeID != m_nwoID )
      {
        m_beforeID = m_nwoID;

        int tnum = Select[ m_nwoID ].Length;
        for( int i = 0; i < m_text.Length - 1; i++ )
        {
          if( i < tnum )
          {
            m_text[ 1+i ].Draw( Select[ m_nwoID ][ i ] );
          }
          else
          {
            m_text[ 1+i ].Draw( string.Empty );
          }
        }

        for( int i = 0; i < m_param.Length; i++ )
        {
          if( i < tnum )
          {
            m_param[ i ].Draw( "0" );
            m_param[ i ].Visible( true );
          }
          else
          {
            m_param[ i ].Draw( string.Empty );
            m_param[ i ].Visible( false );
          }
        }

        for( int i = 0; i < m_select.Length; i++ ){ m_select[ i ] = 0x00; }
      }
      // Redrawn on every press, even when the id is unchanged.
      m_text[ 0 ].Draw( ScriptID[ m_nwoID ] );

      // Rewrites all 20 value texts from m_select after any press, so the screen follows each
      // arrow tap.
      for( int i = 0; i < m_select.Length; i++ )
      {
        m_param[ i ].Draw( m_select[i].ToString() );
      }
    }

    /// <summary>
    /// Load each of the two scripts for the current id, then write the row values into its sel map
    /// for every key in the current list, then pass it back by name. ScriptSave() with no argument
    /// reaches the loaded data; the named overload is called after editing. For example, with id 0,
    /// "BL_ST01000" is edited first and "BL_ST01001" next. Only the first tnum values are written,
    /// so rows past the list are ignored.
    /// </summary>
    void ScriptSave()
    {
      string id = ScriptID[ m_nwoID ];

      string script = Script0[ id ];
      NAFileSave.Inst().ScriptLoad( script );

      int tnum = Select[ m_nwoID ].Length;
      for( int i = 0; i < tnum; i++ )
      {
        // The existing key is removed before Add, so Add never meets a key that is already
        // present.
        if( NAFileSave.Inst().ScriptSave().param.sel.ContainsKey( Select[ m_nwoID ][ i ] ) )
        {
          NAFileSave.Inst().ScriptSave().param.sel.Remove( Select[ m_nwoID ][ i ] );
        }
        NAFileSave.Inst().ScriptSave().param.sel.Add( Select[ m_nwoID ][ i ], m_select[ i ] );
      }

      NAFileSave.Inst().ScriptSave( script );

      // The second script of the pair gets the same values, so the two stay matched.
      script = Script1[ id ];
      NAFileSave.Inst().ScriptLoad( script );

      for( int i = 0; i < tnum; i++ )
      {
        if( NAFileSave.Inst().ScriptSave().param.sel.ContainsKey( Select[ m_nwoID ][ i ] ) )
        {
          NAFileSave.Inst().ScriptSave().param.sel.Remove( Select[ m_nwoID ][ i ] );
        }
        NAFileSave.Inst().ScriptSave().param.sel.Add( Select[ m_nwoID ][ i ], m_select[ i ] );
      }

      NAFileSave.Inst().ScriptSave( script );



    }

    /// <summary>
    /// Mirrors ScriptSave for both scripts of the current id, but only removes the current list's
    /// keys and adds nothing back; m_select and the on-screen values are left as they are.
    /// </summary>
    void ScriptClear()
    {
      string id = ScriptID[ m_nwoID ];

      string script = Script0[ id ];
      NAFileSave.Inst().ScriptLoad( script );

      int tnum = Select[ m_nwoID ].Length;
      for( int i = 0; i < tnum; i++ )
      {
        if( NAFileSave.Inst().ScriptSave().param.sel.ContainsKey( Select[ m_nwoID ][ i ] ) )
        {
          NAFileSave.Inst().ScriptSave().param.sel.Remove( Select[ m_nwoID ][ i ] );
        }
      }

      NAFileSave.Inst().ScriptSave( script );

      script = Script1[ id ];
      NAFileSave.Inst().ScriptLoad( script );

      for( int i = 0; i < tnum; i++ )
      {
        if( NAFileSave.Inst().ScriptSave().param.sel.ContainsKey( Select[ m_nwoID ][ i ] ) )
        {
          NAFileSave.Inst().ScriptSave().param.sel.Remove( Select[ m_nwoID ][ i ] );
        }
      }

      NAFileSave.Inst().ScriptSave( script );
    }
  }
}
