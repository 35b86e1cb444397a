/*
 * Runs one HTTP request at a time against the game server and routes its JSON reply to the
 * matching request object. A caller first prepares the request object from an accessor such as
 * BuyItem(), then calls Access with the matching Type, then polls IsDone once per frame until it
 * returns true. Finally it reads ErrorCode, ErrorMsg, GetErrorType and the request object's parsed
 * results. The Type given to Access is kept in m_no and selects the request object in the Command,
 * ConvertData, ErrorMsg and RetSubCode switches. One shared instance comes from Inst(), and
 * request objects write reply codes and server URLs back into it.
 */
using System;
using System.Collections;

using System.Net.Sockets;

using UnityEngine;
/// <summary>
/// NG ストアデータ
/// </summary>
public class DataBase
{
    /// <summary>
    /// DBの通信制限時間.
    /// </summary>
    public const float DB_LIMIT_TIME = 30.0f;

    /// <summary>
    /// This is the request in flight. It is non-null from Access until IsDone ends it through Exit,
    /// and while it is non-null Access refuses to start another request.
    /// </summary>
    NAWww m_www;						// NAWwwクラス

    // エラー情報
    public enum ErrorType
    {
        /// <summary>
        /// Tells the caller how to handle the outcome of a request. Access picks a default per
        /// request Type, and IsDone replaces it from the reply's sub-code whenever a reply is
        /// parsed.
        /// </summary>
        None = 0,
        Retry,            // リトライ
        Title,            // タイトルに戻る
        DisplayOnly,  // メッセージ表示のみ
        Dl,               // ダウンロード警告表示
        Update,           // アプリケーションアップデート
        Connect,          //回線接続エラー
        /// <summary>
        /// Count sentinel; nothing in this class assigns it.
        /// </summary>
        Max,
    }

    public enum RetSubCodeType
    {
        /// <summary>
        /// These values must equal the server's retsubcode numbers, because IsDone compares the
        /// integer sub-code with these casts: 0 none, 1 title, 2 display, 3 update, 4 connect, 5
        /// download.
        /// </summary>
        None = 0,
        Title,
        DisPlay,
        Update,
        Connect,
        DL,
    }

    /// <summary>
    /// Starts as DisplayOnly in the constructor, is set per request by Access and is overwritten by
    /// IsDone when a reply is parsed.
    /// </summary>
    private ErrorType m_errorType;

    // 通信URL
    private string m_url;

    // エラー
    private string m_error;

	// 通信中フラグ
	private bool m_is_access;

	// ロード削除のためのエラーフラグ
	private bool m_error_flag;

	// 通信の経過時間
    private float m_load_time;

    // エラーコード
    private int m_errorCode;

	// 機種変URL
	private string m_appUrl;

	// ゲームURL
	private string m_gameUrl;

	// ファイルURL
	private string m_fileUrl;

    /// <summary>
    /// //////////////////////マスターメンテ/////////////////
    /// </summary>
    public enum Type
    {
        /// <summary>
        /// Selects the request object in the four dispatch switches. A new value needs a field,
        /// construction in the constructor, a release in Interface_Release and a case in Command,
        /// ConvertData, ErrorMsg and RetSubCode. Without those cases, Command returns an empty
        /// string and the reply is not parsed.
        /// </summary>
        Master = 0,
        Login,
        User,
        SetName,
        SetAddress,
        GetAddress,
        StroyPrice,
        StoryBuy,
        StoryRead,
        TrialRead,
        GachaPrice,
        GachaBuy,
        Reward,
        Invite,
        Product,
        GetDL,
        CompleteDL,
        GetCpTarget,
        SetStorySave,
        GetStorySave,
        BuyItem,
        GetEventStatus,
        /// <summary>
        /// Count sentinel; no dispatch switch has a case for it.
        /// </summary>
        Max,
    }

    /// <summary>
    /// Type of the current or last request. It is kept after completion, so ErrorMsg, RetSubCode
    /// and ReAccess still refer to it.
    /// </summary>
    private Type m_no;

