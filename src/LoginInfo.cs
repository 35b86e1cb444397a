/*
 * LoginInfo holds stamp totals and maps int keys to LoginBonusInfo entries with stamp count,
 * character image, title and captions.
 */
using System.Collections.Generic;

public class LoginBonusInfo
{
    public int stampcnt;
    public string charaimg;
    public string title;
    public string caption1;
    public string caption2;
}

public class LoginInfo
{
    public int allcnt;								// 全てのスタンプ数
    public int addcnt;                              // 追加スタンプ数
    public Dictionary<int, LoginBonusInfo> list;			// スタンプ情報
}
