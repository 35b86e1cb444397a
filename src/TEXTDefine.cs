/// <summary>
/// テキスト文字列定義
/// </summary>
public static class TEXTDefine
{
	/// <summary>
	/// Literal suffix _parent; as a const, it is inlined at each use at compile time.
	/// </summary>
	public const string PARENT_STR = "_parent";

    ////STORY_MENU
	public const string MAIN_VOLUME = "本編";
    /// <summary>
    /// Short category labels for the story menu, following MAIN_VOLUME: epilogue, sequel and extra
    /// episode.
    /// </summary>
    public const string EPILOGUE    = "エピローグ";
    public const string SEQUEL      = "続編";
    public const string EXTRA       = "番外編";

	/// <summary>
	/// These pieces read naturally around numbers: 第 + 3 + STORY_CHAPTER_2 gives 第3話 followed by a
	/// full-width space, and STORY_PART (パート) comes before a part number.
	/// </summary>
	public const string STORY_CHAPTER_1    = "第";
	public const string STORY_CHAPTER_2    = "話　";
	public const string STORY_PART         = "パート";

	/// <summary>
	/// Longer titles for the story-select screen; three carry a subtitle between wave dashes, while
	/// the extra title is the same text as EXTRA.
	/// </summary>
	public const string STORY_SELECT_MAIN_VOLUME = "本編～恋のはじまり～";
	public const string STORY_SELECT_EPILOGUE    = "エピローグ～あの恋の結末～";
	public const string STORY_SELECT_SEQUEL      = "続編～あの恋の先は～";
	public const string STORY_SELECT_EXTRA       = "番外編";

	/// <summary>
	/// Three fragments of an unlock hint that surround an episode number and a part number. They
	/// read as: state of the earlier story, episode N part M, becomes readable once finished.
	/// </summary>
	public const string STORY_EXP_UNOPENED01     = "前編の状態：";
	public const string STORY_EXP_UNOPENED02     = "話 パート";
	public const string STORY_EXP_UNOPENED03     = "を読み終わると、読めるようになります。";

	//有料チャート・期間限定
	public const string STORY_EXP_PREV_PREVEND   = "物語前編を読了しました。\n無料で後編に進みましょう！\n\n後編を読了すると、\n前編を最初から読み直すことができます。";
	/// <summary>
	/// Asks whether to start from the beginning, unlike STORY_EXP_PREV_PREVEND above, which only
	/// informs.
	/// </summary>
	public const string STORY_EXP_PREV_NEXTEND   = "物語後編を読了しました。\n\n後編を読了すると、\n前編を最初から読み直すことができます。\n\n最初から始めますか？";

	//本編後編EX 後編＋
	public const string STORY_EXP_NEXT           = "後編をはじめから読むためには、\n前編読了のセーブが必要です。\n\n前編を読了まで進めてください。";
	/// <summary>
	/// This and STORY_EXP_NEXT both say that reading the second half from the start needs a save
	/// made when the first half ended; only this one offers to load the current data and start
	/// over.
	/// </summary>
	public const string STORY_EXP_NEXT_PREVEND   = "後編をはじめから読むためには、\n前編読了のセーブが必要です。\n\n現在のデータで読みこんで、\n最初から始めますか？";
	public const string STORY_EXP_NEXTEND        = "物語後編を読了しました。\n\n後編を読了すると、\n前編を最初から読み直すことができます。";
	public const string STORY_EXP_NEXTEND_PREVEND = "物語前編を読了しました。\n\n前編を読了すると、\n後編を最初から読み直すことができます。\n\n最初から始めますか？";

	//新規読了
	public const string STORY_EXP_PREV_FINISH    = "物語前編を読了しました。\n後編に進みましょう！\n「はじめから」を押すと、\n前編を最初から読み直すこともできます。\n※選択肢の結果は、「前編読了」時に\n「後編はじめから」を押すと反映されます。";
	/// <summary>
	/// Completion messages; STORY_EXP_PREV_FINISH also notes that choices take effect only when the
	/// second half is started from the first-half-complete save.
	/// </summary>
	public const string STORY_EXP_NEXT_FINISH    = "物語後編を読了しました。\n\n前編「はじめから」を押すと、\n最初から読み直すこともできます。";

    //セーブ・ロード画面
	public const string SAVE_STORY_TEXT          = "ストーリー内でセーブを行うと\n既存のデータに上書きされます\nゲームを始めますか？";
	/// <summary>
	/// Title paired with SAVE_STORY_TEXT, which warns that saving inside the story overwrites the
	/// existing data.
	/// </summary>
	public const string SAVE_STORY_TITLE         = "セーブデータがあります";

