#pragma warning disable 1591

namespace ixdaNix {
	
	
	public partial class Resource {
		
		public partial class Color {
			public const int Icon_darkGray = 2131361975;
			public const int NewGreyMedium = 2131361976;
			public const int NewOrange = 2131361977;
			public const int accent = 2131361978;
			public const int appBlueColor = 2131361979;
			public const int appYellowColor = 2131361980;
			public const int app_theme_accent_dark_nwp = 2131361981;
			public const int app_theme_accent_dark_sah = 2131361982;
			public const int bpBadgeBackground1 = 2131361983;
			public const int bpBadgeBackground2 = 2131361984;
			public const int bpBadgeBackground3 = 2131361985;
			public const int branovikBlue = 2131361986;
			public const int colorPrimaryDark = 2131361987;
			public const int color_bratenor_yellow = 2131361988;
			public const int color_main_blue = 2131361989;
			public const int color_talbevia_blue = 2131361990;
			public const int cp_red = 2131361991;
			public const int dark_gray = 2131361992;
			public const int delayed = 2131361993;
			public const int grey = 2131361994;
			public const int lightGray = 2131361995;
			public const int midnight_blue = 2131361996;
			public const int primary_Branovik = 2131361997;
			public const int primary_TALBEVIA = 2131361998;
			public const int sidebuttonBlue = 2131361999;
			public const int sidebuttonGreen = 2131362000;
			public const int sidebuttonGrey = 2131362001;
			public const int sidebuttonRed = 2131362002;
			public const int standardDarkPurple = 2131362003;
			public const int standardPurple = 2131362004;
			public const int talbevia_icon_green = 2131362005;
			public const int text_standard = 2131362006;
			public const int themedefault = 2131362007;
			
			// aapt resource value: 0x7f0a0086
			public const int abc_background_cache_hint_selector_material_dark = 2131361926;
			
			// aapt resource value: 0x7f0a0087
			public const int abc_background_cache_hint_selector_material_light = 2131361927;
			
			// aapt resource value: 0x7f0a0088
			public const int abc_btn_colored_borderless_text_material = 2131361928;
			
			// aapt resource value: 0x7f0a0089
			public const int abc_btn_colored_text_material = 2131361929;
			
			// aapt resource value: 0x7f0a008a
			public const int abc_color_highlight_material = 2131361930;
			
			// aapt resource value: 0x7f0a008b
			public const int abc_hint_foreground_material_dark = 2131361931;
			
			// aapt resource value: 0x7f0a008c
			public const int abc_hint_foreground_material_light = 2131361932;
			
			// aapt resource value: 0x7f0a000c
			public const int abc_input_method_navigation_guard = 2131361804;
			
			// aapt resource value: 0x7f0a008d
			public const int abc_primary_text_disable_only_material_dark = 2131361933;
			
			// aapt resource value: 0x7f0a008e
			public const int abc_primary_text_disable_only_material_light = 2131361934;
			
			// aapt resource value: 0x7f0a008f
			public const int abc_primary_text_material_dark = 2131361935;
			
			// aapt resource value: 0x7f0a0090
			public const int abc_primary_text_material_light = 2131361936;
			
			// aapt resource value: 0x7f0a0091
			public const int abc_search_url_text = 2131361937;
			
			// aapt resource value: 0x7f0a000d
			public const int abc_search_url_text_normal = 2131361805;
			
			// aapt resource value: 0x7f0a000e
			public const int abc_search_url_text_pressed = 2131361806;
			
			// aapt resource value: 0x7f0a000f
			public const int abc_search_url_text_selected = 2131361807;
			
			// aapt resource value: 0x7f0a0092
			public const int abc_secondary_text_material_dark = 2131361938;
			
			// aapt resource value: 0x7f0a0093
			public const int abc_secondary_text_material_light = 2131361939;
			
			// aapt resource value: 0x7f0a0094
			public const int abc_tint_btn_checkable = 2131361940;
			
			// aapt resource value: 0x7f0a0095
			public const int abc_tint_default = 2131361941;
			
			// aapt resource value: 0x7f0a0096
			public const int abc_tint_edittext = 2131361942;
			
			// aapt resource value: 0x7f0a0097
			public const int abc_tint_seek_thumb = 2131361943;
			
			// aapt resource value: 0x7f0a0098
			public const int abc_tint_spinner = 2131361944;
			
			// aapt resource value: 0x7f0a0099
			public const int abc_tint_switch_track = 2131361945;
			
			// aapt resource value: 0x7f0a0010
			public const int accent_material_dark = 2131361808;
			
			// aapt resource value: 0x7f0a0011
			public const int accent_material_light = 2131361809;
			
			// aapt resource value: 0x7f0a0077
			public const int background_click = 2131361911;
			
			// aapt resource value: 0x7f0a0012
			public const int background_floating_material_dark = 2131361810;
			
			// aapt resource value: 0x7f0a0013
			public const int background_floating_material_light = 2131361811;
			
			// aapt resource value: 0x7f0a0082
			public const int background_grey = 2131361922;
			
			// aapt resource value: 0x7f0a0014
			public const int background_material_dark = 2131361812;
			
			// aapt resource value: 0x7f0a0015
			public const int background_material_light = 2131361813;
			
			// aapt resource value: 0x7f0a0078
			public const int badge_awaiting = 2131361912;
			
			// aapt resource value: 0x7f0a007a
			public const int badge_awaitsApproval = 2131361914;
			
			// aapt resource value: 0x7f0a0079
			public const int badge_denied = 2131361913;
			
			// aapt resource value: 0x7f0a0061
			public const int black = 2131361889;
			
			// aapt resource value: 0x7f0a0083
			public const int border_grey = 2131361923;
			
			// aapt resource value: 0x7f0a0016
			public const int bright_foreground_disabled_material_dark = 2131361814;
			
			// aapt resource value: 0x7f0a0017
			public const int bright_foreground_disabled_material_light = 2131361815;
			
			// aapt resource value: 0x7f0a0018
			public const int bright_foreground_inverse_material_dark = 2131361816;
			
