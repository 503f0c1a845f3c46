/*
 * Keeps the signed-in account's email, password, rid and registration time in the Account config
 * entry, plus an IsAccountReplaced flag, and caches each value in a static field on first read.
 * Reads go through the properties, which call the private Get* loaders only while a field still
 * holds its sentinel (null, or -1 for the time). ClearAccount and ModifyAccountField write the
 * config and reset the cache, so the next property read reloads from config, while UpdateAccount
 * sets the cache alone without touching config.
 */
using UnityEngine;

public class AccountUtil
{
    /// <summary>
    /// 是否进行过账号替换
    /// </summary>
    public static bool IsAccountReplace
    {
        // Not cached: each read asks ConfigUtil for the flag again.
        get { return GetAccountReplace(); }
    }
	/// <summary>
	/// Null means not yet loaded; the loaders return string.Empty rather than null, so after one
	/// read the config is not consulted again until ClearAccount or UpdateAccount resets the field.
	/// </summary>
	private static string m_email = null;
	private static string m_password = null;
	private static string m_rid = null;
	/// <summary>
	/// -1 means not yet loaded; GetAccountRegistTime never returns below 0, so a loaded value is
	/// never mistaken for the sentinel.
	/// </summary>
	private static long m_regist_time = -1;
	public static string AccountEmail
	{
		get
		{
			if(m_email == null)
			{
				m_email = GetAccountEmail();
			}
			return m_email;
		}
	}
	public static string AccountPassword
	{
		get
		{
			if(m_password == null)
			{
				m_password = GetAccountPassword();
			}
			return m_password;
		}
	}
	public static string AccountRid
	{
		get
		{
			if(m_rid == null)
			{
				m_rid = GetAccountRid();
			}
			return m_rid;
		}
	}
	public static long AccointRegistTime
	{
		get 
		{
			if (m_regist_time < 0)
			{
				m_regist_time = GetAccountRegistTime();
			}
			return m_regist_time;
		}
	}

	/// <summary>
	/// Reads config directly, bypassing the cache, so a value set only through UpdateAccount does
	/// not count here.
	/// </summary>
	public static bool HaveAccount()
	{
        JSONObject json = ConfigUtil.GetField(ConfigType.Account);
		// A missing entry, a missing email field and an empty email all mean no account.
		string email = (json == null || json["email"] == null) ? null : json["email"].str;
		if (json == null || string.IsNullOrEmpty(email))
		{
			return false; 
		}
		return true;
	}

	public static void ClearAccount()
	{
		m_email = null;
		m_password = null;
		m_rid = null;
		m_regist_time = -1;

		// Blank values are written rather than removing the entry, so the loaders later see empty
		// strings and a time of 0.
		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.SetField("email", JSONObject.StringJson(string.Empty));
		json.SetField("password", JSONObject.StringJson(string.Empty));
		json.SetField("rid", JSONObject.StringJson(string.Empty));
		json.AddField("register_time", 0);

        ConfigUtil.ModifyField(ConfigType.Account, json);
        // Clearing also resets the replaced flag to false, which ReplaceAccount then overrides.
        ConfigUtil.ModifyField(ConfigType.IsAccountReplaced, new JSONObject(false));
	}

	public static void UpdateAccount(string email,string password,string rid, long register_time)
	{
		// Only the in-memory cache changes and config keeps its old values; passing null for a
		// string makes the next read reload that value from config.
		m_email = email;
		m_password = password;
		m_rid = rid;
		m_regist_time = register_time;
	}

    /// <summary>
    /// 替换账号，适用于古风服务器
    /// </summary>
    public static void ReplaceAccount()
    {
        // Order matters: ClearAccount writes the flag as false, so setting it true must come
        // after.
        ClearAccount();
        ModifyAccountReplaceField(true);
    }

