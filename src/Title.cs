/*
 * Pops the object open by growing its width 3 units per second, with height kept at 0.66215 of
 * width. At full size it pins the scale, moves the title to its top-left corner and shifts itself,
 * then after three seconds shrinks back to zero.
 */
using UnityEngine;
using System.Collections;

public class Title : MonoBehaviour {
	public Transform title;
	private bool shrink;
	
	private void Update () {
		if(!shrink){
			if(transform.localScale.x < 1){
				float width = transform.localScale.x + Time.deltaTime*3;
				float height = width * 0.66215f;
				transform.localScale = new Vector3(width,height,1);
				// Growth from zero scale takes about a third of a second.
				if(transform.localScale.x >= 1){
					transform.localScale = new Vector3(1,0.66215f,1);
					title.position = transform.TransformPoint(new Vector3(-0.5f,0.5f,0));
					transform.position = transform.TransformPoint(new Vector3(1,-1,0));
					StartCoroutine(Shrink());
				}
			}
		}
		if(shrink){
			if(transform.localScale.x > 0){
				float width = transform.localScale.x - Time.deltaTime*3;
				float height = width * 0.66215f;
				transform.localScale = new Vector3(width,height,1);
				if(transform.localScale.x <= 0){
					transform.localScale = new Vector3(0,0,0);
				}
			}
		}
	}
	
	IEnumerator Shrink () {
		yield return new WaitForSeconds(3);
		shrink = true;
	}
}
