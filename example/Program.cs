// The game's start. It does the engine's part: builds each scene's objects from the real scripts
// (there are no scene files; art and sound are blank placeholders with names), runs the frames
// through the engine's stand-in in stubs/UnityEngine, and takes the player's input as lines on
// standard input: wait S, hold AXIS VALUE S, press KEY, show. An optional argument names the
// PlayerPrefs file.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

/// <summary>
/// The prefab objects behind stripe and sound are kept out of GameObject.all, so a scene load,
/// which only kills objects in that list, leaves them usable.
/// </summary>
public static class Game {
	static readonly string[] Colours = { "Red", "Yellow", "Blue", "Green", "Pink", "Purple", "80s Green" };
	static Material[] colourMaterials;
	static Material score, gray, slot;
	static Transform stripe, sound;

	public static void Main(string[] args) {
		Start(args.Length > 0 ? args[0] : null);
		for (string line; !Application.quit && (line = Console.ReadLine()) != null;) Run(line);
	}

	public static void Start(string prefsFile) {
		PlayerPrefs.Open(prefsFile);
		// The materials must exist before Engine.Start, because it calls Build(0) at once and
		// Title hands colourMaterials to its scripts.
		colourMaterials = Colours.Select(Material).ToArray();
		(score, gray, slot) = (Material("Score"), Material("Gray"), Material("Slot"));
		Engine.Start(Build);
	}

	public static void Run(string line) {
		// Repeated spaces are dropped; a blank line or an unknown command matches no case and is
		// ignored, while a command missing its arguments throws.
		var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (words.FirstOrDefault()) {
			case "wait":
				Frames(words[1]);
				break;
			case "hold":
				Input.axes[words[1]] = float.Parse(words[2], CultureInfo.InvariantCulture);
				Frames(words[3]);
				Input.axes.Remove(words[1]);
				break;
			case "press":
				Input.pressed = words[1];
				Engine.Frame();
				break;
			case "show":
				Show();
				break;
		}
	}

	static void Frames(string seconds) {
		// Seconds become a whole number of 0.02 s frames by rounding, so "wait 1.9" runs 95
		// frames; the loop also stops early once the game quits.
		int frames = (int)Math.Round(double.Parse(seconds, CultureInfo.InvariantCulture) / Time.deltaTime);
		for (int i = 0; i < frames && !Application.quit; i++) Engine.Frame();
	}

	static void Show() {
		Console.WriteLine("loaded scene " + Application.loadedLevel);
		foreach (var g in GameObject.all.Where(g => g.activeInHierarchy)) {
			var t = g.transform;
			var line = $"{g.name} at {t.position} rot {t.eulerAngles}";
			// Comparing the two-decimal text means a scale that prints as (1.00, 1.00, 1.00), such
			// as 1.004 on each axis, is treated as one and left out.
			if (t.localScale.ToString() != Vector3.one.ToString()) line += " scale " + t.localScale;
			if (g.GetComponent<TextMesh>() is TextMesh text) line += " text \"" + text.text.Replace("\n", "\\n") + "\"";
			// sharedMaterial is read rather than material, because reading material would give the
			// renderer its own "(Instance)" copy and change the name shown.
			if (g.GetComponent<Renderer>() is Renderer r) line += r.enabled ? " material " + r.sharedMaterial.name : " hidden";
			if (g.GetComponent<AudioSource>() is AudioSource a && a.isPlaying) line += " playing " + a.clip.name;
			if (g.GetComponent<Animation>() is Animation m && m.isPlaying) line += " playing " + m.clip.name;
			Console.WriteLine(line);
		}
		foreach (var pref in PlayerPrefs.stored) Console.WriteLine($"pref {pref.Key}={pref.Value}");
	}

	static Material Material(string name) => new Material { name = name };

	/// <summary>
	/// The parent is set while the object sits at the origin, then localPosition overwrites what
	/// the parent setter kept, so x, y and z are relative to the parent.
	/// </summary>
	static GameObject Make(string name, Transform parent, float x, float y, float z, float scale = 1, string tag = "Untagged") {
		var g = new GameObject(name) { tag = tag };
		g.transform.parent = parent;
		g.transform.localPosition = new Vector3(x, y, z);
		g.transform.localScale = Vector3.one * scale;
		return g;
	}

	/// <summary>
	/// T is added last, after the renderer and animation; the material goes through the setter, so
	/// it stays shared until something reads material.
	/// </summary>
	static T Add<T>(GameObject g, Material material = null, string clip = null, float length = 1) where T : Component, new() {
		if (material != null) g.AddComponent<Renderer>().material = material;
		if (clip != null) g.AddComponent<Animation>().clip = new AnimationClip { name = clip, length = length };
		return g.AddComponent<T>();
	}

	// A prefab: kept out of the scene until the scripts instantiate it.
	static Transform Prefab(GameObject g) {
		// Only the object and its direct children are removed, which is the whole depth of both
		// prefabs built in Title; they are not destroyed, so they can still be cloned.
		GameObject.all.RemoveAll(o => o.transform == g.transform || o.transform.parent == g.transform);
		return g.transform;
	}

	// The level's three colours, shown in the menu and given to its cubes.
	static int[] LevelColours(int scene) => new[] { scene % 7, (scene + 2) % 7, (scene + 4) % 7 };

	/// <summary>
	/// Engine.Start calls this with 0, and each level load calls it with the pending index: 0 is
	/// the title, 1 the menu, anything higher a level.
	/// </summary>
	static void Build(int scene) {
		Console.WriteLine("scene " + scene);
		if (scene == 0) Title();
		else if (scene == 1) Menu();
		else Level(scene);
	}

