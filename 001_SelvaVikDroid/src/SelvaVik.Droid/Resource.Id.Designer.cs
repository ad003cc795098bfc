#pragma warning disable 1591

namespace SelvaVik.Droid
{
	
	public partial class Resource
	{
		
		public partial class Id
		{
			
			public const int AgreeChecked = 2131493314;
			
			public const int BackgroundColorRelativeLayout = 2131493095;
			
			public const int Button1Relative = 2131493169;
			
			public const int ButtonRelative = 2131493032;
			
			public const int ButtonRelative1 = 2131493034;
			
			public const int CloseButton = 2131493437;
			
			public const int CreateChannelButton = 2131493313;
			
			public const int LocalWebView = 2131493354;
			
			public const int MainPageDroid = 2131493237;
			
			public const int OnBoardButton = 2131493127;
			
			public const int ResendEmailButton = 2131493033;
			
			public const int SubtitleTextView = 2131493456;
			
			public const int TitleTextView = 2131493455;
			
			public const int access_text_view = 2131493347;
			
			public const int action0 = 2131493291;
			
			public const int action_bar = 2131492989;
			
			public const int action_bar_activity_content = 2131492865;
			
			public const int action_bar_container = 2131492988;
			
			public const int action_bar_root = 2131492984;
			
			public const int action_bar_spinner = 2131492866;
			
			public const int action_bar_subtitle = 2131492955;
			
			public const int action_bar_title = 2131492954;
			
			public const int action_container = 2131493284;
			
			public const int action_context_bar = 2131492990;
			
			public const int action_discovery = 2131493585;
			
			public const int action_divider = 2131493295;
			
			public const int action_favorites = 2131493586;
			
			public const int action_image = 2131493285;
			
			public const int action_menu_divider = 2131492867;
			
			public const int action_menu_presenter = 2131492868;
			
			public const int action_mode_bar = 2131492986;
			
			public const int action_mode_bar_stub = 2131492985;
			
			public const int action_mode_close_button = 2131492956;
			
			public const int action_mychannels = 2131493587;
			
			public const int action_search = 2131493588;
			
			public const int action_text = 2131493286;
			
			public const int actions = 2131493304;
			
			public const int activity_chooser_view_content = 2131492957;
			
			public const int @add = 2131492918;
			
			public const int addButton = 2131493334;
			
			public const int addChannelsProgressBar = 2131493379;
			
			public const int addFacebookFeed = 2131493074;
			
			public const int addFeedLabel = 2131493073;
			
			public const int addFeeds = 2131493228;
			
			public const int addFeedsLayout = 2131493072;
			
			public const int addImageLabel = 2131493053;
			
			public const int addInstagramFeed = 2131493076;
			
			public const int addTextPhoto = 2131493094;
			
			public const int addTwitterFeed = 2131493075;
			
			public const int addYoutubeFeed = 2131493077;
			
			public const int adjust_height = 2131492879;
			
			public const int adjust_width = 2131492880;
			
			public const int afterFreeTrialDaysTextView = 2131493444;
			
			public const int agreeCheck = 2131493082;
			
			public const int agreeCheckText = 2131493084;
			
			public const int alertTitle = 2131492977;
			
			public const int all = 2131492943;
			
			public const int alpha_image_view_id = 2131493329;
			
			public const int always = 2131492923;
			
			public const int alwaysRadioButton = 2131493408;
			
			public const int always_description_textview_id = 2131493413;
			
			public const int always_title_textview_id = 2131493412;
			
			public const int appBar = 2131493209;
			
			public const int app_link_textview_id = 2131493362;
			
			public const int arrowCategories = 2131493395;
			
			public const int arrowSearch = 2131493393;
			
			public const int arrowSwipe = 2131493283;
			
			public const int artistName = 2131493324;
			
			public const int audioArtist = 2131493518;
			
			public const int audioData = 2131493515;
			
			public const int audioQualityTitle = 2131493414;
			
			public const int audioRadioGroup = 2131493415;
			
			public const int audioTitle = 2131493517;
			
			public const int audio_data_relative_layout_id = 2131493516;
			
			public const int audio_download_high_description_textview_id = 2131493423;
			
			public const int audio_download_high_speed_textview_id = 2131493424;
			
			public const int audio_download_high_title_textview_id = 2131493422;
			
			public const int audio_download_low_description_textview_id = 2131493420;
			
			public const int audio_download_low_speed_textview_id = 2131493421;
			
			public const int audio_download_low_title_textview_id = 2131493419;
			
			public const int audio_download_quality_low_relative_layout_id = 2131493418;
			
			public const int auto = 2131492885;
			
			public const int automatic = 2131492899;
			
			public const int backButton = 2131493050;
			
			public const int backButtonHeader = 2131493152;
			
