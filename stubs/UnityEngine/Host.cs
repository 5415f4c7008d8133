// Stand-in for the rest of what the Unity player and the device give the game code: Debug (to
// standard error), Application, SleepTimeout, Camera, AudioSource, Animator, CanvasGroup,
// Canvas, Screen, Handheld, the immediate-mode GUI and the Android bridge. Sound, the renderer
// and the device are not rebuilt: these keep values only, and the Android classes cover only the
// calls the code makes (the Wi-Fi MAC address and the photo gallery).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Console.Error.WriteLine(message); }
	}

	public class AsyncOperation { }

	public static class Application
	{
		// LoadLevelAsync replaces the scene at the end of the frame.
		public static AsyncOperation LoadLevelAsync(int index)
		{
			Player.RequestScene(index);
			return new AsyncOperation();
		}

		// The GAME_DATA setting, by default a folder in the user's home.
		public static string persistentDataPath
		{
			get
			{
				string path = Environment.GetEnvironmentVariable("GAME_DATA")
					?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".poker-client");
				Directory.CreateDirectory(path);
				return path;
			}
		}
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Screen
	{
		public static int width = 1280;
		public static int height = 720;
		public static int sleepTimeout;
	}

	public enum AndroidActivityIndicatorStyle { DontShow, Large, InversedLarge, Small, InversedSmall }

	public static class Handheld
	{
		public static void Vibrate() { }
		public static void SetActivityIndicatorStyle(AndroidActivityIndicatorStyle style) { }
		public static void StartActivityIndicator() { }
		public static void StopActivityIndicator() { }
	}

	public class Camera : Behaviour
	{
		public static Camera main { get { return Player.mainCamera; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		// Sound is not played, so a clip ends as soon as it starts.
		public bool isPlaying { get { return false; } }
		public void Play() { }
		public void Stop() { }
	}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, bool> bools = new Dictionary<string, bool>();
		public void SetBool(string name, bool value) { bools[name] = value; }
		public bool GetBool(string name) { return bools.TryGetValue(name, out bool v) && v; }
	}

	public class CanvasGroup : Component
	{
		public float alpha = 1f;
	}

	public class Canvas : Behaviour
	{
		public float scaleFactor = 1f;
	}

	// ---- immediate-mode GUI: nothing is drawn ----

	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }

	public class RectOffset
	{
		public int left, right, top, bottom;
	}

	public class GUIStyleState
	{
		public Color textColor;
		public Texture2D background;
	}

	public class GUIStyle
	{
		public float fixedWidth, fixedHeight;
		public int fontSize;
		public bool wordWrap;
		public TextAnchor alignment;
		public RectOffset padding = new RectOffset();
		public GUIStyleState normal = new GUIStyleState();
	}

	public class GUILayoutOption { }

	public static class GUILayout
	{
		public static void BeginArea(Rect screenRect, GUIStyle style) { }
		public static void EndArea() { }
		public static void Label(string text, GUIStyle style) { }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
	}

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
	}

	// ---- the Android device ----

	public static class AndroidJNI
	{
		public static int AttachCurrentThread() { return 0; }
	}

	public class AndroidJavaObject : IDisposable
	{
		protected readonly string kind;
		public AndroidJavaObject(string kind) { this.kind = kind; }

		public T Call<T>(string method, params object[] args) { return (T)Answer(method, args); }

		// The activity gives the Wi-Fi manager, which gives the connection, which gives the MAC: the
		// DEVICE_MAC setting, else this machine's first network interface's address.
		protected object Answer(string method, object[] args)
		{
			switch (method)
			{
			case "getSystemService": return new AndroidJavaObject("wifi");
			case "getConnectionInfo": return new AndroidJavaObject("connectionInfo");
			case "getMacAddress":
				string mac = Environment.GetEnvironmentVariable("DEVICE_MAC");
				if (mac != null) return mac;
				NetworkInterface card = NetworkInterface.GetAllNetworkInterfaces()
					.FirstOrDefault(n => n.NetworkInterfaceType != NetworkInterfaceType.Loopback && n.GetPhysicalAddress().GetAddressBytes().Length == 6);
				byte[] address = card == null ? new byte[] { 2, 0, 0, 0, 0, 0 } : card.GetPhysicalAddress().GetAddressBytes();
				return string.Join(":", address.Select(b => b.ToString("x2")));
			}
			throw new UnityException("no Java method " + method + " on " + kind);
		}

		public void Dispose() { }
	}

	public class AndroidJavaClass : AndroidJavaObject
	{
		public AndroidJavaClass(string className) : base(className) { }

		public T GetStatic<T>(string field) { return (T)(object)new AndroidJavaObject(field); }

		// The gallery answers as the phone does: it sends the chosen picture's file:// address
		// (the GALLERY_PICTURE setting) to the named object's method.
		public void CallStatic(string method, params object[] args)
		{
			if (method != "showGallery") throw new UnityException("no Java method " + method + " on " + kind);
			string picture = Environment.GetEnvironmentVariable("GALLERY_PICTURE");
			if (picture == null) return;
			string target = (string)args[0], callback = (string)args[1];
			Player.Later(() => Player.SendTo(target, callback, new Uri(Path.GetFullPath(picture)).AbsoluteUri));
		}
	}
}