    // 通知関係以外
    private MasterInterface m_master;							// Masterクラス
    /// <summary>
    /// BuyItemInterface reads this object's UID() when it builds the purchase query.
    /// </summary>
    private LoginInterface m_login;						// Loginクラス
    private UserInfoInterface m_user;							// Userクラス
    private SetNameInterface m_setName;							// Nameクラス
    private SetAddressInterface m_setAddress;					// Addressクラス
	private GetAddressInterface m_getAddress;					// Addressクラス
	private GetStoryInterface m_storyPrice;						// ストーリ管理クラス
	private StoryBuyInterface m_storyBuy;						// ストーリ管理クラス
	private StoryReadInterface m_storyRead;						// ストーリ管理クラス
	private TryalReadInterface m_trialRead;						// ストーリ管理クラス
	private GetGachaInterface m_gachaPrice;						// ガチャ管理クラス
	private GachaBuyInterface m_gachaBuy;						// Gacha管理クラス
	private GetRewardInterface m_reward;						// リワード管理
	private GetInviteInterface m_invite;						// 招待コード管理
	private ProductInterface m_product;						// 課金販売
	private GetDlDestInterface m_dl;							// 宛先管理
	private GetCompleteDLInterface m_complete;					// ダウンロード完了理
	private GetCpTargetInterface m_get_cp;						// キャンペーンクラス
    private SetStorySaveInterface m_setStorySave;                   // セーブ情報設定クラス
    private GetStorySaveInterface m_getStorySave;                   // セーブ情報取得クラス
    private BuyItemInterface m_buyItem;                 // アイテム購入クラス
    /// <summary>
    /// Created once in the constructor, like the other request objects, and reused for every
    /// GetEventStatus request.
    /// </summary>
    private GetEventStatusInterface m_getEventStatus;

	/******************************************************************************/
    /// <summary>
    /// コンストラクタ
    /// </summary>
    /******************************************************************************/
    public DataBase()
    {
        // インスタンス生成
		m_master = new MasterInterface();
		m_login = new LoginInterface();
		m_user = new UserInfoInterface();
        m_setName = new SetNameInterface();
        m_setAddress = new SetAddressInterface();
		m_getAddress = new GetAddressInterface();
		m_storyPrice = new GetStoryInterface();
		m_storyBuy = new StoryBuyInterface();
		m_storyRead = new StoryReadInterface();
		m_trialRead = new TryalReadInterface();
		m_gachaPrice = new GetGachaInterface();
		m_gachaBuy = new GachaBuyInterface();
		m_reward = new GetRewardInterface();
		m_invite = new GetInviteInterface();
		m_product = new ProductInterface();
		m_dl = new GetDlDestInterface();
		m_complete = new GetCompleteDLInterface();
		m_get_cp = new GetCpTargetInterface();
        m_setStorySave = new SetStorySaveInterface();
        m_getStorySave = new GetStorySaveInterface();
        m_buyItem = new BuyItemInterface();
        m_getEventStatus = new GetEventStatusInterface();

        // デフォルトエラータイプ
        m_errorType = ErrorType.DisplayOnly;

        // 通信先設定
        m_url = "http://game-server.example/";

        // エラー設定
        m_error = string.Empty;

		// The three server URLs start empty and are filled in by NADB.ConvertData when a reply
		// carries them.
		m_appUrl = string.Empty;
		m_gameUrl = string.Empty;
		m_fileUrl = string.Empty;

		// バージョン情報から切り替える
		string pass =  PrileLin.NAFileSave.Inst().Version().db_url;
		if(!string.IsNullOrEmpty(pass))
		{
            m_url = "http://" + pass + "/";
            NADebug.Log("db_connect:" + m_url);
		}
    }

    /// <summary>
    /// Created lazily by Inst(). Release does not clear it, so Inst() keeps returning the same
    /// object afterwards.
    /// </summary>
    private static DataBase m_db = null;

	// 機種変用のURL
	public string AppUrl
	{
		// NADB.ConvertData writes this whenever a reply contains appstoreurl; otherwise the
		// previous value stays.
		get{return m_appUrl;}
		set{m_appUrl = value;}
	}

	// ゲームURL
	public string GameUrl
	{
		// Written from a reply's gamesrvurl in the same way.
		get{return m_gameUrl;}
		set{m_gameUrl = value;}
	}

	// ファイルURL
	public string FileUrl
	{
		// Written from a reply's dlsrvurl in the same way.
		get{return m_fileUrl;}
		set{m_fileUrl = value;}
	}

    /******************************************************************************/
    /// <summary>
    /// ErrorCode エラーコードを設定
    /// </summary>
    /// <param name="int">エラーコード</param>
    /******************************************************************************/
    public void SetErrorCode(int code)
    {
        // NADB.ConvertData calls this with the reply's retcode, so the value reflects the last
        // parsed reply. A failed or timed-out request leaves it unchanged.
        m_errorCode = code;
    }

    /******************************************************************************/
    /// <summary>
    /// ErrorCode エラーコードを返す
    /// </summary>
    /// <returns>ErrorCode</returns>
    /******************************************************************************/
    public int ErrorCode()
    {
        int code = m_errorCode;
        // After a timeout or transport error the error flag is set, and -1 is returned instead of
        // the stored code, which may be left from an earlier reply.
        if (Inst().ErrorFlag())
        {
            code = -1;
        }
        NADebug.Log("error_code:" + code);
        return code;
    }
    /******************************************************************************/
    /// <summary>
    /// SetErrorType エラータイプを設定
    /// </summary>
    /// <param name="type">ErrorType</param>
    /******************************************************************************/
    public void SetErrorType(ErrorType type)
    {
        // Lets a caller override the classification chosen by Access or IsDone.
        m_errorType = type;
    }