			public const int backGroundColor = 2131493333;
			
			public const int back_button_id = 2131493398;
			
			public const int back_image_button_id = 2131493541;
			
			public const int backbutton_imageview_id = 2131493005;
			
			public const int backgroundCard = 2131493322;
			
			public const int backgroundImage = 2131493027;
			
			public const int backgroundTextView = 2131493096;
			
			public const int background_imageview_id = 2131493545;
			
			public const int basic = 2131492952;
			
			public const int beginning = 2131492920;
			
			public const int binButton = 2131493167;
			
			public const int bottom = 2131492893;
			
			public const int bottomArrows = 2131493098;
			
			public const int bottom_line_view_id = 2131493521;
			
			public const int bottom_navigation = 2131493250;
			
			public const int box_count = 2131492891;
			
			public const int build_version_name_layout_id = 2131493012;
			
			public const int build_version_name_textview_id = 2131493013;
			
			public const int build_version_textview_id = 2131493014;
			
			public const int button = 2131492892;
			
			public const int button0 = 2131493123;
			
			public const int button1 = 2131493124;
			
			public const int button2 = 2131493390;
			
			public const int buttonPanel = 2131492964;
			
			public const int button_add_response = 2131493184;
			
			public const int button_attachment = 2131493179;
			
			public const int button_login = 2131493189;
			
			public const int button_refresh = 2131493185;
			
			public const int button_send = 2131493180;
			
			public const int button_update = 2131493193;
			
			public const int buttonsRelativeLayout = 2131493490;
			
			public const int buttons_relative_layout_id = 2131493470;
			
			public const int cameraPreview = 2131493372;
			
			public const int cameraSwitchButton = 2131493377;
			
			public const int cancel_action = 2131493292;
			
			public const int cancel_button = 2131493040;
			
			public const int caption = 2131493371;
			
			public const int card = 2131493321;
			
			public const int center = 2131492896;
			
			public const int centerImage = 2131493242;
			
			public const int center_horizontal = 2131492933;
			
			public const int center_vertical = 2131492934;
			
			public const int chains = 2131492953;
			
			public const int change_button_id = 2131493351;
			
			public const int change_phone_textview_id = 2131493352;
			
			public const int change_phonenumber_relative_layout_id = 2131493350;
			
			public const int channelColor = 2131493015;
			
			public const int channelDescription = 2131493532;
			
			public const int channelImage = 2131493052;
			
			public const int channelNameTextView = 2131493440;
			
			public const int channelTitle = 2131493531;
			
			public const int checkIcon = 2131493086;
			
			public const int checkbox = 2131492980;
			
			public const int chronometer = 2131493300;
			
			public const int circleImageView = 2131493369;
			
			public const int circle_image_view_id = 2131493544;
			
			public const int clearButton = 2131493435;
			
			public const int clearSearchImage = 2131493275;
			
			public const int clearTitle = 2131493404;
			
			public const int clear_relative_layout_id = 2131493403;
			
			public const int clip_horizontal = 2131492939;
			
			public const int clip_vertical = 2131492940;
			
			public const int closeAddFeedButton = 2131493089;
			
			public const int closeAddFeedIcon = 2131493090;
			
			public const int closeButton = 2131493449;
			
			public const int close_button_image_view_id = 2131493130;
			
			public const int collapseActionView = 2131492924;
			
			public const int collapsingToolbar = 2131493264;
			
			public const int collapsing_toolbar = 2131493210;
			
			public const int colorGallery = 2131493059;
			
			public const int colorItem = 2131493085;
			
			public const int colorLabel = 2131493058;
			
			public const int colorLayout = 2131493502;
			
			public const int com_facebook_body_frame = 2131493044;
			
			public const int com_facebook_button_xout = 2131493046;
			
			public const int com_facebook_device_auth_instructions = 2131493039;
			
			public const int com_facebook_fragment_container = 2131493036;
			
			public const int com_facebook_login_activity_progress_bar = 2131493041;
			
			public const int com_facebook_smart_instructions_0 = 2131493042;
			
			public const int com_facebook_smart_instructions_or = 2131493043;
			
			public const int com_facebook_tooltip_bubble_view_bottom_pointer = 2131493048;
			
			public const int com_facebook_tooltip_bubble_view_text_body = 2131493047;
			
			public const int com_facebook_tooltip_bubble_view_top_pointer = 2131493045;
			
			public const int conectFeeds = 2131493214;
			
			public const int confirmButton = 2131493448;
			
			public const int confirmNumberButton = 2131493461;
			
			public const int confirmation_code = 2131493037;
			
			public const int connectedFeedsLayout = 2131493060;
			
			public const int contact_us_button_id = 2131493011;
			
			public const int contact_us_linear_layout = 2131493009;
			
