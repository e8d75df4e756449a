#pragma warning disable 1591

namespace ixdaNix
{
	public partial class Resource
	{
		public partial class Id
		{
			public const int BtnAddDocumentation = 2131493787;
			public const int Cbx_Select = 2131493788;
			public const int ClearButton = 2131493789;
			public const int ContainerContinueUpload = 2131493790;
			public const int ContainerScheme = 2131493791;
			public const int Container_Date = 2131493792;
			public const int Container_Section = 2131493793;
			public const int Container_Task = 2131493794;
			public const int DCContainer = 2131493795;
			public const int Grid_TitleLabel = 2131493796;
			public const int Grid_Value = 2131493797;
			public const int IconContainer = 2131493798;
			public const int Icon_Deadline = 2131493799;
			public const int ImgContinueUploadIcon = 2131493800;
			public const int ImgDelete = 2131493801;
			public const int LeftMenu = 2131493802;
			public const int MainToolBar = 2131493803;
			public const int ProductAndQuantity_Btn_Decrement = 2131493804;
			public const int ProductAndQuantity_Btn_Increment = 2131493805;
			public const int ProductAndQuantity_Container_Quantity = 2131493806;
			public const int ProductAndQuantity_Img_Accessory = 2131493807;
			public const int ProductAndQuantity_Img_Folder = 2131493808;
			public const int ProductAndQuantity_Txt_Quantity = 2131493809;
			public const int ProductAndQuantity_Txt_Title = 2131493810;
			public const int RecyclerView = 2131493811;
			public const int RootBtn = 2131493812;
			public const int Scheme_Txt_Description = 2131493813;
			public const int Scheme_Txt_ShowMore = 2131493814;
			public const int Scheme_Txt_Title = 2131493815;
			public const int Speechbubble_Remove = 2131493816;
			public const int Speechbubble_Right = 2131493817;
			public const int Speechbubble_Title = 2131493818;
			public const int TaskBadgeContainer = 2131493819;
			public const int TextViewProjectDescription = 2131493820;
			public const int Title = 2131493821;
			public const int TxtContinueUploadLabel = 2131493822;
			public const int TxtLastUpdated = 2131493823;
			public const int TxtQuestionsAnsweredCount = 2131493824;
			public const int TxtQuestionsCount = 2131493825;
			public const int TxtSchemeName = 2131493826;
			public const int Txt_AppFunctionName = 2131493827;
			public const int Txt_Deadline = 2131493828;
			public const int Txt_Deadline_Label = 2131493829;
			public const int Txt_QuestionsDone = 2131493830;
			public const int Txt_Text1 = 2131493831;
			public const int Txt_Text2 = 2131493832;
			public const int Txt_Text3 = 2131493833;
			public const int Txt_Title = 2131493834;
			public const int VideoWebView = 2131493835;
			public const int View_Divider = 2131493836;
			public const int View_RightPadding = 2131493837;
			public const int accessoryDrawing = 2131493838;
			public const int accessoryMap = 2131493839;
			public const int accessory_imgview = 2131493840;
			public const int action_default = 2131493841;
			public const int action_menu = 2131493842;
			public const int action_reload = 2131493843;
			public const int action_tasktoolbar_info = 2131493844;
			public const int actionbar_notifcation_textview = 2131493845;
			public const int activityCommunication_Browser = 2131493846;
			public const int activity_about_text_view_description = 2131493847;
			public const int activity_about_text_view_version = 2131493848;
			public const int activity_about_text_view_version_value = 2131493849;
			public const int addnewitem = 2131493850;
			public const int bottom_app_bar = 2131493851;
			public const int btmDelete = 2131493852;
			public const int btmLeft = 2131493853;
			public const int btmRight = 2131493854;
			public const int btmSign = 2131493855;
			public const int btnAnswer = 2131493856;
			public const int btnClear = 2131493857;
			public const int btnContact = 2131493858;
			public const int btnDelete = 2131493859;
			public const int btnDone = 2131493860;
			public const int btnGetDebugDB = 2131493861;
			public const int btnSave = 2131493862;
			public const int btnSaveAndNew = 2131493863;
			public const int btnSaveDraft = 2131493864;
			public const int btnSavenNew = 2131493865;
			public const int btnSend = 2131493866;
			public const int btnSign = 2131493867;
			public const int btnSkip = 2131493868;
			public const int btn_close = 2131493869;
			public const int btn_create_main = 2131493870;
			public const int btn_flash = 2131493871;
			public const int btn_multiple = 2131493872;
			public const int btn_take_picture = 2131493873;
			public const int camera_menu = 2131493874;
			public const int camera_view = 2131493875;
			public const int changeDate_txt_btn_from = 2131493876;
			public const int changeDate_txt_btn_to = 2131493877;
			public const int changeDate_txt_from = 2131493878;
			public const int changeDate_txt_title = 2131493879;
			public const int changeDate_txt_to = 2131493880;
			public const int cltBlack = 2131493881;
			public const int cltBlue = 2131493882;
			public const int cltBrown = 2131493883;
			public const int cltGreen = 2131493884;
			public const int cltRed = 2131493885;
			public const int cltYellow = 2131493886;
			public const int containerBtnSave = 2131493887;
			public const int containerButton = 2131493888;
			public const int containerDeadline = 2131493889;
			public const int containerDrawing = 2131493890;
			public const int containerLocation = 2131493891;
			public const int containerMap = 2131493892;
			public const int containerObserver = 2131493893;
			public const int containerPriority = 2131493894;
			public const int containerResponsible = 2131493895;
			public const int containerRight = 2131493896;
			public const int containerScheduled = 2131493897;
			public const int containerText2 = 2131493898;
			public const int container_app_function = 2131493899;
			public const int container_header = 2131493900;
			public const int container_see_all = 2131493901;
			public const int container_see_own = 2131493902;
			public const int container_taskTextFields = 2131493903;
			public const int container_task_list = 2131493904;
			public const int create_task_add_documentation = 2131493905;
			public const int create_task_assignee_container = 2131493906;
			public const int create_task_deal_container = 2131493907;
			public const int create_task_grid = 2131493908;
			public const int create_task_observer_container = 2131493909;
			public const int create_task_priority_container = 2131493910;
			public const int create_task_priority_label = 2131493911;
			public const int create_task_priority_name_label = 2131493912;
			public const int create_task_priority_status = 2131493913;
			public const int create_task_section_1 = 2131493914;
			public const int create_task_section_2 = 2131493915;
			public const int create_task_section_3 = 2131493916;
			public const int create_task_section_4 = 2131493917;
			public const int create_task_text_fields_container = 2131493918;
			public const int create_task_text_one = 2131493919;
			public const int create_task_text_one_layout = 2131493920;
			public const int create_task_text_two = 2131493921;
			public const int create_task_text_two_layout = 2131493922;
			public const int currentStatusItem = 2131493923;
			public const int dataField_Header = 2131493924;
			public const int dataField_Value = 2131493925;
			public const int datafields_highlights = 2131493926;
			public const int defaultAnswer = 2131493927;
			public const int dividerDrawing = 2131493928;
			public const int dividerMap = 2131493929;
			public const int documentHeadLine = 2131493930;
			public const int documentationCreateEdit = 2131493931;
			public const int drawerLayout = 2131493932;
			public const int drawer_about_btn = 2131493933;
			public const int drawer_all_docs = 2131493934;
			public const int drawer_communication = 2131493935;
			public const int drawer_equipment_administration = 2131493936;
			public const int drawer_global_tasks = 2131493937;
			public const int drawer_logout_btn = 2131493938;
			public const int drawer_notifications = 2131493939;
			public const int drawer_overview = 2131493940;
			public const int drawer_projects = 2131493941;
			public const int drawer_settings_btn = 2131493942;
			public const int editDialogName = 2131493943;
			public const int editDialogNumber = 2131493944;
			public const int editDialogPrice = 2131493945;
			public const int editPlacement = 2131493946;
			public const int editTaskAmount = 2131493947;
			public const int editTaskName = 2131493948;
			public const int editTaskPrice = 2131493949;
			public const int edtPicText = 2131493950;
			public const int equipmentAdministrationScanTitle = 2131493951;
			public const int equipment_administration_list_button_bar_create_button = 2131493952;
			public const int equipment_administration_list_button_bar_create_container = 2131493953;
			public const int equipment_administration_list_button_bar_create_external_storage_container = 2131493954;
			public const int equipment_administration_list_button_bar_create_external_storage_text = 2131493955;
			public const int equipment_administration_list_button_bar_create_storage_button = 2131493956;
			public const int equipment_administration_list_button_bar_create_storage_container = 2131493957;
			public const int equipment_administration_list_button_bar_create_storage_text = 2131493958;
			public const int equipment_administration_list_button_bar_create_text = 2131493959;
			public const int equipment_administration_list_button_bar_options_button = 2131493960;
			public const int equipment_administration_list_move_button = 2131493961;
			public const int equipment_administration_list_pager = 2131493962;
			public const int equipment_administration_list_tab = 2131493963;
			public const int equipment_administration_viewing_history_status_color = 2131493964;
			public const int equipment_topie_alert_label = 2131493965;
			public const int equipment_topie_alert_label_1 = 2131493966;
			public const int equipmentadministration_schemes_listcell_icon = 2131493967;
			public const int equipmentadministration_schemes_listcell_scheme = 2131493968;
			public const int equipmenthistory_description = 2131493969;
			public const int equipmenthistory_name = 2131493970;
			public const int equipmenthistory_status_color_dot = 2131493971;
			public const int equipmentlist_item = 2131493972;
			public const int equipmentlist_item_section_header = 2131493973;
			public const int equipmentremark_description = 2131493974;
			public const int equipmentremark_name = 2131493975;
			public const int equipmentremark_user = 2131493976;
			public const int equipmentstorage_section_header_explain_label = 2131493977;
			public const int equipmentstorage_section_header_quantifier = 2131493978;
			public const int equipmentstorage_section_header_title_label = 2131493979;
			public const int equipmenttopie_description = 2131493980;
			public const int equipmenttopie_id = 2131493981;
			public const int equipmenttopie_status_color_label = 2131493982;
			public const int fileHistoryContainer = 2131493983;
			public const int filter = 2131493984;
			public const int fl_listTouchArea = 2131493985;
			public const int historyItem = 2131493986;
			public const int imageViewArrow = 2131493987;
			public const int imgArrow = 2131493988;
			public const int imgBtnBarcode = 2131493989;
			public const int imgFreehand = 2131493990;
			public const int imgHistoryContainer = 2131493991;
			public const int imgImage = 2131493992;
			public const int imgRemark = 2131493993;
			public const int imgStatusColor = 2131493994;
			public const int img_scheduled = 2131493995;
			public const int img_see_all = 2131493996;
			public const int img_see_own = 2131493997;
			public const int img_unscheduled = 2131493998;
			public const int inputCompany = 2131493999;
			public const int inputUser = 2131494000;
			public const int input_Comment = 2131494001;
			public const int input_remark = 2131494002;
			public const int itemDescription = 2131494003;
			public const int itemList = 2131494004;
			public const int itemTitle = 2131494005;
			public const int ixwebview = 2131494006;
			public const int layoutSaveBtn = 2131494007;
			public const int layout_tabs = 2131494008;
			public const int lblComment = 2131494009;
			public const int lblDeadline = 2131494010;
			public const int lblLocation = 2131494011;
			public const int lblObserver = 2131494012;
			public const int lblPriority = 2131494013;
			public const int lblPriorityColor = 2131494014;
			public const int lblProject = 2131494015;
			public const int lblResponsible = 2131494016;
			public const int lblScheduled = 2131494017;
			public const int lblStatus = 2131494018;
			public const int lblText1 = 2131494019;
			public const int lblText2 = 2131494020;
			public const int lblTitle = 2131494021;
			public const int lbl_camera = 2131494022;
			public const int lbl_database_settings = 2131494023;
			public const int lbl_disable_latestprojects = 2131494024;
			public const int lbl_disable_suggestions = 2131494025;
			public const int lbl_image_copy = 2131494026;
			public const int lbl_imagequality = 2131494027;
			public const int lbl_language = 2131494028;
			public const int lbl_newversion = 2131494029;
			public const int lbl_offline = 2131494030;
			public const int lbl_project_address = 2131494031;
			public const int lbl_project_getall = 2131494032;
			public const int lbl_standard_save_mode = 2131494033;
			public const int lbl_update_settings = 2131494034;
			public const int left_badge_1 = 2131494035;
			public const int left_badge_2 = 2131494036;
			public const int left_badge_3 = 2131494037;
			public const int left_badge_4 = 2131494038;
			public const int left_badge_title = 2131494039;
			public const int limitEditText = 2131494040;
			public const int linRemark = 2131494041;
			public const int lineView = 2131494042;
			public const int lineViewDeadline = 2131494043;
			public const int lineViewLocation = 2131494044;
			public const int lineViewObserver = 2131494045;
			public const int lineViewPriority = 2131494046;
			public const int lineViewResponsible = 2131494047;
			public const int lineViewScheduled = 2131494048;
			public const int listItemImg = 2131494049;
			public const int listItemTxt = 2131494050;
			public const int list_content = 2131494051;
			public const int list_item_divider = 2131494052;
			public const int loader_top = 2131494053;
			public const int login_btnResetPassword = 2131494054;
			public const int login_btnlogin = 2131494055;
			public const int login_editcompanyId = 2131494056;
			public const int login_editpassword = 2131494057;
			public const int login_editusername = 2131494058;
			public const int mDivider = 2131494059;
			public const int mEditText = 2131494060;
			public const int mImgCheckmark = 2131494061;
			public const int mImgIcon = 2131494062;
			public const int mInputLayout = 2131494063;
			public const int mainMenuInbox = 2131494064;
			public const int mainMenuReload = 2131494065;
			public const int mainMenuShow = 2131494066;
			public const int manualandreceipt_image = 2131494067;
			public const int manualandreceipt_txtupload = 2131494068;
			public const int manualandreceipt_uploadlayout = 2131494069;
			public const int manualandreceipt_youtubebeImage = 2131494070;
			public const int map = 2131494071;
			public const int menu_communication = 2131494072;
			public const int menu_communication_lbl = 2131494073;
			public const int menu_company_id_lbl = 2131494074;
			public const int menu_company_id_value = 2131494075;
			public const int menu_company_name_lbl = 2131494076;
			public const int menu_company_name_value = 2131494077;
			public const int menu_edit_dates = 2131494078;
			public const int menu_equipment_administration_lbl = 2131494079;
			public const int menu_global_documents_lbl = 2131494080;
			public const int menu_global_tasks_lbl = 2131494081;
			public const int menu_greeting_text = 2131494082;
			public const int menu_markings = 2131494083;
			public const int menu_notifications_lbl = 2131494084;
			public const int menu_projects_lbl = 2131494085;
			public const int mnbColor = 2131494086;
			public const int mnbReset = 2131494087;
			public const int mnbSave = 2131494088;
			public const int mnbText = 2131494089;
			public const int mnbTool = 2131494090;
			public const int namelist_rv_names = 2131494091;
			public const int nfc_menu = 2131494092;
			public const int overviewMenuAddButton = 2131494093;
			public const int parent_list_item_expand_arrow = 2131494094;
			public const int photoView = 2131494095;
			public const int progress = 2131494096;
			public const int progressBarTop = 2131494097;
			public const int project_accessory = 2131494098;
			public const int project_badge_label_1 = 2131494099;
			public const int project_badge_label_2 = 2131494100;
			public const int project_badge_label_3 = 2131494101;
			public const int project_container_badges_first = 2131494102;
			public const int project_container_badges_second = 2131494103;
			public const int project_description = 2131494104;
			public const int project_filler = 2131494105;
			public const int project_folder_icon = 2131494106;
			public const int project_layout_badges = 2131494107;
			public const int project_timereg = 2131494108;
			public const int project_title_badges_first = 2131494109;
			public const int project_title_badges_second = 2131494110;
			public const int recyclerView1 = 2131494111;
			public const int recyclerViewBase = 2131494112;
			public const int recycler_images = 2131494113;
			public const int recycler_sketches = 2131494114;
			public const int recycler_view = 2131494115;
			public const int refresh = 2131494116;
			public const int remarkContainer = 2131494117;
			public const int response_indicator = 2131494118;
			public const int right_badge_title = 2131494119;
			public const int rvEquipment = 2131494120;
			public const int scannedequipment_button_remove = 2131494121;
			public const int scannedequipment_listitem_name = 2131494122;
			public const int schemeFurther = 2131494123;
			public const int scheme_tablayout = 2131494124;
			public const int scheme_viewpager = 2131494125;
			public const int section_header_label = 2131494126;
			public const int selectstatus = 2131494127;
			public const int signature = 2131494128;
			public const int skbTool = 2131494129;
			public const int snagbilledHeadLine = 2131494130;
			public const int spaceBtnSave = 2131494131;
			public const int speechbubble_btn = 2131494132;
			public const int speechbubble_container = 2131494133;
			public const int speechbubble_img = 2131494134;
			public const int speechbubble_recyclerview = 2131494135;
			public const int speechbubble_text = 2131494136;
			public const int spinner = 2131494137;
			public const int statusLabel = 2131494138;
			public const int suDeleteEwcription = 2131494139;
			public const int switch_project = 2131494140;
			public const int tTxtNoSchemes = 2131494141;
			public const int tabCamera = 2131494142;
			public const int tabImageQuality = 2131494143;
			public const int tabLanguage = 2131494144;
			public const int tabStandardSaveMode = 2131494145;
			public const int tablayout = 2131494146;
			public const int tabs = 2131494147;
			public const int taksPriceDialog = 2131494148;
			public const int taskAmountDialog = 2131494149;
			public const int taskNameDialog = 2131494150;
			public const int task_text_input = 2131494151;
			public const int tasklist_down_icon = 2131494152;
			public const int tasklist_statuscolor = 2131494153;
			public const int tasklist_top_count = 2131494154;
			public const int tasklist_top_title = 2131494155;
			public const int text_count = 2131494156;
			public const int text_title = 2131494157;
			public const int text_two_header = 2131494158;
			public const int text_two_reportable_on_web = 2131494159;
			public const int theBUTTON = 2131494160;
			public const int theSECTIONTEXT = 2131494161;
			public const int timeLabel = 2131494162;
			public const int time_picker_hour = 2131494163;
			public const int time_picker_minute = 2131494164;
			public const int toggle_disable_latestprojects = 2131494165;
			public const int toggle_disable_suggestions = 2131494166;
			public const int toggle_icon = 2131494167;
			public const int toggle_image_copy = 2131494168;
			public const int toggle_offline = 2131494169;
			public const int toggle_project_address = 2131494170;
			public const int toggle_project_getall = 2131494171;
			public const int topSpinner = 2131494172;
			public const int txtByUser = 2131494173;
			public const int txtComment = 2131494174;
			public const int txtDeadline = 2131494175;
			public const int txtDocFileHeadline = 2131494176;
			public const int txtDocImgHeadline = 2131494177;
			public const int txtDocTxtHeadline = 2131494178;
			public const int txtDrawing = 2131494179;
			public const int txtHeader = 2131494180;
			public const int txtHistoryContainer = 2131494181;
			public const int txtInfo = 2131494182;
			public const int txtLocation = 2131494183;
			public const int txtMap = 2131494184;
			public const int txtObserver = 2131494185;
			public const int txtPriority = 2131494186;
			public const int txtProject = 2131494187;
			public const int txtRemark = 2131494188;
			public const int txtResponsible = 2131494189;
			public const int txtScheduled = 2131494190;
			public const int txtSchemeName = 2131494191;
			public const int txtSeek = 2131494192;
			public const int txtSkip = 2131494193;
			public const int txtStatus = 2131494194;
			public const int txtText1 = 2131494195;
			public const int txtText2 = 2131494196;
			public const int txtTitle = 2131494197;
			public const int txtUser = 2131494198;
			public const int txt_ByUser = 2131494199;
			public const int txt_Comment = 2131494200;
			public const int txt_Status = 2131494201;
			public const int txt_Title = 2131494202;
			public const int txt_answer = 2131494203;
			public const int txt_detail_app_function = 2131494204;
			public const int txt_detail_entreprise = 2131494205;
			public const int txt_detail_priority = 2131494206;
			public const int txt_detail_task_list = 2131494207;
			public const int txt_edit = 2131494208;
			public const int txt_header_title = 2131494209;
			public const int txt_lblComment = 2131494210;
			public const int txt_lblStatus = 2131494211;
			public const int txt_lbl_app_function = 2131494212;
			public const int txt_lbl_entreprise = 2131494213;
			public const int txt_lbl_see_all = 2131494214;
			public const int txt_lbl_see_own = 2131494215;
			public const int txt_lbl_task_list = 2131494216;
			public const int txt_lbl_unscheduled = 2131494217;
			public const int txt_no_content = 2131494218;
			public const int txt_notification_count_main = 2131494219;
			public const int txt_photos = 2131494220;
			public const int txt_photos_count = 2131494221;
			public const int txt_tab_number = 2131494222;
			public const int txt_tab_title = 2131494223;
			public const int txt_theDocCount = 2131494224;
			public const int txt_tiet_comment = 2131494225;
			public const int viewPager = 2131494226;
			public const int webView_webview = 2131494227;
			public const int wvAddInformation = 2131494228;
			
