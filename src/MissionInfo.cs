/*
 * Data classes for one mission: its id, start and end strings, and lists of conditions and
 * rewards. Release empties both lists.
 */
using System.Collections.Generic;

public class ConditionList
{
    public int conditiontype;					// ミッションのタイプ
    public string condition1;					// フォロー完了通知ミッションタイプの場合は対象のアカウントIDが格納される
    public string condition2;
    public string condition3;
}

public class RewardList
{
    public string image;						// 報酬画像
    public string title;						// 報酬タイトル
    public string caption1;					// 報酬内容(上の行)
    public string caption2;					// 報酬内容(下の行)
    public string url;							// アプリケーション固有の項目を出力、URLが設定されている場合はボタンの挙動を変更する
    				// 通常はURL確認後、ブラウザでアクセスするが、URLスキーマを記載している場合はアプリの再起動を行い、そのリダイレクト先で指定したURLに飛ぶ

}

public class MissionInfo
{
    public int missionid;						// 行われたミッションのID
    /// <summary>
    /// Dates are kept as strings here, unlike the numeric times in GetEventStatusInterface.
    /// </summary>
    public string startdt;						// 開催期限の開始日時
    public string enddt;						// 開催期限の終了日時
    public List<ConditionList> conditionList;	// ミッション情報（配列で返る）条件の数分
    public List<RewardList> rewardList;			// ミッション報酬（配列で返る）

    /// <summary>
    /// Either list may be null and is then skipped. The list objects themselves remain after
    /// clearing, so existing references see them empty.
    /// </summary>
    public void Release()
    {
        if (conditionList != null)
        {
            for (int i = 0; i < conditionList.Count; i++)
            {
                if (conditionList[i] != null)
                {
                    conditionList[i] = null;
                }
            }

            conditionList.Clear();
        }

        if (rewardList != null)
        {
            for (int i = 0; i < rewardList.Count; i++)
            {
                if (rewardList[i] != null)
                {
                    rewardList[i] = null;
                }
            }

            rewardList.Clear();
        }
    }
}