			public const int contact_us_textview_id = 2131493010;
			
			public const int container = 2131493104;
			
			public const int contentPanel = 2131492967;
			
			public const int contentRelativeLayout = 2131493511;
			
			public const int content_frame = 2131493249;
			
			public const int continer = 2131493370;
			
			public const int coordinator = 2131493105;
			
			public const int coverImage = 2131493328;
			
			public const int custom = 2131492974;
			
			public const int customPanel = 2131492973;
			
			public const int dark = 2131492886;
			
			public const int dateMatch = 2131493200;
			
			public const int decor_content_parent = 2131492987;
			
			public const int default_activity_button = 2131492960;
			
			public const int deleteButton = 2131493080;
			
			public const int deleteButtonLabel = 2131493081;
			
			public const int description_edittext_id = 2131493057;
			
			public const int description_textview_id = 2131493056;
			
			public const int design_bottom_sheet = 2131493107;
			
			public const int design_menu_item_action_area = 2131493114;
			
			public const int design_menu_item_action_area_stub = 2131493113;
			
			public const int design_menu_item_text = 2131493112;
			
			public const int design_navigation_view = 2131493111;
			
			public const int detail = 2131493287;
			
			public const int did_not_receive_sms_text_view_id = 2131493138;
			
			public const int disableHome = 2131492907;
			
			public const int discoveryItemRecyclerView = 2131493117;
			
			public const int display_always = 2131492900;
			
			public const int done_image_view_id = 2131493340;
			
			public const int downloadRadioGroup = 2131493406;
			
			public const int downloadTitle = 2131493405;
			
			public const int editButton = 2131493339;
			
			public const int editName = 2131493055;
			
			public const int editTextChannelName = 2131493311;
			
			public const int editTextEmail = 2131493125;
			
			public const int editTextPassword = 2131493126;
			
			public const int editTextRelative = 2131493310;
			
			public const int edit_image_button_id = 2131493543;
			
			public const int edit_query = 2131492991;
			
			public const int edit_text_linear_layout_id = 2131493134;
			
			public const int emailIcon = 2131493246;
			
			public const int end = 2131492921;
			
			public const int end_padder = 2131493309;
			
			public const int enterAlways = 2131492928;
			
			public const int enterAlwaysCollapsed = 2131492929;
			
			public const int enterCodeEditText = 2131493451;
			
			public const int enterPhoneEditText = 2131493459;
			
			public const int exitUntilCollapsed = 2131492930;
			
			public const int expand_activities_button = 2131492958;
			
			public const int expanded_menu = 2131492979;
			
			public const int facebooIcon = 2131493244;
			
			public const int facebookAddRelative = 2131493229;
			
			public const int facebookButton = 2131493216;
			
			public const int facebookFeed = 2131493062;
			
			public const int facebookIcon = 2131493480;
			
			public const int facebookLayout = 2131493479;
			
			public const int facebookName = 2131493217;
			
			public const int facebookNameEnter = 2131493230;
			
			public const int facebookNumberLikes = 2131493481;
			
			public const int facebookRelative = 2131493215;
			
			public const int feedIcon = 2131493088;
			
			public const int feedLabel = 2131493061;
			
			public const int feedName = 2131493091;
			
			public const int fill = 2131492941;
			
			public const int fill_horizontal = 2131492942;
			
			public const int fill_vertical = 2131492935;
			
			public const int filterAll = 2131493257;
			
			public const int filterAllButton = 2131493258;
			
			public const int filterLayout = 2131493276;
			
			public const int filterPodcast = 2131493261;
			
			public const int filterPodcastButton = 2131493262;
			
			public const int filterRadio = 2131493259;
			
			public const int filterRadioButton = 2131493260;
			
			public const int filters = 2131493256;
			
			public const int fingerHeader = 2131493278;
			
			public const int fingerHold = 2131493280;
			
			public const int firstFeed = 2131493066;
			
			public const int fiveFeed = 2131493070;
			
			public const int @fixed = 2131492945;
			
			public const int followButton = 2131493492;
			
			public const int followSpinner = 2131493255;
			
			public const int followSpinnerMain = 2131493247;
			
			public const int follow_button_id = 2131493471;
			
			public const int follow_textview_id = 2131493472;
			
			public const int forgotButton = 2131493128;
			
			public const int fourFeed = 2131493069;
			
			public const int frameLayoutYoutue = 2131493158;
			
			public const int frameYoutube = 2131493538;
			
			public const int freeTrialDaysTextView = 2131493443;
			
			public const int freeTrialRelativeLayout = 2131493442;
			
			public const int fullpostFrame = 2131493253;
			
			public const int fullscreenIcon = 2131493157;
			
			public const int googleIcon = 2131493245;
			
			public const int googleLayout = 2131493539;
			
