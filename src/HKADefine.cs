/*
 * Collects shared constants: draw priorities, sound values, error dialog titles, messages and
 * button labels, and the error enums. GetErrorWindowMessage turns an error type, the place it
 * occurred and the current scene into dialog text. That text is a numeric code line followed by a
 * message chosen by the block of values the type falls in. Error types are grouped in numbered
 * blocks, each marked by a Top and an End member, so range checks can choose the message.
 */
using UnityEngine;

/// <summary>
/// 定数データまとめ
/// </summary>
public static class HKADefine
{
    //描画優先度
    public const float DRAW_PRIORITY_FADE = 13.0f;
    /// <summary>
    /// Of the three priorities, the error window has the largest value, the message comes next and
    /// the fade is lowest.
    /// </summary>
    public const float DRAW_PRIORITY_MESSAGE = 18.0f;
    public const float DRAW_PRIORITY_ERROR_WIN = 20.0f;

    //!@製品に差し替える時はここから
    //エラー表示

    //BGM
    public const float BGM_VOLUME_INIT = 0.0f;
    /// <summary>
    /// The initial BGM volume equals the minimum, 0.
    /// </summary>
    public const float BGM_VOLUME_MIN = 0.0f;

    public const float SOUND_FADE_SPEED = 15.0f;

    //タイトル
    public const string ERROR_TITLE_ERROR = "エラー";
    /// <summary>
    /// Error dialog titles: general error and charge.
    /// </summary>
    public const string ERROR_TITLE_CHARGE = "チャージ";

    //エラーコメント
    public const string ERROR_COMENT_CONECT = "通信に失敗しました。";
    /// <summary>
    /// GetErrorWindowMessage picks from these; the SESSION, POINT, CHARGE and RETRY texts are never
    /// chosen by it.
    /// </summary>
    public const string ERROR_COMENT_DATA = "データの読み込みに\n失敗しました。";
    public const string ERROR_COMENT_PROGRAM = "アプリケーションエラーが\n発生しました。";
    public const string ERROR_COMENT_INVALIED = "予期せぬエラーが\n発生致しました。";
    public const string ERROR_COMENT_NHNLOGIN = "ログインに失敗しました。";
    public const string ERROR_COMENT_VER_APP = "アプリケーションのバージョンが\n最新ではありません。\nアプリケーションの更新を\nお願いします。";
    public const string ERROR_COMENT_VER_NEWS = "一部パラメータ更新に伴い、\nニュースが追加されました。\nタイトルから再度ログインを\nお願いします。";
    public const string ERROR_COMENT_VER_DB = "一部パラメータが更新されました。\nタイトルから再度ログインを\nお願いします。";
    public const string ERROR_COMENT_SESSION = "セッションが終了した為\n通信に失敗しました。";
    public const string ERROR_COMENT_MAINTE = "現在、メンテナンス中です。";
	public const string ERROR_COMENT_POINT = "はちポイントが不足しています。";
	public const string ERROR_COMENT_CHARGE_START = "通信に失敗しました。";
	public const string ERROR_COMENT_CHARGE_END= "購入に失敗しました。";
	public const string ERROR_COMENT_CHARGE_CANCEL = "購入をキャンセルしました。";
	/// <summary>
	/// Shown when a charge succeeded but the later exchange with the game server failed.
	/// </summary>
	public const string ERROR_COMENT_RETRY ="チャージには成功しましたが、\nゲームサーバーとの通信に\n失敗しました。\n再通信してください。";

	//ボタン文言
	public const string BTN_STR_RECONECT = "再通信";
    public const string BTN_STR_TITLE = "タイトルへ";
	/// <summary>
	/// Full-width ＯＫ, the same text as TEXTDefine.OK.
	/// </summary>
	public const string BTN_STR_OK = "ＯＫ";

	//定数
	public const ushort CONECT_TIME = 5;