			public const int ALT = 2131492933;
			
			public const int Btn_Login = 2131493334;
			
			public const int CTRL = 2131492934;
			
			public const int EditText_CompanyId = 2131493331;
			
			public const int EditText_Password = 2131493333;
			
			public const int EditText_Username = 2131493332;
			
			public const int FUNCTION = 2131492935;
			
			public const int META = 2131492936;
			
			public const int ObserverDivider = 2131493510;
			
			public const int ResponsibleDivider = 2131493506;
			
			public const int SHIFT = 2131492937;
			
			public const int SYM = 2131492938;
			
			public const int absoluteLayout = 2131493341;
			
			public const int accessory = 2131493539;
			
			public const int accessory_container = 2131493626;
			
			public const int action0 = 2131493710;
			
			public const int action_bar = 2131493149;
			
			public const int action_bar_activity_content = 2131492865;
			
			public const int action_bar_container = 2131493148;
			
			public const int action_bar_root = 2131493144;
			
			public const int action_bar_spinner = 2131492866;
			
			public const int action_bar_subtitle = 2131493114;
			
			public const int action_bar_title = 2131493113;
			
			public const int action_color = 2131493750;
			
			public const int action_container = 2131493707;
			
			public const int action_context_bar = 2131493150;
			
			public const int action_delete = 2131493755;
			