			public const int gradientImageShadow = 2131493017;
			
			public const int gradientShadow = 2131493019;
			
			public const int group_story_recyclerview_id = 2131493170;
			
			public const int header = 2131493049;
			
			public const int headerDescription = 2131493499;
			
			public const int headerImage = 2131493161;
			
			public const int headerLayout = 2131493522;
			
			public const int header_description_text_view_id = 2131493469;
			
			public const int header_image_view_id = 2131493466;
			
			public const int header_relative_layout_id = 2131493150;
			
			public const int header_title_text_view_id = 2131493468;
			
			public const int highRadioButton = 2131493417;
			
			public const int high_desc_textview_id = 2131493433;
			
			public const int high_speed_relative_layout_id = 2131493431;
			
			public const int high_speed_textview_id = 2131493434;
			
			public const int high_title_textview_id = 2131493432;
			
			public const int hightRadioButton = 2131493426;
			
			public const int home = 2131492869;
			
			public const int homeAsUp = 2131492908;
			
			public const int horizontal_line_view = 2131493349;
			
			public const int how_it_work_desc_textview_id = 2131493357;
			
			public const int how_it_work_title_textview_id = 2131493356;
			
			public const int icon = 2131492962;
			
			public const int icon_group = 2131493305;
			
			public const int icon_only = 2131492882;
			
			public const int idNumberTextview = 2131493524;
			
			public const int ifRoom = 2131492925;
			
			public const int image = 2131492959;
			
			public const int imageCircle = 2131493093;
			
			public const int imageRelative = 2131493507;
			
			public const int imageTap = 2131493552;
			
			public const int imageView = 2131493016;
			
			public const int imageView1 = 2131493168;
			
			public const int imageView2 = 2131493438;
			
			public const int imageViewFacebookIcon = 2131493163;
			
			public const int imeisearch = 2131493274;
			
			public const int info = 2131493301;
			
			public const int info_relative_layout_id = 2131493355;
			
			public const int info_text_view_id = 2131493137;
			
			public const int inline = 2131492894;
			
			public const int input_email = 2131493175;
			
			public const int input_message = 2131493177;
			
			public const int input_name = 2131493174;
			
			public const int input_password = 2131493188;
			
			public const int input_subject = 2131493176;
			
			public const int instagramAddRelative = 2131493233;
			
			public const int instagramButton = 2131493222;
			
			public const int instagramEnterName = 2131493234;
			
			public const int instagramFeed = 2131493064;
			
			public const int instagramIcon = 2131493483;
			
			public const int instagramLayout = 2131493482;
			
			public const int instagramName = 2131493223;
			
			public const int instagramNumberLikes = 2131493484;
			
			public const int instagramRelative = 2131493221;
			
			public const int invader = 2131493332;
			
			public const int itemDescription = 2131493533;
			
			public const int itemTitle = 2131493530;
			
			public const int item_touch_helper_previous_elevation = 2131492864;
			
			public const int kikButton = 2131493550;
			
			public const int labelTextView = 2131493520;
			
			public const int label_author = 2131493195;
			
			public const int label_date = 2131493196;
			
			public const int label_description_relative_layout_id = 2131493519;
			
			public const int label_last_updated = 2131493182;
			
			public const int label_message = 2131493171;
			
			public const int label_text = 2131493197;
			
			public const int label_title = 2131493191;
			
			public const int label_version = 2131493192;
			
			public const int large = 2131492902;
			
			public const int largeLabel = 2131493103;
			
			public const int layout = 2131493118;
			
			public const int layout0 = 2131493383;
			
			public const int layout1 = 2131493386;
			
			public const int layout2 = 2131493389;
			
			public const int left = 2131492897;
			
			public const int leftImage = 2131493204;
			
			public const int leftText = 2131493205;
			
			public const int light = 2131492887;
			
			public const int like_icon_imageview_id = 2131493508;
			
			public const int like_imageview_id = 2131493510;
			
			public const int like_textview_id = 2131493509;
			
			public const int mivalorIcon = 2131493525;
			
			public const int line1 = 2131493306;
			
			public const int line3 = 2131493308;
			
			public const int lineButton = 2131493549;
			
			public const int linearAddFeeds = 2131493227;
			
			public const int linearContecedFeeds = 2131493213;
			
			public const int linearLayout = 2131493457;
			
			public const int linearLayout1 = 2131493028;
			
			public const int linearLayout2 = 2131493534;
			
			public const int linkButton = 2131493551;
			
			public const int listMode = 2131492905;
			
			public const int list_attachments = 2131493198;
			
			public const int list_feedback_messages = 2131493186;
			
			public const int list_image = 2131493148;
			
			public const int list_item = 2131492961;
			
			public const int ll_mask = 2131493156;
			
