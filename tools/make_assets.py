#!/usr/bin/env python3
# Makes what ships inside the app under Assets/: the .lda layouts (in the format that
# src/PrileLin/NAFile.cs LoadLayoutData reads), blank placeholder PNGs, silent sound effects and
# the font placeholder. Run from anywhere: python3 tools/make_assets.py
import os, re, struct, zlib

ROOT = os.path.join(os.path.dirname(os.path.abspath(__file__)), "..")
SA = os.path.join(ROOT, "Assets", "StreamingAssets")
RES = os.path.join(ROOT, "Assets", "Resources")

# Layouts read from the app with their textures as PNGs (NALayOut.FileLoad(..., true)); all the
# others take their texture from the download base as Texture/<name>.unity3d.
LOCAL = {"loading/loading", "dialog/common_dialog", "download/download", "title/title"}

BG, BAR, BACK, TITLE, SILVER = "0 0 1136 640", "0 0 1136 88", "8 8 140 72", "160 16 560 56", "936 12 192 64"
ARR_L, ARR_R, PAGE, FRAME = "8 276 72 96", "1056 276 72 96", "488 596 160 36", "168 60 800 520"

# One line per part, in the order of the screen's layOut_* enum: its enum name (checked, not
# stored), B (button) or M (mesh), x y w h on the 1136x640 screen. A button's var-int is its line
# number from 0. All parts of a layout share one blank texture, layout/<name>.
SPEC = {
"loading/loading": f"""bg_black M {BG}
txt_loa M 1040 544 64 64
txt_yomi M 1040 544 64 64
txt_dlg M 268 220 600 200
txt_string M 298 240 540 160""",
"dialog/common_dialog": f"""bg_black M 0 0 1 1
dialog_L M {FRAME}
btn_dialog_01 B 309 449 256 80
btn_dialog_02 B 571 449 256 80
btn_dialog_03 B 440 360 256 80
btn_dialog_04 B 440 540 256 80
txtarea_title M 208 80 720 56
txtarea_txt M 208 150 720 280
dialog_s M 268 170 600 300
txt_area M 298 190 540 170""",
"download/download": f"""ui_bg M {BG}
txtarea_title M 368 96 400 56
txtarea_dl M 468 300 200 40
btn_ok B 440 520 256 80
txtarea_mame M 168 390 800 100
mame_waku M 148 380 840 120
bar_in M 218 250 700 32
bar_waku M 208 244 720 44
img_tme M 880 160 223 432""",
"title/title": f"""bg_title M {BG}
title_image M 268 40 600 300
txt_js M 368 600 400 32
btn_start B 418 380 300 96
btn_op B 8 560 160 64
btn_yobi B 184 560 160 64
btn_hsp B 976 8 152 64
txt_is2 M 368 500 400 32
btn_renew B 800 560 160 64
btn_help B 968 560 160 64
txt_ver M 8 8 240 24
txt_id M 8 36 240 24""",
"dialog/dialog_event01": f"""bg_black M {BG}
dialog_L M {FRAME}
btn_dialog_ok B 309 470 256 80
btn_dialog_event B 571 470 256 80
img_event M 208 90 720 200
txtbox_01 M 208 300 340 48
ui_stamp_01 M 248 360 140 80
ui_stamp_02 M 408 360 140 80
ui_stamp_03 M 568 360 140 80
ui_stamp_04 M 728 360 140 80
text_stamp_01 M 248 440 140 24
text_stamp_02 M 408 440 140 24
text_stamp_03 M 568 440 140 24
text_stamp_04 M 728 440 140 24
txtbox_02 M 568 300 360 48""",
"menuinfo/dialog_ll": f"""bg_black M {BG}
dialog_L M {FRAME}
btn_dialog_m0 B 508 480 120 72
btn_dialog_m2 B 380 480 120 72
btn_dialog_m3 B 636 480 120 72
txtarea_title M 208 80 720 56
img_tme M 208 140 223 432
img_tme02 M 208 140 223 432
ui_hukidashi M 450 150 480 260
txtarea_01 M 470 170 440 100
txtarea_02 M 470 290 440 100""",
"dialog/dialog_info_new": f"""bg_black M {BG}
dialog_ll M 118 40 900 560
btn_dialog_close B 440 500 256 80
btn_dialog_info B 760 500 200 80
txtarea_title M 158 56 820 56
txtarea_day_01 M 158 124 160 40
txtarea_list_01 B 326 124 620 40
txtarea_day_02 M 158 172 160 40
txtarea_list_02 B 326 172 620 40
txtarea_day_03 M 158 220 160 40
txtarea_list_03 B 326 220 620 40
txtarea_day_04 M 158 268 160 40
txtarea_list_04 B 326 268 620 40
banner_01 B 188 330 760 70
banner_02 B 188 412 760 70""",
"dialog/dialog_info": f"""bg_black M {BG}
dialog_L M {FRAME}
btn_dialog_m B 184 480 120 64
btn_dialog_m0 B 312 480 120 64
btn_dialog_m1 B 440 480 120 64
btn_dialog_m2 B 568 480 120 64
btn_dialog_m3 B 696 480 120 64
txtarea_title B 208 80 720 48
txtarea_con B 208 140 720 320""",
"dialog/dialog_login": f"""bg_black M {BG}
dialog_L M 68 20 1000 600
btn_dialog_m0 B 440 540 256 72
txtbox_title M 108 32 920 48
img_tme M 88 100 223 432
img_tme02 M 88 100 223 432
txtbox_01 M 330 84 700 40
txtbox_02 M 330 488 700 40
ui_login_waku M 330 130 700 350
""" + "\n".join(f"ui_stamp_{p}{i + 1:02d} M {350 + i % 5 * 136} {140 + i // 5 * 112} 88 88" for p in ("", "02_") for i in range(15)),
"dialog/dialog_mail": f"""bg_black M {BG}
dialog_L M {FRAME}
btn_dialog_m0 B 440 490 256 72
btn_dialog_m3 B 700 250 220 64
txtbox_title M 208 80 720 48
txtbox_01 M 208 140 720 40
txtbox_02 M 208 190 720 40
txtbox_03 M 280 340 400 48
txtbox_btn_m B 208 250 480 64
txtbox_btn_c B 208 330 64 64
btn_ui B 700 330 220 56
icon_check M 208 330 64 64""",
"dialog/dialog_silver": f"""bg_black M {BG}
btn_silver B 880 0 240 36
dialog_ll M 118 40 900 560
btn_dialog_close B 440 520 256 72
btn_dialog_info B 150 520 160 64
btn_dialog_info_01 B 826 520 160 64
txtarea_title M 158 56 820 48
""" + "\n".join(f"{n}_{i + 1:02d} M {x} {120 + i * 72} {w} 64" for n, x, w in
	(("icon_silver", 170, 64), ("icon_voi", 240, 64), ("txtarea_g", 320, 200), ("txtarea_price", 540, 200)) for i in range(5)) + "\n"
	+ "\n".join(f"btn_silver_waku_{i + 1:02d} B 160 {120 + i * 72} 840 64" for i in range(5)) + """
txtarea_txt M 158 476 820 40""",
"collection/still": f"""still_01 M 0 0 1136 1136
title_bg M {BAR}
btn_back B {BACK}
btn_big B 776 8 110 72
btn_small B 894 8 110 72
btn_save B 1012 8 116 72
ui_name M 40 430 240 48
ui_serihu M 20 470 1096 160
btn_close B 1040 480 80 64
title M {TITLE}""",
"str_end/story_str_end": f"""bg_str_se M {BG}
txt_str M 268 200 600 120
str_chapter M 368 340 400 60""",
"gacha/gacha": f"""ui_bg M {BG}
title_bg M {BAR}
txtarea_title M {TITLE}
btn_back B {BACK}
arr_left B {ARR_L}
arr_right B {ARR_R}
txtbox_pagea M {PAGE}
sirohuda M 96 300 120 60
btn_s B 96 520 220 60
btn_silver B {SILVER}
ui_waku M 96 96 944 480
ui_waku_get M 600 470 430 60
icon_comp_01 M 600 100 430 110
btn_01 B 600 100 430 110
icon_comp_02 M 600 220 430 110
btn_02 B 600 220 430 110
icon_comp_03 M 600 340 430 110
btn_03 B 600 340 430 110
banner B 96 100 480 180
txtarea_txt M 96 300 480 150
ui_point_waku M 600 460 430 50
txtarea_pt M 610 466 200 40
txtarea_huda M 820 466 200 40
txtarea_get M 610 530 400 40
gacha_cmop M 340 460 220 50
ui_new_00 M 80 240 32 32
ui_new_01 M 1024 240 32 32
collection_btn B 340 520 220 60""",
"story/story_memories": f"""menu_bg M {BG}
btn_back B {BACK}
""" + "\n".join(f"btn_start_{i + 1:02d} B {96 + i % 5 * 188} {96 + i // 5 * 76} 180 68" for i in range(30)) + f"""
btn_up B 1048 100 80 80
btn_down B 1048 472 80 80
txtbox_00 M 96 560 944 40
txtbox_title M {TITLE}
""" + "\n".join(f"txtbox_story{i + 1} M 96 {96 + i * 76} 932 68" for i in range(6)) + f"""
dlg_bg M {FRAME}""",
"story_menu/dialog_txtlog": f"""bg_black M {BG}
btn_dialog_m0 B 440 560 256 64
ui_txt_waku M 248 72 640 480
ui_waku_upper M 248 60 640 24
ui_waku_under M 248 540 640 24
scroll_bar B 845 82 40 80""",
"collection/collection_chara": f"""ui_bg M 96 160 944 440
arr_left B 8 330 72 96
arr_right B 1056 330 72 96
""" + "\n".join(f"clc_btn{i + 1:02d} B {128 + i % 3 * 304} {168 + i // 3 * 216} 280 200" for i in range(6)) + "\n"
	+ "\n".join(f"ui_sam_{i:02d} M {128 + i % 3 * 304} {168 + i // 3 * 216} 280 160" for i in range(6)) + "\n"
	+ "\n".join(f"ui_new_{i:02d} M {368 + i % 3 * 304} {168 + i // 3 * 216} 40 40" for i in range(6)) + f"""
txtbox_pagea M {PAGE}
""" + "\n".join(f"txtbox_{i + 1:02d} M {128 + i % 3 * 304} {328 + i // 3 * 216} 280 40" for i in range(6)) + """
ui_new_12 M 40 300 32 32
ui_new_13 M 1064 300 32 32""",
"story/story_choice": f"""btn_back B {BACK}
btn_pro B 96 100 220 440
title_bg M {BAR}
arr_left B {ARR_L}
arr_right B {ARR_R}
""" + "\n".join(f"btn_chara_{i:02d} B {332 + i % 3 * 240} {100 + i // 3 * 228} 224 212" for i in range(6)) + "\n"
	+ "\n".join(f"ui_new_{i:02d} M {516 + i % 3 * 240} {100 + i // 3 * 228} 40 40" for i in range(6)) + """
ui_pop M 400 300 336 120
ui_pop_icon M 360 320 48 48
""" + "\n".join(f"icon_buy{n}_{i:02d} M {332 + x + i % 3 * 240} {272 + i // 3 * 228} 64 32" for i in range(6) for n, x in (("", 0), ("_n", 80))) + f"""
txtbox_pagea M {PAGE}
txtbox_title M {TITLE}
ui_new_left M 8 240 32 32
ui_new_right M 1096 240 32 32
btn_event B 800 556 240 64""",
"story_menu/story_menu": f"""ui_bg M {BG}
title_bg M {BAR}
btn_back B {BACK}
btn_save B 368 140 400 80
btn_setting B 368 240 400 80
btn_record B 368 340 400 80
btn_end B 368 440 400 80
txtarea_title M {TITLE}""",
"story_menu/setting_dialog": f"""bg_black M {BG}
dialog_L M {FRAME}
btn_dialog_m0 B 440 500 256 72
txtarea_title M 208 76 720 48
txt_bgm M 208 186 200 48
txt_bgm0 M 208 266 200 48
txt_voice M 208 348 200 48
txt_out M 208 420 200 48
bg_bar_01 M 430 202 480 16
btn_maru_01 B 406 186 48 48
bg_bar_03 M 430 364 480 16
btn_maru_03 B 406 348 48 48
bg_bar_02 M 430 282 480 16
btn_maru_02 B 406 266 48 48
btn_low B 430 420 110 56
btn_normal B 550 420 110 56
btn_quick B 670 420 110 56
btn_fast B 790 420 110 56""",
"menu/menu": f"""menu_bg M {BG}
btn_title B {BACK}
btn_main B 96 110 460 200
btn_another B 580 110 460 200
btn_shop1 B 96 330 300 90
btn_shop2 B 412 330 300 90
btn_s_play B 728 330 312 90
btn_s_recomend B 96 540 176 80
btn_s_news B 284 540 176 80
btn__s_collection B 472 540 176 80
btn__s_another B 660 540 176 80
btn_silver B {SILVER}
ui_new_main M 516 110 40 40
ui_new_another1 M 1000 110 40 40
ui_new_shop1 M 356 330 40 40
ui_new_shop2 M 672 330 40 40
ui_new_play M 1000 330 40 40
ui_new_recomend M 232 540 40 40
ui_new_news M 420 540 40 40
ui_new_collection M 608 540 40 40
ui_new_another2 M 796 540 40 40
ui_new_silver M 1088 12 40 40
ui_pop M 400 230 336 100
ui_pop_icon M 360 240 48 48
banner_01 B 96 436 944 96""",
"gacha/gacha_subject": f"""ui_bg M {BG}
title_bg M {BAR}
txtbox_title M {TITLE}
arr_left B {ARR_L}
arr_right B {ARR_R}
""" + "\n".join(f"btn_{k + 1:02d}_{i + 1:02d} B {96 + i % 3 * 316} {100 + i // 3 * 230 + k * 168} 300 {160 if k == 0 else 48}" for i in range(6) for k in range(2)) + "\n"
	+ "\n".join(f"ui_sam_{i:02d} M {96 + i % 3 * 316} {100 + i // 3 * 230} 300 120" for i in range(6)) + f"""
txtbox_pagea M {PAGE}
""" + "\n".join(f"txtbox_{i + 1:02d} M {96 + i % 3 * 316} {220 + i // 3 * 230} 300 40" for i in range(6)) + f"""
btn_back B {BACK}
btn_voice B 600 12 160 64
btn_another B 776 12 160 64""",
"gacha/gacha_result": f"""ui_bg M {BG}
title_bg M {BAR}
btn_back B {BACK}
arr_left B {ARR_L}
arr_right B {ARR_R}
""" + "\n".join(f"btn_g_{k + 1:02d}_{i + 1:02d} B {96 + i % 3 * 316 + k * 102} {280 + i // 3 * 240} 96 48" for i in range(6) for k in range(3)) + "\n"
	+ "\n".join(f"ui_new_{i:02d} M {356 + i % 3 * 316} {100 + i // 3 * 240} 40 40" for i in range(6)) + f"""
txtbox_pagea M {PAGE}
txtbox_title M {TITLE}
btn_silver B {SILVER}
btn_menu B 760 12 160 64
ui_pt_waku M 96 576 400 56
txtbox_pt M 106 586 180 36
txtbox_huda M 296 586 180 36
txtbox_getpt M 700 586 300 36
""" + "\n".join(f"sam_tme_{i + 1:02d} M {96 + i % 3 * 316} {100 + i // 3 * 240} 300 140" for i in range(6)) + "\n"
	+ "\n".join(f"txtbox_{i + 1:02d} M {96 + i % 3 * 316} {240 + i // 3 * 240} 300 36" for i in range(6)),
"collection/collection_base": f"""ui_bg M {BG}
title_bg M {BAR}
btn_back B {BACK}
btn_story B 200 96 180 56
btn_anime B 390 96 180 56
btn_voice B 580 96 180 56
btn_anther B 770 96 180 56
txtbox_title M {TITLE}
new1 M 348 96 32 32
new2 M 538 96 32 32
new3 M 728 96 32 32
new4 M 918 96 32 32""",
"you_info/you_info": f"""ui_bg M {BG}
title_bg M {BAR}
txtbox_title M {TITLE}
btn_back B {BACK}
btn_mail B 96 440 300 80
ui_name M 96 110 600 150
btn_ok B 420 300 200 72
t_box_00 B 120 160 260 64
t_box_01 B 400 160 260 64
txt_id M 96 96 400 40
btn_silver B {SILVER}
ui_pt_waku M 720 110 320 150
txt_cord M 420 440 400 80
ui_waku_01 M 420 440 400 80
ui_waku_02 M 720 280 320 100
txtbox M 96 540 944 60
txtbox_pt M 740 130 280 40
txtbox_huda M 740 190 280 40
ui_name0 M 96 110 600 150""",
"collection/collection_top": f"""ui_bg M {BG}
title_bg M {BAR}
btn_back B {BACK}
arr_left B {ARR_L}
arr_right B {ARR_R}
""" + "\n".join(f"{n} B {96 + i % 3 * 316} {100 + i // 3 * 240} 300 220" for i, n in
	enumerate(("clc_tme_01", "clc_krm", "clc_mzk", "clc_tme_02", "clc_tme_03", "clc_group"))) + "\n"
	+ "\n".join(f"ui_new_{i:02d} M {356 + i % 3 * 316} {100 + i // 3 * 240} 40 40" for i in range(6)) + f"""
txtbox_pagea M {PAGE}
txtbox_title M {TITLE}
ui_new_06 M 8 240 32 32
ui_new_07 M 1096 240 32 32""",
"default/default": f"""ui_bg M {BG}
txt_title M 268 40 600 60
ui_name M 168 130 800 160
ui_code M 168 320 800 120
btn_ok B 440 500 256 80
t_box_00 B 240 190 300 64
t_box_01 B 596 190 300 64
t_box_l B 368 360 400 64
txt_id M 168 450 800 40""",
"story/story_explanation": f"""btn_back B {BACK}
title_bg M {BAR}
ui_arasuzi M 600 100 520 120
ui_profile M 600 230 520 220
story_chara M 96 96 480 460
voice_sample1 B 825 234 120 60
voice_sample2_1 B 620 240 120 60
voice_sample2_2 B 620 320 120 60
voice_sample3_1 B 760 320 120 60
voice_sample3_2 B 900 320 120 60
voice_sample3_3 B 900 400 120 60
btn_start_01 B 96 480 200 64
btn_next_01 B 312 480 200 64
btn_common_03_l B 528 480 200 64
btn_common_03_r B 744 480 200 64
btn_ticket_01 B 96 560 200 64
btn_end_01 B 312 560 200 64
btn_ticketbuy_01 B 528 560 200 64
btn_ticketread_01 B 744 560 200 64
ui_common_icon_01 M 540 440 80 32
ui_common_icon_02 M 760 440 80 32
ui_common_icon_03 M 960 440 80 32
btn_silver B {SILVER}
txtbox_00 M 610 110 500 100
txtbox_01 M 610 240 500 200
txtbox_title M {TITLE}
ui_limit_01 M 960 560 80 32
ui_limit_02 M 1040 560 80 32
ui_unopened M 96 96 480 460
text_unopened1 M 120 200 400 40
text_unopened2 M 120 260 400 40
text_unopened3 M 120 320 400 40
ui_sale M 960 600 80 32
btn_memories B 960 480 160 64
ui_new_00 M 1080 470 40 40""",
"play_dialog/play_dialog": f"""up_black M {BG}
up_black2 M {BAR}
up_black3 M 0 552 1136 88
btn_back B {BACK}
btn_playback B 328 560 96 72
btn_play B 440 560 96 72
btn_stop B 552 560 96 72
btn_playnext B 664 560 96 72
ui_under M 0 552 1136 88
still M 168 96 800 450
txtbox_title M {TITLE}
chara M 368 96 400 450""",
"gacha/gacha_minicolle": f"""ui_bg M {BG}
txtarea_title M {TITLE}
btn_back B {BACK}
arr_left B {ARR_L}
arr_right B {ARR_R}
txtbox_pagea M {PAGE}
sirohuda M 820 580 120 50
banner_left M 96 100 400 150
btn_silver B {SILVER}
ui_waku M 96 96 944 480
ui_waku_get M 950 580 80 50
""" + "\n".join(f"btn_{i + 1:02d} B 600 {100 + i * 120} 430 110" for i in range(4)) + """
banner B 96 100 400 150
txtarea_txt M 96 540 150 40
ui_point_waku M 600 580 200 50
txtarea_get M 610 586 180 36
gacha_cmop M 260 500 220 50
gacha_cmop02 M 260 500 220 50
ui_new_00 M 80 240 32 32
ui_new_01 M 1024 240 32 32
collection_btn B 260 560 220 60
""" + "\n".join(f"btn_mini_{r + 1:02d}_{c + 1:02d} B {96 + c * 136} {260 + r * 72} 128 64" for r in range(3) for c in range(3)) + """
btn_mini_sample B 96 480 128 56
""" + "\n".join(f"capter_{r + 1:02d}_{c + 1:02d} M {96 + c * 136} {260 + r * 72} 36 24" for r in range(3) for c in range(3)),
"gacha/gacha_list": f"""ui_bg M {BG}
title_bg M {BAR}
btn_back B {BACK}
arr_left B {ARR_L}
arr_right B {ARR_R}
ui_new_left M 8 240 32 32
ui_new_right M 1096 240 32 32
txtbox_pagea M {PAGE}
""" + "\n".join(f"btn_banner_{i + 1:02d} B {96 + i % 2 * 484} {100 + i // 2 * 240} 460 220\nicon_comp_{i + 1:02d} M {96 + i % 2 * 484} {100 + i // 2 * 240} 120 60" for i in range(4)) + f"""
txtarea_title M {TITLE}
""" + "\n".join(f"ui_new_{i:02d} M {516 + i % 2 * 484} {100 + i // 2 * 240} 40 40" for i in range(4)) + f"""
help B {SILVER}""",
"other/other": f"""ui_bg M {BG}
title_bg M {BAR}
btn_back B {BACK}
""" + "\n".join(f"{n} B {96 + i % 3 * 316} {110 + i // 3 * 150} 300 120" for i, n in
	enumerate(("btn_01", "btn_02", "btn_03", "btn_06", "btn_05", "btn_04", "btn_07", "btn_08", "btn_09"))) + f"""
txtbox_title M {TITLE}""",
}
SPEC["gacha/gacha_list_minicolle"] = SPEC["gacha/gacha_list"]
for i in range(4):
	SPEC[f"play_dialog/play_dialog{i:02d}"] = SPEC["play_dialog/play_dialog"]


