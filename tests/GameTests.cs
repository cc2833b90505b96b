/*
 * Plays the game through Host.Setup and Engine.Frame, pressing keys with Input.SetAxis or PressKey
 * and checking the scene's objects, the GUI labels and the console lines. Each test starts from a
 * fresh Setup, and Start then runs 0.1 s so that Start methods have run and labels are drawn. All
 * state lives in static classes, which is why parallel runs are turned off and the tests go one at
 * a time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests {
	SceneController _scene;
	MapInfo _map = new MapInfo();

	PlayerCharacter Player => _scene.Players[0].Character;
	GameObject[,] Blocks => GameObject.Find("BlockController").GetComponent<BlockController>().Map;

	void Start(int players = 1) {
		_scene = Host.Setup(players);
		Run(0.1f);
	}

	static void Run(float seconds) {
		// Frames run until the clock passes end; at 0.02 s a frame, Run(0.1f) is about five
		// frames.
		for (var end = Time.time + seconds; Time.time < end;)
			Engine.Frame();
	}

	static StringWriter Output() {
		var output = new StringWriter();
		// Sounds and scene loads are written to the console, so redirecting it lets a test search
		// what was played.
		Console.SetOut(output);
		return output;
	}

	/// <summary>
	/// Taps a direction for two frames to turn and move, then holds fire for 1.5 s so the snowball
	/// has time to reach what it hits.
	/// </summary>
	void Throw(string axis, float value) {
		Input.SetAxis(axis, value);
		Run(0.04f);
		Input.SetAxis(axis, 0f);
		Input.SetAxis("Fire1", 1f);
		Run(1.5f);
		Input.SetAxis("Fire1", 0f);
	}

	[Fact]
	public void LevelStartsWithPlayerLivesBaseAndBricks() {
		Start();
		Assert.Single(_scene.Players);
		Assert.True(Player.gameObject.activeSelf);
		Assert.True(_scene.Base.activeSelf);
		Assert.Contains("P1 lives: 2", GUI.Labels);
		// 110 is the count of '#' in the layout: 12 in each of eight rows, 8 in one, and 4 and 2
		// in the bottom two.
		Assert.Equal(110, Blocks.Cast<GameObject>().Count(a => a != null));
	}

	[Fact]
	public void SnowballBreaksTheBlockItHitsAndOnlyIt() {
		Start();
		// [10, 0] is column 10 of the bottom layout row, and [10, 1] is the brick right above it.
		var block = Blocks[10, 0];
		var output = Output();
		Throw("Horizontal", 1f);
		Assert.False(block.activeSelf);
		Assert.Null(Blocks[10, 0]);
		Assert.NotNull(Blocks[10, 1]);
		Assert.Equal(109, Blocks.Cast<GameObject>().Count(a => a != null));
		Assert.Contains("[sound] WallHit", output.ToString());
	}

	[Fact]
	public void EnemiesComeEveryTwoSecondsSixAtMostEveryFourthWithABonus() {
		Start();
		Run(2f);
		Assert.Single(_scene.Enemies);
		Run(14f);
		Assert.Equal(6, _scene.Enemies.Count);
		Assert.Contains("20", GUI.Labels);
		Assert.Equal(new[] { false, false, false, true, false, false }, _scene.Enemies.Select(a => a.GetComponent<EnemyCharacter>().HasBonus));
	}

	[Fact]
	public void KeysMoveTwilightAndFireThrowsOneSnowballAtATime() {
		Start();
		var x = Player.transform.position.x;
		Input.SetAxis("Horizontal", -1f);
		Run(0.5f);
		// At Speed 0.6, half a second free of bricks moves 0.3, so 0.2 leaves room.
		Assert.True(Player.transform.position.x < x - 0.2f);
		Input.SetAxis("Horizontal", 0f);
		Input.SetAxis("Fire1", 1f);
		Run(0.1f);
		Input.SetAxis("Fire1", 0f);
		Run(0.1f);
		Input.SetAxis("Fire1", 1f);
		Run(0.1f);
		// MaxBallCount is 1, so the second press, with the first ball still flying, throws
		// nothing.
		Assert.Equal(1, Player.BallCount);
		Input.SetAxis("Fire1", 0f);
		Run(2f);
		Assert.Equal(0, Player.BallCount);
		Input.SetAxis("Fire1", 1f);
		Run(0.1f);
		Assert.Equal(1, Player.BallCount);
	}

	[Fact]
	public void EnemiesMoveAndThrowOnTheirOwn() {
		Start();
		Run(2f);
		var enemy = _scene.Enemies[0].GetComponent<EnemyCharacter>();
		var from = enemy.transform.position;
		var threw = false;
		// threw is updated after each frame, which catches a throw even if the ball is gone by the
		// end.
		for (var end = Time.time + 3f; Time.time < end; threw |= enemy.BallCount > 0)
			Engine.Frame();
		Assert.True(threw);
		Assert.NotEqual(from, enemy.transform.position);
	}

	[Fact]
	public void SnowballKillsAnEnemyThatDropsItsBonusOnAFreeCell() {
		Start();
		Run(2f);
		var enemy = _scene.Enemies[0];
		// With control disabled, Update zeroes the velocity, so the enemy stays where it is put.
		enemy.GetComponent<CharacterController>().DisableControl = true;
		enemy.GetComponent<EnemyCharacter>().HasBonus = true;
		enemy.transform.position = _map.ToScreenPosition(6, 0);
		var output = Output();
		Throw("Horizontal", -1f);
		Assert.Empty(_scene.Enemies);
		Assert.False(enemy.activeSelf);
		Assert.Contains("[sound] Death", output.ToString());
		var bonus = GameObject.Find("Bonus(Clone)").transform.position;
		int x, y;
		_map.ToMapPosition(bonus.x, bonus.y, out x, out y);
		Assert.Null(Blocks[x, y]);
	}

	[Fact]
	public void WalkingOntoABonusGivesItsEffect() {
		Start();
		_scene.CreateBonus();
		var bonus = GameObject.Find("Bonus(Clone)");
		bonus.transform.position = _map.ToScreenPosition(8, 0);
		Input.SetAxis("Horizontal", -1f);
		Run(0.5f);
		Assert.False(bonus.activeSelf);
		// Either effect passes: one speed grade, 1.5 plus 1, or one more ball.
		Assert.True(Player.SnowBallSpeed == 2.5f || Player.MaxBallCount == 2);
	}

	[Fact]
	public void SpeedGradeStopsAtThreeAndAHitResetsIt() {
		Start();
		for (int i = 0; i < 4; i++)
			Player.AddSnowBallSpeed();
		// 1.5 rises by 1 per grade to 4.5 after three calls; the fourth call adds nothing.
		Assert.Equal(4.5f, Player.SnowBallSpeed);
		Player.MaxBallCount++;
		Player.OnHit();
		Assert.Equal(1.5f, Player.SnowBallSpeed);
		Assert.Equal(1, Player.MaxBallCount);
	}

	[Fact]
	public void HitTwilightLosesALifeComesBackAndLosesTheGameWithoutLives() {
		Start();
		Input.SetAxis("Vertical", 1f);
		Run(0.5f);
		Input.SetAxis("Vertical", 0f);
		Player.OnHit();
		Run(0.1f);
		Assert.False(Player.gameObject.activeSelf);
		Assert.Contains("P1 lives: 1", GUI.Labels);
		Run(3f);
		Assert.True(Player.gameObject.activeSelf);
		Assert.Equal(_map.ToScreenPosition(_map.CenterX - 2, 0), Player.transform.position);
		Player.OnHit();
		// Lives go 2, 1, 0: this second hit leaves 0, and only the next one loses the game.
		Assert.Null(GameObject.Find("Lose(Clone)"));
		Player.OnHit();
		Assert.NotNull(GameObject.Find("Lose(Clone)"));
	}

	[Fact]
	public void DestroyedBaseLosesTheGameAndReturnsToTheMenu() {
		Start();
		var output = Output();
		_scene.Base.GetComponent<Base>().OnHit();
		Assert.False(_scene.Base.activeSelf);
		Assert.NotNull(GameObject.Find("Lose(Clone)"));
		Assert.Contains("[sound] BaseDestroy", output.ToString());
		var at = Player.transform.position;
		Input.SetAxis("Vertical", 1f);
		// For 4.8 s the held key moves nothing and no scene loads; the menu comes within the next
		// 0.3 s.
		Run(4.8f);
		Assert.Equal(at, Player.transform.position);
		Assert.Null(SceneManager.LoadedScene);
		Run(0.3f);
		Assert.Equal("MainMenu", SceneManager.LoadedScene);
	}

	[Fact]
	public void AllEnemiesGoneWinsOnce() {
		Start();
		var output = Output();
		// Every enemy is hit each frame as soon as it appears, until a scene loads or 60 s pass.
		while (SceneManager.LoadedScene == null && Time.time < 60f) {
			Engine.Frame();
			foreach (var enemy in _scene.Enemies.ToList())
				enemy.GetComponent<EnemyCharacter>().OnHit();
		}
		Assert.NotNull(GameObject.Find("Win(Clone)"));
		Run(6f);
		Assert.Single(output.ToString().Split('\n'), a => a.Contains("[scene] MainMenu"));
	}

	[Fact]
	public void SoundsAreLoadedAndReloadedWithR() {
		Start();
		var sound = GameObject.Find("SoundTest").GetComponent<SoundTest>();
		var names = new[] { "BaseDestroy", "Death", "Fire", "Hit", "WallHit", "telekinesis_start", "twilight_hit" };
		// Ordinal order puts capitals first, so telekinesis_start and twilight_hit come last.
		Assert.Equal(names, sound.Sounds.Keys.OrderBy(a => a, StringComparer.Ordinal));
		sound.Sounds.Clear();
		// Pressed keys last one frame, because Frame clears them at its end.
		Input.PressKey(KeyCode.R);
		Run(0.1f);
		Assert.Equal(names, sound.Sounds.Keys.OrderBy(a => a, StringComparer.Ordinal));
	}

	[Fact]
	public void MuteIsSavedAndAppliedAtStart() {
		// No Run yet, so Mute is saved before any Start reads it.
		_scene = Host.Setup(1);
		PlayerPrefs.SetInt("Mute", 1);
		Run(0.1f);
		var music = GameObject.Find("Music").GetComponent<AudioSource>();
		Assert.False(music.isPlaying);
		Input.PressKey(KeyCode.M);
		Run(0.1f);
		Assert.True(music.isPlaying);
		Assert.Equal(0, PlayerPrefs.GetInt("Mute", 1));
	}

	[Fact]
	public void SecondPlayerAnswersOnlyToHerOwnAxes() {
		Start(2);
		Assert.Contains("P2 lives: 2", GUI.Labels);
		var first = _scene.Players[0].Character.transform.position;
		var second = _scene.Players[1].Character.transform.position;
		Input.SetAxis("Horizontal2", 1f);
		Run(0.5f);
		// The first player's axes stay at 0, so she must not move.
		Assert.Equal(first, _scene.Players[0].Character.transform.position);
		Assert.True(_scene.Players[1].Character.transform.position.x > second.x + 0.2f);
	}
}