    //スクリプトテキスト
	public const string PARCHASE_VOICE           = "ボイス有りシナリオ";
	/// <summary>
	/// Labels for scenarios with voice (PARCHASE_VOICE) and without voice.
	/// </summary>
	public const string PARCHASE_NOVOICE         = "ボイス無しシナリオ";

    //ショップ
	public const string CURRENCY_UNIT            = "Ｇ";

	//AssetBundle処理
	public const string DOWNLOAD_COMPLETE        = "ダウンロード完了";
	/// <summary>
	/// Asset bundle status labels: complete, downloading, unpacking, and the short done label
	/// DOWNLOAD_EXIT.
	/// </summary>
	public const string DOWNLOAD                 = "ダウンロード中";
	public const string UNCOMP                   = "解凍中";
    public const string DOWNLOAD_EXIT            = "完了";

    //Dialog関連
	public const string CANCEL                   = "キャンセル";
	/// <summary>
	/// Full-width ＯＫ, the same text as HKADefine.BTN_STR_OK.
	/// </summary>
	public const string OK                      = "ＯＫ";
    public const string CLOSE                    = "とじる";
    public const string YES                      = "はい";
	public const string NO                      = "いいえ";

    //ログウィンドウ
	public const string LOG_TITLE                = "ログ";

    //イベント情報ウィンドウ
	public const string EVENT                    = "イベント";
    /// <summary>
    /// Title and detail header for the event information window.
    /// </summary>
    public const string EVENT_DETAIL             = "イベント詳細";

    //ゲーム終了時
	public const string GAME_END                 = "終了しますか？";

    //セーブウィンドウ
	public const string SAVE_TITLE               = "セーブしますか？";
    /// <summary>
    /// Built from constant pieces joined with +, which the compiler folds into one const; the \n\t
    /// puts a tab at the start of the second line.
    /// </summary>
    public const string SAVE_TITLE2              = "前編が終わりました。" +
                                                   "\n\t後編を読むためには、" +
                                                   "\nここでセーブが必要です。" +
                                                   "\n\nセーブしますか？";
    public const string SAVE_TITLE3              = "後編が終わりました。" +
                                                   "\n\nセーブしますか？";
    /// <summary>
    /// Auto-save notice for when story tickets run out: new tickets arrive at 5 a.m. and bought
    /// episodes stay readable without limit. SAVE_AUTO_REMAIN is the variant for one ticket used.
    /// </summary>
    public const string SAVE_AUTO_END            = "物語券が無くなりました。\n物語券は朝５時に配布されますが、\n購入したエピソードは\n読み放題になります。\n\n自動セーブして終了します。";
    public const string SAVE_AUTO_REMAIN         = "物語券を1枚消費しました。\n\n自動セーブして終了します。";
	/// <summary>
	/// Shown on finishing the first and the second half; SAVE_FINISH1ST also invites the reader to
	/// go on.
	/// </summary>
	public const string SAVE_FINISH1ST           = "前編が終わりました。\n後編をお楽しみください！";
	public const string SAVE_FINISH2ND           = "後編が終わりました。";
    public const string SAVE_OK                  = "セーブが完了しました";
    public const string SAVE_CANCEL              = "セーブをキャンセルしました";

	public const string SAVE_NEXT                = "続きを進める";

    //設定ウィンドウ
	public const string SETTING_TITLE            = "設定";

    ////ゲームメニューの説明ウィンドウ
    //ショップ
	public const string SHOP_TITLE               = "ショップとは？";
	public const string SHOP_INFO                = "ショップの説明";
	public const string SHOP_REASON              = "理由：○○のため";
	public const string SHOP_REWARD              = "報酬：○○○○";
	//友達招待
	public const string INVITAION_TITLE          = "ボイコレ無料券獲得";
    public const string INVITAION_INFO           = "友達を招待してくれて\nありがとうっす！\nボイコレ無料券を\nプレゼントするっす！";
	/// <summary>
	/// Format string: {0} is the number of friends invited and {1} the number of free tickets, so
	/// string.Format with 3 and 1 gives 3人招待してくれたので、… and 1枚プレゼント！
	/// </summary>
	public const string INVITAION_TICKET         = "{0}人招待してくれたので、\nボイコレ無料券を\n{1}枚プレゼント！";
	/// <summary>
	/// {0} is how many more friends can still be invited.
	/// </summary>
	public const string INVITAION_REMAINDER      = "あと{0}人招待できます。";
	//読了
	public const string READ_TITLE               = "○○○○○獲得";
    public const string READ_INFO                = "○○○○○をプレゼントしよう。\nこれを使うと通常有料のショップを\n無料で使用することが出来るぞ。";
	public const string READ_REASON              = "理由：○○のため";
	public const string READ_REWARD              = "報酬：○○○○";
	//レビュー
	public const string REVIEW_TITLE             = "レビューを書いてみよう";
    public const string REVIEW_INFO              = "レビューを勧める内容";
	public const string REVIEW_WRITE             = "かく";
	public const string REVIEW_LATER             = "あとで";

