/*
 * Snaps a piece into place when this trigger meets its grandparent's collider and releases it on
 * exit, playing a sound each time. Locking happens only while the camera is ready, not won, and
 * moved at most 2 units last frame.
 */
using UnityEngine;

public class CubeCenter : MonoBehaviour {
	public Transform cube;
	private Cube cubeScript;
	
	// Use this for initialization
	void Start () {
		cubeScript = cube.GetComponent<Cube>();
		Transform center = GameObject.Find("Center").transform;
	}
	void OnTriggerEnter(Collider other){
		if(!cubeScript.PCam || !cubeScript.PCam.Ready || cubeScript.PCam.Won || cubeScript.PCam.MouseMove > 2)
			return;
		if(other.transform == transform.parent.parent){
			cubeScript.Locked = true;
			cube.transform.position = other.transform.position;
			cubeScript.PlaySound(0);
			cubeScript.PCam.checkWin();
		}
	}
	void OnTriggerStay(Collider other){
		// Repeats the enter check on each overlapping frame, so a piece passed too fast on entry
		// can still lock once movement slows; pieces already locked are skipped.
		if(!cubeScript.PCam || cubeScript.Locked || !cubeScript.PCam.Ready || cubeScript.PCam.Won || cubeScript.PCam.MouseMove > 2)
			return;
		if(other.transform == transform.parent.parent){
			cubeScript.Locked = true;
			cube.transform.position = other.transform.position;
			cubeScript.PlaySound(0);
			cubeScript.PCam.checkWin();
		}
	}
	void OnTriggerExit(Collider other){
		if(!cubeScript.PCam || cubeScript.PCam.Won || !cubeScript.Locked)
			return;
		if(other.transform == transform.parent.parent){
			cubeScript.Locked = false;
			transform.parent.position = transform.position;
			transform.position = (transform.parent.TransformPoint(Vector3.zero));
			cubeScript.PlaySound(7);
		}
	}
}