			public const int action_divider = 2131493714;
			
			public const int action_image = 2131493708;
			
			public const int action_menu_divider = 2131492867;
			
			public const int action_menu_presenter = 2131492868;
			
			public const int action_mode_bar = 2131493146;
			
			public const int action_mode_bar_stub = 2131493145;
			
			public const int action_mode_close_button = 2131493115;
			
			public const int action_refresh = 2131493749;
			
			public const int action_rotateLeft = 2131493753;
			
			public const int action_rotateRight = 2131493754;
			
			public const int action_search = 2131493770;
			
			public const int action_size = 2131493751;
			
			public const int action_text = 2131493709;
			
			public const int action_tools = 2131493752;
			
			public const int actionmenu = 2131493324;
			
			public const int actions = 2131493723;
			
			public const int activity_chooser_view_content = 2131493116;
			
			public const int add = 2131492922;
			
			public const int addContainer = 2131493566;
			
			public const int addInspectionIntervalButton = 2131493269;
			
			public const int addKeyValueButton = 2131493015;
			
			public const int addText = 2131493567;
			
			public const int adjust_height = 2131492906;
			
			public const int adjust_width = 2131492907;
			
			public const int alertText = 2131493538;
			
			public const int alertTextBack = 2131493537;
			
			public const int alertTitle = 2131493135;
			
			public const int all = 2131492975;
			
			public const int always = 2131492939;
			
			public const int arrow = 2131493628;
			
			public const int asterix = 2131493525;
			
			public const int async = 2131492976;
			
			public const int auto = 2131492911;
			
			public const int back = 2131492994;
			
			public const int background_image = 2131493728;
			
			public const int badgeContainer = 2131493572;
			
			public const int baseline = 2131492993;
			
			public const int beginning = 2131492930;
			
			public const int blocking = 2131492977;
			
			public const int blue = 2131493002;
			
			public const int bottom = 2131492944;
			
			public const int bottomText = 2131493536;
			
			public const int bottom_line = 2131493584;
			
			public const int btn = 2131493007;
			
			public const int btnClose = 2131493177;
			
			public const int btnDrawLines = 2131493339;
			
			public const int btnFlash = 2131493174;
			
			public const int btnHolder = 2131493233;
			
