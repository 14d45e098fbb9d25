// Stand-in for the Unity engine's Android player services (input, screen, application, prefs,
// log, textures, audio, resources) and UnityEngine.UI: only what the game's scripts call.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net.NetworkInformation;
using StbImageWriteSharp;

namespace UnityEngine {

	// The host sets these for one frame.
	public static class Input {
		public static Vector3 mousePosition;
		public static bool mouseDown, mouseUp, escape;

		/// <summary>
		/// Ignores the key: any KeyCode reports the escape flag.
		/// </summary>
		public static bool GetKeyDown (KeyCode key) {
			return escape;
		}

		/// <summary>
		/// The button index is ignored, unlike Unity, where 1 and 2 are other buttons.
		/// </summary>
		public static bool GetMouseButtonDown (int button) {
			return mouseDown;
		}

		public static bool GetMouseButtonUp (int button) {
			return mouseUp;
		}
	}

	public enum KeyCode { Escape }

	public static class Screen {
		/// <summary>
		/// Fixed at 1080 by 1920, unlike Unity, which reports the device's screen.
		/// </summary>
		public static int width {
			get { return 1080; }
		}

		public static int height {
			get { return 1920; }
		}
	}

	public enum SystemLanguage { English, Russian }

	public enum NetworkReachability { NotReachable, ReachableViaLocalAreaNetwork }

	public static class Application {
		static string dataPath = Path.Combine (Environment.GetFolderPath (Environment.SpecialFolder.LocalApplicationData), "flip-game");

		public static bool isEditor {
			get { return false; }
		}

		/// <summary>
		/// Only Russian or English here; Unity reports many more languages.
		/// </summary>
		public static SystemLanguage systemLanguage {
			get { return CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "ru" ? SystemLanguage.Russian : SystemLanguage.English; }
		}

		public static NetworkReachability internetReachability {
			get {
				bool up = NetworkInterface.GetAllNetworkInterfaces ().Any (n => n.OperationalStatus == OperationalStatus.Up && n.NetworkInterfaceType != NetworkInterfaceType.Loopback);
				return up ? NetworkReachability.ReachableViaLocalAreaNetwork : NetworkReachability.NotReachable;
			}
		}

		// Settable, so that each test keeps its own prefs.
		public static string persistentDataPath {
			get { return Directory.CreateDirectory (dataPath).FullName; }
			set { dataPath = value; }
		}

		public static void OpenURL (string url) {
			Console.WriteLine ("open url: " + url);
		}

		/// <summary>
		/// Only prints and sets Host.quit, which ends the example's loop; Unity closes the player.
		/// </summary>
		public static void Quit () {
			Console.WriteLine ("quit");
			Host.quit = true;
		}
	}

	public static class PlayerPrefs {
		static string file {
			get { return Path.Combine (Application.persistentDataPath, "prefs.txt"); }
		}

		static Dictionary<string, int> Read () {
			return File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=')).ToDictionary (p => p[0], p => int.Parse (p[1])) : new Dictionary<string, int> ();
		}

		public static int GetInt (string key) {
			Read ().TryGetValue (key, out int value);
			return value;
		}

		public static void SetInt (string key, int value) {
			Dictionary<string, int> prefs = Read ();
			prefs[key] = value;
			File.WriteAllLines (file, prefs.Select (p => p.Key + "=" + p.Value));
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine ("log: " + message);
		}
	}

	public class HideInInspector : Attribute {
	}

	public enum TextureFormat { RGB24 }

	public class Texture2D : Object {
		byte[] pixels;

		public Texture2D (int width, int height, TextureFormat format, bool mipChain) {
			this.width = width;
			this.height = height;
			pixels = new byte[width * height * 3];
		}

		public int width { get; }

		public int height { get; }

		// Nothing is rendered, so the pixels stay blank.
		public void ReadPixels (Rect source, int destX, int destY) {
		}

		public void Apply () {
		}

		public byte[] EncodeToPNG () {
			MemoryStream stream = new MemoryStream ();
			new ImageWriter ().WritePng (pixels, width, height, ColorComponents.RedGreenBlue, stream);
			return stream.ToArray ();
		}
	}

	public class AudioClip : Object {
	}

	// Playing prints the clip's name.
	public class AudioSource : Component {
		public AudioClip clip;
		public bool loop;

		public void Play () {
			Console.WriteLine ("sound: " + clip.name + (loop ? " (loop)" : ""));
		}

		public void PlayOneShot (AudioClip shot) {
			Console.WriteLine ("sound: " + shot.name);
		}
	}

	// Loads from the Resources folder in the build output.
	public static class Resources {
		public static T Load<T> (string path) where T : Object, new() {
			string folder = Path.Combine (AppContext.BaseDirectory, "Resources");
			bool found = Directory.Exists (folder) && Directory.GetFiles (folder, path + ".*").Length > 0;
			return found ? new T { name = path } : null;
		}
	}
}

namespace UnityEngine.UI {

	public class Text : Component {
		public string text;
	}

	public class Slider : Component {
	}
}
