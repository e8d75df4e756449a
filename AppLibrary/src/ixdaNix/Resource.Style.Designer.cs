#pragma warning disable 1591

namespace ixdaNix {
	
	
	public partial class Resource {
		
		
		public partial class Style {
			public const int BaseTheme = 2131558921;
			public const int BaseThemeTALBEVIA = 2131558922;
			
			public const int ActionButtonStyle = 2131558918;
			
			public const int AlertDialog_AppCompat = 2131558552;
			
			public const int AlertDialog_AppCompat_Light = 2131558553;
			
			public const int AlertDialogCustom = 2131558917;
			
			public const int Animation_AppCompat_Dialog = 2131558554;
			
			public const int Animation_AppCompat_DropDownUp = 2131558555;
			
			public const int Animation_AppCompat_Tooltip = 2131558556;
			
			public const int Animation_Design_BottomSheetDialog = 2131558765;
			
			public const int AppTheme = 2131558913;
			
			public const int AppThemeNWP = 2131558914;
			
			public const int Base_AlertDialog_AppCompat = 2131558557;
			
			public const int Base_AlertDialog_AppCompat_Light = 2131558558;
			
			public const int Base_Animation_AppCompat_Dialog = 2131558559;
			
			public const int Base_Animation_AppCompat_DropDownUp = 2131558560;
			
			public const int Base_Animation_AppCompat_Tooltip = 2131558561;
			
			public const int Base_CardView = 2131558412;
			
			public const int Base_DialogWindowTitle_AppCompat = 2131558562;
			
			public const int Base_DialogWindowTitleBackground_AppCompat = 2131558563;
			
			public const int Base_TextAppearance_AppCompat = 2131558444;
			
			public const int Base_TextAppearance_AppCompat_Body1 = 2131558445;
			
			public const int Base_TextAppearance_AppCompat_Body2 = 2131558446;
			
			public const int Base_TextAppearance_AppCompat_Button = 2131558447;
			
			public const int Base_TextAppearance_AppCompat_Caption = 2131558448;
			
			public const int Base_TextAppearance_AppCompat_Display1 = 2131558449;
			
			public const int Base_TextAppearance_AppCompat_Display2 = 2131558450;
			
			public const int Base_TextAppearance_AppCompat_Display3 = 2131558451;
			
			public const int Base_TextAppearance_AppCompat_Display4 = 2131558452;
			
			public const int Base_TextAppearance_AppCompat_Headline = 2131558453;
			
			public const int Base_TextAppearance_AppCompat_Inverse = 2131558454;
			
			public const int Base_TextAppearance_AppCompat_Large = 2131558455;
			
			public const int Base_TextAppearance_AppCompat_Large_Inverse = 2131558456;
			
			public const int Base_TextAppearance_AppCompat_Light_Widget_PopupMenu_Large = 2131558457;
			
			public const int Base_TextAppearance_AppCompat_Light_Widget_PopupMenu_Small = 2131558458;
			
			public const int Base_TextAppearance_AppCompat_Medium = 2131558459;
			
			public const int Base_TextAppearance_AppCompat_Medium_Inverse = 2131558460;
			
			public const int Base_TextAppearance_AppCompat_Menu = 2131558461;
			
			public const int Base_TextAppearance_AppCompat_SearchResult = 2131558564;
			
			public const int Base_TextAppearance_AppCompat_SearchResult_Subtitle = 2131558462;
			
			public const int Base_TextAppearance_AppCompat_SearchResult_Title = 2131558463;
			
			public const int Base_TextAppearance_AppCompat_Small = 2131558464;
			
			public const int Base_TextAppearance_AppCompat_Small_Inverse = 2131558465;
			
			public const int Base_TextAppearance_AppCompat_Subhead = 2131558466;
			
			public const int Base_TextAppearance_AppCompat_Subhead_Inverse = 2131558565;
			
			public const int Base_TextAppearance_AppCompat_Title = 2131558467;
			
			public const int Base_TextAppearance_AppCompat_Title_Inverse = 2131558566;
			
			public const int Base_TextAppearance_AppCompat_Tooltip = 2131558567;
			
			public const int Base_TextAppearance_AppCompat_Widget_ActionBar_Menu = 2131558535;
			
			public const int Base_TextAppearance_AppCompat_Widget_ActionBar_Subtitle = 2131558468;
			
			public const int Base_TextAppearance_AppCompat_Widget_ActionBar_Subtitle_Inverse = 2131558469;
			
			public const int Base_TextAppearance_AppCompat_Widget_ActionBar_Title = 2131558470;
			
			public const int Base_TextAppearance_AppCompat_Widget_ActionBar_Title_Inverse = 2131558471;
			
			public const int Base_TextAppearance_AppCompat_Widget_ActionMode_Subtitle = 2131558472;
			
			public const int Base_TextAppearance_AppCompat_Widget_ActionMode_Title = 2131558473;
			
			public const int Base_TextAppearance_AppCompat_Widget_Button = 2131558474;
			
			public const int Base_TextAppearance_AppCompat_Widget_Button_Borderless_Colored = 2131558542;
			
			public const int Base_TextAppearance_AppCompat_Widget_Button_Colored = 2131558543;
			
			public const int Base_TextAppearance_AppCompat_Widget_Button_Inverse = 2131558536;
			
			public const int Base_TextAppearance_AppCompat_Widget_DropDownItem = 2131558568;
			
			public const int Base_TextAppearance_AppCompat_Widget_PopupMenu_Header = 2131558475;
			
			public const int Base_TextAppearance_AppCompat_Widget_PopupMenu_Large = 2131558476;
			
			public const int Base_TextAppearance_AppCompat_Widget_PopupMenu_Small = 2131558477;
			
