/*
 * An enemy whose hit hands its removal and any bonus drop to the scene controller.
 */
using UnityEngine;

public class EnemyCharacter : Character {
	public bool HasBonus;

	public override void OnHit() {
		var sceneController = GameObject.Find("SceneController").GetComponent<SceneController>();
		sceneController.DestroyEnemy(gameObject);
	}
}
