// Stand-in for the Unity engine (the host, which can't be had here): the frame loop, scene loading,
// time, input, screen, stored preferences and coroutines. The host program gives it a scene builder
// and runs the frames; the scripts get their messages from it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine;

public static class Engine {
	internal class Coroutine {
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal double until;
	}

	internal static readonly List<GameObject> dying = new List<GameObject>();
	static readonly List<Coroutine> coroutines = new List<Coroutine>();
	static Action<int> build;

	// Forgets every object and builds scene 0 with the host's builder.
	public static void Start(Action<int> builder) {
		GameObject.all.Clear();
		dying.Clear();
		coroutines.Clear();
		Physics.Reset();
		Time.frame = 0;
		Input.axes.Clear();
		Input.pressed = null;
		(Application.loadedLevel, Application.pending, Application.quit) = (0, -1, false);
		(Screen.lockCursor, Screen.showCursor) = (false, true);
		build = builder;
		builder(0);
	}

	// One frame of Time.deltaTime: Start, Update, coroutines, LateUpdate, sound time, triggers,
	// then the destroys and the scene load asked for during the frame.
	public static void Frame() {
		foreach (var script in Active<MonoBehaviour>())
			if (script.enabled && !script.started) {
				script.started = true;
				Send(script, "Start");
			}
		foreach (var script in Active<MonoBehaviour>())
			if (script.enabled && script.started) Send(script, "Update");
		foreach (var coroutine in coroutines.ToArray()) {
			if (!coroutine.owner.alive) coroutines.Remove(coroutine);
			else if (coroutine.owner.gameObject.activeInHierarchy && Time.now >= coroutine.until - 1e-6) {
				coroutines.Remove(coroutine);
				Resume(coroutine);
			}
		}
		foreach (var script in Active<MonoBehaviour>())
			if (script.enabled && script.started) Send(script, "LateUpdate");
		foreach (var source in Active<AudioSource>()) source.time += Time.deltaTime;
		Physics.Triggers();
		foreach (var gameObject in dying) Kill(gameObject);
		dying.Clear();
		if (Application.pending >= 0) Load();
		Input.pressed = null;
		Time.frame++;
	}

	static void Load() {
		int scene = Application.pending;
		Application.pending = -1;
		foreach (var gameObject in GameObject.all.ToArray())
			if (gameObject.transform.parent == null && !gameObject.keep) Kill(gameObject);
		build(scene);
		Application.loadedLevel = scene;
		foreach (var script in Active<MonoBehaviour>()) Send(script, "OnLevelWasLoaded");
	}

	static void Kill(GameObject gameObject) {
		gameObject.destroyed = true;
		GameObject.all.Remove(gameObject);
		foreach (Transform child in gameObject.transform) Kill(child.gameObject);
		gameObject.transform.Attach(null);
	}

	internal static void Resume(Coroutine coroutine) {
		if (!coroutine.routine.MoveNext()) return;
		coroutine.until = Time.now + ((coroutine.routine.Current as WaitForSeconds)?.seconds ?? 0);
		coroutines.Add(coroutine);
	}

	// The components of this kind on active objects, looked at one by one as the frame goes on.
	internal static IEnumerable<T> Active<T>() where T : Component =>
		GameObject.all.ToArray().Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>().ToArray());

	internal static void Send(MonoBehaviour script, string message, object argument = null) {
		var method = script.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		method?.Invoke(script, BindingFlags.DoNotWrapExceptions, null, method.GetParameters().Length == 0 ? null : new[] { argument }, null);
	}
}

public class WaitForSeconds {
	internal readonly float seconds;
	public WaitForSeconds(float seconds) => this.seconds = seconds;
}

public static class Time {
	public const float deltaTime = 0.02f;
	internal static int frame;
	internal static double now => frame * (double)deltaTime;
}

// The host holds the axes and names the key or button pressed in the coming frame.
public static class Input {
	public static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
	public static string pressed;
	public static float GetAxis(string axisName) => axes.GetValueOrDefault(axisName);
	public static bool GetKeyDown(string name) => pressed == name;
	public static bool GetButtonDown(string buttonName) => pressed == buttonName;
}

public static class Screen {
	public static bool lockCursor;
	public static bool showCursor = true;
}

public static class Application {
	public static int loadedLevel;
	internal static int pending = -1;
	public static bool quit;

	// Takes effect at the end of the frame.
	public static void LoadLevel(int index) => pending = index;

	public static void Quit() {
		quit = true;
		Console.WriteLine("quit");
	}
}

// Kept in a plain text file, a "KEY=VALUE" line each, written on every change.
public static class PlayerPrefs {
	static readonly Dictionary<string, string> values = new Dictionary<string, string>();
	static string file;
	public static IReadOnlyDictionary<string, string> stored => values;

	public static void Open(string path) {
		values.Clear();
		file = path;
		if (File.Exists(path))
			foreach (var line in File.ReadAllLines(path).Where(l => l.Contains('=')))
				values[line.Substring(0, line.LastIndexOf('='))] = line.Substring(line.LastIndexOf('=') + 1).Trim();
	}

	public static float GetFloat(string key, float defaultValue = 0) =>
		values.TryGetValue(key, out var v) ? float.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

	public static int GetInt(string key, int defaultValue = 0) =>
		values.TryGetValue(key, out var v) ? int.Parse(v, CultureInfo.InvariantCulture) : defaultValue;

	public static void SetFloat(string key, float value) => Set(key, value.ToString("R", CultureInfo.InvariantCulture));

	public static void SetInt(string key, int value) => Set(key, value.ToString(CultureInfo.InvariantCulture));

	static void Set(string key, string value) {
		values[key] = value;
		if (file != null) File.WriteAllLines(file, values.Select(p => p.Key + "=" + p.Value));
	}
}
