/*
 * Gathers the app's shared constants: storage keys, service endpoints, search-mode names, list,
 * map and sort modes, notification names, and analytics labels. Every member is a public static
 * field, and none is const or readonly, so any code can reassign a value at runtime and every
 * later reader sees the new one. Most keys use their own field name as the value, which keeps
 * stored and compared values readable. The analytics labels are Chinese display text. The class
 * holds no instance state, and its values are read without creating an object.
 */
using System;

namespace pelrilor
{
    /// <summary>
    /// 常數類別。
    /// </summary>
    public class Consts
    {
        /// <summary>
        /// The body is empty and every member is static, so an instance gives access to nothing
        /// extra.
        /// </summary>
        public Consts()
        {
        }

        /**********************************************/

        // 共用常數。
        public static string AES_KEY = "YOUR_AES_KEY_16C"; // [注意], KEY 值長度僅能為 16 個字

        /// <summary>
        /// Display name only. Labels further down are separate literals and do not read from this
        /// field, so renaming it changes nothing else here.
        /// </summary>
        public static string APP_NAME = "安家房屋"; // APP 名稱。

        /// <summary>
        /// This value and ContactJsonDataKey each equal their field names. Where they serve as
        /// storage keys, changing either makes data saved under the old string unreachable.
        /// </summary>
        public static string CompareJsonDataKey = "CompareJsonData";

        public static string ContactJsonDataKey = "ContactJsonData";

        // ONE_SIGNAL
        public static string ONE_SIGNAL_APP_ID = "YOUR_ONESIGNAL_APP_ID";
        /// <summary>
        /// Unlike most keys in this class, this value differs from its field name, so code has to
        /// refer to the constant rather than retype the name.
        /// </summary>
        public static string ONE_SIGNAL_SAVED_KEY = "OneSignalUserId";

        // SHARE_PREF 相關變數們。
        public static string K_KEYWORD = "K_KEYWORD"; // 瀏覽紀錄中的關鍵字搜尋條件。
        /// <summary>
        /// As with K_KEYWORD, each of these values equals its field name, so no two settings share
        /// a key while the names stay distinct.
        /// </summary>
        public static string K_TEACH_PROCESS = "K_TEACH_PROCESS"; // 首頁教學流程。
        public static string K_SUBSCRIBE_SEARCH = "K_SUBSCRIBE_SEARCH"; // 新售物件推播。
        public static string K_SUBSCRIBE_SUGGEST = "K_SUBSCRIBE_SUGGEST"; // 推薦物件設定值.
        public static string K_SUBSCRIBE_ARTICLE = "K_SUBSCRIBE_ARTICLE"; // 即時新聞設定值.
        public static string K_SUBSCRIBE_ACTIVITY = "K_SUBSCRIBE_ACTIVITY"; // 活動訊息設定值.
        public static string K_SUBSCRIBE_NEW_MESSAGE = "K_SUBSCRIBE_NEW_MESSAGE"; // 最新訊息設定值.
        public static string K_IS_UPDATE_VERSION_NO_REMIND = "K_IS_UPDATE_VERSION_NO_REMIND"; // 是否更新程式提醒.

        /**********************************************/

        // API HOST
        public static string HOST_01 = "https://api.propertyapp.example"; // 正式環境。

        // Push Message Url.
        public static string BASE_URL_STRING = "http://push2.propertyapp.example:8000/app/api/";
        /// <summary>
        /// Shares its host and port with BASE_URL_STRING and differs only in the last path segment.
        /// Both end in "/", so a relative path can be appended directly.
        /// </summary>
        public static string BASE_URL_STRING_2 = "http://push2.propertyapp.example:8000/media/";

        // 物件列表搜尋設定前往之 WEB
        public static string WEB_URL_HOUSE_LIST = "https://www.propertyapp.example/buyHouse/app.aspx";

