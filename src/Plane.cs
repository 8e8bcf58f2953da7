/*
 * Builds a chain of stripes: each one spawns a successor beside it after 0.075 seconds up to
 * number 20, giving 21 in all. Each stripe stretches along local Y, starts drifting along it at
 * 2.25 seconds and destroys itself at 5.25 seconds.
 */
using UnityEngine;
using System.Collections;

public class Plane : MonoBehaviour {
	public Transform plane;
	public Material[] materials;
	private int number;
	public int Number{
		get{return number;}
		set{number = value;}
	}
	private bool grow;
	private int maxNumber = 20;
	public int[] colors = new int[]{0,1,2};
	
	void Start () {
		StartCoroutine(Grow());
		// The spawner calls SetUp right after Instantiate, before Start runs, so number is already
		// set here.
		if(number < maxNumber){
			StartCoroutine(SpawnNext());
		}
	}
	
	public void SetUp (int numb, int[] newCols) {
		number = numb;
		colors = newCols;
		// With colors {0,1,2}, stripe 4 uses colors[1] as its material index.
		int colIndx = colors[number%colors.Length];
		transform.GetChild(0).renderer.material = materials[colIndx];
	}
	
	IEnumerator SpawnNext () {
		yield return new WaitForSeconds(0.075f);
		var newStripe = (Transform)Instantiate(plane, transform.position,transform.rotation);
		// The clone copies this stripe's stretched scale, so it is reset.
		newStripe.localScale = Vector3.one;
		newStripe.parent = transform.parent;
		if(number%2 == 0){
			newStripe.position = transform.TransformPoint(new Vector3(-0.499f,-0.5f,0));
		}else{
			newStripe.position = transform.TransformPoint(new Vector3(-0.499f,-0.499f,0));
		}
		newStripe.GetComponent<Plane>().SetUp(number+1,colors);
		
	}
	
	IEnumerator Grow () {
		yield return new WaitForSeconds(2.25f);
		grow = true;
		yield return new WaitForSeconds(3);
		Destroy(gameObject);
	}
	
	void Update () {
		Vector3 scale = transform.localScale;
		scale.y += Time.deltaTime * 20;
		transform.localScale = scale;
		if(grow){
			// TransformPoint applies the growing scale, so the drift speeds up as the stripe
			// stretches.
			transform.position = transform.TransformPoint(new Vector3(0,Time.deltaTime*0.3f,0));
		}
	}
}