			// aapt resource value: 0x7f0a0019
			public const int bright_foreground_inverse_material_light = 2131361817;
			
			// aapt resource value: 0x7f0a001a
			public const int bright_foreground_material_dark = 2131361818;
			
			// aapt resource value: 0x7f0a001b
			public const int bright_foreground_material_light = 2131361819;
			
			// aapt resource value: 0x7f0a006d
			public const int button_blue = 2131361901;
			
			// aapt resource value: 0x7f0a006e
			public const int button_blue_dark = 2131361902;
			
			// aapt resource value: 0x7f0a006b
			public const int button_green = 2131361899;
			
			// aapt resource value: 0x7f0a006c
			public const int button_green_dark = 2131361900;
			
			// aapt resource value: 0x7f0a006f
			public const int button_grey = 2131361903;
			
			// aapt resource value: 0x7f0a0070
			public const int button_grey_dark = 2131361904;
			
			// aapt resource value: 0x7f0a001c
			public const int button_material_dark = 2131361820;
			
			// aapt resource value: 0x7f0a001d
			public const int button_material_light = 2131361821;
			
			// aapt resource value: 0x7f0a0071
			public const int button_red = 2131361905;
			
			// aapt resource value: 0x7f0a0072
			public const int button_red_dark = 2131361906;
			
			// aapt resource value: 0x7f0a0008
			public const int cardview_dark_background = 2131361800;
			
			// aapt resource value: 0x7f0a0009
			public const int cardview_light_background = 2131361801;
			
			// aapt resource value: 0x7f0a000a
			public const int cardview_shadow_end_color = 2131361802;
			
			// aapt resource value: 0x7f0a000b
			public const int cardview_shadow_start_color = 2131361803;
			
			// aapt resource value: 0x7f0a009a
			public const int common_google_signin_btn_text_dark = 2131361946;
			
			// aapt resource value: 0x7f0a0000
			public const int common_google_signin_btn_text_dark_default = 2131361792;
			
			// aapt resource value: 0x7f0a0001
			public const int common_google_signin_btn_text_dark_disabled = 2131361793;
			
			// aapt resource value: 0x7f0a0002
			public const int common_google_signin_btn_text_dark_focused = 2131361794;
			
			// aapt resource value: 0x7f0a0003
			public const int common_google_signin_btn_text_dark_pressed = 2131361795;
			
			// aapt resource value: 0x7f0a009b
			public const int common_google_signin_btn_text_light = 2131361947;
			
			// aapt resource value: 0x7f0a0004
			public const int common_google_signin_btn_text_light_default = 2131361796;
			
			// aapt resource value: 0x7f0a0005
			public const int common_google_signin_btn_text_light_disabled = 2131361797;
			
			// aapt resource value: 0x7f0a0006
			public const int common_google_signin_btn_text_light_focused = 2131361798;
			
			// aapt resource value: 0x7f0a0007
			public const int common_google_signin_btn_text_light_pressed = 2131361799;
			
			// aapt resource value: 0x7f0a009c
			public const int common_google_signin_btn_tint = 2131361948;
			
			// aapt resource value: 0x7f0a0049
			public const int design_bottom_navigation_shadow_color = 2131361865;
			
			// aapt resource value: 0x7f0a004a
			public const int design_default_color_primary = 2131361866;
			
			// aapt resource value: 0x7f0a004b
			public const int design_default_color_primary_dark = 2131361867;
			
			// aapt resource value: 0x7f0a009d
			public const int design_error = 2131361949;
			
			// aapt resource value: 0x7f0a004c
			public const int design_fab_shadow_end_color = 2131361868;
			
			// aapt resource value: 0x7f0a004d
			public const int design_fab_shadow_mid_color = 2131361869;
			
			// aapt resource value: 0x7f0a004e
			public const int design_fab_shadow_start_color = 2131361870;
			
			// aapt resource value: 0x7f0a004f
			public const int design_fab_stroke_end_inner_color = 2131361871;
			
			// aapt resource value: 0x7f0a0050
			public const int design_fab_stroke_end_outer_color = 2131361872;
			
			// aapt resource value: 0x7f0a0051
			public const int design_fab_stroke_top_inner_color = 2131361873;
			
			// aapt resource value: 0x7f0a0052
			public const int design_fab_stroke_top_outer_color = 2131361874;
			
			// aapt resource value: 0x7f0a0053
			public const int design_snackbar_background_color = 2131361875;
			
			// aapt resource value: 0x7f0a009e
			public const int design_tint_password_toggle = 2131361950;
			
			// aapt resource value: 0x7f0a001e
			public const int dim_foreground_disabled_material_dark = 2131361822;
			
			// aapt resource value: 0x7f0a001f
			public const int dim_foreground_disabled_material_light = 2131361823;
			
			// aapt resource value: 0x7f0a0020
			public const int dim_foreground_material_dark = 2131361824;
			
			// aapt resource value: 0x7f0a0021
			public const int dim_foreground_material_light = 2131361825;
			
			// aapt resource value: 0x7f0a0075
			public const int divider = 2131361909;
			
			// aapt resource value: 0x7f0a0022
			public const int error_color_material_dark = 2131361826;
			
			// aapt resource value: 0x7f0a0023
			public const int error_color_material_light = 2131361827;
			
			// aapt resource value: 0x7f0a0024
			public const int foreground_material_dark = 2131361828;
			
			// aapt resource value: 0x7f0a0025
			public const int foreground_material_light = 2131361829;
			
			// aapt resource value: 0x7f0a0026
			public const int highlighted_text_material_dark = 2131361830;
			
			// aapt resource value: 0x7f0a0027
			public const int highlighted_text_material_light = 2131361831;
			
			// aapt resource value: 0x7f0a0062
			public const int hint_grey = 2131361890;
			
			// aapt resource value: 0x7f0a0064
			public const int branovik_blue = 2131361892;
			
			// aapt resource value: 0x7f0a0065
			public const int branovik_blue_dark = 2131361893;
			
			// aapt resource value: 0x7f0a0073
			public const int branovik_blue_statusbar = 2131361907;
			
			// aapt resource value: 0x7f0a0066
			public const int branovik_green = 2131361894;
			