        // 物件詳細頁面 WEB
        public static string WEB_URL_HOUSE_DETAIL = "https://www.propertyapp.example/Detail/app.aspx?sn=";
        /// <summary>
        /// Each suffix starts with "&amp;" because WEB_URL_HOUSE_DETAIL already ends in "?sn=". A
        /// full link is the detail URL, then the object id, then one suffix. A suffix used alone
        /// would lack the "?" that begins a query.
        /// </summary>
        public static string WEB_URL_HOUSE_DETAIL_PARAMETER_BY_SETTINGS = "&utm_source=app&utm_medium=push&utm_campaign=new-arrival";
        /// <summary>
        /// Differs from the settings suffix only in the campaign value.
        /// </summary>
        public static string WEB_URL_HOUSE_DETAIL_PARAMETER_BY_SUGGEST = "&utm_source=app&utm_medium=push&utm_campaign=recommend";
        /// <summary>
        /// Carries only the medium parameter, with no source or campaign.
        /// </summary>
        public static string WEB_URL_HOUSE_DETAIL_PARAMETER_BY_MESSAGE_PAIR = "&utm_medium=push";

        // HTTP 相關。
        public static string TXT_NO_NETWORK = "無網路連線,請檢查您的網路連線!";

        // Just for 即時自動配對.
        public static string TXT_MESSAGE_SUCCESS_TO_SEND = "感謝您!留言已成功送出，系統已即時將您的留言需求傳送至[該物件所屬店家]，我們將儘速與您聯繫。";
        public static string TXT_DISCOUNT_NOTICE = "我們將會依您需求的通知方式將此物件最新的降價訊息回報給您!";

        /**********************************************/

        // 儲存到手機端之相關區域變數。
        public static string K_SHARED_PREFERENCES = "HB"; // future.
        /// <summary>
        /// M_MOVE and M_QUERY also use their own names as values, so the two never collide.
        /// </summary>
        public static string M_MOVE = "M_MOVE";
        public static string M_QUERY = "M_QUERY";

        // 條件搜尋的種類。
        public static string COND_FOR_LOCATION_SALE = "COND_FOR_LOCATION_SALE"; // 買屋地圖搜尋.
        /// <summary>
        /// Seven distinct condition-set names. Each value equals its field name, so each set can be
        /// kept and looked up separately.
        /// </summary>
        public static string COND_FOR_REGION_SALE = "COND_FOR_REGION_SALE"; // 買屋區域搜尋.
        public static string COND_FOR_LOCATION_PRICE = "COND_FOR_LOCATION_PRICE"; // 全國行情地圖搜尋.
        public static string COND_FOR_REGION_PRICE = "COND_FOR_REGION_PRICE"; // 全國行情區域搜尋.
        public static string COND_FOR_LIVING_SALE = "COND_FOR_LIVING_SALE"; // 買屋生活圈搜尋.
        public static string COND_FOR_SUGGEST_OBJS = "COND_FOR_SUGGEST_OBJS"; // 推薦物件.
        public static string COND_FOR_SETTINGS = "COND_FOR_SETTINGS"; // 新售物件推播.

        // 條件搜尋、新售設定的模式。
        public static string COND_BY_LOCATION = "GetObjectsByLoaction";
        /// <summary>
        /// Unlike the COND_FOR_ names, these two values are not copies of their field names. Code
        /// comparing a mode must use the constants, not the field-name text. ASCondition.name
        /// defaults to COND_BY_LOCATION.
        /// </summary>
        public static string COND_BY_REGION = "GetObjectsByRegion";

        // 查詢條件之 SHARE PREF 鍵。
        public static string C_COUNTY_REGION = "C_COUNTY_REGION";
        /// <summary>
        /// Every C_ key from C_COUNTY_REGION through C_SAME_COND_NOTIFY uses its own name as its
        /// value, so each search criterion gets its own distinct key.
        /// </summary>
        public static string C_COUNTY = "C_COUNTY";
        public static string C_REGION = "C_REGION";
        public static string C_STREET = "C_STREET";
        /// <summary>
        /// The section, lane, alley and number keys follow street, in the order these parts appear
        /// in an address.
        /// </summary>
        public static string C_ROAD_SECTION = "C_ROAD_SECTION";
        public static string C_ROAD_LANE = "C_ROAD_LANE";
        public static string C_ROAD_ALLEY = "C_ROAD_ALLEY";
        public static string C_ROAD_NUMBER = "C_ROAD_NUMBER";
        public static string C_PRICE = "C_PRICE";
        public static string C_FUNCTION = "C_FUNCTION";
        public static string C_AREA_SPACE = "C_AREA_SPACE";
        public static string C_KEYWORD = "C_KEYWORD";
        public static string C_LIVING_AREA = "C_LIVING_AREA";
        public static string C_AREA_COUNT_TYPE = "C_AREA_COUNT_TYPE";
        public static string C_TYPE = "C_TYPE";
        public static string C_ROOM_NUMBER = "C_ROOM_NUMBER";
        public static string C_HOUSE_AGE = "C_HOUSE_AGE";
        public static string C_TRANSACTION_DATE = "C_TRANSACTION_DATE";
        public static string C_DATE_INTERVAL = "C_DATE_INTERVAL";
        public static string C_PARKING = "C_PARKING";
        public static string C_VR = "C_VR";
        public static string C_SHOW_STORE = "C_SHOW_STORE";
        public static string C_SAME_COND_NOTIFY = "C_SAME_COND_NOTIFY";

