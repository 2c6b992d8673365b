// Stand-in for Unity's UnityEngine, which is not rebuilt: only the members that the game's code calls.
// No Android device runs here either, so each Java call is written to the console and returns a stand-in.
using System;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
	}

	public class MonoBehaviour : Object
	{
	}

	public static class Handheld
	{
		public static void Vibrate()
		{
			// Only writes the call to the console; Unity's Handheld.Vibrate makes the device
			// vibrate.
			Console.WriteLine("Handheld.Vibrate()");
		}
	}

	public struct Color
	{
		public float r, g, b, a;

		public static Color HSVToRGB(float H, float S, float V)
		{
			Func<float, float> channel = (float n) =>
			{
				float k = (n + H * 6f) % 6f;
				return V - V * S * Math.Clamp(Math.Min(k, 4f - k), 0f, 1f);
			};
			return new Color { r = channel(5f), g = channel(3f), b = channel(1f), a = 1f };
		}

		public override string ToString()
		{
			return FormattableString.Invariant($"RGBA({r:F3}, {g:F3}, {b:F3}, {a:F3})");
		}
	}

	public struct Color32
	{
		public byte r, g, b, a;
	}

	public class ParticleSystem : Object
	{
		private MinMaxGradient startColor;

		public MainModule main
		{
			get { return new MainModule { system = this }; }
		}

		public struct MainModule
		{
			internal ParticleSystem system;

			public MinMaxGradient startColor
			{
				get { return system.startColor; }
				set { system.startColor = value; }
			}
		}

		public struct MinMaxGradient
		{
			public Color color;

			public static implicit operator MinMaxGradient(Color color)
			{
				return new MinMaxGradient { color = color };
			}
		}
	}

	public delegate void AndroidJavaRunnable();

	public class AndroidJavaObject
	{
		private string made;

		public AndroidJavaObject(string className, params object[] args)
		{
			made = args.Length == 0 ? className : className + "(" + string.Join(", ", args) + ")";
		}

		public override string ToString()
		{
			return made;
		}

		public void Call(string methodName, params object[] args)
		{
			Call<object>(methodName, args);
		}

		public T Call<T>(string methodName, params object[] args)
		{
			return Send<T>(methodName + "(" + string.Join(", ", args) + ")", args);
		}

		public T CallStatic<T>(string methodName, params object[] args)
		{
			return Call<T>(methodName, args);
		}

		public T GetStatic<T>(string fieldName)
		{
			return Send<T>(fieldName);
		}

		/// <summary>
		/// Writes the call to the console instead of reaching Java, and runs each
		/// AndroidJavaRunnable argument at once on the calling thread, where Unity passes it to
		/// Java as a Runnable.
		/// </summary>
		private T Send<T>(string call, params object[] args)
		{
			string text = made + "." + call;
			Console.WriteLine(text);
			foreach (AndroidJavaRunnable runnable in args.OfType<AndroidJavaRunnable>())
			{
				runnable();
			}
			return typeof(T) == typeof(AndroidJavaObject) ? (T)(object)new AndroidJavaObject(text) : default(T);
		}
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className)
		{
		}
	}
}