			public const int Base_TextAppearance_AppCompat_Widget_Switch = 2131558478;
			
			public const int Base_TextAppearance_AppCompat_Widget_TextView_SpinnerItem = 2131558479;
			
			public const int Base_TextAppearance_Widget_AppCompat_ExpandedMenu_Item = 2131558569;
			
			public const int Base_TextAppearance_Widget_AppCompat_Toolbar_Subtitle = 2131558480;
			
			public const int Base_TextAppearance_Widget_AppCompat_Toolbar_Title = 2131558481;
			
			public const int Base_Theme_AppCompat = 2131558482;
			
			public const int Base_Theme_AppCompat_CompactMenu = 2131558570;
			
			public const int Base_Theme_AppCompat_Dialog = 2131558483;
			
			public const int Base_Theme_AppCompat_Dialog_Alert = 2131558571;
			
			public const int Base_Theme_AppCompat_Dialog_FixedSize = 2131558572;
			
			public const int Base_Theme_AppCompat_Dialog_MinWidth = 2131558573;
			
			public const int Base_Theme_AppCompat_DialogWhenLarge = 2131558416;
			
			public const int Base_Theme_AppCompat_Light = 2131558484;
			
			public const int Base_Theme_AppCompat_Light_DarkActionBar = 2131558574;
			
			public const int Base_Theme_AppCompat_Light_Dialog = 2131558485;
			
			public const int Base_Theme_AppCompat_Light_Dialog_Alert = 2131558575;
			
			public const int Base_Theme_AppCompat_Light_Dialog_FixedSize = 2131558576;
			
			public const int Base_Theme_AppCompat_Light_Dialog_MinWidth = 2131558577;
			
			public const int Base_Theme_AppCompat_Light_DialogWhenLarge = 2131558417;
			
			public const int Base_Theme_MaterialComponents = 2131558766;
			
			public const int Base_Theme_MaterialComponents_Bridge = 2131558767;
			
			public const int Base_Theme_MaterialComponents_CompactMenu = 2131558768;
			
			public const int Base_Theme_MaterialComponents_Dialog = 2131558769;
			
			public const int Base_Theme_MaterialComponents_Dialog_Alert = 2131558770;
			
			public const int Base_Theme_MaterialComponents_Dialog_FixedSize = 2131558771;
			
			public const int Base_Theme_MaterialComponents_Dialog_MinWidth = 2131558772;
			
			public const int Base_Theme_MaterialComponents_DialogWhenLarge = 2131558759;
			
			public const int Base_Theme_MaterialComponents_Light = 2131558773;
			
			public const int Base_Theme_MaterialComponents_Light_Bridge = 2131558774;
			
			public const int Base_Theme_MaterialComponents_Light_DarkActionBar = 2131558775;
			
			public const int Base_Theme_MaterialComponents_Light_DarkActionBar_Bridge = 2131558776;
			
			public const int Base_Theme_MaterialComponents_Light_Dialog = 2131558777;
			
			public const int Base_Theme_MaterialComponents_Light_Dialog_Alert = 2131558778;
			
			public const int Base_Theme_MaterialComponents_Light_Dialog_FixedSize = 2131558779;
			
			public const int Base_Theme_MaterialComponents_Light_Dialog_MinWidth = 2131558780;
			
			public const int Base_Theme_MaterialComponents_Light_DialogWhenLarge = 2131558760;
			
			public const int Base_ThemeOverlay_AppCompat = 2131558578;
			
			public const int Base_ThemeOverlay_AppCompat_ActionBar = 2131558579;
			
			public const int Base_ThemeOverlay_AppCompat_Dark = 2131558580;
			
			public const int Base_ThemeOverlay_AppCompat_Dark_ActionBar = 2131558581;
			
			public const int Base_ThemeOverlay_AppCompat_Dialog = 2131558486;
			
			public const int Base_ThemeOverlay_AppCompat_Dialog_Alert = 2131558582;
			
			public const int Base_ThemeOverlay_AppCompat_Light = 2131558583;
			
			public const int Base_ThemeOverlay_MaterialComponents_Dialog = 2131558781;
			
			public const int Base_ThemeOverlay_MaterialComponents_Dialog_Alert = 2131558782;
			
			public const int Base_V14_Theme_MaterialComponents = 2131558783;
			
			public const int Base_V14_Theme_MaterialComponents_Bridge = 2131558784;
			
			public const int Base_V14_Theme_MaterialComponents_Dialog = 2131558785;
			
			public const int Base_V14_Theme_MaterialComponents_Light = 2131558786;
			
			public const int Base_V14_Theme_MaterialComponents_Light_Bridge = 2131558787;
			
			public const int Base_V14_Theme_MaterialComponents_Light_DarkActionBar_Bridge = 2131558788;
			
			public const int Base_V14_Theme_MaterialComponents_Light_Dialog = 2131558789;
			
			public const int Base_V14_ThemeOverlay_MaterialComponents_Dialog = 2131558790;
			
			public const int Base_V14_ThemeOverlay_MaterialComponents_Dialog_Alert = 2131558791;
			
			public const int Base_V21_Theme_AppCompat = 2131558487;
			
			public const int Base_V21_Theme_AppCompat_Dialog = 2131558488;
			
			public const int Base_V21_Theme_AppCompat_Light = 2131558489;
			
			public const int Base_V21_Theme_AppCompat_Light_Dialog = 2131558490;
			
			public const int Base_V21_ThemeOverlay_AppCompat_Dialog = 2131558491;
			
			public const int Base_V22_Theme_AppCompat = 2131558533;
			
			public const int Base_V22_Theme_AppCompat_Light = 2131558534;
			
			public const int Base_V23_Theme_AppCompat = 2131558537;
			