    ////INFO
	public const string INFO                     = "お知らせ";
	/// <summary>
	/// Labels for the notices window; OLD_INFO holds a line break, so it spans two lines.
	/// </summary>
	public const string BACK                     = "もどる";
	public const string OLD_INFO                 = "過去の\nお知らせ";
	public const string DETAIL                   = "詳細";

	
	/// <summary>
	/// Exit confirmation for the whole app, separate from GAME_END.
	/// </summary>
	public const string APP_EXIT = "アプリを終了します。\nよろしいですか？";


	// 全部ダウンロード、、ばーじょんあっぷ
	public const string DATA_RENEW = "全てのダウンロードデータを消して\n再度ダウンロードを行います。\n動作が不安定な際に、ご利用ください。\nなお、プレイデータは引き継げますので\nご安心ください。\n\nデータの再取得を行いますか？\n\"はい\"を押すと再ダウンロードが始まります。\n※通信環境の良い場所で行ってください。\n";

	//セーブデータ送信中
	public const string SERVER_SAVE				 = "セーブデータをサーバーに保存中です。\n\nこのまましばらくお待ちください。\n\n完了前にアプリを落とした場合、\n\nセーブデータ破損の可能性があります。";

	//ＤＢ通信失敗
	public const string DB_ERROR_TITLE            = "エラー";
	/// <summary>
	/// Texts for failed server exchanges: DEFERRED and DUPLICATED cover a purchase waiting on a
	/// parent's approval or already sent to the parent, and RETRY and BACK differ in whether the
	/// player stays or goes back to the title.
	/// </summary>
	public const string DB_ERROR_CONNECT          = "通信に失敗しました。";
	public const string DB_ERROR_DEFERRED         = "親の承認待ちです。";
	public const string DB_ERROR_DUPLICATED       = "既に親へ購入申請しています。";
	public const string DB_ERROR_RETRY            = "通信に失敗しました。\n通信状態の良い場所で\nリトライしてください。";
	public const string DB_ERROR_BACK             = "通信エラーが発生しました。\nタイトルに戻ります。";
	/// <summary>
	/// A banner load failure also sends the player back to the title.
	/// </summary>
	public const string DB_ERROR_BANNER           = "バナーの読み込みに失敗しました。\nタイトルに戻ります。";
	public const string DB_ERROR_STR              = "無効な文字列が含まれています。";
	public const string DB_ERROR_ELSE             = "予期せぬエラーが発生しました。";
	public const string DB_ERROR_MAIL             = "入力されたメールアドレスは\n送信できません。";
    public const string DB_ERROR_LOGIN            = "ログインに失敗しました。";
	public const string DB_ERROR_REWARD           = "通信に失敗しました。\n通信状態の良い場所でメニュ\nー画面の「報酬再受取ボタン\n」を押して受け取ってくださ\nい。";
	public const string DB_ERROR_CODE             = "エラーコード";
	/// <summary>
	/// Tells the player the dialog will be shown again later.
	/// </summary>
	public const string DB_ERROR_ENTRY            = "通信に失敗しました。\n後で再度ダイアログが\n表示されます。";
	public const string DB_ERROR_MAINTE           = "メンテナンス中です。";

	//通信エラー
	public const string NET_ERROR_TITLE           = "通信に失敗しました。";
	/// <summary>
	/// Refers to a button labelled OK in half-width letters, unlike the full-width ＯＫ constants.
	/// </summary>
	public const string NET_ERROR_MSG             = "ゲームをプレイするには、\nデータの取得が必要です。\n電波環境の良いところで、\n「OK」を押してください。";
	/// <summary>
	/// Account reset notice saying the app will restart.
	/// </summary>
	public const string ERROR_SNO			=	"アカウントが初期化\nされました。\nアプリを再起動します";
	/// <summary>
	/// Says an error was corrected and the player goes back to the title.
	/// </summary>
	public const string ERROR_INIT          =	"エラーを修正したので\nタイトルに戻ります。";
	/// <summary>
	/// Says the invite-code bonus is handed over when the prologue is finished.
	/// </summary>
	public const string INVITE_CODE_END            = "プロローグ読了時に\n特典をお渡しします。";

