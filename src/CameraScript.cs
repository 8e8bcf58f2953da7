/*
 * Orbits the camera rig around the object named "Center" from look input, and turns each frame's
 * change in orbit position into movement of every tagged Cube. Activate must run after a puzzle
 * scene loads: it collects the cubes, scrambles them from the level seed and enables input two
 * seconds later. LateUpdate then adds travelled distance to the score and adjusts zoom to keep the
 * cubes on screen. checkWin, called from the cube triggers, saves the record and the unlock, and
 * AddStripes then returns to scene 1.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
public class CameraScript : MonoBehaviour {
	private float distance = 15f;
	public float xSpeed = 100.0f;
	public float ySpeed = 100.0f;
	private Vector3 position = Vector3.zero;
	private Vector3 positionChange = Vector3.zero;
	private Vector3 lastPos = Vector3.zero;	
	public static bool playSounds = true;
	public static bool playMusic = true;
	private Transform target = null;
	public Transform stripe;
	public Transform audioObject;
	public Transform text;
	private List<Transform> activeSounds = new List<Transform>();
	public Camera cam;
	private int levelSeed = 1;
	private int currentLevel;
	private float zoomTarget = 0;
	private float zoomOut = 0;
	private float xVel = 0;
	private float yVel = 0;
	private bool ready = false;
	private bool won = false;
	private Cube[] cubes;
	/// <summary>
	/// Sum of per-frame orbit displacement since Activate; lower is better, since checkWin stores
	/// it only when it is below the saved value.
	/// </summary>
	private float movement;
	/// <summary>
	/// Holds only the last frame's displacement; CubeCenter refuses to lock cubes while it exceeds
	/// 2.
	/// </summary>
	private float mouseMove = 0;
	public Vector3 PositionChange{
		get{
			return positionChange;
		}
		set{
			positionChange = value;
		}
	}
	public bool Ready{
		get{
			return ready;
		}
		set{
			ready = value;
		}
	}
	public bool Won{
		get{
			return won;
		}
		set{
			won = value;
		}
	}
	public float Movement{
		get{
			return movement;
		}
		set{
			movement = value;
		}
	}
	public float MouseMove{
		get{
			return mouseMove;
		}
		set{
			mouseMove = value;
		}
	}
	public AudioClip[] sounds;
	
	void OnLevelWasLoaded(){
		ready = false;
		won = false;
		// Only scenes above index 1 start a puzzle; AddStripes returns to scene 1 with the menu
		// camera enabled.
		if(Application.loadedLevel > 1)
			Activate();
	}
	public void PlaySound(int index){
		if(!playSounds)
			return;
		// The index steps back after RemoveAt so no entry is skipped. A clip that started less
		// than 0.1 seconds ago is not started again, so several cubes locking in one frame give
		// one sound.
		for(int c = 0; c < activeSounds.Count; c++){
			if(activeSounds[c] == null){
				activeSounds.RemoveAt(c);
				c--;
			}else if(activeSounds[c].audio.clip == sounds[index] && activeSounds[c].audio.time < .1f)
				return;
		}
		Transform soundObject = (Transform)Instantiate(audioObject, transform.position, transform.rotation);
		activeSounds.Add(soundObject);
		soundObject.audio.clip = sounds[index];
		soundObject.audio.Play();
	}
	public void Activate(){
		animation.Play();
		movement = 0;
		foreach(Transform cube in transform){
			if(cube.name == "Cube")
				cube.gameObject.active = false;
		}
		target = GameObject.Find("Center").transform;
		
		Level level = target.GetComponent<Level>();
		levelSeed = level.levelSeed;
		currentLevel = level.currentLevel;
		GameObject[] cubeObjs = GameObject.FindGameObjectsWithTag("Cube");
		cubes = new Cube[cubeObjs.Length];
		for(int c = 0; c < cubes.Length; c++){
			cubes[c] = cubeObjs[c].transform.GetComponent<Cube>();
		}
		if(target == null){
			return;
		}
		zoomOut = zoomTarget;
		transform.eulerAngles = Vector3.zero;
		transform.parent.position = transform.parent.TransformPoint(Vector3.zero);
		
		// The orbit point lies distance units behind the target along the parent's facing; lastPos
		// matches it, so the first frame yields no displacement.
		position = (transform.parent.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);
		lastPos = position;
		
		PrepCubes();
		
		Screen.lockCursor = true;
		Screen.showCursor = false;
		if(rigidbody){
			rigidbody.freezeRotation = true;
		}
		StartCoroutine(MakeReady ());
	}
	IEnumerator MakeReady(){
		yield return new WaitForSeconds(2f);
		ready = true;
	}
	// Update is called once per frame
	void LateUpdate () {	
		float x = -Input.GetAxis("LookY") + Input.GetAxis("ControllerLookY") * Time.deltaTime * 150;
		float y = Input.GetAxis("LookX") + Input.GetAxis("ControllerLookX") * Time.deltaTime * 150;
		// This is reset every frame, so readers of PositionChange see zero whenever the early
		// return below is taken.
		positionChange = Vector3.zero;
		if(!ready || target == null || won)
			return;
		if(Input.GetKeyDown("escape") || Input.GetButtonDown("Back")){
			won = true;
			StartCoroutine(AddStripes());
		}
		// Mathf.SmoothStep clamps t to 1, so with t of 75 zoomOut takes zoomTarget in one frame.
		zoomOut = Mathf.SmoothStep(zoomOut, zoomTarget, 75);
		
		transform.parent.Rotate(new Vector3(x * ySpeed * .02f, y * xSpeed * .02f, 0));
		
		// The orbit point ignores zoom, so cube movement and score are unaffected by zooming; only
		// the camera placement two lines below is pushed back by zoomOut.
		position = (transform.parent.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);

		positionChange = position - lastPos;
		mouseMove = positionChange.magnitude;
		movement += positionChange.magnitude;
		lastPos = position;
		transform.parent.position = (transform.parent.rotation * new Vector3(0.0f, 0.0f, -distance-zoomOut) + target.position);
		foreach(Cube c in cubes){
			c.MoveCube(positionChange);
		}
		
		CheckCubes();
	}
	/// <summary>
	/// Runs after a win or exit: places a stripe at a fixed camera offset with the parent's
	/// rotation briefly zeroed. It clears the text, then hands control to MenuCameraScript with the
	/// puzzle's index minus one and loads scene 1.
	/// </summary>
	IEnumerator AddStripes(){
		yield return new WaitForSeconds(4f);
		Vector3 oldRot = transform.eulerAngles;
		transform.parent.eulerAngles = Vector3.zero;
		
		Transform newStripe = (Transform) Instantiate(stripe, transform.TransformPoint(new Vector3(-1.5f, -4.5f, 4.5f)), stripe.rotation);
		newStripe.GetComponent<Plane>().SetUp(0, GetComponent<MenuCameraScript>().colors);
		newStripe.parent = transform;
		transform.parent.eulerAngles = oldRot;
		yield return new WaitForSeconds(2.5f);
		(text.GetComponent<TextMesh>()).text = "";
		enabled = false;
		MenuCameraScript menuCam = GetComponent<MenuCameraScript>();
		menuCam.enabled = true;
		menuCam.LastPlayedLevel = Application.loadedLevel - 1;
		Application.LoadLevel(1);
		
	}
	IEnumerator addText(string newText){
		yield return new WaitForSeconds(2);
		(text.GetComponent<TextMesh>()).text = newText;
	}
	private void CheckCubes(){
		bool bigger = false;
		bool smaller = false;
		// Each cube is judged by its parent's viewport position: outside the 0 to 1 screen sets
		// bigger, and outside the 0.1 to 0.9 inner area sets smaller.
		foreach(Cube c in cubes){
			Vector2 cubePos = cam.WorldToViewportPoint(c.transform.parent.position);
			if(cubePos.x >= 0 && cubePos.x <= 1 && cubePos.y >= 0 && cubePos.y <= 1){
				
			}else
				bigger = true;
			if(cubePos.x >= .1f && cubePos.x <= .9f && cubePos.y >= .1f && cubePos.y <= .9f){
				
			}else
				smaller = true;
			
		}
		// Zoom grows 0.5 per frame while any cube is off screen and shrinks 0.5 only when all
		// cubes are inside the inner area; between the bands it holds. For example, a zoomTarget
		// of 1 with all cubes centred reaches 0 in two frames.
		if(bigger)
			zoomTarget += 0.5f;
		else if(zoomTarget > 0 && !smaller){
			zoomTarget -= 0.5f;
			zoomTarget = Mathf.Clamp(zoomTarget, 0, zoomTarget);
		}
	}
	public void checkWin(){
		bool allLocked = true;
		foreach(Cube c in cubes){
			if(!c.Locked){
				allLocked = false;
				break;
			}
		}
		if(allLocked){
			won = true;
			string wonText = "";
			// Keys are "Level " plus currentLevel+1, the form LevelSelect reads; a missing key
			// defaults to infinity, so a first completion is always a record.
			if(PlayerPrefs.GetFloat("Level " + (currentLevel+1), Mathf.Infinity) > movement){
				PlayerPrefs.SetFloat("Level " + (currentLevel+1), movement);
				wonText += "New Personal Record\n";
			}
			wonText += (int)movement;
			StartCoroutine(addText(wonText));
			if(PlayerPrefs.GetInt("UnlockedLevels", 1) < currentLevel + 1){
				PlayerPrefs.SetInt("UnlockedLevels", currentLevel + 1);
			}
			StartCoroutine(AddStripes());
			foreach(Cube c in cubes){
				c.Grow ();
			}
		}
	}
	private void PrepCubes(){
		// Seeding the shared generator makes the scramble the same on every attempt at this level.
		UnityEngine.Random.seed = levelSeed;
		Vector3 rotation = new Vector3(UnityEngine.Random.Range(-180, 180), 
									   UnityEngine.Random.Range(-180, 180), 
									   UnityEngine.Random.Range(-180, 180));
		// Each axis turns in 5-degree steps, and each step moves the cubes by its displacement as
		// if the player had turned. A value of 12 runs steps at 0, 5 and 10, turning 15 degrees,
		// so each angle rounds up in magnitude to a multiple of 5.
		if(rotation.x > 0)
			for(int x = 0; x < rotation.x; x += 5){
				transform.parent.Rotate(new Vector3(5, 0, 0));
			position = (transform.parent.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);

				positionChange = position - lastPos;
				foreach(Cube c in cubes){
					c.MoveCube(positionChange);
				}
				lastPos = position;
				
			}
		else if(rotation.x < 0)
			for(int x = 0; x > rotation.x; x -= 5){
				transform.parent.Rotate(new Vector3(-5, 0, 0));
			position = (transform.parent.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);

				positionChange = position - lastPos;
				foreach(Cube c in cubes){
					c.MoveCube(positionChange);
				}
				lastPos = position;
			}
		if(rotation.y > 0)
			for(int y = 0; y < rotation.y; y += 5){
				transform.parent.Rotate(new Vector3(0, 5, 0));
			position = (transform.parent.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);

				positionChange = position - lastPos;
				foreach(Cube c in cubes){
					c.MoveCube(positionChange);
				}
				lastPos = position;
			}
		else if(rotation.y < 0)
			for(int y = 0; y > rotation.y; y -= 5){
				transform.parent.Rotate(new Vector3(0, -5, 0));
			position = (transform.parent.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);

				positionChange = position - lastPos;
				foreach(Cube c in cubes){
					c.MoveCube(positionChange);
				}
				lastPos = position;
			}
		if(rotation.z > 0)
			for(int z = 0; z < rotation.z; z += 5){
				transform.parent.Rotate(new Vector3(0, 0, 5));
			position = (transform.parent.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);

				positionChange = position - lastPos;
				foreach(Cube c in cubes){
					c.MoveCube(positionChange);
				}
				lastPos = position;
			}
		else if(rotation.z < 0)
			for(int z = 0; z > rotation.z; z -= 5){
				transform.parent.Rotate(new Vector3(0, 0, -5));
			position = (transform.parent.rotation * new Vector3(0.0f, 0.0f, -distance) + target.position);

				positionChange = position - lastPos;
				foreach(Cube c in cubes){
					c.MoveCube(positionChange);
				}
				lastPos = position;
			}
		transform.parent.position = position;
		
	}
}
