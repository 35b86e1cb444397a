/*
 * Drives a promotion test screen drawn with Unity's immediate-mode GUI. Each button calls HSPCGP,
 * and the results go into the static textString, which the right half of the screen shows every
 * frame. "Check promotion" stores a map from shape to promotion state through its callback. "Get
 * promotion" reads that map for the chosen shape, and for POPUP it keeps the first item for the
 * launch and complete buttons, so the buttons are meant to be used in that order. The component
 * starts disabled, and Escape or "Back to main" hands control back to HSPExample.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class CGPExample : MonoBehaviour
{
  /// <summary>
  /// Static so the nested callback, which holds no reference to this component, can store it. Keys
  /// are HSPShapeType values and values are HSPPromotionState values, both as ints. It stays null
  /// until a check succeeds.
  /// </summary>
  private static Dictionary<int, int> currentPromotionStateDic;
  /// <summary>
  /// Assigned only in the POPUP branch of "Get promotion", so it keeps the last POPUP item even
  /// after a later get for another state.
  /// </summary>
  private HSPCGP.HSPPromotionItem testPromotionItem;
  /// <summary>
  /// Used as the grid index and also cast straight to HSPShapeType, so the shape used matches the
  /// label only when that label's enum value equals its index in shapeTypes.
  /// </summary>
  private int selectedShapeType;
  /// <summary>
  /// Static so both nested callback classes can write it; every action either replaces it or
  /// appends to it.
  /// </summary>
  private static string textString = string.Empty;
  private Vector2 scrollPosition = Vector2.zero;
  private string[] shapeTypes = new string[3]
  {
    HSPCGP.HSPShapeType.MAIN.ToString(),
    HSPCGP.HSPShapeType.FASHION.ToString(),
    HSPCGP.HSPShapeType.BUDDY.ToString()
  };
  /// <summary>
  /// Default key and value for "Send Custom Data"; the value is converted with Convert.ToInt64, so
  /// it must be integer text.
  /// </summary>
  private string sendCustomDataKey = "LEVEL";
  private string sendCustomDataValue = "5";

  private void Awake()
  {
    // Starts disabled so Update and OnGUI run only after HSPExample.LoadExample enables this
    // component.
    this.enabled = false;
  }

  private void Update()
  {
    if (!Input.GetKeyDown(KeyCode.Escape))
      return;
    // The menu is re-enabled before this one is disabled, so one of the two screens is always
    // drawing.
    this.GetComponent<HSPExample>().enabled = true;
    this.enabled = false;
  }

  private void OnGUI()
  {
    HSPGUI.PresetGUI();
    GUILayout.Space(10f);
    GUILayout.BeginHorizontal(new GUILayoutOption[0]);
    GUILayout.BeginVertical(new GUILayoutOption[0]);
    // Touch drags scroll the menu by hand: each Moved frame adds the finger's vertical delta, so a
    // 15-pixel drag shifts the view by 15.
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
    // The map arrives asynchronously in CallbackCheckPromotionMap, so "Get promotion" only sees it
    // after that callback succeeds.
    if (HSPGUI.Button("Check promotion"))
      HSPCGP.CheckPromotion(new CGPExample.CallbackCheckPromotionMap());
    GUILayout.EndVertical();
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    // A one-column grid half the screen wide; HSPGUI.SelectionGrid swaps the button font size only
    // while the grid is drawn.
    this.selectedShapeType = HSPGUI.SelectionGrid(this.selectedShapeType, this.shapeTypes, 1, new GUILayoutOption[1]
    {
      GUILayout.Width((float) (Screen.width / 2))
    });
    if (HSPGUI.Button("Get promotion"))
    {
      HSPCGP.HSPShapeType shapeType = (HSPCGP.HSPShapeType) this.selectedShapeType;
      // Shows a message instead if "Check promotion" has not succeeded yet, since the dictionary is
      // still null, or if the map has no entry for this shape.
      int stateValue = 0;
      // On a missing key TryGetValue leaves stateValue at 0, but the switch below runs only when
      // hasState is true.
      bool hasState = CGPExample.currentPromotionStateDic != null && CGPExample.currentPromotionStateDic.TryGetValue((int) shapeType, out stateValue);
      HSPCGP.HSPPromotionState hspPromotionState = (HSPCGP.HSPPromotionState) stateValue;
      // Cleared first so the GIFT and EXIST branches append to empty text; if the list is empty,
      // the pane stays blank.
      CGPExample.textString = hasState ? string.Empty : "Not exist promotion info";
      if (hasState)
      switch (hspPromotionState)
      {
        case HSPCGP.HSPPromotionState.NONE:
          CGPExample.textString = "Normal promotion is none.";
          break;
        case HSPCGP.HSPPromotionState.POPUP:
          // Reads the first item of the selected shape; an empty list throws here.
          this.testPromotionItem = HSPCGP.GetPromotionInfo(shapeType)[0];
          CGPExample.textString = HSPExampleUtil.GetDisplayCallbackResult("Promotion type", (object) this.testPromotionItem.GetPromotionType());
          CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion ID", (object) this.testPromotionItem.GetPromotionId());
          CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion banner URL(Land)", this.testPromotionItem.GetPromotionBannerLandUrl());
          CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion banner URL(Portrait)", this.testPromotionItem.GetPromotionBannerPortUrl());
          CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion type code", (object) this.testPromotionItem.GetTypeCode());
          CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion button URL", this.testPromotionItem.GetButtonUrl());
          CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion event URL", this.testPromotionItem.GetEventUrl());
          CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion bubble text", this.testPromotionItem.GetBubbleText());
          break;
        // Every item is listed with its reward fields, and a blank line separates items.
        case HSPCGP.HSPPromotionState.GIFT:
          foreach (HSPCGP.HSPPromotionItem hspPromotionItem in HSPCGP.GetPromotionInfo(shapeType))
          {
            CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion type", (object) hspPromotionItem.GetPromotionType());
            CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Reward code", hspPromotionItem.GetRewardCode());
            CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Reward value", (object) hspPromotionItem.GetRewardValue());
            CGPExample.textString += "\n";
          }
          break;
        // The list mixes kinds: items whose type equals 1 show the banner and link fields as in
        // POPUP, and any other type shows reward fields.
        case HSPCGP.HSPPromotionState.EXIST:
          foreach (HSPCGP.HSPPromotionItem hspPromotionItem in HSPCGP.GetPromotionInfo(shapeType))
          {
            if (hspPromotionItem.GetPromotionType() == 1)
            {
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion type", (object) hspPromotionItem.GetPromotionType());
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion ID", (object) hspPromotionItem.GetPromotionId());
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion banner URL(Land)", hspPromotionItem.GetPromotionBannerLandUrl());
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion banner URL(Portrait)", hspPromotionItem.GetPromotionBannerPortUrl());
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion type code", (object) hspPromotionItem.GetTypeCode());
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion button URL", hspPromotionItem.GetButtonUrl());
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion event URL", hspPromotionItem.GetEventUrl());
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion bubble text", hspPromotionItem.GetBubbleText());
              CGPExample.textString += "\n";
            }
            else
            {
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion type", (object) hspPromotionItem.GetPromotionType());
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Reward code", hspPromotionItem.GetRewardCode());
              CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Reward value", (object) hspPromotionItem.GetRewardValue());
              CGPExample.textString += "\n";
            }
          }
          break;
      }
    }
    GUILayout.EndVertical();
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    if (HSPGUI.Button("Launch\n promotion"))
    {
      // Needs an item kept by a POPUP "Get promotion"; otherwise only the message is shown.
      if (this.testPromotionItem != null)
        HSPCGP.LaunchPromotion(this.testPromotionItem);
      else
        CGPExample.textString = "Not exist promotion info";
    }
    GUILayout.EndVertical();
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    if (HSPGUI.Button("Launch\n promotion(web)"))
      HSPCGP.LaunchPromotionListInWeb();
    GUILayout.EndVertical();
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    // Differs from the install button below only in the second argument, false here and true
    // there; both pass testPromotionItem as it stands.
    if (HSPGUI.Button("Complete\n promotion"))
      HSPCGP.CompletePromotion(this.testPromotionItem, false);
    GUILayout.EndVertical();
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    if (HSPGUI.Button("Complete\n install promotion"))
      HSPCGP.CompletePromotion(this.testPromotionItem, true);
    GUILayout.EndVertical();
    GUILayout.BeginVertical("Box", new GUILayoutOption[0]);
    HSPGUI.LabelAndTextField("Custom data key", ref this.sendCustomDataKey);
    HSPGUI.LabelAndTextField("Custom data value", ref this.sendCustomDataValue);
    // Both fields must be non-empty. "5" is sent as 5L, and text that is not an integer makes
    // Convert.ToInt64 throw a FormatException.
    if (HSPGUI.Button("Send\n Custom Data") && !string.IsNullOrEmpty(this.sendCustomDataKey) && !string.IsNullOrEmpty(this.sendCustomDataValue))
      HSPCGP.SendCustomData(this.sendCustomDataKey, Convert.ToInt64(this.sendCustomDataValue), new CGPExample.CallbackSendCustomData());
    GUILayout.EndVertical();
    GUILayout.EndScrollView();
    GUILayout.EndVertical();
    GUILayout.BeginVertical(new GUILayoutOption[0]);
    // Right pane: half the screen width and the full height, showing the shared result text.
    Rect screenRect = GUILayoutUtility.GetRect((float) (Screen.width / 2), (float) Screen.height);
    GUI.TextArea(screenRect, CGPExample.textString);
    GUILayout.EndVertical();
    GUILayout.EndHorizontal();
    // Puts back the font sizes saved by PresetGUI at the top; the two calls must stay paired in
    // every OnGUI.
    HSPGUI.RestoreGUI();
  }

  public class CallbackCheckPromotionMap : HSPCGP.HSPCheckPromotionMapCB
  {
    public void OnCheckPromotion(Dictionary<int, int> promotionStateMap, HSPResult result)
    {
      // The result replaces the text. On failure it returns early, so any map kept from an earlier
      // success is still used.
      CGPExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
      if (!result.IsSuccess())
        return;
      CGPExample.currentPromotionStateDic = promotionStateMap;
      // Lists each pair with its values cast back to the enums, so names appear where those values
      // are defined.
      foreach (KeyValuePair<int, int> keyValuePair in promotionStateMap)
      {
        CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Shape type", (object) (HSPCGP.HSPShapeType) keyValuePair.Key);
        CGPExample.textString += HSPExampleUtil.GetDisplayCallbackResult("Promotion state", (object) (HSPCGP.HSPPromotionState) keyValuePair.Value);
      }
    }
  }

  public class CallbackSendCustomData : HSPCGP.HSPSendCustomDataCB
  {
    public void OnSendCustomData(HSPResult result)
    {
      // Only the formatted result is shown; no other data comes back.
      CGPExample.textString = HSPExampleUtil.GetDisplayHSPResult(result);
    }
  }
}
