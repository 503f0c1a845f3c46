-- Entry script of the main Lua state: LuaManager runs this file, then calls Main().

function Main()
end

-- MainLua.LoadBasePkg (from Manager.ManagerInit): loads the base package's modules; this build
-- ships none.
function LoadBasePkg()
end

-- Coroutines waiting on a LuaWaitSeconds slot; LuaWaitSeconds calls CheckCoroutine(slot) when the
-- slot's time is up, which resumes the coroutine kept there.
waiting = {}
function CheckCoroutine(slot)
	local co = waiting[slot]
	if co then
		waiting[slot] = nil
		coroutine.resume(co)
	end
end