			public const int Base_V23_Theme_AppCompat_Light = 2131558538;
			
			public const int Base_V26_Theme_AppCompat = 2131558546;
			
			public const int Base_V26_Theme_AppCompat_Light = 2131558547;
			
			public const int Base_V26_Widget_AppCompat_Toolbar = 2131558548;
			
			public const int Base_V28_Theme_AppCompat = 2131558550;
			
			public const int Base_V28_Theme_AppCompat_Light = 2131558551;
			
			public const int Base_V7_Theme_AppCompat = 2131558584;
			
			public const int Base_V7_Theme_AppCompat_Dialog = 2131558585;
			
			public const int Base_V7_Theme_AppCompat_Light = 2131558586;
			
			public const int Base_V7_Theme_AppCompat_Light_Dialog = 2131558587;
			
			public const int Base_V7_ThemeOverlay_AppCompat_Dialog = 2131558588;
			
			public const int Base_V7_Widget_AppCompat_AutoCompleteTextView = 2131558589;
			
			public const int Base_V7_Widget_AppCompat_EditText = 2131558590;
			
			public const int Base_V7_Widget_AppCompat_Toolbar = 2131558591;
			
			public const int Base_Widget_AppCompat_ActionBar = 2131558592;
			
			public const int Base_Widget_AppCompat_ActionBar_Solid = 2131558593;
			
			public const int Base_Widget_AppCompat_ActionBar_TabBar = 2131558594;
			
			public const int Base_Widget_AppCompat_ActionBar_TabText = 2131558492;
			
			public const int Base_Widget_AppCompat_ActionBar_TabView = 2131558493;
			
			public const int Base_Widget_AppCompat_ActionButton = 2131558494;
			
			public const int Base_Widget_AppCompat_ActionButton_CloseMode = 2131558495;
			
			public const int Base_Widget_AppCompat_ActionButton_Overflow = 2131558496;
			
			public const int Base_Widget_AppCompat_ActionMode = 2131558595;
			
			public const int Base_Widget_AppCompat_ActivityChooserView = 2131558596;
			
			public const int Base_Widget_AppCompat_AutoCompleteTextView = 2131558497;
			
			public const int Base_Widget_AppCompat_Button = 2131558498;
			
			public const int Base_Widget_AppCompat_Button_Borderless = 2131558499;
			
			public const int Base_Widget_AppCompat_Button_Borderless_Colored = 2131558500;
			
			public const int Base_Widget_AppCompat_Button_ButtonBar_AlertDialog = 2131558597;
			
			public const int Base_Widget_AppCompat_Button_Colored = 2131558539;
			
			public const int Base_Widget_AppCompat_Button_Small = 2131558501;
			
			public const int Base_Widget_AppCompat_ButtonBar = 2131558502;
			
			public const int Base_Widget_AppCompat_ButtonBar_AlertDialog = 2131558598;
			
			public const int Base_Widget_AppCompat_CompoundButton_CheckBox = 2131558503;
			
			public const int Base_Widget_AppCompat_CompoundButton_RadioButton = 2131558504;
			
			public const int Base_Widget_AppCompat_CompoundButton_Switch = 2131558599;
			
			public const int Base_Widget_AppCompat_DrawerArrowToggle = 2131558415;
			
			public const int Base_Widget_AppCompat_DrawerArrowToggle_Common = 2131558600;
			
			public const int Base_Widget_AppCompat_DropDownItem_Spinner = 2131558505;
			
			public const int Base_Widget_AppCompat_EditText = 2131558506;
			
			public const int Base_Widget_AppCompat_ImageButton = 2131558507;
			
			public const int Base_Widget_AppCompat_Light_ActionBar = 2131558601;
			
			public const int Base_Widget_AppCompat_Light_ActionBar_Solid = 2131558602;
			
			public const int Base_Widget_AppCompat_Light_ActionBar_TabBar = 2131558603;
			
			public const int Base_Widget_AppCompat_Light_ActionBar_TabText = 2131558508;
			
			public const int Base_Widget_AppCompat_Light_ActionBar_TabText_Inverse = 2131558509;
			
			public const int Base_Widget_AppCompat_Light_ActionBar_TabView = 2131558510;
			
			public const int Base_Widget_AppCompat_Light_PopupMenu = 2131558511;
			
			public const int Base_Widget_AppCompat_Light_PopupMenu_Overflow = 2131558512;
			
			public const int Base_Widget_AppCompat_ListMenuView = 2131558604;
			
			public const int Base_Widget_AppCompat_ListPopupWindow = 2131558513;
			
			public const int Base_Widget_AppCompat_ListView = 2131558514;
			
			public const int Base_Widget_AppCompat_ListView_DropDown = 2131558515;
			
			public const int Base_Widget_AppCompat_ListView_Menu = 2131558516;
			
			public const int Base_Widget_AppCompat_PopupMenu = 2131558517;
			
			public const int Base_Widget_AppCompat_PopupMenu_Overflow = 2131558518;
			
			public const int Base_Widget_AppCompat_PopupWindow = 2131558605;
			
			public const int Base_Widget_AppCompat_ProgressBar = 2131558519;
			
			public const int Base_Widget_AppCompat_ProgressBar_Horizontal = 2131558520;
			
			public const int Base_Widget_AppCompat_RatingBar = 2131558521;
			
			public const int Base_Widget_AppCompat_RatingBar_Indicator = 2131558540;
			
			public const int Base_Widget_AppCompat_RatingBar_Small = 2131558541;
			
			public const int Base_Widget_AppCompat_SearchView = 2131558606;
			
			public const int Base_Widget_AppCompat_SearchView_ActionBar = 2131558607;
			
