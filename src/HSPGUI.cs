/*
 * Holds static font sizes and layout helpers shared by every example screen. ApplyResolution picks
 * the sizes once from the display resolution. PresetGUI saves the skin's current sizes into the
 * Old fields and applies these; RestoreGUI puts the saved sizes back. Because the saved values are
 * shared static fields, each OnGUI must call the two as a pair. Widget sizes come from
 * Screen.width and Screen.height at draw time.
 */
using UnityEngine;

public class HSPGUI
{
  /// <summary>
  /// Overwritten by every PresetGUI call and read by RestoreGUI.
  /// </summary>
  public static int OldLabelFontSize;
  public static int OldBoxFontSize;
  public static int OldButtonFontSize;
  public static int OldTextAreaFontSize;
  public static int LabelFontSize = 15;
  public static int BoxFontSize = 20;
  public static int SelectionGridBoxFontSize = 13;
  public static int ButtonFontSize = 20;
  public static int TextAreaFontSize = 20;
  /// <summary>
  /// Divisor for button height: with 10, each button is one tenth of the screen height.
  /// </summary>
  public static int ButtonHeightRatio = 10;

  /// <summary>
  /// Uses the display's current resolution, not Screen.width. Exact sizes get fixed presets.
  /// Smaller sizes that don't fit a case, such as 300x500, reach the final branch and return with
  /// the defaults kept. 720x1280 takes the large preset with ratio 6.
  /// </summary>
  public static void ApplyResolution()
  {
    Resolution currentResolution = Screen.currentResolution;
    int width = currentResolution.width;
    int height = currentResolution.height;
    if (width < 320 && height < 480)
    {
      HSPGUI.LabelFontSize = 9;
      HSPGUI.BoxFontSize = 12;
      HSPGUI.SelectionGridBoxFontSize = 10;
      HSPGUI.ButtonFontSize = 10;
      HSPGUI.TextAreaFontSize = 12;
      HSPGUI.ButtonHeightRatio = 12;
    }
    else if (width == 320 && height == 480)
    {
      HSPGUI.LabelFontSize = 11;
      HSPGUI.BoxFontSize = 14;
      HSPGUI.SelectionGridBoxFontSize = 12;
      HSPGUI.ButtonFontSize = 14;
      HSPGUI.TextAreaFontSize = 14;
      HSPGUI.ButtonHeightRatio = 12;
    }
    else if (width == 360 && height == 640)
    {
      HSPGUI.LabelFontSize = 11;
      HSPGUI.BoxFontSize = 15;
      HSPGUI.SelectionGridBoxFontSize = 13;
      HSPGUI.ButtonFontSize = 15;
      HSPGUI.TextAreaFontSize = 15;
      HSPGUI.ButtonHeightRatio = 11;
    }
    else if (width == 480 && height == 800 || width == 480 && height == 854)
    {
      HSPGUI.LabelFontSize = 11;
      HSPGUI.BoxFontSize = 17;
      HSPGUI.SelectionGridBoxFontSize = 15;
      HSPGUI.ButtonFontSize = 17;
      HSPGUI.TextAreaFontSize = 17;
      HSPGUI.ButtonHeightRatio = 10;
    }
    else if (width == 540 && height == 960)
    {
      HSPGUI.LabelFontSize = 12;
      HSPGUI.BoxFontSize = 20;
      HSPGUI.SelectionGridBoxFontSize = 17;
      HSPGUI.ButtonFontSize = 25;
      HSPGUI.TextAreaFontSize = 19;
      HSPGUI.ButtonHeightRatio = 8;
    }
    else
    {
      if (width < 640 || height < 960)
        return;
      HSPGUI.LabelFontSize = 20;
      HSPGUI.BoxFontSize = 20;
      HSPGUI.SelectionGridBoxFontSize = 30;
      HSPGUI.ButtonFontSize = 40;
      HSPGUI.TextAreaFontSize = 20;
      HSPGUI.ButtonHeightRatio = 6;
    }
  }