			public const int localTeam = 2131493201;
			
			public const int location = 2131493503;
			
			public const int loginButton = 2131493035;
			
			public const int loginRegisterButtonsRelativeLayout = 2131493238;
			
			public const int loginRelativeLayout = 2131493241;
			
			public const int logo_mno = 2131493239;
			
			public const int logout_button = 2131493399;
			
			public const int lowRadioButton = 2131493416;
			
			public const int low_desc_textview_id = 2131493429;
			
			public const int low_speed_relative_layout_id = 2131493427;
			
			public const int low_speed_textview_id = 2131493430;
			
			public const int low_title_textview_id = 2131493428;
			
			public const int lyricfindImage = 2131493570;
			
			public const int main_container = 2131493248;
			
			public const int main_relative_layout_id = 2131493513;
			
			public const int main_toolbar = 2131493022;
			
			public const int masked = 2131493584;
			
			public const int media_actions = 2131493294;
			
			public const int menuButton = 2131493325;
			
			public const int menuImageButton = 2131493326;
			
			public const int messageButton = 2131493547;
			
			public const int messengerFacebookButton = 2131493546;
			
			public const int messenger_send_button = 2131493277;
			
			public const int middle = 2131492922;
			
			public const int mini = 2131492944;
			
			public const int minimize_image_button_id = 2131493557;
			
			public const int minutText = 2131493206;
			
			public const int moreText = 2131493116;
			
			public const int multiply = 2131492913;
			
			public const int music_list_fragment = 2131493336;
			
			public const int nameLabel = 2131493054;
			
			public const int navigation_header_container = 2131493110;
			
			public const int never = 2131492926;
			
			public const int never_display = 2131492901;
			
			public const int nextButton = 2131493099;
			
			public const int nextbuttontrack = 2131493290;
			
			public const int none = 2131492881;
			
			public const int normal = 2131492903;
			
			public const int notConfirmNumberButton = 2131493463;
			
			public const int not_a_robot_text_view_id = 2131493146;
			
			public const int notification_background = 2131493303;
			
			public const int notification_main_column = 2131493297;
			
			public const int notification_main_column_container = 2131493296;
			
			public const int offlineBar = 2131493342;
			
			public const int offlineCheck = 2131493331;
			
			public const int offlineSwitch = 2131493344;
			
			public const int offlineText = 2131493343;
			
			public const int okButton = 2131493078;
			
			public const int okButtonLabel = 2131493079;
			
			public const int onlyFollowButton = 2131493498;
			
			public const int onlyFollowButtonRelativeLayout = 2131493497;
			
			public const int onlyPlayButtonRelativeLayout = 2131493494;
			
			public const int only_button_relative_layout_id = 2131493475;
			
			public const int only_follow_button_id = 2131493476;
			
			public const int only_follow_textview_id = 2131493477;
			
			public const int open_graph = 2131492888;
			
			public const int options_recycler_view = 2131493381;
			
			public const int os_bgimage_notif_bgimage = 2131493317;
			
			public const int os_bgimage_notif_bgimage_align_layout = 2131493316;
			
			public const int os_bgimage_notif_bgimage_right_aligned = 2131493318;
			
			public const int os_bgimage_notif_body = 2131493320;
			
			public const int os_bgimage_notif_title = 2131493319;
			
			public const int oval = 2131493465;
			
			public const int packed = 2131492950;
			
			public const int page = 2131492889;
			
			public const int parallax = 2131492937;
			
			public const int parent = 2131492947;
			
			public const int parentPanel = 2131492966;
			
			public const int parentRel = 2131493535;
			
			public const int phone_image_view_id = 2131493139;
			
			public const int phone_number_edit_text_id = 2131493143;
			
			public const int phone_number_relative_layout_id = 2131493141;
			
			public const int phone_number_text_view_id = 2131493140;
			
			public const int phone_number_textview_id = 2131493353;
			
			public const int pin = 2131492938;
			
			public const int playButton = 2131493154;
			
			public const int playButton2 = 2131493495;
			
			public const int playShuffleButton = 2131493493;
			
			public const int playShuffleButton2 = 2131493496;
			
			public const int play_button_id = 2131493474;
			
			public const int play_button_id_solo = 2131493473;
			
			public const int playlistHeader = 2131493337;
			
			public const int playlistName = 2131493338;
			
			public const int playpausebutton = 2131493289;
			
			public const int plus_premium_framelayout_id = 2131493120;
			
			public const int plus_premium_imageview_id = 2131493121;
			
			public const int plus_premium_textview_id = 2131493122;
			
			public const int postHeaderLayout = 2131493500;
			
			public const int prefixTextview = 2131493458;
			
			public const int prefix_spinner_id = 2131493142;
			
			public const int prefix_text_view_id = 2131493345;
			
