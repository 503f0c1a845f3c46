/*
 * Boots the game with a 30 frame per second target. A coroutine sets up crash reporting, logging,
 * config and the managers, then broadcasts either the game-load message or, in non-release builds
 * on the first run, an open-menu action. Reload tears down the Lua manager, its looper, the
 * managers and some named scene objects, then calls Start, so the same boot path runs again.
 * Reload is reached from the system reload message that the boot registers, or when the app
 * resumes after a pause longer than Const.RELOAD_INTERVAL while not in a game.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameMain : MonoBehaviour
{
	/// <summary>
	/// Set when the object is created, so a resume with no pause before it measures from creation.
	/// </summary>
	long m_pause_time = TimerManager.UnixTime();

	void Start ()
	{
		Application.targetFrameRate = 30;
		Const.IS_VERSION_NEW = true;
		StopCoroutine("StartNow");
		StartCoroutine("StartNow");
	}

	IEnumerator StartNow()
	{
		Const.SetContent();
		BuglyAgent.ConfigDebugMode(!Const.IS_RELEASE);
		BuglyAgent.ConfigDefault("Bugly", Const.CLIENT_AD_VERSION.ToString(), LYUtil.GetDeviceId(), 0);
		BuglyAgent.ConfigAutoReportLogLevel(LogSeverity.LogException);
		BuglyAgent.InitWithAppId(Const.BUGLY_APP_ID);
		BuglyAgent.EnableExceptionHandler();
		FlurryStat.InitFacebook();
		LogManager.CBLog("[Stats]StartLoad", true, true);
		Debuger.s_logerror_close = Const.LOG_CLOSE;
		Debuger.s_logwarning_close = Const.LOG_CLOSE;
		Debuger.s_log_close = Const.LOG_CLOSE;
		ConfigUtil.Init();
		Manager.Init();
		if (Const.IS_VERSION_NEW)
		{
			MsgManager.AddListener(MsgHelper.Action("system", "reload"), new Callback(Reload));
		}
		GameStartLoad();
		yield break;
	}

	void GameStartLoad()
	{
		if (!Const.IS_RELEASE)
		{
			if (Const.GAME_INIT_FINISH)
			{
				MsgManager.Broadcast("system:game_load", new Hashtable());
			}
			else
			{
				Const.GAME_INIT_FINISH = true;
				MsgManager.Broadcast(MsgHelper.Action("AMeau", "action_open"), null);
			}
		}
		else
		{
			MsgManager.Broadcast("system:game_load", new Hashtable());
		}
	}

	void OnApplicationPause(bool pause)
	{
		if (pause)
		{
			m_pause_time = TimerManager.UnixTime();
		}
		else
		{
			//通知信鸽
            NotificationUtil.ResetBadgeNumber();
			long resume_time = TimerManager.UnixTime();
			long time_offset = resume_time - m_pause_time;
			// Both stamps come from TimerManager.UnixTime, so the gap is compared in the same
			// units as Const.RELOAD_INTERVAL.
			if (time_offset > Const.RELOAD_INTERVAL && !Const.IS_IN_GAME)
			{
				Reload();
			}
		}
	}

	void OnApplicationQuit()
	{
		GameUtil.IsPlaying = false;
	}

	public void Reload()
	{
		GameObject game = GameObject.Find("Game");
		LuaManager lua_manager = game.GetComponent<LuaManager>();
		if (lua_manager != null)
		{
			lua_manager.UnInit();
			Destroy(GetComponent<LuaLooper>());
			Destroy(lua_manager);
		}
		ConfigUtil.Init();
		Manager.UnInit();
		LYMapUtil.UnInit();
		GameObject log_manager = GameObject.Find("LogManager");
		if (log_manager != null)
		{
			Destroy(log_manager);
		}
		GameObject reward_root = GameObject.Find("reward_root");
		if (reward_root != null)
		{
			Destroy(reward_root);
		}
		// Runs the whole boot again, including the frame rate, the flag and the coroutine restart.
		Start();
	}
}
