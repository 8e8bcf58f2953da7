using UnityEngine;

public class LevelAnimation : MonoBehaviour {


	// Use this for initialization
	void Start () {
		// A random start time keeps the menu items from animating in step.
		animation["LevelSelect"].time = Random.Range(0f, animation.clip.length);
	}
}
