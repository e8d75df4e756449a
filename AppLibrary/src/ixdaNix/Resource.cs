#pragma warning disable 1591

namespace ixdaNix {
public partial class Resource {
        public partial class Drawable {
			public const int Accessory = 2130838000;
			public const int Add = 2130838001;
			public const int ArrowRight = 2130838002;
			public const int Dropbox = 2130838003;
			public const int Folder = 2130838004;
			public const int Icon_Continue_Single = 2130838005;
			public const int ListBackgroundStarsGreen = 2130838006;
			public const int NewSettingsButtonBlueStyle = 2130838007;
			public const int NewSettingsButtonGreenStyle = 2130838008;
			public const int NewSettingsButtonGreyStyle = 2130838009;
			public const int NewSettingsButtonRedStyle = 2130838010;
			public const int NewTransitionalBackground = 2130838011;
			public const int TabCounterDrawable = 2130838012;
			public const int answer_32 = 2130838013;
			public const int app_menu_drawings_active = 2130838014;
			public const int arrowMedium = 2130838015;
			public const int blueIconCameraTransparantv1_kleiner_borders = 2130838016;
			public const int blueiconpeninkleekleur = 2130838017;
			public const int discount = 2130838018;
			public const int dottedline = 2130838019;
			public const int drawing_folder = 2130838020;
			public const int flash = 2130838021;
			public const int flash_auto = 2130838022;
			public const int flash_off = 2130838023;
			public const int header_background = 2130838024;
			public const int header_background_alternate = 2130838025;
			public const int ic_folder_2 = 2130838026;
			public const int ic_settings_white_24dp = 2130838027;
			public const int icn_alert_bell = 2130838028;
			public const int icn_arrow_right = 2130838029;
			public const int icn_function = 2130838030;
			public const int icon_lists_header = 2130838031;
			public const int icon_scheme = 2130838032;
			public const int location_32 = 2130838033;
			public const int login_password = 2130838034;
			public const int notification_icon = 2130838035;
			public const int plan_selector_check = 2130838036;
			public const int right_arrow = 2130838037;
			public const int right_arrow_small = 2130838038;
			public const int right_arrow_small_disabled = 2130838039;
			public const int stariconspurple = 2130838040;
			public const int systems1_blue_tint = 2130838041;
			public const int upload_Icon = 2130838042;
			public const int username = 2130838043;
			public const int video_flag = 2130838044;
            // aapt resource value: 0x7f020000
            public const int abc_ab_share_pack_mtrl_alpha = 2130837504;
            
            // aapt resource value: 0x7f020001
            public const int abc_action_bar_item_background_material = 2130837505;
            
            // aapt resource value: 0x7f020002
            public const int abc_btn_borderless_material = 2130837506;
            
            // aapt resource value: 0x7f020003
            public const int abc_btn_check_material = 2130837507;
            
            // aapt resource value: 0x7f020004
            public const int abc_btn_check_to_on_mtrl_000 = 2130837508;
            
            // aapt resource value: 0x7f020005
            public const int abc_btn_check_to_on_mtrl_015 = 2130837509;
            
            // aapt resource value: 0x7f020006
            public const int abc_btn_colored_material = 2130837510;
            
            // aapt resource value: 0x7f020007
            public const int abc_btn_default_mtrl_shape = 2130837511;
            
            // aapt resource value: 0x7f020008
            public const int abc_btn_radio_material = 2130837512;
            
            // aapt resource value: 0x7f020009
            public const int abc_btn_radio_to_on_mtrl_000 = 2130837513;
            
            // aapt resource value: 0x7f02000a
            public const int abc_btn_radio_to_on_mtrl_015 = 2130837514;
            
            // aapt resource value: 0x7f02000b
            public const int abc_btn_switch_to_on_mtrl_00001 = 2130837515;
            
            // aapt resource value: 0x7f02000c
            public const int abc_btn_switch_to_on_mtrl_00012 = 2130837516;
            
            // aapt resource value: 0x7f02000d
            public const int abc_cab_background_internal_bg = 2130837517;
            
            // aapt resource value: 0x7f02000e
            public const int abc_cab_background_top_material = 2130837518;
            
            // aapt resource value: 0x7f02000f
            public const int abc_cab_background_top_mtrl_alpha = 2130837519;
            
            // aapt resource value: 0x7f020010
            public const int abc_control_background_material = 2130837520;
            
            // aapt resource value: 0x7f020011
            public const int abc_dialog_material_background = 2130837521;
            
            // aapt resource value: 0x7f020012
            public const int abc_edit_text_material = 2130837522;
            
            // aapt resource value: 0x7f020013
            public const int abc_ic_ab_back_material = 2130837523;
            
            // aapt resource value: 0x7f020014
            public const int abc_ic_arrow_drop_right_black_24dp = 2130837524;
            
            // aapt resource value: 0x7f020015
            public const int abc_ic_clear_material = 2130837525;
            
            // aapt resource value: 0x7f020016
            public const int abc_ic_commit_search_api_mtrl_alpha = 2130837526;
            
            // aapt resource value: 0x7f020017
            public const int abc_ic_go_search_api_material = 2130837527;
            
            // aapt resource value: 0x7f020018
            public const int abc_ic_menu_copy_mtrl_am_alpha = 2130837528;
            
            // aapt resource value: 0x7f020019
            public const int abc_ic_menu_cut_mtrl_alpha = 2130837529;
            
            // aapt resource value: 0x7f02001a
            public const int abc_ic_menu_overflow_material = 2130837530;
            
            // aapt resource value: 0x7f02001b
            public const int abc_ic_menu_paste_mtrl_am_alpha = 2130837531;
            
            // aapt resource value: 0x7f02001c
            public const int abc_ic_menu_selectall_mtrl_alpha = 2130837532;
            
            // aapt resource value: 0x7f02001d
            public const int abc_ic_menu_share_mtrl_alpha = 2130837533;
            
            // aapt resource value: 0x7f02001e
            public const int abc_ic_search_api_material = 2130837534;
            
            // aapt resource value: 0x7f02001f
            public const int abc_ic_star_black_16dp = 2130837535;
            
            // aapt resource value: 0x7f020020
            public const int abc_ic_star_black_36dp = 2130837536;
            
            // aapt resource value: 0x7f020021
            public const int abc_ic_star_black_48dp = 2130837537;
            
            // aapt resource value: 0x7f020022
            public const int abc_ic_star_half_black_16dp = 2130837538;
            
            // aapt resource value: 0x7f020023
            public const int abc_ic_star_half_black_36dp = 2130837539;
            
            // aapt resource value: 0x7f020024
            public const int abc_ic_star_half_black_48dp = 2130837540;
            
            // aapt resource value: 0x7f020025
            public const int abc_ic_voice_search_api_material = 2130837541;
            
            // aapt resource value: 0x7f020026
            public const int abc_item_background_holo_dark = 2130837542;
            
            // aapt resource value: 0x7f020027
            public const int abc_item_background_holo_light = 2130837543;
            