  public static void SetTextStyle(GUIStyle textStyle, Color color)
  {
    // Sets a fixed size of 20 on the passed style, independent of ApplyResolution.
    textStyle.fontSize = 20;
    textStyle.alignment = TextAnchor.UpperLeft;
    textStyle.wordWrap = true;
    textStyle.padding = new RectOffset(10, 10, 10, 10);
    textStyle.stretchHeight = true;
    textStyle.stretchWidth = false;
    textStyle.normal.textColor = color;
  }

  public static float MenuWidth
  {
    get
    {
      // Integer division comes before the +20, so a width of 1081 gives 540 + 20 = 560.
      return (float) (Screen.width / 2 + 20);
    }
  }

  public static bool Button(string buttonName)
  {
    // Half the screen wide. Height also uses integer division, so 1920 / 6 gives 320 pixels.
    return GUILayout.Button(buttonName, new GUILayoutOption[2]
    {
      GUILayout.Width((float) (Screen.width / 2)),
      GUILayout.Height((float) (Screen.height / HSPGUI.ButtonHeightRatio))
    });
  }

  public static void Label(string label)
  {
    GUILayout.Label(label, new GUILayoutOption[2]
    {
      GUILayout.MinHeight(30f),
      GUILayout.Width((float) (Screen.width / 4))
    });
  }

  public static void LabelAndTextField(string label, ref string text)
  {
    GUILayout.BeginHorizontal(new GUILayoutOption[0]);
    GUILayout.Label(label, new GUILayoutOption[2]
    {
      GUILayout.MinHeight(30f),
      GUILayout.Width((float) (Screen.width / 4))
    });
    // The edited text is returned through ref, so callers must pass their own field to keep what
    // was typed.
    text = GUILayout.TextField(text, new GUILayoutOption[2]
    {
      GUILayout.MinHeight(30f),
      GUILayout.MaxWidth((float) (Screen.width / 4))
    });
    GUILayout.EndHorizontal();
  }

  public static int SelectionGrid(int selected, string[] texts, int xCount, params GUILayoutOption[] options)
  {
    // Selection grids draw with the button style, so its size is swapped for the grid. It is then
    // set to ButtonFontSize, not to whatever was there before.
    GUI.skin.button.fontSize = HSPGUI.SelectionGridBoxFontSize;
    selected = GUILayout.SelectionGrid(selected, texts, xCount, options);
    GUI.skin.button.fontSize = HSPGUI.ButtonFontSize;
    return selected;
  }

  public static int LabelAndSelectionGrid(string label, int selected, string[] texts, int xCount, params GUILayoutOption[] options)
  {
    GUILayout.BeginHorizontal(new GUILayoutOption[0]);
    HSPGUI.Label(label);
    selected = HSPGUI.SelectionGrid(selected, texts, xCount, options);
    GUILayout.EndHorizontal();
    return selected;
  }

  public static void PresetGUI()
  {
    // Must run before RestoreGUI in the same OnGUI, or RestoreGUI restores stale sizes.
    HSPGUI.OldLabelFontSize = GUI.skin.label.fontSize;
    HSPGUI.OldBoxFontSize = GUI.skin.box.fontSize;
    HSPGUI.OldButtonFontSize = GUI.skin.button.fontSize;
    HSPGUI.OldTextAreaFontSize = GUI.skin.textArea.fontSize;
    GUI.skin.label.fontSize = HSPGUI.LabelFontSize;
    GUI.skin.box.fontSize = HSPGUI.BoxFontSize;
    GUI.skin.button.fontSize = HSPGUI.ButtonFontSize;
    GUI.skin.textArea.fontSize = HSPGUI.TextAreaFontSize;
  }

  public static void RestoreGUI()
  {
    GUI.skin.label.fontSize = HSPGUI.OldLabelFontSize;
    GUI.skin.box.fontSize = HSPGUI.OldBoxFontSize;
    GUI.skin.button.fontSize = HSPGUI.OldButtonFontSize;
    GUI.skin.textArea.fontSize = HSPGUI.OldTextAreaFontSize;
  }
}