        // 列表模式。
        public static int kTransationType_Sale = 10001; // 買屋。
        /// <summary>
        /// The two list modes are distinct ints, and a == comparison against these fields depends
        /// only on them staying different.
        /// </summary>
        public static int kTransationType_Price = 100002; // 成交行情。

        /**
         * 同棟物件分組依據。
         */
        public static string GROUP_BY_SALE = "GROUP_BY_SALE"; // 同棟物件。
        /// <summary>
        /// Three grouping modes, each value equal to its field name.
        /// </summary>
        public static string GROUP_BY_HBSHOP = "GROUP_BY_HBSHOP"; // 自然門店。
        public static string GROUP_BY_TRANSACTION = "GROUP_BY_TRANSACTION"; // 成交行情。

        // 非常小的數，無限趨近於 0.
        public static double kVerySmallValue = 0.000001;

        // IsShowMap, IsNotShowMap.
        public static int kTypeByMap = 0;
        /// <summary>
        /// 0 is also the default value of an int field, so an int mode variable that was never
        /// assigned reads as map mode.
        /// </summary>
        public static int kTypeByList = 1;

        // 啟動時指向地圖或列表。
        public static string CF_MAP_PROTOCOL = "CF_MAP_PROTOCOL";

        // 連線開啟地圖用意。
        public static string CF_MAP_By_LOCATION = "CF_MAP_By_LOCATION"; // 依所在地。
        /// <summary>
        /// Five reasons for opening the map, each stored under its own name, so a caller can tell
        /// from the value alone which path led to the map.
        /// </summary>
        public static string CF_MAP_By_REGION = "CF_MAP_By_REGION"; // 依區域。
        public static string CF_MAP_By_LOANS_CALC = "CF_MAP_By_LOANS_CALC"; // 依房貸計算。
        public static string CF_MAP_By_MESSAGE = "CF_MAP_By_MESSAGE"; // 依即時需求。
        public static string CF_MAP_By_ACT_LIST = "CF_MAP_By_ACT_LIST"; // 依活動列表。