            // aapt resource value: 0x7f020028
            public const int abc_list_divider_material = 2130837544;
            
            // aapt resource value: 0x7f020029
            public const int abc_list_divider_mtrl_alpha = 2130837545;
            
            // aapt resource value: 0x7f02002a
            public const int abc_list_focused_holo = 2130837546;
            
            // aapt resource value: 0x7f02002b
            public const int abc_list_longpressed_holo = 2130837547;
            
            // aapt resource value: 0x7f02002c
            public const int abc_list_pressed_holo_dark = 2130837548;
            
            // aapt resource value: 0x7f02002d
            public const int abc_list_pressed_holo_light = 2130837549;
            
            // aapt resource value: 0x7f02002e
            public const int abc_list_selector_background_transition_holo_dark = 2130837550;
            
            // aapt resource value: 0x7f02002f
            public const int abc_list_selector_background_transition_holo_light = 2130837551;
            
            // aapt resource value: 0x7f020030
            public const int abc_list_selector_disabled_holo_dark = 2130837552;
            
            // aapt resource value: 0x7f020031
            public const int abc_list_selector_disabled_holo_light = 2130837553;
            
            // aapt resource value: 0x7f020032
            public const int abc_list_selector_holo_dark = 2130837554;
            
            // aapt resource value: 0x7f020033
            public const int abc_list_selector_holo_light = 2130837555;
            
            // aapt resource value: 0x7f020034
            public const int abc_menu_hardkey_panel_mtrl_mult = 2130837556;
            
            // aapt resource value: 0x7f020035
            public const int abc_popup_background_mtrl_mult = 2130837557;
            
            // aapt resource value: 0x7f020036
            public const int abc_ratingbar_indicator_material = 2130837558;
            
            // aapt resource value: 0x7f020037
            public const int abc_ratingbar_material = 2130837559;
            
            // aapt resource value: 0x7f020038
            public const int abc_ratingbar_small_material = 2130837560;
            
            // aapt resource value: 0x7f020039
            public const int abc_scrubber_control_off_mtrl_alpha = 2130837561;
            
            // aapt resource value: 0x7f02003a
            public const int abc_scrubber_control_to_pressed_mtrl_000 = 2130837562;
            
            // aapt resource value: 0x7f02003b
            public const int abc_scrubber_control_to_pressed_mtrl_005 = 2130837563;
            
            // aapt resource value: 0x7f02003c
            public const int abc_scrubber_primary_mtrl_alpha = 2130837564;
            
            // aapt resource value: 0x7f02003d
            public const int abc_scrubber_track_mtrl_alpha = 2130837565;
            
            // aapt resource value: 0x7f02003e
            public const int abc_seekbar_thumb_material = 2130837566;
            
            // aapt resource value: 0x7f02003f
            public const int abc_seekbar_tick_mark_material = 2130837567;
            
            // aapt resource value: 0x7f020040
            public const int abc_seekbar_track_material = 2130837568;
            
            // aapt resource value: 0x7f020041
            public const int abc_spinner_mtrl_am_alpha = 2130837569;
            
            // aapt resource value: 0x7f020042
            public const int abc_spinner_textfield_background_material = 2130837570;
            
            // aapt resource value: 0x7f020043
            public const int abc_switch_thumb_material = 2130837571;
            
            // aapt resource value: 0x7f020044
            public const int abc_switch_track_mtrl_alpha = 2130837572;
            
            // aapt resource value: 0x7f020045
            public const int abc_tab_indicator_material = 2130837573;
            
            // aapt resource value: 0x7f020046
            public const int abc_tab_indicator_mtrl_alpha = 2130837574;
            
            // aapt resource value: 0x7f020047
            public const int abc_text_cursor_material = 2130837575;
            
            // aapt resource value: 0x7f020048
            public const int abc_text_select_handle_left_mtrl_dark = 2130837576;
            
            // aapt resource value: 0x7f020049
            public const int abc_text_select_handle_left_mtrl_light = 2130837577;
            
            // aapt resource value: 0x7f02004a
            public const int abc_text_select_handle_middle_mtrl_dark = 2130837578;
            
            // aapt resource value: 0x7f02004b
            public const int abc_text_select_handle_middle_mtrl_light = 2130837579;
            
            // aapt resource value: 0x7f02004c
            public const int abc_text_select_handle_right_mtrl_dark = 2130837580;
            
            // aapt resource value: 0x7f02004d
            public const int abc_text_select_handle_right_mtrl_light = 2130837581;
            
            // aapt resource value: 0x7f02004e
            public const int abc_textfield_activated_mtrl_alpha = 2130837582;
            
            // aapt resource value: 0x7f02004f
            public const int abc_textfield_default_mtrl_alpha = 2130837583;
            
            // aapt resource value: 0x7f020050
            public const int abc_textfield_search_activated_mtrl_alpha = 2130837584;
            
            // aapt resource value: 0x7f020051
            public const int abc_textfield_search_default_mtrl_alpha = 2130837585;
            
            // aapt resource value: 0x7f020052
            public const int abc_textfield_search_material = 2130837586;
            
            // aapt resource value: 0x7f020053
            public const int abc_vector_test = 2130837587;
            
            // aapt resource value: 0x7f020054
            public const int avd_hide_password = 2130837588;
            
            // aapt resource value: 0x7f0201fa
            public const int avd_hide_password_1 = 2130837994;
            
            // aapt resource value: 0x7f0201fb
            public const int avd_hide_password_2 = 2130837995;
            
            // aapt resource value: 0x7f0201fc
            public const int avd_hide_password_3 = 2130837996;
            
            // aapt resource value: 0x7f020055
            public const int avd_show_password = 2130837589;
            
            // aapt resource value: 0x7f0201fd
            public const int avd_show_password_1 = 2130837997;
            
            // aapt resource value: 0x7f0201fe
            public const int avd_show_password_2 = 2130837998;
            
            // aapt resource value: 0x7f0201ff
            public const int avd_show_password_3 = 2130837999;
            
            // aapt resource value: 0x7f020056
            public const int background = 2130837590;
            
            // aapt resource value: 0x7f020057
            public const int background_navigation_drawer = 2130837591;
            
            // aapt resource value: 0x7f020058
            public const int background_section = 2130837592;
            
            // aapt resource value: 0x7f020059
            public const int background_section_nwp = 2130837593;
            
            // aapt resource value: 0x7f02005a
            public const int background_transitional_animated_edit_text = 2130837594;
            
            // aapt resource value: 0x7f02005b
            public const int border_black = 2130837595;
            
            // aapt resource value: 0x7f02005c
            public const int border_grey = 2130837596;
            
            // aapt resource value: 0x7f02005d
            public const int border_white = 2130837597;
            
            // aapt resource value: 0x7f02005e
            public const int btn_camera_close_selector = 2130837598;
            
            // aapt resource value: 0x7f02005f
            public const int btn_camera_multiple_selector = 2130837599;
            
            // aapt resource value: 0x7f020060
            public const int btn_camera_multiple_selector_nwp = 2130837600;
            
