/*
 * Toggles music with M, stores the choice in PlayerPrefs under Mute (1 means muted), and applies
 * it to the attached AudioSource at start.
 */
using UnityEngine;

public class SoundPrefs : MonoBehaviour {

	private bool _mute;

	void Start () {
		_mute = PlayerPrefs.GetInt("Mute", 0) == 1;
		SetMusic();
	}

	void Update () {
		if(Input.GetKeyDown(KeyCode.M)) {
			_mute = !_mute;
			PlayerPrefs.SetInt("Mute", _mute ? 1 : 0);
			SetMusic();
		}
	}

	void SetMusic() {
		if (_mute)
			GetComponent<AudioSource>().Stop();
		else
			GetComponent<AudioSource>().Play();
	}
}
