/*
 * Maps the tag names written in script text to the integer values of the Type enumeration, which
 * other code switches on; ScriptSoundMng.TagType, for example, compares these values against its
 * SOUND_ members. TagType is a plain string switch, so names are case-sensitive and must match
 * exactly. An unknown name is logged and gives -1, which matches no member.
 */
using System.Collections.Generic;
using PrileLin;

namespace CyneVia
{
	public class ScriptTag
	{
		/// <summary>
		/// Values are implicit and run from 0 in declaration order, so each member's value is its
		/// position in the list. Inserting or reordering members shifts every later value and
		/// breaks any integer already stored or compared.
		/// </summary>
		public enum Type
		{
			SCRIPT_START,						// スクリプトの開始
			SCRIPT_END,							// スクリプトの終了
			DATA_ADD,							// データいれるよ
			DATA_START,							// データに入らったので解析するよ
			DATA_SELECT,						// スクリプトの読み込み
			DATA_CHANGE,						// スクリプトの変更
			TEXT_NAME,							// テキストネーム
			TEXT_PRINT,							// テキストプリント
			TEXT_CLEAR,							// テキストクリア
			GRA_FADE_IN,						// フェードイン
			GRA_FADE_OUT,						// フェードアウト
			GRA_WND_TYPE,						// ウィンドウタイプ
			GRA_WND_VISIBLE,					// ウィンドウ表示
			GRA_WND_NAME_VISIBLE,				// ウィンドウ名前表示
			GRA_WND_SHAKE,						// ウィンドウゆらす
			GRA_CHOICE_SELECT,					// 選択肢ボタン選択
			GET_CHOICE_NUMBER,					// 選択肢ボタン選択の番号取得
			GRA_BACK_COLOR,						// バック色
			GRA_BACK_VISIBLE,					// バックテクスチャ
			GRA_BG_VISIBLE,						// 背景表示
			GRA_BG_RENDER,						// 背景レンダー
			GRA_BG_SHAKE,						// 背景ゆらす
			GRA_BG_POS,							// 背景位置の設定
			GRA_BG_SCRL_SPEED,					// 背景スクロールスピード
			GRA_BG_SCRL_H,						// 背景の横スクロール
			GRA_BG_SCRL_V,						// 背景の縦スクロール
			GRA_BG_SCRL_XY,						// 背景の横縦スクロール
			GRA_CHARA_SELECT,					// キャラ選択
			GRA_CHARA_LOAD,						// キャラLoad
			GRA_CHARA_ID,						// キャラID
			GRA_CHARA_CLEAR,					// キャラ解放
			GRA_CHARA_VISIBLE,					// キャラ顔表示
			GRA_CHARA_CHEEK_VISIBLE,			// キャラ赤らめ表示
			GRA_CHARA_PRIO,						// キャラプライオリティ
			GRA_CHARA_PRIO_FRONT,				// キャラプライオリティ手前
			GRA_CHARA_PRIO_REAR,				// キャラプライオリティ奥
			GRA_CHARA_POS,						// キャラポジション
			GRA_CHARA_SPEED,					// キャラフレーム
			GRA_CHARA_MOVE,						// キャライージング移動
			GRA_CHARA_SIZE,						// キャラ拡大縮小
			GRA_CHARA_SHAKE,					// キャラゆらす
			GRA_CHARA_FACE_SELECT,				// キャラ表情選択
			GRA_CHARA_EMO_PLAY,					// キャラ感情再生
			GRA_CHARA_EMO_DELETE,				// キャラ感情表示
			GRA_CHARA_WAIT,						// キャラ状態待ち
			GRA_CHARA_NOTWAIT,					// キャラ状態待ちしない
			GRA_POP_WINDOW_FADE_IN,				// ポップアップフェードイン
			GRA_POP_WINDOW_FADE_OUT,			// ポップアップフェードアウト
			/// <summary>
			/// The SOUND_ members, 48 through 56, are the values handled by ScriptSoundMng.TagType.
			/// </summary>
			SOUND_BGM_SELECT,					// サウンドBGM選択
			SOUND_BGM_FI,						// サウンドBGMフェードイン.
			SOUND_BGM_FO,						// サウンドBGMフェードアウト.
			SOUND_BGM_CF,						// サウンドBGMクロスフェード.
			SOUND_BGM_STOP,						// サウンドBGM停止.
			SOUND_SE_PLAY,						// サウンドSE再生.
			SOUND_SE_STOP,						// サウンドSE停止.
			SOUND_VOICE_PLAY,					// サウンドVOICE再生.
			SOUND_VOICE_STOP,					// サウンドVOICE停止.
			RAND,								// ランダム取得
			EQUAL_,								// 代入
			PLUS_,								// 足し算
			MINUS_,								// 引き算
			GET_CHOICE_LABEL,					// ラベル取得
			STORY_END,							// ストーリー終了
			WAIT_TIME,							// 時間待ち
			WAIT_END,							// 終了待ち
			JUMP,								// ジャンプ
            /// <summary>
            /// LINK is the last member, with value 66; no member marks the count.
            /// </summary>
            LINK,                               // ストーリー境界線
		}

