#pragma warning disable 1591

namespace MiraDor.Droid {
	
	
	/// <summary>
	///  AUTO-GENERATED Resource class. Do not change or edit. 
	/// </summary>
	public partial class Resource {
		
		public partial class Styleable {
			
			static Styleable() {
				ActionBar = new int[] {
					0x7f03002b,
					0x7f03002c,
					0x7f03002d,
					0x7f030061,
					0x7f030062,
					0x7f030063,
					0x7f030064,
					0x7f030065,
					0x7f030066,
					0x7f030072,
					0x7f030076,
					0x7f030077,
					0x7f030082,
					0x7f030094,
					0x7f030095,
					0x7f030099,
					0x7f03009a,
					0x7f03009b,
					0x7f0300a0,
					0x7f0300a6,
					0x7f0300c1,
					0x7f0300d6,
					0x7f0300e5,
					0x7f0300e9,
					0x7f0300ea,
					0x7f03010f,
					0x7f030112,
					0x7f03013e,
					0x7f030148};
				
				ActionBarLayout = new int[] {
					0x010100b3};
				
				ActionMenuItemView = new int[] {
					0x0101013f};
				
				ActionMenuView = new int[] {
					-1};
				
				ActionMode = new int[] {
					0x7f03002b,
					0x7f03002c,
					0x7f030050,
					0x7f030094,
					0x7f030112,
					0x7f030148};
				
				ActivityChooserView = new int[] {
					0x7f030085,
					0x7f0300a1};
				
				AlertDialog = new int[] {
					0x010100f2,
					0x7f030040,
					0x7f0300b8,
					0x7f0300b9,
					0x7f0300d3,
					0x7f0300ff,
					0x7f030100};
				
				AppBarLayout = new int[] {
					0x010100d4,
					0x7f030082,
					0x7f030086};
				
				AppBarLayoutStates = new int[] {
					0x7f030109,
					0x7f03010a};
				
				AppBarLayout_Layout = new int[] {
					0x7f0300b4,
					0x7f0300b5};
				
				AppCompatImageView = new int[] {
					0x01010119,
					0x7f030106,
					0x7f03013c,
					0x7f03013d};
				
				AppCompatSeekBar = new int[] {
					0x01010142,
					0x7f030139,
					0x7f03013a,
					0x7f03013b};
				
				AppCompatTextHelper = new int[] {
					0x01010034,
					0x0101016d,
					0x0101016e,
					0x0101016f,
					0x01010170,
					0x01010392,
					0x01010393};
				
				AppCompatTextView = new int[] {
					0x01010034,
					0x7f030128};
				
				AppCompatTheme = new int[] {
					0x01010057,
					0x010100ae,
					0x7f030000,
					0x7f030001,
					0x7f030002,
					0x7f030003,
					0x7f030004,
					0x7f030005,
					0x7f030006,
					0x7f030007,
					0x7f030008,
					0x7f030009,
					0x7f03000a,
					0x7f03000b,
					0x7f03000c,
					0x7f03000e,
					0x7f03000f,
					0x7f030010,
					0x7f030011,
					0x7f030012,
					0x7f030013,
					0x7f030014,
					0x7f030015,
					0x7f030016,
					0x7f030017,
					0x7f030018,
					0x7f030019,
					0x7f03001a,
					0x7f03001b,
					0x7f03001c,
					0x7f03001d,
					0x7f03001e,
					0x7f030021,
					0x7f030022,
					0x7f030023,
					0x7f030024,
					0x7f030025,
					0x7f03002a,
					0x7f030037,
					0x7f03003a,
					0x7f03003b,
					0x7f03003c,
					0x7f03003d,
					0x7f03003e,
					0x7f030042,
					0x7f030043,
					0x7f03004c,
					0x7f03004d,
					0x7f030056,
					0x7f030057,
					0x7f030058,
					0x7f030059,
					0x7f03005a,
					0x7f03005b,
					0x7f03005c,
					0x7f03005d,
					0x7f03005f,
					0x7f03006d,
					0x7f030074,
					0x7f030075,
					0x7f030078,
					0x7f03007a,
					0x7f03007d,
					0x7f03007e,
					0x7f03007f,
					0x7f030080,
					0x7f030081,
					0x7f030099,
					0x7f03009f,
					0x7f0300b6,
					0x7f0300b7,
					0x7f0300ba,
					0x7f0300bb,
					0x7f0300bc,
					0x7f0300bd,
					0x7f0300be,
					0x7f0300bf,
					0x7f0300c0,
					0x7f0300dc,
					0x7f0300dd,
					0x7f0300de,
					0x7f0300e4,
					0x7f0300e6,
					0x7f0300ed,
					0x7f0300ee,
					0x7f0300ef,
					0x7f0300f0,
					0x7f0300f8,
					0x7f0300f9,
					0x7f0300fa,
					0x7f0300fb,
					0x7f030103,
					0x7f030104,
					0x7f030116,
					0x7f030129,
					0x7f03012a,
					0x7f03012b,
					0x7f03012c,
					0x7f03012d,
					0x7f03012e,
					0x7f03012f,
					0x7f030130,
					0x7f030131,
					0x7f030133,
					0x7f03014a,
					0x7f03014b,
					0x7f030151,
					0x7f030152,
					0x7f030153,
					0x7f030154,
					0x7f030155,
					0x7f030156,
					0x7f030157,
					0x7f030158,
					0x7f030159,
					0x7f03015a};
				
				BottomNavigationView = new int[] {
					0x7f030082,
					0x7f0300a4,
					0x7f0300a5,
					0x7f0300a8,
					0x7f0300d2};
				
				BottomSheetBehavior_Layout = new int[] {
					0x7f030032,
					0x7f030034,
					0x7f030035};
				
				ButtonBarLayout = new int[] {
					0x7f030026};
				
				CardView = new int[] {
					0x0101013f,
					0x01010140,
					0x7f030046,
					0x7f030047,
					0x7f030048,
					0x7f030049,
					0x7f03004a,
					0x7f03004b,
					0x7f030067,
					0x7f030068,
					0x7f030069,
					0x7f03006a,
					0x7f03006b};
				
				CollapsingToolbarLayout = new int[] {
					0x7f030053,
					0x7f030054,
					0x7f03006c,
					0x7f030087,
					0x7f030088,
					0x7f030089,
					0x7f03008a,
					0x7f03008b,
					0x7f03008c,
					0x7f03008d,
					0x7f0300f4,
					0x7f0300f5,
					0x7f03010c,
					0x7f03013e,
					0x7f03013f,
					0x7f030149};
				
				CollapsingToolbarLayout_Layout = new int[] {
					0x7f0300af,
					0x7f0300b0};
				
				ColorStateListItem = new int[] {
					0x010101a5,
					0x0101031f,
					0x7f030027};
				
				CompoundButton = new int[] {
					0x01010107,
					0x7f030044,
					0x7f030045};
				
				CoordinatorLayout = new int[] {
					0x7f0300a9,
					0x7f03010b};
				
				CoordinatorLayout_Layout = new int[] {
					0x010100b3,
					0x7f0300ac,
					0x7f0300ad,
					0x7f0300ae,
					0x7f0300b1,
					0x7f0300b2,
					0x7f0300b3};
				
				DesignTheme = new int[] {
					0x7f030038,
					0x7f030039,
					0x7f030132};
				
				DrawerArrowToggle = new int[] {
					0x7f030028,
					0x7f030029,
					0x7f030030,
					0x7f030055,
					0x7f03007b,
					0x7f030091,
					0x7f030102,
					0x7f030135};
				
				FloatingActionButton = new int[] {
					0x7f03002e,
					0x7f03002f,
					0x7f030036,
					0x7f030082,
					0x7f03008f,
					0x7f0300e8,
					0x7f0300f2,
					0x7f03014f};
				
				FloatingActionButton_Behavior_Layout = new int[] {
					0x7f030031};
				
				ForegroundLinearLayout = new int[] {
					0x01010109,
					0x01010200,
					0x7f030090};
				
				LinearLayoutCompat = new int[] {
					0x010100af,
					0x010100c4,
					0x01010126,
					0x01010127,
					0x01010128,
					0x7f030077,
					0x7f030079,
					0x7f0300c5,
					0x7f0300fd};
				
				LinearLayoutCompat_Layout = new int[] {
					0x010100b3,
					0x010100f4,
					0x010100f5,
					0x01010181};
				
				ListPopupWindow = new int[] {
					0x010102ac,
					0x010102ad};
				
				LoadingImageView = new int[] {
					0x7f03004e,
					0x7f03009d,
					0x7f03009e};
				
				MediaRouteButton = new int[] {
					0x0101013f,
					0x01010140,
					0x7f030044,
					0x7f03008e};
				
				MenuGroup = new int[] {
					0x0101000e,
					0x010100d0,
					0x01010194,
					0x010101de,
					0x010101df,
					0x010101e0};
				
				MenuItem = new int[] {
					0x01010002,
					0x0101000e,
					0x010100d0,
					0x01010106,
					0x01010194,
					0x010101de,
					0x010101df,
					0x010101e1,
					0x010101e2,
					0x010101e3,
					0x010101e4,
					0x010101e5,
					0x0101026f,
					0x7f03000d,
					0x7f03001f,
					0x7f030020,
					0x7f0300fc};
				
				MenuView = new int[] {
					0x010100ae,
					0x0101012c,
					0x0101012d,
					0x0101012e,
					0x0101012f,
					0x01010130,
					0x01010131,
					0x7f0300e7,
					0x7f03010d};
				
				NavigationView = new int[] {
					0x010100d4,
					0x010100dd,
					0x0101011f,
					0x7f030082,
					0x7f030093,
					0x7f0300a4,
					0x7f0300a5,
					0x7f0300a7,
					0x7f0300a8,
					0x7f0300d2};
				
				PopupWindow = new int[] {
					0x01010176,
					0x010102c9,
					0x7f0300d7};
				
				PopupWindowBackgroundState = new int[] {
					0x7f030108};
				
				RecycleListView = new int[] {
					0x7f0300d8,
					0x7f0300db};
				
				RecyclerView = new int[] {
					0x010100c4,
					0x010100f1,
					0x7f0300ab,
					0x7f0300f1,
					0x7f030101,
					0x7f030107};
				
				ScrimInsetsFrameLayout = new int[] {
					0x7f0300a2};
				
				ScrollingViewBehavior_Layout = new int[] {
					0x7f030033};
				
				SearchView = new int[] {
					0x010100da,
					0x0101011f,
					0x01010220,
					0x01010264,
					0x7f03004f,
					0x7f030060,
					0x7f030073,
					0x7f030092,
					0x7f03009c,
					0x7f0300aa,
					0x7f0300eb,
					0x7f0300ec,
					0x7f0300f6,
					0x7f0300f7,
					0x7f03010e,
					0x7f030113,
					0x7f030150};
				
				SignInButton = new int[] {
					0x7f030041,
					0x7f03005e,
					0x7f0300f3};
				
				SnackbarLayout = new int[] {
					0x0101011f,
					0x7f030082,
					0x7f0300c3};
				
				Spinner = new int[] {
					0x010100b2,
					0x01010176,
					0x0101017b,
					0x01010262,
					0x7f0300e5};
				
				SwitchCompat = new int[] {
					0x01010124,
					0x01010125,
					0x01010142,
					0x7f0300fe,
					0x7f030105,
					0x7f030114,
					0x7f030115,
					0x7f030117,
					0x7f030136,
					0x7f030137,
					0x7f030138,
					0x7f03014c,
					0x7f03014d,
					0x7f03014e};
				
				TabItem = new int[] {
					0x01010002,
					0x010100f2,
					0x0101014f};
				
				TabLayout = new int[] {
					0x7f030118,
					0x7f030119,
					0x7f03011a,
					0x7f03011b,
					0x7f03011c,
					0x7f03011d,
					0x7f03011e,
					0x7f03011f,
					0x7f030120,
					0x7f030121,
					0x7f030122,
					0x7f030123,
					0x7f030124,
					0x7f030125,
					0x7f030126,
					0x7f030127};
				
				TextAppearance = new int[] {
					0x01010095,
					0x01010096,
					0x01010097,
					0x01010098,
					0x0101009a,
					0x01010161,
					0x01010162,
					0x01010163,
					0x01010164,
					0x7f030128};
				
				TextInputLayout = new int[] {
					0x0101009a,
					0x01010150,
					0x7f03006e,
					0x7f03006f,
					0x7f030070,
					0x7f030071,
					0x7f030083,
					0x7f030084,
					0x7f030096,
					0x7f030097,
					0x7f030098,
					0x7f0300df,
					0x7f0300e0,
					0x7f0300e1,
					0x7f0300e2,
					0x7f0300e3};
				
				Toolbar = new int[] {
					0x010100af,
					0x01010140,
					0x7f03003f,
					0x7f030051,
					0x7f030052,
					0x7f030061,
					0x7f030062,
					0x7f030063,
					0x7f030064,
					0x7f030065,
					0x7f030066,
					0x7f0300c1,
					0x7f0300c2,
					0x7f0300c4,
					0x7f0300d4,
					0x7f0300d5,
					0x7f0300e5,
					0x7f03010f,
					0x7f030110,
					0x7f030111,
					0x7f03013e,
					0x7f030140,
					0x7f030141,
					0x7f030142,
					0x7f030143,
					0x7f030144,
					0x7f030145,
					0x7f030146,
					0x7f030147};
				
				View = new int[] {
					0x01010000,
					0x010100da,
					0x7f0300d9,
					0x7f0300da,
					0x7f030134};
				
				ViewBackgroundHelper = new int[] {
					0x010100d4,
					0x7f03002e,
					0x7f03002f};
				
				ViewStubCompat = new int[] {
					0x010100d0,
					0x010100f2,
					0x010100f3};
				
				global::Android.Runtime.ResourceIdManager.UpdateIdValues();
			}
			
			private Styleable() {
			}
		}
	}
}
#pragma warning restore 1591