            // aapt resource value: 0x7f020061
            public const int btn_camera_selector = 2130837601;
            
            // aapt resource value: 0x7f020062
            public const int btn_camera_turn = 2130837602;
            
            // aapt resource value: 0x7f020063
            public const int btn_camera_turn_selector = 2130837603;
            
            // aapt resource value: 0x7f020064
            public const int btn_camera_turn_touched = 2130837604;
            
            // aapt resource value: 0x7f020065
            public const int btn_cancel = 2130837605;
            
            // aapt resource value: 0x7f020066
            public const int btn_cancel_touched = 2130837606;
            
            // aapt resource value: 0x7f020067
            public const int btn_flash_auto = 2130837607;
            
            // aapt resource value: 0x7f020068
            public const int btn_flash_off = 2130837608;
            
            // aapt resource value: 0x7f020069
            public const int btn_flash_on = 2130837609;
            
            // aapt resource value: 0x7f02006a
            public const int btn_green_new_off = 2130837610;
            
            // aapt resource value: 0x7f02006b
            public const int btn_green_new_on = 2130837611;
            
            // aapt resource value: 0x7f02006c
            public const int btn_green_new_selector = 2130837612;
            
            // aapt resource value: 0x7f02006d
            public const int btn_img_switch_multiple = 2130837613;
            
            // aapt resource value: 0x7f02006e
            public const int btn_img_switch_multiple_nwp = 2130837614;
            
            // aapt resource value: 0x7f02006f
            public const int btn_img_switch_single = 2130837615;
            
            // aapt resource value: 0x7f020070
            public const int btn_img_switch_single_nwp = 2130837616;
            
            // aapt resource value: 0x7f020071
            public const int btn_multiimage_off = 2130837617;
            
            // aapt resource value: 0x7f020072
            public const int btn_multiimage_on = 2130837618;
            
            // aapt resource value: 0x7f020073
            public const int btn_takepicture_off = 2130837619;
            
            // aapt resource value: 0x7f020074
            public const int btn_takepicture_off_nwp = 2130837620;
            
            // aapt resource value: 0x7f020075
            public const int btn_takepicture_on = 2130837621;
            
            // aapt resource value: 0x7f020076
            public const int circle = 2130837622;
            
            // aapt resource value: 0x7f020077
            public const int circle_texture = 2130837623;
            
            // aapt resource value: 0x7f020078
            public const int common_full_open_on_phone = 2130837624;
            
            // aapt resource value: 0x7f020079
            public const int common_google_signin_btn_icon_dark = 2130837625;
            
            // aapt resource value: 0x7f02007a
            public const int common_google_signin_btn_icon_dark_focused = 2130837626;
            
            // aapt resource value: 0x7f02007b
            public const int common_google_signin_btn_icon_dark_normal = 2130837627;
            
            // aapt resource value: 0x7f02007c
            public const int common_google_signin_btn_icon_dark_normal_background = 2130837628;
            
            // aapt resource value: 0x7f02007d
            public const int common_google_signin_btn_icon_disabled = 2130837629;
            
            // aapt resource value: 0x7f02007e
            public const int common_google_signin_btn_icon_light = 2130837630;
            
            // aapt resource value: 0x7f02007f
            public const int common_google_signin_btn_icon_light_focused = 2130837631;
            
            // aapt resource value: 0x7f020080
            public const int common_google_signin_btn_icon_light_normal = 2130837632;
            
            // aapt resource value: 0x7f020081
            public const int common_google_signin_btn_icon_light_normal_background = 2130837633;
            
            // aapt resource value: 0x7f020082
            public const int common_google_signin_btn_text_dark = 2130837634;
            
            // aapt resource value: 0x7f020083
            public const int common_google_signin_btn_text_dark_focused = 2130837635;
            
            // aapt resource value: 0x7f020084
            public const int common_google_signin_btn_text_dark_normal = 2130837636;
            
            // aapt resource value: 0x7f020085
            public const int common_google_signin_btn_text_dark_normal_background = 2130837637;
            
            // aapt resource value: 0x7f020086
            public const int common_google_signin_btn_text_disabled = 2130837638;
            
            // aapt resource value: 0x7f020087
            public const int common_google_signin_btn_text_light = 2130837639;
            
            // aapt resource value: 0x7f020088
            public const int common_google_signin_btn_text_light_focused = 2130837640;
            
            // aapt resource value: 0x7f020089
            public const int common_google_signin_btn_text_light_normal = 2130837641;
            
            // aapt resource value: 0x7f02008a
            public const int common_google_signin_btn_text_light_normal_background = 2130837642;
            
            // aapt resource value: 0x7f02008b
            public const int corner_radius = 2130837643;
            
            // aapt resource value: 0x7f02008c
            public const int corner_radius_grey = 2130837644;
            
            // aapt resource value: 0x7f02008d
            public const int corner_rectangle = 2130837645;
            
            // aapt resource value: 0x7f02008e
            public const int corner_top_right_white = 2130837646;
            
            // aapt resource value: 0x7f02008f
            public const int default_scroll_handle_bottom = 2130837647;
            
            // aapt resource value: 0x7f020090
            public const int default_scroll_handle_left = 2130837648;
            
            // aapt resource value: 0x7f020091
            public const int default_scroll_handle_right = 2130837649;
            
            // aapt resource value: 0x7f020092
            public const int default_scroll_handle_top = 2130837650;
            
            // aapt resource value: 0x7f020093
            public const int design_bottom_navigation_item_background = 2130837651;
            
            // aapt resource value: 0x7f020094
            public const int design_fab_background = 2130837652;
            
            // aapt resource value: 0x7f020095
            public const int design_ic_visibility = 2130837653;
            
            // aapt resource value: 0x7f020096
            public const int design_ic_visibility_off = 2130837654;
            
            // aapt resource value: 0x7f020097
            public const int design_password_eye = 2130837655;
            
            // aapt resource value: 0x7f020098
            public const int design_snackbar_background = 2130837656;
            
            // aapt resource value: 0x7f020099
            public const int edittext_background = 2130837657;
            
            // aapt resource value: 0x7f02009a
            public const int fab_add = 2130837658;
            
            // aapt resource value: 0x7f02009b
            public const int field_view_background_transition = 2130837659;
            
            // aapt resource value: 0x7f02009c
            public const int file_provider_path = 2130837660;
            
            // aapt resource value: 0x7f02009d
            public const int flexboxlayout_divider = 2130837661;
            
            // aapt resource value: 0x7f02009e
            public const int floating_button_anim = 2130837662;
            
            // aapt resource value: 0x7f02009f
            public const int googleg_disabled_color_18 = 2130837663;
            
            // aapt resource value: 0x7f0200a0
            public const int googleg_standard_color_18 = 2130837664;
            
            // aapt resource value: 0x7f0200a1
            public const int green_rounded = 2130837665;
            
            // aapt resource value: 0x7f0200a2
            public const int ic_accessory = 2130837666;
            
            // aapt resource value: 0x7f0200a3
            public const int ic_add = 2130837667;
            