    /******************************************************************************/
    /// <summary>
    /// ErrorType エラータイプを返す
    /// </summary>
    /// <returns>ErrorType</returns>
    /******************************************************************************/
    public ErrorType GetErrorType()
    {
        // Meaningful once IsDone has returned true. It is None on success; otherwise it is the
        // handling chosen from the sub-code or the default set by Access.
        return m_errorType;
    }

    /******************************************************************************/
    /// <summary>
    /// ChangeURL URLを変更
    /// </summary>
    /// <param name="url">URL</param>
    /******************************************************************************/
    public void ChangeURL(string url)
    {
        // Pass only the host part, because the scheme and trailing slash are added here. The
        // change applies to requests started after this call, since Access builds the full URL
        // when it starts.
        m_url = "http://" + url + "/";
        NADebug.Log("db_connect:" + m_url);
    }

    /******************************************************************************/
    /// <summary>
    /// Get_DB_URL DBURLを返す
    /// </summary>
    /// <returns>URL</returns>
    /******************************************************************************/
    public string Get_DB_URL()
    {
        // Includes the scheme and trailing slash, and Access appends the command directly after
        // it.
        return m_url;
    }

	/******************************************************************************/
    /// <summary>
    /// Inst DataBaseのインスタンスを取得
    /// </summary>
    /// <returns>DataBaseのインスタンス</returns>
    /******************************************************************************/
    public static DataBase Inst()
    {
        // Creates the shared instance on the first call; every later call returns that same
        // object.
        if (m_db == null)
        {
            m_db = new DataBase();
        }
        return m_db;
    }

	/******************************************************************************/
    /// <summary>
    /// 処理終了
    /// </summary>
    /******************************************************************************/
    public void Release()
    {
        // Ends any request in flight first, then releases and nulls every request object. After
        // this the accessors return null, so Access must not be used on this instance again.
        Exit();
        Interface_Release();
    }

	/******************************************************************************/
    /// <summary>
    /// Access
    /// </summary>
    /// <param name="Type">Type</param>
    /// <returns>通信が可能な場合true</returns>
    /******************************************************************************/
    public bool Access(Type no, bool flg = true)
    {
        // 通信中はアクセスさせない
        if (m_www != null)
        {
            // Either a request is still in flight or IsDone has not yet collected the finished
            // one. Returning here leaves every field, including m_no, unchanged.
            return false;
        }

        // Remembered for the dispatch switches and for ReAccess.
        m_no = no;

        // 通常の更新に関しては再帰処理
        if (m_no == Type.StroyPrice ||
            m_no == Type.GachaPrice ||
            m_no == Type.GetDL ||
            m_no == Type.StoryRead ||
            m_no == Type.TrialRead)
        {
            // IsDone returns before reading any sub-code when a request times out or fails in
            // transport. On those paths this default stays, so these read-type requests are
            // flagged Retry.
            m_errorType = ErrorType.Retry;
        }
        // マスター、ログインに関してはタイトルに戻る
        else if (m_no == Type.Master ||
                    m_no == Type.Login ||
                    m_no == Type.User ||
                    m_no == Type.StoryBuy ||
            m_no == Type.GachaBuy)
        {
            // These Types default to Title on the same failure paths.
            m_errorType = ErrorType.Title;
        }
        else
        {
            // Every other Type, including BuyItem and GetEventStatus, defaults to DisplayOnly.
            m_errorType = ErrorType.DisplayOnly;
        }

        // エラー設定
        m_error = string.Empty;

        // ロード削除のためのエラーフラグを解除
        m_error_flag = false;

        // IsDone clears this once the request reports done. The elapsed time restarts at zero for
        // the timeout check.
        m_is_access = true;
        m_load_time = 0.0f;

        // The request object's Command() supplies the path and query, so that object must already
        // be prepared. For BuyItem that means calling BuyItemInterface.Command(itemtype, selltype)
        // first; otherwise the previously stored command, initially empty, is sent.
        m_www = new NAWww(m_url + Command(), true);

        // Only the part before ? is logged, so query values such as uid and ticket are not written
        // to the log.
        NADebug.Log(m_url + Command().Split('?')[0]);

        // flg shows the loading indicator. IsDone hides it again when called with bLoadOff true.
        if (flg)
        {
            PrileLin.Loading.Inst().ON(true, true, false);
        }

        // True only means the request has started; completion must be polled with IsDone.
        return true;
    }

