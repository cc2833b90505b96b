/*
 * A projectile that moves on its rigidbody velocity while a simulated height rises and falls under
 * gravity, lifting the child sprite. It is destroyed when the height reaches zero or on hits: it
 * calls OnHit on entities of another group, stops on solid colliders and other snowballs, and
 * damages blocks. Destruction returns a ball to the owning Character and leaves particles.
 */
using UnityEngine;

public class Snowball : MonoBehaviour {
	private Transform _spriteTransform;
	private Rigidbody2D _rigidbody;
	private MapInfo _mapInfo;
	private SoundTest _sound;

	public GameObject Particles;
	public Vector2 Velocity;

	public int GroupId;

	public Character Character;

	public float Height = 0.25f;
	public float Gravity = -0.05f;
	
	private float VSpeed = 0.55f;
	private bool _destroyed;

	void Start() {
		_sound = GameObject.Find("SoundTest").GetComponent<SoundTest>();
		_spriteTransform = transform.GetChild(0);
		_rigidbody = GetComponent<Rigidbody2D>();
		_mapInfo = new MapInfo();
		_rigidbody.velocity = Velocity;
		UpdateSpritePosition();
	}

	void Update() {
		// Z follows y, matching how MapInfo makes z grow with the row.
		transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.y);

		// With the defaults (height 0.25, speed 0.55, gravity -0.05), height peaks near 3.3 after
		// 11 s and reaches zero after about 22 s, unless a collision ends the flight first.
		VSpeed += Gravity * Time.deltaTime;
		Height += VSpeed * Time.deltaTime;
		UpdateSpritePosition();
		if (Height <= 0) {
			DestroySnowball();
		}
	}

	void UpdateSpritePosition() {
		_spriteTransform.localPosition = new Vector3(0, Height, 0);
	}

	void OnTriggerEnter2D(Collider2D other) {
		if (_destroyed)
			return;
		var entity = other.GetComponent<Entity>();
		if (entity != null){
			if (entity.GroupId != GroupId) {
				entity.OnHit();
				DestroySnowball();
			}
			return;
		}
		// There is no return after destroying, so a block collider still takes its hit below; a
		// trigger that is neither a snowball nor a block does nothing.
		if (!other.isTrigger || other.GetComponent<Snowball>() != null) {
			DestroySnowball();
		}
		var block = other.GetComponentInParent<BlockController>();
		if (block == null)
			return;
		int x, y;
		_mapInfo.ToMapPosition(other.transform.position.x, other.transform.position.y, out x, out y);
		block.HitBlock(x, y - 2);
		_sound.PlayWallHit();
		
	}

	public void DestroySnowball() {
		Character.BallCount--;
		Destroy(gameObject);
		// Destroy takes effect only at the end of the frame, so this flag stops a second trigger
		// in the same frame from decrementing BallCount again.
		_destroyed = true;
		var particles = Instantiate(Particles);
		particles.transform.position = _spriteTransform.position;
		Destroy(particles, particles.GetComponent<ParticleSystem>().main.duration);
	}
}
