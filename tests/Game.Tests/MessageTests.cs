/*
 * Checks MsgManager's message routing, the plug-in registry and the timer queue through their
 * public calls. The managers keep static tables, so each test first clears them with TestEnv.Reset
 * and the matching UnInit, and several tests call UnInit again at the end; without this, listeners
 * or timers from earlier tests would carry over. The listener tests compare a broadcast that has a
 * handler with one that has none. The timer test runs one CheckTimer pass in which a callback
 * changes the queue that the pass is running.
 */
using System.Collections;
using Xunit;

namespace Game.Tests
{
	// MsgManager's native side through Messenger: listeners added as Callback2<object...> answer
	// BroadcastWithReturn's LuaReturn; no listener gives the default result. Its Lua handlers, the
	// plug-in registry and the timers.
	public class MessageTests
	{
		[Fact]
		public void NativeListenerAnswersBroadcastWithReturn()
		{
			TestEnv.Reset();
			MsgManager.UnInit();
			// The listener gets the broadcast's Hashtable and returns a LuaReturn built with two
			// true values; the assert on m_is_cut below shows the broadcast passes that object
			// back.
			MsgManager.AddListenerWithReturn("T:ask", new Callback2<object, Hashtable>(delegate (Hashtable h)
			{
				LuaReturn ret = new LuaReturn(true, true);
				ret.m_ret = h["x"];
				return ret;
			}));
			Hashtable param = new Hashtable();
			param["x"] = 7;

			LuaReturn answer = MsgManager.BroadcastWithReturn("T:ask", param);
			Assert.True(answer.m_is_cut);
			Assert.Equal(7, answer.m_ret);

			// A name with no listener still yields a LuaReturn whose fields can be read, with
			// every flag false and m_ret null.
			LuaReturn none = MsgManager.BroadcastWithReturn("T:nobody", param);
			Assert.False(none.m_is_handled);
			Assert.False(none.m_is_cut);
			Assert.Null(none.m_ret);

			// After UnInit the listener is gone, so "T:ask" now answers like the name with no
			// listener.
			MsgManager.UnInit();
			Assert.False(MsgManager.BroadcastWithReturn("T:ask", param).m_is_cut);
		}

		[Fact]
		public void LuaHandlerGivingNilLetsTheNextOneAnswer()
		{
			TestEnv.Reset();
			MsgManager.UnInit();
			LuaInterface.LuaState lua = new LuaInterface.LuaState();
			try
			{
				// Nothing returns two nils and Cut returns two trues; Broadcast returns true only
				// if the nil result does not stop dispatch and Cut still runs.
				lua.DoString("function Nothing() return nil, nil end function Cut() return true, true end");
				MsgManager.AddListener("T:lua", lua.GetFunction("Nothing"));
				MsgManager.AddListener("T:lua", lua.GetFunction("Cut"));
				Assert.True(MsgManager.Broadcast("T:lua"));
			}
			finally
			{
				// The listeners hold functions from this Lua state; UnInit drops them before the
				// state is disposed.
				MsgManager.UnInit();
				lua.Dispose();
			}
		}

		[Fact]
		public void UnregisteringTheLastPluginOfANameForgetsTheName()
		{
			// After one LUA plug-in is registered and unregistered, GetPlugin gives null for the
			// name instead of keeping an empty entry.
			PluginManager.Init();
			PluginManager.RegistPlugin("T_plg", (int)Plugin.EnumPluginType.LUA);
			PluginManager.UnregisterPlugin("T_plg", (int)Plugin.EnumPluginType.LUA);
			Assert.Null(PluginManager.GetPlugin("T_plg"));
		}

		[Fact]
		public void TimerCallbackRemovingQueuedTimersFiresOnlyItself()
		{
			TestEnv.Reset();
			TimerManager.UnInit();
			int fired = 0;
			// Each timer has delay 0; its third argument is the value that RemoveTimer(1) and
			// RemoveTimer(2) refer to below.
			TimerManager.AddTimer(new TimerInfo(0, p => fired++, 1));
			TimerManager.AddTimer(new TimerInfo(0, p => fired++, 2));
			TimerManager.AddTimer(new TimerInfo(0, p => { fired++; TimerManager.RemoveTimer(1); TimerManager.RemoveTimer(2); }, 3));
			// One pass ends with fired at 1: the timer that removes 1 and 2 runs, and the removed
			// timers do not run later in the same pass.
			TimerManager.CheckTimer();
			Assert.Equal(1, fired);
			TimerManager.UnInit();
		}
	}
}
