using System;
using LuaInterface;
using UnityEngine;

/// <summary>
/// Does tolua's part: binds the wraps, hands the script its objects, runs it.
/// </summary>
public static class Program
{
	public static void Main(string[] args)
	{
		LuaState L = new LuaState();
		LuaBinder.Bind(L);
		ParticleSystem particle = new ParticleSystem();
		L["tool"] = new AndroidTool();
		L["effect"] = new AnimationEvent();
		L["particle"] = particle;
		L.DoFile(args[0]);
		Console.WriteLine(particle.main.startColor.color);
	}
}
