/*
 * Plays the default animation clip at a random speed from 1 to 5.
 */
using UnityEngine;

public class ToysAnimation : MonoBehaviour {
	
	private void Start () {
		animation[animation.clip.name].speed = Random.Range(1f,5f);
	}
}
