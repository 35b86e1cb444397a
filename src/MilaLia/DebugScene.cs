/*
 * Change switches on m_id, so each name's position in ButtonName must equal its case number there.
 */
using PrileLin;

namespace MilaLia
{
  /// <summary>
  /// Debug top menu (SceneMng's DebugTop): the sample menu's buttons, one per test scene that nothing
  /// else creates, and its back button to the title.
  /// </summary>
  public class DebugScene : SceneSampleMng
  {
    public DebugScene(SceneMng scene) : base(scene)
    {
      // Sixteen names for cases 0 to 15: adding, removing or moving a name without the matching
      // case makes a button open the wrong scene.
      ButtonName = new string[]{
        "Sample Menu", "Script", "BG", "Charging", "Device", "File",
        "Game Menu", "Header", "Keyboard", "Sample00", "Sample03", "Sample04",
        "Sample05", "Sample06", "UnComp", "Update",
      };
    }


    protected override void Change()
    {
      switch( m_id )
      {
      case 0: m_scene.ChangeScene( new SceneSampleMng( m_scene ) ); break;
      case 1: m_scene.ChangeScene( new TestScript( m_scene ) ); break;
      case 2: m_scene.ChangeScene( new SceneBGTest( m_scene ) ); break;
      case 3: m_scene.ChangeScene( new SceneChargingTest( m_scene ) ); break;
      case 4: m_scene.ChangeScene( new SceneDeviceTest( m_scene ) ); break;
      case 5: m_scene.ChangeScene( new SceneFileTest( m_scene ) ); break;
      // The game menu is the only scene here made with more than the scene manager: null and
      // false.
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
      // Any id without a case, such as -1 or 16, lands here and opens the title.
      default: m_scene.ChangeScene( new SceneTitle( m_scene ) ); break;
      }
      // Clearing m_mainFunc once the change is asked for keeps Change from asking again on later
      // frames.
      m_mainFunc = null;
    }
  }
}