            // aapt resource value: 0x7f0200a4
            public const int ic_add_file = 2130837668;
            
            // aapt resource value: 0x7f0200a5
            public const int ic_add_white = 2130837669;
            
            // aapt resource value: 0x7f0200a6
            public const int ic_all_done = 2130837670;
            
            // aapt resource value: 0x7f0200a7
            public const int ic_arrow_left = 2130837671;
            
            // aapt resource value: 0x7f0200a8
            public const int ic_arrow_right = 2130837672;
            
            // aapt resource value: 0x7f0200a9
            public const int ic_assignee = 2130837673;
            
            // aapt resource value: 0x7f0200aa
            public const int ic_audiotrack_dark = 2130837674;
            
            // aapt resource value: 0x7f0200ab
            public const int ic_audiotrack_light = 2130837675;
            
            // aapt resource value: 0x7f0200ac
            public const int ic_back = 2130837676;
            
            // aapt resource value: 0x7f0200ad
            public const int ic_back_black = 2130837677;
            
            // aapt resource value: 0x7f0200ae
            public const int ic_barcode = 2130837678;
            
            // aapt resource value: 0x7f0200af
            public const int ic_barcode_green = 2130837679;
            
            // aapt resource value: 0x7f0200b0
            public const int ic_barcode_white = 2130837680;
            
            // aapt resource value: 0x7f0200b1
            public const int ic_breadcrumb_arrow = 2130837681;
            
            // aapt resource value: 0x7f0200b2
            public const int ic_calendar = 2130837682;
            
            // aapt resource value: 0x7f0200b3
            public const int ic_calendar_small = 2130837683;
            
            // aapt resource value: 0x7f0200b4
            public const int ic_camera = 2130837684;
            
            // aapt resource value: 0x7f0200b5
            public const int ic_camera_quick = 2130837685;
            
            // aapt resource value: 0x7f0200b6
            public const int ic_checkmark = 2130837686;
            
            // aapt resource value: 0x7f0200b7
            public const int ic_checkmark_big = 2130837687;
            
            // aapt resource value: 0x7f0200b8
            public const int ic_chip = 2130837688;
            
            // aapt resource value: 0x7f0200b9
            public const int ic_cogs = 2130837689;
            
            // aapt resource value: 0x7f0200ba
            public const int ic_comment = 2130837690;
            
            // aapt resource value: 0x7f0200bb
            public const int ic_communication = 2130837691;
            
            // aapt resource value: 0x7f0200bc
            public const int ic_customer_id = 2130837692;
            
            // aapt resource value: 0x7f0200bd
            public const int ic_delete = 2130837693;
            
            // aapt resource value: 0x7f0200be
            public const int ic_dialog_close_dark = 2130837694;
            
            // aapt resource value: 0x7f0200bf
            public const int ic_dialog_close_light = 2130837695;
            
            // aapt resource value: 0x7f0200c0
            public const int ic_dictionary = 2130837696;
            
            // aapt resource value: 0x7f0200c1
            public const int ic_doc = 2130837697;
            
            // aapt resource value: 0x7f0200c2
            public const int ic_document = 2130837698;
            
            // aapt resource value: 0x7f0200c3
            public const int ic_drawer = 2130837699;
            
            // aapt resource value: 0x7f0200c4
            public const int ic_drawing = 2130837700;
            
            // aapt resource value: 0x7f0200c5
            public const int ic_dropbox = 2130837701;
            
            // aapt resource value: 0x7f0200c6
            public const int ic_expand_collapse = 2130837702;
            
            // aapt resource value: 0x7f0200c7
            public const int ic_eye = 2130837703;
            
            // aapt resource value: 0x7f0200c8
            public const int ic_eye_white = 2130837704;
            
            // aapt resource value: 0x7f0200c9
            public const int ic_file_eye = 2130837705;
            
            // aapt resource value: 0x7f0200ca
            public const int ic_file_text = 2130837706;
            
            // aapt resource value: 0x7f0200cb
            public const int ic_filter = 2130837707;
            
            // aapt resource value: 0x7f0200cc
            public const int ic_folder = 2130837708;
            
            // aapt resource value: 0x7f0200cd
            public const int ic_format = 2130837709;
            
            // aapt resource value: 0x7f0200ce
            public const int ic_group_collapse_00 = 2130837710;
            
            // aapt resource value: 0x7f0200cf
            public const int ic_group_collapse_01 = 2130837711;
            
            // aapt resource value: 0x7f0200d0
            public const int ic_group_collapse_02 = 2130837712;
            
            // aapt resource value: 0x7f0200d1
            public const int ic_group_collapse_03 = 2130837713;
            
            // aapt resource value: 0x7f0200d2
            public const int ic_group_collapse_04 = 2130837714;
            
            // aapt resource value: 0x7f0200d3
            public const int ic_group_collapse_05 = 2130837715;
            
            // aapt resource value: 0x7f0200d4
            public const int ic_group_collapse_06 = 2130837716;
            
            // aapt resource value: 0x7f0200d5
            public const int ic_group_collapse_07 = 2130837717;
            
            // aapt resource value: 0x7f0200d6
            public const int ic_group_collapse_08 = 2130837718;
            
            // aapt resource value: 0x7f0200d7
            public const int ic_group_collapse_09 = 2130837719;
            
            // aapt resource value: 0x7f0200d8
            public const int ic_group_collapse_10 = 2130837720;
            
            // aapt resource value: 0x7f0200d9
            public const int ic_group_collapse_11 = 2130837721;
            
            // aapt resource value: 0x7f0200da
            public const int ic_group_collapse_12 = 2130837722;
            
            // aapt resource value: 0x7f0200db
            public const int ic_group_collapse_13 = 2130837723;
            
            // aapt resource value: 0x7f0200dc
            public const int ic_group_collapse_14 = 2130837724;
            
            // aapt resource value: 0x7f0200dd
            public const int ic_group_collapse_15 = 2130837725;
            
            // aapt resource value: 0x7f0200de
            public const int ic_group_expand_00 = 2130837726;
            
            // aapt resource value: 0x7f0200df
            public const int ic_group_expand_01 = 2130837727;
            
            // aapt resource value: 0x7f0200e0
            public const int ic_group_expand_02 = 2130837728;
            
            // aapt resource value: 0x7f0200e1
            public const int ic_group_expand_03 = 2130837729;
            
            // aapt resource value: 0x7f0200e2
            public const int ic_group_expand_04 = 2130837730;
            
            // aapt resource value: 0x7f0200e3
            public const int ic_group_expand_05 = 2130837731;
            
            // aapt resource value: 0x7f0200e4
            public const int ic_group_expand_06 = 2130837732;
            
            // aapt resource value: 0x7f0200e5
            public const int ic_group_expand_07 = 2130837733;
            
            // aapt resource value: 0x7f0200e6
            public const int ic_group_expand_08 = 2130837734;
            
            // aapt resource value: 0x7f0200e7
            public const int ic_group_expand_09 = 2130837735;
            