        // 排序維度。
        public static string SORT_BY_DEFAULT = "SORT_BY_DEFAULT"; // 時間排序預設值。
        /// <summary>
        /// Sort keys come in ASC/DESC pairs per dimension: HOUSE_ for listings and TRANS_ for
        /// transaction prices. Values equal field names, so a stored sort choice can be matched
        /// back to its constant by plain string comparison.
        /// </summary>
        public static string SORT_BY_HOUSE_PRICE_ASC = "SORT_BY_HOUSE_PRICE_ASC"; // 依房屋單價，遞增。
        public static string SORT_BY_HOUSE_PRICE_DESC = "SORT_BY_HOUSE_PRICE_DESC"; // 依房屋單價，遞減。
        public static string SORT_BY_HOUSE_SPACE_ASC = "SORT_BY_HOUSE_SPACE_ASC"; // 依房屋坪數，遞增。
        public static string SORT_BY_HOUSE_SPACE_DESC = "SORT_BY_HOUSE_SPACE_DESC"; // 依房屋坪數，遞減。
        public static string SORT_BY_HOUSE_AGE_ASC = "SORT_BY_HOUSE_AGE_ASC"; // 依屋齡，遞增。
        public static string SORT_BY_HOUSE_AGE_DESC = "SORT_BY_HOUSE_AGE_DESC"; // 依屋齡，遞減。
        public static string SORT_BY_HOUSE_DISCOUNT_ASC = "SORT_BY_HOUSE_DISCOUNT_ASC"; // 依降價，遞增。
        public static string SORT_BY_HOUSE_DISCOUNT_DESC = "SORT_BY_HOUSE_DISCOUNT_DESC"; // 依降價，遞減。
        public static string SORT_BY_HOUSE_TIME_ASC = "SORT_BY_HOUSE_TIME_ASC"; // 依時間，遞增。
        public static string SORT_BY_HOUSE_TIME_DESC = "SORT_BY_HOUSE_TIME_DESC"; // 依時間，遞減。
        /// <summary>
        /// The TRANS_ set mirrors the HOUSE_ set except that it has no discount pair, so eight
        /// TRANS_ keys stand against ten HOUSE_ keys.
        /// </summary>
        public static string SORT_BY_TRANS_PRICE_ASC = "SORT_BY_TRANS_PRICE_ASC"; // 依成交單價，遞增。
        public static string SORT_BY_TRANS_PRICE_DESC = "SORT_BY_TRANS_PRICE_DESC"; // 依成交單價，遞減。
        public static string SORT_BY_TRANS_SPACE_ASC = "SORT_BY_TRANS_SPACE_ASC"; // 依成交坪數，遞增。
        public static string SORT_BY_TRANS_SPACE_DESC = "SORT_BY_TRANS_SPACE_DESC"; // 依成交坪數，遞減。
        public static string SORT_BY_TRANS_AGE_ASC = "SORT_BY_TRANS_AGE_ASC"; // 依屋齡，遞增。
        public static string SORT_BY_TRANS_AGE_DESC = "SORT_BY_TRANS_AGE_DESC"; // 依屋齡，遞減。
        public static string SORT_BY_TRANS_TIME_ASC = "SORT_BY_TRANS_TIME_ASC"; // 依成交日期，遞增。
        public static string SORT_BY_TRANS_TIME_DESC = "SORT_BY_TRANS_TIME_DESC"; // 依成交日期，遞減。


        // ANDROID USE

        /**********************************************/

        public static string N_NO_NETWORK_CONNECTED = "N_NO_NETWORK_CONNECTED";

        /// <summary>
        /// Notification names are plain strings, so a sender and a receiver match only when both
        /// use the same constant. A retyped literal with a typo would never match.
        /// </summary>
        public static string N_MenuDidVisible = "N_MenuDidVisible"; // 選單開啟。
        public static string N_GET_REGIONS = "N_GET_REGIONS"; // 取得郵遞區號主清單。

        /// <summary>
        /// Condition changes and settings changes have separate names, so a listener can react to
        /// one without the other.
        /// </summary>
        public static string N_QUERY_CONDITION_CHANGED = "N_QUERY_CONDITION_CHANGED";
        public static string N_QUERY_SETTINGS_CHANGED = "N_QUERY_SETTINGS_CHANGED";

        // 預約看屋。
        public static string N_APPOINTMENT = "N_APPOINTMENT";

        // 推播物件。
        public static string N_GET_NOTIFY_OBJECT = "N_GET_NOTIFY_OBJECT"; // 取得推播物件
        public static string N_GET_NOTIFY_DETAIL = "N_GET_NOTIFY_OBJECT_DETAIL"; // 取得推播物件詳細。

        public static string N_GET_OBJECTS_BY_ID = "N_GET_OBJECTS_BY_ID"; // 取得物件。

        public static string N_GET_LIVING_AREA = "GET_LIVING_AREA"; // 取得生活圈配置。

        public static string N_GET_HB_STORE = "N_GET_HB_STORE"; // 取得附近門市小圖檔。

        /// <summary>
        /// Most request names from here on come as an OK and a failure pair, one for each outcome
        /// of the same request.
        /// </summary>
        public static string N_GET_VR_LINK_OK = "N_GET_VR_LINK_OK"; // 取得 VR 連結 OK.
        public static string N_GET_VR_LINK_FAILED = "N_GET_VR_LINK_FAILED"; // 取得 VR 連結 FAILED.

        public static string N_GET_ACTIVIES_OK = "N_GET_ACTIVIES_OK"; // 取得活動列表 OK.
        public static string N_GET_ACTIVIES_FAILED = "N_GET_ACTIVIES_FAILED"; // 取得活動列表 FAILED.

        public static string N_GET_HTML_STRING = "N_GET_HTML_STRING";