			public const int btnMinus = 2131493588;
			
			public const int btnMove = 2131493291;
			
			public const int btnMultiple = 2131493338;
			
			public const int btnPlus = 2131493590;
			
			public const int btnStart = 2131493208;
			
			public const int btnStop = 2131493207;
			
			public const int btnStopPlaying = 2131493206;
			
			public const int btnSwitchCamera = 2131493458;
			
			public const int btnTakePicture = 2131493175;
			
			public const int btnUndo = 2131493236;
			
			public const int btn_about_branovik = 2131493705;
			
			public const int btn_add_documentation = 2131493036;
			
			public const int btn_answer = 2131493513;
			
			public const int btn_answer_picker = 2131493375;
			
			public const int btn_camera_quick = 2131493008;
			
			public const int btn_cancel = 2131493348;
			
			public const int btn_clear = 2131493198;
			
			public const int btn_comment_dictionary = 2131493377;
			
			public const int btn_contact = 2131493418;
			
			public const int btn_database_settings = 2131493403;
			
			public const int btn_delete = 2131493202;
			
			public const int btn_disable_latestprojects = 2131493396;
			
			public const int btn_disable_suggestions = 2131493398;
			
			public const int btn_done = 2131493094;
			
			public const int btn_download = 2131493228;
			
			public const int btn_forgotPassword = 2131493335;
			
			public const int btn_from = 2131493181;
			
			public const int btn_get_contacts = 2131493386;
			
			public const int btn_getdebugdb = 2131493199;
			
			public const int btn_image_copy = 2131493392;
			
			public const int btn_list_item = 2131493078;
			
			public const int btn_logout = 2131493706;
			
			public const int btn_new_version = 2131493405;
			
			public const int btn_not_relevant = 2131493370;
			
			public const int btn_offline = 2131493390;
			
			public const int btn_project_address = 2131493394;
			
			public const int btn_project_getall = 2131493400;
			
			public const int btn_project_info = 2131493326;
			
			public const int btn_register = 2131493329;
			
			public const int btn_save = 2131493184;
			
			public const int btn_save_and_new = 2131493188;
			
			public const int btn_save_draft = 2131493380;
			
			public const int btn_select_product = 2131493190;
			
			public const int btn_send = 2131493197;
			
			public const int btn_send_from_device = 2131493387;
			
			public const int btn_send_from_server = 2131493388;
			
			public const int btn_settings = 2131493704;
			
			public const int btn_sign = 2131493419;
			
			public const int btn_skip = 2131493378;
			
			public const int btn_to = 2131493183;
			
			public const int btn_update_settings = 2131493401;
			
			public const int buttonContainer = 2131493290;
			
			public const int buttonPanel = 2131493122;
			
			public const int buttons = 2131493328;
			
			public const int camera = 2131493173;
			
			public const int cancel_action = 2131493711;
			
			public const int caption = 2131493730;
			
			public const int cellContainer = 2131493533;
			
			public const int center = 2131492952;
			
			public const int center_horizontal = 2131492956;
			
			public const int center_vertical = 2131492957;
			
			public const int changeStatusButton = 2131493320;
			
			public const int changeStatusButtonContainer = 2131493317;
			
			public const int changeStatusButtonText = 2131493319;
			
			public const int changeStatusButtonTextContainer = 2131493318;
			
			public const int checkBox = 2131493614;
			
			public const int checkbox = 2131493142;
			
			public const int checkmark = 2131493546;
			
			public const int chronometer = 2131493719;
			
			public const int clear_label = 2131493733;
			
			public const int clip_horizontal = 2131492972;
			
			public const int clip_vertical = 2131492973;
			
			public const int collapseActionView = 2131492940;
			
			public const int colorCircle = 2131493071;
			
			public const int color_view = 2131493583;
			
			public const int column = 2131492982;
			
			public const int column_reverse = 2131492983;
			
			public const int container = 2131493016;
			
			public const int container2 = 2131493340;
			
			public const int container_answertype_edittext = 2131493371;
			
			public const int container_answertype_signature = 2131493376;
			
			public const int container_appfunction = 2131493429;
			
			public const int container_btn = 2131493512;
			
			public const int container_btn_save = 2131493187;
			
			public const int container_choose_assignee = 2131493040;
			
			public const int container_choose_observer = 2131493042;
			
			public const int container_continue_upload = 2131493609;
			
			public const int container_create_deal = 2131493035;
			
			public const int container_deadline = 2131493494;
			
			public const int container_dictation = 2131493063;
			
			public const int container_doc = 2131493105;
			
			public const int container_doc_file = 2131493111;
			
			public const int container_doc_img = 2131493107;
			
			public const int container_doc_txt = 2131493109;
			
			public const int container_drawing = 2131493058;
			
			public const int container_entreprise = 2131493423;
			
			public const int container_first_badges = 2131493571;
			
			public const int container_location = 2131493485;
			
			public const int container_mark_on_drawing = 2131493086;
			
			public const int container_mark_on_map = 2131493090;
			
			public const int container_observer = 2131493507;
			
			public const int container_photo = 2131493046;
			
			public const int container_priority = 2131493426;
			
			public const int container_question = 2131493602;
			
			public const int container_responsible = 2131493503;
			
			public const int container_right = 2131493043;
			
			public const int container_scheduled = 2131493435;
			
			public const int container_scheme = 2131493604;
			
			public const int container_second_badges = 2131493595;
			
			public const int container_section = 2131493364;
			
			public const int container_seeall = 2131493444;
			
			public const int container_seeown = 2131493441;
			
			public const int container_sketches = 2131493052;
			
			public const int container_speechbubble = 2131493009;
			
			public const int container_task = 2131493620;
			
			public const int container_tasklist = 2131493432;
			
			public const int container_tasktextfields = 2131493029;
			
			public const int container_text = 2131493629;
			
			public const int container_text2 = 2131493500;
			
			public const int container_unscheduled = 2131493438;
			
			public const int content = 2131493138;
			
			public const int contentPanel = 2131493125;
			
			public const int coordinator = 2131493461;
			
			public const int count = 2131493627;
			
			public const int countText = 2131493075;
			
			public const int createButton = 2131493244;
			
			public const int createEquipmentButton = 2131493300;
			
			public const int createEquipmentContainer = 2131493298;
			
			public const int createEquipmentText = 2131493299;
			
			public const int createMainStorageButton = 2131493297;
			
			public const int createMainStorageContainer = 2131493295;
			
			public const int createMainStorageText = 2131493296;
			
			public const int createProjectStorageButton = 2131493294;
			
			public const int createProjectStorageContainer = 2131493292;
			
			public const int createProjectStorageText = 2131493293;
			
			public const int currentLocationAccessory = 2131493250;
			
			public const int currentLocationContainer = 2131493247;
			
			public const int currentLocationLabelText = 2131493248;
			
			public const int currentLocationValueText = 2131493249;
			
			public const int current_status_item = 2131493511;
			
			public const int custom = 2131493132;
			
			public const int customPanel = 2131493131;
			
			public const int dark = 2131492912;
			
			public const int dealEditAmount = 2131493740;
			
			public const int dealEditPrice = 2131493743;
			
			public const int dealEditText = 2131493737;
			
			public const int decor_content_parent = 2131493147;
			
			public const int default_activity_button = 2131493119;
			
			public const int deleteButton = 2131493312;
			
			public const int deleteButtonContainer = 2131493309;
			
			public const int deleteButtonText = 2131493311;
			
			public const int deleteButtonTextContainer = 2131493310;
			
			public const int deprecationPeriodEditText = 2131493286;
			
			public const int deprecationPeriodInputLayout = 2131493285;
			
			public const int design_bottom_sheet = 2131493463;
			
			public const int design_menu_item_action_area = 2131493468;
			
			public const int design_menu_item_action_area_stub = 2131493467;
			
			public const int design_menu_item_text = 2131493466;
			
			public const int design_navigation_view = 2131493465;
			
			public const int detailstitle = 2131493454;
			
			public const int dictionary = 2131493558;
			
			public const int disableHome = 2131492916;
			
			public const int divider = 2131493018;
			
			public const int divider_deadline = 2131493497;
			
			public const int divider_dictation = 2131493067;
			
			public const int divider_drawing = 2131493062;
			
			public const int divider_location = 2131493488;
			
			public const int divider_mark_on_drawing = 2131493089;
			
			public const int divider_mark_on_map = 2131493093;
			