			public const int premiumBlockerView = 2131493506;
			
			public const int premiumChannelImage = 2131493018;
			
			public const int premiumChannelImage0 = 2131493385;
			
			public const int premiumChannelImage1 = 2131493388;
			
			public const int premiumChannelImage2 = 2131493391;
			
			public const int premium_text_view = 2131493348;
			
			public const int prevbutton = 2131493288;
			
			public const int priceLinearLayout = 2131493445;
			
			public const int priceTextView = 2131493446;
			
			public const int productionPreview = 2131493252;
			
			public const int progressBar = 2131493101;
			
			public const int progressBar1 = 2131493529;
			
			public const int progressMain = 2131493271;
			
			public const int progressView = 2131493580;
			
			public const int progress_bar = 2131493038;
			
			public const int progress_circular = 2131492870;
			
			public const int progress_horizontal = 2131492871;
			
			public const int radio = 2131492982;
			
			public const int radioGroupStreamQuality = 2131493425;
			
			public const int reSendButton = 2131493149;
			
			public const int recButton = 2131493378;
			
			public const int recCircle = 2131493375;
			
			public const int recCounter = 2131493373;
			
			public const int recyclerView = 2131493097;
			
			public const int recyclerViewResults = 2131493023;
			
			public const int registerButton = 2131493240;
			
			public const int relFullMinimize = 2131493556;
			
			public const int relativeButtons = 2131493441;
			
			public const int relativeLayout = 2131493021;
			
			public const int relativeLayout1 = 2131493026;
			
			public const int relativeLayout2 = 2131493315;
			
			public const int relativeLayoutForTutorial = 2131493251;
			
			public const int relativeLayoutImageView = 2131493536;
			
			public const int relativeLayoutInfoContent = 2131493160;
			
			public const int relativeLayoutMediaContent = 2131493153;
			
			public const int relative_layout_parent_id = 2131493129;
			
			public const int relative_layout_toolbar_container_id = 2131493540;
			
			public const int remove_imageview_id = 2131493341;
			
			public const int reorder_grey_imageview_id = 2131493327;
			
			public const int resendMessageButton = 2131493454;
			
			public const int resendMessageTextView = 2131493453;
			
			public const int resultMatch = 2131493203;
			
			public const int right = 2131492898;
			
			public const int rightImage = 2131493207;
			
			public const int rightText = 2131493208;
			
			public const int right_icon = 2131493302;
			
			public const int right_side = 2131493298;
			
			public const int robot_relative_layout_id = 2131493145;
			
			public const int rootLayout = 2131493087;
			
			public const int rubbish_image_view_id = 2131493330;
			
			public const int screen = 2131492914;
			
			public const int scroll = 2131492931;
			
			public const int scrollIndicatorDown = 2131492972;
			
			public const int scrollIndicatorUp = 2131492968;
			
			public const int scrollView = 2131492969;
			
			public const int scrollView1 = 2131493025;
			
			public const int scrollable = 2131492946;
			
			public const int searchCategories = 2131493394;
			
			public const int searchFeedsField = 2131493380;
			
			public const int searchField = 2131493273;
			
			public const int searchLayout = 2131493272;
			
			public const int searchSwipe = 2131493396;
			
			public const int searchText = 2131493392;
			
			public const int search_badge = 2131492993;
			
			public const int search_bar = 2131492992;
			
			public const int search_button = 2131492994;
			
			public const int search_close_btn = 2131492999;
			
			public const int search_edit_frame = 2131492995;
			
			public const int search_go_btn = 2131493001;
			
			public const int search_mag_icon = 2131492996;
			
			public const int search_plate = 2131492997;
			
			public const int search_src_text = 2131492998;
			
			public const int search_voice_btn = 2131493002;
			
			public const int secondFeed = 2131493067;
			
			public const int seekBar1 = 2131493563;
			
			public const int select_dialog_listview = 2131493003;
			
			public const int sendCodeButton = 2131493452;
			
			public const int sendPhoneButton = 2131493460;
			
			public const int send_phone_number_button_id = 2131493144;
			
			public const int send_sms_number_button_id = 2131493136;
			
			public const int separator = 2131493462;
			
			public const int separatorLine = 2131493269;
			
			public const int settings_image_button_id = 2131493542;
			
			public const int settings_image_row_id = 2131493401;
			
			public const int settings_label_row_id = 2131493400;
			
			public const int shareButton = 2131493335;
			
			public const int shortcut = 2131492981;
			
			public const int showCustom = 2131492909;
			
			public const int showHome = 2131492910;
			
			public const int showTitle = 2131492911;
			
			public const int sixFeed = 2131493071;
			
			public const int small = 2131492904;
			
			public const int smallLabel = 2131493102;
			
			public const int sms_image_view_id = 2131493131;
			
