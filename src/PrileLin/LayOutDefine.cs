/*
 * Lists the elements of each screen's or dialog's layout as enum members counted from 0, with Max
 * as the member count. Because of the order, inserting an element shifts every value after it.
 * Several enums lay numbered families out in fixed strides, so a value can be computed from its
 * suffix, as traced in the comments below.
 */
namespace PrileLin
{
	public enum layOut_collection_base
	{
		ui_bg,
		title_bg,
		btn_back,
		btn_story,
		btn_anime,
		btn_voice,
		btn_anther,
		txtbox_title,
		new1,
		new2,
		new3,
		new4,
		Max,
	}

	/// <summary>
	/// Blocks of six: clc_btn01 to 06 are 3 to 8, ui_sam_00 to 05 are 9 to 14, ui_new_00 to 05 are
	/// 15 to 20, txtbox_01 to 06 are 22 to 27; ui_new_12 and ui_new_13 follow at 28 and 29.
	/// </summary>
	public enum layOut_collection_chara
	{
		ui_bg,
		arr_left,
		arr_right,
		clc_btn01,
		clc_btn02,
		clc_btn03,
		clc_btn04,
		clc_btn05,
		clc_btn06,
		ui_sam_00,
		ui_sam_01,
		ui_sam_02,
		ui_sam_03,
		ui_sam_04,
		ui_sam_05,
		ui_new_00,
		ui_new_01,
		ui_new_02,
		ui_new_03,
		ui_new_04,
		ui_new_05,
		txtbox_pagea,
		txtbox_01,
		txtbox_02,
		txtbox_03,
		txtbox_04,
		txtbox_05,
		txtbox_06,
		ui_new_12,
		ui_new_13,
		Max,
	}

	/// <summary>
	/// clc_tme_01 is 5, but clc_tme_02 and clc_tme_03 come after clc_krm and clc_mzk at 8 and 9, so
	/// the three are not contiguous.
	/// </summary>
	public enum layOut_collection_top
	{
		ui_bg,
		title_bg,
		btn_back,
		arr_left,
		arr_right,
		clc_tme_01,
		clc_krm,
		clc_mzk,
		clc_tme_02,
		clc_tme_03,
		clc_group,
		ui_new_00,
		ui_new_01,
		ui_new_02,
		ui_new_03,
		ui_new_04,
		ui_new_05,
		txtbox_pagea,
		txtbox_title,
		ui_new_06,
		ui_new_07,
		Max,
	}

	public enum layOut_common_dialog
	{
		bg_black,
		dialog_L,
		btn_dialog_01,
		btn_dialog_02,
		btn_dialog_03,
		btn_dialog_04,
		txtarea_title,
		txtarea_txt,
		dialog_s,
		txt_area,
		Max,
	}

	public enum layOut_default
	{
		ui_bg,
		txt_title,
		ui_name,
		ui_code,
		btn_ok,
		t_box_00,
		t_box_01,
		t_box_l,
		txt_id,
		Max,
	}

	public enum layOut_dialog_banner
	{
		bg_black,
		dialog_L,
		btn_dialog_01,
		btn_dialog_02,
		btn_dialog_03,
		txtarea_title,
		banner_00,
		banner_01,
		Max,
	}

	/// <summary>
	/// text_stamp_N sits four above ui_stamp_N: the stamps are 6 to 9 and their texts 10 to 13.
	/// </summary>
	public enum layOut_dialog_event01
	{
		bg_black,
		dialog_L,
		btn_dialog_ok,
		btn_dialog_event,
		img_event,
		txtbox_01,
		ui_stamp_01,
		ui_stamp_02,
		ui_stamp_03,
		ui_stamp_04,
		text_stamp_01,
		text_stamp_02,
		text_stamp_03,
		text_stamp_04,
		txtbox_02,
		Max,
	}

