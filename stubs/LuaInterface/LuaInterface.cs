// Stand-in for tolua#'s LuaInterface, which no registry serves: the members that its callers use, over KeraLua.
using System;
using System.Collections.Generic;
using System.Runtime.InteropServices;
using KeraLua;

namespace LuaInterface
{
	public delegate int LuaCSFunction(IntPtr L);

	public class MonoPInvokeCallbackAttribute : Attribute
	{
		public MonoPInvokeCallbackAttribute(Type type)
		{
		}
	}

	public class LuaException : Exception
	{
		public LuaException(string message) : base(message)
		{
		}
	}

	public class LuaState
	{
		/// <summary>
		/// wrap raises a wrapped function's (false, message) as a Lua error; class routes fields to get and set.
		/// </summary>
		private const string Prelude = @"local function check(ok, ...) if ok then return ... end error((...), 2) end
return function(f) return function(...) return check(f(...)) end end, function(c, get, set)
	c.__index = function(o, k) if get[k] then return get[k](o) end return c[k] end
	c.__newindex = function(o, k, v) if not set[k] then error('no field ' .. k, 2) end set[k](o, v) end
end";
		private readonly Lua lua = new Lua();
		/// <summary>
		/// Keeps the delegates handed to Lua from the GC.
		/// </summary>
		private readonly List<LuaFunction> functions = new List<LuaFunction>();

		public LuaState()
		{
			ToLua.Call(lua, lua.LoadString(Prelude), 0, 2);
			lua.SetField((int)LuaRegistry.Index, "tolua_class");
			lua.SetField((int)LuaRegistry.Index, "tolua_wrap");
		}

		/// <summary>
		/// This stub only sets values and treats name as a single global; tolua#'s indexer also
		/// reads them and follows dotted paths into nested tables.
		/// </summary>
		public object this[string name]
		{
			set
			{
				ToLua.Push(lua.Handle, value);
				lua.SetGlobal(name);
			}
		}

		/// <summary>
		/// Leaves class, the class table, its getters and setters on the stack for EndClass.
		/// </summary>
		public void BeginClass(Type type, Type baseType)
		{
			lua.GetField(LuaRegistry.Index, "tolua_class");
			lua.NewMetaTable(type.FullName);
			lua.PushCopy(-1);
			lua.SetGlobal(type.Name);
			lua.NewTable();
			lua.NewTable();
		}

		public void RegFunction(string name, LuaCSFunction fn)
		{
			Push(fn);
			lua.SetField(-4, name);
		}

		public void RegVar(string name, LuaCSFunction get, LuaCSFunction set)
		{
			Push(get);
			lua.SetField(-3, name);
			Push(set);
			lua.SetField(-2, name);
		}

		public void EndClass()
		{
			lua.Call(3, 0);
		}

		/// <summary>
		/// fileName is opened as a plain path here, while tolua# looks it up through its own file
		/// search paths.
		/// </summary>
		public void DoFile(string fileName)
		{
			ToLua.Call(lua, lua.LoadFile(fileName), 0, 0);
		}

		public T DoString<T>(string chunk)
		{
			ToLua.Call(lua, lua.LoadString(chunk), 0, 1);
			T result = (T)ToLua.ToObject(lua.Handle, -1);
			lua.Pop(1);
			return result;
		}

		/// <summary>
		/// Pushes fn, wrapped to return true and its results, or false and the message of a negative count.
		/// </summary>
		private void Push(LuaCSFunction fn)
		{
			LuaFunction function = (IntPtr L) =>
			{
				int count = fn(L);
				Lua state = Lua.FromIntPtr(L);
				state.PushBoolean(count >= 0);
				state.Insert(count < 0 ? -2 : -1 - count);
				return count < 0 ? 2 : count + 1;
			};
			functions.Add(function);
			lua.GetField(LuaRegistry.Index, "tolua_wrap");
			lua.PushCFunction(function);
			lua.Call(1, 1);
		}
	}

	public static class LuaDLL
	{
		public static double luaL_checknumber(IntPtr L, int stackPos)
		{
			Lua lua = Lua.FromIntPtr(L);
			if (!lua.IsNumber(stackPos))
			{
				throw ToLua.ArgError(L, stackPos, "number");
			}
			return lua.ToNumber(stackPos);
		}