	public static void ModifyAccountField(string email, string password)
	{
		// Resets the cache and the replaced flag first; the blank entry ClearAccount writes is
		// then replaced whole by the one built below.
		ClearAccount();

		//加特殊染色体
		string temp = password + "123!@#";
		// Encoding.Default follows the platform's default encoding, so the bytes for non-ASCII
		// characters can differ between platforms.
		byte[] bytes = System.Text.Encoding.Default.GetBytes(temp);
		string md5 = LYUtil.GetMd5(bytes).ToUpper();
		//再次加密账号
		string md5_en = LYUtil.EncryptString(md5);	

		JSONObject json = new JSONObject(JSONObject.Type.OBJECT);
		json.SetField("email", JSONObject.StringJson(email));
		// The stored password is the encrypted, uppercased MD5 of the password plus the fixed
		// suffix, not the text as typed; GetAccountPassword passes it through LYUtil.DecryptString
		// when loading.
		json.SetField("password", JSONObject.StringJson(md5_en));
		json.SetField("rid", JSONObject.StringJson(AccountLoginModel.ParseAccountRid()));
		json.AddField("register_time", TimerManager.GameTime());

        ConfigUtil.ModifyField(ConfigType.Account, json);
	}

    /// <summary>
    /// 设置账号是否进行过替换的开关字段
    /// </summary>
    private static void ModifyAccountReplaceField(bool is_account_change)
    {
        ConfigUtil.ModifyField(ConfigType.IsAccountReplaced, new JSONObject(is_account_change));
    }

    /// <summary>
    /// 获取账号是否替换
    /// </summary>
    private static bool GetAccountReplace()
    {
        return ConfigUtil.GetBoolField(ConfigType.IsAccountReplaced);
    }

	/// <summary>
	/// 获取用户邮箱
	/// </summary>
	/// <returns>邮箱</returns>
	private static string GetAccountEmail()
	{
        JSONObject json = ConfigUtil.GetField(ConfigType.Account);
		// A missing entry, a missing field or a non-string value all yield string.Empty, never
		// null.
		if (json == null || json["email"] == null || json["email"].type != JSONObject.Type.STRING)
		{
			return string.Empty;
		}

		string email = json["email"].str;
		
		if (string.IsNullOrEmpty(email))
		{
			return string.Empty;
		}

		return email;
	}

	/// <summary>
	/// 获取用户密码
	/// </summary>
	/// <returns>用户密码</returns>
	private static string GetAccountPassword()
	{
        JSONObject json = ConfigUtil.GetField(ConfigType.Account);
		if (json == null || json["password"] == null || json["password"].type != JSONObject.Type.STRING)
		{
			return string.Empty;
		}

		string password = json["password"].str;
		// Decryption runs on each cache miss; an empty result is returned as string.Empty.
		password = LYUtil.DecryptString(password);
			
		if (string.IsNullOrEmpty(password))
		{
			return string.Empty;
		}
		return password;
	}
	
	/// <summary>
	/// 获取用户rid
	/// </summary>
	/// <returns>rid</returns>
	private static string GetAccountRid()
	{
        JSONObject json = ConfigUtil.GetField(ConfigType.Account);
		if (json == null || json["rid"] == null || json["rid"].type != JSONObject.Type.STRING)
		{
			return string.Empty;
		}
		
		string rid = json["rid"].str;
		
		
		if (string.IsNullOrEmpty(rid))
		{
			return string.Empty;
		}
		
		return rid;
	}

	/// <summary>
	/// 获取账号注册时间
	/// </summary>
	private static long GetAccountRegistTime()
	{
        JSONObject json = ConfigUtil.GetField(ConfigType.Account);
		// A missing or non-numeric field yields 0.
		if (json == null || json["register_time"] == null || json["register_time"].type != JSONObject.Type.NUMBER)
		{
			return 0;
		}

		long time = json["register_time"].l;

		// Negative stored times are clamped to 0, which keeps the cached value off the -1
		// sentinel.
		if ( time < 0 )
		{
			return 0;
		}

		return time;
	}
}