	public enum layOut_dialog_info
	{
		bg_black,
		dialog_L,
		btn_dialog_m,
		btn_dialog_m0,
		btn_dialog_m1,
		btn_dialog_m2,
		btn_dialog_m3,
		txtarea_title,
		txtarea_con,
		Max,
	}

	/// <summary>
	/// Day and list fields alternate: txtarea_day_0N is 3+2N and txtarea_list_0N is 4+2N, so day_03
	/// is 9 and list_03 is 10.
	/// </summary>
	public enum layOut_dialog_info_new
	{
		bg_black,
		dialog_ll,
		btn_dialog_close,
		btn_dialog_info,
		txtarea_title,
		txtarea_day_01,
		txtarea_list_01,
		txtarea_day_02,
		txtarea_list_02,
		txtarea_day_03,
		txtarea_list_03,
		txtarea_day_04,
		txtarea_list_04,
		banner_01,
		banner_02,
		Max,
	}

	public enum layOut_dialog_l
	{
		bg_black,
		dialog_L,
		btn_dialog_01,
		btn_dialog_02,
		btn_dialog_03,
		txtarea_title,
		txtarea_txt,
		Max,
	}

	public enum layOut_dialog_ll
	{
		bg_black,
		dialog_L,
		btn_dialog_m0,
		btn_dialog_m2,
		btn_dialog_m3,
		txtarea_title,
		img_tme,
		img_tme02,
		ui_hukidashi,
		txtarea_01,
		txtarea_02,
		Max,
	}

	/// <summary>
	/// ui_stamp_N is 8+N (9 to 23) and ui_stamp_02_N is 23+N (24 to 38), which gives Max 39.
	/// </summary>
	public enum layOut_dialog_login
	{
		bg_black,
		dialog_L,
		btn_dialog_m0,
		txtbox_title,
		img_tme,
		img_tme02,
		txtbox_01,
		txtbox_02,
		ui_login_waku,
		ui_stamp_01,
		ui_stamp_02,
		ui_stamp_03,
		ui_stamp_04,
		ui_stamp_05,
		ui_stamp_06,
		ui_stamp_07,
		ui_stamp_08,
		ui_stamp_09,
		ui_stamp_10,
		ui_stamp_11,
		ui_stamp_12,
		ui_stamp_13,
		ui_stamp_14,
		ui_stamp_15,
		ui_stamp_02_01,
		ui_stamp_02_02,
		ui_stamp_02_03,
		ui_stamp_02_04,
		ui_stamp_02_05,
		ui_stamp_02_06,
		ui_stamp_02_07,
		ui_stamp_02_08,
		ui_stamp_02_09,
		ui_stamp_02_10,
		ui_stamp_02_11,
		ui_stamp_02_12,
		ui_stamp_02_13,
		ui_stamp_02_14,
		ui_stamp_02_15,
		Max,
	}

	public enum layOut_dialog_mail
	{
		bg_black,
		dialog_L,
		btn_dialog_m0,
		btn_dialog_m3,
		txtbox_title,
		txtbox_01,
		txtbox_02,
		txtbox_03,
		txtbox_btn_m,
		txtbox_btn_c,
		btn_ui,
		icon_check,
		Max,
	}

	public enum layOut_dialog_s
	{
		bg_black,
		dialog_s,
		txt_area,
		btn_dialog_01,
		btn_dialog_02,
		btn_dialog_03,
		Max,
	}

	/// <summary>
	/// Five-slot groups start at 7, 12, 17, 22 and 27 for icon_silver, icon_voi, txtarea_g,
	/// txtarea_price and btn_silver_waku; slot k is the group's start plus k-1, so txtarea_price_03
	/// is 24.
	/// </summary>
	public enum layOut_dialog_silver
	{
		bg_black,
		btn_silver,
		dialog_ll,
		btn_dialog_close,
		btn_dialog_info,
		btn_dialog_info_01,
		txtarea_title,
		icon_silver_01,
		icon_silver_02,
		icon_silver_03,
		icon_silver_04,
		icon_silver_05,
		icon_voi_01,
		icon_voi_02,
		icon_voi_03,
		icon_voi_04,
		icon_voi_05,
		txtarea_g_01,
		txtarea_g_02,
		txtarea_g_03,
		txtarea_g_04,
		txtarea_g_05,
		txtarea_price_01,
		txtarea_price_02,
		txtarea_price_03,
		txtarea_price_04,
		txtarea_price_05,
		btn_silver_waku_01,
		btn_silver_waku_02,
		btn_silver_waku_03,
		btn_silver_waku_04,
		btn_silver_waku_05,
		txtarea_txt,
		Max,
	}

