/*
 * Runs Lua chunks against a LuaState set up as Program sets it up, and checks each call by what
 * the stubs print, what the objects hold or what the call returns. The constructor binds the
 * wraps, hands the script tool, effect and particle, and redirects Console so the printed Java
 * calls land in console. xUnit builds a new instance for each test, so every test starts with a
 * fresh state and an empty console.
 */
using System;
using System.IO;
using System.Linq;
using LuaInterface;
using UnityEngine;
using Xunit;
using ZXing;

public class LuaTests
{
	private readonly LuaState L = new LuaState();
	private readonly ParticleSystem particle = new ParticleSystem();
	private readonly StringWriter console = new StringWriter();

	public LuaTests()
	{
		LuaBinder.Bind(L);
		L["tool"] = new AndroidTool();
		L["effect"] = new AnimationEvent();
		L["particle"] = particle;
		Console.SetOut(console);
	}

	[Theory]
	[InlineData("tool:Vibrate()", "Handheld.Vibrate()")]
	[InlineData("tool:showToast('saved')", "Toast.makeText(com.unity3d.player.UnityPlayer.currentActivity, saved, 0).show()")]
	[InlineData("assert(tool:JoinQQGroup('x'))", "Intent(android.intent.action.VIEW, android.net.Uri.parse(mqqopensdkapi://bizAgent/qm/qr?url=http%3A%2F%2Fqm.qq.com%2Fcgi-bin%2Fqm%2Fqr%3Ffrom%3Dapp%26p%3Dandroid%26k%3Dx)))")]
	[InlineData("assert(tool:JumpTaptap('x'))", "Intent(android.intent.action.VIEW, android.net.Uri.parse(taptap://taptap.com/app?app_id=x)))")]
	[InlineData("assert(tool:Email('x'))", "Intent(android.intent.action.SENDTO, android.net.Uri.parse(mailto:x)))")]
	public void CallsReachThePhone(string chunk, string printed)
	{
		L.DoString<object>(chunk);
		Assert.Contains(printed, console.ToString());
	}

	[Fact]
	public void ChangeParticleColorSetsTheStartColour()
	{
		L.DoString<object>("tool:ChangeParticleColor(particle, 1/3, 1, 0.5, 0.25)");
		Assert.Equal("RGBA(0.000, 0.500, 0.000, 0.250)", particle.main.startColor.color.ToString());
	}

	[Fact]
	public void ScanFileBroadcastsAFileThatExists()
	{
		string path = Path.GetTempFileName();
		L["path"] = path;
		L.DoString<object>("assert(tool:ScanFile(path) and not tool:ScanFile(path .. 'x'))");
		Assert.Contains("sendBroadcast(android.content.Intent(android.intent.action.MEDIA_SCANNER_SCAN_FILE, android.net.Uri.parse(file://" + path + ")))", console.ToString());
	}

	[Fact]
	public void CreateQRCodeDrawsTheUrl()
	{
		// Lua passes 240.9, but the result is decoded at width 240, so the width is expected to
		// arrive truncated to 240.
		Color32[] pixels = L.DoString<Color32[]>("return tool:CreateQRCode('https://example.com/game', 240.9, 200)");
		// Every pixel has r = g = b, so the red byte alone gives the Gray8 buffer.
		byte[] shades = pixels.Select((Color32 pixel) => pixel.r).ToArray();
		Result result = new BarcodeReaderGeneric().Decode(shades, 240, 200, RGBLuminanceSource.BitmapFormat.Gray8);
		Assert.Equal("https://example.com/game", result.Text);
	}

	[Fact]
	public void DownFileCopiesTheUrlToThePath()
	{
		string path = Path.GetTempFileName();
		File.WriteAllText(path, "apk");
		L["path"] = path;
		L.DoString<object>("tool:DownFile('file://' .. path, path .. 'x')");
		Assert.Equal("apk", File.ReadAllText(path + "x"));
	}

	[Fact]
	public void InstallNewAppOpensTheInstallerOrSaysWhyNot()
	{
		string path = Path.GetTempFileName();
		L["path"] = path;
		Assert.Equal("", L.DoString<string>("return tool:InstallNewApp(path)"));
		Assert.Contains("setDataAndType(android.net.Uri.parse(file://" + path + "), application/vnd.android.package-archive)", console.ToString());
		Assert.Contains("currentActivity.startActivity(android.content.Intent(android.intent.action.VIEW))", console.ToString());
		// Appending x names a file that does not exist, so InstallNewApp returns its no-file
		// message, which contains that path.
		Assert.Contains(path + "x", L.DoString<string>("return tool:InstallNewApp(path .. 'x')"));
	}

	[Fact]
	public void EffectPlayEndCallsTheActionWithTheId()
	{
		// The test expects 3.7 to reach the Action<int> as 3, read back by ToObject as the double
		// 3.0.
		Assert.Equal(3.0, L.DoString<double>("assert(effect.action == nil) local got; effect.action = function(id) got = id end; effect:EffectPlayEnd(3.7) return got"));
	}

	[Fact]
	public void ObjectsCompareAndPrintThroughTheirClass()
	{
		// same is a second userdata over the same object, so tool == same is expected to hold
		// through the class rather than by identity.
		L["same"] = L.DoString<object>("return tool");
		Assert.Equal("AndroidTool false true", L.DoString<string>("return tostring(tool) .. ' ' .. tostring(tool == effect) .. ' ' .. tostring(tool == same)"));
	}

	[Theory]
	[InlineData("tool.Vibrate()", "0 arguments given where 1 are expected")]
	[InlineData("tool:CreateQRCode('x', 'y', 3)", "bad argument #3 (number expected, got string)")]
	[InlineData("tool:showToast({})", "bad argument #2 (String expected, got table)")]
	[InlineData("effect.action = 1", "bad argument #2 (function expected, got number)")]
	[InlineData("tool.nothing = 1", "no field nothing")]
	[InlineData("effect.action = function() error('boom') end effect:EffectPlayEnd(1)", "boom")]
	public void WrongCallsAreLuaErrorsThatPcallCatches(string chunk, string message)
	{
		// error with level 2 puts a position before the message, so only the end is compared.
		Assert.EndsWith(message, L.DoString<string>("local ok, e = pcall(function() " + chunk + " end) assert(not ok) return e"));
	}
}