            // aapt resource value: 0x7f0200e8
            public const int ic_group_expand_10 = 2130837736;
            
            // aapt resource value: 0x7f0200e9
            public const int ic_group_expand_11 = 2130837737;
            
            // aapt resource value: 0x7f0200ea
            public const int ic_group_expand_12 = 2130837738;
            
            // aapt resource value: 0x7f0200eb
            public const int ic_group_expand_13 = 2130837739;
            
            // aapt resource value: 0x7f0200ec
            public const int ic_group_expand_14 = 2130837740;
            
            // aapt resource value: 0x7f0200ed
            public const int ic_group_expand_15 = 2130837741;
            
            // aapt resource value: 0x7f0200ee
            public const int ic_home = 2130837742;
            
            // aapt resource value: 0x7f0200ef
            public const int ic_info = 2130837743;
            
            // aapt resource value: 0x7f0200f0
            public const int ic_info_remark = 2130837744;
            
            // aapt resource value: 0x7f0200f1
            public const int ic_launcher = 2130837745;
            
            // aapt resource value: 0x7f0200f2
            public const int ic_location = 2130837746;
            
            // aapt resource value: 0x7f0200f3
            public const int ic_marker = 2130837747;
            
            // aapt resource value: 0x7f0200f4
            public const int ic_media_pause_dark = 2130837748;
            
            // aapt resource value: 0x7f0200f5
            public const int ic_media_pause_light = 2130837749;
            
            // aapt resource value: 0x7f0200f6
            public const int ic_media_play_dark = 2130837750;
            
            // aapt resource value: 0x7f0200f7
            public const int ic_media_play_light = 2130837751;
            
            // aapt resource value: 0x7f0200f8
            public const int ic_media_stop_dark = 2130837752;
            
            // aapt resource value: 0x7f0200f9
            public const int ic_media_stop_light = 2130837753;
            
            // aapt resource value: 0x7f0200fa
            public const int ic_menu_sign = 2130837754;
            
            // aapt resource value: 0x7f0200fb
            public const int ic_mr_button_connected_00_dark = 2130837755;
            
            // aapt resource value: 0x7f0200fc
            public const int ic_mr_button_connected_00_light = 2130837756;
            
            // aapt resource value: 0x7f0200fd
            public const int ic_mr_button_connected_01_dark = 2130837757;
            
            // aapt resource value: 0x7f0200fe
            public const int ic_mr_button_connected_01_light = 2130837758;
            
            // aapt resource value: 0x7f0200ff
            public const int ic_mr_button_connected_02_dark = 2130837759;
            
            // aapt resource value: 0x7f020100
            public const int ic_mr_button_connected_02_light = 2130837760;
            
            // aapt resource value: 0x7f020101
            public const int ic_mr_button_connected_03_dark = 2130837761;
            
            // aapt resource value: 0x7f020102
            public const int ic_mr_button_connected_03_light = 2130837762;
            
            // aapt resource value: 0x7f020103
            public const int ic_mr_button_connected_04_dark = 2130837763;
            
            // aapt resource value: 0x7f020104
            public const int ic_mr_button_connected_04_light = 2130837764;
            
            // aapt resource value: 0x7f020105
            public const int ic_mr_button_connected_05_dark = 2130837765;
            
            // aapt resource value: 0x7f020106
            public const int ic_mr_button_connected_05_light = 2130837766;
            
            // aapt resource value: 0x7f020107
            public const int ic_mr_button_connected_06_dark = 2130837767;
            
            // aapt resource value: 0x7f020108
            public const int ic_mr_button_connected_06_light = 2130837768;
            
            // aapt resource value: 0x7f020109
            public const int ic_mr_button_connected_07_dark = 2130837769;
            
            // aapt resource value: 0x7f02010a
            public const int ic_mr_button_connected_07_light = 2130837770;
            
            // aapt resource value: 0x7f02010b
            public const int ic_mr_button_connected_08_dark = 2130837771;
            
            // aapt resource value: 0x7f02010c
            public const int ic_mr_button_connected_08_light = 2130837772;
            
            // aapt resource value: 0x7f02010d
            public const int ic_mr_button_connected_09_dark = 2130837773;
            
            // aapt resource value: 0x7f02010e
            public const int ic_mr_button_connected_09_light = 2130837774;
            
            // aapt resource value: 0x7f02010f
            public const int ic_mr_button_connected_10_dark = 2130837775;
            
            // aapt resource value: 0x7f020110
            public const int ic_mr_button_connected_10_light = 2130837776;
            
            // aapt resource value: 0x7f020111
            public const int ic_mr_button_connected_11_dark = 2130837777;
            
            // aapt resource value: 0x7f020112
            public const int ic_mr_button_connected_11_light = 2130837778;
            
            // aapt resource value: 0x7f020113
            public const int ic_mr_button_connected_12_dark = 2130837779;
            
            // aapt resource value: 0x7f020114
            public const int ic_mr_button_connected_12_light = 2130837780;
            
            // aapt resource value: 0x7f020115
            public const int ic_mr_button_connected_13_dark = 2130837781;
            
            // aapt resource value: 0x7f020116
            public const int ic_mr_button_connected_13_light = 2130837782;
            
            // aapt resource value: 0x7f020117
            public const int ic_mr_button_connected_14_dark = 2130837783;
            
            // aapt resource value: 0x7f020118
            public const int ic_mr_button_connected_14_light = 2130837784;
            
            // aapt resource value: 0x7f020119
            public const int ic_mr_button_connected_15_dark = 2130837785;
            
            // aapt resource value: 0x7f02011a
            public const int ic_mr_button_connected_15_light = 2130837786;
            
            // aapt resource value: 0x7f02011b
            public const int ic_mr_button_connected_16_dark = 2130837787;
            
            // aapt resource value: 0x7f02011c
            public const int ic_mr_button_connected_16_light = 2130837788;
            
            // aapt resource value: 0x7f02011d
            public const int ic_mr_button_connected_17_dark = 2130837789;
            
            // aapt resource value: 0x7f02011e
            public const int ic_mr_button_connected_17_light = 2130837790;
            
            // aapt resource value: 0x7f02011f
            public const int ic_mr_button_connected_18_dark = 2130837791;
            
            // aapt resource value: 0x7f020120
            public const int ic_mr_button_connected_18_light = 2130837792;
            
            // aapt resource value: 0x7f020121
            public const int ic_mr_button_connected_19_dark = 2130837793;
            
            // aapt resource value: 0x7f020122
            public const int ic_mr_button_connected_19_light = 2130837794;
            
            // aapt resource value: 0x7f020123
            public const int ic_mr_button_connected_20_dark = 2130837795;
            
            // aapt resource value: 0x7f020124
            public const int ic_mr_button_connected_20_light = 2130837796;
            
            // aapt resource value: 0x7f020125
            public const int ic_mr_button_connected_21_dark = 2130837797;
            
            // aapt resource value: 0x7f020126
            public const int ic_mr_button_connected_21_light = 2130837798;
            