			public const int Base_Widget_AppCompat_SeekBar = 2131558522;
			
			public const int Base_Widget_AppCompat_SeekBar_Discrete = 2131558608;
			
			public const int Base_Widget_AppCompat_Spinner = 2131558523;
			
			public const int Base_Widget_AppCompat_Spinner_Underlined = 2131558418;
			
			public const int Base_Widget_AppCompat_TextView_SpinnerItem = 2131558524;
			
			public const int Base_Widget_AppCompat_Toolbar = 2131558549;
			
			public const int Base_Widget_AppCompat_Toolbar_Button_Navigation = 2131558525;

			public const int Base_Widget_Design_TabLayout = 2131558792;
			
			public const int Base_Widget_MaterialComponents_Chip = 2131558793;
			
			public const int Base_Widget_MaterialComponents_TextInputEditText = 2131558794;
			
			public const int Base_Widget_MaterialComponents_TextInputLayout = 2131558795;
			
			public const int ButtonGreen = 2131558920;
			
			public const int CardView = 2131558411;
			
			public const int CardView_Dark = 2131558413;
			
			public const int CardView_Light = 2131558414;
			
			public const int CustomToolbarActionMode = 2131558915;
			
			public const int DefaultEditTextStyle = 2131558919;
			
			public const int Platform_AppCompat = 2131558526;
			
			public const int Platform_AppCompat_Light = 2131558527;
			
			public const int Platform_MaterialComponents = 2131558796;
			
			public const int Platform_MaterialComponents_Dialog = 2131558797;
			
			public const int Platform_MaterialComponents_Light = 2131558798;
			
			public const int Platform_MaterialComponents_Light_Dialog = 2131558799;
			
			public const int Platform_ThemeOverlay_AppCompat = 2131558528;
			
			public const int Platform_ThemeOverlay_AppCompat_Dark = 2131558529;
			
			public const int Platform_ThemeOverlay_AppCompat_Light = 2131558530;
			
			public const int Platform_V21_AppCompat = 2131558531;
			
			public const int Platform_V21_AppCompat_Light = 2131558532;
			
			public const int Platform_V25_AppCompat = 2131558544;
			
			public const int Platform_V25_AppCompat_Light = 2131558545;
			
			public const int Platform_Widget_AppCompat_Spinner = 2131558609;
			
			public const int RtlOverlay_DialogWindowTitle_AppCompat = 2131558427;
			
			public const int RtlOverlay_Widget_AppCompat_ActionBar_TitleItem = 2131558428;
			
			public const int RtlOverlay_Widget_AppCompat_DialogTitle_Icon = 2131558429;
			
			public const int RtlOverlay_Widget_AppCompat_PopupMenuItem = 2131558430;
			
			public const int RtlOverlay_Widget_AppCompat_PopupMenuItem_InternalGroup = 2131558431;
			
			public const int RtlOverlay_Widget_AppCompat_PopupMenuItem_Shortcut = 2131558432;
			
			public const int RtlOverlay_Widget_AppCompat_PopupMenuItem_SubmenuArrow = 2131558433;
			
			public const int RtlOverlay_Widget_AppCompat_PopupMenuItem_Text = 2131558434;
			
			public const int RtlOverlay_Widget_AppCompat_PopupMenuItem_Title = 2131558435;
			
			public const int RtlOverlay_Widget_AppCompat_Search_DropDown = 2131558436;
			
			public const int RtlOverlay_Widget_AppCompat_Search_DropDown_Icon1 = 2131558437;
			
			public const int RtlOverlay_Widget_AppCompat_Search_DropDown_Icon2 = 2131558438;
			
			public const int RtlOverlay_Widget_AppCompat_Search_DropDown_Query = 2131558439;
			
			public const int RtlOverlay_Widget_AppCompat_Search_DropDown_Text = 2131558440;
			
			public const int RtlOverlay_Widget_AppCompat_SearchView_MagIcon = 2131558441;
			
			public const int RtlUnderlay_Widget_AppCompat_ActionButton = 2131558442;
			
			public const int RtlUnderlay_Widget_AppCompat_ActionButton_Overflow = 2131558443;
			
			public const int TextAppearance_AppCompat = 2131558610;
			
			public const int TextAppearance_AppCompat_Body1 = 2131558611;
			
			public const int TextAppearance_AppCompat_Body2 = 2131558612;
			
			public const int TextAppearance_AppCompat_Button = 2131558613;
			
			public const int TextAppearance_AppCompat_Caption = 2131558614;
			
			public const int TextAppearance_AppCompat_Display1 = 2131558615;
			
			public const int TextAppearance_AppCompat_Display2 = 2131558616;
			
			public const int TextAppearance_AppCompat_Display3 = 2131558617;
			
			public const int TextAppearance_AppCompat_Display4 = 2131558618;
			
			public const int TextAppearance_AppCompat_Headline = 2131558619;
			
			public const int TextAppearance_AppCompat_Inverse = 2131558620;
			
			public const int TextAppearance_AppCompat_Large = 2131558621;
			
			public const int TextAppearance_AppCompat_Large_Inverse = 2131558622;
			
			public const int TextAppearance_AppCompat_Light_SearchResult_Subtitle = 2131558623;
			
			public const int TextAppearance_AppCompat_Light_SearchResult_Title = 2131558624;
			
			public const int TextAppearance_AppCompat_Light_Widget_PopupMenu_Large = 2131558625;
			
			public const int TextAppearance_AppCompat_Light_Widget_PopupMenu_Small = 2131558626;
			
			public const int TextAppearance_AppCompat_Medium = 2131558627;
			
			public const int TextAppearance_AppCompat_Medium_Inverse = 2131558628;
			
