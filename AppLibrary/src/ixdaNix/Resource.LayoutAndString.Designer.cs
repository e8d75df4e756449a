#pragma warning disable 1591

namespace ixdaNix {
	
	
	/// <summary>
	///  Auto-generated class that provide access to all resources in the project.
	/// </summary>
	public partial class Resource {
		
		public partial class Id {
			
			static Id() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Id() {
			}
		}
		
		public partial class Integer {
			
			// aapt resource value: 0x7f090005
			public const int abc_config_activityDefaultDur = 2131296261;
			
			// aapt resource value: 0x7f090006
			public const int abc_config_activityShortDur = 2131296262;
			
			// aapt resource value: 0x7f090007
			public const int cancel_button_image_alpha = 2131296263;
			
			// aapt resource value: 0x7f090008
			public const int config_tooltipAnimTime = 2131296264;
			
			// aapt resource value: 0x7f090009
			public const int design_snackbar_text_max_lines = 2131296265;
			
			// aapt resource value: 0x7f09000a
			public const int app_bar_elevation_anim_duration = 2131296266;
			
			// aapt resource value: 0x7f09000b
			public const int bottom_sheet_slide_duration = 2131296267;
			
			// aapt resource value: 0x7f09000c
			public const int design_tab_indicator_anim_duration_ms = 2131296268;
			
			// aapt resource value: 0x7f090000
			public const int google_play_services_version = 2131296256;
			
			// aapt resource value: 0x7f09000d
			public const int hide_password_duration = 2131296269;
			
			// aapt resource value: 0x7f090001
			public const int mr_controller_volume_group_list_animation_duration_ms = 2131296257;
			
			// aapt resource value: 0x7f090002
			public const int mr_controller_volume_group_list_fade_in_duration_ms = 2131296258;
			
			// aapt resource value: 0x7f090003
			public const int mr_controller_volume_group_list_fade_out_duration_ms = 2131296259;
			
			// aapt resource value: 0x7f090004
			public const int mr_update_routes_delay_ms = 2131296260;
			
			// aapt resource value: 0x7f09000e
			public const int mtrl_btn_anim_delay_ms = 2131296270;
			
			// aapt resource value: 0x7f09000f
			public const int mtrl_btn_anim_duration_ms = 2131296271;
			
			// aapt resource value: 0x7f090010
			public const int mtrl_chip_anim_duration = 2131296272;
			
			// aapt resource value: 0x7f090011
			public const int mtrl_tab_indicator_anim_duration_ms = 2131296273;
			
			// aapt resource value: 0x7f090012
			public const int show_password_duration = 2131296274;
			
			// aapt resource value: 0x7f090013
			public const int status_bar_notification_info_maxnum = 2131296275;
			
			static Integer() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Integer() {
			}
		}
		
		public partial class Interpolator {
			
			// aapt resource value: 0x7f060000
			public const int mr_fast_out_slow_in = 2131099648;
			
			// aapt resource value: 0x7f060001
			public const int mr_linear_out_slow_in = 2131099649;
			
			// aapt resource value: 0x7f060002
			public const int mtrl_fast_out_linear_in = 2131099650;
			
			// aapt resource value: 0x7f060003
			public const int mtrl_fast_out_slow_in = 2131099651;
			
			// aapt resource value: 0x7f060004
			public const int mtrl_linear = 2131099652;
			
			// aapt resource value: 0x7f060005
			public const int mtrl_linear_out_slow_in = 2131099653;
			
			static Interpolator() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Interpolator() {
			}
		}
		
		public partial class Layout {
			public const int AddTaskBoolean = 2130903288;
			public const int AddTaskTextInput = 2130903289;
			public const int AnimatedEditText = 2130903290;
			public const int ChangeDate = 2130903291;
			public const int CreateTask = 2130903292;
			public const int CreateTaskLayout = 2130903293;
			public const int CustomView_SetLocation = 2130903294;
			public const int DefaultButton = 2130903295;
			public const int DrawOnMap = 2130903296;
			public const int EquipmentAdministrationScanLayout = 2130903297;
			public const int EquipmentAdministrationStorageSelectionLayout = 2130903298;
			public const int EquipmentAdministrationViewingInfoFragment = 2130903299;
			public const int EquipmentAdministrationWebViewLayout = 2130903300;
			public const int EquipmentInspectionActivity = 2130903301;
			public const int FormFieldTab = 2130903302;
			public const int FormFieldText = 2130903303;
			public const int GeneralRecyclerView = 2130903304;
			public const int GridItemView = 2130903305;
			public const int InputField = 2130903306;
			public const int ItemListSingle = 2130903307;
			public const int ListLayout = 2130903308;
			public const int Map = 2130903309;
			public const int PhotoView = 2130903310;
			public const int RecyclerNameAndIconView = 2130903311;
			public const int RecyclerSectionView = 2130903312;
			public const int RecyclerViewActivity = 2130903313;
			public const int ScheduleOnGoingView = 2130903314;
			public const int SchemeOverview = 2130903315;
			public const int Schemes_OngoingSchemeView = 2130903316;
			public const int ScreenWithRecyclerView = 2130903317;
			public const int SelectSchemesFromTaskLayout = 2130903318;
			public const int SignatureImagePreview = 2130903319;
			public const int SnagBilledListItem = 2130903320;
			public const int SpeechBubbleItemView = 2130903321;
			public const int Spinner = 2130903322;
			public const int TaskCommentLayout = 2130903323;
			public const int TaskHistoryAdapter = 2130903324;
			public const int TaskHistoryItem = 2130903325;
			public const int TaskListLoadMore = 2130903326;
			public const int TaskListRow = 2130903327;
			public const int TaskSectionRow = 2130903328;
			public const int TaskViewHistoryLayout = 2130903329;
			public const int TaskViewLayout = 2130903330;
			public const int Tasks_TaskHistoryView = 2130903331;
			public const int Tasks_TaskView = 2130903332;
			public const int WebviewActivity = 2130903333;
			public const int activity_about = 2130903334;
			public const int activity_base_list = 2130903335;
			public const int activity_delete = 2130903336;
			public const int activity_documentation_sound = 2130903337;
			public const int activity_equipment = 2130903338;
			public const int activity_equipment_administration_list = 2130903339;
			public const int activity_equipment_administration_scheme_list = 2130903340;
			public const int activity_equipment_chooser = 2130903341;
			public const int activity_module_report_info = 2130903342;
			public const int activity_namelist = 2130903343;
			public const int activity_new_camera = 2130903344;
			public const int activity_recyclerview = 2130903345;
			public const int activity_remark = 2130903346;
			public const int activity_resetPassword = 2130903347;
			public const int activity_scheme = 2130903348;
			public const int activity_selectable = 2130903349;
			public const int activity_task_filters = 2130903350;
			public const int activity_webview = 2130903351;
			public const int barcode_activity_layout = 2130903352;
			public const int custom_action_menu_notification = 2130903353;
			public const int d_list_type = 2130903354;
			public const int databasesettings = 2130903355;
			public const int draw_text_edit_dlg = 2130903356;
			public const int element_equipment_administration_choose_list_item = 2130903357;
			public const int element_equipment_administration_responsible = 2130903358;
			public const int element_equipment_administration_schemelist_item = 2130903359;
			public const int element_equipmentadmin_manual_and_receipt_item = 2130903360;
			public const int element_equipmentadmin_scanned_equipment_item = 2130903361;
			public const int element_login_equipmentadmin_with_status = 2130903362;
			public const int equipment_history = 2130903363;
			public const int equipment_remark = 2130903364;
			public const int equipment_type_header = 2130903365;
			public const int folder_item = 2130903366;
			public const int fragment_scheme_field = 2130903367;
			public const int fragment_scheme_responses = 2130903368;
			public const int generic_recyclerview = 2130903369;
			public const int generic_recyclerview_with_save_button = 2130903370;
			public const int image_edit_activity_layout = 2130903371;
			public const int image_edit_tool_size_dialog = 2130903372;
			public const int item_documentation_list = 2130903373;
			public const int item_empty = 2130903374;
			public const int item_iconified_header = 2130903375;
			public const int item_list_product_and_quantity = 2130903376;
			public const int item_scheme_question = 2130903377;
			public const int item_scheme_section = 2130903378;
			public const int item_speechbubble_response = 2130903379;
			public const int layout_documentation_create_edit = 2130903380;
			public const int layout_scheme_create_edit = 2130903381;
			public const int layout_scheme_documentation_view = 2130903382;
			public const int layout_scheme_question_list = 2130903383;
			public const int layout_signature_info = 2130903384;
			public const int list_item_icon_2label_badge = 2130903385;
			public const int login_activity = 2130903386;
			public const int navigation_item_title = 2130903387;
			public const int navigation_item_title_with_icon = 2130903388;
			public const int orderRowDialogLayout = 2130903389;
			public const int projectlist_item = 2130903390;
			public const int projectsItem_section = 2130903391;
			public const int projects_equipment_item = 2130903392;
			public const int recycler_view = 2130903393;
			public const int recyclerview_cell_datafield_item = 2130903394;
			public const int recyclerview_cell_exercise = 2130903395;
			public const int recyclerview_cell_name_and_badges = 2130903396;
			public const int recyclerview_cell_section = 2130903397;
			public const int recylcer_view = 2130903398;
			public const int section_header_listitem = 2130903399;
			public const int settings_layout = 2130903400;
			public const int spreadsheet_item = 2130903401;
			public const int tab_scheme_section = 2130903402;
			public const int tab_with_notification = 2130903403;
			public const int tasklist_item = 2130903404;
			public const int tasklist_listitem = 2130903405;
			public const int time_picker = 2130903406;
			
