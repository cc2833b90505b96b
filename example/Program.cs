// The host's part: builds in code what the Unity scene and its prefabs would hold, then plays the game with player 1's keys pressed as a player would.
using System;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;

public static class Host {
	/// <summary>
	/// Collider size shared by the characters, the base and the bonuses; the snowball gets its own,
	/// smaller box.
	/// </summary>
	static readonly Vector2 Cell = new Vector2(0.18f, 0.13f);

	public static SceneController Setup(int playersCount) {
		// Reset clears the previous scene, assets, input and clock, so tests can call Setup again.
		Engine.Reset();
		Common.PlayersCount = playersCount;
		// Two bonus sprites and four border sprites are registered at the paths where
		// Resources.Load and LoadAll look them up.
		Resources.Add("Bonus", new Sprite { name = "SnowBallSpeed" });
		Resources.Add("Bonus", new Sprite { name = "MaxBallCount" });
		for (int i = 0; i < 4; i++)
			Resources.Add("Border", new Sprite());

		var particles = new GameObject("Particles");
		particles.AddComponent<ParticleSystem>().main.duration = 0.5f;
		// The snowball's box is a trigger, so it raises OnTriggerEnter2D instead of being stopped
		// by bricks.
		var snowball = Prefab("Snowball", new Vector2(0.06f, 0.06f), true);
		snowball.AddComponent<Rigidbody2D>();
		// The child is copied along with the snowball by Instantiate.
		new GameObject("Sprite").transform.parent = snowball.transform;
		var ball = snowball.AddComponent<Snowball>();
		ball.Particles = particles;
		ball.Gravity = -1.2f;
		var twilight = Character<PlayerCharacter>("Twilight", 0, 0.6f, snowball);
		var enemy = Character<EnemyCharacter>("Enemy", 1, 0.4f, snowball);
		var lives = new GameObject("Lives");
		lives.AddComponent<Lives>();
		var baseObj = Prefab("Base", Cell);
		baseObj.AddComponent<Base>();
		var bonus = Prefab("Bonus", Cell, true);
		bonus.AddComponent<Bonus>();
		var win = new GameObject("Win");
		win.AddComponent<SpriteRenderer>();
		var lose = new GameObject("Lose");
		lose.AddComponent<SpriteRenderer>();
		// Resources.Add takes each object out of the scene, so prefabs neither run their scripts
		// nor collide; copies made by Instantiate carry the name plus (Clone).
		foreach (var prefab in new[] { particles, snowball, twilight, enemy, lives, baseObj, bonus, win, lose })
			Resources.Add("Prefabs/" + prefab.name, prefab);

		var scene = new GameObject("SceneController").AddComponent<SceneController>();
		scene.EnemyPrefabs = new[] { enemy };
		var sound = new GameObject("SoundTest");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundTest>();
		new GameObject("BlockController").AddComponent<BlockController>();
		var music = new GameObject("Music");
		music.AddComponent<AudioSource>().clip = new AudioClip { name = "Music" };
		music.AddComponent<SoundPrefs>();
		return scene;
	}

	static GameObject Prefab(string name, Vector2 size, bool isTrigger = false) {
		var go = new GameObject(name);
		go.AddComponent<SpriteRenderer>();
		var box = go.AddComponent<BoxCollider2D>();
		box.size = size;
		box.isTrigger = isTrigger;
		return go;
	}

	static GameObject Character<T>(string name, int groupId, float speed, GameObject snowball) where T : Character, new() {
		var go = Prefab(name, Cell);
		go.AddComponent<Rigidbody2D>();
		var character = go.AddComponent<T>();
		character.GroupId = groupId;
		character.Height = 0.1f;
		character.SnowBallSpeed = 1.5f;
		character.MaxBallCount = 1;
		var controller = go.AddComponent<CharacterController>();
		controller.Speed = speed;
		controller.SnowballPrefab = snowball;
		return go;
	}

	static void Main(string[] args) {
		Directory.SetCurrentDirectory(AppContext.BaseDirectory);
		// The player count comes from the first argument and is 1 by default.
		Setup(args.Length > 0 ? int.Parse(args[0]) : 1);
		var hands = new System.Random();
		// The loop stops when the game loads another scene or after 300 simulated seconds, which
		// is 15000 frames at 0.02 s each.
		for (int frame = 0; SceneManager.LoadedScene == null && Time.time < 300f; frame++) {
			// Every 50 frames, which is one second, a new key is picked: 0 is none, 1 is left, 2
			// is right, 3 is down, and 4 or 5 is up.
			if (frame % 50 == 0) {
				var key = hands.Next(6);
				Input.SetAxis("Horizontal", key == 1 ? -1f : key == 2 ? 1f : 0f);
				Input.SetAxis("Vertical", key == 3 ? -1f : key >= 4 ? 1f : 0f);
			}
			// Fire is held for 15 frames out of every 30.
			Input.SetAxis("Fire1", frame % 30 < 15 ? 1f : 0f);
			Engine.Frame();
			// Every 250 frames, which is five seconds, the labels drawn by that frame's OnGUI are
			// printed.
			if (frame % 250 == 0)
				Console.WriteLine("[" + Time.time.ToString("0") + " s] " + string.Join(" | ", GUI.Labels));
		}
	}
}