			public const int TextAppearance_AppCompat_Menu = 2131558629;
			
			public const int TextAppearance_AppCompat_SearchResult_Subtitle = 2131558630;
			
			public const int TextAppearance_AppCompat_SearchResult_Title = 2131558631;
			
			public const int TextAppearance_AppCompat_Small = 2131558632;
			
			public const int TextAppearance_AppCompat_Small_Inverse = 2131558633;
			
			public const int TextAppearance_AppCompat_Subhead = 2131558634;
			
			public const int TextAppearance_AppCompat_Subhead_Inverse = 2131558635;
			
			public const int TextAppearance_AppCompat_Title = 2131558636;
			
			public const int TextAppearance_AppCompat_Title_Inverse = 2131558637;
			
			public const int TextAppearance_AppCompat_Tooltip = 2131558426;
			
			public const int TextAppearance_AppCompat_Widget_ActionBar_Menu = 2131558638;
			
			public const int TextAppearance_AppCompat_Widget_ActionBar_Subtitle = 2131558639;
			
			public const int TextAppearance_AppCompat_Widget_ActionBar_Subtitle_Inverse = 2131558640;
			
			public const int TextAppearance_AppCompat_Widget_ActionBar_Title = 2131558641;
			
			public const int TextAppearance_AppCompat_Widget_ActionBar_Title_Inverse = 2131558642;
			
			public const int TextAppearance_AppCompat_Widget_ActionMode_Subtitle = 2131558643;
			
			public const int TextAppearance_AppCompat_Widget_ActionMode_Subtitle_Inverse = 2131558644;
			
			public const int TextAppearance_AppCompat_Widget_ActionMode_Title = 2131558645;
			
			public const int TextAppearance_AppCompat_Widget_ActionMode_Title_Inverse = 2131558646;
			
			public const int TextAppearance_AppCompat_Widget_Button = 2131558647;
			
			public const int TextAppearance_AppCompat_Widget_Button_Borderless_Colored = 2131558648;
			
			public const int TextAppearance_AppCompat_Widget_Button_Colored = 2131558649;
			
			public const int TextAppearance_AppCompat_Widget_Button_Inverse = 2131558650;
			
			public const int TextAppearance_AppCompat_Widget_DropDownItem = 2131558651;
			
			public const int TextAppearance_AppCompat_Widget_PopupMenu_Header = 2131558652;
			
			public const int TextAppearance_AppCompat_Widget_PopupMenu_Large = 2131558653;
			
			public const int TextAppearance_AppCompat_Widget_PopupMenu_Small = 2131558654;
			
			public const int TextAppearance_AppCompat_Widget_Switch = 2131558655;
			
			public const int TextAppearance_AppCompat_Widget_TextView_SpinnerItem = 2131558656;
			
			public const int TextAppearance_Compat_Notification = 2131558904;
			
			public const int TextAppearance_Compat_Notification_Info = 2131558905;
			
			public const int TextAppearance_Compat_Notification_Info_Media = 2131558753;
			
			public const int TextAppearance_Compat_Notification_Line2 = 2131558910;
			
			public const int TextAppearance_Compat_Notification_Line2_Media = 2131558757;
			
			public const int TextAppearance_Compat_Notification_Media = 2131558754;
			
			public const int TextAppearance_Compat_Notification_Time = 2131558906;
			
			public const int TextAppearance_Compat_Notification_Time_Media = 2131558755;
			
			public const int TextAppearance_Compat_Notification_Title = 2131558907;
			
			public const int TextAppearance_Compat_Notification_Title_Media = 2131558756;
			
			public const int TextAppearance_Design_CollapsingToolbar_Expanded = 2131558800;
			
			public const int TextAppearance_Design_Counter = 2131558801;
			
			public const int TextAppearance_Design_Counter_Overflow = 2131558802;
			
			public const int TextAppearance_Design_Error = 2131558803;
			
			public const int TextAppearance_Design_HelperText = 2131558804;
			
			public const int TextAppearance_Design_Hint = 2131558805;
			
			public const int TextAppearance_Design_Snackbar_Message = 2131558806;
			
			public const int TextAppearance_Design_Tab = 2131558807;
			
			public const int TextAppearance_MaterialComponents_Body1 = 2131558808;
			
			public const int TextAppearance_MaterialComponents_Body2 = 2131558809;
			
			public const int TextAppearance_MaterialComponents_Button = 2131558761;
			
			public const int TextAppearance_MaterialComponents_Caption = 2131558810;
			
			public const int TextAppearance_MaterialComponents_Chip = 2131558811;
			
			public const int TextAppearance_MaterialComponents_Headline1 = 2131558812;
			
			public const int TextAppearance_MaterialComponents_Headline2 = 2131558813;
			
			public const int TextAppearance_MaterialComponents_Headline3 = 2131558814;
			
			public const int TextAppearance_MaterialComponents_Headline4 = 2131558815;
			
			public const int TextAppearance_MaterialComponents_Headline5 = 2131558816;
			
			public const int TextAppearance_MaterialComponents_Headline6 = 2131558762;
			
			public const int TextAppearance_MaterialComponents_Overline = 2131558763;
			
			public const int TextAppearance_MaterialComponents_Subtitle1 = 2131558817;
			
			public const int TextAppearance_MaterialComponents_Subtitle2 = 2131558764;
			
			public const int TextAppearance_MaterialComponents_Tab = 2131558818;
			
			public const int TextAppearance_MediaRouter_PrimaryText = 2131558400;
			
			public const int TextAppearance_MediaRouter_SecondaryText = 2131558401;
			
			public const int TextAppearance_MediaRouter_Title = 2131558402;
			
			public const int TextAppearance_Widget_AppCompat_ExpandedMenu_Item = 2131558657;
			