			// aapt resource value: 0x7f030000
			public const int _AddButton = 2130903040;
			
			// aapt resource value: 0x7f030001
			public const int _AddDocumentation = 2130903041;
			
			// aapt resource value: 0x7f030002
			public const int _AddKeyValueButton = 2130903042;
			
			// aapt resource value: 0x7f030003
			public const int _AnimatedEditText = 2130903043;
			
			// aapt resource value: 0x7f030004
			public const int _BadgeView = 2130903044;
			
			// aapt resource value: 0x7f030005
			public const int _CreateTask = 2130903045;
			
			// aapt resource value: 0x7f030006
			public const int _DefaultButton = 2130903046;
			
			// aapt resource value: 0x7f030007
			public const int _DocumentationCreateEdit = 2130903047;
			
			// aapt resource value: 0x7f030008
			public const int _EquipmentAdministrationViewingCell = 2130903048;
			
			// aapt resource value: 0x7f030009
			public const int _FilterSectionView = 2130903049;
			
			// aapt resource value: 0x7f03000a
			public const int _FilterSectionViewCornerLabel = 2130903050;
			
			// aapt resource value: 0x7f03000b
			public const int _NotificationDrawer = 2130903051;
			
			// aapt resource value: 0x7f03000c
			public const int _QuestionAnswer_ListItem = 2130903052;
			
			// aapt resource value: 0x7f03000d
			public const int _SchemeQuestionList = 2130903053;
			
			// aapt resource value: 0x7f03000e
			public const int _SearchableListDialog = 2130903054;
			
			// aapt resource value: 0x7f03000f
			public const int _SetLocation = 2130903055;
			
			// aapt resource value: 0x7f030010
			public const int _TagView = 2130903056;
			
			// aapt resource value: 0x7f030011
			public const int _TagViewLayout = 2130903057;
			
			// aapt resource value: 0x7f030012
			public const int _TaskDocItem = 2130903058;
			
			// aapt resource value: 0x7f030013
			public const int _TaskHistoryItem = 2130903059;
			
			// aapt resource value: 0x7f030014
			public const int abc_action_bar_title_item = 2130903060;
			
			// aapt resource value: 0x7f030015
			public const int abc_action_bar_up_container = 2130903061;
			
			// aapt resource value: 0x7f030016
			public const int abc_action_menu_item_layout = 2130903062;
			
			// aapt resource value: 0x7f030017
			public const int abc_action_menu_layout = 2130903063;
			
			// aapt resource value: 0x7f030018
			public const int abc_action_mode_bar = 2130903064;
			
			// aapt resource value: 0x7f030019
			public const int abc_action_mode_close_item_material = 2130903065;
			
			// aapt resource value: 0x7f03001a
			public const int abc_activity_chooser_view = 2130903066;
			
			// aapt resource value: 0x7f03001b
			public const int abc_activity_chooser_view_list_item = 2130903067;
			
			// aapt resource value: 0x7f03001c
			public const int abc_alert_dialog_button_bar_material = 2130903068;
			
			// aapt resource value: 0x7f03001d
			public const int abc_alert_dialog_material = 2130903069;
			
			// aapt resource value: 0x7f03001e
			public const int abc_alert_dialog_title_material = 2130903070;
			
			// aapt resource value: 0x7f03001f
			public const int abc_cascading_menu_item_layout = 2130903071;
			
			// aapt resource value: 0x7f030020
			public const int abc_dialog_title_material = 2130903072;
			
			// aapt resource value: 0x7f030021
			public const int abc_expanded_menu_layout = 2130903073;
			
			// aapt resource value: 0x7f030022
			public const int abc_list_menu_item_checkbox = 2130903074;
			
			// aapt resource value: 0x7f030023
			public const int abc_list_menu_item_icon = 2130903075;
			
			// aapt resource value: 0x7f030024
			public const int abc_list_menu_item_layout = 2130903076;
			
			// aapt resource value: 0x7f030025
			public const int abc_list_menu_item_radio = 2130903077;
			
			// aapt resource value: 0x7f030026
			public const int abc_popup_menu_header_item_layout = 2130903078;
			
			// aapt resource value: 0x7f030027
			public const int abc_popup_menu_item_layout = 2130903079;
			
			// aapt resource value: 0x7f030028
			public const int abc_screen_content_include = 2130903080;
			
			// aapt resource value: 0x7f030029
			public const int abc_screen_simple = 2130903081;
			
			// aapt resource value: 0x7f03002a
			public const int abc_screen_simple_overlay_action_mode = 2130903082;
			
			// aapt resource value: 0x7f03002b
			public const int abc_screen_toolbar = 2130903083;
			
			// aapt resource value: 0x7f03002c
			public const int abc_search_dropdown_item_icons_2line = 2130903084;
			
