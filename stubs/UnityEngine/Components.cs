// Stand-in for the Unity engine (the host, which can't be had here): the camera, rendering, sound,
// animation and physics components that the game's scripts call. Nothing is drawn and no audio is
// played: a sound that starts prints "sound NAME".
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

public class Material : Object { }

public class AudioClip : Object {
	public float length;
}

public class AnimationClip : Object {
	public float length;
}

public class AnimationState {
	public float time;
	public float speed = 1;
}

// Perspective with a 60 degree field of view on a 4:3 screen.
public class Camera : Component {
	public Vector3 WorldToViewportPoint(Vector3 point) {
		var local = Quaternion.Inverse(transform.rotation) * (point - transform.position);
		float halfHeight = local.z * (float)Math.Tan(Math.PI / 6);
		return new Vector3(0.5f + local.x / (halfHeight * 4 / 3) / 2, 0.5f + local.y / halfHeight / 2, local.z);
	}
}

public class Renderer : Component {
	public bool enabled = true;
	Material shared;
	bool own;
	public Material sharedMaterial => shared;

	// Reading gives the object its own copy, named "NAME (Instance)".
	public Material material {
		get {
			if (!own && shared != null) shared = new Material { name = shared.name + " (Instance)" };
			own = true;
			return shared;
		}
		set { shared = value; own = false; }
	}
}

public class TextMesh : Component {
	public string text = "";
}

public class AudioSource : Component {
	public AudioClip clip;
	public float time;
	bool playing;
	public bool isPlaying => playing && time < clip.length;

	public void Play() {
		playing = true;
		time = 0;
		Console.WriteLine("sound " + clip.name);
	}

	public void Stop() => playing = false;
}

public class Animation : Component {
	public AnimationClip clip;
	public bool isPlaying { get; private set; }
	readonly Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
	public AnimationState this[string name] => states.TryGetValue(name, out var state) ? state : states[name] = new AnimationState();
	public void Play() => isPlaying = true;
	public void Stop() => isPlaying = false;
}

public class Rigidbody : Component {
	public bool freezeRotation;
}

// A box of the object's world scale around its position.
public class Collider : Component {
	public bool isTrigger;

	internal (Vector3 center, Vector3 half) box {
		get { var s = transform.lossyScale; return (transform.position, new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)) * 0.5f); }
	}
}

public struct RaycastHit {
	public Collider collider;
	public Transform transform => collider.transform;
}

public static class Physics {
	static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

	// The nearest collider that the segment from start to end meets.
	public static bool Linecast(Vector3 start, Vector3 end, out RaycastHit hitInfo) {
		hitInfo = default;
		float nearest = float.MaxValue;
		var direction = end - start;
		foreach (var collider in Engine.Active<Collider>()) {
			var (center, half) = collider.box;
			float enter = 0, leave = 1;
			for (int i = 0; i < 3 && enter <= leave; i++) {
				float min = center[i] - half[i], max = center[i] + half[i];
				if (Math.Abs(direction[i]) < 1e-9f) {
					if (start[i] < min || start[i] > max) leave = -1;
					continue;
				}
				float a = (min - start[i]) / direction[i], b = (max - start[i]) / direction[i];
				enter = Math.Max(enter, Math.Min(a, b));
				leave = Math.Min(leave, Math.Max(a, b));
			}
			if (enter <= leave && enter < nearest) {
				nearest = enter;
				hitInfo.collider = collider;
			}
		}
		return hitInfo.collider != null;
	}

	// Sends OnTriggerEnter, OnTriggerStay and OnTriggerExit for every overlapping pair with a trigger in it.
	internal static void Triggers() {
		var colliders = Engine.Active<Collider>().ToArray();
		var now = new HashSet<(Collider, Collider)>();
		for (int i = 0; i < colliders.Length; i++)
			for (int j = i + 1; j < colliders.Length; j++) {
				var pair = (colliders[i], colliders[j]);
				if ((pair.Item1.isTrigger || pair.Item2.isTrigger) && Overlap(pair.Item1, pair.Item2)) {
					now.Add(pair);
					Tell(pair, touching.Contains(pair) ? "OnTriggerStay" : "OnTriggerEnter");
				}
			}
		foreach (var pair in touching)
			if (!now.Contains(pair) && pair.Item1 && pair.Item2) Tell(pair, "OnTriggerExit");
		touching = now;
	}

	internal static void Reset() => touching.Clear();

	static bool Overlap(Collider a, Collider b) {
		var (ca, ha) = a.box;
		var (cb, hb) = b.box;
		for (int i = 0; i < 3; i++)
			if (Math.Abs(ca[i] - cb[i]) >= ha[i] + hb[i]) return false;
		return true;
	}

	static void Tell((Collider a, Collider b) pair, string message) {
		foreach (var script in pair.a.gameObject.components.OfType<MonoBehaviour>()) Engine.Send(script, message, pair.b);
		foreach (var script in pair.b.gameObject.components.OfType<MonoBehaviour>()) Engine.Send(script, message, pair.a);
	}
}