			public const int TextAppearance_Widget_AppCompat_Toolbar_Subtitle = 2131558658;
			
			public const int TextAppearance_Widget_AppCompat_Toolbar_Title = 2131558659;
			
			public const int Theme_AppCompat = 2131558660;
			
			public const int Theme_AppCompat_CompactMenu = 2131558661;
			
			public const int Theme_AppCompat_DayNight = 2131558419;
			
			public const int Theme_AppCompat_DayNight_DarkActionBar = 2131558420;
			
			public const int Theme_AppCompat_DayNight_Dialog = 2131558421;
			
			public const int Theme_AppCompat_DayNight_Dialog_Alert = 2131558422;
			
			public const int Theme_AppCompat_DayNight_Dialog_MinWidth = 2131558423;
			
			public const int Theme_AppCompat_DayNight_DialogWhenLarge = 2131558424;
			
			public const int Theme_AppCompat_DayNight_NoActionBar = 2131558425;
			
			public const int Theme_AppCompat_Dialog = 2131558662;
			
			public const int Theme_AppCompat_Dialog_Alert = 2131558663;
			
			public const int Theme_AppCompat_Dialog_MinWidth = 2131558664;
			
			public const int Theme_AppCompat_DialogWhenLarge = 2131558665;
			
			public const int Theme_AppCompat_Light = 2131558666;
			
			public const int Theme_AppCompat_Light_DarkActionBar = 2131558667;
			
			public const int Theme_AppCompat_Light_Dialog = 2131558668;
			
			public const int Theme_AppCompat_Light_Dialog_Alert = 2131558669;
			
			public const int Theme_AppCompat_Light_Dialog_MinWidth = 2131558670;
			
			public const int Theme_AppCompat_Light_DialogWhenLarge = 2131558671;
			
			public const int Theme_AppCompat_Light_NoActionBar = 2131558672;
			
			public const int Theme_AppCompat_NoActionBar = 2131558673;
			
			public const int Theme_Design = 2131558819;
			
			public const int Theme_Design_BottomSheetDialog = 2131558820;
			
			public const int Theme_Design_Light = 2131558821;
			
			public const int Theme_Design_Light_BottomSheetDialog = 2131558822;
			
			public const int Theme_Design_Light_NoActionBar = 2131558823;
			
			public const int Theme_Design_NoActionBar = 2131558824;
			
			public const int Theme_MaterialComponents = 2131558825;
			
			public const int Theme_MaterialComponents_BottomSheetDialog = 2131558826;
			
			public const int Theme_MaterialComponents_Bridge = 2131558827;
			
			public const int Theme_MaterialComponents_CompactMenu = 2131558828;
			
			public const int Theme_MaterialComponents_Dialog = 2131558829;
			
			public const int Theme_MaterialComponents_Dialog_Alert = 2131558830;
			
			public const int Theme_MaterialComponents_Dialog_MinWidth = 2131558831;
			
			public const int Theme_MaterialComponents_DialogWhenLarge = 2131558832;
			
			public const int Theme_MaterialComponents_Light = 2131558833;
			
			public const int Theme_MaterialComponents_Light_BottomSheetDialog = 2131558834;
			
			public const int Theme_MaterialComponents_Light_Bridge = 2131558835;
			
			public const int Theme_MaterialComponents_Light_DarkActionBar = 2131558836;
			
			public const int Theme_MaterialComponents_Light_DarkActionBar_Bridge = 2131558837;
			
			public const int Theme_MaterialComponents_Light_Dialog = 2131558838;
			
			public const int Theme_MaterialComponents_Light_Dialog_Alert = 2131558839;
			
			public const int Theme_MaterialComponents_Light_Dialog_MinWidth = 2131558840;
			
			public const int Theme_MaterialComponents_Light_DialogWhenLarge = 2131558841;
			
			public const int Theme_MaterialComponents_Light_NoActionBar = 2131558842;
			
			public const int Theme_MaterialComponents_Light_NoActionBar_Bridge = 2131558843;
			
			public const int Theme_MaterialComponents_NoActionBar = 2131558844;
			
			public const int Theme_MaterialComponents_NoActionBar_Bridge = 2131558845;
			
			public const int Theme_MediaRouter = 2131558403;
			
			public const int Theme_MediaRouter_Light = 2131558404;
			
			public const int Theme_MediaRouter_Light_DarkControlPanel = 2131558405;
			
			public const int Theme_MediaRouter_LightControlPanel = 2131558406;
			
			public const int ThemeOverlay_AppCompat = 2131558674;
			
			public const int ThemeOverlay_AppCompat_ActionBar = 2131558675;
			
			public const int ThemeOverlay_AppCompat_Dark = 2131558676;
			
			public const int ThemeOverlay_AppCompat_Dark_ActionBar = 2131558677;
			
			public const int ThemeOverlay_AppCompat_Dialog = 2131558678;
			
			public const int ThemeOverlay_AppCompat_Dialog_Alert = 2131558679;
			
			public const int ThemeOverlay_AppCompat_Light = 2131558680;
			
			public const int ThemeOverlay_MaterialComponents = 2131558846;
			
			public const int ThemeOverlay_MaterialComponents_ActionBar = 2131558847;
			
			public const int ThemeOverlay_MaterialComponents_Dark = 2131558848;
			
			public const int ThemeOverlay_MaterialComponents_Dark_ActionBar = 2131558849;
			
			public const int ThemeOverlay_MaterialComponents_Dialog = 2131558850;
			
			public const int ThemeOverlay_MaterialComponents_Dialog_Alert = 2131558851;
			
			public const int ThemeOverlay_MaterialComponents_Light = 2131558852;
			