			// aapt resource value: 0x7f0a0067
			public const int branovik_green_darken = 2131361895;
			
			// aapt resource value: 0x7f0a0068
			public const int branovik_green_darkest = 2131361896;
			
			// aapt resource value: 0x7f0a007f
			public const int light_grey = 2131361919;
			
			// aapt resource value: 0x7f0a0080
			public const int light_grey_alpha = 2131361920;
			
			// aapt resource value: 0x7f0a006a
			public const int main_dark_nwp = 2131361898;
			
			// aapt resource value: 0x7f0a0069
			public const int main_nwp = 2131361897;
			
			// aapt resource value: 0x7f0a0028
			public const int material_blue_grey_800 = 2131361832;
			
			// aapt resource value: 0x7f0a0029
			public const int material_blue_grey_900 = 2131361833;
			
			// aapt resource value: 0x7f0a002a
			public const int material_blue_grey_950 = 2131361834;
			
			// aapt resource value: 0x7f0a002b
			public const int material_deep_teal_200 = 2131361835;
			
			// aapt resource value: 0x7f0a002c
			public const int material_deep_teal_500 = 2131361836;
			
			// aapt resource value: 0x7f0a002d
			public const int material_grey_100 = 2131361837;
			
			// aapt resource value: 0x7f0a002e
			public const int material_grey_300 = 2131361838;
			
			// aapt resource value: 0x7f0a002f
			public const int material_grey_50 = 2131361839;
			
			// aapt resource value: 0x7f0a0030
			public const int material_grey_600 = 2131361840;
			
			// aapt resource value: 0x7f0a0031
			public const int material_grey_800 = 2131361841;
			
			// aapt resource value: 0x7f0a0032
			public const int material_grey_850 = 2131361842;
			
			// aapt resource value: 0x7f0a0033
			public const int material_grey_900 = 2131361843;
			
			// aapt resource value: 0x7f0a009f
			public const int mtrl_bottom_nav_colored_item_tint = 2131361951;
			
			// aapt resource value: 0x7f0a00a0
			public const int mtrl_bottom_nav_item_tint = 2131361952;
			
			// aapt resource value: 0x7f0a0054
			public const int mtrl_btn_bg_color_disabled = 2131361876;
			
			// aapt resource value: 0x7f0a00a1
			public const int mtrl_btn_bg_color_selector = 2131361953;
			
			// aapt resource value: 0x7f0a00a2
			public const int mtrl_btn_ripple_color = 2131361954;
			
			// aapt resource value: 0x7f0a00a3
			public const int mtrl_btn_stroke_color_selector = 2131361955;
			
			// aapt resource value: 0x7f0a00a4
			public const int mtrl_btn_text_btn_ripple_color = 2131361956;
			
			// aapt resource value: 0x7f0a0055
			public const int mtrl_btn_text_color_disabled = 2131361877;
			
			// aapt resource value: 0x7f0a00a5
			public const int mtrl_btn_text_color_selector = 2131361957;
			
			// aapt resource value: 0x7f0a0056
			public const int mtrl_btn_transparent_bg_color = 2131361878;
			
			// aapt resource value: 0x7f0a00a6
			public const int mtrl_chip_background_color = 2131361958;
			
			// aapt resource value: 0x7f0a00a7
			public const int mtrl_chip_close_icon_tint = 2131361959;
			
			// aapt resource value: 0x7f0a00a8
			public const int mtrl_chip_ripple_color = 2131361960;
			
			// aapt resource value: 0x7f0a00a9
			public const int mtrl_chip_text_color = 2131361961;
			
			// aapt resource value: 0x7f0a00aa
			public const int mtrl_fab_ripple_color = 2131361962;
			
			// aapt resource value: 0x7f0a0057
			public const int mtrl_scrim_color = 2131361879;
			
			// aapt resource value: 0x7f0a00ab
			public const int mtrl_tabs_colored_ripple_color = 2131361963;
			
			// aapt resource value: 0x7f0a00ac
			public const int mtrl_tabs_icon_color_selector = 2131361964;
			
			// aapt resource value: 0x7f0a00ad
			public const int mtrl_tabs_icon_color_selector_colored = 2131361965;
			
			// aapt resource value: 0x7f0a00ae
			public const int mtrl_tabs_legacy_text_color_selector = 2131361966;
			
			// aapt resource value: 0x7f0a00af
			public const int mtrl_tabs_ripple_color = 2131361967;
			
			// aapt resource value: 0x7f0a00b0
			public const int mtrl_text_btn_text_color_selector = 2131361968;
			
			// aapt resource value: 0x7f0a0058
			public const int mtrl_textinput_default_box_stroke_color = 2131361880;
			
			// aapt resource value: 0x7f0a0059
			public const int mtrl_textinput_disabled_color = 2131361881;
			
			// aapt resource value: 0x7f0a005a
			public const int mtrl_textinput_filled_box_default_background_color = 2131361882;
			
			// aapt resource value: 0x7f0a005b
			public const int mtrl_textinput_hovered_box_stroke_color = 2131361883;
			
			// aapt resource value: 0x7f0a007c
			public const int navigation_drawer_text_grey = 2131361916;
			
			// aapt resource value: 0x7f0a007b
			public const int navigation_drawer_top = 2131361915;
			
			// aapt resource value: 0x7f0a005c
			public const int notification_action_color_filter = 2131361884;
			
			// aapt resource value: 0x7f0a005d
			public const int notification_icon_bg_color = 2131361885;
			
			// aapt resource value: 0x7f0a0048
			public const int notification_material_background_media_default_color = 2131361864;
			
			// aapt resource value: 0x7f0a0063
			public const int orange = 2131361891;
			
			// aapt resource value: 0x7f0a0034
			public const int primary_dark_material_dark = 2131361844;
			
			// aapt resource value: 0x7f0a0035
			public const int primary_dark_material_light = 2131361845;
			
			// aapt resource value: 0x7f0a0036
			public const int primary_material_dark = 2131361846;
			
			// aapt resource value: 0x7f0a0037
			public const int primary_material_light = 2131361847;
			
