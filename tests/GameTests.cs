/*
 * Each test builds a Scene, drives it with the same typed commands the example reads, or with bare
 * frames, and then checks the state, the shown screens, the texts, positions and PlayerPrefs.
 * StartRun, WaitForGhost, Steer and CatchGhost build on one another to bring a run to the point a
 * test needs. Every command that presses a button also runs exactly one frame. Stick axes stay
 * held until a later "move" command changes them. The high score in PlayerPrefs outlives each
 * Scene, so the score tests set it before they start.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using UnityEngine;
using Xunit;

// The engine's state (pads, PlayerPrefs, the GameManager instance) is static.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each part of the game played through the example's scene, then the rules they rest on.
/// </summary>
public class GameTests
{
	private static Scene StartRun()
	{
		// The constructor has already sent Awake and Start and run one frame, so the start screen
		// is up.
		Scene scene = new Scene();
		// The first press on the menu opens the controls screen, and the second begins level 0.
		scene.Command("x");
		scene.Command("x");
		return scene;
	}

	private static void WaitForGhost(Scene scene)
	{
		// The loop keeps running frames until play has begun and the ghost has entered an object.
		// While it is in none, its z is -100.
		while (scene.Manager.CurrentGameState != GameManager.GameState.GAME_RUNNING || scene.Ghost.CurrentPosition.z == -100)
		{
			scene.Frame();
		}
	}

	/// <summary>
	/// Holds the pad's stick towards the point for as long as the walk takes.
	/// </summary>
	private static void Steer(Scene scene, int pad, float x, float y)
	{
		// For example, player 1 at (-2,-2) steered to (-4,2) gets dx -2, dy 4 and a distance of
		// about 4.47. The stick becomes (-0.45,0.89), a unit vector, so the player moves at
		// PLAYER_SPEED. The wait is 0.894 s, and Scene rounds that to 45 frames.
		Vector3 from = (pad == 1 ? scene.Player1 : scene.Player2).transform.position;
		float dx = x - from.x;
		float dy = y - from.y;
		float distance = Vector3.Distance(from, new Vector3(x, y, from.z));
		scene.Command(FormattableString.Invariant($"move {pad} {dx / distance} {dy / distance}"));
		scene.Command(FormattableString.Invariant($"wait {distance / Constants.PLAYER_SPEED}"));
		// The axes persist between commands, so the stick must be released or the player keeps
		// walking.
		scene.Command($"move {pad} 0 0");
	}

	/// <summary>
	/// Steers player 1 to the middle object of the ghost's room, in reach of all three, and attacks.
	/// </summary>
	private static void CatchGhost(Scene scene)
	{
		WaitForGhost(scene);
		// The rooms are centred on x -4 and 4, with objects 1.5 apart at y 2. Standing on the
		// middle one puts each object within ATTACK_REACH of 2.
		Steer(scene, 1, scene.Ghost.CurrentPosition.x < 0 ? -4 : 4, 2);
		scene.Command("square");
	}

	private static string[] Shown(Scene scene)
	{
		return scene.Screens.Where(s => s.activeSelf).Select(s => s.name).ToArray();
	}

	[Fact]
	public void StartShowsTheStartScreenAloneAndPlaysTheIntro()
	{
		Scene scene = new Scene();

		Assert.Equal(GameManager.GameState.MENU, scene.Manager.CurrentGameState);
		Assert.Equal(new[] { "start" }, Shown(scene));
		Assert.EndsWith("sound=intro", scene.Screen());
	}

	[Theory]
	[InlineData("x")]
	[InlineData("square 2")]
	[InlineData("circle")]
	[InlineData("options 2")]
	public void AnyButtonOnTheMenuShowsTheControls(string command)
	{
		Scene scene = new Scene();
		scene.Command(command);

		Assert.Equal(GameManager.GameState.CONTROLS, scene.Manager.CurrentGameState);
		Assert.Contains("controls", Shown(scene));
	}

	[Fact]
	public void NewRunGrowsTheBannerThenCountsDown()
	{
		Scene scene = new Scene();
		scene.Command("x");
		scene.Command("circle 2");

		Assert.Equal(new[] { "level" }, Shown(scene));
		Assert.Equal("Level: 0", scene.LevelText.text);
		// The "wait 0.24" below runs 12 frames, and the scale is then expected to be about half.
		Assert.True(scene.LevelText.transform.localScale.x < 0.1f);
		scene.Command("wait 0.24");
		Assert.InRange(scene.LevelText.transform.localScale.x, 0.4f, 0.6f);
		scene.Command("wait 0.5");
		Assert.Equal(GameManager.GameState.GAME_END_LEVEL, scene.Manager.CurrentGameState);
		Assert.Equal(1f, scene.LevelText.transform.localScale.x);
		scene.Command("wait 0.3");
		Assert.Equal(GameManager.GameState.GAME_RUNNING, scene.Manager.CurrentGameState);
		Assert.Empty(Shown(scene));
		// The timer reads "60" once play begins and "58" after another 100 frames.
		Assert.Equal(Constants.TIME_PER_LEVEL[0].ToString(), scene.TimerText.text);
		scene.Command("wait 2");
		Assert.Equal((Constants.TIME_PER_LEVEL[0] - 2).ToString(), scene.TimerText.text);
	}

	[Fact]
	public void GhostHauntsTheObjectsOfOneRoomInTurn()
	{
		Scene scene = StartRun();
		WaitForGhost(scene);
		Vector3 first = scene.Ghost.CurrentPosition;
		// The six object x values, -5.5, -4, -2.5, 2.5, 4 and 5.5, are all distinct, so x alone
		// identifies both the room and the object.
		Room room = scene.Rooms.Single(r => r.HouseObjects.Any(o => o.transform.position.x == first.x));
		HouseObject haunted = room.HouseObjects.Single(o => o.transform.position.x == first.x);
		SpriteRenderer sprite = haunted.GetComponent<SpriteRenderer>();
		Sprite startSprite = sprite.sprite;

		bool blinked = false;
		// The 40 frames make 0.8 s of haunting.
		for (int i = 0; i < 40; i++)
		{
			scene.Frame();
			blinked |= sprite.sprite != startSprite;
		}
		Assert.True(blinked);
		Assert.NotEqual(0f, haunted.transform.eulerAngles.z);

		// The change is complete after one second and shows until the leave delay ends.
		scene.Command("wait 0.3");
		Assert.NotEqual(startSprite, sprite.sprite);

		scene.Command("wait " + Constants.GHOST_STAY_TIME);
		Vector3 next = scene.Ghost.CurrentPosition;
		Assert.NotEqual(first.x, next.x);
		Assert.Contains(room.HouseObjects, o => o.transform.position.x == next.x);
		Assert.Equal(startSprite, sprite.sprite);

		// The 10 s outlast a full path of five stays, so a position with z other than -100 shows a
		// new path was chosen.
		scene.Command("wait " + Constants.PATH_LENGTH * Constants.GHOST_STAY_TIME);
		Assert.NotEqual(-100f, scene.Ghost.CurrentPosition.z);
	}

	[Fact]
	public void PlayersMoveWithTheirOwnStickOnlyDuringPlay()
	{
		Scene scene = new Scene();
		// The stick is held on the menu, but the player stays at x -2 until play begins.
		scene.Command("move 1 1 0");
		scene.Command("wait 0.2");
		Assert.Equal(-2f, scene.Player1.transform.position.x);

		scene.Command("x");
		scene.Command("x");
		scene.Command("wait 0.9");
		Assert.Equal(GameManager.GameState.GAME_END_LEVEL, scene.Manager.CurrentGameState);
		Assert.Equal(-2f, scene.Player1.transform.position.x);
		scene.Command("wait 0.3");
		Assert.Equal(GameManager.GameState.GAME_RUNNING, scene.Manager.CurrentGameState);
		Assert.True(scene.Player1.transform.position.x > -2f);
		Assert.Equal(2f, scene.Player2.transform.position.x);

		// While paused, the state is not GAME_RUNNING, so the held stick gives zero velocity.
		scene.Command("options");
		float paused = scene.Player1.transform.position.x;
		scene.Command("wait 0.2");
		Assert.Equal(paused, scene.Player1.transform.position.x);
	}

	[Fact]
	public void CatchingTheGhostShowsTheBoxThenSetsUpTheNextLevel()
	{
		Scene scene = StartRun();
		CatchGhost(scene);

		Assert.Equal(GameManager.GameState.GAME_BOX_ANIMATION, scene.Manager.CurrentGameState);
		Assert.Contains(" box=", scene.Screen());
		Assert.Equal(3f, scene.MyCamera.MyCamera.orthographicSize);
		Assert.Equal(scene.Ghost.CurrentPosition.x, scene.MyCamera.transform.position.x);

		scene.Command("wait 1");
		Assert.Equal(GameManager.GameState.GAME_END_LEVEL, scene.Manager.CurrentGameState);
		Assert.Equal("Level: 1", scene.LevelText.text);
		Assert.DoesNotContain(" box=", scene.Screen());
		// Ending the level puts the players back at their start positions. It also resets the
		// camera to its default size of 5 and x of 0.
		Assert.Equal(-2f, scene.Player1.transform.position.x);
		Assert.Equal(5f, scene.MyCamera.MyCamera.orthographicSize);
		Assert.Equal(0f, scene.MyCamera.transform.position.x);
		scene.Command("wait 1.1");
		Assert.Equal(Constants.TIME_PER_LEVEL[1].ToString(), scene.TimerText.text);
	}

	[Fact]
	public void AttackMissesStunsTheOtherPlayerAndWaitsForTheLastToEnd()
	{
		Scene scene = StartRun();
		WaitForGhost(scene);

		// Player 1 at (-2,-2) is more than 2 from every object at y 2 and from player 2 at (2,-2),
		// so this attack hits nothing.
		scene.Command("square");
		Assert.Equal(GameManager.GameState.GAME_RUNNING, scene.Manager.CurrentGameState);
		Assert.True(scene.Player1.PerformingAttackMove);

		// Player 2 walks into reach while the missed attack is still under way: no stun.
		scene.Command("move 2 -1 0");
		// The 22 frames at speed 5 take player 2 to x -0.2, which is 1.8 from player 1. The attack
		// timer still has about 0.06 s left.
		scene.Command("wait 0.44");
		scene.Command("move 2 0 0");
		scene.Command("square");
		// Player 2 moves 5 frames of 0.1 each, from y -2 to -1.5. At that point it is about 1.87
		// from player 1, still in reach.
		scene.Command("move 2 0 1");
		scene.Command("wait 0.1");
		scene.Command("move 2 0 0");
		Assert.Equal(-1.5f, scene.Player2.transform.position.y, 0.01f);

		// This attack comes after the first has ended, so it stuns player 2 for STUN_TIME. Player
		// 2 is held in place through the 0.5 s wait.
		scene.Command("square");
		scene.Command("move 2 0 1");
		scene.Command("wait 0.5");
		Assert.Equal(-1.5f, scene.Player2.transform.position.y, 0.01f);
		scene.Command("wait " + Constants.STUN_TIME);
		Assert.True(scene.Player2.transform.position.y > -1.5f);
	}

	[Fact]
	public void OptionsPausesXOrOptionsResumesCircleQuits()
	{
		Scene scene = StartRun();
		// By 1.1 s the level banner has finished and play is running.
		scene.Command("wait 1.1");

		scene.Command("options");
		Assert.Equal(new[] { "paused" }, Shown(scene));
		scene.Command("x");
		Assert.Equal(GameManager.GameState.GAME_RUNNING, scene.Manager.CurrentGameState);
		// Options from either pad toggles the pause, so pad 2 pauses and pad 1 resumes.
		scene.Command("options 2");
		scene.Command("options");
		Assert.Equal(GameManager.GameState.GAME_RUNNING, scene.Manager.CurrentGameState);
		scene.Command("options");
		scene.Command("circle");
		Assert.Equal(GameManager.GameState.MENU, scene.Manager.CurrentGameState);
		Assert.Equal(new[] { "start" }, Shown(scene));
	}

	[Fact]
	public void TimeRunningOutShowsTheScoreAndKeepsTheBestLevel()
	{
		// PlayerPrefs is static, so the high score from earlier tests has to be cleared.
		PlayerPrefs.SetInt("HighScore", 0);
		Scene scene = StartRun();
		CatchGhost(scene);
		// The 53 s cover level 1's 50 s plus its banner.
		scene.Command("wait " + (Constants.TIME_PER_LEVEL[1] + 3));

		Assert.Equal(GameManager.GameState.GAME_END, scene.Manager.CurrentGameState);
		Assert.Equal(new[] { "high-score" }, Shown(scene));
		Assert.Equal("100", scene.ScoreText.text);
		Assert.Equal(1, PlayerPrefs.GetInt("HighScore"));
		scene.Command("square 2");
		Assert.Equal(GameManager.GameState.MENU, scene.Manager.CurrentGameState);
	}

	[Fact]
	public void PathNeighboursDifferAndNodeNumbersAreTheirIndex()
	{
		Scene scene = new Scene();
		Path path = new Path();
		// A 50-node path gives many neighbouring pairs to check.
		path.ConstructPath(50, scene.Rooms[0]);

		for (int i = 0; i < path.MyNodes.Length; i++)
		{
			Assert.Equal(i, path.MyNodes[i].NodeNumber);
			Assert.True(i == 0 || path.MyNodes[i].MyHouseObject != path.MyNodes[i - 1].MyHouseObject);
		}

		path.ConstructPath(1, scene.Rooms[0]);
		Assert.NotNull(path.MyNodes[0]);

		// This room never gets Awake, and Set fills in one house object directly. The path
		// therefore cannot find a different neighbour. The one-second Wait checks that
		// ConstructPath still returns.
		Room single = new GameObject("Room").AddComponent<Room>();
		Scene.Set(single, "houseObjects", new[] { scene.Rooms[0].HouseObjects[0] });
		Assert.True(Task.Run(() => new Path().ConstructPath(2, single)).Wait(1000));
	}

	[Fact]
	public void LevelsPastTheTableTakeItsLastTimeAndTheBestLevelNeverFalls()
	{
		PlayerPrefs.SetInt("HighScore", 0);
		Scene scene = StartRun();
		// Five catches reach level 5, which is past the table's last index of 4. Its time is
		// therefore the last entry, 20.
		for (int level = 0; level < Constants.TIME_PER_LEVEL.Length; level++)
		{
			CatchGhost(scene);
		}
		WaitForGhost(scene);
		Assert.Equal("Level: " + Constants.TIME_PER_LEVEL.Length, scene.LevelText.text);
		Assert.Equal(Constants.TIME_PER_LEVEL.Last().ToString(), scene.TimerText.text);
		scene.Command("wait " + Constants.TIME_PER_LEVEL.Last());
		Assert.Equal(Constants.TIME_PER_LEVEL.Length, PlayerPrefs.GetInt("HighScore"));

		// In a fresh run that times out at level 0, the score shows "0" while the stored best
		// stays at 5.
		scene = StartRun();
		scene.Command("wait " + (Constants.TIME_PER_LEVEL[0] + 2));
		Assert.Equal("0", scene.ScoreText.text);
		Assert.Equal(Constants.TIME_PER_LEVEL.Length, PlayerPrefs.GetInt("HighScore"));
	}
}