			// aapt resource value: 0x7f03002d
			public const int abc_search_view = 2130903085;
			
			// aapt resource value: 0x7f03002e
			public const int abc_select_dialog_material = 2130903086;
			
			// aapt resource value: 0x7f03002f
			public const int abc_tooltip = 2130903087;
			
			// aapt resource value: 0x7f030030
			public const int ActivityAbout = 2130903088;
			
			// aapt resource value: 0x7f030031
			public const int ActivityAppFunctions = 2130903089;
			
			// aapt resource value: 0x7f030032
			public const int ActivityAutoScalingImageView = 2130903090;
			
			// aapt resource value: 0x7f030033
			public const int ActivityBarcode = 2130903091;
			
			// aapt resource value: 0x7f030034
			public const int ActivityCamera = 2130903092;
			
			// aapt resource value: 0x7f030035
			public const int ActivityCameraView = 2130903093;
			
			// aapt resource value: 0x7f030036
			public const int ActivityChangeDate = 2130903094;
			
			// aapt resource value: 0x7f030037
			public const int ActivityCommunication = 2130903095;
			
			// aapt resource value: 0x7f030038
			public const int ActivityContactDetails = 2130903096;
			
			// aapt resource value: 0x7f030039
			public const int ActivityContactList = 2130903097;
			
			// aapt resource value: 0x7f03003a
			public const int ActivityCreateDocumentation = 2130903098;
			
			// aapt resource value: 0x7f03003b
			public const int ActivityCreateEditScheme = 2130903099;
			
			// aapt resource value: 0x7f03003c
			public const int ActivityCreateEquipment = 2130903100;
			
			// aapt resource value: 0x7f03003d
			public const int ActivityCreateEquipmentRemark = 2130903101;
			
			// aapt resource value: 0x7f03003e
			public const int ActivityCreateTask = 2130903102;
			
			// aapt resource value: 0x7f03003f
			public const int ActivityCustomer = 2130903103;
			
			// aapt resource value: 0x7f030040
			public const int ActivityDatabaseSettings = 2130903104;
			
			// aapt resource value: 0x7f030041
			public const int ActivityDefaultComment = 2130903105;
			
			// aapt resource value: 0x7f030042
			public const int ActivityDeleteEquipment = 2130903106;
			
			// aapt resource value: 0x7f030043
			public const int ActivityDocumentationList = 2130903107;
			
			// aapt resource value: 0x7f030044
			public const int ActivityDocumentationSound = 2130903108;
			
			// aapt resource value: 0x7f030045
			public const int ActivityDocumentList = 2130903109;
			
			// aapt resource value: 0x7f030046
			public const int ActivityDownloadTasks = 2130903110;
			
			// aapt resource value: 0x7f030047
			public const int ActivityDrawingOverview = 2130903111;
			
			// aapt resource value: 0x7f030048
			public const int ActivityDrawOnMap = 2130903112;
			
			// aapt resource value: 0x7f030049
			public const int ActivityDropbox = 2130903113;
			
			// aapt resource value: 0x7f03004a
			public const int ActivityEquipment = 2130903114;
			
			// aapt resource value: 0x7f03004b
			public const int ActivityEquipmentAdministrationCreateStorage = 2130903115;
			
			// aapt resource value: 0x7f03004c
			public const int ActivityEquipmentAdministrationCreation = 2130903116;
			
			// aapt resource value: 0x7f03004d
			public const int ActivityEquipmentAdministrationCreationSchemeSelection = 2130903117;
			
			// aapt resource value: 0x7f03004e
			public const int ActivityEquipmentAdministrationList = 2130903118;
			
			// aapt resource value: 0x7f03004f
			public const int ActivityEquipmentAdministrationScan = 2130903119;
			
			// aapt resource value: 0x7f030050
			public const int ActivityEquipmentAdministrationSchemeList = 2130903120;
			
			// aapt resource value: 0x7f030051
			public const int ActivityEquipmentAdministrationStorageResponsible = 2130903121;
			
			// aapt resource value: 0x7f030052
			public const int ActivityEquipmentAdministrationStorageSelection = 2130903122;
			
			// aapt resource value: 0x7f030053
			public const int ActivityEquipmentAdministrationViewing = 2130903123;
			
			// aapt resource value: 0x7f030054
			public const int ActivityEquipmentAdministrationYouTubeViewing = 2130903124;
			
			// aapt resource value: 0x7f030055
			public const int ActivityEquipmentChooser = 2130903125;
			
			// aapt resource value: 0x7f030056
			public const int ActivityEquipmentDocumentSelection = 2130903126;
			
			// aapt resource value: 0x7f030057
			public const int ActivityEquipmentHistory = 2130903127;
			
			// aapt resource value: 0x7f030058
			public const int ActivityEquipmentRemark = 2130903128;
			
			// aapt resource value: 0x7f030059
			public const int ActivityExistingDocumentation = 2130903129;
			
			// aapt resource value: 0x7f03005a
			public const int ActivityExternalIntent = 2130903130;
			
			// aapt resource value: 0x7f03005b
			public const int ActivityImagePreview = 2130903131;
			
			// aapt resource value: 0x7f03005c
			public const int ActivityInspectionList = 2130903132;
			
			// aapt resource value: 0x7f03005d
			public const int ActivityLocalTask = 2130903133;
			
			// aapt resource value: 0x7f03005e
			public const int ActivityLogin = 2130903134;
			
			// aapt resource value: 0x7f03005f
			public const int ActivityMarkOnDrawing = 2130903135;
			
			// aapt resource value: 0x7f030060
			public const int ActivityMissingTextFields = 2130903136;
			
			// aapt resource value: 0x7f030061
			public const int ActivityNewTaskList = 2130903137;
			
			// aapt resource value: 0x7f030062
			public const int ActivityPhotoView = 2130903138;
			
			// aapt resource value: 0x7f030063
			public const int ActivityPreviewImage = 2130903139;
			
			// aapt resource value: 0x7f030064
			public const int ActivityProductList = 2130903140;
			
			// aapt resource value: 0x7f030065
			public const int ActivityProject = 2130903141;
			
			// aapt resource value: 0x7f030066
			public const int ActivityQuestionResponse = 2130903142;
			
			// aapt resource value: 0x7f030067
			public const int ActivityRegularList = 2130903143;
			
			// aapt resource value: 0x7f030068
			public const int ActivityResetPassword = 2130903144;
			
			// aapt resource value: 0x7f030069
			public const int ActivitySchemeDocumentationView = 2130903145;
			
			// aapt resource value: 0x7f03006a
			public const int ActivitySchemeFromDrawing = 2130903146;
			
			// aapt resource value: 0x7f03006b
			public const int ActivitySchemeFurtherDetails = 2130903147;
			
			// aapt resource value: 0x7f03006c
			public const int ActivitySchemeOverview = 2130903148;
			
			// aapt resource value: 0x7f03006d
			public const int ActivitySelectDocumentationFolder = 2130903149;
			
			// aapt resource value: 0x7f03006e
			public const int ActivitySelectDrawing = 2130903150;
			
			// aapt resource value: 0x7f03006f
			public const int ActivitySelectProductAndQuantity = 2130903151;
			