    //統合エラー取得文字列
    public static string	GetErrorWindowMessage(emErrorType _type, emErrorProcType _errorProc, MilaLia.SceneMng.emSceneNo _sceneNo){
		int gtErrType = (int)_type;
		int gtSceneNo = (int)_sceneNo;
		byte gtErrProc = (byte)_errorProc;
		//全体メッセージ作成
		string gtCodeMsg = "Error Code:" + gtSceneNo.ToString("0000") + "_" + gtErrType.ToString("0000") + "_" + gtErrProc.ToString("0000") + "\n\n";
        // The enum is byte-backed, so these casts compare raw values: net 1 to 4, local 20 to 22,
        // login 60 to 69 and program 40 to 41 each append their message after the code line.
        if ( (byte)_type >= (byte)emErrorType.NetTop && (byte)_type <= (byte)emErrorType.NetEnd ) { gtCodeMsg += HKADefine.ERROR_COMENT_CONECT; }
        else if ((byte)_type >= (byte)emErrorType.LocalTop && (byte)_type <= (byte)emErrorType.LocalEnd) { gtCodeMsg += HKADefine.ERROR_COMENT_DATA; }
        else if ((byte)_type >= (byte)emErrorType.PrivilixLoginTop && (byte)_type <= (byte)emErrorType.PrivilixLoginEnd) { gtCodeMsg += HKADefine.ERROR_COMENT_NHNLOGIN; }
        else if ((byte)_type >= (byte)emErrorType.ProgramTop && (byte)_type <= (byte)emErrorType.ProgramEnd) { gtCodeMsg += HKADefine.ERROR_COMENT_PROGRAM; }
        else if (_type == emErrorType.SysTop) { gtCodeMsg = HKADefine.ERROR_COMENT_VER_APP; }
        else if (_type == emErrorType.SysVerDB) { gtCodeMsg = HKADefine.ERROR_COMENT_VER_DB; }
        else if (_type == emErrorType.SysVerNews) { gtCodeMsg = HKADefine.ERROR_COMENT_VER_NEWS; }
        else if (_type == emErrorType.SysMainte) { gtCodeMsg = HKADefine.ERROR_COMENT_MAINTE; }
        else { gtCodeMsg += HKADefine.ERROR_COMENT_INVALIED; }
		return gtCodeMsg;
	}

    /// <summary>
    /// エラー種別
    /// </summary>
    public enum emErrorType : byte
    {
        //! エラーが指定されていない
        None = 0,

        //! エラー種別＿通信系
        NetTop = 1,
        //! 通信
        NetConnect = NetTop,
        //! バイナリ
        NetBinary,
        //! テクスチャ
        NetTexture,
        //! サウンド
        NetSound,
        //! エラー通信終了
        NetEnd = NetSound,
        
        //! エラー種別＿システム系
        SysTop = 10,
        //! VER不一致＿アプリ
        SysVerApp = SysTop,
        //! VER不一致＿DB
        SysVerDB,
        //! セッション
        SysSession,
        //! メンテナンス
        SysMainte,
        //! VER不一致＿News
        SysVerNews,
        //! エラーシステム終了
        SysEnd = SysVerNews,
        
        //! エラー種別＿ローカル系
        LocalTop = 20,
        //! バイナリ
        LocBinary = LocalTop,
        //! テクスチャ
        LocTexture,
        //! サウンド
        LocSound,
        //! エラーローカル終了
        LocalEnd = LocSound,
        
        // エラー種別＿プログラム系
        ProgramTop = 40,
        //! 不正なオブジェクト
        NewObject = ProgramTop,
        //! Nullオブジェクトarg
        NullObject,
        //! プログラム終了
        ProgramEnd = NullObject,

        //! エラー種別＿ログイン系
        PrivilixLoginTop = 60,
        //! ログイン処理開始＿エラー
        PrivilixLoginStart = PrivilixLoginTop,
        //! ログイン失敗
        PrivilixLoginFailed,
        //! ユーザー情報取得失敗
        PrivilixLoginGetInfo,
        //! ログイン処理終了＿エラー
        PrivilixLoginEnd = 69,

        //MAX
        Num = 70
    };

    /// <summary>
    /// エラー処理場所
    /// </summary>
    public enum emErrorProcType : byte
    {
        None,
        Initialize,
        Loading,
        IsDone,
        EndConnect,
        SoundLoad,
        /// <summary>
        /// Login jumps to 10, so Num is 11 and the values 6 to 9 have no name.
        /// </summary>
        Login = 10,

        Num
    };


    // Script描画優先度にしか使われていない定義
    public enum scriptPrio : int
    {
        BACK_GROUND = 0,     // 背景
        BG,
        CHARA,
        /// <summary>
        /// BACK_GROUND is 0, BG 1 and CHARA 2; POPUP_WINDOW jumps to 5, giving SELECT_BTN 6,
        /// TEXT_WINDOW 7, MSG 8 and MAX 9.
        /// </summary>
        POPUP_WINDOW = 5,
        SELECT_BTN,    // 選択肢バナー
        TEXT_WINDOW,   // テキストウィンドウ
        MSG,
		MAX
    }

}