			// aapt resource value: 0x7f0a0038
			public const int primary_text_default_material_dark = 2131361848;
			
			// aapt resource value: 0x7f0a0039
			public const int primary_text_default_material_light = 2131361849;
			
			// aapt resource value: 0x7f0a003a
			public const int primary_text_disabled_material_dark = 2131361850;
			
			// aapt resource value: 0x7f0a003b
			public const int primary_text_disabled_material_light = 2131361851;
			
			// aapt resource value: 0x7f0a0081
			public const int red = 2131361921;
			
			// aapt resource value: 0x7f0a003c
			public const int ripple_material_dark = 2131361852;
			
			// aapt resource value: 0x7f0a003d
			public const int ripple_material_light = 2131361853;
			
			// aapt resource value: 0x7f0a003e
			public const int secondary_text_default_material_dark = 2131361854;
			
			// aapt resource value: 0x7f0a003f
			public const int secondary_text_default_material_light = 2131361855;
			
			// aapt resource value: 0x7f0a0040
			public const int secondary_text_disabled_material_dark = 2131361856;
			
			// aapt resource value: 0x7f0a0041
			public const int secondary_text_disabled_material_light = 2131361857;
			
			// aapt resource value: 0x7f0a005f
			public const int signature_pad_dark_color = 2131361887;
			
			// aapt resource value: 0x7f0a005e
			public const int signature_pad_light_color = 2131361886;
			
			// aapt resource value: 0x7f0a0042
			public const int switch_thumb_disabled_material_dark = 2131361858;
			
			// aapt resource value: 0x7f0a0043
			public const int switch_thumb_disabled_material_light = 2131361859;
			
			// aapt resource value: 0x7f0a00b1
			public const int switch_thumb_material_dark = 2131361969;
			
			// aapt resource value: 0x7f0a00b2
			public const int switch_thumb_material_light = 2131361970;
			
			// aapt resource value: 0x7f0a0044
			public const int switch_thumb_normal_material_dark = 2131361860;
			
			// aapt resource value: 0x7f0a0045
			public const int switch_thumb_normal_material_light = 2131361861;
			
			// aapt resource value: 0x7f0a007d
			public const int tabs_not_selected = 2131361917;
			
			// aapt resource value: 0x7f0a007e
			public const int tabs_selected = 2131361918;
			
			// aapt resource value: 0x7f0a0076
			public const int text_dark = 2131361910;
			
			// aapt resource value: 0x7f0a0074
			public const int text_grey = 2131361908;
			
			// aapt resource value: 0x7f0a0085
			public const int timeregBar = 2131361925;
			
			// aapt resource value: 0x7f0a0046
			public const int tooltip_background_dark = 2131361862;
			
			// aapt resource value: 0x7f0a0047
			public const int tooltip_background_light = 2131361863;
			
			// aapt resource value: 0x7f0a0084
			public const int uploadBarRed = 2131361924;
			
			// aapt resource value: 0x7f0a0060
			public const int white = 2131361888;

			// aapt resource value: 0x7f0a00b3
			public const int BarOrange = 2131361971;

			// aapt resource value: 0x7f0a00b4
			public const int main_color = 2131361972;

			// aapt resource value: 0x7f0a00b5
			public const int main_color_darker = 2131361973;

			// aapt resource value: 0x7f0a00b6
			public const int menu_background_color = 2131361974;
			
			static Color() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Color() {
			}
		}
		
		public partial class Dimension {
			
			// aapt resource value: 0x7f0b001a
			public const int abc_action_bar_content_inset_material = 2131427354;
			
			// aapt resource value: 0x7f0b001b
			public const int abc_action_bar_content_inset_with_nav = 2131427355;
			
			// aapt resource value: 0x7f0b0010
			public const int abc_action_bar_default_height_material = 2131427344;
			
			// aapt resource value: 0x7f0b001c
			public const int abc_action_bar_default_padding_end_material = 2131427356;
			
			// aapt resource value: 0x7f0b001d
			public const int abc_action_bar_default_padding_start_material = 2131427357;
			
			// aapt resource value: 0x7f0b001f
			public const int abc_action_bar_elevation_material = 2131427359;
			
			// aapt resource value: 0x7f0b0020
			public const int abc_action_bar_icon_vertical_padding_material = 2131427360;
			
			// aapt resource value: 0x7f0b0021
			public const int abc_action_bar_overflow_padding_end_material = 2131427361;
			
			// aapt resource value: 0x7f0b0022
			public const int abc_action_bar_overflow_padding_start_material = 2131427362;
			
			// aapt resource value: 0x7f0b0023
			public const int abc_action_bar_stacked_max_height = 2131427363;
			
			// aapt resource value: 0x7f0b0024
			public const int abc_action_bar_stacked_tab_max_width = 2131427364;
			
			// aapt resource value: 0x7f0b0025
			public const int abc_action_bar_subtitle_bottom_margin_material = 2131427365;
			
			// aapt resource value: 0x7f0b0026
			public const int abc_action_bar_subtitle_top_margin_material = 2131427366;
			
			// aapt resource value: 0x7f0b0027
			public const int abc_action_button_min_height_material = 2131427367;
			
			// aapt resource value: 0x7f0b0028
			public const int abc_action_button_min_width_material = 2131427368;
			
			// aapt resource value: 0x7f0b0029
			public const int abc_action_button_min_width_overflow_material = 2131427369;
			
			// aapt resource value: 0x7f0b000f
			public const int abc_alert_dialog_button_bar_height = 2131427343;
			
			// aapt resource value: 0x7f0b002a
			public const int abc_alert_dialog_button_dimen = 2131427370;
			
			// aapt resource value: 0x7f0b002b
			public const int abc_button_inset_horizontal_material = 2131427371;
			
			// aapt resource value: 0x7f0b002c
			public const int abc_button_inset_vertical_material = 2131427372;
			
			// aapt resource value: 0x7f0b002d
			public const int abc_button_padding_horizontal_material = 2131427373;
			
			// aapt resource value: 0x7f0b002e
			public const int abc_button_padding_vertical_material = 2131427374;
			