            // aapt resource value: 0x7f020127
            public const int ic_mr_button_connected_22_dark = 2130837799;
            
            // aapt resource value: 0x7f020128
            public const int ic_mr_button_connected_22_light = 2130837800;
            
            // aapt resource value: 0x7f020129
            public const int ic_mr_button_connected_23_dark = 2130837801;
            
            // aapt resource value: 0x7f02012a
            public const int ic_mr_button_connected_23_light = 2130837802;
            
            // aapt resource value: 0x7f02012b
            public const int ic_mr_button_connected_24_dark = 2130837803;
            
            // aapt resource value: 0x7f02012c
            public const int ic_mr_button_connected_24_light = 2130837804;
            
            // aapt resource value: 0x7f02012d
            public const int ic_mr_button_connected_25_dark = 2130837805;
            
            // aapt resource value: 0x7f02012e
            public const int ic_mr_button_connected_25_light = 2130837806;
            
            // aapt resource value: 0x7f02012f
            public const int ic_mr_button_connected_26_dark = 2130837807;
            
            // aapt resource value: 0x7f020130
            public const int ic_mr_button_connected_26_light = 2130837808;
            
            // aapt resource value: 0x7f020131
            public const int ic_mr_button_connected_27_dark = 2130837809;
            
            // aapt resource value: 0x7f020132
            public const int ic_mr_button_connected_27_light = 2130837810;
            
            // aapt resource value: 0x7f020133
            public const int ic_mr_button_connected_28_dark = 2130837811;
            
            // aapt resource value: 0x7f020134
            public const int ic_mr_button_connected_28_light = 2130837812;
            
            // aapt resource value: 0x7f020135
            public const int ic_mr_button_connected_29_dark = 2130837813;
            
            // aapt resource value: 0x7f020136
            public const int ic_mr_button_connected_29_light = 2130837814;
            
            // aapt resource value: 0x7f020137
            public const int ic_mr_button_connected_30_dark = 2130837815;
            
            // aapt resource value: 0x7f020138
            public const int ic_mr_button_connected_30_light = 2130837816;
            
            // aapt resource value: 0x7f020139
            public const int ic_mr_button_connecting_00_dark = 2130837817;
            
            // aapt resource value: 0x7f02013a
            public const int ic_mr_button_connecting_00_light = 2130837818;
            
            // aapt resource value: 0x7f02013b
            public const int ic_mr_button_connecting_01_dark = 2130837819;
            
            // aapt resource value: 0x7f02013c
            public const int ic_mr_button_connecting_01_light = 2130837820;
            
            // aapt resource value: 0x7f02013d
            public const int ic_mr_button_connecting_02_dark = 2130837821;
            
            // aapt resource value: 0x7f02013e
            public const int ic_mr_button_connecting_02_light = 2130837822;
            
            // aapt resource value: 0x7f02013f
            public const int ic_mr_button_connecting_03_dark = 2130837823;
            
            // aapt resource value: 0x7f020140
            public const int ic_mr_button_connecting_03_light = 2130837824;
            
            // aapt resource value: 0x7f020141
            public const int ic_mr_button_connecting_04_dark = 2130837825;
            
            // aapt resource value: 0x7f020142
            public const int ic_mr_button_connecting_04_light = 2130837826;
            
            // aapt resource value: 0x7f020143
            public const int ic_mr_button_connecting_05_dark = 2130837827;
            
            // aapt resource value: 0x7f020144
            public const int ic_mr_button_connecting_05_light = 2130837828;
            
            // aapt resource value: 0x7f020145
            public const int ic_mr_button_connecting_06_dark = 2130837829;
            
            // aapt resource value: 0x7f020146
            public const int ic_mr_button_connecting_06_light = 2130837830;
            
            // aapt resource value: 0x7f020147
            public const int ic_mr_button_connecting_07_dark = 2130837831;
            
            // aapt resource value: 0x7f020148
            public const int ic_mr_button_connecting_07_light = 2130837832;
            
            // aapt resource value: 0x7f020149
            public const int ic_mr_button_connecting_08_dark = 2130837833;
            
            // aapt resource value: 0x7f02014a
            public const int ic_mr_button_connecting_08_light = 2130837834;
            
            // aapt resource value: 0x7f02014b
            public const int ic_mr_button_connecting_09_dark = 2130837835;
            
            // aapt resource value: 0x7f02014c
            public const int ic_mr_button_connecting_09_light = 2130837836;
            
            // aapt resource value: 0x7f02014d
            public const int ic_mr_button_connecting_10_dark = 2130837837;
            
            // aapt resource value: 0x7f02014e
            public const int ic_mr_button_connecting_10_light = 2130837838;
            
            // aapt resource value: 0x7f02014f
            public const int ic_mr_button_connecting_11_dark = 2130837839;
            
            // aapt resource value: 0x7f020150
            public const int ic_mr_button_connecting_11_light = 2130837840;
            
            // aapt resource value: 0x7f020151
            public const int ic_mr_button_connecting_12_dark = 2130837841;
            
            // aapt resource value: 0x7f020152
            public const int ic_mr_button_connecting_12_light = 2130837842;
            
            // aapt resource value: 0x7f020153
            public const int ic_mr_button_connecting_13_dark = 2130837843;
            
            // aapt resource value: 0x7f020154
            public const int ic_mr_button_connecting_13_light = 2130837844;
            
            // aapt resource value: 0x7f020155
            public const int ic_mr_button_connecting_14_dark = 2130837845;
            
            // aapt resource value: 0x7f020156
            public const int ic_mr_button_connecting_14_light = 2130837846;
            
            // aapt resource value: 0x7f020157
            public const int ic_mr_button_connecting_15_dark = 2130837847;
            
            // aapt resource value: 0x7f020158
            public const int ic_mr_button_connecting_15_light = 2130837848;
            
            // aapt resource value: 0x7f020159
            public const int ic_mr_button_connecting_16_dark = 2130837849;
            
            // aapt resource value: 0x7f02015a
            public const int ic_mr_button_connecting_16_light = 2130837850;
            
            // aapt resource value: 0x7f02015b
            public const int ic_mr_button_connecting_17_dark = 2130837851;
            
            // aapt resource value: 0x7f02015c
            public const int ic_mr_button_connecting_17_light = 2130837852;
            
            // aapt resource value: 0x7f02015d
            public const int ic_mr_button_connecting_18_dark = 2130837853;
            
            // aapt resource value: 0x7f02015e
            public const int ic_mr_button_connecting_18_light = 2130837854;
            
            // aapt resource value: 0x7f02015f
            public const int ic_mr_button_connecting_19_dark = 2130837855;
            
            // aapt resource value: 0x7f020160
            public const int ic_mr_button_connecting_19_light = 2130837856;
            
            // aapt resource value: 0x7f020161
            public const int ic_mr_button_connecting_20_dark = 2130837857;
            
            // aapt resource value: 0x7f020162
            public const int ic_mr_button_connecting_20_light = 2130837858;
            
            // aapt resource value: 0x7f020163
            public const int ic_mr_button_connecting_21_dark = 2130837859;
            
