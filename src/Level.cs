/*
 * Holds the level number and seed that CameraScript.Activate reads.
 */
using UnityEngine;

public class Level : MonoBehaviour {
	
	public int currentLevel = 1;
	public int levelSeed = 1;
}
