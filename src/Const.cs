/*
 * Holds the client's global settings: compile-time constants for timeouts, item limits and map
 * bounds, plus static fields that other code reads and that SetContent overwrites at startup from
 * the Resources JSON file Config/game_config. Flags that select a build flavour (IS_RELEASE,
 * IS_ELITE) are read from a section whose name comes from an encrypted streaming-assets file, the
 * rest from the "common" section, and APP_ID is derived from those two flags. Three lazily cached
 * properties supply the crash-reporting id, the app version and a build time, each computed on
 * first read and reused afterwards.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Globalization;

public class Const
{
    /// <summary>
    /// 请求超时时间
    /// </summary>
    public const int REQUEST_TIME_OUT = 15;
    public const int IAP_REQUEST_TIME_OUT = 120;
    public const string USER_PATH = "UserData/";
    public const string IAP_USER_INFO_FILE = "iap_info.txt";
    public const float TIP_STAY_TIME = 2f;
    public const float TIP_STAY_TIME_MIN = 0.5f;
    public const int TIP_MAX_CONTINUE_NUM = 3;
    public const int ONLINE_TIME_INTERVAL = 300;
    /// <summary>
    /// 装备最高等级
    /// </summary>
    public const int EQUIP_MAX_LEVEL = 6;
    public const int EQUIP_MIN_LEVEL = 1;
    /// <summary>
    /// 材料进阶的时候需要的相同材料个数
    /// </summary>
    public const int MATTER_COMBINE_NUM = 4;
    public const int EQUIP_NORMAL_COMPOSE_NUM = 4;
    /// <summary>
    /// 装备最大镶嵌宝石个数
    /// </summary>
    public const int EQUIP_MAX_INLAY_CRYSTAL = 3;
    /// <summary>
    /// 背包一次解锁的数量
    /// </summary>
    public const int PACKAGE_ONCE_UNLOCK_NUM = 4;
    public const int ALLIANCE_STAR_MAX = 3;
    public const int ALLIANCE_STAR_MIN = 1;
    public const int ALLIANCE_REQUEST_RATE = 1000;
    /// <summary>
    /// 地图中一个区块的大小
    /// </summary>
    public const int MAP_BLOCK_X_RANGE = 10;
    public const int MAP_BLOCK_Y_RANGE = 10;
    public const int MAP_MIN_X = 1;
    public const int MAP_MIN_Y = 1;
    public const int MAP_MAX_X = 500;
    public const int MAP_MAX_Y = 1200;
    /// <summary>
    ///  地图中省会的大小
    /// </summary>                                                            
    public const int PROVINCE_SIZE = 2;
    /// <summary>
    /// 王座坐标
    /// </summary>
    public const int THRONE_POS = 2500600;
    public const int THRONE_SIZE = 3;

    public const int COORD_BASE = 10000;
    /// <summary>
    /// 服务端地图大小
    /// </summary>
    public const int SERVER_MAP_MAX_X = 500;
    public const int SERVER_MAP_MAX_Y = 1000;
    /// <summary>
    /// 最后一个等级提升任务的id 到了此等级会弹出充值窗口
    /// </summary>
    public const int LEVEL_UP_QUEST_ID = 286;
    /// <summary>
    /// 新手保护期限制
    /// </summary>
    public const int NEW_HAND_PROTECTED_LEVEL = 5;

    public const string MAIN_SCENE_PLUGIN_NAME = "FreeMap";
    public const string WORLD_MAP_PLUGIN_NAME = "WorldMap";
    public const string SERVER_MAP_PLUGIN_NAME = "ServerMap";
    public const string DRAGON_SCENE_PLUGIN_NAME = "DragonScene";

    public const int MAX_DEPTH = 10000;
    public const float REQ_WAIT_TIME = 0.9f;
    public const float CLOSE_WINDOW_WAIT_TIME = 0.5f;
    public const float ASY_REQ_WAIT_TIME = 0.6f;

    public static bool IS_VERSION_NEW = true;

    public static bool IS_RELEASE = true;

    /// <summary>
    /// Read by every ExternalLib wrapper except EncryptString and DecryptString; when false, those
    /// wrappers copy input to output instead of calling the native library.
    /// </summary>
    public static bool WITH_ENCRYPT = true;
    /// <summary>
    /// 屏蔽LOG
    /// </summary>
    public static bool LOG_CLOSE = false;
    /// <summary>
    /// dump出messagepack
    /// </summary>
    public static bool WRITE_PROTOCOL = false;

    /// <summary>
    /// C#Editor下是否使用AssetBundle
    /// </summary>
  
    public static bool IS_ASSETS_RELEASE = true;
  
    /// <summary>
    /// 是否在Editor环境下使用监听到的Lua的LOG日志
    /// </summary>
    public static bool SHOW_LUA_LOG = false;

    /// <summary>
    /// 是否渠道测试
    /// </summary>
    public static bool IS_ELITE = false;

    public static bool WITH_APPSFLYER = false; 

    public static bool WITH_GAME_CENTER = false;

    public static bool WITH_KOCHAVA = false;

    public static bool WITH_GOOGLECONVERSION = false;

    public static bool THROW_CATCHED_EXCEPTION = true;

    public static bool NEED_REPLACE_URL = true;


    public static bool IS_IN_GAME = false;
    
    
    [HideInInspector]
    public static bool IS_ART = false;

    public static string APP_ID = "201708161026";

    public static float CLIENT_VERSION = 1.0f;

    public static int GET_PARAM_LENGTH = 81960;

    public static string META_VERSION = "1.0";



    public static int RELOAD_INTERVAL = 7200;
    /// <summary>
    /// The static initializers copy the constants, so this starts at 15 seconds,
    /// REQUEST_UPDATE_INTERVAL at 120, and the IAP promote, event and asset intervals at 300.
    /// </summary>
    public static int CHAT_MAX_INTERVAL = REQUEST_TIME_OUT;
    public static int CHAT_MIN_INTERVAL = 3;
    public static int BACKGROUND_INTERVAL = 600;
    public static int BACKGROUND_NET_RECONNECT_INTERVAL = 30;
    public static int REQUEST_BASE_INTERVAL = 60;
    public static int REQUEST_IAP_PROMOTE_INTERVAL = ONLINE_TIME_INTERVAL;
    public static int REQUEST_UPDATE_INTERVAL = IAP_REQUEST_TIME_OUT;
    public static int REQUEST_RETRY_INTERVAL = 10;
    public static int REQUEST_EVENT_UPDATE_INTERVAL = ONLINE_TIME_INTERVAL;
    public static int REQUEST_ASSET_INTERVAL = ONLINE_TIME_INTERVAL;
    public static bool INIT_REQUEST_OVER = false;
    public static string s_route_flag = "module=";
    public static string s_server_url = "http://203.0.113.10:8888/server?";
    public static string m_rank_url = "http://203.0.113.10:8888/rank?";
    public static string s_static_url = "http://203.0.113.10:8888/static?";
    public static string s_iap_url = "http://203.0.113.10:8888/iap?";
    public static string s_chat_url = "http://203.0.113.10:8888/chat?";
    public static string s_translator_url = "http://translate.google.com/translate_a/t?client=a&ie=UTF-8&oe=UTF-8&multires=1";
    public static string s_account_url = "http://203.0.113.20:9090/op.example/account_sys/index_de.php?";
    public static string s_help_url = "http://203.0.113.20:9090/op.example/help_sys/index_de.php?";
    public static string s_socket_url = "socket.example:26001";
    public static string s_init_host = "203.0.113.30";
    public static string s_blog_url = "https://account.example:9101/?";

    public static int s_init_port = 27500;
    /// <summary>
    /// Starts empty; nothing in this class fills it.
    /// </summary>
    public static List<string> s_socket_url_list = new List<string>();

    /// <summary>
    /// 邮件相关
    /// </summary>
    public static int MAX_MAIL_NUM = 100;
    public static int MAIL_NUM_PER_PAGE = 20;
    public static int MAIL_APPLICATION_VALID_TIME = 10800;//3小时
    /// <summary>
    /// Chat Chat
    /// </summary>
    public static int CHAT_NUM_MAX = 40;
    /// <summary>
    /// Events
    /// </summary>
    public static int EVENT_NUM_PER_PAGE = 8;
    /// <summary>
    /// Map const
    /// </summary>
    public static int MAP_ABANDON_INT = 60;
    public static int MAX_CACHE_CAPACITY = 1000;

    public static readonly List<int> MAP_PROVINCE_POS_LIST = new List<int>() { 1260400, 3740400, 1260800, 3740800 };
    public static readonly List<int> MAP_IDOL_POS_LIST = new List<int>() { 2500560, 2210629, 2790629 }; //多弗, 陶尔, 贝尔
    public static int MAX_SUB_BASE_NUM = 9;
    /// <summary>
    /// Evaluates to 56 wide, and the height below to 21.
    /// </summary>
    public static int FREE_MAP_WIDTH = 8 * 7;
    public static int FREE_MAP_HEIGHT = 7 * 3;
    public static int LAYER_BASIC = 1000;
    public static bool GAME_INIT_FINISH = false;

    public static int FORCE_FRESH_ACTION_DELAY_TIME = 5;
    public static bool IS_IPAD = false;
    public static bool EDITOR_BG_IAP = false;
    public static string ACCOUNT_LOGIN_PLATFROM = "android";
    public static string ACCOUNT_TYPE = "symera";
    public static string SUB_PREFIX = "sub_";
    public static string ASY_REQ_PREFIX = "async_request_";

    /// <summary>
    /// Must run before anything reads the flags below or BUGLY_APP_ID, since until then they hold
    /// the defaults declared above; ConstPropety.OnEnable calls it.
    /// </summary>
    public static void SetContent()
    {
        TextAsset data = (TextAsset)Resources.Load("Config/game_config");
        JSONObject json = new JSONObject(data.text);
        // DecryptString calls the native library directly and ignores WITH_ENCRYPT, so this step
        // goes through native code in every build.
        string encrypted_key = CFileUtil.LoadDecryptString(Util.GetStreamingAssetsPath() + "config/game_config.txt");
        string section = ExternalLib.DecryptString(encrypted_key);

        // SetBoolValue leaves a flag at its current value when the key is absent, so the JSON only
        // needs the keys it overrides.
        SetBoolValue(json[section], ref IS_RELEASE, "IS_RELEASE");
        SetBoolValue(json[section], ref IS_ELITE, "IS_ELITE");
        SetBoolValue(json["common"], ref LOG_CLOSE, "LOG_CLOSE");
        SetBoolValue(json["common"], ref WRITE_PROTOCOL, "WRITE_PROTOCOL");
        SetBoolValue(json["common"], ref IS_ASSETS_RELEASE, "IS_ASSETS_RELEASE");
        SetBoolValue(json["common"], ref EDITOR_BG_IAP, "EDITOR_BG_IAP");
        SetBoolValue(json["common"], ref IS_IPAD, "IS_IPAD");
        SetBoolValue(json["common"], ref WITH_KOCHAVA, "WITH_KOCHAVA");
        SetBoolValue(json["common"], ref WITH_GOOGLECONVERSION, "WITH_GOOGLECONVERSION");

        // Throws if "common" lacks CLIENT_VERSION or it is not a number; the dotted text is read the
        // same whatever the device's culture.
        CLIENT_VERSION = float.Parse(json["common"]["CLIENT_VERSION"].str, CultureInfo.InvariantCulture);
        // Unlike CLIENT_VERSION, this is kept as text and never parsed.
        META_VERSION = json["common"]["META_VERSION"].str;

        // Must follow the flag reads above; the four ids cover elite and normal builds, each in a
        // release and a test form.
        if (IS_ELITE)
        {
            APP_ID = IS_RELEASE ? "1196682305" : "31120455929";
        }
        else
        {
            APP_ID = IS_RELEASE ? "1276413235" : "201708161026";
        }

        // Releases the text asset once its contents have been read.
        Resources.UnloadAsset(data);
    }

    /// <summary>
    /// Writes the field's boolean only if the key exists and otherwise leaves the caller's value
    /// untouched; the caller passes a JSON node, not a section name.
    /// </summary>
    public static void SetBoolValue(JSONObject json, ref bool value, string f_name)
    {
        if (json.HasField(f_name))
        {
            value = json[f_name].b;
        }
    }

    static string S_BUGLY_APP_ID = string.Empty;
    /// <summary>
    /// Chosen once from the platform and IS_RELEASE; Android gets the Android ids and every other
    /// platform gets the iOS ids. Once set it is never recomputed, so reading it before SetContent
    /// keeps the default release choice for the whole run.
    /// </summary>
    public static string BUGLY_APP_ID
    {
        get
        {
            if (string.IsNullOrEmpty(S_BUGLY_APP_ID))
            {

                if (Application.platform == RuntimePlatform.Android)
                {
                    S_BUGLY_APP_ID = IS_RELEASE ? "BUGLY_ANDROID_RELEASE_APP_ID" : "BUGLY_ANDROID_TEST_APP_ID";
                }
                else
                {
                    S_BUGLY_APP_ID = IS_RELEASE ? "BUGLY_IOS_RELEASE_APP_ID" : "BUGLY_IOS_TEST_APP_ID";
                }
                //指定对应的 APPID
                //( 注意: App Release版请用AppStore Release版App ID, 其他版本测试请用App Test版ID作为APP_ID, IOS和android的id不同,不要想用一个app id用于连个平台,切记 ！！！！ }
            }
            return S_BUGLY_APP_ID;
        }
    }
    static string S_CLIENT_AD_VERSION = string.Empty;
    /// <summary>
    /// Cached from ExportFunction.GetAppVersion, which returns Application.version; if that is
    /// empty, the lookup and the log line repeat on every read.
    /// </summary>
    public static string CLIENT_AD_VERSION
    {
        get
        {
            if (string.IsNullOrEmpty(S_CLIENT_AD_VERSION))
            {
                S_CLIENT_AD_VERSION = ExportFunction.GetAppVersion();
                Debug.Log("App Version:" + S_CLIENT_AD_VERSION);
            }
            return S_CLIENT_AD_VERSION;
        }
    }
    static long S_BUILD_VERSION_TIME = 0;
    public static long BUILD_VERSION_TIME
    {
        get
        {
            if (S_BUILD_VERSION_TIME == 0)
            {

                TextAsset data = (TextAsset)Resources.Load("Config/build_config");

                // Zero marks the value as not yet loaded. This parses the first line of
                // Config/build_config as an integer and adds 8 * 3600 = 28800 seconds, so a first
                // line of 1000 yields 29800. long.Parse accepts trailing whitespace such as a
                // carriage return, but any other text throws.
                S_BUILD_VERSION_TIME = long.Parse(data.text.Split('\n')[0]) + 8 * 3600;

                Resources.UnloadAsset(data);
            }
            return S_BUILD_VERSION_TIME;
        }
    }

}