    /******************************************************************************/
    /// <summary>
    /// ReAccess 再接続
    /// </summary>
    /******************************************************************************/
    public void ReAccess()
    {
        // Repeats the last request Type with the loading indicator shown, sending whatever command
        // its request object holds now. Does nothing if a request is still in flight.
        Access(m_no);
    }

	/******************************************************************************/
    /// <summary>
    /// 受信が終わったかどうか
    /// </summary>
    /// <returns>終わった場合true</returns>
    /******************************************************************************/
    public bool IsDone(bool bLoadOff=true)
    {
        // With no request held, whether none was started or the last one already ended, this
        // counts as done. Results of the last request stay readable.
        if (m_www == null)
        {
            return true;
        }

        // Time advances only when IsDone is called, using the last frame's delta, so the timeout
        // assumes one call per frame. Polling less often makes the timeout take longer in real
        // time.
        m_load_time += Time.deltaTime;

		// With the 0.9 margin, the limit trips once accumulated time exceeds 29.1; for example,
		// 29.2 plus 0.9 gives 30.1, which is above 30.
		float waitTime = m_load_time + 0.9f;
        // 時間制限があったら

        if (waitTime > DB_LIMIT_TIME)
        {
			// On timeout the request is disposed and the error flag is set, so ErrorCode returns
			// -1 and ErrorMsg returns the fixed failure text. No reply is parsed, and the error
			// type stays the default from Access.
			NADebug.Log("通信時間超過");
            
            Exit();
            m_error_flag = true;
            if(bLoadOff)
            {
                // Hides the indicator shown by Access; pass bLoadOff false to leave it up.
                PrileLin.Loading.Inst().OFF();
            }

			return true;
        }

        // isDone is true both for a received reply and for a transport failure, so the error
        // string is checked next.
        if (m_www.isDone)
        {
            m_is_access = false;

            if(bLoadOff)
            {
                PrileLin.Loading.Inst().OFF();
            }

            // A transport error ends the request like a timeout, but its text is kept for Error().
            // The request object keeps its earlier parsed data.
            if (string.IsNullOrEmpty(m_www.error) == false)
            {
                m_error = m_www.error;
				NADebug.Log("error01:" + m_error);

                Exit();
                // エラーフラグオン
                m_error_flag = true;

                return true;
            }

			NADebug.Log("text length:" + (m_www.text ?? string.Empty).Length);

            // Parses the reply into the request object for m_no. Through NADB.ConvertData this
            // also updates the error code, message, sub-code and server URLs, so it must run
            // before RetSubCode is read.
            ConvertData();

            // Sub-code 0 means success. Any other value selects the error type; for example,
            // retsubcode 4 becomes Connect and 5 becomes Dl.
            if (RetSubCode() == (int)RetSubCodeType.None)
            {
                m_errorType = ErrorType.None;
            }
            else
            {
                // A sub-code outside 1 to 5 matches no case and leaves the default chosen in
                // Access.
                switch (RetSubCode())
                {
                    case (int)RetSubCodeType.DisPlay:
                        m_errorType = ErrorType.DisplayOnly;
                        break;
                    case (int)RetSubCodeType.Connect:
                        m_errorType = ErrorType.Connect;
                        break;
                    case (int)RetSubCodeType.DL:
                        m_errorType = ErrorType.Dl;
                        break;
                    case (int)RetSubCodeType.Title:
                        m_errorType = ErrorType.Title;
                        break;
                    case (int)RetSubCodeType.Update:
                        m_errorType = ErrorType.Update;
                        break;
                }

                NADebug.Log("retSubcode:" + RetSubCode());
                NADebug.Log("errorType:" + m_errorType);
            }

			// waitTime includes the 0.9 margin, so the logged time is that much above the
			// accumulated time.
			NADebug.Log("DB通信にかかった時間:" + waitTime);
            // Disposing and nulling the request here is what lets the next Access start.
            Exit();
            return true;
        }

        // Still waiting; the caller should poll again next frame.
        return false;
    }

	/******************************************************************************/
    /// <summary>
    /// 通信中かどうか
    /// </summary>
    /// <returns>true 通信中</returns>
    /******************************************************************************/
    public bool IsAccess()
    {
        // Set true by Access and cleared in IsDone once the request reports done.
        return m_is_access;
    }

	/******************************************************************************/
    /// <summary>
    /// Error エラーを返す
    /// </summary>
    /// <returns>Error</returns>
    /******************************************************************************/
    public string Error()
    {
        // Transport error text of the last failed request. Each Access resets it to empty.
        return m_error;
    }