	//G不足
	public const string ERROR_GIN                 = "Ｇが不足しています。購入してください。\n（未成年者の方は、購入前に保護者の許可を得てください。）";

	//期間外
	public const string ERROR_CAMP                = "期間外です。";

	//きゃらめい規約違反（５文字以上）
	public const string NAME_ERROR_OVER_STR       = "5文字以上に設定できません。";
	//きゃらめい規約違反（未入力）
	public const string NAME_ERROR_NULL_STR       = "苗字、名前は必ず入力して下さい。";
	//きゃらめい名前登録完了
	public const string NAME_ENTRY_END            = "苗字、名前を保存しました。";

	//スチル保存
	public const string INVALIDITY_STR            = "無効なURL";

	/////// メールアドレス登録
	//カテゴリー
	public const string MAIL_TITLE                = "メールアドレス登録案内";
	//登録案内文
	public const string MAIL_TEXT_STR             = "メールアドレスを登録すると、ストーリーと連動して\n彼からメールが届きます。";
	//メールアドレス自由入力欄
	public const string MAIL_ADDRESS_STR          = "あなたのメールアドレス";
	//メールマガジンチェックボックス
	public const string MAIL_MAGAZINE_STR         = "メールマガジン配信を希望します。";
	//メールアドレス送信ボタン
	public const string MAIL_ENTRY_STR            = "メールアドレス\n送信";
	//メールアドレス削除ボタン
	public const string MAIL_CANCEL_STR           = "メールアドレス\n登録解除";
	//メールアドレス送信完了
	public const string MAIL_ENTRY_DIALOG_STR     = "確認メールをお送りしました\n。メールの案内にしたがい、\n登録を完了させてください。";
	//メールアドレス削除完了
	public const string MAIL_CANCEL_DIALOG_STR    = "メールアドレスの登録を解除しました。";
	//入力ミスが起きた場合（空白）
	public const string MAIL_ERROR_DIALOG_STR     = "入力フォームにメールアドレスを\n入力してから登録してください。";

	//あなたの情報ボタン
	public const string YOU_INFO_MAIL_BTN_STR     = "引継ぎコード\n発行";

	//アカウント情報カテゴリー
	public const string OTHER_TITLE_STR           = "その他";

    //シルバー購入ウィンドウ
	public const string BUY_SILVER_TITLE          = "Ｇ購入";
	/// <summary>
	/// Prompt in the G purchase window; the next two are link labels for legally required notices
	/// on commerce and on payment, each split over two lines.
	/// </summary>
	public const string BUY_SILVER_TEXT           = "購入したいＧを選んでください。";
	public const string BUY_SILVER_SUPPORT        = "特定商取引法\nの表記";
	public const string BUY_MOENY_SUPPORT         = "資金決済法\nに基づく表示";

    //メインメニュー
	public const string STORY_MENU_TITLE          = "ストーリーメニュー";
    /// <summary>
    /// Caption marking a special price.
    /// </summary>
    public const string LIMIT_PRICE               = "特別価格";

	//パスポート関連
	public const string REWARD_NOW                = "今応募";
	/// <summary>
	/// Reward prompt choices (now, later) and the two outcomes: rewards received, or nothing to
	/// receive.
	/// </summary>
	public const string REWARD_AFTER              = "後で";
	public const string REWARD_OK                 = "報酬を受け取りました。";
	public const string REWARD_NG                 = "受け取り可能な報酬が\nありません。";

    //ガチャ前表示ページ
	public const string GACHA_LIST                = "内容一覧";
	/// <summary>
	/// Headings for the gacha pages, the collection top and the login bonus.
	/// </summary>
	public const string GACHA_LIST_TITLE          = "内容";
	public const string GACHA_TITLE1              = "ボイコレ　ボイスコレクション";
	public const string GACHA_TITLE2              = "ミニコレ　ミニエピソードコレクション";
	public const string GACHA_RESULT              = "獲得品";
	public const string COLLECTIO_TOP_TITLE       = "コレクション";
	public const string LOGIN_BONUS_TITLE         = "ログインボーナス";

