/*
 * Exposes the AndroidTool component to Lua through ToLua. Register opens a class table for
 * AndroidTool with Base as its parent, binds each Lua name to a static callback, and closes the
 * table. Each callback follows one pattern: check the exact argument count, read the receiver from
 * stack slot 1 and the remaining arguments after it, call the matching instance method, push any
 * return value, and return how many values were pushed. Exceptions are caught and handed to
 * toluaL_exception, which turns them into Lua errors so they do not escape into native code.
 */
using System;
using LuaInterface;
using UnityEngine;

public class AndroidToolWrap
{
	/// <summary>
	/// Every RegFunction call sits between BeginClass and EndClass so that it lands on the
	/// AndroidTool class table.
	/// </summary>
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(AndroidTool), typeof(Base));
		L.RegFunction("Vibrate", Vibrate);
		L.RegFunction("ChangeParticleColor", ChangeParticleColor);
		L.RegFunction("showToast", showToast);
		L.RegFunction("JoinQQGroup", JoinQQGroup);
		L.RegFunction("JumpTaptap", JumpTaptap);
		L.RegFunction("Email", Email);
		L.RegFunction("ScanFile", ScanFile);
		L.RegFunction("CreateQRCode", CreateQRCode);
		L.RegFunction("DownFile", DownFile);
		L.RegFunction("InstallNewApp", InstallNewApp);
		// Binding __eq makes Lua's == on two wrapped objects go through op_Equality instead of
		// comparing userdata identity.
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.EndClass();
	}

	/// <summary>
	/// The attribute lets this static method be handed to Lua as a LuaCSFunction. The int it
	/// returns is the number of results left on the Lua stack, which is zero here.
	/// </summary>
	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Vibrate(IntPtr L)
	{
		int result;
		try
		{
			// The count includes the receiver, so Lua calls this as tool:Vibrate() with no further
			// arguments.
			ToLua.CheckArgsCount(L, 1);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			androidTool.Vibrate();
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ChangeParticleColor(IntPtr L)
	{
		int result;
		try
		{
			// There are six slots: the receiver, a ParticleSystem, then the numbers h, s, v and a,
			// each narrowed from a Lua number to float.
			ToLua.CheckArgsCount(L, 6);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			ParticleSystem system = (ParticleSystem)ToLua.CheckObject(L, 2, typeof(ParticleSystem));
			float h = (float)LuaDLL.luaL_checknumber(L, 3);
			float s = (float)LuaDLL.luaL_checknumber(L, 4);
			float v = (float)LuaDLL.luaL_checknumber(L, 5);
			float a = (float)LuaDLL.luaL_checknumber(L, 6);
			androidTool.ChangeParticleColor(system, h, s, v, a);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int showToast(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			string str = ToLua.CheckString(L, 2);
			androidTool.showToast(str);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int JoinQQGroup(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			string str = ToLua.CheckString(L, 2);
			// Methods that return bool push it and return 1, so the Lua caller receives the
			// result.
			bool value = androidTool.JoinQQGroup(str);
			LuaDLL.lua_pushboolean(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int JumpTaptap(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			string str = ToLua.CheckString(L, 2);
			bool value = androidTool.JumpTaptap(str);
			LuaDLL.lua_pushboolean(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int Email(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			string str = ToLua.CheckString(L, 2);
			bool value = androidTool.Email(str);
			LuaDLL.lua_pushboolean(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int ScanFile(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			string str = ToLua.CheckString(L, 2);
			bool value = androidTool.ScanFile(str);
			LuaDLL.lua_pushboolean(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int CreateQRCode(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 4);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			string url = ToLua.CheckString(L, 2);
			// Casting to int truncates toward zero, so a Lua width of 256.9 becomes 256 and -1.5
			// becomes -1. The height is handled the same way.
			int width = (int)LuaDLL.luaL_checknumber(L, 3);
			int height = (int)LuaDLL.luaL_checknumber(L, 4);
			Color32[] o = androidTool.CreateQRCode(url, width, height);
			// The whole Color32 array is pushed as one value, so the callback reports a single
			// result.
			ToLua.Push(L, o);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int DownFile(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 3);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			string url = ToLua.CheckString(L, 2);
			string saveFilePath = ToLua.CheckString(L, 3);
			// DownFile has no return value here, so the callback returns 0 and Lua receives
			// nothing.
			androidTool.DownFile(url, saveFilePath);
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int InstallNewApp(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AndroidTool androidTool = (AndroidTool)ToLua.CheckObject<AndroidTool>(L, 1);
			string filepath = ToLua.CheckString(L, 2);
			string str = androidTool.InstallNewApp(filepath);
			// The string from InstallNewApp is the callback's single result.
			LuaDLL.lua_pushstring(L, str);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int op_Equality(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			// ToObject does no type check, so a value that is not a UnityEngine.Object fails the
			// cast and ends in the catch as a Lua error.
			UnityEngine.Object obj = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object obj2 = (UnityEngine.Object)ToLua.ToObject(L, 2);
			// Comparing as UnityEngine.Object uses Unity's overloaded ==, under which a destroyed
			// object compares equal to null.
			bool value = obj == obj2;
			LuaDLL.lua_pushboolean(L, value);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e);
		}
		return result;
	}
}