	public enum layOut_dialog_txtlog
	{
		bg_black,
		btn_dialog_m0,
		ui_txt_waku,
		ui_waku_upper,
		ui_waku_under,
		scroll_bar,
		Max,
	}

	public enum layOut_download
	{
		ui_bg,
		txtarea_title,
		txtarea_dl,
		btn_ok,
		txtarea_mame,
		mame_waku,
		bar_in,
		bar_waku,
		img_tme,
		Max,
	}

	public enum layOut_film
	{
		film_bg,
		title_bg,
		btn_back,
		btn_save,
		film_00,
		txtbox_title,
		txt_js,
		Max,
	}

	public enum layOut_gacha
	{
		ui_bg,
		title_bg,
		txtarea_title,
		btn_back,
		arr_left,
		arr_right,
		txtbox_pagea,
		sirohuda,
		btn_s,
		btn_silver,
		ui_waku,
		ui_waku_get,
		icon_comp_01,
		btn_01,
		icon_comp_02,
		btn_02,
		icon_comp_03,
		btn_03,
		banner,
		txtarea_txt,
		ui_point_waku,
		txtarea_pt,
		txtarea_huda,
		txtarea_get,
		gacha_cmop,
		ui_new_00,
		ui_new_01,
		collection_btn,
		Max,
	}

	/// <summary>
	/// Banners and completion icons alternate: btn_banner_0N is 6+2N and icon_comp_0N is 7+2N, so
	/// banner_03 is 12 and its icon 13; layOut_gacha_list_minicolle repeats these values.
	/// </summary>
	public enum layOut_gacha_list
	{
		ui_bg,
		title_bg,
		btn_back,
		arr_left,
		arr_right,
		ui_new_left,
		ui_new_right,
		txtbox_pagea,
		btn_banner_01,
		icon_comp_01,
		btn_banner_02,
		icon_comp_02,
		btn_banner_03,
		icon_comp_03,
		btn_banner_04,
		icon_comp_04,
		txtarea_title,
		ui_new_00,
		ui_new_01,
		ui_new_02,
		ui_new_03,
		help,
		Max,
	}

	public enum layOut_gacha_list_minicolle
	{
		ui_bg,
		title_bg,
		btn_back,
		arr_left,
		arr_right,
		ui_new_left,
		ui_new_right,
		txtbox_pagea,
		btn_banner_01,
		icon_comp_01,
		btn_banner_02,
		icon_comp_02,
		btn_banner_03,
		icon_comp_03,
		btn_banner_04,
		icon_comp_04,
		txtarea_title,
		ui_new_00,
		ui_new_01,
		ui_new_02,
		ui_new_03,
		help,
		Max,
	}

	/// <summary>
	/// btn_mini_01_01 to 03_03 are 24 to 32 and capter_01_01 to 03_03 are 34 to 42, so capter_X_Y
	/// is btn_mini_X_Y plus 10.
	/// </summary>
	public enum layOut_gacha_minicolle
	{
		ui_bg,
		txtarea_title,
		btn_back,
		arr_left,
		arr_right,
		txtbox_pagea,
		sirohuda,
		banner_left,
		btn_silver,
		ui_waku,
		ui_waku_get,
		btn_01,
		btn_02,
		btn_03,
		btn_04,
		banner,
		txtarea_txt,
		ui_point_waku,
		txtarea_get,
		gacha_cmop,
		gacha_cmop02,
		ui_new_00,
		ui_new_01,
		collection_btn,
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
		capter_01_01,
		capter_01_02,
		capter_01_03,
		capter_02_01,
		capter_02_02,
		capter_02_03,
		capter_03_01,
		capter_03_02,
		capter_03_03,
		Max,
	}

