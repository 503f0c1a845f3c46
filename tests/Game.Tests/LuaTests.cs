/*
 * Runs Lua code in the game's main LuaState. The tests check that wrapped C# classes can be used
 * from Lua, that MsgManager turns a Lua handler's return values into a LuaReturn, that
 * LuaWaitSeconds resumes a coroutine once its delay passes, and that Lua errors reach C# as
 * LuaException. Every test goes through Lua(), defines its own global functions with DoString,
 * then calls them by name through Run.
 */
using System;
using System.Collections;
using System.IO;
using System.Threading;
using LuaInterface;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
    // The main Lua state as the game starts it: LuaManager on "Game" binds the Wraps (LuaBinder)
    // and runs Assets/Lua/Main.lua from the repository root.
    public class LuaTests
    {
        /// <summary>
        /// Keeps setup and the helper definitions from running on two threads at once.
        /// </summary>
        static readonly object s_lock = new object();

        // Starts "Game" with LuaManager once (again if something closed it); the test functions
        // below are defined before the first frame, where LuaManager hands the state to
        // LuaWaitSeconds.
        static LuaState Lua()
        {
            lock (s_lock)
            {
                if (Manager.GameLua == null)
                {
                    // Walks up from the test binary's folder to the one holding Game.sln and makes
                    // it the working directory, so relative paths such as Assets/Lua resolve.
                    string dir = AppContext.BaseDirectory;
                    while (!File.Exists(Path.Combine(dir, "Game.sln")))
                        dir = Path.GetDirectoryName(dir);
                    Directory.SetCurrentDirectory(dir);
                    ConfigUtil.Init();
                    // Managers are created only if no earlier test already made them.
                    if (Manager.GetManagerObj() == null)
                        Manager.Init();
                    GameObject game = GameObject.Find("Game") ?? new GameObject("Game");
                    game.AddComponent<LuaManager>();
                    // One frame lets LuaManager start up and set Manager.GameLua.
                    PlayerLoop.RunFrame();
                }
                // Defined whatever state another test left: a started game keeps its main state.
                Manager.GameLua.DoString(@"
function Woken() return woken end
function Echo(v) return v end");
                return Manager.GameLua;
            }
        }

        static object[] Run(string name, params object[] args)
        {
            // Looks up a global Lua function, calls it with args, and disposes the reference
            // before returning its results.
            LuaFunction func = Lua().GetFunction(name);
            object[] ret = func.Call(args);
            func.Dispose();
            return ret;
        }

        [Fact]
        public void WrapsGiveLuaTheGameClasses()
        {
            // 9007199254740993 is 2^53 + 1, which a double cannot hold exactly, so the exact match
            // below shows the id survives as an integer.
            Lua().DoString(@"
function UseWraps(parent)
  local req = NetReq.New('http://127.0.0.1/lua_test?', 'lua_cmd', 7)
  req:AddParam('name', 'blue')
  req.m_sid = 12
  local r = Reward.New()
  r.m_id = 9007199254740993
  r.m_name = 'gold'
  r.m_num = 3.9
  r.m_is_chest = true
  local h = Hashtable.New()
  h:Add('reward', r)
  h.this['count'] = r.m_num + 1
  local pool = LYItemPool.New()
  pool:Init(parent)
  local item = pool:GetItem('cell_item')
  return req.m_command, req.m_request_type, req:GetParam('name'), req:ToUrl(), req.m_sid,
    r, h, h.Count, pool:HasItem('cell_item'), item, pool:GetParent() == parent
end");
            Transform parent = new GameObject("list").transform;
            new GameObject("cell_item").transform.parent = parent;

            object[] ret = Run("UseWraps", parent);

            Assert.Equal("lua_cmd", ret[0]);
            // Lua numbers come back as double, so the request type 7 reads as 7.0 and h.Count as
            // 2.0.
            Assert.Equal(7.0, ret[1]);
            Assert.Equal("blue", ret[2]);
            string url = (string)ret[3];
            Assert.StartsWith("http://127.0.0.1/lua_test?request=", url);
            Assert.Contains("&name=blue", url);
            Assert.Contains("&command=lua_cmd", url);
            Assert.Contains("&sid=12", url);
            Reward reward = Assert.IsType<Reward>(ret[5]);
            Assert.Equal(9007199254740993L, reward.m_id);
            Assert.Equal("gold", reward.m_name);
            // Assigning 3.9 stored 3, and Lua read that value back, so count is 3 + 1 = 4.
            Assert.Equal(3, reward.m_num);
            Assert.True(reward.m_is_chest);
            Hashtable table = Assert.IsType<Hashtable>(ret[6]);
            // The Hashtable holds the same Reward object Lua created, not a copy.
            Assert.Same(reward, table["reward"]);
            Assert.Equal(4.0, table["count"]);
            Assert.Equal(2.0, ret[7]);
            Assert.Equal(true, ret[8]);
            Transform item = Assert.IsAssignableFrom<Transform>(ret[9]);
            Assert.Equal("cell_item", item.name);
            Assert.Same(parent, item.parent);
            Assert.Equal(true, ret[10]);
        }

        [Fact]
        public void LuaHandlerShapesTheBroadcastResult()
        {
            Lua().DoString(@"
function OnLuaTestOpen(param)
  return true, true, param:get_Item('who') .. ' opened'
end");
            // Registers the Lua function itself as the listener for this message name.
            MsgManager.AddListener("LuaTest:action_open", Lua().GetFunction("OnLuaTestOpen"));
            Hashtable param = new Hashtable();
            param["who"] = "tester";

            // The three Lua return values become m_is_handled, m_is_cut and m_ret, in that order.
            LuaReturn ret = MsgManager.BroadcastWithReturn("LuaTest:action_open", param);

            Assert.True(ret.m_is_handled);
            Assert.True(ret.m_is_cut);
            Assert.Equal("tester opened", ret.m_ret);
            Assert.True(MsgManager.Broadcast("LuaTest:action_open", param));
        }

        [Fact]
        public void WaitSecondsWakesLuaWhenTimeIsUp()
        {
            // Clears woken, which may be left over from an earlier run in the shared state.
            Lua().DoString("woken = nil");

            // AddWaitSeconds returns a slot. The coroutine stored under waiting[slot] is what
            // LuaWaitSeconds resumes, and it sets woken to that slot number.
            int slot = LuaWaitSeconds.AddWaitSeconds(0.5f);
            Lua().DoString("waiting[" + slot + "] = coroutine.create(function() woken = " + slot + " end)");
            for (int i = 0; i < 5; i++)
                PlayerLoop.RunFrame();
            // The ?. handles a call that returns no result array.
            object early = Run("Woken")?[0];
            // Five fast frames come well before 0.5 s, so woken is still nil; the 600 ms sleep
            // puts the next frames past the delay.
            Thread.Sleep(600);
            for (int i = 0; i < 5; i++)
                PlayerLoop.RunFrame();

            Assert.Null(early);
            Assert.Equal((double)slot, Run("Woken")[0]);
        }

        [Fact]
        public void LuaErrorInHandlerReachesCSharp()
        {
            Lua().DoString("function OnLuaTestFail(param) error('handler broke') end");
            MsgManager.AddListener("LuaTest:action_fail", Lua().GetFunction("OnLuaTestFail"));

            // The error raised in the Lua handler propagates out of Broadcast as a LuaException
            // carrying the Lua message.
            LuaException e = Assert.Throws<LuaException>(() => MsgManager.Broadcast("LuaTest:action_fail", new Hashtable()));

            Assert.Contains("handler broke", e.Message);
            // After the error the shared state still runs calls.
            Assert.Equal("lua_cmd", Run("Echo", "lua_cmd")[0]);
        }

        [Fact]
        public void WrongArgumentTypeToWrapIsLuaError()
        {
            // pcall turns the wrap's argument checks into Lua error strings. BadSet has no pcall,
            // so its error reaches C# as an exception.
            Lua().DoString(@"
function BadCalls()
  local ok1, e1 = pcall(NetReq.New, 1, 'cmd', 2)
  local ok2, e2 = pcall(function() Reward.New().m_is_chest = 1 end)
  return ok1, e1, ok2, e2
end
function BadSet() local r = Reward.New() r.m_num = 'many' end");

            object[] ret = Run("BadCalls");
            LuaException e = Assert.Throws<LuaException>(() => Run("BadSet"));

            Assert.Equal(false, ret[0]);
            Assert.Contains("string expected, got number", (string)ret[1]);
            Assert.Equal(false, ret[2]);
            Assert.Contains("boolean expected, got number", (string)ret[3]);
            Assert.Contains("number expected, got string", e.Message);
        }
    }
}
