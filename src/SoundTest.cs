/*
 * Loads a fixed list of named sound files from disk at start, and again whenever R is pressed. It
 * plays them by name as one-shots on the attached AudioSource; a sound that has not finished
 * loading is silently skipped.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.IO;
using System.Linq;

public class SoundTest : MonoBehaviour {

	private string _path;
	private AudioSource _source;

	public Dictionary<string, AudioClip> Sounds = new Dictionary<string, AudioClip>();

	void Start() {
		_source = GetComponent<AudioSource>();
		if (Application.isEditor) {
			// In the editor the folder is the project's Assets/Sounds; in builds it is Sounds
			// relative to the working directory.
			_path = "Assets/Sounds/";
		}
		else {
			_path = "./Sounds/";
		}
		ReloadSounds();
	}

	void Update() {
		if (Input.GetKeyDown(KeyCode.R)) {
			ReloadSounds();
		}
	}

	public void ReloadSounds() {
		List<string> soundNames = new List<string> { "Fire", "Hit", "Death", "BaseDestroy", "WallHit", "telekinesis_start", "twilight_hit" };
		var dir = new DirectoryInfo(_path);
		var files = dir.GetFiles();
		// Matches on the file name without its extension, so that name becomes the key Play looks
		// up; if several extensions share a name, the clip that finishes loading last wins.
		foreach (var file in files.Where(a => soundNames.Contains(Path.GetFileNameWithoutExtension(a.Name)))) {
			StartCoroutine(LoadFile(file.FullName));
		}
	}

	void Play(string name) {
		AudioClip clip;
		if (!Sounds.TryGetValue(name, out clip))
			return;
		_source.PlayOneShot(clip);
	}

	public void PlayFire() {
		Play("Fire");
	}

	public void PlayWallHit() {
		Play("WallHit");
	}

	public void PlayDeath() {
		Play("Death");
	}

	public void PlayBaseDestroy() {
		Play("BaseDestroy");
	}

	public void PlayTelekinesisStart() {
		Play("telekinesis_start");
	}

	public void PlayTwilightHit() {
		Play("twilight_hit");
	}
	

	IEnumerator LoadFile(string path) {
		WWW www = new WWW("file://" + path);

		print("loading " + path);
		AudioClip clip = www.GetAudioClip();

		// Yields the request until the clip can play, then stores it under its file name,
		// replacing any earlier clip.
		while (!clip.isReadyToPlay) {
			yield return www;
		}
		print("done loading");
		clip.name = Path.GetFileNameWithoutExtension(path);
		Sounds[clip.name] = clip;
	}
}