	/******************************************************************************/
    /// <summary>
    /// ErrorFlag エラーフラグを返す
    /// </summary>
    /// <returns>Errorフラグ</returns>
    /******************************************************************************/
    public bool ErrorFlag()
    {
        // True after a timeout or transport error, until the next Access. ErrorCode and
        // NADB.ErrorMsg check it to return -1 and the fixed failure text.
        return m_error_flag;
    }

	/******************************************************************************/
    /// <summary>
    /// Exit 受信を終了
    /// </summary>
    /******************************************************************************/
    void Exit()
    {
        // Does nothing when no request is held, so Release and every IsDone exit path can call it
        // unconditionally.
        if (m_www != null)
        {
            m_www.Dispose();
            m_www = null;
        }
    }

	/******************************************************************************/
    /// <summary>
    /// Master MasterInterfaceを返す
    /// </summary>
    /// <returns>MasterInterface</returns>
    /******************************************************************************/
    public MasterInterface Master()
    {
        // Each accessor returns the same request object the dispatch switches use. Preparing it
        // here and then calling Access with the matching Type therefore sends that object's
        // command.
        return m_master;
    }

	/******************************************************************************/
    /// <summary>
    /// Login LoginInterfaceを返す
    /// </summary>
    /// <returns>LoginInterface</returns>
    /******************************************************************************/
    public LoginInterface Login()
    {
        return m_login;
    }

	/******************************************************************************/
    /// <summary>
    /// User UserInterfaceを返す
    /// </summary>
    /// <returns>UserInterface</returns>
    /******************************************************************************/
    public UserInfoInterface User()
    {
        return m_user;
    }

    /******************************************************************************/
    /// <summary>
    /// SetName SetNameInterfaceを返す
    /// </summary>
    /// <returns>SetNameInterface</returns>
    /******************************************************************************/
    public SetNameInterface SetName()
    {
        return m_setName;
    }

    /******************************************************************************/
    /// <summary>
    /// SetAddress SetAddressInterfaceを返す
    /// </summary>
    /// <returns>SetAddressInterface</returns>
    /******************************************************************************/
    public SetAddressInterface SetAddress()
    {
        return m_setAddress;
    }

    /******************************************************************************/
    /// <summary>
    /// GetAddress GetAddressInterfaceを返す
    /// </summary>
    /// <returns>GetAddressInterface</returns>
    /******************************************************************************/
    public GetAddressInterface GetAddress()
    {
        return m_getAddress;
    }

	/******************************************************************************/
    /// <summary>
    /// StoryInfo StoryInterfaceを返す
    /// </summary>
    /// <returns>StoryInfo</returns>
    /******************************************************************************/
	public GetStoryInterface StoryInfo()
	{
		// Dispatched under Type.StroyPrice.
		return m_storyPrice;
	}

	/******************************************************************************/
    /// <summary>
    /// ストーリー購入処理
    /// </summary>
    /// <returns>StoryInterface</returns>
    /******************************************************************************/
	public StoryBuyInterface StoryBuy()
	{
		return m_storyBuy;
	}

	/******************************************************************************/
    /// <summary>
    /// ストーリー閲覧処理
    /// </summary>
    /// <returns>StoryInterface</returns>
    /******************************************************************************/
	public StoryReadInterface StoryRead()
	{
		return m_storyRead;
	}

    /// <summary>
    /// ストーリー閲覧処理(体験版)
    /// </summary>
    /// <returns>TryalReadInterface</returns>
    public TryalReadInterface TrialRead()
    {
        // Dispatched under Type.TrialRead.
        return m_trialRead;
    }
    
	/******************************************************************************/
    /// <summary>
    /// GachaInfo GachaInterfaceを返す
    /// </summary>
    /// <returns>GachaInfo</returns>
    /******************************************************************************/
	public GetGachaInterface GachaInfo()
	{
		// Dispatched under Type.GachaPrice.
		return m_gachaPrice;
	}

	/******************************************************************************/
    /// <summary>
    /// GachaBuy ガチャ課金決済インターフェース
    /// </summary>
    /// <returns>GachaBuyInterface</returns>
    /******************************************************************************/
	public GachaBuyInterface GachaBuy()
	{
		return m_gachaBuy;
	}

	/******************************************************************************/
    /// <summary>
    /// リワード管理クラスを返す
    /// </summary>
    /// <returns>GetRewardInterface</returns>
    /******************************************************************************/
	public GetRewardInterface Reward()
	{
		return m_reward;
	}

	/******************************************************************************/
    /// <summary>
    /// GetInviteInterface 招待コードの取得とチケットの取得インターフェース
    /// </summary>
    /// <returns>GetInviteInterface</returns>
    /******************************************************************************/
	public GetInviteInterface Invite()
	{
		return m_invite;
	}

	/******************************************************************************/
    /// <summary>
    /// ProductInterface 課金販売売に関するインターフェース
    /// </summary>
    /// <returns>ProductInterface</returns>
    /******************************************************************************/
	public ProductInterface Product()
	{
		return m_product;
	}

