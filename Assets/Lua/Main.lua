-- Entry script of the main Lua state: LuaManager runs this file, then calls Main().

function Main()
end

-- MainLua.LoadBasePkg (from Manager.ManagerInit): loads the base package's modules; this build
-- ships none.
function LoadBasePkg()
end
