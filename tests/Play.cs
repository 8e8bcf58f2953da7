using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Drives the example's scenes through the engine's stand-in, as typed input would.
static class Play {
	public static void Start(string prefsFile = null) {
		CameraScript.playSounds = CameraScript.playMusic = true;
		Game.Start(prefsFile);
	}

	public static void Run(params string[] lines) {
		foreach (var line in lines) Game.Run(line);
	}

	// The menu is loaded and takes input.
	public static Transform Menu(string prefsFile = null) {
		Start(prefsFile);
		Run("wait 7.6");
		return Find("Rig");
	}

	public static Transform Find(string name) => GameObject.Find(name)?.transform;

	public static T[] All<T>() where T : Component =>
		GameObject.all.Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).Where(c => c != null).ToArray();
}
