/*
 * Numbers the elements of eleven screen and dialog layouts, one enum per layout. In each enum the
 * members run from 0 without gaps, and the final Max equals the number of members before it. That
 * lets Max size an array indexed by that layout's members. The enums do not refer to one another.
 * Shared names such as btn_back or txtbox_title have different values in different enums.
 */
namespace PrileLin
{
	/// <summary>
	/// Indices follow declaration order rather than the digits in the names: btn_06 is 6, btn_05 is
	/// 7 and btn_04 is 8.
	/// </summary>
	public enum layOut_other
	{
		ui_bg = 0,
		title_bg = 1,
		btn_back = 2,
		btn_01 = 3,
		btn_02 = 4,
		btn_03 = 5,
		btn_06 = 6,
		btn_05 = 7,
		btn_04 = 8,
		btn_07 = 9,
		btn_08 = 10,
		btn_09 = 11,
		txtbox_title = 12,
		/// <summary>
		/// Values are written out explicitly, so a new member needs its own number, and Max must be
		/// raised to stay equal to the member count.
		/// </summary>
		Max = 13
	}

	public enum layOut_play_dialog
	{
		up_black = 0,
		up_black2 = 1,
		up_black3 = 2,
		btn_back = 3,
		btn_playback = 4,
		btn_play = 5,
		btn_stop = 6,
		btn_playnext = 7,
		ui_under = 8,
		still = 9,
		txtbox_title = 10,
		chara = 11,
		Max = 12
	}

	public enum layOut_setting_dialog
	{
		bg_black = 0,
		dialog_L = 1,
		btn_dialog_m0 = 2,
		txtarea_title = 3,
		txt_bgm = 4,
		txt_bgm0 = 5,
		txt_voice = 6,
		txt_out = 7,
		/// <summary>
		/// Each bg_bar is followed by the btn_maru with the same suffix, but the pairs run 01, 03,
		/// 02, so bg_bar_02 is 12 and btn_maru_02 is 13.
		/// </summary>
		bg_bar_01 = 8,
		btn_maru_01 = 9,
		bg_bar_03 = 10,
		btn_maru_03 = 11,
		bg_bar_02 = 12,
		btn_maru_02 = 13,
		btn_low = 14,
		btn_normal = 15,
		btn_quick = 16,
		btn_fast = 17,
		Max = 18
	}

	public enum layOut_still
	{
		still_01 = 0,
		title_bg = 1,
		btn_back = 2,
		btn_big = 3,
		btn_small = 4,
		btn_save = 5,
		ui_name = 6,
		ui_serihu = 7,
		btn_close = 8,
		title = 9,
		Max = 10
	}

	public enum layOut_story_choice
	{
		btn_back = 0,
		btn_pro = 1,
		title_bg = 2,
		arr_left = 3,
		arr_right = 4,
		/// <summary>
		/// btn_chara_0k is 5 + k and ui_new_0k is 11 + k, so the two entries for slot k are always
		/// 6 apart; for k = 2 that gives 7 and 13.
		/// </summary>
		btn_chara_00 = 5,
		btn_chara_01 = 6,
		btn_chara_02 = 7,
		btn_chara_03 = 8,
		btn_chara_04 = 9,
		btn_chara_05 = 10,
		ui_new_00 = 11,
		ui_new_01 = 12,
		ui_new_02 = 13,
		ui_new_03 = 14,
		ui_new_04 = 15,
		ui_new_05 = 16,
		ui_pop = 17,
		ui_pop_icon = 18,
		/// <summary>
		/// Buy icons interleave with their _n partners, so icon_buy_0k is 19 + 2k and icon_buy_n_0k
		/// is 20 + 2k; for k = 3 that gives 25 and 26.
		/// </summary>
		icon_buy_00 = 19,
		icon_buy_n_00 = 20,
		icon_buy_01 = 21,
		icon_buy_n_01 = 22,
		icon_buy_02 = 23,
		icon_buy_n_02 = 24,
		icon_buy_03 = 25,
		icon_buy_n_03 = 26,
		icon_buy_04 = 27,
		icon_buy_n_04 = 28,
		icon_buy_05 = 29,
		icon_buy_n_05 = 30,
		txtbox_pagea = 31,
		txtbox_title = 32,
		ui_new_left = 33,
		ui_new_right = 34,
		btn_event = 35,
		Max = 36
	}