	static void Title() {
		var s = Make("Stripe", null, 0, 0, 0);
		var plane = s.AddComponent<Plane>();
		(plane.plane, plane.materials) = (s.transform, colourMaterials);
		Add<Renderer>(Make("Quad", s.transform, 0, 0, 0));
		stripe = Prefab(s);
		var o = Make("Sound", null, 0, 0, 0);
		Add<AudioSource>(o);
		Add<AudioObject>(o);
		sound = Prefab(o);

		var rig = Make("Rig", null, 0, 1, -10);
		var player = Make("Player", rig.transform, 0, 0, 0);
		var camera = Add<Camera>(player);
		player.AddComponent<Animation>().clip = new AnimationClip { name = "Camera", length = 1 };
		var music = Add<AudioSource>(player);
		music.clip = new AudioClip { name = "Music", length = 3600 };
		var menu = Add<MenuCameraScript>(player);
		// CameraScript is disabled just below, so the engine sends it neither Start nor Update
		// until something enables it.
		var play = Add<CameraScript>(player);
		(menu.titleScreen, menu.stripe, menu.cScript) = (true, stripe, play);
		(play.enabled, play.stripe, play.audioObject, play.cam) = (false, stripe, sound, camera);
		// i / 7 picks the prefix and i % 7 the colour: i = 9 gives "unlock Yellow" of 0.5 s, and i
		// = 15 gives "grow Yellow" of 1 s.
		play.sounds = Enumerable.Range(0, 21).Select(i => new AudioClip
			{ name = new[] { "lock ", "unlock ", "grow " }[i / 7] + Colours[i % 7], length = i < 14 ? 0.5f : 1 }).ToArray();
		Make("Cube", player.transform, 0, 0, 1, 0.05f);
		play.text = Add<TextMesh>(Make("Text", player.transform, 0, 0, 5)).transform;
		// Playing here prints "sound Music" during the build, before any frame; the 3600 s length
		// keeps it playing for 180000 frames.
		music.Play();

		var title = Make("Title", null, 0, 1, -5, 0);
		Add<Title>(title).title = Make("Logo", null, 0, 1, -5).transform;
	}

	static void Menu() {
		// Items come in columns of two: level 2 sits at (7.5, 2.5) and level 3 at (7.5, -0.5), up
		// to levels 12 and 13 at x 22.5.
		for (int level = 2; level <= 13; level++) {
			var item = Make("Level " + level, null, 4.5f + 1.5f * (level - level % 2), level % 2 == 0 ? 2.5f : -0.5f, 0, tag: "Level");
			Add<Collider>(item);
			Add<LevelAnimation>(item, clip: "LevelSelect", length: 2);
			var select = Add<LevelSelect>(item);
			(select.level, select.colors) = (level, LevelColours(level));
			select.visible = Make("Visible", item.transform, 0, 0, 0).transform;
			select.visible.gameObject.active = false;
			Add<ToysAnimation>(Make("Toy", select.visible, 0, 0, 0, 0.5f), colourMaterials[select.colors[0]], "Toy");
			select.transparent = Make("Transparent", item.transform, 0, 0, 0).transform;
			Add<Renderer>(select.transparent.gameObject).material = gray;
			select.text = Add<TextMesh>(Make("Score", item.transform, 0, -0.8f, 0));
		}
		Add<TextMesh>(Make("TotalScore", null, 27, 1, 0));
		foreach (var (name, y) in new[] { ("Music", 4f), ("Sounds", -2f) }) {
			var toggle = Make(name, null, 0, y, 0, tag: name);
			Add<Collider>(toggle);
			var soundMenu = Add<SoundMenu>(toggle, score);
			(soundMenu.score, soundMenu.gray) = (score, gray);
		}
		foreach (var (name, text, y) in new[] { ("Description", 1, 2f), ("Credits", 2, -1f) }) {
			var g = Make(name, null, -1, y, 1);
			Add<TextMesh>(g);
			Add<Text>(g).text = text;
		}
	}

	static void Level(int scene) {
		var center = Add<Level>(Make("Center", null, 0, 0, 0));
		(center.currentLevel, center.levelSeed) = (scene - 1, scene * 7);
		var offsets = new System.Random(scene);
		// Each coordinate lies in [-0.4, 0.4): NextDouble gives [0, 1), which is shifted by -0.5
		// and scaled by 0.8.
		Vector3 Offset() => new Vector3((float)offsets.NextDouble() - 0.5f, (float)offsets.NextDouble() - 0.5f, (float)offsets.NextDouble() - 0.5f) * 0.8f;
		// Scene 2 gets colours 2, 4 and 6 (Blue, Pink, 80s Green); scene 9 gets the same three,
		// since 9 % 7 is 2.
		var colours = LevelColours(scene);
		for (int i = 0; i < 3; i++) {
			var slotObject = Make("Slot", null, 1.5f * (i - 1), i == 1 ? 1.5f : 0, 0);
			Add<Collider>(slotObject, slot);
			var cube = Add<Cube>(Make("Cube", slotObject.transform, 0, 0, 0, tag: "Cube"), colourMaterials[colours[i]]);
			(cube.xOffset, cube.yOffset, cube.zOffset) = (Offset(), Offset(), Offset());
			var centre = Make("CubeCenter", cube.transform, 0, 0, 0, 0.2f);
			Add<Collider>(centre).isTrigger = true;
			Add<CubeCenter>(centre).cube = cube.transform;
			cube.collider = centre.transform;
		}
	}
}
