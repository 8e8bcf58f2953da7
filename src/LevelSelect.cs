/*
 * Shows a level selector as unlocked when MenuCameraScript's UnlockedLevels is at least its level
 * minus one, so a value of 1 unlocks levels 1 and 2. It shows the saved best score, truncated,
 * when one exists.
 */
using UnityEngine;

public class LevelSelect : MonoBehaviour {
	public int level = 1;
	public Transform visible;
	public Transform transparent;
	public int[] colors = new int[3]{0, 1, 2};
	public TextMesh text;
	private bool unlocked = false;
	public bool Unlocked{
		get{
			return unlocked;
		}
		set{
			unlocked = value;
		}
	}
	// Use this for initialization
	void Start () {
		MenuCameraScript mcs = GameObject.Find("Player").transform.GetComponent<MenuCameraScript>();
		if(mcs.UnlockedLevels >= level - 1)
		{
			visible.gameObject.SetActiveRecursively(true);
			transparent.gameObject.SetActiveRecursively(false);
			float score = PlayerPrefs.GetFloat("Level " + level, 0);
			if(score != 0)
				text.text = "" + (int)score;
    		unlocked = true;
		}
	}
	
}
