/*
 * A player character that records its starting snowball speed and ball limit in Start, so that
 * Reset after a hit removes collected bonuses. Speed bonuses stack up to three grades.
 */
using UnityEngine;

public class PlayerCharacter : Character {
	public int LivesCount = 2;
	public Point RespawnPoint;
	private MapInfo mapInfo = new MapInfo();
	private SceneController _scene;
	private float _snowBallSpeed;
	private int _maxBallCount;
	private int _ballSpeedGrade;

	void Start() {
		_scene = GameObject.Find("SceneController").GetComponent<SceneController>();
		_snowBallSpeed = SnowBallSpeed;
		_maxBallCount = MaxBallCount;
	}

	void Update() {

	}

	public override void OnHit() {
		_scene.TempRemovePlayer(gameObject);
		Reset();
	}

	public override void AddSnowBallSpeed() {
		if (_ballSpeedGrade >= 3)
			return;
		_ballSpeedGrade++;
		// Example: a base speed of 5 becomes 6, 7, then 8; any further bonus is ignored.
		SnowBallSpeed = _snowBallSpeed + (1 * _ballSpeedGrade);
	}

	public void Reset() {
		SnowBallSpeed = _snowBallSpeed;
		MaxBallCount = _maxBallCount;
		_ballSpeedGrade = 0;
	}
}
