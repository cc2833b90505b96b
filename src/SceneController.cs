/*
 * Runs a match. Start spawns one or two players, the base, a border row and four edge colliders.
 * Update then spawns enemies, respawns players whose timer has expired, and checks for a win.
 * Enemies appear one at a time, at least two seconds apart, with at most six alive and twenty in
 * total, cycling through the spawn points. Hit callbacks from characters and the base come here to
 * remove enemies, drop bonuses, take lives and end the game; the main menu loads five seconds
 * after a win or loss.
 */
using Assets.Scripts.Bonus;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneController : MonoBehaviour {
	private MapInfo _mapInfo;
	private SoundTest _sound;
	private BlockController _blockController;
	private BonusManager _bonusManager;

	public GameObject[] EnemyPrefabs;
	private int CurrentSpawnPoint = 0;
	public GameObject Base;
	public List<GameObject> Enemies = new List<GameObject>();
	private int MaxEnemies = 6;
	/// <summary>
	/// Enemies not yet spawned; a win needs this and the live list both at zero.
	/// </summary>
	private int EnemiesLeft = 20;
	public List<PlayerInfo> Players = new List<PlayerInfo>();

	private bool SpawnTimerActive = false;
	private float SpawnTime;
	private bool _gameWon;


	void Start() {
		_mapInfo = new MapInfo();
		_bonusManager = new BonusManager(Resources.LoadAll<Sprite>("Bonus"));
		_sound = GameObject.Find("SoundTest").GetComponent<SoundTest>();
		_blockController = GameObject.Find("BlockController").GetComponent<BlockController>();

		var playerInfo = new PlayerInfo();
		// Spawn cells are in row 0: column 9 for player one and column 14 for player two.
		playerInfo.SpawnPoint = new Point(_mapInfo.CenterX - 2, 0);
		playerInfo.Character = Instantiate(Resources.Load<GameObject>("Prefabs/Twilight")).GetComponent<PlayerCharacter>();
		playerInfo.Character.transform.position = _mapInfo.ToScreenPosition(playerInfo.SpawnPoint.X, playerInfo.SpawnPoint.Y);
		playerInfo.Lives = Instantiate(Resources.Load<GameObject>("Prefabs/Lives")).GetComponent<Lives>();
		playerInfo.Lives.PlayerNum = 0;
		playerInfo.Lives.SetLives(playerInfo.Character.LivesCount);
		Players.Add(playerInfo);
		if (Common.PlayersCount == 2) {
			playerInfo = new PlayerInfo();
			playerInfo.SpawnPoint = new Point(_mapInfo.CenterX + 3, 0);
			playerInfo.Character = Instantiate(Resources.Load<GameObject>("Prefabs/Twilight")).GetComponent<PlayerCharacter>();
			playerInfo.Character.transform.position = _mapInfo.ToScreenPosition(playerInfo.SpawnPoint.X, playerInfo.SpawnPoint.Y);
			playerInfo.Lives = Instantiate(Resources.Load<GameObject>("Prefabs/Lives")).GetComponent<Lives>();
			playerInfo.Lives.PlayerNum = 1;
			playerInfo.Lives.SetLives(playerInfo.Character.LivesCount);
			// Only the second player's controller gets PlayerNumber 1; the first is left as
			// instantiated.
			var controller = playerInfo.Character.GetComponent<CharacterController>();
			controller.PlayerNumber = 1;
			Players.Add(playerInfo);
		}
		Base = Instantiate(Resources.Load<GameObject>("Prefabs/Base"));
		// Shifting half a cell right makes the base straddle columns 11 and 12.
		Base.transform.position = _mapInfo.ToScreenPosition(_mapInfo.CenterX, 0) + new Vector3(_mapInfo.CellWidth / 100f / 2, 0f, 0f);
		Sprite[] sprites = Resources.LoadAll<Sprite>("Border");
		GameObject go;
		// Places twelve border sprites on the doubled grid at normal-grid row 18.5, just above the
		// top row 17; the Border sheet needs at least four sprites.
		for (int x = 0; x < _mapInfo.MapWidth / 2; x++) {
			go = new GameObject();
			go.transform.position = _mapInfo.ToScreenPositionDoubled(x, _mapInfo.MapHeight / 2) + new Vector3(0f, 0f, 0.1f);
			go.transform.parent = transform;
			var renderer = go.AddComponent<SpriteRenderer>();
			renderer.sprite = sprites[3];
		}

		// Four invisible walls one cell outside the map (below, above, left and right), each 20
		// units long and (cell size - 2)/100 units thick.
		go = new GameObject();
		go.transform.position = _mapInfo.ToScreenPosition(_mapInfo.CenterX, -1);
		var collider = go.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(20, (_mapInfo.CellHeight - 2) / 100f);

		go = new GameObject();
		go.transform.position = _mapInfo.ToScreenPosition(_mapInfo.CenterX, _mapInfo.MapHeight);
		collider = go.AddComponent<BoxCollider2D>();
		collider.size = new Vector2(20, (_mapInfo.CellHeight - 2) / 100f);

		go = new GameObject();
		go.transform.position = _mapInfo.ToScreenPosition(-1, _mapInfo.CenterY);
		collider = go.AddComponent<BoxCollider2D>();
		collider.size = new Vector2((_mapInfo.CellWidth - 2) / 100f, 20);

		go = new GameObject();
		go.transform.position = _mapInfo.ToScreenPosition(_mapInfo.MapWidth, _mapInfo.CenterY);
		collider = go.AddComponent<BoxCollider2D>();
		collider.size = new Vector2((_mapInfo.CellWidth - 2) / 100f, 20);
	}

	void Update() {
		// Arms the timer once a slot frees up; after the last spawn it stays armed and spawns
		// nothing more.
		if (!SpawnTimerActive && Enemies.Count < MaxEnemies) {
			SpawnTimerActive = true;
			SpawnTime = Time.time + 2;
		}

		if (SpawnTimerActive && Time.time >= SpawnTime && EnemiesLeft > 0) {
			SpawnTimerActive = false;
			var enemy = Instantiate(EnemyPrefabs[0]);
			Enemies.Add(enemy);
			var point = _mapInfo.EnemySpawns[CurrentSpawnPoint];
			enemy.transform.position = _mapInfo.ToScreenPosition(point.X, point.Y, 0, 0f);
			CurrentSpawnPoint++;
			if (CurrentSpawnPoint >= _mapInfo.EnemySpawns.Length) {
				CurrentSpawnPoint = 0;
			}
			// With 20 to spawn, the enemies spawned when 17, 13, 9, 5 and 1 are left carry a
			// bonus: five in all.
			enemy.GetComponent<EnemyCharacter>().HasBonus = EnemiesLeft % 4 == 1;
			EnemiesLeft--;
		}
		// Clearing the timer makes the respawn happen once per death.
		foreach (var player in Players.Where(a => a.Timer.HasValue && Time.time >= a.Timer.Value)) {
			player.Timer = null;
			player.Character.gameObject.SetActive(true);
			player.Character.transform.position = _mapInfo.ToScreenPosition(player.SpawnPoint.X, player.SpawnPoint.Y);
		}
		// WinGame returns early after the first call, so it can run every frame once the condition
		// holds.
		if (EnemiesLeft == 0 && Enemies.Count == 0)
			WinGame();
	}

	void OnGUI() {
		GUI.Label(new Rect(Screen.width - 20, 10, 20, 20), (EnemiesLeft + Enemies.Count).ToString());
	}

	public void DestroyEnemy(GameObject enemy) {
		// The flag is read before the death coroutine starts. Removing the enemy from Enemies
		// frees its slot for spawning and for the win check.
		bool hasBonus = enemy.GetComponent<EnemyCharacter>().HasBonus;
		_sound.PlayDeath();
		Enemies.Remove(enemy);
		StartCoroutine(enemy.GetComponent<CharacterController>().DoDeath());
		if (hasBonus)
			CreateBonus();
	}

	public void CreateBonus() {
		var bonusInfo = _bonusManager.GetBonus();
		var bonusObj = Instantiate(Resources.Load<GameObject>("Prefabs/Bonus"));
		bonusObj.GetComponent<SpriteRenderer>().sprite = bonusInfo.Sprite;
		bonusObj.GetComponent<Bonus>().BonusInfo = bonusInfo;
		// Keeps sampling until a cell is empty and the cell below is empty or off the map; the
		// spawnY == 0 test keeps the index from reaching -1.
		while (true) {
			var spawnX = UnityEngine.Random.Range(0, _mapInfo.MapWidth);
			var spawnY = UnityEngine.Random.Range(0, _mapInfo.MapHeight);
			if(_blockController.Map[spawnX, spawnY] == null) {
				if (spawnY == 0 || _blockController.Map[spawnX, spawnY - 1] == null) {
					bonusObj.transform.position = _mapInfo.ToScreenPosition(spawnX, spawnY);
					break;
				}
			}
		}
	}
		

	public void TempRemovePlayer(GameObject o) {
		_sound.PlayTwilightHit();
		var player = Players.FirstOrDefault(a => a.Character.gameObject == o);
		// The final hit takes lives below zero: starting from 2, hits leave 1, 0, then -1. Only 0
		// or more schedules a respawn, three seconds later.
		player.Character.LivesCount--;
		player.Lives.SetLives(player.Character.LivesCount);
		if (player.Character.LivesCount >= 0) {
			player.Timer = Time.time + 3;
		}
		// The game is lost once every player is below zero, even if the base still stands.
		if (Players.All(a => a.Character.LivesCount < 0)) {
			LoseGame();
		}
		// Deactivated last; Update reactivates the player when its timer expires.
		o.SetActive(false);
	}

	public void LoseGame() {
		_sound.PlayBaseDestroy();
		Instantiate(Resources.Load<GameObject>("Prefabs/Lose"));
		foreach(var player in Players) {
			player.Character.gameObject.GetComponent<CharacterController>().DisableControl = true;
		}
		StartCoroutine(ReturnToMainMenu());
	}

	public void WinGame() {
		if (_gameWon)
			return;
		_gameWon = true;
		Instantiate(Resources.Load<GameObject>("Prefabs/Win"));
		StartCoroutine(ReturnToMainMenu());
	}

	/// <summary>
	/// Shared by win and loss: waits five seconds, then loads the MainMenu scene.
	/// </summary>
	IEnumerator ReturnToMainMenu() {
		yield return new WaitForSeconds(5);
		SceneManager.LoadScene("MainMenu");
	}

	public class PlayerInfo {
		public PlayerCharacter Character;
		public Lives Lives;
		public float? Timer;
		public Point SpawnPoint;
	}
}
