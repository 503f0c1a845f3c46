/// <summary>
/// Exposes NetReq to Lua scripts through the ToLua binding layer. Register opens a Lua class table
/// for NetReq and attaches a constructor, six methods, a __tostring metamethod and a getter/setter
/// pair for each listed field, then closes the table. Each bound function is a static callback that
/// reads its arguments from the Lua stack, calls into NetReq, pushes any result and returns the
/// number of values it pushed. The instance methods and field accessors expect the NetReq userdata
/// at stack index 1, so Lua calls them with colon syntax or through field access. GetLastNetCost
/// and SetLastNetCost take no receiver. Every callback catches C# exceptions and passes them to
/// toluaL_exception, so failures surface as Lua errors.
/// </summary>
public class NetReqWrap
{
    /// <summary>
    /// Register must run against the LuaState before any script touches NetReq. Each RegFunction
    /// and RegVar call attaches to the class table opened by BeginClass, so all of them must stay
    /// between BeginClass and EndClass.
    /// </summary>
    public static void Register(LuaInterface.LuaState L)
    {
        // Opens the class table for NetReq and names System.Object as its base type in the
        // binding.
        L.BeginClass(typeof(NetReq), typeof(System.Object));
        // Each RegFunction maps a Lua-visible name to a static callback in this class. Scripts use
        // the quoted string, so renaming it breaks existing Lua callers even if the C# method
        // keeps its name.
        L.RegFunction("AddParam", new LuaInterface.LuaCSFunction(AddParam));
        L.RegFunction("GetParam", new LuaInterface.LuaCSFunction(GetParam));
        L.RegFunction("SetCustomParam", new LuaInterface.LuaCSFunction(SetCustomParam));
        L.RegFunction("ToUrl", new LuaInterface.LuaCSFunction(ToUrl));
        L.RegFunction("GetLastNetCost", new LuaInterface.LuaCSFunction(GetLastNetCost));
        L.RegFunction("SetLastNetCost", new LuaInterface.LuaCSFunction(SetLastNetCost));
        // Binds the constructor under the name New, so scripts create instances with NetReq.New(a,
        // b, n). _CreateNetReq accepts exactly three arguments.
        L.RegFunction("New", new LuaInterface.LuaCSFunction(_CreateNetReq));
        // Registered as the __tostring metamethod, so Lua's tostring on a NetReq userdata goes
        // through the binding library's op_ToString helper.
        L.RegFunction("__tostring", new LuaInterface.LuaCSFunction(LuaInterface.ToLua.op_ToString));
        // Each RegVar pairs a field name with a getter and a setter callback. Reading req.m_host
        // in Lua runs get_m_host, and assigning req.m_host = x runs set_m_host. Both callbacks
        // find the receiver at stack index 1, and the setter also finds the new value at index 2.
        L.RegVar("m_host", new LuaInterface.LuaCSFunction(get_m_host), new LuaInterface.LuaCSFunction(set_m_host));
        L.RegVar("m_command", new LuaInterface.LuaCSFunction(get_m_command), new LuaInterface.LuaCSFunction(set_m_command));
        L.RegVar("m_request_type", new LuaInterface.LuaCSFunction(get_m_request_type), new LuaInterface.LuaCSFunction(set_m_request_type));
        L.RegVar("m_can_abandon", new LuaInterface.LuaCSFunction(get_m_can_abandon), new LuaInterface.LuaCSFunction(set_m_can_abandon));
        L.RegVar("m_abandon_other", new LuaInterface.LuaCSFunction(get_m_abandon_other), new LuaInterface.LuaCSFunction(set_m_abandon_other));
        L.RegVar("m_abandon_by_commond", new LuaInterface.LuaCSFunction(get_m_abandon_by_commond), new LuaInterface.LuaCSFunction(set_m_abandon_by_commond));
        L.RegVar("m_url", new LuaInterface.LuaCSFunction(get_m_url), new LuaInterface.LuaCSFunction(set_m_url));
        L.RegVar("m_sync", new LuaInterface.LuaCSFunction(get_m_sync), new LuaInterface.LuaCSFunction(set_m_sync));
        L.RegVar("m_is_time_out", new LuaInterface.LuaCSFunction(get_m_is_time_out), new LuaInterface.LuaCSFunction(set_m_is_time_out));
        L.RegVar("m_err_code", new LuaInterface.LuaCSFunction(get_m_err_code), new LuaInterface.LuaCSFunction(set_m_err_code));
        L.RegVar("m_time_cost", new LuaInterface.LuaCSFunction(get_m_time_cost), new LuaInterface.LuaCSFunction(set_m_time_cost));
        L.RegVar("m_seq_num", new LuaInterface.LuaCSFunction(get_m_seq_num), new LuaInterface.LuaCSFunction(set_m_seq_num));
        L.RegVar("m_begin_time", new LuaInterface.LuaCSFunction(get_m_begin_time), new LuaInterface.LuaCSFunction(set_m_begin_time));
        L.RegVar("m_time_out", new LuaInterface.LuaCSFunction(get_m_time_out), new LuaInterface.LuaCSFunction(set_m_time_out));
        L.RegVar("m_refresh_type", new LuaInterface.LuaCSFunction(get_m_refresh_type), new LuaInterface.LuaCSFunction(set_m_refresh_type));
        L.RegVar("m_need_response", new LuaInterface.LuaCSFunction(get_m_need_response), new LuaInterface.LuaCSFunction(set_m_need_response));
        L.RegVar("m_is_login", new LuaInterface.LuaCSFunction(get_m_is_login), new LuaInterface.LuaCSFunction(set_m_is_login));
        L.RegVar("m_wait_time", new LuaInterface.LuaCSFunction(get_m_wait_time), new LuaInterface.LuaCSFunction(set_m_wait_time));
        L.RegVar("m_status", new LuaInterface.LuaCSFunction(get_m_status), new LuaInterface.LuaCSFunction(set_m_status));
        L.RegVar("isDone", new LuaInterface.LuaCSFunction(get_isDone), new LuaInterface.LuaCSFunction(set_isDone));
        L.RegVar("m_can_process_pkg", new LuaInterface.LuaCSFunction(get_m_can_process_pkg), new LuaInterface.LuaCSFunction(set_m_can_process_pkg));
        // The two list fields are exposed as whole objects. The getter pushes the List with
        // PushObject, and the setter takes the List type checked by CheckObject rather than
        // reading Lua values element by element.
        L.RegVar("m_table_data_list", new LuaInterface.LuaCSFunction(get_m_table_data_list), new LuaInterface.LuaCSFunction(set_m_table_data_list));
        L.RegVar("m_socket_response_list", new LuaInterface.LuaCSFunction(get_m_socket_response_list), new LuaInterface.LuaCSFunction(set_m_socket_response_list));
        L.RegVar("m_service_type", new LuaInterface.LuaCSFunction(get_m_service_type), new LuaInterface.LuaCSFunction(set_m_service_type));
        L.RegVar("m_is_socket", new LuaInterface.LuaCSFunction(get_m_is_socket), new LuaInterface.LuaCSFunction(set_m_is_socket));
        L.RegVar("m_uid", new LuaInterface.LuaCSFunction(get_m_uid), new LuaInterface.LuaCSFunction(set_m_uid));
        L.RegVar("m_sid", new LuaInterface.LuaCSFunction(get_m_sid), new LuaInterface.LuaCSFunction(set_m_sid));
        L.RegVar("m_msid", new LuaInterface.LuaCSFunction(get_m_msid), new LuaInterface.LuaCSFunction(set_m_msid));
        L.RegVar("m_ksid", new LuaInterface.LuaCSFunction(get_m_ksid), new LuaInterface.LuaCSFunction(set_m_ksid));
        L.RegVar("m_aid", new LuaInterface.LuaCSFunction(get_m_aid), new LuaInterface.LuaCSFunction(set_m_aid));
        L.RegVar("m_scene", new LuaInterface.LuaCSFunction(get_m_scene), new LuaInterface.LuaCSFunction(set_m_scene));
        L.RegVar("m_pos", new LuaInterface.LuaCSFunction(get_m_pos), new LuaInterface.LuaCSFunction(set_m_pos));
        L.RegVar("m_cid", new LuaInterface.LuaCSFunction(get_m_cid), new LuaInterface.LuaCSFunction(set_m_cid));
        L.RegVar("m_clv", new LuaInterface.LuaCSFunction(get_m_clv), new LuaInterface.LuaCSFunction(set_m_clv));
        // m_login_time is the only field carried through the int64 push and check calls. Every
        // other numeric field goes through int or float conversions on plain Lua numbers.
        L.RegVar("m_login_time", new LuaInterface.LuaCSFunction(get_m_login_time), new LuaInterface.LuaCSFunction(set_m_login_time));
        L.RegVar("m_cur_page", new LuaInterface.LuaCSFunction(get_m_cur_page), new LuaInterface.LuaCSFunction(set_m_cur_page));
        // Closes the NetReq class table. Registrations made after this call would not attach to
        // NetReq.
        L.EndClass();
    }

