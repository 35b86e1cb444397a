/// <summary>
/// 汎用コールバック
/// </summary>
public delegate void CommonFunc();
