/*
 * Exposes the AnimationEvent MonoBehaviour to Lua. Register binds EffectPlayEnd, Unity-style
 * equality, string conversion and an action property whose getter and setter move an Action<int>
 * between Lua and C#. Each callback returns the number of values it pushed and turns exceptions
 * into Lua errors.
 */
using System;
using LuaInterface;
using UnityEngine;

public class AnimationEventWrap
{
	public static void Register(LuaState L)
	{
		L.BeginClass(typeof(AnimationEvent), typeof(MonoBehaviour));
		L.RegFunction("EffectPlayEnd", EffectPlayEnd);
		L.RegFunction("__eq", op_Equality);
		L.RegFunction("__tostring", ToLua.op_ToString);
		L.RegVar("action", get_action, set_action);
		L.EndClass();
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int EffectPlayEnd(IntPtr L)
	{
		int result;
		try
		{
			ToLua.CheckArgsCount(L, 2);
			AnimationEvent animationEvent = (AnimationEvent)ToLua.CheckObject<AnimationEvent>(L, 1);
			// The id is truncated to int, so a Lua value of 3.7 arrives as 3.
			int id = (int)LuaDLL.luaL_checknumber(L, 2);
			animationEvent.EffectPlayEnd(id);
			result = 0;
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
			UnityEngine.Object obj = (UnityEngine.Object)ToLua.ToObject(L, 1);
			UnityEngine.Object obj2 = (UnityEngine.Object)ToLua.ToObject(L, 2);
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

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int get_action(IntPtr L)
	{
		// obj is declared outside the try so the catch can pass whatever was read, possibly null,
		// to the error helper along with the nil-index message.
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			Action<int> action = ((AnimationEvent)obj).action;
			ToLua.Push(L, action);
			result = 1;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index action on a nil value");
		}
		return result;
	}

	[MonoPInvokeCallback(typeof(LuaCSFunction))]
	private static int set_action(IntPtr L)
	{
		object obj = null;
		int result;
		try
		{
			obj = ToLua.ToObject(L, 1);
			AnimationEvent animationEvent = (AnimationEvent)obj;
			// CheckDelegate requires slot 2 to convert to Action<int>. Assigning the result
			// replaces any previous delegate rather than adding to it.
			Action<int> action = (Action<int>)ToLua.CheckDelegate<Action<int>>(L, 2);
			animationEvent.action = action;
			result = 0;
		}
		catch (Exception e)
		{
			result = LuaDLL.toluaL_exception(L, e, obj, "attempt to index action on a nil value");
		}
		return result;
	}
}