        public static string N_GET_HOUSES_OK = "N_GET_HOUSES_OK";
        public static string N_GET_HOUSES_BY_DATE_OK = "N_GET_HOUSES_OK";
        public static string N_GET_HOUSES_FAILED = "N_GET_HOUSES_FAILED";
        /// <summary>
        /// A tag rather than an outcome, so unlike its neighbours it has no OK or FAILED partner.
        /// </summary>
        public static string N_GET_HOUSES_REQUEST_TAG = "N_GET_HOUSES_REQUEST_TAG";

        public static string N_GET_SEARCH_SETTINGS_OK = "N_GET_SEARCH_SETTINGS_OK";
        public static string N_GET_SEARCH_SETTINGS_FAILED = "N_GET_SEARCH_SETTINGS_FAILED";

        public static string N_SET_SEARCH_SETTINGS_OK = "N_SET_SEARCH_SETTINGS_OK";
        public static string N_SET_SEARCH_SETTINGS_FAILED = "N_SET_SEARCH_SETTINGS_FAILED";

        public static string N_SET_USER_QUERY_OK = "N_SET_USER_QUERY_OK"; // 設定生活圈搜尋 OK.
        public static string N_SET_USER_QUERY_FAILED = "N_SET_USER_QUERY_FAILED"; // 設定生活圈搜尋 FAILED.

        /// <summary>
        /// The subscription set/get and unread-clean names use ERR rather than FAILED as the
        /// failure suffix. Code that matches on a "_FAILED" ending would miss them.
        /// </summary>
        public static string N_SET_NOTIFICATION_SUBSCRIBED_OK = "N_SET_NOTIFICATION_SUBSCRIBED_OK";
        public static string N_SET_NOTIFICATION_SUBSCRIBED_ERR = "N_SET_NOTIFICATION_SUBSCRIBED_ERR";
        public static string N_GET_NOTIFICATION_SUBSCRIBED_OK = "N_GET_NOTIFICATION_SUBSCRIBED_OK";
        public static string N_GET_NOTIFICATION_SUBSCRIBED_ERR = "N_GET_NOTIFICATION_SUBSCRIBED_ERR";

        public static string N_CLEAN_SUBSCRIBE_UNREAD_OK = "N_CLEAN_SUBSCRIBE_UNREAD_OK";
        public static string N_CLEAN_SUBSCRIBE_UNREAD_ERR = "N_CLEAN_SUBSCRIBE_UNREAD_ERR";

        /// <summary>
        /// The outcome pair for turning an address into coordinates.
        /// </summary>
        public static string N_ADDR_TO_COORD_OK = "N_ADDR_TO_COORD_OK";
        public static string N_ADDR_TO_COORD_FAILED = "N_ADDR_TO_COORD_FAILED";

        public static string N_GET_SUGGEST_OBJS_OK = "N_GET_SUGGEST_OBJS_OK"; // 取得推薦物件.
        public static string N_GET_SUGGEST_OBJS_FAILED = "N_GET_SUGGEST_OBJS_FAILED"; // 取得推薦物件列表失敗.

        public static string N_MENU_NOTIFY_DATA_SET_CHANGED = "N_MENU_NOTIFY_DATA_SET_CHANGED";
        /// <summary>
        /// Version checks have separate pairs for the two app stores, so each store's result
        /// arrives under its own name.
        /// </summary>
        public static string N_GET_HB_VERSION_FROM_APP_STORE_OK = "N_GET_HB_VERSION_FROM_APP_STORE_OK";
        public static string N_GET_HB_VERSION_FROM_APP_STORE_FAILED = "N_GET_HB_VERSION_FROM_APP_STORE_FAILED";
        public static string N_GET_HB_VERSION_FROM_GOOGLE_PLAY_STORE_OK = "N_GET_HB_VERSION_FROM_GOOGLE_PLAY_STORE_OK";
        public static string N_GET_HB_VERSION_FROM_GOOGLE_PLAY_STORE_FAILED = "N_GET_HB_VERSION_FROM_GOOGLE_PLAY_STORE_FAILED";

        // 大數據收集所收到的回應.
        public static string N_BIG_DATA_RES = "N_BIG_DATA_RES";


        /**********/

        // 大數據收集之條件
        // LOG action
        public static string kBdLogType_PageView = "pageview"; // 記錄各分頁瀏覽人數
        /// <summary>
        /// These two strings are the only record types defined here: a page view or an event.
        /// </summary>
        public static string kBdLogType_Event = "event"; // 記錄各事件發生次數

