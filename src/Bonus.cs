/*
 * Applies its BonusInfo to the first character whose collider enters this trigger, then destroys
 * itself.
 */
using Assets.Scripts.Bonus;
using UnityEngine;

public class Bonus : MonoBehaviour {
	public BonusInfo BonusInfo;

	void OnTriggerEnter2D(Collider2D other) {
		var character = other.GetComponent<Character>();
		if (character == null)
			return;
		BonusInfo.Act(character);
		Destroy(gameObject);
	}
}