			public const int divider_photo = 2131493051;
			
			public const int divider_priority = 2131493491;
			
			public const int divider_scheduled = 2131493493;
			
			public const int divider_sketches = 2131493057;
			
			public const int documentation_create_edit = 2131493379;
			
			public const int down = 2131492981;
			
			public const int drawer = 2131493076;
			
			public const int drawer_layout = 2131493287;
			
			public const int economyContainer = 2131493281;
			
			public const int economySectionText = 2131493282;
			
			public const int editButton = 2131493316;
			
			public const int editButtonContainer = 2131493313;
			
			public const int editButtonText = 2131493315;
			
			public const int editButtonTextContainer = 2131493314;
			
			public const int editText = 2131493524;
			
			public const int edit_company = 2131493417;
			
			public const int edit_note = 2131493069;
			
			public const int edit_query = 2131493151;
			
			public const int edit_text = 2131493625;
			
			public const int edit_text1 = 2131493026;
			
			public const int edit_text2 = 2131493028;
			
			public const int edit_text_comment = 2131493201;
			
			public const int edit_text_name = 2131493193;
			
			public const int edit_text_remark = 2131493195;
			
			public const int edit_user = 2131493416;
			
			public const int edittext_answer = 2131493373;
			
			public const int edittext_comment = 2131493422;
			
			public const int edittext_mailaddress = 2131493383;
			
			public const int edittext_message = 2131493385;
			
			public const int end = 2131492931;
			
			public const int end_padder = 2131493725;
			
			public const int enterAlways = 2131492946;
			
			public const int enterAlwaysCollapsed = 2131492947;
			
			public const int equipmentName = 2131493306;
			
			public const int etActivity = 2131493452;
			
			public const int etBreak = 2131493453;
			
			public const int etDescription = 2131493451;
			
			public const int etEndTime = 2131493450;
			
			public const int etStartTime = 2131493449;
			
			public const int etTextbox = 2131493633;
			
			public const int etTxt = 2131493457;
			
			public const int exitUntilCollapsed = 2131492948;
			
			public const int expandIcon = 2131493346;
			
			public const int expand_activities_button = 2131493117;
			
			public const int expanded_menu = 2131493141;
			
			public const int extraOptionsButton = 2131493321;
			
			public const int fab_label = 2131492900;
			
			public const int fieldContainer = 2131493262;
			
			public const int field_container = 2131493192;
			
			public const int fill = 2131492969;
			
			public const int fill_horizontal = 2131492974;
			
			public const int fill_vertical = 2131492958;
			
			public const int filled = 2131492970;
			
			public const int fillerView = 2131493600;
			
			public const int filterContainer = 2131493344;
			
			public const int filterExpander = 2131493345;
			
			public const int filterLayout = 2131493476;
			
			public const int filterScrollView = 2131493343;
			
			public const int firstLabel = 2131493540;
			
			public const int first_badge_1 = 2131493574;
			
			public const int first_badge_2 = 2131493575;
			
			public const int first_badge_3 = 2131493576;
			
			public const int first_badge_4 = 2131493577;
			
			public const int @fixed = 2131492967;
			
			public const int flex_end = 2131492989;
			
			public const int flex_start = 2131492990;
			
			public const int flexboxLayout = 2131493096;
			
			public const int forever = 2131492978;
			
			public const int front = 2131492995;
			
			public const int ghost_view = 2131492874;
			
			public const int glsurfaceview = 2131493229;
			
			public const int green = 2131493003;
			
			public const int greenView = 2131493073;
			
			public const int gridView = 2131493038;
			
			public const int group_divider = 2131493137;
			
			public const int headline = 2131493586;
			
			public const int home = 2131492869;
			
			public const int homeAsUp = 2131492917;
			
			public const int horizontalView = 2131493420;
			
			public const int hours = 2131493726;
			
			public const int hybrid = 2131492901;
			
			public const int icon = 2131493121;
			
			public const int icon_calendar = 2131493622;
			
			public const int icon_group = 2131493724;
			
			public const int icon_only = 2131492908;
			
			public const int ifRoom = 2131492941;
			
			public const int image = 2131493118;
			
			public const int imageView = 2131493347;
			
			public const int img = 2131493097;
			
			public const int imgAnnotation = 2131493591;
			
			public const int imgIcon = 2131493585;
			
			public const int img_accessory = 2131493034;
			
			public const int img_accessory_drawing = 2131493088;
			
			public const int img_accessory_map = 2131493092;
			
			public const int img_accessory_timereg = 2131493593;
			
			public const int img_annotation = 2131493565;
			
			public const int img_arrow = 2131493044;
			
			public const int img_barcode = 2131493085;
			
			public const int img_checkmark = 2131493021;
			
			public const int img_chk_scheduled = 2131493437;
			
			public const int img_chk_seeall = 2131493446;
			
			public const int img_chk_seeown = 2131493443;
			
			public const int img_chk_unscheduled = 2131493440;
			
			public const int img_continue_upload = 2131493610;
			
			public const int img_delete = 2131493613;
			
			public const int img_dictation_add = 2131493066;
			
			public const int img_drawing_add = 2131493061;
			
			public const int img_expand_collapse = 2131493516;
			
			public const int img_eye = 2131493012;
			
			public const int img_folder = 2131493592;
			
			public const int img_icon = 2131493017;
			
			public const int img_photo_add = 2131493049;
			
			public const int img_remark = 2131493563;
			
			public const int img_remove = 2131493519;
			
			public const int img_sketches_add = 2131493055;
			
			public const int img_status_color = 2131493550;
			
			public const int info = 2131493720;
			
			public const int infoCellContainer = 2131493479;
			
			public const int info_text = 2131493618;
			
			public const int input = 2131493020;
			
			public const int inputLayout = 2131493523;
			
			public const int input_layout = 2131493019;
			
			public const int input_layout_answertype = 2131493372;
			
			public const int input_layout_comment = 2131493200;
			
			public const int input_layout_mail = 2131493382;
			
			public const int input_layout_message = 2131493384;
			
			public const int input_layout_remark = 2131493194;
			
			public const int input_layout_text1 = 2131493025;
			
			public const int input_layout_text2 = 2131493027;
			
			public const int inspectionAddNewContainer = 2131493268;
			
			public const int inspectionContainer = 2131493266;
			
			public const int inspectionContentContainer = 2131493270;
			
			public const int inspectionFrequencyEditText = 2131493532;
			
			public const int inspectionFrequencyInputLayout = 2131493531;
			
			public const int inspectionLastInspectedLabelText = 2131493529;
			
			public const int inspectionLastInspectedValueText = 2131493530;
			
			public const int inspectionRemoveInterval = 2131493526;
			
			public const int inspectionSchemeLabelText = 2131493527;
			
			public const int inspectionSchemeValueText = 2131493528;
			
			public const int inspectionSectionText = 2131493267;
			
			public const int italic = 2131492979;
			
			public const int item_touch_helper_previous_elevation = 2131492864;
			
			public const int labelDrawLines = 2131493234;
			
			public const int labelMultiple = 2131493337;
			
			public const int labelText = 2131493521;
			
			public const int labeled = 2131492953;
			
			public const int largeLabel = 2131493460;
			
			public const int layout = 2131493172;
			
			public const int lbl_title = 2131493514;
			
			public const int lbl_value = 2131493515;
			
			public const int left = 2131492959;
			
			public const int leftLabel = 2131493547;
			
			public const int leftText = 2131493070;
			
			public const int left_drawer = 2131493302;
			
			public const int light = 2131492913;
			
			public const int line1 = 2131492892;
			
			public const int line3 = 2131492893;
			
			public const int linearlayout = 2131493447;
			
			public const int linearlayout_highlighted_fields = 2131493562;
			
			public const int list = 2131493083;
			
			public const int listMode = 2131492914;
			
			public const int listPager = 2131493289;
			
			public const int list_answer_type = 2131493374;
			
			public const int list_item = 2131493120;
			
			public const int list_photos = 2131493050;
			
			public const int list_sketches = 2131493056;
			
			public const int loader = 2131493112;
			
			public const int locationContainer = 2131493245;
			
			public const int locationSectionText = 2131493246;
			
			public const int ltr = 2131493000;
			
			public const int manualsAndReceiptsContainer = 2131493271;
			
			public const int manualsAndReceiptsSectionText = 2131493272;
			
			public const int manualsAndReceiptsTitle = 2131493480;
			
