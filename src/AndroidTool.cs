/*
 * Gives Lua scripts phone actions through Unity's Java bridge, plus two plain .NET helpers that
 * render a QR code and download a file. Activity and Uri supply the current activity and parsed
 * URIs that the intent-based methods build on. Send reports failure as false, while InstallNewApp
 * returns the exception message, so neither lets a Java exception reach Lua.
 */
using System;
using System.IO;
using System.Net;
using UnityEngine;
using ZXing;
using ZXing.Common;
using ZXing.QrCode;

/// <summary>
/// Phone features for Lua, reached through Unity's Android bridge.
/// </summary>
public class AndroidTool : Base
{
	public void Vibrate()
	{
		Handheld.Vibrate();
	}

	public void ChangeParticleColor(ParticleSystem system, float h, float s, float v, float a)
	{
		Color color = Color.HSVToRGB(h, s, v);
		color.a = a;
		// main is a struct copy, but in Unity its setters write through to the system, so
		// assigning startColor on the copy changes the particles.
		ParticleSystem.MainModule main = system.main;
		main.startColor = color;
	}

	public void showToast(string str)
	{
		AndroidJavaObject activity = Activity();
		// Android only lets a Toast be made on the UI thread, so the work is posted through
		// runOnUiThread instead of done here.
		activity.Call("runOnUiThread", new AndroidJavaRunnable(() =>
		{
			new AndroidJavaClass("android.widget.Toast").CallStatic<AndroidJavaObject>("makeText", activity, str, 0).Call("show");
		}));
	}

	public bool JoinQQGroup(string key)
	{
		return Send("android.intent.action.VIEW", "mqqopensdkapi://bizAgent/qm/qr?url=http%3A%2F%2Fqm.qq.com%2Fcgi-bin%2Fqm%2Fqr%3Ffrom%3Dapp%26p%3Dandroid%26k%3D" + key);
	}

	public bool JumpTaptap(string appId)
	{
		return Send("android.intent.action.VIEW", "taptap://taptap.com/app?app_id=" + appId);
	}

	public bool Email(string address)
	{
		return Send("android.intent.action.SENDTO", "mailto:" + address);
	}

	public bool ScanFile(string path)
	{
		return File.Exists(path) && Send("android.intent.action.MEDIA_SCANNER_SCAN_FILE", "file://" + Path.GetFullPath(path), "sendBroadcast");
	}

	/// <summary>
	/// url's QR code, black on white, in rows from the bottom as Texture2D.SetPixels32 takes them.
	/// </summary>
	public Color32[] CreateQRCode(string url, int width, int height)
	{
		BitMatrix matrix = new QRCodeWriter().encode(url, BarcodeFormat.QR_CODE, width, height);
		Color32[] pixels = new Color32[width * height];
		for (int i = 0; i < pixels.Length; i++)
		{
			// Pixel i sits at column i % width in row i / width counted from the bottom, so the
			// matrix row is flipped; with width 240 and height 200, i = 245 reads matrix[5, 198].
			// A set module becomes black (0), any other white.
			byte shade = matrix[i % width, height - 1 - i / width] ? (byte)0 : (byte)255;
			pixels[i] = new Color32 { r = shade, g = shade, b = shade, a = 255 };
		}
		return pixels;
	}

	public void DownFile(string url, string saveFilePath)
	{
		using (WebClient client = new WebClient())
		{
			client.DownloadFile(url, saveFilePath);
		}
	}

	/// <summary>
	/// Opens the package installer on the APK at filepath; returns "" when it started, else why not.
	/// </summary>
	public string InstallNewApp(string filepath)
	{
		if (!File.Exists(filepath))
		{
			return "no file at " + filepath;
		}
		try
		{
			AndroidJavaObject intent = new AndroidJavaObject("android.content.Intent", "android.intent.action.VIEW");
			intent.Call("setDataAndType", Uri("file://" + Path.GetFullPath(filepath)), "application/vnd.android.package-archive");
			intent.Call("addFlags", 0x10000000);
			Activity().Call("startActivity", intent);
			return "";
		}
		catch (Exception e)
		{
			return e.Message;
		}
	}

	private static AndroidJavaObject Activity()
	{
		return new AndroidJavaClass("com.unity3d.player.UnityPlayer").GetStatic<AndroidJavaObject>("currentActivity");
	}

	private static AndroidJavaObject Uri(string uri)
	{
		return new AndroidJavaClass("android.net.Uri").CallStatic<AndroidJavaObject>("parse", uri);
	}

	private static bool Send(string action, string uri, string method = "startActivity")
	{
		try
		{
			Activity().Call(method, new AndroidJavaObject("android.content.Intent", action, Uri(uri)));
			return true;
		}
		catch (Exception)
		{
			return false;
		}
	}
}
