/*
 * Starts and stops the game's subsystems around one shared helper GameObject. Init and UnInit
 * cover the full set, including databases and networking, while ManagerInit and ManagerUnInit
 * handle a smaller set and also load the base Lua package. Plugins recorded through RegistPlugin
 * are kept in a static table, which PluginRegister passes to PluginManager after
 * PluginManager.Init runs. Both teardown methods clear that table. LuaReturn bundles two flags
 * with a result object.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using LuaInterface;

public class Manager : MonoBehaviour {

	static GameObject managerHelper;
	public static LuaState GameLua { get{ return LuaClient.GetMainState ();}}

	public static GameObject GetManagerObj()
	{
		return managerHelper;
	}

	/// <summary>
	/// The helper is created only when absent, so calling this again reuses the existing object.
	/// </summary>
	public static void Init () {
		if (managerHelper == null) 
		{
			managerHelper = new GameObject ("ManagerHelper");
		}
	
		GamePlugin.PluginRegister();
		PluginManager.Init();

		BinDatabase.Init();
		Database.Init();
		NetHttpProtocol.Init ();
		NetHttp.Init ();
		NetSocketProtocol.Init ();
		NetSocket.Init ();
		MsgManager.Init ();
		TimerManager.Init ();
		ResourceManager.Init ();
		WindowManager.Init ();
		SceneManager.Init ();
		AssetUpdateManager.Init ();
		SvrMetaManager.Init ();
		PluginRegister();
		UrlReplaceModel.Init ();
		UDPSender.Init();

		BuglyReportManager.Init ();

		MusicManager.Init ();

		IapPurchase.AsyncInitIapUtil();
	}

	public static void UnInit()
	{
		BinDatabase.UnInit();
		Database.UnInit();

		MsgManager.UnInit ();
		TimerManager.UnInit ();

		UrlReplaceModel.UnInit ();
		WindowManager.UnInit ();
		ResourceManager.UnInit ();
		AssetUpdateManager.UnInit ();
		PluginManager.UnInit();
		MusicManager.UnInit ();

		// The field is nulled after destruction, so GetManagerObj returns null until the next init
		// creates a fresh helper.
		DestroyImmediate (managerHelper);

		managerHelper = null;
		// Registrations are lost here, so plugins must be registered again before the next init.
		m_plugin_hash.Clear();
		GC.Collect ();
	}

	public static void ManagerInit()
	{
		if (managerHelper == null) 
		{
			managerHelper = new GameObject ("ManagerHelper");
		}
	
		GamePlugin.PluginRegister();
		PluginManager.Init();
		MsgManager.Init ();
		TimerManager.Init ();
		ResourceManager.Init ();
		WindowManager.Init ();
		SceneManager.Init ();
		MusicManager.Init ();

		AssetUpdateManager.Init ();
		IapPurchase.AsyncInitIapUtil();

		MainLua.LoadBasePkg();
		PluginRegister();
		DebugJson.Init ();
		UrlReplaceModel.Init ();
		UDPSender.Init();
		BuglyReportManager.Init ();
	}

	public static void ManagerUnInit()
	{
		MsgManager.UnInit ();
		TimerManager.UnInit ();
		UrlReplaceModel.UnInit ();
		WindowManager.UnInit ();
		SceneManager.UnInit ();

		ResourceManager.UnInit ();
		AssetUpdateManager.UnInit ();
		PluginManager.UnInit();

		DestroyImmediate (managerHelper);

		managerHelper = null;
		m_plugin_hash.Clear();
		Resources.UnloadUnusedAssets ();
		GC.Collect ();
	}

	static Dictionary<string, int> m_plugin_hash = new Dictionary<string, int> ();
	/// <summary>
	/// A duplicate name logs an error and replaces the earlier entry, so the last call wins:
	/// registering "a" with 1 and then with 2 leaves 2.
	/// </summary>
	public static void RegistPlugin(string plugin, int type)
	{
		if (m_plugin_hash.ContainsKey (plugin)) {
			m_plugin_hash.Remove (plugin);
			Debug.LogError ("[plugin: " + plugin + " is exist!!");
		}
		m_plugin_hash.Add (plugin, type);
	}

	public static void PluginRegister()
	{
		foreach(var kv in m_plugin_hash)
		{
			PluginManager.RegistPlugin (kv.Key, kv.Value);
		}
	}

	public static void ResetLua()
	{
	}
}

public struct LuaReturn
{
	public bool m_is_handled;
	public bool m_is_cut;
	public object m_ret;
	/// <summary>
	/// The struct constructor must assign every field, so m_ret is set to null.
	/// </summary>
	public LuaReturn(bool handle, bool cut)
	{
		m_is_handled = handle;
		m_is_cut = cut;
		m_ret = null;
	}
}