			// aapt resource value: 0x7f030070
			public const int ActivitySelectSchemeFromTask = 2130903152;
			
			// aapt resource value: 0x7f030071
			public const int ActivitySendMail = 2130903153;
			
			// aapt resource value: 0x7f030072
			public const int ActivitySettings = 2130903154;
			
			// aapt resource value: 0x7f030073
			public const int ActivityShowPDF = 2130903155;
			
			// aapt resource value: 0x7f030074
			public const int ActivityShowQuestionDetails = 2130903156;
			
			// aapt resource value: 0x7f030075
			public const int ActivitySignatureInfo = 2130903157;
			
			// aapt resource value: 0x7f030076
			public const int ActivitySpreadsheet = 2130903158;
			
			// aapt resource value: 0x7f030077
			public const int ActivityTaskComment = 2130903159;
			
			// aapt resource value: 0x7f030078
			public const int ActivityTaskFiltersOverview = 2130903160;
			
			// aapt resource value: 0x7f030079
			public const int ActivityTaskFromMarkingList = 2130903161;
			
			// aapt resource value: 0x7f03007a
			public const int ActivityTaskInfo = 2130903162;
			
			// aapt resource value: 0x7f03007b
			public const int ActivityTaskList = 2130903163;
			
			// aapt resource value: 0x7f03007c
			public const int ActivityTaskMap = 2130903164;
			
			// aapt resource value: 0x7f03007d
			public const int ActivityTaskView = 2130903165;
			
			// aapt resource value: 0x7f03007e
			public const int ActivityTaskViewHistory = 2130903166;
			
			// aapt resource value: 0x7f03007f
			public const int ActivityTimeReg = 2130903167;
			
			// aapt resource value: 0x7f030080
			public const int ActivityTimeRegistrationList = 2130903168;
			
			// aapt resource value: 0x7f030081
			public const int ActivityTimeRegSelectActivity = 2130903169;
			
			// aapt resource value: 0x7f030082
			public const int AlertEditTextLayout = 2130903170;
			
			// aapt resource value: 0x7f030083
			public const int CameraLayout = 2130903171;
			
			// aapt resource value: 0x7f030084
			public const int design_bottom_navigation_item = 2130903172;
			
			// aapt resource value: 0x7f030085
			public const int design_bottom_sheet_dialog = 2130903173;
			
			// aapt resource value: 0x7f030086
			public const int design_layout_snackbar = 2130903174;
			
			// aapt resource value: 0x7f030087
			public const int design_layout_snackbar_include = 2130903175;
			
			// aapt resource value: 0x7f030088
			public const int design_layout_tab_icon = 2130903176;
			
			// aapt resource value: 0x7f030089
			public const int design_layout_tab_text = 2130903177;
			
			// aapt resource value: 0x7f03008a
			public const int design_menu_item_action_area = 2130903178;
			
			// aapt resource value: 0x7f03008b
			public const int design_navigation_item = 2130903179;
			
			// aapt resource value: 0x7f03008c
			public const int design_navigation_item_header = 2130903180;
			
			// aapt resource value: 0x7f03008d
			public const int design_navigation_item_separator = 2130903181;
			
			// aapt resource value: 0x7f03008e
			public const int design_navigation_item_subheader = 2130903182;
			
			// aapt resource value: 0x7f03008f
			public const int design_navigation_menu = 2130903183;
			
			// aapt resource value: 0x7f030090
			public const int design_navigation_menu_item = 2130903184;
			
			// aapt resource value: 0x7f030091
			public const int design_text_input_password_icon = 2130903185;
			
			// aapt resource value: 0x7f030092
			public const int DialogSeekbarLayout = 2130903186;
			
			// aapt resource value: 0x7f030093
			public const int EmptyLayout = 2130903187;
			
			// aapt resource value: 0x7f030094
			public const int FragmentCamera2 = 2130903188;
			
			// aapt resource value: 0x7f030095
			public const int FragmentEquipmentAdministrationList = 2130903189;
			
			// aapt resource value: 0x7f030096
			public const int FragmentEquipmentAdministrationViewingHistory = 2130903190;
			
			// aapt resource value: 0x7f030097
			public const int FragmentEquipmentAdministrationViewingInfo = 2130903191;
			
			// aapt resource value: 0x7f030098
			public const int FragmentSchemeField = 2130903192;
			
			// aapt resource value: 0x7f030099
			public const int FragmentSchemeList = 2130903193;
			
			// aapt resource value: 0x7f03009a
			public const int FragmentSchemeQuestionList = 2130903194;
			
			// aapt resource value: 0x7f03009b
			public const int FragmentTaskHistory = 2130903195;
			
			// aapt resource value: 0x7f03009c
			public const int FragmentTaskList = 2130903196;
			
			// aapt resource value: 0x7f03009d
			public const int FragmentTaskView = 2130903197;
			
			// aapt resource value: 0x7f03009e
			public const int GridItem_TaskDeadline = 2130903198;
			
			// aapt resource value: 0x7f03009f
			public const int ListHeader_Iconified = 2130903199;
			
			// aapt resource value: 0x7f0300a0
			public const int ListHeader_Section = 2130903200;
			
			// aapt resource value: 0x7f0300a1
			public const int ListItem_BubbleItem = 2130903201;
			
			// aapt resource value: 0x7f0300a2
			public const int ListItem_DocItem = 2130903202;
			
			// aapt resource value: 0x7f0300a3
			public const int ListItem_DropDownField = 2130903203;
			
			// aapt resource value: 0x7f0300a4
			public const int ListItem_Empty = 2130903204;
			
			// aapt resource value: 0x7f0300a5
			public const int ListItem_EquipmenAdministrationType = 2130903205;
			
			// aapt resource value: 0x7f0300a6
			public const int ListItem_EquipmentAdministrationField = 2130903206;
			
			// aapt resource value: 0x7f0300a7
			public const int ListItem_EquipmentAdministrationFieldText = 2130903207;
			
			// aapt resource value: 0x7f0300a8
			public const int ListItem_EquipmentAdministrationInspection = 2130903208;
			
			// aapt resource value: 0x7f0300a9
			public const int ListItem_EquipmentAdministrationList = 2130903209;
			
			// aapt resource value: 0x7f0300aa
			public const int ListItem_EquipmentAdministrationListSection = 2130903210;
			
			// aapt resource value: 0x7f0300ab
			public const int ListItem_EquipmentAdministrationSchemeList = 2130903211;
			
			// aapt resource value: 0x7f0300ac
			public const int ListItem_EquipmentAdministrationStatus = 2130903212;
			
			// aapt resource value: 0x7f0300ad
			public const int ListItem_EquipmentAdministrationStorageResponsible = 2130903213;
			
			// aapt resource value: 0x7f0300ae
			public const int ListItem_EquipmentAdministrationStorageSelection = 2130903214;
			
			// aapt resource value: 0x7f0300af
			public const int ListItem_EquipmentAdministrationViewingHistory = 2130903215;
			
			// aapt resource value: 0x7f0300b0
			public const int ListItem_EquipmentHistory = 2130903216;
			
			// aapt resource value: 0x7f0300b1
			public const int ListItem_EquipmentList = 2130903217;
			