			public const int ThemeOverlay_MaterialComponents_TextInputEditText = 2131558853;
			
			public const int ThemeOverlay_MaterialComponents_TextInputEditText_FilledBox = 2131558854;
			
			public const int ThemeOverlay_MaterialComponents_TextInputEditText_FilledBox_Dense = 2131558855;
			
			public const int ThemeOverlay_MaterialComponents_TextInputEditText_OutlinedBox = 2131558856;
			
			public const int ThemeOverlay_MaterialComponents_TextInputEditText_OutlinedBox_Dense = 2131558857;
			
			public const int ThemeOverlay_MediaRouter_Dark = 2131558407;
			
			public const int ThemeOverlay_MediaRouter_Light = 2131558408;
			
			public const int ToolbarTheme = 2131558916;
			
			public const int Widget_AppCompat_ActionBar = 2131558681;
			
			public const int Widget_AppCompat_ActionBar_Solid = 2131558682;
			
			public const int Widget_AppCompat_ActionBar_TabBar = 2131558683;
			
			public const int Widget_AppCompat_ActionBar_TabText = 2131558684;
			
			public const int Widget_AppCompat_ActionBar_TabView = 2131558685;
			
			public const int Widget_AppCompat_ActionButton = 2131558686;
			
			public const int Widget_AppCompat_ActionButton_CloseMode = 2131558687;
			
			public const int Widget_AppCompat_ActionButton_Overflow = 2131558688;
			
			public const int Widget_AppCompat_ActionMode = 2131558689;
			
			public const int Widget_AppCompat_ActivityChooserView = 2131558690;
			
			public const int Widget_AppCompat_AutoCompleteTextView = 2131558691;
			
			public const int Widget_AppCompat_Button = 2131558692;
			
			public const int Widget_AppCompat_Button_Borderless = 2131558693;
			
			public const int Widget_AppCompat_Button_Borderless_Colored = 2131558694;
			
			public const int Widget_AppCompat_Button_ButtonBar_AlertDialog = 2131558695;
			
			public const int Widget_AppCompat_Button_Colored = 2131558696;
			
			public const int Widget_AppCompat_Button_Small = 2131558697;
			
			public const int Widget_AppCompat_ButtonBar = 2131558698;
			
			public const int Widget_AppCompat_ButtonBar_AlertDialog = 2131558699;
			
			public const int Widget_AppCompat_CompoundButton_CheckBox = 2131558700;
			
			public const int Widget_AppCompat_CompoundButton_RadioButton = 2131558701;
			
			public const int Widget_AppCompat_CompoundButton_Switch = 2131558702;
			
			public const int Widget_AppCompat_DrawerArrowToggle = 2131558703;
			
			public const int Widget_AppCompat_DropDownItem_Spinner = 2131558704;
			
			public const int Widget_AppCompat_EditText = 2131558705;
			
			public const int Widget_AppCompat_ImageButton = 2131558706;
			
			public const int Widget_AppCompat_Light_ActionBar = 2131558707;
			
			public const int Widget_AppCompat_Light_ActionBar_Solid = 2131558708;
			
			public const int Widget_AppCompat_Light_ActionBar_Solid_Inverse = 2131558709;
			
			public const int Widget_AppCompat_Light_ActionBar_TabBar = 2131558710;
			
			public const int Widget_AppCompat_Light_ActionBar_TabBar_Inverse = 2131558711;
			
			public const int Widget_AppCompat_Light_ActionBar_TabText = 2131558712;
			
			public const int Widget_AppCompat_Light_ActionBar_TabText_Inverse = 2131558713;
			
			public const int Widget_AppCompat_Light_ActionBar_TabView = 2131558714;
			
			public const int Widget_AppCompat_Light_ActionBar_TabView_Inverse = 2131558715;
			
			public const int Widget_AppCompat_Light_ActionButton = 2131558716;
			
			public const int Widget_AppCompat_Light_ActionButton_CloseMode = 2131558717;
			
			public const int Widget_AppCompat_Light_ActionButton_Overflow = 2131558718;
			
			public const int Widget_AppCompat_Light_ActionMode_Inverse = 2131558719;
			
			public const int Widget_AppCompat_Light_ActivityChooserView = 2131558720;
			
			public const int Widget_AppCompat_Light_AutoCompleteTextView = 2131558721;
			
			public const int Widget_AppCompat_Light_DropDownItem_Spinner = 2131558722;
			
			public const int Widget_AppCompat_Light_ListPopupWindow = 2131558723;
			
			public const int Widget_AppCompat_Light_ListView_DropDown = 2131558724;
			
			public const int Widget_AppCompat_Light_PopupMenu = 2131558725;
			
			public const int Widget_AppCompat_Light_PopupMenu_Overflow = 2131558726;
			
			public const int Widget_AppCompat_Light_SearchView = 2131558727;
			
			public const int Widget_AppCompat_Light_Spinner_DropDown_ActionBar = 2131558728;
			
			public const int Widget_AppCompat_ListMenuView = 2131558729;
			
			public const int Widget_AppCompat_ListPopupWindow = 2131558730;
			
			public const int Widget_AppCompat_ListView = 2131558731;
			
			public const int Widget_AppCompat_ListView_DropDown = 2131558732;
			
			public const int Widget_AppCompat_ListView_Menu = 2131558733;
			
			public const int Widget_AppCompat_PopupMenu = 2131558734;
			
			public const int Widget_AppCompat_PopupMenu_Overflow = 2131558735;
			
			public const int Widget_AppCompat_PopupWindow = 2131558736;
			
			public const int Widget_AppCompat_ProgressBar = 2131558737;
			
			public const int Widget_AppCompat_ProgressBar_Horizontal = 2131558738;
			