	/// <summary>
	/// The second suffix varies slowest: btn_g_XX_YY is 5 + (YY-1)*3 + (XX-1), so btn_g_02_03 is 12
	/// and btn_g_03_06 is 22; Max is 49.
	/// </summary>
	public enum layOut_gacha_result
	{
		ui_bg,
		title_bg,
		btn_back,
		arr_left,
		arr_right,
		btn_g_01_01,
		btn_g_02_01,
		btn_g_03_01,
		btn_g_01_02,
		btn_g_02_02,
		btn_g_03_02,
		btn_g_01_03,
		btn_g_02_03,
		btn_g_03_03,
		btn_g_01_04,
		btn_g_02_04,
		btn_g_03_04,
		btn_g_01_05,
		btn_g_02_05,
		btn_g_03_05,
		btn_g_01_06,
		btn_g_02_06,
		btn_g_03_06,
		ui_new_00,
		ui_new_01,
		ui_new_02,
		ui_new_03,
		ui_new_04,
		ui_new_05,
		txtbox_pagea,
		txtbox_title,
		btn_silver,
		btn_menu,
		ui_pt_waku,
		txtbox_pt,
		txtbox_huda,
		txtbox_getpt,
		sam_tme_01,
		sam_tme_02,
		sam_tme_03,
		sam_tme_04,
		sam_tme_05,
		sam_tme_06,
		txtbox_01,
		txtbox_02,
		txtbox_03,
		txtbox_04,
		txtbox_05,
		txtbox_06,
		Max,
	}

	/// <summary>
	/// Two columns: btn_XX_YY is 5 + (YY-1)*2 + (XX-1), so btn_02_03 is 10; btn_back, btn_voice and
	/// btn_another come last at 30 to 32.
	/// </summary>
	public enum layOut_gacha_subject
	{
		ui_bg,
		title_bg,
		txtbox_title,
		arr_left,
		arr_right,
		btn_01_01,
		btn_02_01,
		btn_01_02,
		btn_02_02,
		btn_01_03,
		btn_02_03,
		btn_01_04,
		btn_02_04,
		btn_01_05,
		btn_02_05,
		btn_01_06,
		btn_02_06,
		ui_sam_00,
		ui_sam_01,
		ui_sam_02,
		ui_sam_03,
		ui_sam_04,
		ui_sam_05,
		txtbox_pagea,
		txtbox_01,
		txtbox_02,
		txtbox_03,
		txtbox_04,
		txtbox_05,
		txtbox_06,
		btn_back,
		btn_voice,
		btn_another,
		Max,
	}

	public enum layOut_loading
	{
		bg_black,
		txt_loa,
		txt_yomi,
		txt_dlg,
		txt_string,
		Max,
	}

	/// <summary>
	/// Each badge from ui_new_main (12) to ui_new_silver (21) sits 10 above its button, from
	/// btn_main (2) to btn_silver (11), as long as both blocks keep the same order.
	/// </summary>
	public enum layOut_menu
	{
		menu_bg,
		btn_title,
		btn_main,
		btn_another,
		btn_shop1,
		btn_shop2,
		btn_s_play,
		btn_s_recomend,
		btn_s_news,
		btn__s_collection,
		btn__s_another,
		btn_silver,
		ui_new_main,
		ui_new_another1,
		ui_new_shop1,
		ui_new_shop2,
		ui_new_play,
		ui_new_recomend,
		ui_new_news,
		ui_new_collection,
		ui_new_another2,
		ui_new_silver,
		ui_pop,
		ui_pop_icon,
		banner_01,
		Max,
	}
}