			// aapt resource value: 0x7f0300b2
			public const int ListItem_EquipmentRemark = 2130903218;
			
			// aapt resource value: 0x7f0300b3
			public const int ListItem_EquipmentText = 2130903219;
			
			// aapt resource value: 0x7f0300b4
			public const int ListItem_HighlightedField = 2130903220;
			
			// aapt resource value: 0x7f0300b5
			public const int ListItem_InspectionList = 2130903221;
			
			// aapt resource value: 0x7f0300b6
			public const int ListItem_ManualAndReceipt = 2130903222;
			
			// aapt resource value: 0x7f0300b7
			public const int ListItem_NameAndBadges = 2130903223;
			
			// aapt resource value: 0x7f0300b8
			public const int ListItem_Priority = 2130903224;
			
			// aapt resource value: 0x7f0300b9
			public const int ListItem_ProductAndQuantity = 2130903225;
			
			// aapt resource value: 0x7f0300ba
			public const int ListItem_Project = 2130903226;
			
			// aapt resource value: 0x7f0300bb
			public const int ListItem_ScannedEquipment = 2130903227;
			
			// aapt resource value: 0x7f0300bc
			public const int ListItem_SchemeQuestion = 2130903228;
			
			// aapt resource value: 0x7f0300bd
			public const int ListItem_SchemeResponseOngoing = 2130903229;
			
			// aapt resource value: 0x7f0300be
			public const int ListItem_Section = 2130903230;
			
			// aapt resource value: 0x7f0300bf
			public const int ListItem_SimpleCheckable = 2130903231;
			
			// aapt resource value: 0x7f0300c0
			public const int ListItem_SpeechBubbleItem = 2130903232;
			
			// aapt resource value: 0x7f0300c1
			public const int ListItem_SpeechBubbleItemSchemeQuestion = 2130903233;
			
			// aapt resource value: 0x7f0300c2
			public const int ListItem_Spreadsheet = 2130903234;
			
			// aapt resource value: 0x7f0300c3
			public const int ListItem_TaskHistory = 2130903235;
			
			// aapt resource value: 0x7f0300c4
			public const int ListItem_TaskList = 2130903236;
			
			// aapt resource value: 0x7f0300c5
			public const int ListItem_TaskListLoadMore = 2130903237;
			
			// aapt resource value: 0x7f0300c6
			public const int ListItem_TaskTextField = 2130903238;
			
			// aapt resource value: 0x7f0300c7
			public const int ListItem_TaskTypeSection = 2130903239;
			
			// aapt resource value: 0x7f0300c8
			public const int ListItem_TaskViewTaskText = 2130903240;
			
			// aapt resource value: 0x7f0300c9
			public const int ListItem_TimeRegActivities = 2130903241;
			
			// aapt resource value: 0x7f0300ca
			public const int ListItem_TimeRegQuestion = 2130903242;
			
			// aapt resource value: 0x7f0300cb
			public const int ListItem_ToggleField = 2130903243;
			
			// aapt resource value: 0x7f0300cc
			public const int mr_cast_dialog = 2130903244;
			
			// aapt resource value: 0x7f0300cd
			public const int mr_cast_group_item = 2130903245;
			
			// aapt resource value: 0x7f0300ce
			public const int mr_cast_group_volume_item = 2130903246;
			
			// aapt resource value: 0x7f0300cf
			public const int mr_cast_media_metadata = 2130903247;
			
			// aapt resource value: 0x7f0300d0
			public const int mr_cast_route_item = 2130903248;
			
			// aapt resource value: 0x7f0300d1
			public const int mr_chooser_dialog = 2130903249;
			
			// aapt resource value: 0x7f0300d2
			public const int mr_chooser_list_item = 2130903250;
			
			// aapt resource value: 0x7f0300d3
			public const int mr_controller_material_dialog_b = 2130903251;
			
			// aapt resource value: 0x7f0300d4
			public const int mr_controller_volume_item = 2130903252;
			
			// aapt resource value: 0x7f0300d5
			public const int mr_dialog_header_item = 2130903253;
			
			// aapt resource value: 0x7f0300d6
			public const int mr_picker_dialog = 2130903254;
			
			// aapt resource value: 0x7f0300d7
			public const int mr_picker_route_item = 2130903255;
			
			// aapt resource value: 0x7f0300d8
			public const int mr_playback_control = 2130903256;
			
			// aapt resource value: 0x7f0300d9
			public const int mr_volume_control = 2130903257;
			
			// aapt resource value: 0x7f0300da
			public const int mtrl_layout_snackbar = 2130903258;
			
			// aapt resource value: 0x7f0300db
			public const int mtrl_layout_snackbar_include = 2130903259;
			
			// aapt resource value: 0x7f0300dc
			public const int NavigationDrawer = 2130903260;
			
			// aapt resource value: 0x7f0300dd
			public const int notification_action = 2130903261;
			
			// aapt resource value: 0x7f0300de
			public const int notification_action_tombstone = 2130903262;
			
			// aapt resource value: 0x7f0300df
			public const int notification_media_action = 2130903263;
			
			// aapt resource value: 0x7f0300e0
			public const int notification_media_cancel_action = 2130903264;
			
			// aapt resource value: 0x7f0300e1
			public const int notification_template_big_media = 2130903265;
			
			// aapt resource value: 0x7f0300e2
			public const int notification_template_big_media_custom = 2130903266;
			
			// aapt resource value: 0x7f0300e3
			public const int notification_template_big_media_narrow = 2130903267;
			
			// aapt resource value: 0x7f0300e4
			public const int notification_template_big_media_narrow_custom = 2130903268;
			
			// aapt resource value: 0x7f0300e5
			public const int notification_template_custom_big = 2130903269;
			
			// aapt resource value: 0x7f0300e6
			public const int notification_template_icon_group = 2130903270;
			
			// aapt resource value: 0x7f0300e7
			public const int notification_template_lines_media = 2130903271;
			
			// aapt resource value: 0x7f0300e8
			public const int notification_template_media = 2130903272;
			
			// aapt resource value: 0x7f0300e9
			public const int notification_template_media_custom = 2130903273;
			
			// aapt resource value: 0x7f0300ea
			public const int notification_template_part_chronometer = 2130903274;
			
			// aapt resource value: 0x7f0300eb
			public const int notification_template_part_time = 2130903275;
			
			// aapt resource value: 0x7f0300ec
			public const int NumberPickerLayout = 2130903276;
			
			// aapt resource value: 0x7f0300ed
			public const int select_dialog_item_material = 2130903277;
			
			// aapt resource value: 0x7f0300ee
			public const int select_dialog_multichoice_material = 2130903278;
			
			// aapt resource value: 0x7f0300ef
			public const int select_dialog_singlechoice_material = 2130903279;
			
			// aapt resource value: 0x7f0300f0
			public const int signature_pad_layout = 2130903280;
			
			// aapt resource value: 0x7f0300f1
			public const int support_simple_spinner_dropdown_item = 2130903281;
			
			// aapt resource value: 0x7f0300f2
			public const int surface_view = 2130903282;
			
			// aapt resource value: 0x7f0300f3
			public const int TaskDealModal = 2130903283;
			
