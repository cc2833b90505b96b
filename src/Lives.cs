/*
 * Shows one player's lives as a GUI label placed by PlayerNum, never printing a count below 0.
 */
using UnityEngine;

public class Lives : MonoBehaviour {
	public int PlayerNum;
	private int _lives;

	public void SetLives(int lives) {
		_lives = lives;
	}

	void OnGUI() {
		GUI.Label(new Rect(10 + PlayerNum * 90, 10, 80, 20), "P" + (PlayerNum + 1) + " lives: " + Mathf.Max(_lives, 0));
	}
}