			public const int manualsContainer = 2131493273;
			
			public const int manualsCount = 2131493275;
			
			public const int manualsList = 2131493276;
			
			public const int manualsTitle = 2131493274;
			
			public const int mark = 2131493005;
			
			public const int marquee = 2131492980;
			
			public const int masked = 2131493748;
			
			public const int masterDataContainer = 2131493254;
			
			public const int masterDataSectionText = 2131493255;
			
			public const int media_actions = 2131493713;
			
			public const int menu_add = 2131493756;
			
			public const int menu_answer_all = 2131493758;
			
			public const int menu_back = 2131493767;
			
			public const int menu_barcode = 2131493766;
			
			public const int menu_camera = 2131493760;
			
			public const int menu_change_date = 2131493779;
			
			public const int menu_create = 2131493774;
			
			public const int menu_drawer = 2131493768;
			
			public const int menu_drawing = 2131493775;
			
			public const int menu_email = 2131493772;
			
			public const int menu_filter = 2131493761;
			
			public const int menu_home = 2131493771;
			
			public const int menu_info = 2131493759;
			
			public const int menu_list_search = 2131493780;
			
			public const int menu_nfc = 2131493765;
			
			public const int menu_qr = 2131493764;
			
			public const int menu_readall = 2131493769;
			
			public const int menu_refresh = 2131493763;
			
			public const int menu_save = 2131493762;
			
			public const int menu_save_checkmark = 2131493773;
			
			public const int menu_send_mail = 2131493778;
			
			public const int menu_show_drawing = 2131493777;
			
			public const int menu_show_map = 2131493776;
			
			public const int menu_signature = 2131493757;
			
			public const int message = 2131493164;
			
			public const int middle = 2131492932;
			
			public const int mini = 2131492964;
			
			public const int minutes = 2131493727;
			
			public const int moveButton = 2131493305;
			
			public const int mr_art = 2131493664;
			
			public const int mr_cast_checkbox = 2131493649;
			
			public const int mr_cast_close_button = 2131493642;
			
			public const int mr_cast_group_icon = 2131493637;
			
			public const int mr_cast_group_name = 2131493638;
			
			public const int mr_cast_list = 2131493636;
			
			public const int mr_cast_meta = 2131493641;
			
			public const int mr_cast_meta_art = 2131493643;
			
			public const int mr_cast_meta_subtitle = 2131493645;
			
			public const int mr_cast_meta_title = 2131493644;
			
			public const int mr_cast_route_icon = 2131493647;
			
			public const int mr_cast_route_name = 2131493648;
			
			public const int mr_cast_stop_button = 2131493646;
			
			public const int mr_cast_volume_layout = 2131493650;
			
			public const int mr_cast_volume_slider = 2131493651;
			
			public const int mr_chooser_list = 2131493653;
			
			public const int mr_chooser_route_desc = 2131493656;
			
			public const int mr_chooser_route_icon = 2131493654;
			
			public const int mr_chooser_route_name = 2131493655;
			
			public const int mr_chooser_title = 2131493652;
			
			public const int mr_close = 2131493661;
			
			public const int mr_control_divider = 2131493667;
			
			public const int mr_control_playback_ctrl = 2131493678;
			
			public const int mr_control_subtitle = 2131493681;
			
			public const int mr_control_title = 2131493680;
			
			public const int mr_control_title_container = 2131493679;
			
			public const int mr_custom_control = 2131493662;
			
			public const int mr_default_control = 2131493663;
			
			public const int mr_dialog_area = 2131493658;
			
			public const int mr_dialog_header_name = 2131493673;
			
			public const int mr_expandable_area = 2131493657;
			
			public const int mr_group_expand_collapse = 2131493682;
			
			public const int mr_group_volume_route_name = 2131493639;
			
			public const int mr_group_volume_slider = 2131493640;
			
			public const int mr_media_main_control = 2131493665;
			
			public const int mr_name = 2131493660;
			
			public const int mr_picker_close_button = 2131493674;
			
			public const int mr_picker_list = 2131493675;
			
			public const int mr_picker_route_icon = 2131493676;
			
			public const int mr_picker_route_name = 2131493677;
			
			public const int mr_playback_control = 2131493666;
			
			public const int mr_title_bar = 2131493659;
			
			public const int mr_volume_control = 2131493668;
			
			public const int mr_volume_group_list = 2131493669;
			
			public const int mr_volume_item_icon = 2131493671;
			
			public const int mr_volume_slider = 2131493672;
			
			public const int mtrl_child_content_container = 2131492884;
			
			public const int mtrl_internal_children_alpha_tag = 2131492885;
			
			public const int multiply = 2131492923;
			
			public const int mustAnswer = 2131493634;
			
			public const int nameInputLayout = 2131493241;
			
			public const int nameText = 2131493074;
			
			public const int nav_communication = 2131493693;
			
			public const int nav_equipment_administration = 2131493702;
			
			public const int nav_global_docs = 2131493700;
			
			public const int nav_global_tasks = 2131493698;
			
			public const int nav_notifications = 2131493691;
			
			public const int nav_overview = 2131493689;
			
			public const int nav_projects = 2131493696;
			
			public const int navigation_drawer = 2131493683;
			
			public const int navigation_header_container = 2131493464;
			
			public const int never = 2131492942;
			
			public const int nfcButton = 2131493475;
			
			public const int noTasksText = 2131493342;
			
			public const int none = 2131492902;
			
			public const int normal = 2131492903;
			
			public const int notification_background = 2131493722;
			
			public const int notification_main_column = 2131493716;
			
			public const int notification_main_column_container = 2131493715;
			
			public const int nowrap = 2131492986;
			
			public const int off = 2131492996;
			
			public const int on = 2131492997;
			
			public const int optionsButton = 2131493301;
			
			public const int originLocationLabelText = 2131493252;
			
			public const int originLocationValueText = 2131493253;
			
			public const int originalLocationContainer = 2131493251;
			
			public const int outerContainer = 2131493288;
			
			public const int outline = 2131492971;
			
			public const int pOverViewListItemProjectAdr = 2131493561;
			
			public const int pOverViewListItemRoot = 2131493559;
			
			public const int pager = 2131493308;
			
			public const int pager_container = 2131493367;
			
			public const int parallax = 2131492962;
			
			public const int parentPanel = 2131493124;
			
			public const int parent_matrix = 2131492875;
			
			public const int pdfView = 2131493170;
			
			public const int pendingInspectionText = 2131493478;
			
			public const int pendingResponseText = 2131493477;
			
			public const int pin = 2131492963;
			
			public const int preview = 2131493171;
			
			public const int priceEditText = 2131493284;
			
			public const int priceInputLayout = 2131493283;
			
			public const int priority_color = 2131493490;
			
			public const int priority_container = 2131493030;
			
			public const int priority_label = 2131493031;
			
			public const int priority_name_label = 2131493033;
			
			public const int priority_status = 2131493032;
			
			public const int progressBar = 2131493045;
			
			public const int progress_circular = 2131492870;
			
			public const int progress_horizontal = 2131492871;
			
			public const int qrcode = 2131493557;
			
			public const int quantityWrapper = 2131493587;
			
			public const int radio = 2131493143;
			
			public const int receiptsContainer = 2131493277;
			
			public const int receiptsCount = 2131493279;
			
			public const int receiptsList = 2131493280;
			
			public const int receiptsTitle = 2131493278;
			
			public const int red = 2131493004;
			
			public const int redEye = 2131492998;
			
			public const int remark_container = 2131493238;
			
			public const int removeButton = 2131493601;
			
			public const int requiredField = 2131493554;
			
			public const int right = 2131492960;
			
			public const int rightIcon = 2131493544;
			
			public const int rightLabel = 2131493548;
			
			public const int rightText = 2131493072;
			
			public const int right_badge_1 = 2131493579;
			
			public const int right_badge_2 = 2131493580;
			
			public const int right_badge_3 = 2131493581;
			
			public const int right_badge_4 = 2131493582;
			
			public const int right_icon = 2131493721;
			
			public const int right_side = 2131493717;
			
			public const int row = 2131492984;
			
			public const int row_reverse = 2131492985;
			
			public const int rtl = 2131493001;
			
			public const int satellite = 2131492904;
			
			public const int saveButton = 2131493082;
			
			public const int save_image_matrix = 2131492876;
			
			public const int save_non_transition_alpha = 2131492877;
			
