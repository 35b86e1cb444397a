/*
 * Main menu of the sample app. It creates the HSP core in Start, sizes fonts for the display, and
 * draws one button per example screen. Each button enables another example component on the same
 * GameObject and disables this one, and that component re-enables this one to return. The Core,
 * Social and UI/Web view buttons choose their component from the loaded scene name. The right pane
 * shows textString, filled by SetMainViewString when a login callback calls it.
 */
using System;
using UnityEngine;

public sealed class HSPExample : MonoBehaviour
{
  /// <summary>
  /// Holds the value HSPCore.CreateInstance returned.
  /// </summary>
  private bool isInit;
  private static string textString = string.Empty;
  private Vector2 scrollPosition = Vector2.zero;

  private void Start()
  {
    if (!this.isInit)
      this.isInit = HSPCore.CreateInstance();
    // Runs before the first OnGUI, so font sizes and the button height ratio are set before
    // anything is drawn.
    HSPGUI.ApplyResolution();
  }

  private void Update()
  {
    if (!Input.GetKeyDown(KeyCode.Escape))
      return;
    // On this screen Escape quits the app; on the example screens it returns here instead.
    Application.Quit();
  }

  private void OnGUI()
  {
    this.OnGUI_Sample();
  }

  private void OnGUI_Sample()
  {
    HSPGUI.PresetGUI();
    GUILayout.Space(5f);
    // Header box almost the full screen width, leaving 30 pixels of margin.
    GUILayout.Box("HSPUnitySDK " + HSPUtil.HSPUnitySdkVersion + " Ver.", new GUILayoutOption[1]
    {
      GUILayout.MinWidth((float) (Screen.width - 30))
    });
    GUILayout.BeginHorizontal(new GUILayoutOption[0]);
    GUILayout.BeginVertical(new GUILayoutOption[0]);
    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
      this.scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
    this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition, new GUILayoutOption[1]
    {
      GUILayout.MinWidth(HSPGUI.MenuWidth)
    });
    if (HSPGUI.Button("Core"))
    {
      // Picks the Core screen that matches the scene; if no name matches, the button does nothing.
      if (this.IsLoadedLevel(HSPExample.ExampleScenes.OneBuildGameExample))
        this.LoadExample<OneBuildGameCoreExample>();
      else if (this.IsLoadedLevel(HSPExample.ExampleScenes.ToastGameExample))
        this.LoadExample<ToastGameCoreExample>();
      else if (this.IsLoadedLevel(HSPExample.ExampleScenes.NaverGameExample))
        this.LoadExample<NaverGameCoreExample>();
      else if (this.IsLoadedLevel(HSPExample.ExampleScenes.KakaoGameExample))
        this.LoadExample<KakaoGameCoreExample>();
    }
    if (HSPGUI.Button("Profile"))
      this.LoadExample<ProfileExample>();
    if (HSPGUI.Button("Friend(Amigo)"))
      this.LoadExample<AmigoExample>();
    if (HSPGUI.Button("Ranking"))
      this.LoadExample<RankingExample>();
    if (HSPGUI.Button("Purchase"))
      this.LoadExample<PurchaseExample>();
    if (HSPGUI.Button("CGP(Promotion)"))
      this.LoadExample<CGPExample>();
    if (HSPGUI.Button("Social"))
    {
      // In the first scene Social uses its own screen; the other three scenes share SocialExample.
      if (this.IsLoadedLevel(HSPExample.ExampleScenes.OneBuildGameExample))
        this.LoadExample<OneBuildGameSocialExample>();
      else if (this.IsLoadedLevel(HSPExample.ExampleScenes.ToastGameExample, HSPExample.ExampleScenes.NaverGameExample, HSPExample.ExampleScenes.KakaoGameExample))
        this.LoadExample<SocialExample>();
    }
    if (HSPGUI.Button("UI/Web view"))
    {
      if (this.IsLoadedLevel(HSPExample.ExampleScenes.OneBuildGameExample, HSPExample.ExampleScenes.NaverGameExample))
        this.LoadExample<UiViewWithTermsExample>();
      else if (this.IsLoadedLevel(HSPExample.ExampleScenes.ToastGameExample, HSPExample.ExampleScenes.KakaoGameExample))
        this.LoadExample<UiViewExample>();
    }
    if (HSPGUI.Button("Util"))
      this.LoadExample<UtilExample>();
    GUILayout.EndScrollView();
    GUILayout.EndVertical();
    GUILayout.BeginVertical(new GUILayoutOption[0]);
    Rect screenRect = GUILayoutUtility.GetRect((float) (Screen.width / 2), (float) Screen.height);
    GUI.TextArea(screenRect, HSPExample.textString);
    GUILayout.EndVertical();
    GUILayout.EndHorizontal();
    HSPGUI.RestoreGUI();
  }

  /// <summary>
  /// Compares the loaded level name to each enum name and returns true on the first match. No
  /// arguments, or no match, gives false.
  /// </summary>
  private bool IsLoadedLevel(params HSPExample.ExampleScenes[] scenes)
  {
    foreach (HSPExample.ExampleScenes scene in scenes)
    {
      if (Application.loadedLevelName == scene.ToString())
        return true;
    }
    return false;
  }

  /// <summary>
  /// Every call here uses the default isAddComponent of false, so the target component must already
  /// be on this GameObject for the enabled assignment to work.
  /// </summary>
  private void LoadExample<T>(bool isAddComponent = false) where T : MonoBehaviour
  {
    MonoBehaviour monoBehaviour = (MonoBehaviour) this.GetComponent<T>();
    if ((UnityEngine.Object) monoBehaviour == (UnityEngine.Object) null && isAddComponent)
      monoBehaviour = (MonoBehaviour) this.gameObject.AddComponent<T>();
    monoBehaviour.enabled = true;
    this.enabled = false;
  }

  /// <summary>
  /// Configuration is always shown; SDK and game details are appended only when a core instance
  /// exists.
  /// </summary>
  public void SetMainViewString()
  {
    HSPExample.textString = HSPExampleUtil.GetDisplayConfiguration();
    if (HSPCore.GetInstance() == null)
      return;
    HSPExample.textString += "\n";
    HSPExample.textString += ">>>> HSP SDK Info\n";
    HSPExample.textString += string.Format("[HSP Unity SDK version] : {0}\n", (object) HSPUtil.HSPUnitySdkVersion);
    HSPExample.textString += string.Format("[HSP Native SDK version] : {0}\n", (object) HSPUtil.HSPNativeSdkVersion);
    HSPExample.textString += string.Format("[Game No] : {0}\n", (object) HSPCore.GetInstance().GetGameNo());
    HSPExample.textString += string.Format("[Game ID] : {0}\n", (object) HSPCore.GetInstance().GetGameID());
    HSPExample.textString += string.Format("[Game version] : {0}\n", (object) HSPCore.GetInstance().GetGameVersion());
  }

  /// <summary>
  /// Matched by ToString against the loaded level name, so each member must be spelled exactly like
  /// its scene.
  /// </summary>
  private enum ExampleScenes
  {
    OneBuildGameExample,
    ToastGameExample,
    NaverGameExample,
    KakaoGameExample,
  }
}
