/*
 * The base entity: a hit destroys it and ends the game as lost.
 */
using UnityEngine;

public class Base : Entity {
	private SceneController _scene;

	void Start() {
		_scene = GameObject.Find("SceneController").GetComponent<SceneController>();
	}

	void Update() {

	}

	public override void OnHit() {
		Destroy(gameObject);
		_scene.LoseGame();
	}
}
