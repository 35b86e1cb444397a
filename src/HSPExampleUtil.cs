/*
 * String formatters shared by the example screens to build the text shown in their result panes.
 */
using UnityEngine;

public class HSPExampleUtil
{
  /// <summary>
  /// Codes print in hex, so a code of 255 shows as "ff". A null result gives an empty string, so
  /// the result block simply disappears.
  /// </summary>
  public static string GetDisplayHSPResult(HSPResult result)
  {
    if (result != null)
      return string.Format(">>>> Result\n[Code] : {0:x}\n[DetailCode] : {1:x}\n[Message] : {2}\n\n", (object) result.GetCode(), (object) result.GetDetailCode(), (object) result.GetMessage());
    return string.Empty;
  }

  /// <summary>
  /// A null value returns empty, so absent fields vanish. For example, ("Reward value", 5) gives
  /// "[Reward value]\n5\n", and isChild puts a tab before both lines.
  /// </summary>
  public static string GetDisplayCallbackResult(string name, object value, bool isChild = false)
  {
    if (value == null)
      return string.Empty;
    if (isChild)
      return string.Format("\t[{0}]\n\t{1}\n", (object) name, (object) value.ToString());
    return string.Format("[{0}]\n{1}\n", (object) name, (object) value.ToString());
  }

  /// <summary>
  /// Builds four labelled lines from HSPConfiguration under one header.
  /// </summary>
  public static string GetDisplayConfiguration()
  {
    string str = ">>>> Configuration\n";
    string format1 = string.Format("[Log level] : {0}\n", (object) HSPConfiguration.LogLevel);
    string str1 = str + format1;
    string format2 = string.Format("[Launching zone] : {0}\n", (object) HSPConfiguration.LaunchingZone);
    string str2 = str1 + format2;
    string format3 = string.Format("[Launching address] : {0}\n", (object) HSPConfiguration.LaunchingAddress);
    string str3 = str2 + format3;
    string format4 = string.Format("[Market code] : {0}\n", (object) HSPConfiguration.MarketCode);
    return str3 + format4;
  }
}