    //ガチャ
	public const string GACHA_FREE_BUTTON_CAPTION          = "1日1回無料";
    public const string GACHA_TICKET_BUTTON_CAPTION        = "無料券1枚";
	/// <summary>
	/// Each {0} is filled with a cost. The one-, ten- and thirty-five-draw G captions share the
	/// same text, as do the two point captions, so they differ only by constant name.
	/// </summary>
	public const string GACHA_ONETIME_BUTTON_CAPTION       = "{0}Ｇ";
    public const string GACHA_TENTIME_BUTTON_CAPTION       = "{0}Ｇ";
    public const string GACHA_THIRTYFIVETIME_BUTTON_CAPTION       = "{0}Ｇ";
    public const string GACHA_POINTONETIME_BUTTON_CAPTION  = "{0}ポイント";
    public const string GACHA_POINTTENTIME_BUTTON_CAPTION  = "{0}ポイント";
	/// <summary>
	/// Not-enough-points notice, then the purchase question and the once-a-day limit message.
	/// </summary>
	public const string SHORT_POINT              = "ポイントが足りません";
	public const string BUY_GACHA                = "購入しますか？";
    public const string GACHA_ONE_DAY_ONLY       = "1日1回しか購入できません。";
    /// <summary>
    /// Suffix placed after a number of points gained, e.g. 50 followed by GET_PT.
    /// </summary>
    public const string GET_PT = "pt　獲得！！";

	//アイテム購入確認
	public const string ITEM_BUY_TICKET          = "{0}Gを消費して\n物語券{1}枚を\n購入します";
    /// <summary>
    /// {0} is the gacha name, here and in the ticket text below.
    /// </summary>
    public const string GACHA_BUY_FREE   = "無料で\n{0}を1回購入します";
    public const string GACHA_BUY_TICKET = "ボイコレ無料券を1枚消費して\n{0}を1回購入します";
    /// <summary>
    /// {0} is the G cost, {1} the gacha name and {2} the number of draws, e.g. 300, ミニコレ and 10.
    /// </summary>
    public const string GACHA_BUY_GIN    = "{0}Gを消費して\n{1}を{2}回購入します";
    /// <summary>
    /// The ALL variant drops the count; OTHER buys the remaining items and takes only the cost.
    /// </summary>
    public const string GACHA_BUY_GIN_ALL = "{0}Gを消費して\n{1}を全て購入します";
    public const string GACHA_BUY_GIN_OTHER = "{0}Gを消費して\n残りのアニメフィルム\nを全て購入します";
    /// <summary>
    /// Point version of GACHA_BUY_GIN with the same three placeholders.
    /// </summary>
    public const string GACHA_BUY_POINT  = "{0}ポイント消費して\n{1}を{2}回購入します";

	//思い出開放
	public const string MEMORIES_OPEN01         = "思い出開放";
	/// <summary>
	/// {0} names the place where the unlocked memory can be checked.
	/// </summary>
	public const string MEMORIES_OPEN02         = "思い出が開放されました。\n{0}から確認してみてくださいね。";
	/// <summary>
	/// {0} is the story finished; {1} and {2} describe what was unlocked.
	/// </summary>
	public const string MEMORIES_OPEN03         = "クリア：\n{0}　読了\n\n開放：\n{1}思い出　{2}";

	public const string STILL_SAVE_SUCCESS_TITLE = "端末に保存しました";
	/// <summary>
	/// Title and text after a still image is saved to the device; the FAILE pair covers failure and
	/// points to the inquiry entry in the menu.
	/// </summary>
	public const string STILL_SAVE_SUCCESS_TEXT = "スチルを\n端末に保存しました";

	public const string STILL_SAVE_FAILE_TITLE	= "保存に失敗しました";
	public const string STILL_SAVE_FAILE_TEXT	= "データ取得に失敗しました。\n運営チームへ\nお問い合わせください。\nメニュー＞その他\n＞お問い合わせ";


    /// <summary>
    /// Other-menu labels in display order, nine entries from index 0 (your info) to 8 (special
    /// event); readonly fixes the array reference, but entries can still be replaced.
    /// </summary>
    public static readonly string[] OTHER_MENU_STR = { "あなたの情報", "設定", "キャンペーン", "ＷＥＢ", "クレジット", "お問い合わせ", "端末移行", "ヘルプ", "特別イベント" };

    /// <summary>
    /// Five yen price labels, from ￥200 to ￥5400.
    /// </summary>
    public static readonly string[] MONEY_STR = { "￥200", "￥500", "￥1000", "￥1700", "￥5400" };

    //日付
    public const string EVENT_LOVE_POINT = "{0}モフ";
    /// <summary>
    /// Pieces for showing a period: a wave dash and まで (until).
    /// </summary>
    public const string EVENT_PERIOD01  = "～";
    public const string EVENT_PERIOD02  = "まで";
};