			// aapt resource value: 0x7f0300f4
			public const int texture_view = 2130903284;
			
			// aapt resource value: 0x7f0300f5
			public const int Toolbar = 2130903285;
			
			// aapt resource value: 0x7f0300f6
			public const int Toolbar_Custom = 2130903286;
			
			// aapt resource value: 0x7f0300f7
			public const int ActivityNotification = 2130903287;
			
			static Layout() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Layout() {
			}
		}
		
		public partial class Menu {
			public const int SearchMenu = 2131689493;
			public const int TaskViewMenu = 2131689494;
			public const int addnewmenu = 2131689495;
			public const int app_function_menu = 2131689496;
			public const int documentation = 2131689497;
			public const int image_edit_edit_menu = 2131689498;
			public const int image_edit_menu = 2131689499;
			public const int menu_drawer_toggle_modules = 2131689500;
			public const int menu_reload_with_icon = 2131689501;
			public const int overviewMenu = 2131689502;
			public const int responses_menu = 2131689503;
			public const int scheme_create_edit = 2131689504;
			public const int task_list_filters_menu = 2131689505;
			public const int task_toolbar_menu = 2131689506;
			
			// aapt resource value: 0x7f0f0000
			public const int ImagePreviewMenu = 2131689472;
			
			// aapt resource value: 0x7f0f0001
			public const int toolbar_create = 2131689473;
			
			// aapt resource value: 0x7f0f0002
			public const int toolbar_create_schemeresponse = 2131689474;
			
			// aapt resource value: 0x7f0f0003
			public const int toolbar_draw_on_map = 2131689475;
			
			// aapt resource value: 0x7f0f0004
			public const int toolbar_drawingoverview = 2131689476;
			
			// aapt resource value: 0x7f0f0005
			public const int toolbar_equipment_administration_list = 2131689477;
			
			// aapt resource value: 0x7f0f0006
			public const int toolbar_equipmentstorage = 2131689478;
			
			// aapt resource value: 0x7f0f0007
			public const int toolbar_info = 2131689479;
			
			// aapt resource value: 0x7f0f0008
			public const int toolbar_inspection = 2131689480;
			
			// aapt resource value: 0x7f0f0009
			public const int toolbar_left_menu = 2131689481;
			
			// aapt resource value: 0x7f0f000a
			public const int toolbar_notificationlist = 2131689482;
			
			// aapt resource value: 0x7f0f000b
			public const int toolbar_project = 2131689483;
			
			// aapt resource value: 0x7f0f000c
			public const int toolbar_refresh = 2131689484;
			
			// aapt resource value: 0x7f0f000d
			public const int toolbar_responselist = 2131689485;
			
			// aapt resource value: 0x7f0f000e
			public const int toolbar_save = 2131689486;
			
			// aapt resource value: 0x7f0f000f
			public const int toolbar_schemeoverview = 2131689487;
			
			// aapt resource value: 0x7f0f0010
			public const int toolbar_schemeresponselist = 2131689488;
			
			// aapt resource value: 0x7f0f0011
			public const int toolbar_tasklist = 2131689489;
			
			// aapt resource value: 0x7f0f0012
			public const int toolbar_taskschemelist = 2131689490;
			
			// aapt resource value: 0x7f0f0013
			public const int toolbar_taskview = 2131689491;
			
			// aapt resource value: 0x7f0f0014
			public const int toolbar_timereg_search = 2131689492;
			
			static Menu() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Menu() {
			}
		}
		
		public partial class Raw {
			public const int blip = 2131165186;
			public const int camera_shutter_click = 2131165187;
			
			// aapt resource value: 0x7f070000
			public const int camera_shutter = 2131165184;
			
			// aapt resource value: 0x7f070001
			public const int scan = 2131165185;
			
			static Raw() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Raw() {
			}
		}
		
		public partial class String {
			
			// aapt resource value: 0x7f08009c
			public const int COMMUNICATION_MESSAGE_RECEIVED_BODY = 2131230876;
			
			// aapt resource value: 0x7f08009b
			public const int COMMUNICATION_MESSAGE_RECEIVED_TITLE = 2131230875;
			
			// aapt resource value: 0x7f080082
			public const int DOCUMENT_ADDED_BODY = 2131230850;
			
			// aapt resource value: 0x7f080084
			public const int DOCUMENT_ADDED_GLOBAL_BODY = 2131230852;
			
			// aapt resource value: 0x7f080083
			public const int DOCUMENT_ADDED_GLOBAL_TITLE = 2131230851;
			
			// aapt resource value: 0x7f080081
			public const int DOCUMENT_ADDED_TITLE = 2131230849;
			
			// aapt resource value: 0x7f08008a
			public const int DOCUMENT_REVISION_ADDED_BODY = 2131230858;
			
			// aapt resource value: 0x7f080089
			public const int DOCUMENT_REVISION_ADDED_TITLE = 2131230857;
			
			// aapt resource value: 0x7f08007c
			public const int DRAWING_ADDED_BODY = 2131230844;
			
			// aapt resource value: 0x7f08007b
			public const int DRAWING_ADDED_TITLE = 2131230843;
			
			// aapt resource value: 0x7f08007e
			public const int DRAWING_REVISION_ADDED_BODY = 2131230846;
			
			// aapt resource value: 0x7f08007d
			public const int DRAWING_REVISION_ADDED_TITLE = 2131230845;
			
			// aapt resource value: 0x7f080095
			public const int EQUIPMENT_ADMINISTRATION_CREATED = 2131230869;
			
			// aapt resource value: 0x7f080098
			public const int EQUIPMENT_ADMINISTRATION_DELIVERED = 2131230872;
			
			// aapt resource value: 0x7f08009a
			public const int EQUIPMENT_ADMINISTRATION_INSPECTED = 2131230874;
			
			// aapt resource value: 0x7f080097
			public const int EQUIPMENT_ADMINISTRATION_MOVED = 2131230871;
			
			// aapt resource value: 0x7f080099
			public const int EQUIPMENT_ADMINISTRATION_STATUS_CHANGED = 2131230873;
			
			// aapt resource value: 0x7f080096
			public const int EQUIPMENT_ADMINISTRATION_UPDATED = 2131230870;
			
			// aapt resource value: 0x7f08008c
			public const int GLOBAL_CUSTOMER_MESSAGE_BODY = 2131230860;
			
			// aapt resource value: 0x7f08008b
			public const int GLOBAL_CUSTOMER_MESSAGE_TITLE = 2131230859;
			
			// aapt resource value: 0x7f080086
			public const int MULTIPLE_DOCUMENTS_ADDED_BODY = 2131230854;
			
			// aapt resource value: 0x7f080088
			public const int MULTIPLE_DOCUMENTS_ADDED_GLOBAL_BODY = 2131230856;
			
			// aapt resource value: 0x7f080087
			public const int MULTIPLE_DOCUMENTS_ADDED_GLOBAL_TITLE = 2131230855;
			
			// aapt resource value: 0x7f080085
			public const int MULTIPLE_DOCUMENTS_ADDED_TITLE = 2131230853;
			
			// aapt resource value: 0x7f080080
			public const int MULTIPLE_DRAWINGS_ADDED_BODY = 2131230848;
			