			public const int sms_number_edit_text_id = 2131493135;
			
			public const int sms_number_relative_layout_id = 2131493133;
			
			public const int sms_number_text_view_id = 2131493132;
			
			public const int snackbar_action = 2131493109;
			
			public const int snackbar_text = 2131493108;
			
			public const int snap = 2131492932;
			
			public const int socialLayout = 2131493478;
			
			public const int socialMediaButton = 2131493504;
			
			public const int songTitle = 2131493323;
			
			public const int spacer = 2131492965;
			
			public const int spinner = 2131493083;
			
			public const int split_action_bar = 2131492872;
			
			public const int spread = 2131492948;
			
			public const int spread_inside = 2131492951;
			
			public const int src_atop = 2131492915;
			
			public const int src_in = 2131492916;
			
			public const int src_over = 2131492917;
			
			public const int standard = 2131492883;
			
			public const int start = 2131492936;
			
			public const int status_bar_latest_event_content = 2131493293;
			
			public const int storageTitle = 2131493436;
			
			public const int storage_used_textview_id = 2131493402;
			
			public const int submenuarrow = 2131492983;
			
			public const int submit_area = 2131493000;
			
			public const int subtitleTextView = 2131493450;
			
			public const int swipeContainer = 2131493464;
			
			public const int swipeText = 2131493282;
			
			public const int tabMode = 2131492906;
			
			public const int terms_and_conditions_button_id = 2131493008;
			
			public const int terms_and_conditions_linear_layout = 2131493006;
			
			public const int terms_and_conditions_textview_id = 2131493007;
			
			public const int text = 2131493119;
			
			public const int text0 = 2131493384;
			
			public const int text1 = 2131493387;
			
			public const int text2 = 2131493307;
			
			public const int textHeader = 2131493279;
			
			public const int textHold = 2131493281;
			
			public const int textLayout = 2131493501;
			
			public const int textSpace = 2131493159;
			
			public const int textSpacerNoButtons = 2131492971;
			
			public const int textSpacerNoTitle = 2131492970;
			
			public const int textTimer = 2131493374;
			
			public const int textView = 2131493382;
			
			public const int textViewContent = 2131493166;
			
			public const int textViewDataTitle = 2131493165;
			
			public const int textViewErrorMessage = 2131493312;
			
			public const int textViewName = 2131493162;
			
			public const int textViewSubtitle = 2131493030;
			
			public const int textViewSubtitle1 = 2131493031;
			
			public const int textViewTap = 2131493553;
			
			public const int textViewTimeAgo = 2131493164;
			
			public const int textViewTitle = 2131493029;
			
			public const int textViewVersionBuild = 2131493100;
			
			public const int text_headline = 2131493187;
			
			public const int text_input_password_toggle = 2131493115;
			
			public const int textinput_counter = 2131492876;
			
			public const int textinput_error = 2131492877;
			
			public const int texts_relative_layout_id = 2131493514;
			
			public const int thirdFeed = 2131493068;
			
			public const int thumbnail = 2131493147;
			
			public const int tiers_and_benefits_bronze_benefits_textview_id = 2131493361;
			
			public const int tiers_and_benefits_bronze_condition_textview_id = 2131493360;
			
			public const int tiers_and_benefits_bronze_title_textview_id = 2131493359;
			
			public const int tiers_and_benefits_gold_benefits_textview_id = 2131493368;
			
			public const int tiers_and_benefits_gold_condition_textview_id = 2131493367;
			
			public const int tiers_and_benefits_gold_title_textview_id = 2131493366;
			
			public const int tiers_and_benefits_silver_benefits_textview_id = 2131493365;
			
			public const int tiers_and_benefits_silver_condition_textview_id = 2131493364;
			
			public const int tiers_and_benefits_silver_title_textview_id = 2131493363;
			
			public const int tiers_and_benefits_title_textview_id = 2131493358;
			
			public const int time = 2131493299;
			
			public const int timeMatch = 2131493199;
			
			public const int timePost = 2131493505;
			
			public const int timeTextView = 2131493447;
			
			public const int timeTextview = 2131493526;
			
			public const int title = 2131492963;
			
			public const int titleChannel = 2131493020;
			
			public const int titleDividerNoCustom = 2131492978;
			
			public const int titleHeader = 2131493151;
			
			public const int titleLabel = 2131493051;
			
			public const int titleTextView = 2131493439;
			
			public const int titleTextview = 2131493523;
			
			public const int title_description_relative_layout_id = 2131493467;
			
			public const int title_header_id = 2131493397;
			
			public const int title_template = 2131492976;
			
			public const int title_text_view_id = 2131493004;
			
			public const int toolbar = 2131493211;
			
			public const int toolbar_title = 2131493212;
			
