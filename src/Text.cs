/*
 * Fills the attached TextMesh with one of two fixed texts chosen by the text field: 1 gives the
 * game description and 2 the credits.
 */
using UnityEngine;
public class Text : MonoBehaviour {
	
	public int text = 1;
	private void Start () {
		// Any other value of text leaves the mesh showing an empty string.
		string txt = "";
		if(text == 1){
			txt = "Toys is a game about spatial awareness.\n"+
				"It features twelve different toys for you to solve.\n\n"+

				"As you move each toy around and observe it from\n"+
				"different angles the parts of it move around.\n"+
				"The challenge is to restore all the parts to their original\n"+
				"position simuntaneously.\n\n"+
				
				"Remember that a lower score is a better result.\n\n"+

				"Good luck and have fun!";
		}else if(text == 2){
			txt = "Toys was made by Alex Sample.\n\n" +
				  "It was made in seven days for the experimental\n" +
				  "gameplay project with the theme 'zero buttons'.\n\n" +
				  "Thank you for playing!\n\n" +
				  "Visit me at http://alexsample.example";
		}
		TextMesh mesh = GetComponent<TextMesh>();
		mesh.text = txt;
		
	}
	
}