			// aapt resource value: 0x7f0b002f
			public const int abc_cascading_menus_min_smallest_width = 2131427375;
			
			// aapt resource value: 0x7f0b0013
			public const int abc_config_prefDialogWidth = 2131427347;
			
			// aapt resource value: 0x7f0b0030
			public const int abc_control_corner_material = 2131427376;
			
			// aapt resource value: 0x7f0b0031
			public const int abc_control_inset_material = 2131427377;
			
			// aapt resource value: 0x7f0b0032
			public const int abc_control_padding_material = 2131427378;
			
			// aapt resource value: 0x7f0b0033
			public const int abc_dialog_corner_radius_material = 2131427379;
			
			// aapt resource value: 0x7f0b0014
			public const int abc_dialog_fixed_height_major = 2131427348;
			
			// aapt resource value: 0x7f0b0015
			public const int abc_dialog_fixed_height_minor = 2131427349;
			
			// aapt resource value: 0x7f0b0016
			public const int abc_dialog_fixed_width_major = 2131427350;
			
			// aapt resource value: 0x7f0b0017
			public const int abc_dialog_fixed_width_minor = 2131427351;
			
			// aapt resource value: 0x7f0b0034
			public const int abc_dialog_list_padding_bottom_no_buttons = 2131427380;
			
			// aapt resource value: 0x7f0b0035
			public const int abc_dialog_list_padding_top_no_title = 2131427381;
			
			// aapt resource value: 0x7f0b0018
			public const int abc_dialog_min_width_major = 2131427352;
			
			// aapt resource value: 0x7f0b0019
			public const int abc_dialog_min_width_minor = 2131427353;
			
			// aapt resource value: 0x7f0b0036
			public const int abc_dialog_padding_material = 2131427382;
			
			// aapt resource value: 0x7f0b0037
			public const int abc_dialog_padding_top_material = 2131427383;
			
			// aapt resource value: 0x7f0b0038
			public const int abc_dialog_title_divider_material = 2131427384;
			
			// aapt resource value: 0x7f0b0039
			public const int abc_disabled_alpha_material_dark = 2131427385;
			
			// aapt resource value: 0x7f0b003a
			public const int abc_disabled_alpha_material_light = 2131427386;
			
			// aapt resource value: 0x7f0b003b
			public const int abc_dropdownitem_icon_width = 2131427387;
			
			// aapt resource value: 0x7f0b003c
			public const int abc_dropdownitem_text_padding_left = 2131427388;
			
			// aapt resource value: 0x7f0b003d
			public const int abc_dropdownitem_text_padding_right = 2131427389;
			
			// aapt resource value: 0x7f0b003e
			public const int abc_edit_text_inset_bottom_material = 2131427390;
			
			// aapt resource value: 0x7f0b003f
			public const int abc_edit_text_inset_horizontal_material = 2131427391;
			
			// aapt resource value: 0x7f0b0040
			public const int abc_edit_text_inset_top_material = 2131427392;
			
			// aapt resource value: 0x7f0b0041
			public const int abc_floating_window_z = 2131427393;
			
			// aapt resource value: 0x7f0b0042
			public const int abc_list_item_padding_horizontal_material = 2131427394;
			
			// aapt resource value: 0x7f0b0043
			public const int abc_panel_menu_list_width = 2131427395;
			
			// aapt resource value: 0x7f0b0044
			public const int abc_progress_bar_height_material = 2131427396;
			
			// aapt resource value: 0x7f0b0045
			public const int abc_search_view_preferred_height = 2131427397;
			
			// aapt resource value: 0x7f0b0046
			public const int abc_search_view_preferred_width = 2131427398;
			
			// aapt resource value: 0x7f0b0047
			public const int abc_seekbar_track_background_height_material = 2131427399;
			
			// aapt resource value: 0x7f0b0048
			public const int abc_seekbar_track_progress_height_material = 2131427400;
			
			// aapt resource value: 0x7f0b0049
			public const int abc_select_dialog_padding_start_material = 2131427401;
			
			// aapt resource value: 0x7f0b001e
			public const int abc_switch_padding = 2131427358;
			
			// aapt resource value: 0x7f0b004a
			public const int abc_text_size_body_1_material = 2131427402;
			
			// aapt resource value: 0x7f0b004b
			public const int abc_text_size_body_2_material = 2131427403;
			
			// aapt resource value: 0x7f0b004c
			public const int abc_text_size_button_material = 2131427404;
			
			// aapt resource value: 0x7f0b004d
			public const int abc_text_size_caption_material = 2131427405;
			
			// aapt resource value: 0x7f0b004e
			public const int abc_text_size_display_1_material = 2131427406;
			
			// aapt resource value: 0x7f0b004f
			public const int abc_text_size_display_2_material = 2131427407;
			
			// aapt resource value: 0x7f0b0050
			public const int abc_text_size_display_3_material = 2131427408;
			
			// aapt resource value: 0x7f0b0051
			public const int abc_text_size_display_4_material = 2131427409;
			
			// aapt resource value: 0x7f0b0052
			public const int abc_text_size_headline_material = 2131427410;
			
			// aapt resource value: 0x7f0b0053
			public const int abc_text_size_large_material = 2131427411;
			
			// aapt resource value: 0x7f0b0054
			public const int abc_text_size_medium_material = 2131427412;
			
			// aapt resource value: 0x7f0b0055
			public const int abc_text_size_menu_header_material = 2131427413;
			
			// aapt resource value: 0x7f0b0056
			public const int abc_text_size_menu_material = 2131427414;
			
			// aapt resource value: 0x7f0b0057
			public const int abc_text_size_small_material = 2131427415;
			
			// aapt resource value: 0x7f0b0058
			public const int abc_text_size_subhead_material = 2131427416;
			
			// aapt resource value: 0x7f0b0011
			public const int abc_text_size_subtitle_material_toolbar = 2131427345;
			
			// aapt resource value: 0x7f0b0059
			public const int abc_text_size_title_material = 2131427417;
			
			// aapt resource value: 0x7f0b0012
			public const int abc_text_size_title_material_toolbar = 2131427346;
			