			public const int top = 2131492895;
			
			public const int topPanel = 2131492975;
			
			public const int topPostIcon = 2131493527;
			
			public const int top_labels_layout = 2131493346;
			
			public const int touch_outside = 2131493106;
			
			public const int transition_current_scene = 2131492874;
			
			public const int transition_scene_layoutid_cache = 2131492875;
			
			public const int tutorialBar = 2131493263;
			
			public const int tutorialRelative = 2131493265;
			
			public const int tutorialSecondTextView = 2131493267;
			
			public const int tutorialTextView = 2131493266;
			
			public const int tutorialThirdTextView = 2131493268;
			
			public const int twitterAddRelative = 2131493231;
			
			public const int twitterButton = 2131493219;
			
			public const int twitterFeed = 2131493063;
			
			public const int twitterIcon = 2131493243;
			
			public const int twitterLayout = 2131493485;
			
			public const int twitterName = 2131493220;
			
			public const int twitterNameEnter = 2131493232;
			
			public const int twitterNumberLikes = 2131493486;
			
			public const int twitterRelative = 2131493218;
			
			public const int twoButtonsRelativeLayout = 2131493491;
			
			public const int unknown = 2131492890;
			
			public const int up = 2131492873;
			
			public const int upFab = 2131493024;
			
			public const int useLogo = 2131492912;
			
			public const int videoButton = 2131493376;
			
			public const int videoPlayImageView = 2131493512;
			
			public const int videoView = 2131493155;
			
			public const int videoViewBackground = 2131493537;
			
			public const int viewListIcon = 2131493528;
			
			public const int viewPlayerMusic = 2131493254;
			
			public const int view_header = 2131493190;
			
			public const int view_list_image_button_id = 2131493558;
			
			public const int view_offset_helper = 2131492878;
			
			public const int viewpager = 2131493270;
			
			public const int viewplayerchild = 2131493554;
			
			public const int viewplayercounter = 2131493564;
			
			public const int viewplayerdescriptionlyrics = 2131493568;
			
			public const int viewplayerdescriptionlyricsnext = 2131493569;
			
			public const int viewplayerdescriptionlyricsprev = 2131493567;
			
			public const int viewplayerdescriptionradios = 2131493566;
			
			public const int viewplayerfullartistname = 2131493560;
			
			public const int viewplayerfullbg = 2131493555;
			
			public const int viewplayerfullcontrolslayout = 2131493561;
			
			public const int viewplayerfullimage = 2131493576;
			
			public const int viewplayerfullimagelayout = 2131493562;
			
			public const int viewplayerfullnext = 2131493574;
			
			public const int viewplayerfullplaypause = 2131493573;
			
			public const int viewplayerfullprev = 2131493572;
			
			public const int viewplayerfullrandom = 2131493571;
			
			public const int viewplayerfullrepeat = 2131493575;
			
			public const int viewplayerfullsongname = 2131493559;
			
			public const int viewplayerfullviewactivityindicator = 2131493577;
			
			public const int viewplayerminiimageview = 2131493579;
			
			public const int viewplayerminilayout = 2131493578;
			
			public const int viewplayerminiplaypause = 2131493581;
			
			public const int viewplayerminiviewactivityindicator = 2131493582;
			
			public const int viewplayertotalcounter = 2131493565;
			
			public const int visible = 2131493583;
			
			public const int visitorTeam = 2131493202;
			
			public const int web_update_details = 2131493194;
			
			public const int wellComeMessageRelative = 2131493092;
			
			public const int whatsapButton = 2131493548;
			
			public const int wide = 2131492884;
			
			public const int wifiRadioButton = 2131493407;
			
			public const int wifi_description_textview_id = 2131493411;
			
			public const int wifi_relative_layout_id = 2131493409;
			
			public const int wifi_title_textview_id = 2131493410;
			
			public const int withText = 2131492927;
			
			public const int wrap = 2131492949;
			
			public const int wrap_content = 2131492919;
			
			public const int wrapper_attachments = 2131493178;
			
			public const int wrapper_feedback = 2131493173;
			
			public const int wrapper_feedback_scroll = 2131493172;
			
			public const int wrapper_messages = 2131493181;
			
			public const int wrapper_messages_buttons = 2131493183;
			
			public const int youtubeAddRelative = 2131493235;
			
			public const int youtubeButton = 2131493225;
			
			public const int youtubeEnterName = 2131493236;
			
			public const int youtubeFeed = 2131493065;
			
			public const int youtubeIcon = 2131493488;
			
			public const int youtubeLayout = 2131493487;
			
			public const int youtubeName = 2131493226;
			
			public const int youtubeNumberLikes = 2131493489;
			
			public const int youtubeRelative = 2131493224;
		}
	}
}
#pragma warning restore 1591