	/******************************************************************************/
    /// <summary>
    /// データベースの宛先を取得する.
    /// </summary>
    /// <returns>GetDlDestInterface</returns>
    /******************************************************************************/
	public GetDlDestInterface GetDL()
	{
		// Dispatched under Type.GetDL.
		return m_dl;
	}

	/******************************************************************************/
    /// <summary>
    /// データベースのダウンロード完了情報を取得する.
    /// </summary>
    /// <returns>GetCompleteDLInterface</returns>
    /******************************************************************************/
	public GetCompleteDLInterface Complete()
	{
		// Dispatched under Type.CompleteDL.
		return m_complete;
	}

	/******************************************************************************/
    /// <summary>
    /// キャンペーンクラスを返す
    /// </summary>
    /// <returns>GetCpTargetInterface</returns>
    /******************************************************************************/
	public GetCpTargetInterface GetCpTarget()
	{
		return m_get_cp;
	}

    /******************************************************************************/
    /// <summary>
    /// セーブ情報設定クラスを返す
    /// </summary>
    /// <returns>SetStorySaveInterface</returns>
    /******************************************************************************/
    public SetStorySaveInterface SetStorySave()
    {
        return m_setStorySave;
    }

    /******************************************************************************/
    /// <summary>
    /// データベースのセーブデータを取得する.
    /// </summary>
    /// <returns>GetStorySaveInterface</returns>
    /******************************************************************************/
    public GetStorySaveInterface GetStorySave()
    {
        return m_getStorySave;
    }

    /******************************************************************************/
    /// <summary>
    /// 体験版限定アイテム購入処理
    /// </summary>
    /// <returns>BuyItemInterface</returns>
    /******************************************************************************/
    public BuyItemInterface BuyItem()
    {
        // The object Access uses for Type.BuyItem. Prepare it with Command(itemtype, selltype) and
        // read tryalcnt() after IsDone.
        return m_buyItem;
    }

    /******************************************************************************/
    /// <summary>
    /// イベント情報取得クラスを返す
    /// </summary>
    /// <returns>GetEventStatusInterface</returns>
    /******************************************************************************/
    public GetEventStatusInterface GetEventStatus()
    {
        // Its Command() rebuilds the request on each call, so nothing needs preparing before
        // Access(Type.GetEventStatus).
        return m_getEventStatus;
    }

    /******************************************************************************/
    /// <summary>
    /// Interface_Release クラス削除
    /// </summary>
    /******************************************************************************/
    void Interface_Release()
    {
		// Calls Release on each request object and nulls its field. Because of the null checks, a
		// second call does nothing.
		if (m_master != null)
		{
			m_master.Release();
			m_master = null;
		}

		if (m_login != null)
		{
			m_login.Release();
			m_login = null;
		}
		

		if (m_user != null)
		{
			m_user.Release();
			m_user = null;
		}

        if (m_setName != null)
        {
            m_setName.Release();
            m_setName = null;
        }

        if (m_setAddress != null)
        {
            m_setAddress.Release();
            m_setAddress = null;
        }

		if (m_getAddress != null)
		{
			m_getAddress.Release();
			m_getAddress = null;
		}

		if (m_storyPrice != null)
		{
			m_storyPrice.Release();
			m_storyPrice = null;
		}

		if (m_storyBuy != null)
		{
			m_storyBuy.Release();
			m_storyBuy = null;
		}

		if (m_storyRead != null)
		{
			m_storyRead.Release();
			m_storyRead = null;
		}

        if (m_trialRead != null)
		{
			m_trialRead.Release();
			m_trialRead = null;
		}

		if (m_gachaPrice != null)
		{
			m_gachaPrice.Release();
			m_gachaPrice = null;
		}

		if (m_gachaBuy != null)
		{
			m_gachaBuy.Release();
			m_gachaBuy = null;
		}

		if (m_reward != null)
		{
			m_reward.Release();
			m_reward = null;
		}

		if (m_invite != null)
		{
			m_invite.Release();
			m_invite = null;
		}

		if (m_product != null)
		{
			m_product.Release();
			m_product = null;
		}

		if (m_dl != null)
		{
			m_dl.Release();
			m_dl = null;
		}

		if (m_complete != null)
		{
			m_complete.Release();
			m_complete = null;
		}

		if (m_get_cp != null)
		{
			m_get_cp.Release();
			m_get_cp = null;
		}

        if (m_setStorySave != null)
        {
            m_setStorySave.Release();
            m_setStorySave = null;
        }

        if (m_getStorySave != null)
        {
            m_getStorySave.Release();
            m_getStorySave = null;
        }

        if (m_buyItem != null)
        {
            m_buyItem.Release();
            m_buyItem = null;
        }

        if (m_getEventStatus != null)
        {
            m_getEventStatus.Release();
            m_getEventStatus = null;
        }
    }

