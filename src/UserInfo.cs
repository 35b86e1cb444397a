public class UserInfo
{
    public string id;
    public string lastname;				// 姓
    public string firstname;				// 名
    public string mailaddress;				// mailアドレス
    public string invcode;					// 招待コード
    public int silver;							// シルバーの所持数
    public int ticket;							// ガチャチケットの所持数
    public int point;							// 絆ポイントの所持数
    public int tutorialflg;					// チュートリアルフラグ 0:未チュートリアル　1:セットオキマシタ
    public string password;					//メール認証パスワード
    public int magflg;						//  1:メール認証済み状態
    /// <summary>
    /// Same key name BuyItemInterface reads from a buyItem reply's user block.
    /// </summary>
    public int tryalcnt;                // ステラ所持総数
}