def enum(src, name):
	m = re.search(r"enum\s+" + name + r"\s*\{(.*?)\}", src, re.S)
	body = re.sub(r"//.*", "", m.group(1)) if m else ""
	return [w.split("=")[0].strip() for w in body.split(",") if w.strip() and w.split("=")[0].strip() != "Max"]


def png(path, w, h):
	# Blank opaque white RGBA image; only the header's size matters to the game.
	raw = (b"\0" + b"\xff" * (w * 4)) * h
	chunk = lambda t, d: struct.pack(">I", len(d)) + t + d + struct.pack(">I", zlib.crc32(t + d))
	write(path, b"\x89PNG\r\n\x1a\n" + chunk(b"IHDR", struct.pack(">IIBBBBB", w, h, 8, 6, 0, 0, 0))
		+ chunk(b"IDAT", zlib.compress(raw, 9)) + chunk(b"IEND", b""))


def write(path, data):
	os.makedirs(os.path.dirname(path), exist_ok=True)
	with open(path, "wb") as f:
		f.write(data)


def main():
	src = "".join(open(os.path.join(ROOT, "src", "PrileLin", f), encoding="utf-8-sig").read()
		for f in ("LayOutDefine.cs", "ButtonDefine.cs", "tmp.cs"))
	for path, text in sorted(SPEC.items()):
		base = os.path.basename(path)
		kind = base.rstrip("0123456789") if base.startswith("play_dialog") else base
		parts = [l.split() for l in text.strip().splitlines()]
		names = [p[0] for p in parts]
		assert names == enum(src, "layOut_" + kind), path + ": parts differ from layOut_" + kind
		rects = [(n, k, *map(int, r)) for n, k, *r in parts]
		buttons = [r for r in rects if r[1] == "B"]
		for i, a in enumerate(buttons):
			for b in buttons[i + 1:]:
				assert a[2] + a[4] <= b[2] or b[2] + b[4] <= a[2] or a[3] + a[5] <= b[3] or b[3] + b[5] <= a[3], f"{path}: {a[0]} overlaps {b[0]}"
		# Button records in the order of the button_* enum, then the buttons it doesn't name.
		records = enum(src, "button_" + kind)
		records += [b[0] for b in buttons if b[0] not in records]
		tex = "layout/" + kind
		out = struct.pack("<iii", 1, len(rects), len(records))
		out += struct.pack("<Bi", 0, len(tex.encode())) + tex.encode()
		for n, k, x, y, pw, ph in rects:
			depth = 0 if pw >= 1136 and ph >= 640 else 1 if pw >= 600 or ph >= 400 else 2 if k == "B" else 3
			# Texture name (gives the textureID), posY, posX, rotate, depth, size x/y, UV offset x/y,
			# divisions x/y, scale x/y, depth test on (0), button record (-1 for a plain mesh).
			out += struct.pack("<i", len(tex.encode())) + tex.encode()
			out += struct.pack("<iihBhhhhhhddBh", y, x, 0, depth, pw, ph, 0, 0, 1, 1, 1.0, 1.0, 0, records.index(n) if k == "B" else -1)
		for _ in records:
			out += struct.pack("<Bhhhh", 1, 0, 0, 0, 0)
		write(os.path.join(SA, "ui", path + ".lda"), out)
		if path in LOCAL:
			png(os.path.join(SA, "Texture", tex + ".png"), max(16, max(r[4] for r in rects)), max(16, max(r[5] for r in rects)))
	for name in ("001", "003", "004", "005", "007", "008", "011"):
		# Eight silent MPEG-1 layer III frames (64 kbit/s, 44.1 kHz, mono): about 0.2 s.
		write(os.path.join(SA, "sound", "se", "kamisama_se" + name + ".mp3"), (b"\xff\xfb\x50\xc0" + b"\0" * 204) * 8)
	png(os.path.join(RES, "Splash", "iPhone_splash_h_640.png"), 960, 640)
	png(os.path.join(RES, "Splash", "iPhone_splash_h_1136.png"), 1136, 640)
	png(os.path.join(RES, "Texture", "Common", "common.png"), 1024, 1024)
	png(os.path.join(RES, "Texture", "Common", "emotion.png"), 512, 512)
	write(os.path.join(RES, "Font", "FOT-SeuratPro-M.otf"), b"")


main()