			public const int save_scale_type = 2131492878;
			
			public const int scanButton = 2131493474;
			
			public const int schemeText = 2131493543;
			
			public const int scheme_field_pager = 2131493368;
			
			public const int schemesContainer = 2131493263;
			
			public const int schemesFieldContainer = 2131493265;
			
			public const int schemesSectionText = 2131493264;
			
			public const int screen = 2131492924;
			
			public const int scroll = 2131492949;
			
			public const int scrollIndicatorDown = 2131493130;
			
			public const int scrollIndicatorUp = 2131493126;
			
			public const int scrollView = 2131493127;
			
			public const int scrollable = 2131492968;
			
			public const int scrollview = 2131493191;
			
			public const int searchBar = 2131493473;
			
			public const int searchView = 2131493081;
			
			public const int search_badge = 2131493153;
			
			public const int search_bar = 2131493152;
			
			public const int search_button = 2131493154;
			
			public const int search_close_btn = 2131493159;
			
			public const int search_edit_frame = 2131493155;
			
			public const int search_go_btn = 2131493161;
			
			public const int search_mag_icon = 2131493156;
			
			public const int search_plate = 2131493157;
			
			public const int search_src_text = 2131493158;
			
			public const int search_voice_btn = 2131493162;
			
			public const int secondLabel = 2131493541;
			
			public const int second_badge_1 = 2131493597;
			
			public const int second_badge_2 = 2131493598;
			
			public const int second_badge_3 = 2131493599;
			
			public const int section1 = 2131493024;
			
			public const int section2 = 2131493037;
			
			public const int section3 = 2131493039;
			
			public const int section4 = 2131493041;
			
			public const int sectionText = 2131493304;
			
			public const int seek1 = 2131493470;
			
			public const int select_dialog_listview = 2131493163;
			
			public const int selected = 2131492954;
			
			public const int shortcut = 2131493139;
			
			public const int showCustom = 2131492918;
			
			public const int showHome = 2131492919;
			
			public const int showTitle = 2131492920;
			
			public const int shutter_view = 2131493178;
			
			public const int signature_canvas = 2131493729;
			
			public const int signature_line = 2131493731;
			
			public const int signature_prompt = 2131493732;
			
			public const int smallLabel = 2131493459;
			
			public const int snackbar_action = 2131492886;
			
			public const int snackbar_text = 2131492887;
			
			public const int snap = 2131492950;
			
			public const int snapMargins = 2131492951;
			
			public const int space_around = 2131492991;
			
			public const int space_between = 2131492992;
			
			public const int space_btn_save = 2131493186;
			
			public const int spacer = 2131493123;
			
			public const int speecbubble_list = 2131493013;
			
			public const int speechbubble = 2131493014;
			
			public const int speechbubble_arrow = 2131493010;
			
			public const int split_action_bar = 2131492872;
			
			public const int src_atop = 2131492925;
			
			public const int src_in = 2131492926;
			
			public const int src_over = 2131492927;
			
			public const int standard = 2131492909;
			
			public const int start = 2131492961;
			
			public const int statusAccessory = 2131493261;
			
			public const int statusColor = 2131493545;
			
			public const int statusColorView = 2131493549;
			
			public const int statusContainer = 2131493242;
			
			public const int statusLabelText = 2131493259;
			
			public const int statusSectionText = 2131493243;
			
			public const int statusText = 2131493534;
			
			public const int statusValueText = 2131493260;
			
			public const int status_bar_latest_event_content = 2131493712;
			
			public const int status_color = 2131493100;
			
			public const int stretch = 2131492966;
			
			public const int submenuarrow = 2131493140;
			
			public const int submit_area = 2131493160;
			
			public const int surface_view = 2131493734;
			
			public const int swipeRefreshLayout = 2131493349;
			
			public const int switchApproved = 2131493232;
			
			public const int switchDrawLines = 2131493235;
			
			public const int switch_approved = 2131493216;
			
			public const int switch_awaits = 2131493210;
			
			public const int switch_completed = 2131493214;
			
			public const int switch_denied = 2131493212;
			
			public const int switch_include_images = 2131493220;
			
			public const int tabLayout = 2131493307;
			
			public const int tabMode = 2131492915;
			
			public const int tab_api = 2131493336;
			
			public const int tab_badge = 2131493023;
			
			public const int tab_camera = 2131493410;
			
			public const int tab_dots = 2131493369;
			
			public const int tab_image_quality = 2131493412;
			
			public const int tab_language = 2131493414;
			
			public const int tab_layout = 2131493079;
			
			public const int tab_standard_save_mode = 2131493408;
			
			public const int tab_text = 2131493022;
			
			public const int table = 2131493421;
			
			public const int tagLayout = 2131493520;
			
			public const int tag_transition_group = 2131492894;
			
			public const int tag_unhandled_key_event_manager = 2131492895;
			
			public const int tag_unhandled_key_listeners = 2131492896;
			
			public const int task_history_item = 2131493448;
			
			public const int terrain = 2131492905;
			
			public const int text = 2131492897;
			
			public const int text2 = 2131492898;
			
			public const int textShowApproved = 2131493231;
			
			public const int textSpacerNoButtons = 2131493129;
			
			public const int textSpacerNoTitle = 2131493128;
			
			public const int textStart = 2131492965;
			
			public const int text_input_password_toggle = 2131493469;
			
			public const int textinput_counter = 2131492888;
			
			public const int textinput_error = 2131492889;
			
			public const int textinput_helper_text = 2131492890;
			
			public const int texture = 2131493472;
			
			public const int texture_view = 2131493744;
			
			public const int textview = 2131493632;
			
			public const int thirdLabel = 2131493542;
			
			public const int time = 2131493718;
			
			public const int timereg_bar = 2131493169;
			
			public const int title = 2131492899;
			
			public const int titleDividerNoCustom = 2131493136;
			
			public const int titleText = 2131493303;
			
			public const int title_template = 2131493134;
			
			public const int toggleMultiple = 2131493176;
			
			public const int toggleTabLayout = 2131493635;
			
			public const int toolbar = 2131493323;
			
			public const int toolbar_left_menu = 2131493745;
			
			public const int toolbar_title = 2131493746;
			
			public const int top = 2131492945;
			
			public const int topLoader = 2131493167;
			
			public const int topPanel = 2131493133;
			
			public const int topText = 2131493535;
			
			public const int torch = 2131492999;
			
			public const int touch_outside = 2131493462;
			
			public const int transition_current_scene = 2131492879;
			
			public const int transition_layout_save = 2131492880;
			
			public const int transition_position = 2131492881;
			
			public const int transition_scene_layoutid_cache = 2131492882;
			
			public const int transition_transform = 2131492883;
			
			public const int twStatus = 2131493204;
			
			public const int twTime = 2131493205;
			
			public const int twVersion = 2131493166;
			
			public const int txt = 2131493098;
			
			public const int txtCount = 2131493077;
			
			public const int txtError = 2131493456;
			
			public const int txtName = 2131493553;
			
			public const int txtProgress = 2131493471;
			
			public const int txtQuantity = 2131493589;
			
			public const int txtValue = 2131493555;
			
			public const int txt_add_new = 2131493603;
			
			public const int txt_appfunction = 2131493430;
			
			public const int txt_appfunction_description = 2131493431;
			
			public const int txt_approved = 2131493215;
			
			public const int txt_awaits = 2131493209;
			
			public const int txt_badge_title_1 = 2131493573;
			
			public const int txt_badge_title_2 = 2131493578;
			
			public const int txt_by_user = 2131493104;
			
			public const int txt_camera = 2131493409;
			
			public const int txt_comment = 2131493103;
			
			public const int txt_company_id = 2131493686;
			
			public const int txt_company_name = 2131493688;
			
			public const int txt_completed = 2131493213;
			
			public const int txt_container = 2131493560;
			
			public const int txt_continue_upload = 2131493611;
			
			public const int txt_count = 2131493217;
			
			public const int txt_count_result = 2131493218;
			
			public const int txt_database_settings = 2131493404;
			
			public const int txt_deadline = 2131493496;
			
			public const int txt_deadline_label = 2131493623;
			
			public const int txt_denied = 2131493211;
			
			public const int txt_description = 2131493381;
			
			public const int txt_detail = 2131493552;
			
			public const int txt_details = 2131493570;
			
			public const int txt_dictation = 2131493064;
			
			public const int txt_dictation_count = 2131493065;
			