	/******************************************************************************/
    /// <summary>
    /// Command 使用するモードをもとに切り替える
    /// </summary>
    /******************************************************************************/
    string Command()
    {
        // Stays empty when m_no has no case, such as Max.
        string command = string.Empty;
        switch (m_no)
        {
			case Type.Master:
				command = m_master.Command();
				break;
            case Type.Login:
                command = m_login.Command();
                break;
            case Type.User:
                command = m_user.Command();
                break;
            case Type.SetName:
                command = m_setName.Command();
                break;
            case Type.SetAddress:
                command = m_setAddress.Command();
                break;
			case Type.GetAddress:
				command = m_getAddress.Command();
				break;
			case Type.StroyPrice:
				command = m_storyPrice.Command();
				break;
			case Type.StoryBuy:
				command = m_storyBuy.Command();
				break;
			case Type.StoryRead:
				command = m_storyRead.Command();
				break;
            case Type.TrialRead:
                command = m_trialRead.Command();
                break;
			case Type.GachaPrice:
				command = m_gachaPrice.Command();
				break;
			case Type.GachaBuy:
				command = m_gachaBuy.Command();
				break;
			case Type.Reward:
				command = m_reward.Command();
				break;
			case Type.Invite:
				command = m_invite.Command();
				break;
			case Type.Product:
				command = m_product.Command();
				break;
			case Type.GetDL:
				command = m_dl.Command();
				break;
			case Type.CompleteDL:
				command = m_complete.Command();
				break;
			case Type.GetCpTarget:
				command = m_get_cp.Command();
				break;
            case Type.SetStorySave:
                command = m_setStorySave.Command();
                break;
            case Type.GetStorySave:
                command = m_getStorySave.Command();
                break;
            case Type.BuyItem:
                // Returns the command stored by the last BuyItemInterface.Command(itemtype,
                // selltype) call.
                command = m_buyItem.Command();
                break;
            case Type.GetEventStatus:
                command = m_getEventStatus.Command();
                break;
        }

        return command;
    }

	/******************************************************************************/
    /// <summary>
    /// ConvertData Jsonからデータに変換
    /// </summary>
    /******************************************************************************/
    void ConvertData()
    {
        // A reply that does not decode to a JSON object yields a null table, which
        // NADB.ConvertData cannot index.
        Hashtable table = Procurios.Public.JSON.JsonDecode(m_www.text) as Hashtable;
        switch (m_no)
        {
			case Type.Master:
				m_master.ConvertData(table);
				break;
            case Type.Login:
                m_login.ConvertData(table);
                break;
            case Type.User:
                m_user.ConvertData(table);
                break;
            case Type.SetName:
                m_setName.ConvertData(table);
                break;
            case Type.SetAddress:
                m_setAddress.ConvertData(table);
                break;

			case Type.GetAddress:
				m_getAddress.ConvertData(table);
				break;

			case Type.StroyPrice:
				m_storyPrice.ConvertData(table);
				break;

			case Type.StoryBuy:
				m_storyBuy.ConvertData(table);
				break;

			case Type.StoryRead:
				m_storyRead.ConvertData(table);
				break;
            case Type.TrialRead:
                m_trialRead.ConvertData(table);
                break;
			case Type.GachaPrice:
				m_gachaPrice.ConvertData(table);
				break;

			case Type.GachaBuy:
				m_gachaBuy.ConvertData(table);
				break;

			case Type.Reward:
				m_reward.ConvertData(table);
				break;

			case Type.Invite:
				m_invite.ConvertData(table);
				break;

			case Type.Product:
				m_product.ConvertData(table);
				break;

			case Type.GetDL:
				m_dl.ConvertData(table);
				break;
			case Type.CompleteDL:
				m_complete.ConvertData(table);
				break;

			case Type.GetCpTarget:
				m_get_cp.ConvertData(table);
				break;

            case Type.SetStorySave:
                m_setStorySave.ConvertData(table);
                break;

            case Type.GetStorySave:
                m_getStorySave.ConvertData(table);
                break;

            case Type.BuyItem:
                // Besides the common fields, this reads user.tryalcnt.
                m_buyItem.ConvertData(table);
                break;

            case Type.GetEventStatus:
                m_getEventStatus.ConvertData(table);
                break;
        }
    }

