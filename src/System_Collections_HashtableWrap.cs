/*
 * Exposes System.Collections.Hashtable to Lua scripts through static callbacks that each read
 * their arguments from the Lua stack, call the matching Hashtable member and push any result back.
 * Register ties every callback to a Lua-side name between BeginClass and EndClass. Methods take
 * the table at stack slot 1 via CheckObject, and properties read it via ToObject. Each callback
 * returns how many values it left on the stack for Lua. Every callback turns a .NET exception into
 * a Lua error through toluaL_exception instead of letting it unwind into native code.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Holds no state; all members are static and work only on the Lua state pointer passed to them.
/// </summary>
public class System_Collections_HashtableWrap
{
	/// <summary>
	/// Must run while L is open and before scripts use the type, because Lua code can reach these
	/// callbacks only through the names registered here.
	/// </summary>
	public static void Register(LuaInterface.LuaState L)
	{
		// Each RegFunction and RegVar call below attaches to the class opened here, so all of them
		// must stay between this call and EndClass.
		L.BeginClass(typeof(System.Collections.Hashtable), typeof(System.Object), null);
		L.RegFunction("get_Item", get_Item);
		L.RegFunction("set_Item", set_Item);
		L.RegFunction("CopyTo", CopyTo);
		L.RegFunction("Add", Add);
		L.RegFunction("Clear", Clear);
		L.RegFunction("Contains", Contains);
		L.RegFunction("GetEnumerator", GetEnumerator);
		L.RegFunction("Remove", Remove);
		L.RegFunction("ContainsKey", ContainsKey);
		L.RegFunction("ContainsValue", ContainsValue);
		L.RegFunction("Clone", Clone);
		L.RegFunction("GetObjectData", GetObjectData);
		L.RegFunction("Synchronized", Synchronized);
		// Lua code builds tables by calling New, which picks a Hashtable constructor overload from
		// the number and types of its arguments.
		L.RegFunction("New", _CreateSystem_Collections_Hashtable);
		// Gives Lua bracket-style access to the indexer; _this binds the _get_this and _set_this
		// pair, which do the same work as get_Item and set_Item.
		L.RegVar("this", _this, null);
		L.RegFunction("__tostring", LuaInterface.ToLua.op_ToString);
		// Properties are registered with a null setter, so only a getter is attached and the table
		// only exposes these values for reading.
		L.RegVar("Count", get_Count, null);
		L.RegVar("IsSynchronized", get_IsSynchronized, null);
		L.RegVar("SyncRoot", get_SyncRoot, null);
		L.RegVar("IsFixedSize", get_IsFixedSize, null);
		L.RegVar("IsReadOnly", get_IsReadOnly, null);
		L.RegVar("Keys", get_Keys, null);
		L.RegVar("Values", get_Values, null);
		L.EndClass();
	}

	/// <summary>
	/// Chooses the first overload whose argument count and types match, so the order of the
	/// branches decides ties between overlapping types.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _CreateSystem_Collections_Hashtable(System.IntPtr L)
	{
		try
		{
			// The number of values on the stack is taken as the argument count, because a
			// constructor call has no receiver in slot 1.
			int count = LuaInterface.LuaDLL.lua_gettop(L);

			// With no arguments the table starts empty with the library's default capacity and
			// load factor.
			if (count == 0)
			{
				System.Collections.Hashtable obj = new System.Collections.Hashtable();
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 1 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(System.Collections.IDictionary)))
			{
				// An object that implements both IDictionary and IEqualityComparer lands here
				// because this test comes before the comparer test. The new table copies the
				// entries of the source dictionary.
				System.Collections.IDictionary arg0 = (System.Collections.IDictionary)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.IDictionary));
				System.Collections.Hashtable obj = new System.Collections.Hashtable(arg0);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 1 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(System.Collections.IEqualityComparer)))
			{
				System.Collections.IEqualityComparer arg0 = (System.Collections.IEqualityComparer)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.IEqualityComparer));
				System.Collections.Hashtable obj = new System.Collections.Hashtable(arg0);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 1 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(System.Int32)))
			{
				// The Lua number is cast to int, which truncates toward zero: 3.7 gives capacity 3
				// and -2.5 gives -2. A negative capacity makes the constructor throw, and the
				// catch reports that to Lua.
				int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
				System.Collections.Hashtable obj = new System.Collections.Hashtable(arg0);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(System.Int32), typeof(System.Single)))
			{
				int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
				// The load factor arrives as a double and is narrowed to float. The library
				// rejects values outside 0.1 to 1.0, so 1.5 throws, while 0.5 gives a table that
				// grows sooner than the default would.
				float arg1 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
				System.Collections.Hashtable obj = new System.Collections.Hashtable(arg0, arg1);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(System.Int32), typeof(System.Collections.IEqualityComparer)))
			{
				int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
				// A capacity paired with a custom comparer lets the comparer decide hashing and
				// key equality for every later lookup.
				System.Collections.IEqualityComparer arg1 = (System.Collections.IEqualityComparer)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.IEqualityComparer));
				System.Collections.Hashtable obj = new System.Collections.Hashtable(arg0, arg1);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(System.Collections.IDictionary), typeof(System.Single)))
			{
				System.Collections.IDictionary arg0 = (System.Collections.IDictionary)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.IDictionary));
				float arg1 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
				System.Collections.Hashtable obj = new System.Collections.Hashtable(arg0, arg1);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 2 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(System.Collections.IDictionary), typeof(System.Collections.IEqualityComparer)))
			{
				System.Collections.IDictionary arg0 = (System.Collections.IDictionary)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.IDictionary));
				System.Collections.IEqualityComparer arg1 = (System.Collections.IEqualityComparer)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Collections.IEqualityComparer));
				System.Collections.Hashtable obj = new System.Collections.Hashtable(arg0, arg1);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 3 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(System.Int32), typeof(System.Single), typeof(System.Collections.IEqualityComparer)))
			{
				int arg0 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 1);
				float arg1 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
				System.Collections.IEqualityComparer arg2 = (System.Collections.IEqualityComparer)LuaInterface.ToLua.CheckObject(L, 3, typeof(System.Collections.IEqualityComparer));
				System.Collections.Hashtable obj = new System.Collections.Hashtable(arg0, arg1, arg2);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			else if (count == 3 && LuaInterface.TypeChecker.CheckTypes(L, 1, typeof(System.Collections.IDictionary), typeof(System.Single), typeof(System.Collections.IEqualityComparer)))
			{
				// With all three arguments, the entries are copied from the dictionary using the
				// given load factor and comparer.
				System.Collections.IDictionary arg0 = (System.Collections.IDictionary)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.IDictionary));
				float arg1 = (float)LuaInterface.LuaDLL.luaL_checknumber(L, 2);
				System.Collections.IEqualityComparer arg2 = (System.Collections.IEqualityComparer)LuaInterface.ToLua.CheckObject(L, 3, typeof(System.Collections.IEqualityComparer));
				System.Collections.Hashtable obj = new System.Collections.Hashtable(arg0, arg1, arg2);
				LuaInterface.ToLua.PushObject(L, obj);
				return 1;
			}
			// Reached when no branch matched, such as four arguments, or a lone string that is
			// neither a number nor one of the interface types.
			return LuaInterface.LuaDLL.luaL_throw(L, "invalid arguments to ctor method: System.Collections.Hashtable.New");
		}
		catch (Exception e)
		{
			// Exceptions from the constructors, such as bad capacity or load factor, become Lua
			// errors instead of crossing into native code.
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Getter half of the "this" binding; it needs exactly the table and a key.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _get_this(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			// The Hashtable indexer gives null for a key that is absent rather than throwing, so a
			// missing entry is not an error here.
			System.Object o = __cs_this[arg0];
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _set_this(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			System.Object arg1 = LuaInterface.ToLua.ToVarObject(L, 3);
			// Assigning through the indexer overwrites an existing key and adds a missing one,
			// unlike Add. A key that converts to null throws.
			__cs_this[arg0] = arg1;
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	/// <summary>
	/// Wrapper registered as "this" that hands the accessor pair to the binding helper.
	/// </summary>
	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int _this(System.IntPtr L)
	{
		try
		{
			// Copies the value in slot 1 to the top of the stack so tolua_bindthis works on that
			// copy together with _get_this and _set_this; the single return counts the value that
			// call leaves on top.
			LuaInterface.LuaDLL.lua_pushvalue(L, 1);
			LuaInterface.LuaDLL.tolua_bindthis(L, _get_this, _set_this);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_Item(System.IntPtr L)
	{
		try
		{
			// Requires exactly two values, the table and the key, so a call with extra arguments
			// fails before any lookup.
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			// The key is converted with ToVarObject, so any Lua value can serve as a key. Lookup
			// uses the table's comparer, or the key's Equals and GetHashCode when there is none.
			System.Object o = __cs_this[arg0];
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int set_Item(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			System.Object arg1 = LuaInterface.ToLua.ToVarObject(L, 3);
			// Returns 0 because an assignment gives nothing back to Lua.
			__cs_this[arg0] = arg1;
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int CopyTo(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			// The destination must already be a .NET Array; a Lua table does not pass this
			// CheckObject test.
			System.Array arg0 = (System.Array)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Array));
			// Entries are written as DictionaryEntry values starting at this index. For a table of
			// 3 entries and an array of length 5, index 2 fills slots 2 to 4, while index 3 leaves
			// too little room and throws.
			int arg1 = (int)LuaInterface.LuaDLL.luaL_checknumber(L, 3);
			__cs_this.CopyTo(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Add(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			System.Object arg1 = LuaInterface.ToLua.ToVarObject(L, 3);
			// Add throws when the key is already present, so Lua code that wants to replace a
			// value should use set_Item instead.
			__cs_this.Add(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Clear(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			// Removes every entry but keeps the same table object, so other Lua references to it
			// see the emptied table.
			__cs_this.Clear();
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Contains(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			// For Hashtable, Contains tests keys, not values, so it answers the same as
			// ContainsKey.
			bool o = __cs_this.Contains(arg0);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetEnumerator(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			// The enumerator yields key-value pairs in no set order. Changing the table while it
			// is in use invalidates it, and its next MoveNext throws.
			System.Collections.IDictionaryEnumerator o = __cs_this.GetEnumerator();
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Remove(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			// Removing a key that is absent does nothing and raises no error.
			__cs_this.Remove(arg0);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ContainsKey(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			// The result becomes a Lua boolean, so Lua sees true or false rather than a wrapped
			// object.
			bool o = __cs_this.ContainsKey(arg0);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int ContainsValue(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 2);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Object arg0 = LuaInterface.ToLua.ToVarObject(L, 2);
			// Looking for a value means scanning every entry, so it takes time in proportion to
			// the table size, unlike a key lookup.
			bool o = __cs_this.ContainsValue(arg0);
			LuaInterface.LuaDLL.lua_pushboolean(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Clone(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			// Clone makes a shallow copy: the new table has its own entries, but keys and values
			// still refer to the same objects as the source.
			System.Object o = __cs_this.Clone();
			LuaInterface.ToLua.Push(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int GetObjectData(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 3);
			System.Collections.Hashtable __cs_this = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			System.Runtime.Serialization.SerializationInfo arg0 = (System.Runtime.Serialization.SerializationInfo)LuaInterface.ToLua.CheckObject(L, 2, typeof(System.Runtime.Serialization.SerializationInfo));
			// The StreamingContext value must already be wrapped as a .NET object on the stack for
			// CheckObject to accept it.
			System.Runtime.Serialization.StreamingContext arg1 = (System.Runtime.Serialization.StreamingContext)LuaInterface.ToLua.CheckObject(L, 3, typeof(System.Runtime.Serialization.StreamingContext));
			__cs_this.GetObjectData(arg0, arg1);
			return 0;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int Synchronized(System.IntPtr L)
	{
		try
		{
			LuaInterface.ToLua.CheckArgsCount(L, 1);
			// Static method, so the table is the only argument and sits in slot 1 instead of
			// acting as a receiver.
			System.Collections.Hashtable arg0 = (System.Collections.Hashtable)LuaInterface.ToLua.CheckObject(L, 1, typeof(System.Collections.Hashtable));
			// Returns a wrapper that serializes access to the given table, which keeps holding the
			// data; writes through either object are visible through both.
			System.Collections.Hashtable o = System.Collections.Hashtable.Synchronized(arg0);
			LuaInterface.ToLua.PushObject(L, o);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_Count(System.IntPtr L)
	{
		// Declared outside the try block so the catch can tell a nil receiver apart from other
		// failures.
		object o = null;

		try
		{
			// ToObject does not check the type; a non-Hashtable receiver fails at the cast below,
			// and the catch then reports that cast exception's message.
			o = LuaInterface.ToLua.ToObject(L, 1);
			System.Collections.Hashtable obj = (System.Collections.Hashtable)o;
			System.Int32 ret = obj.Count;
			LuaInterface.LuaDLL.lua_pushinteger(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			// When the receiver was nil, Lua gets a message naming the property instead of the raw
			// exception text.
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index Count on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_IsSynchronized(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			System.Collections.Hashtable obj = (System.Collections.Hashtable)o;
			System.Boolean ret = obj.IsSynchronized;
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index IsSynchronized on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_SyncRoot(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			System.Collections.Hashtable obj = (System.Collections.Hashtable)o;
			// SyncRoot is the object to lock on when coordinating access to the table from several
			// threads.
			System.Object ret = obj.SyncRoot;
			LuaInterface.ToLua.Push(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index SyncRoot on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_IsFixedSize(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			System.Collections.Hashtable obj = (System.Collections.Hashtable)o;
			System.Boolean ret = obj.IsFixedSize;
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index IsFixedSize on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_IsReadOnly(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			System.Collections.Hashtable obj = (System.Collections.Hashtable)o;
			// The value comes straight from the Hashtable instance and is returned as a Lua
			// boolean.
			System.Boolean ret = obj.IsReadOnly;
			LuaInterface.LuaDLL.lua_pushboolean(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index IsReadOnly on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_Keys(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			System.Collections.Hashtable obj = (System.Collections.Hashtable)o;
			// Keys is a live view of the table, so entries added or removed later show up through
			// the same collection object.
			System.Collections.ICollection ret = obj.Keys;
			LuaInterface.ToLua.PushObject(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index Keys on a nil value" : e.Message);
		}
	}

	[LuaInterface.MonoPInvokeCallbackAttribute(typeof(LuaInterface.LuaCSFunction))]
	static int get_Values(System.IntPtr L)
	{
		object o = null;

		try
		{
			o = LuaInterface.ToLua.ToObject(L, 1);
			System.Collections.Hashtable obj = (System.Collections.Hashtable)o;
			// Values is also a live view, and it lists the values in the same order that Keys
			// lists their keys.
			System.Collections.ICollection ret = obj.Values;
			LuaInterface.ToLua.PushObject(L, ret);
			return 1;
		}
		catch (Exception e)
		{
			return LuaInterface.LuaDLL.toluaL_exception(L, e, o == null ? "attempt to index Values on a nil value" : e.Message);
		}
	}
}