            // aapt resource value: 0x7f020164
            public const int ic_mr_button_connecting_21_light = 2130837860;
            
            // aapt resource value: 0x7f020165
            public const int ic_mr_button_connecting_22_dark = 2130837861;
            
            // aapt resource value: 0x7f020166
            public const int ic_mr_button_connecting_22_light = 2130837862;
            
            // aapt resource value: 0x7f020167
            public const int ic_mr_button_connecting_23_dark = 2130837863;
            
            // aapt resource value: 0x7f020168
            public const int ic_mr_button_connecting_23_light = 2130837864;
            
            // aapt resource value: 0x7f020169
            public const int ic_mr_button_connecting_24_dark = 2130837865;
            
            // aapt resource value: 0x7f02016a
            public const int ic_mr_button_connecting_24_light = 2130837866;
            
            // aapt resource value: 0x7f02016b
            public const int ic_mr_button_connecting_25_dark = 2130837867;
            
            // aapt resource value: 0x7f02016c
            public const int ic_mr_button_connecting_25_light = 2130837868;
            
            // aapt resource value: 0x7f02016d
            public const int ic_mr_button_connecting_26_dark = 2130837869;
            
            // aapt resource value: 0x7f02016e
            public const int ic_mr_button_connecting_26_light = 2130837870;
            
            // aapt resource value: 0x7f02016f
            public const int ic_mr_button_connecting_27_dark = 2130837871;
            
            // aapt resource value: 0x7f020170
            public const int ic_mr_button_connecting_27_light = 2130837872;
            
            // aapt resource value: 0x7f020171
            public const int ic_mr_button_connecting_28_dark = 2130837873;
            
            // aapt resource value: 0x7f020172
            public const int ic_mr_button_connecting_28_light = 2130837874;
            
            // aapt resource value: 0x7f020173
            public const int ic_mr_button_connecting_29_dark = 2130837875;
            
            // aapt resource value: 0x7f020174
            public const int ic_mr_button_connecting_29_light = 2130837876;
            
            // aapt resource value: 0x7f020175
            public const int ic_mr_button_connecting_30_dark = 2130837877;
            
            // aapt resource value: 0x7f020176
            public const int ic_mr_button_connecting_30_light = 2130837878;
            
            // aapt resource value: 0x7f020177
            public const int ic_mr_button_disabled_dark = 2130837879;
            
            // aapt resource value: 0x7f020178
            public const int ic_mr_button_disabled_light = 2130837880;
            
            // aapt resource value: 0x7f020179
            public const int ic_mr_button_disconnected_dark = 2130837881;
            
            // aapt resource value: 0x7f02017a
            public const int ic_mr_button_disconnected_light = 2130837882;
            
            // aapt resource value: 0x7f02017b
            public const int ic_mr_button_grey = 2130837883;
            
            // aapt resource value: 0x7f02017c
            public const int ic_mtrl_chip_checked_black = 2130837884;
            
            // aapt resource value: 0x7f02017d
            public const int ic_mtrl_chip_checked_circle = 2130837885;
            
            // aapt resource value: 0x7f02017e
            public const int ic_mtrl_chip_close_circle = 2130837886;
            
            // aapt resource value: 0x7f02017f
            public const int ic_nav_global_docs = 2130837887;
            
            // aapt resource value: 0x7f020180
            public const int ic_nav_global_tasks = 2130837888;
            
            // aapt resource value: 0x7f020181
            public const int ic_nav_overview = 2130837889;
            
            // aapt resource value: 0x7f020182
            public const int ic_nav_projects = 2130837890;
            
            // aapt resource value: 0x7f020183
            public const int ic_notification_branovik_logo = 2130837891;
            
            // aapt resource value: 0x7f020184
            public const int ic_notifications = 2130837892;
            
            // aapt resource value: 0x7f020185
            public const int ic_password = 2130837893;
            
            // aapt resource value: 0x7f020186
            public const int ic_questions = 2130837894;
            
            // aapt resource value: 0x7f020187
            public const int ic_refresh = 2130837895;
            
            // aapt resource value: 0x7f020188
            public const int ic_remove_listitem = 2130837896;
            
            // aapt resource value: 0x7f020189
            public const int ic_save = 2130837897;
            
            // aapt resource value: 0x7f02018a
            public const int ic_schemes = 2130837898;
            
            // aapt resource value: 0x7f02018b
            public const int ic_search = 2130837899;
            
            // aapt resource value: 0x7f02018c
            public const int ic_signature = 2130837900;
            
            // aapt resource value: 0x7f02018d
            public const int ic_size = 2130837901;
            
            // aapt resource value: 0x7f02018e
            public const int ic_small_checkmark = 2130837902;
            
            // aapt resource value: 0x7f02018f
            public const int ic_text = 2130837903;
            
            // aapt resource value: 0x7f020190
            public const int ic_timereg = 2130837904;
            
            // aapt resource value: 0x7f020191
            public const int ic_tools = 2130837905;
            
            // aapt resource value: 0x7f020192
            public const int ic_update = 2130837906;
            
            // aapt resource value: 0x7f020193
            public const int ic_upload = 2130837907;
            
            // aapt resource value: 0x7f020194
            public const int ic_username = 2130837908;
            
            // aapt resource value: 0x7f020195
            public const int ic_vol_type_speaker_dark = 2130837909;
            
            // aapt resource value: 0x7f020196
            public const int ic_vol_type_speaker_group_dark = 2130837910;
            
            // aapt resource value: 0x7f020197
            public const int ic_vol_type_speaker_group_light = 2130837911;
            
            // aapt resource value: 0x7f020198
            public const int ic_vol_type_speaker_light = 2130837912;
            
            // aapt resource value: 0x7f020199
            public const int ic_vol_type_tv_dark = 2130837913;
            
            // aapt resource value: 0x7f02019a
            public const int ic_vol_type_tv_light = 2130837914;
            
            // aapt resource value: 0x7f02019b
            public const int ic_youtube = 2130837915;
            
            // aapt resource value: 0x7f02019c
            public const int icon_calendar = 2130837916;
            
            // aapt resource value: 0x7f02019d
            public const int icon_document = 2130837917;
            
            // aapt resource value: 0x7f02019e
            public const int icon_dropboxfolder = 2130837918;
            
            // aapt resource value: 0x7f02019f
            public const int icon_folder = 2130837919;
            
            // aapt resource value: 0x7f0201a0
            public const int icon_mail = 2130837920;
            
            // aapt resource value: 0x7f0201a1
            public const int icon_share = 2130837921;
            
            // aapt resource value: 0x7f0201a2
            public const int icon_smallmap = 2130837922;
            
            // aapt resource value: 0x7f0201a3
            public const int icon_undo = 2130837923;
            
            // aapt resource value: 0x7f0201a4
            public const int image_microphone = 2130837924;
            
            // aapt resource value: 0x7f0201a5
            public const int imageloading_placeholder = 2130837925;
            
            // aapt resource value: 0x7f0201a6
            public const int logo = 2130837926;
            