        // Event 下的事件

        /* 動作項目 */
        public static string kBdAction_Search = "search"; // 操作搜尋
        /// <summary>
        /// Action values are short lowercase ASCII words, unlike the Chinese screen labels that
        /// follow. Several differ from their field names, so code should use the constant.
        /// </summary>
        public static string kBdAction_AddFavorite = "addfavorite"; // 加入我的最愛
        public static string kBdAction_Bargain = "bargain"; // 點選殺價按鍵
        public static string kBdAction_Bookseeing = "bookseeing"; // 預約看屋次數
        public static string kBdAction_Contactm = "contactme"; // 聯絡紀錄
        public static string kBdAction_Reducenotify = "reducenotify"; // 設定降價通知
        public static string kBdAction_Caseview = "caseview"; // 查看物件數
        public static string kBdAction_Login = "login"; // 登入
        public static string kBdAction_Callagent = "callagent"; // 透過螢幕快捷撥打Pupup 號碼

        /* 分頁頁面名稱 */
        // 起始圖片
        public static string kBdScreenLauncher = "App起始圖片";

        // 功能介紹Ａ
        public static string kBdScreenTeach = "App教學";

        // 搜尋
        public static string kBdScreenMapNormal = "地圖搜尋";

        // 區域搜尋
        public static string kBdScreenMapArea = "區域搜尋";

        // 所在地行情
        public static string kBdScreenMapNormalPrice = "所在地行情";

        // 區域行情
        public static string kBdScreenMapAreaPrice = "區域行情";
        /// <summary>
        /// Page labels from here on are Chinese display text used as values. Editing the wording
        /// changes the value any receiver gets, even though the field name stays the same.
        /// </summary>
        public static string kBdScreenKeyword = "關鍵字搜尋";

        // 瀏覽紀錄
        public static string kBdScreenFavorite = "我的最愛";
        /// <summary>
        /// Within the kBd set, each screen label is unique, so a value identifies one page of that
        /// set.
        /// </summary>
        public static string kBdScreenNewMessage = "最新訊息";
        public static string kBdScreenNews = "即時新聞";
        public static string kBdScreenHistory = "瀏覽紀錄";
        public static string kBdScreenLoan = "房貸試算";
        public static string kBdScreenIntelligentPush = "智能推薦";
        public static string kBdScreenActivity = "活動訊息";
        // 小工具
        public static string kBdScreenTool = "看屋小工具";
        public static string kBdScreenLine = "安家LINE@";

        // 頁面 Page by viewname
        public static string kBdScreenHome = "首頁";
        /// <summary>
        /// Page labels named after views. Like the ones above, no two kBd values are equal.
        /// </summary>
        public static string kBdScreenHouseList = "房屋物件列表";
        public static string kBdScreenTransList = "成交行情列表";
        public static string kBdScreenHouseDetail = "房屋物件詳細";
        public static string kBdScreenActivityDetail = "活動訊息詳細";
        public static string kBdScreenActListDetail = "活動列表詳細";
        public static string kBdScreenNewsArtaDetail = "即時新聞詳細";
        /// <summary>
        /// The tool pages share a "Tool" part in their field names but not a common prefix in their
        /// values, so they cannot be picked out by value prefix.
        /// </summary>
        public static string kBdScreenToolLeveler = "水平儀";
        public static string kBdScreenToolCalendar = "黃曆運勢";
        public static string kBdScreenToolCompass = "開運羅盤";
        public static string kBdScreenToolContact = "緊急聯絡";
        public static string kBdScreenToolLed = "手電筒";
        public static string kBdScreenToolWhistle = "鳴笛警示";
        public static string kBdScreenToolCompare = "比較列表";
        public static string kBdScreenToolActList = "活動列表";
        public static string kBdScreenToolStore = "附近加盟店";
        public static string kBdScreenToolWebStore = "加盟店登入";
        public static string kBdScreenToolWebTrans = "實價特搜";
        public static string kBdScreenToolWebICanGo = "I Can購";
        public static string kBdScreenLiving = "生活圈搜尋";
        public static string kBdScreenLivingQuery = "生活圈搜尋設定";
        public static string kBdScreenReservation = "預約看屋Box";
        public static string kBdScreenCallBack = "業務回電Box";
        public static string kBdScreenSetting = "新售物件推播";
        public static string kBdScreenSuggest = "推薦物件";
        public static string kBdScreenPushSettings = "推播設定";

