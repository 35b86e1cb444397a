/*
 * Declares the button-press callback type and, for each screen or dialog, an enum naming its
 * buttons. Members are numbered implicitly from 0, and each enum ends with Max, which equals the
 * count of members before it; for example, button_collection_base.Max is 5. Names such as btn_back
 * recur across enums with different values, so a value has meaning only together with its enum
 * type.
 */
namespace PrileLin
{
	/// <summary>
	/// ボタン押下時のコールバック
	/// </summary>
	public delegate void NAButtonFunc(NAButton obj);

	/// <summary>
	/// These enums are numbered separately from the same-suffix layout enums in LayOutDefine:
	/// btn_back is 0 here but 2 in layOut_collection_base, so casting between them lands on a
	/// different element.
	/// </summary>
	public enum button_collection_base
	{
		btn_back,
		btn_story,
		btn_anime,
		btn_voice,
		btn_anther,
		Max,
	}

	/// <summary>
	/// Only clc_btn01 is listed, so Max is 3, while layOut_collection_chara names clc_btn01 through
	/// clc_btn06.
	/// </summary>
	public enum button_collection_chara
	{
		arr_left,
		arr_right,
		clc_btn01,
		Max,
	}

	/// <summary>
	/// clc_tme has no suffix here, whereas the layout counterpart has clc_tme_01 to clc_tme_03.
	/// </summary>
	public enum button_collection_top
	{
		btn_back,
		arr_left,
		arr_right,
		clc_tme,
		clc_krm,
		clc_mzk,
		clc_group,
		Max,
	}

	public enum button_common_dialog
	{
		btn_dialog_01,
		Max,
	}

	public enum button_default
	{
		btn_ok,
		t_box_00,
		t_box_l,
		Max,
	}

	public enum button_dialog_banner
	{
		btn_dialog_01,
		banner_00,
		Max,
	}

	public enum button_dialog_event01
	{
		btn_dialog_ok,
		Max,
	}

	public enum button_dialog_info
	{
		btn_dialog_01,
		txtarea_title,
		txtarea_con,
		Max,
	}

	public enum button_dialog_info_new
	{
		btn_dialog_close,
		btn_dialog_info,
		txtarea_list_01,
		banner_01,
		Max,
	}

	public enum button_dialog_l
	{
		btn_dialog_01,
		Max,
	}

	public enum button_dialog_ll
	{
		btn_dialog_01,
		Max,
	}

	public enum button_dialog_login
	{
		btn_dialog_01,
		Max,
	}

	public enum button_dialog_mail
	{
		btn_dialog_01,
		txtbox_btn_m,
		txtbox_btn_c,
		btn_ui,
		Max,
	}

	public enum button_dialog_s
	{
		btn_dialog_01,
		Max,
	}

	public enum button_dialog_silver
	{
		btn_dialog_close,
		btn_dialog_info,
		btn_silver,
		btn_silver_waku_01,
		Max,
	}

	public enum button_dialog_txtlog
	{
		btn_dialog_01,
		scroll_bar,
		Max,
	}

	public enum button_download
	{
		btn_ok,
		Max,
	}

	public enum button_film
	{
		btn_back,
		btn_save,
		Max,
	}

	public enum button_gacha
	{
		btn_back,
		arr_left,
		arr_right,
		btn_s,
		btn_01,
		banner,
		btn_silver,
		btn_02,
		btn_03,
		collection,
		Max,
	}

	/// <summary>
	/// button_gacha_list and button_gacha_list_minicolle have identical members, so equal names
	/// carry equal values: help is 7 and Max is 8.
	/// </summary>
	public enum button_gacha_list
	{
		btn_back,
		arr_left,
		arr_right,
		btn_banner_01,
		btn_banner_02,
		btn_banner_03,
		btn_banner_04,
		help,
		Max,
	}

	public enum button_gacha_list_minicolle
	{
		btn_back,
		arr_left,
		arr_right,
		btn_banner_01,
		btn_banner_02,
		btn_banner_03,
		btn_banner_04,
		help,
		Max,
	}

