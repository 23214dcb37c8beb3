// Stand-in for the Unity engine's value types, input, screen, randomness, logging and placeholder assets.
// Input is set by the console player; sound, links and logs are printed instead of played or shown.
using System;
using System.Globalization;

namespace UnityEngine
{
	/// <summary>
	/// Both vector types turn into each other implicitly: a Vector2 gains a z of 0, and a Vector3
	/// loses its z.
	/// </summary>
	public enum KeyCode { None, Escape }

	public enum RuntimePlatform { WindowsEditor, Android }

	public struct Vector2
	{
		public float x, y;

		public Vector2(float x, float y) { this.x = x; this.y = y; }

		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public override string ToString() { return "(" + F(x) + ", " + F(y) + ")"; }
		internal static string F(float f) { return f.ToString("0.0", CultureInfo.InvariantCulture); }
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator *(Vector3 a, float f) { return new Vector3(a.x * f, a.y * f, a.z * f); }
		public static Vector3 operator *(float f, Vector3 a) { return a * f; }
		public override string ToString() { return "(" + Vector2.F(x) + ", " + Vector2.F(y) + ", " + Vector2.F(z) + ")"; }
	}

	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
	}

	public struct Color
	{
		public float r, g, b, a;

		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color black { get { return new Color(0f, 0f, 0f); } }
		public static Color white { get { return new Color(1f, 1f, 1f); } }
		public override string ToString() { return "RGBA(" + r.ToString("0.000", CultureInfo.InvariantCulture) + ", " + g.ToString("0.000", CultureInfo.InvariantCulture) + ", " + b.ToString("0.000", CultureInfo.InvariantCulture) + ", " + a.ToString("0.000", CultureInfo.InvariantCulture) + ")"; }
	}

	public static class Random
	{
		static System.Random random = new System.Random();

		public static void InitState(int seed) { random = new System.Random(seed); }

		public static int Range(int min, int max) { return max <= min ? min : random.Next(min, max); }

		/// <summary>
		/// Unity's float Range can return max itself; this one adds a NextDouble fraction, which is
		/// always below 1, so it never returns max when max is above min.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }

		public static Vector3 insideUnitSphere
		{
			get
			{
				while (true)
				{
					Vector3 v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
					if (v.x * v.x + v.y * v.y + v.z * v.z <= 1f) return v;
				}
			}
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("error: " + message); }
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed at 768 by 1280 in this stub, unlike Unity, which reports the real screen size.
		/// </summary>
		public static int width { get { return 768; } }
		public static int height { get { return 1280; } }
	}

	/// <summary>One finger, given as the mouse; the player presses, moves and releases it.</summary>
	public static class Input
	{
		static bool held, released, back;

		/// <summary>
		/// Always 0 in this stub, unlike Unity, which counts the fingers on the screen.
		/// </summary>
		public static int touchCount { get { return 0; } }
		public static Vector3 mousePosition;

		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && released; }
		public static bool GetKeyDown(KeyCode key) { return key == KeyCode.Escape && back; }

		public static void Touch(float x, float y)
		{
			held = true;
			mousePosition = new Vector3(x, y, 0f);
		}

		public static void Release()
		{
			held = false;
			released = true;
		}

		public static void Back() { back = true; }

		internal static void EndFrame()
		{
			released = false;
			back = false;
		}

		internal static void Clear()
		{
			held = false;
			EndFrame();
		}
	}

	public static class Application
	{
		/// <summary>
		/// Always Android in this stub, unlike Unity, which reports the platform the game runs on.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static void LoadLevel(string name) { Engine.LoadLater(name); }
		public static void Quit() { Engine.quit = true; }
		/// <summary>
		/// Prints the address instead of opening it as Unity's OpenURL does.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("open url: " + url); }
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class Texture : Object
	{
		public Texture(string name) { this.name = name; }
	}

	public class Texture2D : Texture
	{
		public Texture2D(string name) : base(name) { }
	}

	public class Font : Object
	{
		public Font(string name) { this.name = name; }
	}

	public class Material : Object
	{
		public int renderQueue;
		public Material(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		/// <summary>
		/// Prints the clip's name and ignores volume, where Unity plays the sound.
		/// </summary>
		public void PlayOneShot(AudioClip clip, float volume) { Console.WriteLine("sound: " + (clip ? clip.name : "none")); }
	}

	/// <summary>There are no clips: Play records the clip's name and nothing moves.</summary>
	public class Animation : Behaviour
	{
		public string clip;
		public bool isPlaying;

		public void Play(string name)
		{
			clip = name;
			isPlaying = true;
		}

		public void Stop() { isPlaying = false; }
	}

	/// <summary>A box of size, scaled by the world scale; see Engine for the trigger messages.</summary>
	public class Collider : Behaviour
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}

	/// <summary>Marks a moving collider: trigger messages need one on either object, as in Unity.</summary>
	public class Rigidbody : Component
	{
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	/// <summary>There is no web here: a request finishes at once with no data.</summary>
	public class WWW : IDisposable
	{
		public string url;

		public WWW(string url) { this.url = url; }
		public void Dispose() { }
	}

	/// <summary>Only java.util.Locale.getDefault().getCountry() is answered, with the region of LANG.</summary>
	public class AndroidJavaObject : IDisposable
	{
		protected readonly string className;

		public AndroidJavaObject(string className) { this.className = className; }

		public T Call<T>(string method, params object[] args)
		{
			if (className == "java.util.Locale" && method == "getCountry") return (T)(object)Country();
			throw new NotSupportedException(className + "." + method + " is not on this phone");
		}

		public T CallStatic<T>(string method, params object[] args)
		{
			if (className == "java.util.Locale" && method == "getDefault") return (T)(object)new AndroidJavaObject(className);
			throw new NotSupportedException(className + "." + method + " is not on this phone");
		}

		static string Country()
		{
			string lang = Environment.GetEnvironmentVariable("LANG") ?? "";
			int us = lang.IndexOf('_');
			if (us < 0 || lang.Length < us + 3) return "US";
			return lang.Substring(us + 1, 2).ToUpperInvariant();
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }
	}
}