			// aapt resource value: 0x7f0b000c
			public const int cardview_compat_inset_shadow = 2131427340;
			
			// aapt resource value: 0x7f0b000d
			public const int cardview_default_elevation = 2131427341;
			
			// aapt resource value: 0x7f0b000e
			public const int cardview_default_radius = 2131427342;
			
			// aapt resource value: 0x7f0b00cf
			public const int compat_button_inset_horizontal_material = 2131427535;
			
			// aapt resource value: 0x7f0b00d0
			public const int compat_button_inset_vertical_material = 2131427536;
			
			// aapt resource value: 0x7f0b00d1
			public const int compat_button_padding_horizontal_material = 2131427537;
			
			// aapt resource value: 0x7f0b00d2
			public const int compat_button_padding_vertical_material = 2131427538;
			
			// aapt resource value: 0x7f0b00d3
			public const int compat_control_corner_material = 2131427539;
			
			// aapt resource value: 0x7f0b00d4
			public const int compat_notification_large_icon_max_height = 2131427540;
			
			// aapt resource value: 0x7f0b00d5
			public const int compat_notification_large_icon_max_width = 2131427541;
			
			// aapt resource value: 0x7f0b0077
			public const int design_appbar_elevation = 2131427447;
			
			// aapt resource value: 0x7f0b0078
			public const int design_bottom_navigation_active_item_max_width = 2131427448;
			
			// aapt resource value: 0x7f0b0079
			public const int design_bottom_navigation_active_item_min_width = 2131427449;
			
			// aapt resource value: 0x7f0b007a
			public const int design_bottom_navigation_active_text_size = 2131427450;
			
			// aapt resource value: 0x7f0b007b
			public const int design_bottom_navigation_elevation = 2131427451;
			
			// aapt resource value: 0x7f0b007c
			public const int design_bottom_navigation_height = 2131427452;
			
			// aapt resource value: 0x7f0b007d
			public const int design_bottom_navigation_icon_size = 2131427453;
			
			// aapt resource value: 0x7f0b007e
			public const int design_bottom_navigation_item_max_width = 2131427454;
			
			// aapt resource value: 0x7f0b007f
			public const int design_bottom_navigation_item_min_width = 2131427455;
			
			// aapt resource value: 0x7f0b0080
			public const int design_bottom_navigation_margin = 2131427456;
			
			// aapt resource value: 0x7f0b0081
			public const int design_bottom_navigation_shadow_height = 2131427457;
			
			// aapt resource value: 0x7f0b0082
			public const int design_bottom_navigation_text_size = 2131427458;
			
			// aapt resource value: 0x7f0b0083
			public const int design_bottom_sheet_modal_elevation = 2131427459;
			
			// aapt resource value: 0x7f0b0084
			public const int design_bottom_sheet_peek_height_min = 2131427460;
			
			// aapt resource value: 0x7f0b0085
			public const int design_fab_border_width = 2131427461;
			
			// aapt resource value: 0x7f0b0086
			public const int design_fab_elevation = 2131427462;
			
			// aapt resource value: 0x7f0b0087
			public const int design_fab_image_size = 2131427463;
			
			// aapt resource value: 0x7f0b0088
			public const int design_fab_size_mini = 2131427464;
			
			// aapt resource value: 0x7f0b0089
			public const int design_fab_size_normal = 2131427465;
			
			// aapt resource value: 0x7f0b008a
			public const int design_fab_translation_z_hovered_focused = 2131427466;
			
			// aapt resource value: 0x7f0b008b
			public const int design_fab_translation_z_pressed = 2131427467;
			
			// aapt resource value: 0x7f0b008c
			public const int design_navigation_elevation = 2131427468;
			
			// aapt resource value: 0x7f0b008d
			public const int design_navigation_icon_padding = 2131427469;
			
			// aapt resource value: 0x7f0b008e
			public const int design_navigation_icon_size = 2131427470;
			
			// aapt resource value: 0x7f0b008f
			public const int design_navigation_item_horizontal_padding = 2131427471;
			
			// aapt resource value: 0x7f0b0090
			public const int design_navigation_item_icon_padding = 2131427472;
			
			// aapt resource value: 0x7f0b006f
			public const int design_navigation_max_width = 2131427439;
			
			// aapt resource value: 0x7f0b0091
			public const int design_navigation_padding_bottom = 2131427473;
			
			// aapt resource value: 0x7f0b0092
			public const int design_navigation_separator_vertical_padding = 2131427474;
			
			// aapt resource value: 0x7f0b0070
			public const int design_snackbar_action_inline_max_width = 2131427440;
			
			// aapt resource value: 0x7f0b0071
			public const int design_snackbar_background_corner_radius = 2131427441;
			
			// aapt resource value: 0x7f0b0093
			public const int design_snackbar_elevation = 2131427475;
			
			// aapt resource value: 0x7f0b0072
			public const int design_snackbar_extra_spacing_horizontal = 2131427442;
			
			// aapt resource value: 0x7f0b0073
			public const int design_snackbar_max_width = 2131427443;
			
			// aapt resource value: 0x7f0b0074
			public const int design_snackbar_min_width = 2131427444;
			
			// aapt resource value: 0x7f0b0094
			public const int design_snackbar_padding_horizontal = 2131427476;
			
			// aapt resource value: 0x7f0b0095
			public const int design_snackbar_padding_vertical = 2131427477;
			
			// aapt resource value: 0x7f0b0075
			public const int design_snackbar_padding_vertical_2lines = 2131427445;
			
			// aapt resource value: 0x7f0b0096
			public const int design_snackbar_text_size = 2131427478;
			
			// aapt resource value: 0x7f0b0097
			public const int design_tab_max_width = 2131427479;
			
			// aapt resource value: 0x7f0b0076
			public const int design_tab_scrollable_min_width = 2131427446;
			
			// aapt resource value: 0x7f0b0098
			public const int design_tab_text_size = 2131427480;
			
			// aapt resource value: 0x7f0b0099
			public const int design_tab_text_size_2line = 2131427481;
			
			// aapt resource value: 0x7f0b009a
			public const int design_textinput_caption_translate_y = 2131427482;
			