	/// <summary>
	/// btn_mini_01_01 to btn_mini_03_03 take 9 to 17 here but 24 to 32 in layOut_gacha_minicolle;
	/// btn_04 follows them at 19.
	/// </summary>
	public enum button_gacha_minicolle
	{
		btn_back,
		arr_left,
		arr_right,
		btn_01,
		banner,
		btn_silver,
		btn_02,
		btn_03,
		collection,
		btn_mini_01_01,
		btn_mini_01_02,
		btn_mini_01_03,
		btn_mini_02_01,
		btn_mini_02_02,
		btn_mini_02_03,
		btn_mini_03_01,
		btn_mini_03_02,
		btn_mini_03_03,
		btn_mini_sample,
		btn_04,
		Max,
	}

	public enum button_gacha_result
	{
		btn_back,
		arr_left,
		arr_right,
		btn_g_01_01,
		btn_g_02_01,
		btn_g_03_01,
		btn_silver,
		btn_menu,
		Max,
	}

	public enum button_gacha_subject
	{
		arr_left,
		arr_right,
		btn_01_01,
		btn_back,
		btn_voice,
		btn_another,
		btn_02_01,
		Max,
	}

	/// <summary>
	/// Only NONE (0) and Max (1), the same shape as button_story_str_end.
	/// </summary>
	public enum button_loading
	{
		NONE,
		Max,
	}

	public enum button_other
	{
		btn_back,
		btn_01,
		Max,
	}

	public enum button_play_dialog
	{
		btn_back,
		btn_playback,
		btn_play,
		btn_playnext,
		btn_stop,
		Max,
	}

	public enum button_setting_dialog
	{
		btn_dialog_01,
		btn_maru_01,
		btn_low,
		btn_normal,
		btn_quick,
		btn_fast,
		Max,
	}

	public enum button_still
	{
		btn_back,
		btn_big,
		btn_small,
		btn_save,
		btn_close,
		Max,
	}

	public enum button_story_choice
	{
		btn_back,
		btn_tme_01,
		btn_pro,
		arr_left,
		arr_right,
		btn_event,
		Max,
	}

	public enum button_story_explanation
	{
		btn_back,
		btn_start_01,
		btn_next_01,
		btn_common_02,
		btn_silver,
		btn_common_03_r,
		btn_ticket_01,
		btn_end_01,
		btn_ticketbuy_01,
		btn_ticketread_01,
		story_chara,
		voice_sample1,
		voice_sample2_1,
		voice_sample2_2,
		voice_sample3_1,
		voice_sample3_2,
		voice_sample3_3,
		btn_memories,
		Max,
	}

	/// <summary>
	/// btn_back takes 0, so btn_start_01 to btn_start_30 get 1 to 30 and each suffix equals its
	/// value; btn_up is 31, btn_down 32, Max 33.
	/// </summary>
	public enum button_story_memories
	{
		btn_back,
		btn_start_01,
		btn_start_02,
		btn_start_03,
		btn_start_04,
		btn_start_05,
		btn_start_06,
		btn_start_07,
		btn_start_08,
		btn_start_09,
		btn_start_10,
		btn_start_11,
		btn_start_12,
		btn_start_13,
		btn_start_14,
		btn_start_15,
		btn_start_16,
		btn_start_17,
		btn_start_18,
		btn_start_19,
		btn_start_20,
		btn_start_21,
		btn_start_22,
		btn_start_23,
		btn_start_24,
		btn_start_25,
		btn_start_26,
		btn_start_27,
		btn_start_28,
		btn_start_29,
		btn_start_30,
		btn_up,
		btn_down,
		Max,
	}

	public enum button_story_menu
	{
		btn_back,
		btn_save,
		btn_setting,
		btn_record,
		btn_end,
		Max,
	}

	public enum button_story_str_end
	{
		NONE,
		Max,
	}

	/// <summary>
	/// NONE sits at 3 between real buttons, giving btn_renew 4 and btn_help 5; moving or removing
	/// NONE renumbers them.
	/// </summary>
	public enum button_title
	{
		btn_start,
		btn_yobi,
		btn_hsp,
		NONE,
		btn_renew,
		btn_help,
		Max,
	}

	public enum button_you_info
	{
		btn_ok,
		t_box_00,
		btn_mail,
		btn_silver,
		btn_back,
		Max,
	}
}
