/*
 * Shows a toggle's state by material, syncing at start with playMusic for objects tagged Music and
 * with playSounds for any other tag.
 */
using UnityEngine;

public class SoundMenu : MonoBehaviour {
	public Material score;
	public Material gray;
	public bool play = true;
	
	public void Start () {
		if(transform.tag == "Music"){
			if(play != CameraScript.playMusic){
				change();
			}
		}else{
			if(play != CameraScript.playSounds){
				change();
			}
		}
	}
	
	public void change () {
		play = !play;
		if(play){
			renderer.material = score;
		}else{
			renderer.material = gray;
		}
	}
}