			// aapt resource value: 0x7f0b005a
			public const int disabled_alpha_material_dark = 2131427418;
			
			// aapt resource value: 0x7f0b005b
			public const int disabled_alpha_material_light = 2131427419;
			
			// aapt resource value: 0x7f0b00e5
			public const int fab_size_mini = 2131427557;
			
			// aapt resource value: 0x7f0b00e6
			public const int fab_size_normal = 2131427558;
			
			// aapt resource value: 0x7f0b0000
			public const int fastscroll_default_thickness = 2131427328;
			
			// aapt resource value: 0x7f0b0001
			public const int fastscroll_margin = 2131427329;
			
			// aapt resource value: 0x7f0b0002
			public const int fastscroll_minimum_range = 2131427330;
			
			// aapt resource value: 0x7f0b005c
			public const int highlight_alpha_material_colored = 2131427420;
			
			// aapt resource value: 0x7f0b005d
			public const int highlight_alpha_material_dark = 2131427421;
			
			// aapt resource value: 0x7f0b005e
			public const int highlight_alpha_material_light = 2131427422;
			
			// aapt resource value: 0x7f0b005f
			public const int hint_alpha_material_dark = 2131427423;
			
			// aapt resource value: 0x7f0b0060
			public const int hint_alpha_material_light = 2131427424;
			
			// aapt resource value: 0x7f0b0061
			public const int hint_pressed_alpha_material_dark = 2131427425;
			
			// aapt resource value: 0x7f0b0062
			public const int hint_pressed_alpha_material_light = 2131427426;
			
			// aapt resource value: 0x7f0b0003
			public const int item_touch_helper_max_drag_scroll_per_frame = 2131427331;
			
			// aapt resource value: 0x7f0b0004
			public const int item_touch_helper_swipe_escape_max_velocity = 2131427332;
			
			// aapt resource value: 0x7f0b0005
			public const int item_touch_helper_swipe_escape_velocity = 2131427333;
			
			// aapt resource value: 0x7f0b00e7
			public const int labels_text_size = 2131427559;
			
			// aapt resource value: 0x7f0b0006
			public const int mr_controller_volume_group_list_item_height = 2131427334;
			
			// aapt resource value: 0x7f0b0007
			public const int mr_controller_volume_group_list_item_icon_size = 2131427335;
			
			// aapt resource value: 0x7f0b0008
			public const int mr_controller_volume_group_list_max_height = 2131427336;
			
			// aapt resource value: 0x7f0b000b
			public const int mr_controller_volume_group_list_padding_top = 2131427339;
			
			// aapt resource value: 0x7f0b0009
			public const int mr_dialog_fixed_width_major = 2131427337;
			
			// aapt resource value: 0x7f0b000a
			public const int mr_dialog_fixed_width_minor = 2131427338;
			
			// aapt resource value: 0x7f0b009b
			public const int mtrl_bottomappbar_fabOffsetEndMode = 2131427483;
			
			// aapt resource value: 0x7f0b009c
			public const int mtrl_bottomappbar_fab_cradle_margin = 2131427484;
			
			// aapt resource value: 0x7f0b009d
			public const int mtrl_bottomappbar_fab_cradle_rounded_corner_radius = 2131427485;
			
			// aapt resource value: 0x7f0b009e
			public const int mtrl_bottomappbar_fab_cradle_vertical_offset = 2131427486;
			
			// aapt resource value: 0x7f0b009f
			public const int mtrl_bottomappbar_height = 2131427487;
			
			// aapt resource value: 0x7f0b00a0
			public const int mtrl_btn_corner_radius = 2131427488;
			
			// aapt resource value: 0x7f0b00a1
			public const int mtrl_btn_dialog_btn_min_width = 2131427489;
			
			// aapt resource value: 0x7f0b00a2
			public const int mtrl_btn_disabled_elevation = 2131427490;
			
			// aapt resource value: 0x7f0b00a3
			public const int mtrl_btn_disabled_z = 2131427491;
			
			// aapt resource value: 0x7f0b00a4
			public const int mtrl_btn_elevation = 2131427492;
			
			// aapt resource value: 0x7f0b00a5
			public const int mtrl_btn_focused_z = 2131427493;
			
			// aapt resource value: 0x7f0b00a6
			public const int mtrl_btn_hovered_z = 2131427494;
			
			// aapt resource value: 0x7f0b00a7
			public const int mtrl_btn_icon_btn_padding_left = 2131427495;
			
			// aapt resource value: 0x7f0b00a8
			public const int mtrl_btn_icon_padding = 2131427496;
			
			// aapt resource value: 0x7f0b00a9
			public const int mtrl_btn_inset = 2131427497;
			
			// aapt resource value: 0x7f0b00aa
			public const int mtrl_btn_letter_spacing = 2131427498;
			
			// aapt resource value: 0x7f0b00ab
			public const int mtrl_btn_padding_bottom = 2131427499;
			
			// aapt resource value: 0x7f0b00ac
			public const int mtrl_btn_padding_left = 2131427500;
			
			// aapt resource value: 0x7f0b00ad
			public const int mtrl_btn_padding_right = 2131427501;
			
			// aapt resource value: 0x7f0b00ae
			public const int mtrl_btn_padding_top = 2131427502;
			
			// aapt resource value: 0x7f0b00af
			public const int mtrl_btn_pressed_z = 2131427503;
			
			// aapt resource value: 0x7f0b00b0
			public const int mtrl_btn_stroke_size = 2131427504;
			
			// aapt resource value: 0x7f0b00b1
			public const int mtrl_btn_text_btn_icon_padding = 2131427505;
			
			// aapt resource value: 0x7f0b00b2
			public const int mtrl_btn_text_btn_padding_left = 2131427506;
			
			// aapt resource value: 0x7f0b00b3
			public const int mtrl_btn_text_btn_padding_right = 2131427507;
			
			// aapt resource value: 0x7f0b00b4
			public const int mtrl_btn_text_size = 2131427508;
			
			// aapt resource value: 0x7f0b00b5
			public const int mtrl_btn_z = 2131427509;
			