			// aapt resource value: 0x7f08007f
			public const int MULTIPLE_DRAWINGS_ADDED_TITLE = 2131230847;
			
			// aapt resource value: 0x7f080092
			public const int PROJECT_CREATED_BODY = 2131230866;
			
			// aapt resource value: 0x7f080091
			public const int PROJECT_CREATED_TITLE = 2131230865;
			
			// aapt resource value: 0x7f08008e
			public const int SPECIFIC_CUSTOMER_MESSAGE_BODY = 2131230862;
			
			// aapt resource value: 0x7f08008d
			public const int SPECIFIC_CUSTOMER_MESSAGE_TITLE = 2131230861;
			
			// aapt resource value: 0x7f080094
			public const int TASKS_CLOSE_TO_DEADLINE_BODY = 2131230868;
			
			// aapt resource value: 0x7f080093
			public const int TASKS_CLOSE_TO_DEADLINE_TITLE = 2131230867;
			
			// aapt resource value: 0x7f080078
			public const int TASK_ASSIGNED_BODY = 2131230840;
			
			// aapt resource value: 0x7f080077
			public const int TASK_ASSIGNED_TITLE = 2131230839;
			
			// aapt resource value: 0x7f080072
			public const int TASK_COMMENTED_BODY = 2131230834;
			
			// aapt resource value: 0x7f080071
			public const int TASK_COMMENTED_TITLE = 2131230833;
			
			// aapt resource value: 0x7f080070
			public const int TASK_CREATED_BODY = 2131230832;
			
			// aapt resource value: 0x7f08006f
			public const int TASK_CREATED_TITLE = 2131230831;
			
			// aapt resource value: 0x7f08007a
			public const int TASK_DOCUMENTED_BODY = 2131230842;
			
			// aapt resource value: 0x7f080079
			public const int TASK_DOCUMENTED_TITLE = 2131230841;
			
			// aapt resource value: 0x7f080074
			public const int TASK_STATUS_CHANGE_BODY = 2131230836;
			
			// aapt resource value: 0x7f080073
			public const int TASK_STATUS_CHANGE_TITLE = 2131230835;
			
			// aapt resource value: 0x7f080076
			public const int TASK_STATUS_CHANGE_WITH_COMMENT_BODY = 2131230838;
			
			// aapt resource value: 0x7f080075
			public const int TASK_STATUS_CHANGE_WITH_COMMENT_TITLE = 2131230837;
			
			// aapt resource value: 0x7f080090
			public const int VERSION_MESSAGE_BODY = 2131230864;
			
			// aapt resource value: 0x7f08008f
			public const int VERSION_MESSAGE_TITLE = 2131230863;
			
			// aapt resource value: 0x7f08002c
			public const int abc_action_bar_home_description = 2131230764;
			
			// aapt resource value: 0x7f08002d
			public const int abc_action_bar_up_description = 2131230765;
			
			// aapt resource value: 0x7f08002e
			public const int abc_action_menu_overflow_description = 2131230766;
			
			// aapt resource value: 0x7f08002f
			public const int abc_action_mode_done = 2131230767;
			
			// aapt resource value: 0x7f080030
			public const int abc_activity_chooser_view_see_all = 2131230768;
			
			// aapt resource value: 0x7f080031
			public const int abc_activitychooserview_choose_application = 2131230769;
			
			// aapt resource value: 0x7f080032
			public const int abc_capital_off = 2131230770;
			
			// aapt resource value: 0x7f080033
			public const int abc_capital_on = 2131230771;
			
			// aapt resource value: 0x7f080048
			public const int abc_font_family_body_1_material = 2131230792;
			
			// aapt resource value: 0x7f080049
			public const int abc_font_family_body_2_material = 2131230793;
			
			// aapt resource value: 0x7f08004a
			public const int abc_font_family_button_material = 2131230794;
			
			// aapt resource value: 0x7f08004b
			public const int abc_font_family_caption_material = 2131230795;
			
			// aapt resource value: 0x7f08004c
			public const int abc_font_family_display_1_material = 2131230796;
			
			// aapt resource value: 0x7f08004d
			public const int abc_font_family_display_2_material = 2131230797;
			
			// aapt resource value: 0x7f08004e
			public const int abc_font_family_display_3_material = 2131230798;
			
			// aapt resource value: 0x7f08004f
			public const int abc_font_family_display_4_material = 2131230799;
			
			// aapt resource value: 0x7f080050
			public const int abc_font_family_headline_material = 2131230800;
			
			// aapt resource value: 0x7f080051
			public const int abc_font_family_menu_material = 2131230801;
			
			// aapt resource value: 0x7f080052
			public const int abc_font_family_subhead_material = 2131230802;
			
			// aapt resource value: 0x7f080053
			public const int abc_font_family_title_material = 2131230803;
			
			// aapt resource value: 0x7f080034
			public const int abc_menu_alt_shortcut_label = 2131230772;
			
			// aapt resource value: 0x7f080035
			public const int abc_menu_ctrl_shortcut_label = 2131230773;
			
			// aapt resource value: 0x7f080036
			public const int abc_menu_delete_shortcut_label = 2131230774;
			
			// aapt resource value: 0x7f080037
			public const int abc_menu_enter_shortcut_label = 2131230775;
			
			// aapt resource value: 0x7f080038
			public const int abc_menu_function_shortcut_label = 2131230776;
			
			// aapt resource value: 0x7f080039
			public const int abc_menu_meta_shortcut_label = 2131230777;
			
			// aapt resource value: 0x7f08003a
			public const int abc_menu_shift_shortcut_label = 2131230778;
			
			// aapt resource value: 0x7f08003b
			public const int abc_menu_space_shortcut_label = 2131230779;
			
			// aapt resource value: 0x7f08003c
			public const int abc_menu_sym_shortcut_label = 2131230780;
			
			// aapt resource value: 0x7f08003d
			public const int abc_prepend_shortcut_label = 2131230781;
			
			// aapt resource value: 0x7f08003e
			public const int abc_search_hint = 2131230782;
			
			// aapt resource value: 0x7f08003f
			public const int abc_searchview_description_clear = 2131230783;
			
			// aapt resource value: 0x7f080040
			public const int abc_searchview_description_query = 2131230784;
			
			// aapt resource value: 0x7f080041
			public const int abc_searchview_description_search = 2131230785;
			
			// aapt resource value: 0x7f080042
			public const int abc_searchview_description_submit = 2131230786;
			
			// aapt resource value: 0x7f080043
			public const int abc_searchview_description_voice = 2131230787;
			
			// aapt resource value: 0x7f080044
			public const int abc_shareactionprovider_share_with = 2131230788;
			
			// aapt resource value: 0x7f080045
			public const int abc_shareactionprovider_share_with_application = 2131230789;
			
			// aapt resource value: 0x7f080046
			public const int abc_toolbar_collapse_description = 2131230790;
			
			// aapt resource value: 0x7f080062
			public const int app_name = 2131230818;
			
			// aapt resource value: 0x7f080054
			public const int appbar_scrolling_view_behavior = 2131230804;
			
			// aapt resource value: 0x7f080055
			public const int bottom_sheet_behavior = 2131230805;
			
			// aapt resource value: 0x7f080056
			public const int character_counter_content_description = 2131230806;
			