			public const int Widget_AppCompat_RatingBar = 2131558739;
			
			public const int Widget_AppCompat_RatingBar_Indicator = 2131558740;
			
			public const int Widget_AppCompat_RatingBar_Small = 2131558741;
			
			public const int Widget_AppCompat_SearchView = 2131558742;
			
			public const int Widget_AppCompat_SearchView_ActionBar = 2131558743;
			
			public const int Widget_AppCompat_SeekBar = 2131558744;
			
			public const int Widget_AppCompat_SeekBar_Discrete = 2131558745;
			
			public const int Widget_AppCompat_Spinner = 2131558746;
			
			public const int Widget_AppCompat_Spinner_DropDown = 2131558747;
			
			public const int Widget_AppCompat_Spinner_DropDown_ActionBar = 2131558748;
			
			public const int Widget_AppCompat_Spinner_Underlined = 2131558749;
			
			public const int Widget_AppCompat_TextView_SpinnerItem = 2131558750;
			
			public const int Widget_AppCompat_Toolbar = 2131558751;
			
			public const int Widget_AppCompat_Toolbar_Button_Navigation = 2131558752;
			
			public const int Widget_CameraView = 2131558911;
			
			public const int Widget_Compat_NotificationActionContainer = 2131558908;
			
			public const int Widget_Compat_NotificationActionText = 2131558909;
			
			public const int Widget_Design_AppBarLayout = 2131558858;
			
			public const int Widget_Design_BottomNavigationView = 2131558859;
			
			public const int Widget_Design_BottomSheet_Modal = 2131558860;
			
			public const int Widget_Design_CollapsingToolbar = 2131558861;
			
			public const int Widget_Design_FloatingActionButton = 2131558862;
			
			public const int Widget_Design_NavigationView = 2131558863;
			
			public const int Widget_Design_ScrimInsetsFrameLayout = 2131558864;
			
			public const int Widget_Design_Snackbar = 2131558865;
			
			public const int Widget_Design_TabLayout = 2131558758;
			
			public const int Widget_Design_TextInputLayout = 2131558866;
			
			public const int Widget_MaterialComponents_BottomAppBar = 2131558867;
			
			public const int Widget_MaterialComponents_BottomAppBar_Colored = 2131558868;
			
			public const int Widget_MaterialComponents_BottomNavigationView = 2131558869;
			
			public const int Widget_MaterialComponents_BottomNavigationView_Colored = 2131558870;
			
			public const int Widget_MaterialComponents_BottomSheet_Modal = 2131558871;
			
			public const int Widget_MaterialComponents_Button = 2131558872;
			
			public const int Widget_MaterialComponents_Button_Icon = 2131558873;
			
			public const int Widget_MaterialComponents_Button_OutlinedButton = 2131558874;
			
			public const int Widget_MaterialComponents_Button_OutlinedButton_Icon = 2131558875;
			
			public const int Widget_MaterialComponents_Button_TextButton = 2131558876;
			
			public const int Widget_MaterialComponents_Button_TextButton_Dialog = 2131558877;
			
			public const int Widget_MaterialComponents_Button_TextButton_Dialog_Icon = 2131558878;
			
			public const int Widget_MaterialComponents_Button_TextButton_Icon = 2131558879;
			
			public const int Widget_MaterialComponents_Button_UnelevatedButton = 2131558880;
			
			public const int Widget_MaterialComponents_Button_UnelevatedButton_Icon = 2131558881;
			
			public const int Widget_MaterialComponents_CardView = 2131558882;
			
			public const int Widget_MaterialComponents_Chip_Action = 2131558883;
			
			public const int Widget_MaterialComponents_Chip_Choice = 2131558884;
			
			public const int Widget_MaterialComponents_Chip_Entry = 2131558885;
			
			public const int Widget_MaterialComponents_Chip_Filter = 2131558886;
			
			public const int Widget_MaterialComponents_ChipGroup = 2131558887;
			
			public const int Widget_MaterialComponents_FloatingActionButton = 2131558888;
			
			public const int Widget_MaterialComponents_NavigationView = 2131558889;
			
			public const int Widget_MaterialComponents_Snackbar = 2131558890;
			
			public const int Widget_MaterialComponents_Snackbar_FullWidth = 2131558891;
			
			public const int Widget_MaterialComponents_TabLayout = 2131558892;
			
			public const int Widget_MaterialComponents_TabLayout_Colored = 2131558893;
			
			public const int Widget_MaterialComponents_TextInputEditText_FilledBox = 2131558894;
			
			public const int Widget_MaterialComponents_TextInputEditText_FilledBox_Dense = 2131558895;
			
			public const int Widget_MaterialComponents_TextInputEditText_OutlinedBox = 2131558896;
			
			public const int Widget_MaterialComponents_TextInputEditText_OutlinedBox_Dense = 2131558897;
			
			public const int Widget_MaterialComponents_TextInputLayout_FilledBox = 2131558898;
			
			public const int Widget_MaterialComponents_TextInputLayout_FilledBox_Dense = 2131558899;
			
			public const int Widget_MaterialComponents_TextInputLayout_OutlinedBox = 2131558900;
			
			public const int Widget_MaterialComponents_TextInputLayout_OutlinedBox_Dense = 2131558901;
			
			public const int Widget_MaterialComponents_Toolbar = 2131558902;
			
			public const int Widget_MediaRouter_Light_MediaRouteButton = 2131558409;
			
			public const int Widget_MediaRouter_MediaRouteButton = 2131558410;
			
			public const int Widget_Support_CoordinatorLayout = 2131558903;
			
			public const int noAnimTheme = 2131558912;
			
			static Style() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Style() {
			}
		}
	}
}
#pragma warning restore 1591
