// A stand-in for the Unity engine, not Unity: the components, values and services that the game's scripts call. Sounds are printed, not played.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;

		public Vector2(float x, float y) {
			this.x = x;
			this.y = y;
		}

		public static Vector2 zero => new Vector2(0f, 0f);

		public static Vector2 operator *(Vector2 a, float d) {
			return new Vector2(a.x * d, a.y * d);
		}
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;

		public Vector3(float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator +(Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator -(Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static float Distance(Vector3 a, Vector3 b) {
			var d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
	}

	public struct Rect {
		/// <summary>
		/// The arguments are dropped here, unlike Unity's Rect, which keeps them.
		/// </summary>
		public Rect(float x, float y, float width, float height) { }
	}

	public static class Mathf {
		public static float Abs(float f) => Math.Abs(f);
		public static int Max(int a, int b) => Math.Max(a, b);
		public static int RoundToInt(float f) => (int)Math.Round(f);
	}

	public static class Random {
		/// <summary>
		/// Seeded with 0 so that every run repeats, unlike Unity, which seeds differently on each
		/// run.
		/// </summary>
		internal static System.Random Source = new System.Random(0);

		public static int Range(int min, int max) => Source.Next(min, max);
		public static float Range(float min, float max) => min + (float)Source.NextDouble() * (max - min);
	}

	public static class Time {
		public static float time { get; internal set; }
		/// <summary>
		/// A fixed step here, unlike Unity, where it is the time the last frame took.
		/// </summary>
		public static float deltaTime => 0.02f;
	}

	public enum KeyCode { M, R }

	public static class Input {
		static readonly Dictionary<string, float> _axes = new Dictionary<string, float>();
		internal static readonly HashSet<KeyCode> Down = new HashSet<KeyCode>();

		public static float GetAxis(string axisName) {
			float value;
			// The set value is returned as is, unlike Unity, which smooths keyboard axes toward
			// it.
			return _axes.TryGetValue(axisName, out value) ? value : 0f;
		}

		public static bool GetKeyDown(KeyCode key) => Down.Contains(key);

		// The host's side: the player's hands.
		public static void SetAxis(string axisName, float value) => _axes[axisName] = value;
		public static void PressKey(KeyCode key) => Down.Add(key);

		internal static void Clear() {
			_axes.Clear();
			Down.Clear();
		}
	}

	public static class Resources {
		static readonly Dictionary<string, List<Object>> _assets = new Dictionary<string, List<Object>>();

		// The host's side: an asset, taken out of the scene, where Load finds it.
		public static void Add(string path, Object asset) {
			if (asset is GameObject)
				Engine.Remove((GameObject)asset);
			if (!_assets.ContainsKey(path))
				_assets[path] = new List<Object>();
			_assets[path].Add(asset);
		}

		public static T Load<T>(string path) where T : Object => LoadAll<T>(path).FirstOrDefault();

		public static T[] LoadAll<T>(string path) where T : Object {
			return _assets.ContainsKey(path) ? _assets[path].OfType<T>().ToArray() : new T[0];
		}

		internal static void Clear() => _assets.Clear();
	}

	public static class PlayerPrefs {
		/// <summary>
		/// Values are kept in memory only, unlike Unity, which saves them between runs.
		/// </summary>
		static readonly Dictionary<string, int> _values = new Dictionary<string, int>();

		public static int GetInt(string key, int defaultValue) {
			int value;
			return _values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static void SetInt(string key, int value) => _values[key] = value;

		internal static void Clear() => _values.Clear();
	}

	public static class GUI {
		// The host's side: the texts that the last OnGUI drew.
		public static readonly List<string> Labels = new List<string>();

		public static void Label(Rect position, string text) => Labels.Add(text);
	}

	public static class Screen {
		public static int width => 800;
	}

	public static class Application {
		public static bool isEditor => false;
	}

	public class Sprite : Object { }

	public class SpriteRenderer : Component {
		public Sprite sprite;
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
	}

	public class Collider2D : Component {
		public bool isTrigger;
		public Vector2 offset;
	}

	public class BoxCollider2D : Collider2D {
		public Vector2 size;
	}

	public class ParticleSystem : Component {
		public MainModule main;

		public struct MainModule {
			public float duration;
		}
	}

	public class AudioClip : Object {
		public bool isReadyToPlay { get; internal set; }
	}

	public class AudioSource : Component {
		public AudioClip clip;
		public bool isPlaying { get; private set; }

		public void Play() {
			isPlaying = true;
			Console.WriteLine("[sound] play " + clip.name);
		}

		public void Stop() {
			isPlaying = false;
			Console.WriteLine("[sound] stop " + clip.name);
		}

		public void PlayOneShot(AudioClip clip) {
			Console.WriteLine("[sound] " + clip.name);
		}
	}

	public class WWW {
		readonly AudioClip _clip = new AudioClip();

		public WWW(string url) {
			File.ReadAllBytes(url.Substring("file://".Length));
			_clip.isReadyToPlay = true;
		}

		public AudioClip GetAudioClip() => _clip;
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		// The host's side: the scene that the game asked for last.
		public static string LoadedScene { get; internal set; }

		public static void LoadScene(string sceneName) {
			// Only records the name, unlike Unity, which replaces the scene.
			LoadedScene = sceneName;
			Console.WriteLine("[scene] " + sceneName);
		}
	}
}
