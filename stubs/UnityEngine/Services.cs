// Stand-in for UnityEngine's device services: Input (set by the host), PlayerPrefs (a plain file), WWW, Debug, Random, Screen, SystemInfo, Resources.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { Escape = 27 }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		public static Touch[] touches { get { return Engine.w.touches.ToArray(); } }
		public static int touchCount { get { return Engine.w.touches.Count; } }
		public static Vector3 acceleration { get { return Engine.w.accel; } set { Engine.w.accel = value; } }
		public static float GetAxis(string axisName) { return Engine.w.axes.TryGetValue(axisName, out float v) ? v : 0; }
		public static bool GetKeyDown(KeyCode key) { return Engine.w.keys.Contains(key); }

		// Host side: a touch holds until Ended or Canceled has been seen for a frame; keys and axes last one frame.
		public static void SetTouch(int fingerId, Vector2 position, TouchPhase phase)
		{
			Engine.w.touches.RemoveAll(t => t.fingerId == fingerId);
			Engine.w.touches.Add(new Touch { fingerId = fingerId, position = position, phase = phase });
		}
		public static void PressKey(KeyCode key) { Engine.w.keys.Add(key); }
		public static void SetAxis(string axisName, float value) { Engine.w.axes[axisName] = value; }
	}

	// One "key<TAB>type<TAB>value" a line in the file named by PLAYERPREFS_FILE; written on every change.
	public static class PlayerPrefs
	{
		static string FilePath { get { return Environment.GetEnvironmentVariable("PLAYERPREFS_FILE") ?? "playerprefs.txt"; } }
		static Dictionary<string, object> D { get { return Engine.w.prefs ?? (Engine.w.prefs = Read()); } }

		static Dictionary<string, object> Read()
		{
			var d = new Dictionary<string, object>();
			if (File.Exists(FilePath))
				foreach (string line in File.ReadAllLines(FilePath))
				{
					string[] p = line.Split('\t', 3);
					if (p.Length == 3)
						d[p[0]] = p[1] == "int" ? int.Parse(p[2]) : (object)float.Parse(p[2], CultureInfo.InvariantCulture);
				}
			return d;
		}

		public static int GetInt(string key, int defaultValue = 0) { return D.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static float GetFloat(string key, float defaultValue = 0) { return D.TryGetValue(key, out object v) && v is float f ? f : defaultValue; }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		static void Set(string key, object value)
		{
			D[key] = value;
			Save();
		}
		public static void Save()
		{
			File.WriteAllLines(FilePath, D.Select(kv => kv.Key + "\t" + (kv.Value is int ? "int" : "float") + "\t"
				+ (kv.Value is float f ? f.ToString("R", CultureInfo.InvariantCulture) : kv.Value)));
		}
	}

	// A real HTTP GET in the background.
	public class WWW
	{
		static HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(15) };
		Task<string> task;
		public WWW(string url)
		{
			Debug.Log("WWW: GET " + url);
			task = Task.Run(() => http.GetStringAsync(url));
		}
		public bool isDone { get { return task.IsCompleted; } }
		public string error { get { return task.IsFaulted ? task.Exception.GetBaseException().Message : task.IsCanceled ? "Request timed out" : null; } }
		public string text { get { return task.IsCompletedSuccessfully ? task.Result : ""; } }
		// Form encoding: spaces become '+'.
		public static string EscapeURL(string s) { return WebUtility.UrlEncode(s); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.Out.WriteLine(message); }
		public static void LogWarning(object message) { Log("Warning: " + message); }
		public static void LogError(object message) { Log("Error: " + message); }
	}

	// Seeded at start and on Engine.Reset, so a run repeats.
	public static class Random
	{
		public static int Range(int min, int max) { return max <= min ? min : Engine.w.rnd.Next(min, max); }
		/// <summary>
		/// NextDouble stays below 1, so the result lies below max unless float rounding reaches it,
		/// whereas Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)Engine.w.rnd.NextDouble() * (max - min); }
	}

	public static class Screen
	{
		/// <summary>
		/// These are fixed values that code can assign here, whereas Unity reports the real screen
		/// size through read-only properties.
		/// </summary>
		public static int width = 1280, height = 720;
	}

	public static class SystemInfo
	{
		public static string operatingSystem { get { return System.Runtime.InteropServices.RuntimeInformation.OSDescription; } }
	}

	public static class Resources
	{
		/// <summary>
		/// This does nothing and returns nothing here, whereas Unity unloads unreferenced assets
		/// and returns an AsyncOperation.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}
}