    /// <summary>
    /// Marks the method as a Lua C function callback so it can be handed to native code as a
    /// function pointer, which ahead-of-time compiled builds need for static methods used this way.
    /// The same attribute is on every callback below.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int _CreateNetReq(System.IntPtr L)
    {
        try
        {
            // lua_gettop returns the number of values on the stack. For a freshly called C
            // function this equals the number of arguments passed to NetReq.New.
            int count = LuaInterface.LuaDLL.lua_gettop(L);

            // Only the three-argument form constructs an object. NetReq.New("a", "b") or a
            // four-argument call skips this block and reaches the error below; no defaults are
            // filled in.
            if (count == 3)
            {
                string arg0 = LuaInterface.ToLua.CheckString(L, 1);
                string arg1 = LuaInterface.ToLua.CheckString(L, 2);
                // The third argument arrives as a Lua double, and the int cast truncates it toward
                // zero: 5.9 becomes 5 and -5.9 becomes -5.
                int arg2 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
                NetReq obj = new NetReq(arg0, arg1, arg2);
                // Pushes the new NetReq as userdata. Returning 1 tells Lua that one result is on
                // the stack.
                LuaInterface.ToLua.PushObject(L, obj);
                return 1;
            }

            // Any argument count other than three reaches this line, which raises a Lua error
            // naming NetReq.New.
            return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: NetReq.New");
        }
        catch (System.Exception e)
        {
            // Converts any exception thrown by the argument checks or the NetReq constructor into
            // a Lua error, so it surfaces in the calling script instead of unwinding through
            // native frames.
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    /// <summary>
    /// AddParam is an instance method. The count of 3 includes the receiver, so the Lua call
    /// req:AddParam(key, value) supplies self plus two strings. Calling it with a dot leaves out
    /// the receiver and fails the count check.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int AddParam(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 3);
            // Unlike the field accessors, the methods use CheckObject, which verifies that index 1
            // holds a NetReq before the cast runs.
            NetReq obj = (NetReq)LuaInterface.ToLua.CheckObject(L, 1, typeof(NetReq));
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            string arg1 = LuaInterface.ToLua.CheckString(L, 3);
            // Returns 0 because AddParam gives nothing back to Lua; the key/value pair is handed
            // to the C# object only.
            obj.AddParam(arg0, arg1);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    /// <summary>
    /// GetParam takes the receiver and one key, so only req:GetParam(key) passes the count check of
    /// 2.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int GetParam(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 2);
            NetReq obj = (NetReq)LuaInterface.ToLua.CheckObject(L, 1, typeof(NetReq));
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            // The result is typed as object, so ToLua.Push picks the Lua representation from the
            // value's runtime type. The field getters instead use a fixed push call for their
            // known type.
            object o = obj.GetParam(arg0);
            LuaInterface.ToLua.Push(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    /// <summary>
    /// SetCustomParam takes the receiver plus one string and returns nothing to Lua, hence the
    /// count of 2 and the return of 0.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int SetCustomParam(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 2);
            NetReq obj = (NetReq)LuaInterface.ToLua.CheckObject(L, 1, typeof(NetReq));
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            obj.SetCustomParam(arg0);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    /// <summary>
    /// ToUrl takes only the receiver, so req:ToUrl() is the only call shape that passes the count
    /// check of 1.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int ToUrl(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            NetReq obj = (NetReq)LuaInterface.ToLua.CheckObject(L, 1, typeof(NetReq));
            string o = obj.ToUrl();
            // The string from ToUrl is pushed as a Lua string, and returning 1 marks it as the
            // single result.
            LuaInterface.LuaDLL.lua_pushstring(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    /// <summary>
    /// GetLastNetCost is static. The count of 0 means it is called as NetReq.GetLastNetCost(). The
    /// form req:GetLastNetCost() would fail, because the colon adds the receiver as an argument.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int GetLastNetCost(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 0);
            long o = NetReq.GetLastNetCost();
            // The long result goes through the int64 push instead of being converted to a Lua
            // double. A double cannot hold every long exactly; for example, 9007199254740993 has
            // no exact double form.
            LuaInterface.LuaDLL.tolua_pushint64(L, o);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    /// <summary>
    /// SetLastNetCost is also static and takes one number with no receiver, as in
    /// NetReq.SetLastNetCost(1.5).
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int SetLastNetCost(System.IntPtr L)
    {
        try
        {
            LuaInterface.ToLua.CheckArgsCount(L, 1);
            // The Lua number is narrowed to float before the call, so precision beyond float range
            // is lost: 16777217 arrives as 16777216.
            float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
            NetReq.SetLastNetCost(arg0);
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e);
        }
    }

    /// <summary>
    /// Getter for m_host. The field callbacks read the receiver with ToObject rather than
    /// CheckObject, so a wrong receiver type is rejected only by the cast that follows.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_host(System.IntPtr L)
    {
        // o is declared outside the try so the catch can tell a nil receiver apart from other
        // failures.
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            // A receiver of another type makes this cast throw InvalidCastException, which is
            // reported with its own message. A nil receiver casts to null here and fails on the
            // field read instead.
            NetReq obj = (NetReq)o;
            string ret = obj.m_host;
            LuaInterface.LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            // When o is null, the error text mimics Lua's own message for indexing nil and names
            // the field. Any other failure passes the exception's message through.
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_host on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_command. It follows the same shape as get_m_host: it reads a string field,
    /// pushes it as a Lua string and returns one result.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_command(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            string ret = obj.m_command;
            LuaInterface.LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_command on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_request_type. The int is pushed with lua_pushinteger, so Lua always sees a
    /// whole number.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_request_type(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_request_type;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_request_type on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_can_abandon. The bool becomes a Lua boolean, so scripts can test it directly
    /// rather than comparing it against 0 or 1.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_can_abandon(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool ret = obj.m_can_abandon;
            LuaInterface.LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_can_abandon on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_abandon_other, a bool pushed as a Lua boolean, with one result returned.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_abandon_other(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool ret = obj.m_abandon_other;
            LuaInterface.LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_abandon_other on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_abandon_by_commond. The Lua key is the exact string passed to RegVar, spelling
    /// included, so scripts must use that name.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_abandon_by_commond(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool ret = obj.m_abandon_by_commond;
            LuaInterface.LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_abandon_by_commond on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_url. It reads the field directly and does not call ToUrl.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_url(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            string ret = obj.m_url;
            LuaInterface.LuaDLL.lua_pushstring(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_url on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_sync, a bool pushed as a Lua boolean.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_sync(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool ret = obj.m_sync;
            LuaInterface.LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_sync on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_is_time_out, a bool. It is a separate field from the float m_time_out, and the
    /// two are read and written independently.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_is_time_out(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool ret = obj.m_is_time_out;
            LuaInterface.LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_time_out on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_err_code, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_err_code(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_err_code;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_err_code on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_time_cost. lua_pushnumber widens the float to a double, so a stored 0.1f reads
    /// in Lua as about 0.100000001490116, not 0.1.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_time_cost(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            float ret = obj.m_time_cost;
            LuaInterface.LuaDLL.lua_pushnumber(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_time_cost on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_seq_num, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_seq_num(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_seq_num;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_seq_num on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_begin_time, a float widened to a Lua number when pushed, with the same float
    /// rounding visible on the Lua side.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_begin_time(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            float ret = obj.m_begin_time;
            LuaInterface.LuaDLL.lua_pushnumber(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_begin_time on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_time_out, a float. A value written from Lua comes back with float precision:
    /// setting 2.2 and reading it back gives about 2.2000000476837.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_time_out(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            float ret = obj.m_time_out;
            LuaInterface.LuaDLL.lua_pushnumber(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_time_out on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_refresh_type, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_refresh_type(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_refresh_type;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_refresh_type on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_need_response, a bool pushed as a Lua boolean.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_need_response(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool ret = obj.m_need_response;
            LuaInterface.LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_need_response on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_is_login. The field is an int and reaches Lua as a number, and in Lua a number
    /// 0 is still true in an if test, so scripts must compare against a value.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_is_login(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_is_login;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_login on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_wait_time, a float widened to a Lua number when pushed.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_wait_time(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            float ret = obj.m_wait_time;
            LuaInterface.LuaDLL.lua_pushnumber(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_wait_time on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_status, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_status(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_status;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_status on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for isDone, a bool. It is the only registered field whose Lua name lacks the m_
    /// prefix.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_isDone(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool ret = obj.isDone;
            LuaInterface.LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index isDone on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_can_process_pkg, a bool pushed as a Lua boolean.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_can_process_pkg(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool ret = obj.m_can_process_pkg;
            LuaInterface.LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_can_process_pkg on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_table_data_list. PushObject pushes the List as userdata, so Lua works with it
    /// through the bindings for that List type, not as a Lua table.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_table_data_list(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            System.Collections.Generic.List<NetReq.TableDataNode> ret = obj.m_table_data_list;
            LuaInterface.ToLua.PushObject(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_table_data_list on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_socket_response_list. Like the other list getter, it pushes the List of
    /// ClientResponse as userdata with PushObject.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_socket_response_list(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            System.Collections.Generic.List<client_netio_protocol.ClientResponse> ret = obj.m_socket_response_list;
            LuaInterface.ToLua.PushObject(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_socket_response_list on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_service_type, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_service_type(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_service_type;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_service_type on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_is_socket, a bool pushed as a Lua boolean.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_is_socket(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool ret = obj.m_is_socket;
            LuaInterface.LuaDLL.lua_pushboolean(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_socket on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_uid, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_uid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_uid;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_uid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_sid, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_sid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_sid;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_sid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_msid, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_msid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_msid;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_msid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_ksid, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_ksid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_ksid;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_ksid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_aid, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_aid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_aid;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_aid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_scene, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_scene(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_scene;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_scene on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_pos, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_pos(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_pos;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_pos on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_cid, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_cid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_cid;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_cid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_clv, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_clv(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_clv;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_clv on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_login_time. The long goes through tolua_pushint64 rather than lua_pushnumber,
    /// so it is never converted to a double on the way out.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_login_time(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            long ret = obj.m_login_time;
            LuaInterface.LuaDLL.tolua_pushint64(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_login_time on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Getter for m_cur_page, an int pushed as a Lua integer.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int get_m_cur_page(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int ret = obj.m_cur_page;
            LuaInterface.LuaDLL.lua_pushinteger(L, ret);
            return 1;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_cur_page on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_host. Lua passes the receiver at index 1 and the assigned value at index 2. The
    /// callback returns 0 because an assignment gives nothing back.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_host(System.IntPtr L)
    {
        // o is captured before the argument is read, so if o is null when an exception reaches the
        // catch, the nil-index message is reported.
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            // The value at index 2 is read before the receiver is dereferenced. With a nil
            // receiver, a valid argument is still read, and the failure then comes from the
            // assignment.
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            obj.m_host = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            // Uses the same nil-or-message choice as the getters, with this field's name in the
            // text.
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_host on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_command. It reads index 2 with CheckString and stores it, in the same order as
    /// set_m_host.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_command(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            obj.m_command = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_command on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_request_type, which takes a Lua number.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_request_type(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            // Lua numbers are doubles, so the int cast truncates toward zero: assigning 3.99
            // stores 3 and assigning -1.5 stores -1.
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_request_type = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_request_type on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_can_abandon. luaL_checkboolean reads index 2 as a boolean before it is stored.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_can_abandon(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.m_can_abandon = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_can_abandon on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_abandon_other, which reads index 2 with luaL_checkboolean.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_abandon_other(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.m_abandon_other = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_abandon_other on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_abandon_by_commond. It is reached only through the exact Lua key registered for
    /// it.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_abandon_by_commond(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.m_abandon_by_commond = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_abandon_by_commond on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_url. It stores the string as given and does not go through ToUrl.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_url(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            string arg0 = LuaInterface.ToLua.CheckString(L, 2);
            obj.m_url = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_url on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_sync, which reads a boolean from index 2.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_sync(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.m_sync = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_sync on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_is_time_out, which reads a boolean from index 2. It does not touch m_time_out.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_is_time_out(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.m_is_time_out = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_time_out on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_err_code. The Lua number is truncated to int, so 404.7 stores 404.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_err_code(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_err_code = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_err_code on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_time_cost. The double is narrowed to float, so assigning 0.1 stores the float
    /// nearest 0.1, and reading it back shows about 0.100000001490116.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_time_cost(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_time_cost = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_time_cost on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_seq_num. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_seq_num(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_seq_num = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_seq_num on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_begin_time. The double from Lua is narrowed to float, so large values lose
    /// their fractional part; for example, 16777217.5 stores 16777216.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_begin_time(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_begin_time = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_begin_time on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_time_out. The double is narrowed to float, with the same rounding as the other
    /// float fields.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_time_out(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_time_out = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_time_out on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_refresh_type. The Lua number is truncated to int.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_refresh_type(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_refresh_type = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_refresh_type on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_need_response, which reads a boolean from index 2.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_need_response(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.m_need_response = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_need_response on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_is_login. The value is read with luaL_checknumber and cast to int, so scripts
    /// assign numbers here rather than true or false.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_is_login(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_is_login = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_login on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_wait_time. The double is narrowed to float before it is stored.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_wait_time(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            float arg0 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_wait_time = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_wait_time on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_status. The Lua number is truncated toward zero, so 2.5 stores 2.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_status(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_status = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_status on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for isDone, which reads a boolean from index 2. It is registered without the m_
    /// prefix.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_isDone(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.isDone = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index isDone on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_can_process_pkg, which reads a boolean from index 2.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_can_process_pkg(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.m_can_process_pkg = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_can_process_pkg on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_table_data_list. CheckObject checks index 2 against the List of TableDataNode
    /// type before the cast, and the resulting reference is stored in the field.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_table_data_list(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            System.Collections.Generic.List<NetReq.TableDataNode> arg0 = (System.Collections.Generic.List<NetReq.TableDataNode>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<NetReq.TableDataNode>));
            obj.m_table_data_list = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_table_data_list on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_socket_response_list. CheckObject checks index 2 against the List of
    /// ClientResponse type before it is stored.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_socket_response_list(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            System.Collections.Generic.List<client_netio_protocol.ClientResponse> arg0 = (System.Collections.Generic.List<client_netio_protocol.ClientResponse>)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.Generic.List<client_netio_protocol.ClientResponse>));
            obj.m_socket_response_list = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_socket_response_list on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_service_type. The Lua number is truncated to int.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_service_type(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_service_type = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_service_type on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_is_socket, which reads a boolean from index 2.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_is_socket(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            bool arg0 = LuaInterface.LuaDLL.luaL_checkboolean(L, 2);
            obj.m_is_socket = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_is_socket on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_uid. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_uid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_uid = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_uid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_sid. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_sid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_sid = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_sid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_msid. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_msid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_msid = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_msid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_ksid. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_ksid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_ksid = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_ksid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_aid. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_aid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_aid = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_aid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_scene. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_scene(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_scene = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_scene on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_pos. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_pos(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_pos = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_pos on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_cid. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_cid(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_cid = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_cid on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_clv. The Lua number is truncated toward zero by the int cast.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_clv(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_clv = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_clv on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_login_time. tolua_checkint64 reads index 2 as a 64-bit integer directly instead
    /// of casting a double, so it matches the int64 push used by the getter.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_login_time(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            long arg0 = LuaInterface.LuaDLL.tolua_checkint64(L, 2);
            obj.m_login_time = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_login_time on a nil value" : e.Message);
        }
    }

    /// <summary>
    /// Setter for m_cur_page. The Lua number is truncated toward zero, so 1.9 stores page 1.
    /// </summary>
    [LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
    static int set_m_cur_page(System.IntPtr L)
    {
        object o = null;

        try
        {
            o = LuaInterface.ToLua.ToObject(L, 1);
            NetReq obj = (NetReq)o;
            int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
            obj.m_cur_page = arg0;
            return 0;
        }
        catch (System.Exception e)
        {
            return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index m_cur_page on a nil value" : e.Message);
        }
    }
}
