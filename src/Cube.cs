/*
 * Moves one puzzle piece by the orbit displacement through per-axis offset vectors, and after a
 * win stretches its parent upward. While the piece is unlocked, MoveCube shifts this object; once
 * CubeCenter sets Locked, it shifts the collider instead. Start finds the Player's CameraScript,
 * which plays every sound.
 */
using UnityEngine;
using System.Collections;

public class Cube : MonoBehaviour {
	public Transform collider;
	public Vector3 xOffset;
	public Vector3 yOffset;
	public Vector3 zOffset;
	public float waitGrow = 1f;
	private float growTimer = 0;
	private bool locked = false;
	private Vector3 extraPos = Vector3.zero;
	private bool grow = false;
	private Transform player;
	private CameraScript pCam;
	public bool Locked{
		get{
			return locked;
		}
		set{
			locked = value;
		}
	}
	public Transform Player{
		get{
			return player;
		}
		set{
			player = value;
		}
	}
	public CameraScript PCam{
		get{
			return pCam;
		}
		set{
			pCam = value;
		}
	}
		
	// Use this for initialization
	void Start () {
		Transform parent = transform.parent;
		Vector3 position = parent.position;
		Vector3 randomness = new Vector3(Random.Range(-.001f, .001f),
										 Random.Range(-.001f, .001f), 
											 Random.Range(-.001f, .001f));
		parent.position = position + randomness;
		player = GameObject.Find("Player").transform;
		pCam = player.GetComponent<CameraScript>();
	}
	public void PlaySound(int start){
		int c = start;
		string name = renderer.material.name;
		// Unity names material instances with the 11-character suffix " (Instance)", removed here
		// to get the colour name. The colour then adds 0 to 6 to start, and an unknown name adds
		// 0.
		name = name.Remove(name.Length - 11);
		switch(name){
			case "Red":
				c += 0;
			break;
			case "Yellow":
				c += 1;
			break;
			case "Blue":
				c += 2;
			break;
			case "Green":
				c += 3;
			break;
			case "Pink":
				c += 4;
			break;
			case "Purple":
				c += 5;
			break;
			case "80s Green":
				c += 6;
			break;
			default:
				c += 0;
			break;
		}
		pCam.PlaySound(c);
	}
	/// <summary>
	/// Moves the collider to the piece, then shifts the piece half a unit up and the parent half a
	/// unit down in the parent's space. It hides the parent, and after waitGrow plays sound 14 plus
	/// the colour and starts growth.
	/// </summary>
	public void Grow(){
		collider.position = transform.position;
		transform.position = (transform.parent.TransformPoint(Vector3.zero));
		transform.position = (transform.parent.TransformPoint(new Vector3(0, .5f, 0)));
		transform.parent.position = (transform.parent.TransformPoint(new Vector3(0, -.5f, 0)));
		
		transform.parent.renderer.enabled = false;
		StartCoroutine(StartGrow());
		
	}
	IEnumerator StartGrow(){
		yield return new WaitForSeconds(waitGrow);
		PlaySound(14);
		grow = true;
		
	}
	
	public void MoveCube(Vector3 positionChange){
		Vector3 pos = Vector3.zero;
		
		// A locked piece stays put while its collider keeps following the displacement.
		if(!locked){
			pos = transform.position;
		}else{
			pos = collider.position;
		}
		
		pos += xOffset * positionChange.x;
		pos += yOffset * positionChange.y;
		pos += zOffset * positionChange.z;
		if(!locked)
			transform.position = pos;
		else
			collider.position = pos;
	}
	// Update is called once per frame
	void LateUpdate () {
		if(grow){
			growTimer += Time.deltaTime;
		// For the first second the parent's y scale grows by 25 per second, then the parent rises
		// one unit per second in its own space.
		if(growTimer < 1f)
				transform.parent.localScale += Time.deltaTime * new Vector3(0, 1, 0) * 25;
			else
				transform.parent.position = transform.parent.TransformPoint(Time.deltaTime * new Vector3(0,1,0));
			
		}
	}
}