        // 舊的 Pages 定義.
        public static string kGaScreenHome = "App首頁";
        /// <summary>
        /// Several kGa labels repeat kBd values exactly. For example, kGaScreenSaleByLocal and
        /// kBdScreenMapNormal are both 地圖搜尋, so a value alone does not tell which set it came from.
        /// </summary>
        public static string kGaScreenSaleByLocal = "地圖搜尋";
        public static string kGaScreenSaleByRegion = "區域搜尋";
        public static string kGaScreenPriceByLocal = "所在地行情";
        public static string kGaScreenPriceByRegion = "區域行情";
        public static string kGaScreenQuery = "條件搜尋";
        public static string kGaScreenKeyword = "關鍵字搜尋";
        public static string kGaScreenFavorite = "我的最愛";
        public static string kGaScreenHistory = "瀏覽紀錄";
        public static string kGaScreenLoansCalc = "房貸試算";
        public static string kGaScreenIntelligentPush = "智能推薦";
        public static string kGaScreenTool = "看屋小工具";
        public static string kGaScreenNewMessage = "最新訊息";
        public static string kGaScreenSaleByLiving = "生活圈搜尋";
        public static string kGaScreenNewsArtDetail = "即時新聞 - 文章內容";
        public static string kGaScreenActivityDetail = "活動訊息 - 詳細";
        public static string kGaScreenActListDetail = "活動列表 - 詳細";
        public static string kGaScreenSettings = "新售物件推播";
        public static string kGaScreenSuggest = "推薦物件";
        public static string kGaScreenPushSettings = "智能推薦 - 推播設定";
        public static string kGaScreenNewsArticle = "即時新聞 - 文章";
        public static string kGaScreenNewsMatch = "即時新聞 - 配對";
        public static string kGaScreenActivity = "活動訊息";
        public static string kGaScreenPushSettingsByNews = "最新訊息 - 推播設定";
        public static string kGaScreenToolLeveler = "水平儀";
        public static string kGaScreenToolCalendar = "黃曆運勢";
        public static string kGaScreenToolCompass = "開運羅盤";
        public static string kGaScreenToolContact = "緊急聯絡";
        public static string kGaScreenToolLed = "手電筒";
        public static string kGaScreenToolWhistle = "鳴笛警示";
        public static string kGaScreenToolCompare = "比較列表";
        public static string kGaScreenToolActList = "活動列表";
        public static string kGaScreenToolStore = "附近加盟店";
        /// <summary>
        /// List pages reuse a search page label behind a "列表 - " prefix. For example, the map
        /// search list is 列表 - 地圖搜尋.
        /// </summary>
        public static string kGaScreenList_SaleLocal = "列表 - 地圖搜尋";
        public static string kGaScreenList_SaleRegion = "列表 - 區域搜尋";
        public static string kGaScreenList_PriceLocal = "列表 - 所在地行情";
        public static string kGaScreenList_PriceRegion = "列表 - 區域行情";
        public static string kGaScreenList_SaleLiving = "列表 - 生活圈搜尋";
        public static string kGaScreenList_Keyword = "列表 - 關鍵字";
        public static string kGaScreenList_Settings = "列表 - 新售物件推播";
        public static string kGaScreenList_Suggest = "列表 - 推薦物件";

        /// <summary>
        /// Same value as kBdScreenHouseDetail.
        /// </summary>
        public static string kGaScreenHouseDetail = "房屋物件詳細";

        /// <summary>
        /// kGaScreenTeach differs from kBdScreenTeach (使用教學 vs App教學), while the next three each
        /// equal their kBd counterparts.
        /// </summary>
        public static string kGaScreenTeach = "使用教學";
        public static string kGaScreenTrans = "實價特搜";
        public static string kGaScreenICanGo = "I Can購";
        public static string kGaScreenLine = "安家LINE@";