		private static Dictionary<string, int> ad;

		/// <summary>
		/// For example, "sound_bgmSelect" returns 48, the value of SOUND_BGM_SELECT, while
		/// "Sound_bgmSelect" differs in case and returns -1.
		/// </summary>
		public static int TagType(string type)
		{
			switch (type)
			{
				// The short names "start" and "end" map to the script start and end members.
				case "start": return (int)Type.SCRIPT_START;
				case "end": return (int)Type.SCRIPT_END;
				case "data_add": return (int)Type.DATA_ADD;
				case "data_start": return (int)Type.DATA_START;
				case "data_select": return (int)Type.DATA_SELECT;
				case "data_change": return (int)Type.DATA_CHANGE;
				case "text_name": return (int)Type.TEXT_NAME;
				case "text_print": return (int)Type.TEXT_PRINT;
				case "text_clear": return (int)Type.TEXT_CLEAR;
				// Tag names do not always spell their member names; "gra_FI" maps to GRA_FADE_IN,
				// so look up tags by string, not by member.
				case "gra_FI": return (int)Type.GRA_FADE_IN;
				case "gra_FO": return (int)Type.GRA_FADE_OUT;
				case "gra_windowType": return (int)Type.GRA_WND_TYPE;
				case "gra_windowVisible": return (int)Type.GRA_WND_VISIBLE;
				case "gra_windowNameVisible": return (int)Type.GRA_WND_NAME_VISIBLE;
				case "gra_windowShake": return (int)Type.GRA_WND_SHAKE;
				case "gra_choiceBtnSelect": return (int)Type.GRA_CHOICE_SELECT;
				// The "get_" prefix is used here and for the label tag, while the matching select
				// tag uses "gra_".
				case "get_choiceBtnNumber": return (int)Type.GET_CHOICE_NUMBER;
				case "gra_backColor": return (int)Type.GRA_BACK_COLOR;
				case "gra_backVisible": return (int)Type.GRA_BACK_VISIBLE;
				case "gra_bgVisible": return (int)Type.GRA_BG_VISIBLE;
				case "gra_bgRender": return (int)Type.GRA_BG_RENDER;
				case "gra_bgShake": return (int)Type.GRA_BG_SHAKE;
				case "gra_bgPos": return (int)Type.GRA_BG_POS;
				case "gra_bgScrlSpeed": return (int)Type.GRA_BG_SCRL_SPEED;
				case "gra_bgScrlH": return (int)Type.GRA_BG_SCRL_H;
				case "gra_bgScrlV": return (int)Type.GRA_BG_SCRL_V;
				case "gra_bgScrlXY": return (int)Type.GRA_BG_SCRL_XY;
				case "gra_charaSelect": return (int)Type.GRA_CHARA_SELECT;
				case "gra_charaLoad": return (int)Type.GRA_CHARA_LOAD;
				case "gra_charaID": return (int)Type.GRA_CHARA_ID;
				case "gra_charaClear": return (int)Type.GRA_CHARA_CLEAR;
				case "gra_charaVisible": return (int)Type.GRA_CHARA_VISIBLE;
				// "gra_cheekVisible" has no "chara" in its name but maps to
				// GRA_CHARA_CHEEK_VISIBLE.
				case "gra_cheekVisible": return (int)Type.GRA_CHARA_CHEEK_VISIBLE;
				// Cases need not follow enum order; this member is declared after GRA_CHARA_SHAKE
				// but is matched here.
				case "gra_charaFaceSelect": return (int)Type.GRA_CHARA_FACE_SELECT;
				case "gra_charaPrio": return (int)Type.GRA_CHARA_PRIO;
				case "gra_charaPrioFront": return (int)Type.GRA_CHARA_PRIO_FRONT;
				case "gra_charaPrioRear": return (int)Type.GRA_CHARA_PRIO_REAR;
				case "gra_charaPos": return (int)Type.GRA_CHARA_POS;
				// "gra_charaFrame" maps to GRA_CHARA_SPEED, not to a member named after frames.
				case "gra_charaFrame": return (int)Type.GRA_CHARA_SPEED;
				case "gra_charaMove": return (int)Type.GRA_CHARA_MOVE;
				case "gra_charaSize": return (int)Type.GRA_CHARA_SIZE;
				case "gra_charaShake": return (int)Type.GRA_CHARA_SHAKE;
				case "gra_charaEmoPlay": return (int)Type.GRA_CHARA_EMO_PLAY;
				case "gra_charaEmoDelete": return (int)Type.GRA_CHARA_EMO_DELETE;
				case "gra_charaWait": return (int)Type.GRA_CHARA_WAIT;
				case "gra_charaNotWait": return (int)Type.GRA_CHARA_NOTWAIT;
				case "gra_popupWinFI": return (int)Type.GRA_POP_WINDOW_FADE_IN;
				case "gra_popupWinFO": return (int)Type.GRA_POP_WINDOW_FADE_OUT;
				case "sound_bgmSelect": return (int)Type.SOUND_BGM_SELECT;
				case "sound_bgmFI": return (int)Type.SOUND_BGM_FI;
				case "sound_bgmFO": return (int)Type.SOUND_BGM_FO;
				case "sound_bgmCF": return (int)Type.SOUND_BGM_CF;
				case "sound_bgmStop": return (int)Type.SOUND_BGM_STOP;
				case "sound_sePlay": return (int)Type.SOUND_SE_PLAY;
				case "sound_seStop": return (int)Type.SOUND_SE_STOP;
				case "sound_voicePlay": return (int)Type.SOUND_VOICE_PLAY;
				case "sound_voiceStop": return (int)Type.SOUND_VOICE_STOP;
				case "rand": return (int)Type.RAND;
				// The arithmetic tags map to members with a trailing underscore: EQUAL_, PLUS_ and
				// MINUS_.
				case "equal": return (int)Type.EQUAL_;
				case "plus": return (int)Type.PLUS_;
				case "minus": return (int)Type.MINUS_;
				case "get_choiceBtnLabel": return (int)Type.GET_CHOICE_LABEL;
				// "storyEnd" is in camel case, unlike the underscored wait tags below it.
				case "storyEnd": return (int)Type.STORY_END;
				case "wait_time": return (int)Type.WAIT_TIME;
				case "wait_end": return (int)Type.WAIT_END;
				case "jump": return (int)Type.JUMP;
				case "link": return (int)Type.LINK;
				// The name is logged, and control leaves the switch and falls through to return
				// -1.
				default: NADebug.Log("not tag:" + type); break;
			}
			return -1;
		}
	}
}