            // aapt resource value: 0x7f0201a7
            public const int mr_button_connected_dark = 2130837927;
            
            // aapt resource value: 0x7f0201a8
            public const int mr_button_connected_light = 2130837928;
            
            // aapt resource value: 0x7f0201a9
            public const int mr_button_connecting_dark = 2130837929;
            
            // aapt resource value: 0x7f0201aa
            public const int mr_button_connecting_light = 2130837930;
            
            // aapt resource value: 0x7f0201ab
            public const int mr_button_dark = 2130837931;
            
            // aapt resource value: 0x7f0201ac
            public const int mr_button_light = 2130837932;
            
            // aapt resource value: 0x7f0201ad
            public const int mr_dialog_close_dark = 2130837933;
            
            // aapt resource value: 0x7f0201ae
            public const int mr_dialog_close_light = 2130837934;
            
            // aapt resource value: 0x7f0201af
            public const int mr_dialog_material_background_dark = 2130837935;
            
            // aapt resource value: 0x7f0201b0
            public const int mr_dialog_material_background_light = 2130837936;
            
            // aapt resource value: 0x7f0201b1
            public const int mr_group_collapse = 2130837937;
            
            // aapt resource value: 0x7f0201b2
            public const int mr_group_expand = 2130837938;
            
            // aapt resource value: 0x7f0201b3
            public const int mr_media_pause_dark = 2130837939;
            
            // aapt resource value: 0x7f0201b4
            public const int mr_media_pause_light = 2130837940;
            
            // aapt resource value: 0x7f0201b5
            public const int mr_media_play_dark = 2130837941;
            
            // aapt resource value: 0x7f0201b6
            public const int mr_media_play_light = 2130837942;
            
            // aapt resource value: 0x7f0201b7
            public const int mr_media_stop_dark = 2130837943;
            
            // aapt resource value: 0x7f0201b8
            public const int mr_media_stop_light = 2130837944;
            
            // aapt resource value: 0x7f0201b9
            public const int mr_vol_type_audiotrack_dark = 2130837945;
            
            // aapt resource value: 0x7f0201ba
            public const int mr_vol_type_audiotrack_light = 2130837946;
            
            // aapt resource value: 0x7f0201bb
            public const int mtrl_snackbar_background = 2130837947;
            
            // aapt resource value: 0x7f0201bc
            public const int mtrl_tabs_default_indicator = 2130837948;
            
            // aapt resource value: 0x7f0201bd
            public const int navigation_empty_icon = 2130837949;
            
            // aapt resource value: 0x7f0201be
            public const int note1 = 2130837950;
            
            // aapt resource value: 0x7f0201bf
            public const int note2 = 2130837951;
            
            // aapt resource value: 0x7f0201c0
            public const int notification_action_background = 2130837952;
            
            // aapt resource value: 0x7f0201c1
            public const int notification_bg = 2130837953;
            
            // aapt resource value: 0x7f0201c2
            public const int notification_bg_low = 2130837954;
            
            // aapt resource value: 0x7f0201c3
            public const int notification_bg_low_normal = 2130837955;
            
            // aapt resource value: 0x7f0201c4
            public const int notification_bg_low_pressed = 2130837956;
            
            // aapt resource value: 0x7f0201c5
            public const int notification_bg_normal = 2130837957;
            
            // aapt resource value: 0x7f0201c6
            public const int notification_bg_normal_pressed = 2130837958;
            
            // aapt resource value: 0x7f0201c7
            public const int notification_icon_background = 2130837959;
            
            // aapt resource value: 0x7f0201f8
            public const int notification_template_icon_bg = 2130837992;
            
            // aapt resource value: 0x7f0201f9
            public const int notification_template_icon_low_bg = 2130837993;
            
            // aapt resource value: 0x7f0201c8
            public const int notification_tile_bg = 2130837960;
            
            // aapt resource value: 0x7f0201c9
            public const int notify_panel_notification_icon_bg = 2130837961;
            
            // aapt resource value: 0x7f0201ca
            public const int plan_drawing = 2130837962;
            
            // aapt resource value: 0x7f0201cb
            public const int progress = 2130837963;
            
            // aapt resource value: 0x7f0201cc
            public const int progress_dark = 2130837964;
            
            // aapt resource value: 0x7f0201cd
            public const int push_left_in = 2130837965;
            
            // aapt resource value: 0x7f0201ce
            public const int push_left_out = 2130837966;
            
            // aapt resource value: 0x7f0201cf
            public const int push_right_in = 2130837967;
            
            // aapt resource value: 0x7f0201d0
            public const int push_right_out = 2130837968;
            
            // aapt resource value: 0x7f0201d1
            public const int red_circle = 2130837969;
            
            // aapt resource value: 0x7f0201d2
            public const int rounded_corners_red = 2130837970;
            
            // aapt resource value: 0x7f0201d3
            public const int rounded_green_background = 2130837971;
            
            // aapt resource value: 0x7f0201d4
            public const int rounded_white = 2130837972;
            
            // aapt resource value: 0x7f0201d5
            public const int rounded_white_border = 2130837973;
            
            // aapt resource value: 0x7f0201d6
            public const int selector_blue_button = 2130837974;
            
            // aapt resource value: 0x7f0201d7
            public const int selector_green_button = 2130837975;
            
            // aapt resource value: 0x7f0201d8
            public const int selector_grey_button = 2130837976;
            
            // aapt resource value: 0x7f0201d9
            public const int selector_red_button = 2130837977;
            
            // aapt resource value: 0x7f0201da
            public const int selector_section = 2130837978;
            
            // aapt resource value: 0x7f0201db
            public const int selector_togglebutton = 2130837979;
            
            // aapt resource value: 0x7f0201dc
            public const int shadow_drawable = 2130837980;
            
            // aapt resource value: 0x7f0201dd
            public const int signature_pad_background = 2130837981;
            
            // aapt resource value: 0x7f0201de
            public const int tab_badge = 2130837982;
            
            // aapt resource value: 0x7f0201df
            public const int tab_badge_orange = 2130837983;
            
            // aapt resource value: 0x7f0201e0
            public const int tab_indicator_default = 2130837984;
            
            // aapt resource value: 0x7f0201e1
            public const int tab_indicator_selected = 2130837985;
            
            // aapt resource value: 0x7f0201e2
            public const int tab_selector = 2130837986;
            
            // aapt resource value: 0x7f0201e3
            public const int tag_view_divider = 2130837987;
            
            // aapt resource value: 0x7f0201e4
            public const int tooltip_frame_dark = 2130837988;
            
            // aapt resource value: 0x7f0201e5
            public const int tooltip_frame_light = 2130837989;
            
            // aapt resource value: 0x7f0201e6
            public const int triangle = 2130837990;
            
            // aapt resource value: 0x7f0201e7
            public const int triangle_white = 2130837991;
            
            static Drawable() {
                global::Android.Runtime.ResourceIdManager.UpdateIdValues();
            }
            
            private Drawable() {
            }
        }
    }
}