        // Event Category 舊的事件類別.
        public static string kGaEventCategoryHouseSale = "查詢物件 - 買屋";
        /// <summary>
        /// Query categories share a "查詢物件" prefix. School, MRT, high-speed rail and living-area
        /// searches add their scope in parentheses, each in a buy form and a rent form.
        /// </summary>
        public static string kGaEventCategoryHouseRent = "查詢物件 - 租屋";
        public static string kGaEventCategoryHouseTrans = "查詢物件 - 成交行情";
        public static string kGaEventCategoryHouseUrgentSale = "查詢物件 - 急售";
        public static string kGaEventCategoryHouseUrgentDiscount = "查詢物件 - 急殺";
        public static string kGaEventCategoryHouseKeyword = "查詢物件 - 關鍵字";
        public static string kGaEventCategoryHouseSettings = "查詢物件 - 新售物件推播";
        public static string kGaEventCategorySchoolSale = "查詢物件(學區) - 買屋";
        public static string kGaEventCategorySchoolRent = "查詢物件(學區) - 租屋";
        public static string kGaEventCategoryMrtSale = "查詢物件(捷運) - 買屋";
        public static string kGaEventCategoryMrtRent = "查詢物件(捷運) - 租屋";
        public static string kGaEventCategoryHsrSale = "查詢物件(高鐵) - 買屋";
        public static string kGaEventCategoryHsrRent = "查詢物件(高鐵) - 租屋";
        public static string kGaEventCategoryLivingSale = "查詢物件(生活圈) - 買屋";
        public static string kGaEventCategoryLivingRent = "查詢物件(生活圈) - 租屋";
        public static string kGaEventCategoryCallTelNumber = "撥號聯絡";
        public static string kGaEventCategoryReservation = "預約看屋";
        public static string kGaEventCategoryEmail = "發送eMail";
        public static string kGaEventCategoryVR = "VR互動看屋";
        public static string kGaEventCategoryLine = "Line分享";
        /// <summary>
        /// The three reservation steps (submit, success, failure) share one prefix and differ only
        /// in the final word.
        /// </summary>
        public static string kGaEventCategoryReservation_01 = "預約看屋v225+-送出";
        public static string kGaEventCategoryReservation_02 = "預約看屋v225+-成功";
        public static string kGaEventCategoryReservation_03 = "預約看屋v225+-失敗";
        public static string kGaEventCategoryShareTo = "分享至";
        public static string kGaEventCategoryRequestReview = "呼叫系統彈框評分";
        public static string kGaEventCategoryCompareAdd = "比較列表 - 加入";
        public static string kGaEventCategoryCompareDelete = "比較列表 - 移除";
        public static string kGaEventCategoryFavoriteAdd = "我的最愛 - 加入";
        public static string kGaEventCategoryFavoriteDelete = "我的最愛 - 移除";
        public static string kGaEventCategoryTransformMapStreet = "轉換地圖/街景";
        public static string kGaEventCategoryLoansCalcStart = "房貸試算 - 試算";
        public static string kGaEventCategorySettingsSend = "新售物件推播 - 送出";
        public static string kGaEventCategoryJumpToStore = "加盟店登入";
        public static string kGaEventCategoryJumpToTrans = "實價特搜";
        public static string kGaEventCategoryJumpToICanGo = "I Can購";
        public static string kGaEventCategoryPush = "推播";

        // Event Action 舊的事件動作.
        public static string kGaEventActionBP = "按鈕點擊";
        /// <summary>
        /// Two action labels: a button tap or an opened notification.
        /// </summary>
        public static string kGaEventActionNotificationOpened = "開啟通知";

        // Event Label 舊的事件標籤.
        public static string kGaEventLabelUrgentD = "急殺";
        /// <summary>
        /// Labels name the sub-type within a category, such as urgent discount, urgent sale, buy or
        /// rent.
        /// </summary>
        public static string kGaEventLabelUrgentS = "急售";
        public static string kGaEventLabelSale = "買屋";
        public static string kGaEventLabelRent = "租屋";
        public static string kGaEventLabelPublic = "最新公告";
        public static string kGaEventLabelArticle = "即時新聞";
        public static string kGaEventLabelFavorite = "我的最愛";
        public static string kGaEventLabelSearch = "新售物件";
        public static string kGaEventLabelUserQueryArea = "推薦物件";
        public static string kGaEventLabelActivity = "活動訊息";
        public static string kGaEventLabelNewMessage = "最新訊息";
        //事件標籤(加值內容)
        public static string kGaEvent_L_01 = "None";
    }
}
