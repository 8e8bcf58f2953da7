using UnityEngine;

public class AudioObject : MonoBehaviour {
	
	// Update is called once per frame
	void Update () {
		// Removes this one-shot sound object once its clip has finished playing.
		if(!audio.isPlaying){
			Destroy(gameObject);
		}
	}
}
