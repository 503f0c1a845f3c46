using System.Collections;
using Xunit;

namespace Game.Tests
{
	// MsgManager's native side through Messenger: listeners added as Callback2<object...> answer
	// BroadcastWithReturn's LuaReturn; no listener gives the default result.
	public class MessageTests
	{
		[Fact]
		public void NativeListenerAnswersBroadcastWithReturn()
		{
			TestEnv.Reset();
			MsgManager.UnInit();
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

			LuaReturn none = MsgManager.BroadcastWithReturn("T:nobody", param);
			Assert.False(none.m_is_handled);
			Assert.False(none.m_is_cut);
			Assert.Null(none.m_ret);

			MsgManager.UnInit();
			Assert.False(MsgManager.BroadcastWithReturn("T:ask", param).m_is_cut);
		}
	}
}