			public const int txt_disable_latestprojects = 2131493395;
			
			public const int txt_disable_suggestions = 2131493397;
			
			public const int txt_doc_count = 2131493619;
			
			public const int txt_drawing = 2131493059;
			
			public const int txt_drawing_count = 2131493060;
			
			public const int txt_drawing_count_result = 2131493223;
			
			public const int txt_entreprise = 2131493424;
			
			public const int txt_entreprise_description = 2131493425;
			
			public const int txt_equipment_name = 2131493556;
			
			public const int txt_file_headline = 2131493110;
			
			public const int txt_first = 2131493594;
			
			public const int txt_from = 2131493180;
			
			public const int txt_has_response_indicator = 2131493564;
			
			public const int txt_header = 2131493415;
			
			public const int txt_icon_container = 2131493569;
			
			public const int txt_image_copy = 2131493391;
			
			public const int txt_image_count = 2131493221;
			
			public const int txt_image_count_result = 2131493222;
			
			public const int txt_image_size = 2131493411;
			
			public const int txt_img_headline = 2131493106;
			
			public const int txt_include_images = 2131493219;
			
			public const int txt_info = 2131493196;
			
			public const int txt_item_answer = 2131493616;
			
			public const int txt_item_edit = 2131493617;
			
			public const int txt_item_right = 2131493518;
			
			public const int txt_item_title = 2131493517;
			
			public const int txt_item_value = 2131493615;
			
			public const int txt_language = 2131493413;
			
			public const int txt_last_updated = 2131493612;
			
			public const int txt_lbl_comment = 2131493102;
			
			public const int txt_lbl_company_id = 2131493685;
			
			public const int txt_lbl_company_name = 2131493687;
			
			public const int txt_lbl_deadline = 2131493495;
			
			public const int txt_lbl_location = 2131493486;
			
			public const int txt_lbl_observer = 2131493508;
			
			public const int txt_lbl_priority = 2131493489;
			
			public const int txt_lbl_project = 2131493483;
			
			public const int txt_lbl_questionsdone = 2131493608;
			
			public const int txt_lbl_responsible = 2131493504;
			
			public const int txt_lbl_scheduled = 2131493492;
			
			public const int txt_lbl_status = 2131493099;
			
			public const int txt_lbl_text = 2131493630;
			
			public const int txt_lbl_text1 = 2131493498;
			
			public const int txt_lbl_text2 = 2131493501;
			
			public const int txt_location = 2131493487;
			
			public const int txt_mark_on_drawing = 2131493087;
			
			public const int txt_mark_on_map = 2131493091;
			
			public const int txt_name = 2131493551;
			
			public const int txt_nav_communication = 2131493694;
			
			public const int txt_nav_communication_count = 2131493695;
			
			public const int txt_nav_equipment_administration = 2131493703;
			
			public const int txt_nav_global_docs = 2131493701;
			
			public const int txt_nav_global_tasks = 2131493699;
			
			public const int txt_nav_notifications = 2131493692;
			
			public const int txt_nav_overview = 2131493690;
			
			public const int txt_nav_projects = 2131493697;
			
			public const int txt_nav_title = 2131493684;
			
			public const int txt_new_version = 2131493406;
			
			public const int txt_no_schemes = 2131493482;
			
			public const int txt_noregistrations = 2131493203;
			
			public const int txt_notasks = 2131493330;
			
			public const int txt_note = 2131493068;
			
			public const int txt_observer = 2131493509;
			
			public const int txt_offline = 2131493389;
			
			public const int txt_photo = 2131493047;
			
			public const int txt_photo_count = 2131493048;
			
			public const int txt_placement = 2131493084;
			
			public const int txt_priority = 2131493427;
			
			public const int txt_priority_description = 2131493428;
			
			public const int txt_project = 2131493484;
			
			public const int txt_project_address = 2131493393;
			
			public const int txt_project_breadcrumb = 2131493624;
			
			public const int txt_project_description = 2131493322;
			
			public const int txt_project_getall = 2131493399;
			
			public const int txt_project_info = 2131493327;
			
			public const int txt_question = 2131493366;
			
			public const int txt_question1_x = 2131493351;
			
			public const int txt_question2_x = 2131493353;
			
			public const int txt_question3_x = 2131493355;
			
			public const int txt_question4_x = 2131493357;
			
			public const int txt_question5_x = 2131493359;
			
			public const int txt_question6_x = 2131493361;
			
			public const int txt_question7_x = 2131493363;
			
			public const int txt_question_1 = 2131493350;
			
			public const int txt_question_2 = 2131493352;
			
			public const int txt_question_3 = 2131493354;
			
			public const int txt_question_4 = 2131493356;
			
			public const int txt_question_5 = 2131493358;
			
			public const int txt_question_6 = 2131493360;
			
			public const int txt_question_7 = 2131493362;
			
			public const int txt_questions_answered = 2131493606;
			
			public const int txt_questions_count = 2131493607;
			
			public const int txt_remark = 2131493239;
			
			public const int txt_remarks = 2131493325;
			
			public const int txt_required_storage = 2131493224;
			
			public const int txt_required_storage_result = 2131493225;
			
			public const int txt_responsible = 2131493505;
			
			public const int txt_scheduled = 2131493436;
			
			public const int txt_scheme_name = 2131493189;
			
			public const int txt_schemename = 2131493605;
			
			public const int txt_second = 2131493596;
			
			public const int txt_section_title = 2131493365;
			
			public const int txt_seeall = 2131493445;
			
			public const int txt_seeown = 2131493442;
			
			public const int txt_show_more = 2131493481;
			
			public const int txt_sketches = 2131493053;
			
			public const int txt_sketches_count = 2131493054;
			
			public const int txt_skip = 2131493095;
			
			public const int txt_speechbubble_title = 2131493011;
			
			public const int txt_standard_save_mode = 2131493407;
			
			public const int txt_status = 2131493101;
			
			public const int txt_storage_left = 2131493226;
			
			public const int txt_storage_left_result = 2131493227;
			
			public const int txt_task_Amount = 2131493739;
			
			public const int txt_task_Amount_label = 2131493738;
			
			public const int txt_task_Name = 2131493736;
			
			public const int txt_task_Name_label = 2131493735;
			
			public const int txt_task_Price = 2131493742;
			
			public const int txt_task_Price_label = 2131493741;
			
			public const int txt_tasklist = 2131493433;
			
			public const int txt_tasklist_description = 2131493434;
			
			public const int txt_text = 2131493631;
			
			public const int txt_text1 = 2131493499;
			
			public const int txt_text2 = 2131493502;
			
			public const int txt_title = 2131493179;
			
			public const int txt_to = 2131493182;
			
			public const int txt_txt_headline = 2131493108;
			
			public const int txt_unscheduled = 2131493439;
			
			public const int txt_update_settings = 2131493402;
			
			public const int txt_user = 2131493240;
			
			public const int typeContainer = 2131493256;
			
			public const int typeLabelText = 2131493257;
			
			public const int typeValueText = 2131493258;
			
			public const int uniform = 2131492928;
			
			public const int unlabeled = 2131492955;
			
			public const int up = 2131492873;
			
			public const int upload_bar = 2131493168;
			
			public const int useLogo = 2131492921;
			
			public const int valueText = 2131493522;
			
			public const int version_title = 2131493165;
			
			public const int view = 2131493006;
			
			public const int viewShowApproved = 2131493230;
			
			public const int view_offset_helper = 2131492891;
			
			public const int view_padding = 2131493621;
			
			public const int viewpager = 2131493080;
			
			public const int visible = 2131493747;
			
			public const int volume_item_container = 2131493670;
			
			public const int webView = 2131493237;
			
			public const int webview = 2131493185;
			
			public const int wide = 2131492910;
			
			public const int withText = 2131492943;
			
			public const int wrap = 2131492987;
			
			public const int wrap_content = 2131492929;
			
			public const int wrap_reverse = 2131492988;
			
			public const int wrapper = 2131493455;
			
			public const int youtubeIcon = 2131493568;
			
			public const int recyclerView = 2131493781;
			
			public const int txtNoRegistrations = 2131493782;
			
			public const int edittext_subject = 2131493783;
			
			public const int menu_show_approved = 2131493784;
			
			public const int UploadBar = 2131493785;
			
			public const int TimeRegBar = 2131493786;
		}
	}
}
#pragma warning restore 1591