			// aapt resource value: 0x7f080057
			public const int character_counter_pattern = 2131230807;
			
			// aapt resource value: 0x7f080002
			public const int common_google_play_services_enable_button = 2131230722;
			
			// aapt resource value: 0x7f080003
			public const int common_google_play_services_enable_text = 2131230723;
			
			// aapt resource value: 0x7f080004
			public const int common_google_play_services_enable_title = 2131230724;
			
			// aapt resource value: 0x7f080005
			public const int common_google_play_services_install_button = 2131230725;
			
			// aapt resource value: 0x7f080006
			public const int common_google_play_services_install_text = 2131230726;
			
			// aapt resource value: 0x7f080007
			public const int common_google_play_services_install_title = 2131230727;
			
			// aapt resource value: 0x7f080008
			public const int common_google_play_services_notification_channel_name = 2131230728;
			
			// aapt resource value: 0x7f080009
			public const int common_google_play_services_notification_ticker = 2131230729;
			
			// aapt resource value: 0x7f080001
			public const int common_google_play_services_unknown_issue = 2131230721;
			
			// aapt resource value: 0x7f08000a
			public const int common_google_play_services_unsupported_text = 2131230730;
			
			// aapt resource value: 0x7f08000b
			public const int common_google_play_services_update_button = 2131230731;
			
			// aapt resource value: 0x7f08000c
			public const int common_google_play_services_update_text = 2131230732;
			
			// aapt resource value: 0x7f08000d
			public const int common_google_play_services_update_title = 2131230733;
			
			// aapt resource value: 0x7f08000e
			public const int common_google_play_services_updating_text = 2131230734;
			
			// aapt resource value: 0x7f08000f
			public const int common_google_play_services_wear_update_text = 2131230735;
			
			// aapt resource value: 0x7f080010
			public const int common_open_on_phone = 2131230736;
			
			// aapt resource value: 0x7f080011
			public const int common_signin_button_text = 2131230737;
			
			// aapt resource value: 0x7f080012
			public const int common_signin_button_text_long = 2131230738;
			
			// aapt resource value: 0x7f080068
			public const int default_web_client_id = 2131230824;
			
			// aapt resource value: 0x7f080058
			public const int fab_transformation_scrim_behavior = 2131230808;
			
			// aapt resource value: 0x7f080059
			public const int fab_transformation_sheet_behavior = 2131230809;
			
			// aapt resource value: 0x7f080013
			public const int fcm_fallback_notification_channel_label = 2131230739;
			
			// aapt resource value: 0x7f080069
			public const int firebase_database_url = 2131230825;
			
			// aapt resource value: 0x7f080066
			public const int gcm_defaultSenderId = 2131230822;
			
			// aapt resource value: 0x7f08006a
			public const int google_api_key = 2131230826;
			
			// aapt resource value: 0x7f080067
			public const int google_app_id = 2131230823;
			
			// aapt resource value: 0x7f08006b
			public const int google_crash_reporting_api_key = 2131230827;
			
			// aapt resource value: 0x7f08006c
			public const int google_storage_bucket = 2131230828;
			
			// aapt resource value: 0x7f08005a
			public const int hide_bottom_view_on_scroll_behavior = 2131230810;
			
			// aapt resource value: 0x7f080000
			public const int library_name = 2131230720;
			
			// aapt resource value: 0x7f080014
			public const int mr_button_content_description = 2131230740;
			
			// aapt resource value: 0x7f080015
			public const int mr_cast_button_connected = 2131230741;
			
			// aapt resource value: 0x7f080016
			public const int mr_cast_button_connecting = 2131230742;
			
			// aapt resource value: 0x7f080017
			public const int mr_cast_button_disconnected = 2131230743;
			
			// aapt resource value: 0x7f080029
			public const int mr_cast_dialog_title_view_placeholder = 2131230761;
			
			// aapt resource value: 0x7f080018
			public const int mr_chooser_searching = 2131230744;
			
			// aapt resource value: 0x7f080019
			public const int mr_chooser_title = 2131230745;
			
			// aapt resource value: 0x7f08001a
			public const int mr_controller_album_art = 2131230746;
			
			// aapt resource value: 0x7f08001b
			public const int mr_controller_casting_screen = 2131230747;
			
			// aapt resource value: 0x7f08001c
			public const int mr_controller_close_description = 2131230748;
			
			// aapt resource value: 0x7f08001d
			public const int mr_controller_collapse_group = 2131230749;
			
			// aapt resource value: 0x7f08001e
			public const int mr_controller_disconnect = 2131230750;
			
			// aapt resource value: 0x7f08001f
			public const int mr_controller_expand_group = 2131230751;
			
			// aapt resource value: 0x7f080020
			public const int mr_controller_no_info_available = 2131230752;
			
			// aapt resource value: 0x7f080021
			public const int mr_controller_no_media_selected = 2131230753;
			
			// aapt resource value: 0x7f080022
			public const int mr_controller_pause = 2131230754;
			
			// aapt resource value: 0x7f080023
			public const int mr_controller_play = 2131230755;
			
			// aapt resource value: 0x7f080024
			public const int mr_controller_stop = 2131230756;
			
			// aapt resource value: 0x7f080025
			public const int mr_controller_stop_casting = 2131230757;
			
			// aapt resource value: 0x7f080026
			public const int mr_controller_volume_slider = 2131230758;
			
			// aapt resource value: 0x7f08002a
			public const int mr_dialog_device_header = 2131230762;
			
			// aapt resource value: 0x7f08002b
			public const int mr_dialog_route_header = 2131230763;
			
			// aapt resource value: 0x7f080027
			public const int mr_system_route_name = 2131230759;
			
			// aapt resource value: 0x7f080028
			public const int mr_user_route_category_name = 2131230760;
			
			// aapt resource value: 0x7f08005b
			public const int mtrl_chip_close_icon_content_description = 2131230811;
			
			// aapt resource value: 0x7f08006e
			public const int nav_drawer = 2131230830;
			
			// aapt resource value: 0x7f08005c
			public const int password_toggle_content_description = 2131230812;
			
			// aapt resource value: 0x7f08005d
			public const int path_password_eye = 2131230813;
			
			// aapt resource value: 0x7f08005e
			public const int path_password_eye_mask_strike_through = 2131230814;
			
			// aapt resource value: 0x7f08005f
			public const int path_password_eye_mask_visible = 2131230815;
			
			// aapt resource value: 0x7f080060
			public const int path_password_strike_through = 2131230816;
			
			// aapt resource value: 0x7f08006d
			public const int project_id = 2131230829;
			
			// aapt resource value: 0x7f080047
			public const int search_menu_title = 2131230791;
			
			// aapt resource value: 0x7f080065
			public const int signature_pad_caption_text = 2131230821;
			
			// aapt resource value: 0x7f080063
			public const int signature_pad_clear_label_text = 2131230819;
			
			// aapt resource value: 0x7f080064
			public const int signature_pad_prompt_text = 2131230820;
			
			// aapt resource value: 0x7f080061
			public const int status_bar_notification_info_overflow = 2131230817;
			
			static String() {
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private String() {
			}
		}
	}
}
#pragma warning restore 1591
