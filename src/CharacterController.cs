/*
 * Drives one character each frame from either player input or AI control, chosen in Start by
 * whether its Character is a PlayerCharacter. Update first stops the body, then moves it at Speed
 * in the facing direction. While fewer than MaxBallCount balls are counted, it also spawns a
 * snowball from the prefab that carries the character's group, height and ball speed. DoDeath
 * freezes the character and destroys it half a second later.
 */
using System.Collections;
using Assets.Sripts;
using UnityEngine;

public class CharacterController : MonoBehaviour {
	public float Speed;
	public GameObject SnowballPrefab;
	public int PlayerNumber;
	public bool DisableControl;

	private Character _character;
	private Rigidbody2D _rigidbody;
	private SoundTest _sound;
	private ControlBase _control;
	private Direction _direction = Direction.Up;

	void Start() {
		var scene = GameObject.Find("SceneController").GetComponent<SceneController>();
		_sound = GameObject.Find("SoundTest").GetComponent<SoundTest>();
		_character = GetComponent<Character>();
		_rigidbody = GetComponent<Rigidbody2D>();
		if (_character is PlayerCharacter) {
			var control = new PlayerControl();
			// PlayerNumber 1, the second player, reads the axes ending in 2; any other number
			// keeps PlayerControl's own names.
			if (PlayerNumber == 1) {
				control.HAxisButton = "Horizontal2";
				control.VAxisButton = "Vertical2";
				control.FireButton = "Fire2";
			}
			_control = control;
		}
		else {
			_control = new AIControl(_character, scene);
		}
	}

	void Update() {
		// The velocity is zeroed every frame, so a character stops when no move comes and stays
		// still while DisableControl is set.
		_rigidbody.velocity = Vector2.zero;
		if (DisableControl)
			return;
		var move = _control.Move();
		if (move.HasValue) {
			_direction = move.Value;
			_rigidbody.velocity = Facing() * Speed;
		}
		if (_control.Fire() && _character.BallCount < _character.MaxBallCount) {
			var snowball = Instantiate(SnowballPrefab).GetComponent<Snowball>();
			snowball.transform.position = transform.position;
			snowball.Velocity = Facing() * _character.SnowBallSpeed;
			snowball.GroupId = _character.GroupId;
			snowball.Character = _character;
			snowball.Height = _character.Height;
			_character.BallCount++;
			if (_character is PlayerCharacter)
				_sound.PlayTelekinesisStart();
			else
				_sound.PlayFire();
		}
	}

	Vector2 Facing() {
		switch (_direction) {
		case Direction.Left:
			return new Vector2(-1f, 0f);
		case Direction.Right:
			return new Vector2(1f, 0f);
		case Direction.Down:
			return new Vector2(0f, -1f);
		default:
			return new Vector2(0f, 1f);
		}
	}

	public IEnumerator DoDeath() {
		DisableControl = true;
		yield return new WaitForSeconds(0.5f);
		Destroy(gameObject);
	}
}