			// aapt resource value: 0x7f0b00b6
			public const int mtrl_card_elevation = 2131427510;
			
			// aapt resource value: 0x7f0b00b7
			public const int mtrl_card_spacing = 2131427511;
			
			// aapt resource value: 0x7f0b00b8
			public const int mtrl_chip_pressed_translation_z = 2131427512;
			
			// aapt resource value: 0x7f0b00b9
			public const int mtrl_chip_text_size = 2131427513;
			
			// aapt resource value: 0x7f0b00ba
			public const int mtrl_fab_elevation = 2131427514;
			
			// aapt resource value: 0x7f0b00bb
			public const int mtrl_fab_translation_z_hovered_focused = 2131427515;
			
			// aapt resource value: 0x7f0b00bc
			public const int mtrl_fab_translation_z_pressed = 2131427516;
			
			// aapt resource value: 0x7f0b00bd
			public const int mtrl_navigation_elevation = 2131427517;
			
			// aapt resource value: 0x7f0b00be
			public const int mtrl_navigation_item_horizontal_padding = 2131427518;
			
			// aapt resource value: 0x7f0b00bf
			public const int mtrl_navigation_item_icon_padding = 2131427519;
			
			// aapt resource value: 0x7f0b00c0
			public const int mtrl_snackbar_background_corner_radius = 2131427520;
			
			// aapt resource value: 0x7f0b00c1
			public const int mtrl_snackbar_margin = 2131427521;
			
			// aapt resource value: 0x7f0b00c2
			public const int mtrl_textinput_box_bottom_offset = 2131427522;
			
			// aapt resource value: 0x7f0b00c3
			public const int mtrl_textinput_box_corner_radius_medium = 2131427523;
			
			// aapt resource value: 0x7f0b00c4
			public const int mtrl_textinput_box_corner_radius_small = 2131427524;
			
			// aapt resource value: 0x7f0b00c5
			public const int mtrl_textinput_box_label_cutout_padding = 2131427525;
			
			// aapt resource value: 0x7f0b00c6
			public const int mtrl_textinput_box_padding_end = 2131427526;
			
			// aapt resource value: 0x7f0b00c7
			public const int mtrl_textinput_box_stroke_width_default = 2131427527;
			
			// aapt resource value: 0x7f0b00c8
			public const int mtrl_textinput_box_stroke_width_focused = 2131427528;
			
			// aapt resource value: 0x7f0b00c9
			public const int mtrl_textinput_outline_box_expanded_padding = 2131427529;
			
			// aapt resource value: 0x7f0b00ca
			public const int mtrl_toolbar_default_height = 2131427530;
			
			// aapt resource value: 0x7f0b00d6
			public const int notification_action_icon_size = 2131427542;
			
			// aapt resource value: 0x7f0b00d7
			public const int notification_action_text_size = 2131427543;
			
			// aapt resource value: 0x7f0b00d8
			public const int notification_big_circle_margin = 2131427544;
			
			// aapt resource value: 0x7f0b00cc
			public const int notification_content_margin_start = 2131427532;
			
			// aapt resource value: 0x7f0b00d9
			public const int notification_large_icon_height = 2131427545;
			
			// aapt resource value: 0x7f0b00da
			public const int notification_large_icon_width = 2131427546;
			
			// aapt resource value: 0x7f0b00cd
			public const int notification_main_column_padding_top = 2131427533;
			
			// aapt resource value: 0x7f0b00ce
			public const int notification_media_narrow_margin = 2131427534;
			
			// aapt resource value: 0x7f0b00db
			public const int notification_right_icon_size = 2131427547;
			
			// aapt resource value: 0x7f0b00cb
			public const int notification_right_side_padding_top = 2131427531;
			
			// aapt resource value: 0x7f0b00dc
			public const int notification_small_icon_background_padding = 2131427548;
			
			// aapt resource value: 0x7f0b00dd
			public const int notification_small_icon_size_as_large = 2131427549;
			
			// aapt resource value: 0x7f0b00de
			public const int notification_subtext_size = 2131427550;
			
			// aapt resource value: 0x7f0b00df
			public const int notification_top_pad = 2131427551;
			
			// aapt resource value: 0x7f0b00e0
			public const int notification_top_pad_large_text = 2131427552;
			
			// aapt resource value: 0x7f0b00e4
			public const int signature_pad_font_size = 2131427556;
			
			// aapt resource value: 0x7f0b00e3
			public const int signature_pad_line_thickness = 2131427555;
			
			// aapt resource value: 0x7f0b00e2
			public const int signature_pad_narrow_spacing = 2131427554;
			
			// aapt resource value: 0x7f0b00e1
			public const int signature_pad_wide_spacing = 2131427553;
			
			// aapt resource value: 0x7f0b006b
			public const int subtitle_corner_radius = 2131427435;
			
			// aapt resource value: 0x7f0b006c
			public const int subtitle_outline_width = 2131427436;
			
			// aapt resource value: 0x7f0b006d
			public const int subtitle_shadow_offset = 2131427437;
			
			// aapt resource value: 0x7f0b006e
			public const int subtitle_shadow_radius = 2131427438;
			
			// aapt resource value: 0x7f0b0063
			public const int tooltip_corner_radius = 2131427427;
			
			// aapt resource value: 0x7f0b0064
			public const int tooltip_horizontal_padding = 2131427428;
			
			// aapt resource value: 0x7f0b0065
			public const int tooltip_margin = 2131427429;
			
			// aapt resource value: 0x7f0b0066
			public const int tooltip_precise_anchor_extra_offset = 2131427430;
			
			// aapt resource value: 0x7f0b0067
			public const int tooltip_precise_anchor_threshold = 2131427431;
			
			// aapt resource value: 0x7f0b0068
			public const int tooltip_vertical_padding = 2131427432;
			
			// aapt resource value: 0x7f0b0069
			public const int tooltip_y_offset_non_touch = 2131427433;
			
			// aapt resource value: 0x7f0b006a
			public const int tooltip_y_offset_touch = 2131427434;
			
			static Dimension() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Dimension() {
			}
		}
	}
}
#pragma warning restore 1591