	/******************************************************************************/
    /// <summary>
    /// ErrorMsg 現在のModeのエラーメッセージを返す
    /// </summary>
    /// <returns>エラーメッセージ</returns>
    /******************************************************************************/
    public string ErrorMsg()
    {
        // Stays empty when m_no has no case. Otherwise it is the request object's message, which
        // NADB.ErrorMsg replaces with the fixed failure text while the error flag is set.
        string msg = string.Empty;
        switch (m_no)
        {
			case Type.Master:
				msg = m_master.ErrorMsg();
				break;
            case Type.Login:
                msg = m_login.ErrorMsg();
                break;
            case Type.User:
                msg = m_user.ErrorMsg();
                break;
            case Type.SetName:
                msg = m_setName.ErrorMsg();
                break;
            case Type.SetAddress:
                msg = m_setAddress.ErrorMsg();
                break;
			case Type.GetAddress:
				msg = m_getAddress.ErrorMsg();
				break;

			case Type.StroyPrice:
				msg = m_storyPrice.ErrorMsg();
				break;

			case Type.StoryBuy:
				msg = m_storyBuy.ErrorMsg();
				break;

			case Type.StoryRead:
				msg = m_storyRead.ErrorMsg();
				break;
            case Type.TrialRead:
                msg = m_trialRead.ErrorMsg();
                break;
				
			case Type.GachaPrice:
				msg = m_gachaPrice.ErrorMsg();
				break;

			case Type.GachaBuy:
				msg = m_gachaBuy.ErrorMsg();
				break;

			case Type.Reward:
				msg = m_reward.ErrorMsg();
				break;

			case Type.Invite:
				msg = m_invite.ErrorMsg();
				break;

			case Type.Product:
				msg = m_product.ErrorMsg();
				break;

			case Type.GetDL:
				msg = m_dl.ErrorMsg();
				break;

			case Type.CompleteDL:
				msg = m_complete.ErrorMsg();
				break;

			case Type.GetCpTarget:
				msg = m_get_cp.ErrorMsg();
				break;

            case Type.SetStorySave:
                msg = m_setStorySave.ErrorMsg();
                break;

            case Type.GetStorySave:
                msg = m_getStorySave.ErrorMsg();
                break;

            case Type.BuyItem:
                msg = m_buyItem.ErrorMsg();
                break;

            case Type.GetEventStatus:
                msg = m_getEventStatus.ErrorMsg();
                break;
        }

        return msg;
    }

	/******************************************************************************/
    /// <summary>
    /// RetSubCode 使用するモードのリターンサブコードを返す
    /// </summary>
    /// <returns>リターンサブコード</returns>
    /******************************************************************************/
    public int RetSubCode()
    {
        // Stays 0, the success value, when m_no has no case. Otherwise it is the sub-code from the
        // request object's last parsed reply, which remains after a later failed request.
        int retSubCode = 0;
        switch (m_no)
        {
			case Type.Master:
				retSubCode = m_master.RetSubCode();
				break;
            case Type.Login:
                retSubCode = m_login.RetSubCode();
                break;
            case Type.User:
                retSubCode = m_user.RetSubCode();
                break;
            case Type.SetName:
                retSubCode = m_setName.RetSubCode();
                break;
            case Type.SetAddress:
                retSubCode = m_setAddress.RetSubCode();
                break;

			case Type.GetAddress:
				retSubCode = m_getAddress.RetSubCode();
				break;
				
			case Type.StroyPrice:
				retSubCode = m_storyPrice.RetSubCode();
				break;

			case Type.StoryBuy:
				retSubCode = m_storyBuy.RetSubCode();
				break;

			case Type.StoryRead:
				retSubCode = m_storyRead.RetSubCode();
				break;
            case Type.TrialRead:
                retSubCode = m_trialRead.RetSubCode();
                break;
			case Type.GachaPrice:
				retSubCode = m_gachaPrice.RetSubCode();
				break;

			case Type.GachaBuy:
				retSubCode = m_gachaBuy.RetSubCode();
				break;

			case Type.Reward:
				retSubCode = m_reward.RetSubCode();
				break;

			case Type.Invite:
				retSubCode = m_invite.RetSubCode();
				break;

			case Type.Product:
				retSubCode = m_product.RetSubCode();
				break;

			case Type.GetDL:
				retSubCode = m_dl.RetSubCode();
				break;
			case Type.CompleteDL:
				retSubCode = m_complete.RetSubCode();
				break;

			case Type.GetCpTarget:
				retSubCode = m_get_cp.RetSubCode();
				break;

            case Type.SetStorySave:
                retSubCode = m_setStorySave.RetSubCode();
                break;

            case Type.GetStorySave:
                retSubCode = m_getStorySave.RetSubCode();
                break;

            case Type.BuyItem:
                retSubCode = m_buyItem.RetSubCode();
                break;

            case Type.GetEventStatus:
                retSubCode = m_getEventStatus.RetSubCode();
                break;
        }

        return retSubCode;
    }
}
