/*
 * A MonoBehaviour whose Start and Update hooks do nothing.
 */
using UnityEngine;

public class BlockTrigger : MonoBehaviour {


	void Start() {

	}

	void Update() {

	}
}