	public enum layOut_story_explanation
	{
		btn_back = 0,
		title_bg = 1,
		ui_arasuzi = 2,
		ui_profile = 3,
		story_chara = 4,
		voice_sample1 = 5,
		voice_sample2_1 = 6,
		voice_sample2_2 = 7,
		voice_sample3_1 = 8,
		voice_sample3_2 = 9,
		voice_sample3_3 = 10,
		btn_start_01 = 11,
		btn_next_01 = 12,
		btn_common_03_l = 13,
		btn_common_03_r = 14,
		btn_ticket_01 = 15,
		btn_end_01 = 16,
		btn_ticketbuy_01 = 17,
		btn_ticketread_01 = 18,
		ui_common_icon_01 = 19,
		ui_common_icon_02 = 20,
		ui_common_icon_03 = 21,
		btn_silver = 22,
		txtbox_00 = 23,
		txtbox_01 = 24,
		txtbox_title = 25,
		ui_limit_01 = 26,
		ui_limit_02 = 27,
		ui_unopened = 28,
		text_unopened1 = 29,
		text_unopened2 = 30,
		text_unopened3 = 31,
		ui_sale = 32,
		btn_memories = 33,
		ui_new_00 = 34,
		Max = 35
	}

	public enum layOut_story_memories
	{
		menu_bg = 0,
		btn_back = 1,
		/// <summary>
		/// btn_start_NN equals NN + 1 because menu_bg and btn_back take 0 and 1; for example,
		/// btn_start_15 is 16.
		/// </summary>
		btn_start_01 = 2,
		btn_start_02 = 3,
		btn_start_03 = 4,
		btn_start_04 = 5,
		btn_start_05 = 6,
		btn_start_06 = 7,
		btn_start_07 = 8,
		btn_start_08 = 9,
		btn_start_09 = 10,
		btn_start_10 = 11,
		btn_start_11 = 12,
		btn_start_12 = 13,
		btn_start_13 = 14,
		btn_start_14 = 15,
		btn_start_15 = 16,
		btn_start_16 = 17,
		btn_start_17 = 18,
		btn_start_18 = 19,
		btn_start_19 = 20,
		btn_start_20 = 21,
		btn_start_21 = 22,
		btn_start_22 = 23,
		btn_start_23 = 24,
		btn_start_24 = 25,
		btn_start_25 = 26,
		btn_start_26 = 27,
		btn_start_27 = 28,
		btn_start_28 = 29,
		btn_start_29 = 30,
		btn_start_30 = 31,
		btn_up = 32,
		btn_down = 33,
		txtbox_00 = 34,
		txtbox_title = 35,
		/// <summary>
		/// txtbox_storyN is 35 + N, so txtbox_story1 is 36 and txtbox_story6 is 41.
		/// </summary>
		txtbox_story1 = 36,
		txtbox_story2 = 37,
		txtbox_story3 = 38,
		txtbox_story4 = 39,
		txtbox_story5 = 40,
		txtbox_story6 = 41,
		dlg_bg = 42,
		Max = 43
	}

	public enum layOut_story_menu
	{
		ui_bg = 0,
		title_bg = 1,
		btn_back = 2,
		btn_save = 3,
		btn_setting = 4,
		btn_record = 5,
		btn_end = 6,
		txtarea_title = 7,
		Max = 8
	}

	public enum layOut_story_str_end
	{
		bg_str_se = 0,
		txt_str = 1,
		str_chapter = 2,
		Max = 3
	}

	public enum layOut_title
	{
		bg_title = 0,
		title_image = 1,
		txt_js = 2,
		btn_start = 3,
		btn_op = 4,
		btn_yobi = 5,
		btn_hsp = 6,
		txt_is2 = 7,
		btn_renew = 8,
		btn_help = 9,
		txt_ver = 10,
		txt_id = 11,
		Max = 12
	}

	public enum layOut_you_info
	{
		ui_bg = 0,
		title_bg = 1,
		txtbox_title = 2,
		btn_back = 3,
		btn_mail = 4,
		ui_name = 5,
		btn_ok = 6,
		t_box_00 = 7,
		t_box_01 = 8,
		txt_id = 9,
		btn_silver = 10,
		ui_pt_waku = 11,
		txt_cord = 12,
		ui_waku_01 = 13,
		ui_waku_02 = 14,
		txtbox = 15,
		txtbox_pt = 16,
		txtbox_huda = 17,
		ui_name0 = 18,
		/// <summary>
		/// Max is 19, one past ui_name0, which sits last at 18 rather than next to ui_name at 5.
		/// </summary>
		Max = 19
	}
}
