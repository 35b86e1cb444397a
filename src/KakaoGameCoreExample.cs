/*
 * Core account test screen. Buttons call HSPCore for login, logout, account withdrawal and loading
 * service properties. Each nested callback writes its result into the static textString, which the
 * right pane draws. A successful login also refreshes the main menu's information text. When the
 * app resumes while logged in, it logs in again without a callback.
 */
using UnityEngine;

public class KakaoGameCoreExample : MonoBehaviour
{
  private static string textString = string.Empty;
  private Vector2 scrollPosition = Vector2.zero;

  private void Awake()
  {
    // Starts disabled until HSPExample.LoadExample enables it.
    this.enabled = false;
  }

  private void Update()
  {
    if (!Input.GetKeyDown(KeyCode.Escape))
      return;
    this.GetComponent<HSPExample>().enabled = true;
    this.enabled = false;
  }

  private void OnApplicationPause(bool isPaused)
  {
    // Acts only on resume (isPaused false) with an existing instance and a logged-in state. No
    // callback is passed, so the result is not displayed.
    if (HSPCore.GetInstance() == null || !HSPCore.IsLoggedIn || isPaused)
      return;
    HSPCore.GetInstance().Login(false, (HSPCore.HSPLoginCB) null, (string) null);
  }

  private void OnGUI()
  {
    HSPGUI.PresetGUI();
    GUILayout.Space(10f);
    GUILayout.BeginHorizontal(new GUILayoutOption[0]);
    GUILayout.BeginVertical(new GUILayoutOption[0]);
    if (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Moved)
      this.scrollPosition.y += Input.GetTouch(0).deltaPosition.y;
    this.scrollPosition = GUILayout.BeginScrollView(this.scrollPosition, new GUILayoutOption[1]
    {
      GUILayout.MinWidth(HSPGUI.MenuWidth)
    });
    if (HSPGUI.Button("Back to main"))
    {
      this.GetComponent<HSPExample>().enabled = true;
      this.enabled = false;
    }
    GUILayout.Space(10f);
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    if (HSPGUI.Button("Login"))
      HSPCore.GetInstance().Login(true, new KakaoGameCoreExample.CallbackLogin(), (string) null);
    GUILayout.EndVertical();
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    if (HSPGUI.Button("Logout"))
      HSPCore.GetInstance().Logout(new KakaoGameCoreExample.CallbackLogout());
    GUILayout.EndVertical();
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    if (HSPGUI.Button("Withdraw\n account"))
      HSPCore.GetInstance().WithdrawAccount(new KakaoGameCoreExample.CallbackWithdrawAccount());
    GUILayout.EndVertical();
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    if (HSPGUI.Button("Load service\n properties"))
      HSPCore.GetInstance().GetServiceProperties().LoadServiceProperties(new KakaoGameCoreExample.CallbackLoadServiceProperties());
    GUILayout.EndVertical();
    GUILayout.EndScrollView();
    GUILayout.EndVertical();
    GUILayout.BeginVertical(new GUILayoutOption[0]);
    Rect screenRect = GUILayoutUtility.GetRect((float) (Screen.width / 2), (float) Screen.height);
    GUI.TextArea(screenRect, KakaoGameCoreExample.textString);
    GUILayout.EndVertical();
    GUILayout.EndHorizontal();
    HSPGUI.RestoreGUI();
  }

  public class CallbackLogin : HSPCore.HSPLoginCB
  {
    public void OnLogin(HSPResult result, bool isPlayable)
    {
      // The result replaces earlier text. The extra fields are appended only on success.
      KakaoGameCoreExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
      if (result.IsSuccess())
      {
        // Refreshes the main menu text while it is hidden, so the configuration and game info are
        // ready when the user returns.
        Component.FindObjectOfType<HSPExample>().SetMainViewString();
        KakaoGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Member No", (object) HSPCore.GetInstance().GetMemberNo());
        KakaoGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Ticket", HSPCore.GetInstance().GetTicket());
        KakaoGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in", (object) HSPCore.IsLoggedIn);
        KakaoGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Login type", (object) HSPCore.GetInstance().GetLoginType());
      }
    }
  }

  public class CallbackLogout : HSPCore.HSPLogoutCB
  {
    public void OnLogout(HSPResult result)
    {
      KakaoGameCoreExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
      // On failure only the result is shown.
      if (!result.IsSuccess())
        return;
      KakaoGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Is Logged in", (object) HSPCore.IsLoggedIn);
    }
  }

  public class CallbackWithdrawAccount : HSPCore.HSPWithdrawAccountCB
  {
    public void OnAccountWithdraw(HSPResult result)
    {
      KakaoGameCoreExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
    }
  }

  public class CallbackLoadServiceProperties : HSPServiceProperties.HSPLoadServicePropertiesCB
  {
    public void OnServicePropertiesLoad(HSPResult result)
    {
      // The URLs are appended whether or not loading succeeded; null URLs are dropped by
      // GetDisplayCallbackResult.
      KakaoGameCoreExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
      KakaoGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Smart Terms URL", HSPCore.GetInstance().GetServiceProperties().GetWebURL(HSPServiceProperties.HSPWebName.CUSTOMER_CENTER));
      KakaoGameCoreExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Personal Info Collection URL", HSPCore.GetInstance().GetServiceProperties().GetWebURL(HSPServiceProperties.HSPWebName.PERSONAL_INFO_COLLECTION_AGREEMENT));
    }
  }
}
