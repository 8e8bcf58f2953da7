/*
 * Drives the camera on the title and level-select scenes. On the title it plays a stripe wipe and
 * then loads scene 1; on the menu it moves its persistent parent with the mouse or controller and
 * acts on whatever a forward linecast hits. Hitting an unlocked level locks input, plays the wipe
 * and loads that scene, handing control to CameraScript. Hitting a toggle flips SoundMenu and the
 * static CameraScript flags.
 */
using UnityEngine;
using System.Collections;

public class MenuCameraScript : MonoBehaviour {
	public CameraScript cScript;
	public Transform stripe;
	public bool titleScreen;
	private int lastPlayedLevel;
	private int unlockedLevels = 1;
	public int UnlockedLevels{
		get{return unlockedLevels;}
		set{unlockedLevels = value;}
	}
	public int LastPlayedLevel{
		get{return lastPlayedLevel;}
		set{lastPlayedLevel = value;}
	}
	private bool locked = true;
	public int[] colors = new int[]{0,1,2};
	
	void Start () {
		// The parent survives scene loads, so lastPlayedLevel and unlockedLevels carry over when
		// the menu is reloaded.
		DontDestroyOnLoad(transform.parent);
		if(titleScreen){
			StartCoroutine(AddStripes(1));
		}
	}
	
	void OnLevelWasLoaded () {
		// Only scenes 0 and 1 reset the menu; in later scenes this handler does nothing.
		if(Application.loadedLevel > 1){return;}
		Screen.lockCursor = true;
		Screen.showCursor = false;
		
		foreach(Transform c in transform){
		if(c.name == "Cube"){c.gameObject.active = true;}
		
		}
		
		// Odd and even levels share a column: levels 3 and 4 both give x = 4.5 + 4 * 1.5 = 10.5,
		// and level 2 gives 7.5.
		if(lastPlayedLevel == 0){
			transform.parent.position = new Vector3(0,1,-10);
		}else
		if(lastPlayedLevel % 2 == 0){
			transform.parent.position = new Vector3(4.5f + lastPlayedLevel*1.5f,1,-10);
		}else{
			transform.parent.position = new Vector3(4.5f + (lastPlayedLevel+1)*1.5f,1,-10);
		}
		
		transform.parent.eulerAngles = Vector3.zero;
		locked = true;
		unlockedLevels = PlayerPrefs.GetInt("UnlockedLevels",1);
		GameObject score = GameObject.Find("TotalScore");
		// The total appears only past 12 unlocked levels; it adds the saved floats for keys Level
		// 2 to Level 13, each truncated to int before summing.
		if(unlockedLevels>12){
			TextMesh text = score.GetComponent<TextMesh>();
			int totalScore = 0;
			for (int i = 2; i < 14; i++) {
				totalScore += (int)PlayerPrefs.GetFloat("Level "+i,0);
			}
			text.text = "" + totalScore;
		}else{
			score.active = false;
		}
		
		// Undoes the wipe animation by snapping the camera back onto the parent origin, then keeps
		// input off for two seconds.
		animation.Stop();
		transform.position = transform.parent.TransformPoint(Vector3.zero);
		transform.eulerAngles = Vector3.zero;
		StartCoroutine(Unlock());
	}
	
	IEnumerator Unlock () {
		yield return new WaitForSeconds(2);
		locked = false;
	}
	
	IEnumerator AddStripes (int level) {	
		if(Application.loadedLevel == 0){
			yield return new WaitForSeconds(3);
		}
		
		// Rotation is zeroed while spawning so the stripe lands at the same offset in front of the
		// camera whichever way it faces.
		var oldRot = transform.eulerAngles;
		transform.eulerAngles = Vector3.zero;
		var newStripe = (Transform)Instantiate(stripe,
			transform.TransformPoint(new Vector3(-1.5f,-4.5f,4.5f)),
			stripe.rotation);
		newStripe.GetComponent<Plane>().SetUp(0,colors);
		newStripe.parent = transform;
		transform.eulerAngles = oldRot;
		
		yield return new WaitForSeconds(2.5f);
		// Records the scene being left so OnLevelWasLoaded can place the camera beside it on
		// return. Level 1 hands over to menu control, while a higher level switches this script
		// off for CameraScript.
		lastPlayedLevel = Application.loadedLevel;
		Application.LoadLevel(level);
		if(level == 1){
			titleScreen = false;
		}else
		if(level > 1){
			enabled = false;
			GetComponent<CameraScript>().enabled = true;
		}
	}
	
	void LateUpdate () {
		if(titleScreen || locked){return;}
		if(Input.GetKeyDown("escape") || Input.GetButtonDown("Back")){
			Application.Quit();
		}
		RaycastHit hit;
		
		// Mouse input moves 0.2 units per unit of axis value, ignoring frame time, and the
		// controller moves 25 units per second; the controller Y axis is subtracted, so it is
		// inverted relative to the mouse.
		transform.parent.Translate((new Vector3(Input.GetAxis("LookX")*10*0.02f+Input.GetAxis("ControllerLookX")*25*Time.deltaTime,Input.GetAxis("LookY")*10*0.02f-Input.GetAxis("ControllerLookY")*25*Time.deltaTime,0)));
	
		
		// Keeps the parent within y from -4 to 6 and x from -2 to 35.25.
		if(transform.parent.position.y > 6){
			transform.parent.position = new Vector3(transform.parent.position.x,6,transform.parent.position.z);
		}else
		if(transform.parent.position.y < -4){
			transform.parent.position = new Vector3(transform.parent.position.x,-4,transform.parent.position.z);
		}
		
		if(transform.parent.position.x > 35.25f){
			transform.parent.position = new Vector3(35.25f,transform.parent.position.y,transform.parent.position.z);
		}else
		if(transform.parent.position.x < -2){
			transform.parent.position = new Vector3(-2,transform.parent.position.y,transform.parent.position.z);
		}
	
		
		if(Physics.Linecast (transform.position, transform.TransformPoint(Vector3.forward * 20), out hit)){
			// Locking ignores further hits until the next menu load. The sound index uses integer
			// division, so levels 2 and 3 both play sound 15.
			if(hit.collider.tag == "Level" && hit.transform.GetComponent<LevelSelect>().Unlocked){
				locked = true;
				animation.Play();
				LevelSelect ls = hit.transform.GetComponent<LevelSelect>();
				colors = ls.colors;
				cScript.PlaySound(14+ls.level/2);
				StartCoroutine(AddStripes(ls.level));
			}else
			if(hit.collider.tag == "Music" && hit.transform != hitLast){
				SoundMenu sm = hit.transform.GetComponent<SoundMenu>();
				sm.change();
				if(!sm.play){cScript.PlaySound(10);}
				CameraScript.playMusic = sm.play;
				if(sm.play){cScript.PlaySound(3);audio.Play();}else{audio.Stop();}
			}else
			if(hit.collider.tag == "Sounds" && hit.transform != hitLast){
				SoundMenu sm = hit.transform.GetComponent<SoundMenu>();
				sm.change();
				if(!sm.play){cScript.PlaySound(10);}
				CameraScript.playSounds = sm.play;
				if(sm.play){cScript.PlaySound(3);}
			}
			hitLast = hit.collider.transform;
		}else{
			// Clearing on a miss lets the same toggle fire again when aimed at anew.
			hitLast = null;
		}
		
	}
	
	/// <summary>
	/// Transform hit by the previous frame's linecast, or null after a miss.
	/// </summary>
	Transform hitLast;
}