		public static void lua_pushboolean(IntPtr L, bool value)
		{
			Lua.FromIntPtr(L).PushBoolean(value);
		}

		public static void lua_pushstring(IntPtr L, string str)
		{
			Lua.FromIntPtr(L).PushString(str);
		}

		public static int toluaL_exception(IntPtr L, Exception e)
		{
			Lua.FromIntPtr(L).PushString(e.Message);
			return -1;
		}

		public static int toluaL_exception(IntPtr L, Exception e, object obj, string msg)
		{
			return toluaL_exception(L, obj == null ? new LuaException(msg) : e);
		}
	}

	public static class ToLua
	{
		public static void CheckArgsCount(IntPtr L, int count)
		{
			int top = Lua.FromIntPtr(L).GetTop();
			if (top != count)
			{
				throw new LuaException(string.Format("{0} arguments given where {1} are expected", top, count));
			}
		}

		public static object CheckObject<T>(IntPtr L, int stackPos)
		{
			return CheckObject(L, stackPos, typeof(T));
		}

		public static object CheckObject(IntPtr L, int stackPos, Type type)
		{
			object obj = ToObject(L, stackPos);
			if (!Lua.FromIntPtr(L).IsNil(stackPos) && !type.IsInstanceOfType(obj))
			{
				throw ArgError(L, stackPos, type.Name);
			}
			return obj;
		}

		public static string CheckString(IntPtr L, int stackPos)
		{
			return (string)CheckObject(L, stackPos, typeof(string));
		}

		/// <summary>
		/// Whatever T is, this stub returns an Action&lt;int&gt; that calls the Lua function
		/// through the main Lua state; tolua# builds a delegate of type T.
		/// </summary>
		public static object CheckDelegate<T>(IntPtr L, int stackPos)
		{
			Lua lua = Lua.FromIntPtr(L);
			if (lua.IsNil(stackPos))
			{
				return null;
			}
			if (!lua.IsFunction(stackPos))
			{
				throw ArgError(L, stackPos, "function");
			}
			lua.PushCopy(stackPos);
			int reference = lua.Ref(LuaRegistry.Index);
			Lua main = lua.MainThread;
			return new Action<int>((int arg) =>
			{
				main.RawGetInteger(LuaRegistry.Index, reference);
				main.PushInteger(arg);
				Call(main, LuaStatus.OK, 1, 0);
			});
		}

		public static object ToObject(IntPtr L, int stackPos)
		{
			Lua lua = Lua.FromIntPtr(L);
			switch (lua.Type(stackPos))
			{
				case LuaType.UserData:
					return GCHandle.FromIntPtr(Marshal.ReadIntPtr(lua.ToUserData(stackPos))).Target;
				case LuaType.Number:
					return lua.ToNumber(stackPos);
				case LuaType.String:
					return lua.ToString(stackPos, false);
				case LuaType.Boolean:
					return lua.ToBoolean(stackPos);
			}
			return null;
		}

		public static void Push(IntPtr L, object obj)
		{
			Lua lua = Lua.FromIntPtr(L);
			if (obj == null || obj is string)
			{
				lua.PushString((string)obj);
				return;
			}
			Marshal.WriteIntPtr(lua.NewUserData(IntPtr.Size), GCHandle.ToIntPtr(GCHandle.Alloc(obj)));
			for (Type type = obj.GetType(); type != null; type = type.BaseType)
			{
				if (lua.GetMetaTable(type.FullName) != LuaType.Nil)
				{
					lua.SetMetaTable(-2);
					return;
				}
				lua.Pop(1);
			}
		}

		public static int op_ToString(IntPtr L)
		{
			Lua.FromIntPtr(L).PushString(ToObject(L, 1)?.ToString());
			return 1;
		}

		internal static LuaException ArgError(IntPtr L, int stackPos, string expected)
		{
			return new LuaException(string.Format("bad argument #{0} ({1} expected, got {2})", stackPos, expected, Lua.FromIntPtr(L).TypeName(stackPos)));
		}

		internal static void Call(Lua lua, LuaStatus status, int args, int results)
		{
			if (status == LuaStatus.OK)
			{
				status = lua.PCall(args, results, 0);
			}
			if (status != LuaStatus.OK)
			{
				string message = lua.ToString(-1, false);
				lua.Pop(1);
				throw new LuaException(message);
			}
		}
	}
}
