/*
 * Runs the game as a state machine held in currentGameState. SwitchState records the old state,
 * stores the new one and calls SwitchScreen, which shows that state's UI panels and does its entry
 * work, while FixedUpdate advances per-state timers that trigger the next switch. Controller code
 * drives it through the PlayerPresses methods and CheckIfEndLevel. A game flows MENU, CONTROLS,
 * then GoToNextLevel and SetUpLevel, through GAME_SETUP into the GAME_END_LEVEL banner and
 * GAME_RUNNING. CheckIfEndLevel leads through GAME_BOX_ANIMATION to the next level, and running
 * out of time leads to GAME_END and the high score.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameManager : Singleton<GameManager>
{
	[SerializeField] private Room[] rooms;

	[SerializeField] private CameraScript myCamera;
	[SerializeField] private AudioClip explosion;

	[SerializeField] private GameObject boxPrefab;
    /// <summary>
    /// Created from boxPrefab the first time the box animation starts, then hidden and reused for
    /// later levels.
    /// </summary>
    private GameObject box;

	[SerializeField] private GhostBehavior ghost;
	[SerializeField] private PlayerCharacterController player1;
	[SerializeField] private PlayerCharacterController player2;

	private AudioSource myAudioSource;
	[SerializeField] private AudioClip introSong;
	[SerializeField] private AudioClip clockSound;

	/// <summary>
	/// SetUpLevel returns both players to these positions at the start of each level.
	/// </summary>
	private Vector3 playerPosition1;
	private Vector3 playerPosition2;

	/// <summary>
	/// Starts at -1 and is set to -1 again whenever a game starts from CONTROLS, so the increment
	/// in GoToNextLevel makes the first level 0.
	/// </summary>
	private int level = -1;

	/// <summary>
	/// The banner timer runs from 0.5 down to -0.5: the first half second grows the level banner
	/// from scale 0 to 1, the next half second holds it, then GAME_RUNNING begins.
	/// </summary>
	private float baseEndLevelTimer = .5f;
	private float endEndLevelTimer = -.5f;
	private float baseBoxTimer = 1f;
	private float endLevelTimer;
	private float boxTimer;
	private float gameTimer;

	private GameState previousGameState = GameState.NONE;
    private GameState currentGameState = GameState.NONE;

	[SerializeField] private GameObject controlsScreen;
	[SerializeField] private Text gameTimerText;
	[SerializeField] private GameObject startScreen;
	[SerializeField] private GameObject levelScreen;
	[SerializeField] private RectTransform levelBackground;
	[SerializeField] private Text levelText;
	[SerializeField] private GameObject pausedScreen;
	[SerializeField] private GameObject high_scoreScreen;
	[SerializeField] private Text high_scoreText;

	private int __highscoreLevel = -15;


	public Room[] Rooms
	{
		get{ return rooms; }
	}


	bool switchScene = false;

	public int Level
	{
		get{ return level; }
	}

	/// <summary>
	/// On the first read, while the cache still holds -15, loads HighScore from PlayerPrefs; if the
	/// key is absent it assigns 0 through the setter, which stores it. Every write persists to
	/// PlayerPrefs.
	/// </summary>
	private int highScoreLevel
	{
		get
		{
			if (__highscoreLevel == -15)
			{
				if (PlayerPrefs.HasKey("HighScore"))
				{
					__highscoreLevel = PlayerPrefs.GetInt("HighScore");
				} else
				{
					highScoreLevel = 0;
				}	
			}
			return __highscoreLevel; 
		}
		set
		{
			PlayerPrefs.SetInt("HighScore", value);
			__highscoreLevel = value;
		}
	}

	public GameState CurrentGameState
    {
        get { return currentGameState; }
    }

	public enum GameState
	{
		NONE,
	    INITIALIZING,
	    MENU,
	    CONTROLS,
	    GAME_SETUP,
	    GAME_RUNNING,
	    GAME_PAUSE,
		GAME_BOX_ANIMATION,
		GAME_END_LEVEL,
	    GAME_END
	}


    /// <summary>
    /// INITIALIZING is entered before the AudioSource is fetched, so SwitchScreen hides every panel
    /// and its null check skips stopping audio; MENU then shows the start screen.
    /// </summary>
    protected override void Awake()
    {
        SwitchState(GameState.INITIALIZING);
        base.Awake();

        myAudioSource = gameObject.GetComponent<AudioSource>();
		if (myAudioSource == null)
		{
			myAudioSource = gameObject.AddComponent<AudioSource>();
		}

        playerPosition1 = player1.transform.position;
        playerPosition2 = player2.transform.position;

		SwitchState(GameState.MENU);
    }


    /// <summary>
    /// Entry work in SwitchScreen runs on every call, even when the state does not change, so
    /// re-entering a state restarts its banner or box timer.
    /// </summary>
    private void SwitchState(GameState newGameState)
    {
	    previousGameState = currentGameState;
	    currentGameState = newGameState;


	    SwitchScreen();
    }

    /// <summary>
    /// MENU shows only the start screen, CONTROLS adds the controls screen, and GAME_END_LEVEL,
    /// GAME_PAUSE and GAME_END show the level, paused and high-score screens; the other listed
    /// states hide them all, and NONE changes nothing.
    /// </summary>
    private void SwitchScreen()
    {
	    switch (currentGameState)
	    {
		    case GameState.MENU:
			    if (!startScreen.activeSelf)
			    {
				    startScreen.SetActive(true);
			    }
			    if (levelScreen.activeSelf)
			    {
				    levelScreen.SetActive(false);
			    }
			    if (pausedScreen.activeSelf)
			    {
				    pausedScreen.SetActive(false);
			    }
			    if (high_scoreScreen.activeSelf)
			    {
				    high_scoreScreen.SetActive(false);
			    }
			    if (controlsScreen.activeSelf)
			    {
				    controlsScreen.SetActive(false);
			    }
			    break;
		    case GameState.CONTROLS:
			    if (!startScreen.activeSelf)
			    {
				    startScreen.SetActive(true);
			    }
			    if (levelScreen.activeSelf)
			    {
				    levelScreen.SetActive(false);
			    }
			    if (pausedScreen.activeSelf)
			    {
				    pausedScreen.SetActive(false);
			    }
			    if (high_scoreScreen.activeSelf)
			    {
				    high_scoreScreen.SetActive(false);
			    }
			    if (!controlsScreen.activeSelf)
			    {
				    controlsScreen.SetActive(true);
			    }
			    break;
		    case GameState.GAME_END_LEVEL:
			    if (myAudioSource != null)
			    {
				    myAudioSource.Stop();
			    }
			    if (startScreen.activeSelf)
			    {
				    startScreen.SetActive(false);
			    }
			    if (!levelScreen.activeSelf)
			    {
				    levelScreen.SetActive(true);
			    }
			    if (pausedScreen.activeSelf)
			    {
				    pausedScreen.SetActive(false);
			    }
			    if (high_scoreScreen.activeSelf)
			    {
				    high_scoreScreen.SetActive(false);
			    }
			    if (controlsScreen.activeSelf)
			    {
				    controlsScreen.SetActive(false);
			    }

			    levelBackground.localScale = Vector3.zero;
			    levelText.transform.localScale = Vector3.zero;
			    endLevelTimer = baseEndLevelTimer;

			    levelText.text = "Level: " + level;
			    break;
		    case GameState.INITIALIZING:
		    case GameState.GAME_SETUP:
		    case GameState.GAME_RUNNING:
				switchScene = true;

			    if (myAudioSource != null)
			    {
				    myAudioSource.Stop();
			    }
			    if (startScreen.activeSelf)
			    {
				    startScreen.SetActive(false);
			    }
			    if (levelScreen.activeSelf)
			    {
				    levelScreen.SetActive(false);
			    }
			    if (pausedScreen.activeSelf)
			    {
				    pausedScreen.SetActive(false);
			    }
			    if (high_scoreScreen.activeSelf)
			    {
				    high_scoreScreen.SetActive(false);
			    }
			    if (controlsScreen.activeSelf)
			    {
				    controlsScreen.SetActive(false);
			    }
			    break;
		    case GameState.GAME_BOX_ANIMATION:
		    {
			    if (box == null)
			    {
				   box = GameObject.Instantiate(boxPrefab);
			    }
				if (!box.activeSelf)
				{
					box.SetActive(true);
				}
			    
				setSound(explosion, 1, 0.7f);

				Vector3 boxPos;

				// With no ghost, or a ghost position whose z is -100, the box goes to the camera
				// position shifted by -1 on z instead of to the ghost.
				if (ghost != null && ghost.CurrentPosition.z != -100)
				{
					boxPos = ghost.CurrentPosition;
				} else
				{
					boxPos = myCamera.transform.position - new Vector3(0,0,1);
				}

			    box.transform.position = boxPos;
				// The camera centres on the box at z -10 and zooms to orthographic size 3 until
				// the next SetUpLevel resets it.
				myCamera.MyCamera.transform.position = new Vector3(boxPos.x, boxPos.y, -10);
				myCamera.MyCamera.orthographicSize = 3;



			    boxTimer = baseBoxTimer;

			    if (startScreen.activeSelf)
			    {
				    startScreen.SetActive(false);
			    }
			    if (levelScreen.activeSelf)
			    {
				    levelScreen.SetActive(false);
			    }
			    if (pausedScreen.activeSelf)
			    {
				    pausedScreen.SetActive(false);
			    }
			    if (high_scoreScreen.activeSelf)
			    {
				    high_scoreScreen.SetActive(false);
			    }
			    if (controlsScreen.activeSelf)
			    {
				    controlsScreen.SetActive(false);
			    }
			    break;
		    }
		    case GameState.GAME_PAUSE:
			    if (myAudioSource != null)
			    {
				    myAudioSource.Stop();
			    }
			    if (startScreen.activeSelf)
			    {
				    startScreen.SetActive(false);
			    }
			    if (levelScreen.activeSelf)
			    {
				    levelScreen.SetActive(false);
			    }
			    if (!pausedScreen.activeSelf)
			    {
				    pausedScreen.SetActive(true);
			    }
			    if (high_scoreScreen.activeSelf)
			    {
				    high_scoreScreen.SetActive(false);
			    }
			    if (controlsScreen.activeSelf)
			    {
				    controlsScreen.SetActive(false);
			    }
			    break;
		    case GameState.GAME_END:
			    if (myAudioSource != null)
			    {
				    myAudioSource.Stop();
			    }
			    if (startScreen.activeSelf)
			    {
				    startScreen.SetActive(false);
			    }
			    if (levelScreen.activeSelf)
			    {
				    levelScreen.SetActive(false);
			    }
			    if (pausedScreen.activeSelf)
			    {
				    pausedScreen.SetActive(false);
			    }
			    if (!high_scoreScreen.activeSelf)
			    {
				    high_scoreScreen.SetActive(true);
			    }
			    if (controlsScreen.activeSelf)
			    {
				    controlsScreen.SetActive(false);
			    }

			    // The saved high score is a level number, while the end screen shows 100 times the
			    // level reached: ending on level 3 shows 300.
			    if (level > highScoreLevel){
					highScoreLevel = level;
			    }

				high_scoreText.text = (100 * level).ToString();
			    break;
	    }
    }

    private void GoToNextLevel()
    {
	    level++;
	    SetUpLevel();
    }

    private void SetUpLevel()
    {
	    // Clears the ghost from every house object in every room, restoring sprites, before a new
	    // path is chosen.
	    foreach (Room room in rooms)
	    {
		    foreach (HouseObject obj in room.HouseObjects)
		    {
				obj.GhostLeaves();
		    }
	    }

	    SwitchState(GameState.GAME_SETUP);

	    ghost.DeterminePath(this);
	    SetPlayer(player1, playerPosition1);
	    SetPlayer(player2, playerPosition2);

	    myCamera.Reset();
	    player1.Reset();
	    player2.Reset();

		// Levels past the end of TIME_PER_LEVEL reuse its last entry; with a five-entry table,
		// level 7 reads index 4.
		var index = level < Constants.TIME_PER_LEVEL.Length ? level : Constants.TIME_PER_LEVEL.Length - 1;
		gameTimer = Constants.TIME_PER_LEVEL[index];

	    SwitchState(GameState.GAME_END_LEVEL);
    }

    private void SetPlayer(PlayerCharacterController player, Vector3 position)
    {
	    player.transform.position = position;
	    Rigidbody2D rb = player.GetComponent<Rigidbody2D>();
	    // Zeroing velocity stops motion from the previous level carrying the player off the spawn
	    // point.
	    rb.velocity = Vector3.zero;
    }

    private void ResetGame()
    {
	    level = 0;
	    GoToNextLevel();
    }

    /// <summary>
    /// Inside FixedUpdate, Time.deltaTime is the fixed timestep, so every timer here advances once
    /// per physics step.
    /// </summary>
    private void FixedUpdate()
    {
		switch (currentGameState)
		{
		    case GameState.MENU:

				// setSound restarts the clip only once it has stopped, so calling it each step
				// loops the intro.
				setSound(introSong, 1, 1);

			    break;

			case GameState.GAME_RUNNING:
				// Pitch is 60 divided by the time left: 60 seconds gives 1, 30 gives 2, 120 gives
				// 0.5. It is applied only when the clip restarts, so the ticking speeds up in
				// steps.
				setSound(clockSound, 0.7f, 1/(gameTimer / 60));

				// The ghost is driven only from here, so it freezes in every other state,
				// including pause.
				ghost.GhostUpdate(this);

			    if (gameTimer > 0)
			    {
				    gameTimer -= Time.deltaTime;
				    gameTimerText.text = Mathf.RoundToInt(gameTimer).ToString();

				    if (gameTimer <= 0)
				    {
					    SwitchState(GameState.GAME_END);
				    }
			    }

			    break;


			case GameState.GAME_BOX_ANIMATION:
			    if (boxTimer > 0)
			    {
				    boxTimer -= Time.deltaTime;

				    if (boxTimer <= 0)
				    {
					    box.SetActive(false);
					    GoToNextLevel();
				    }
			    }
			    break;

			case GameState.GAME_END_LEVEL:
				if(endLevelTimer > endEndLevelTimer)
				{
					endLevelTimer -= Time.deltaTime;

					if(endLevelTimer <= endEndLevelTimer)
					{
						SwitchState(GameState.GAME_RUNNING);
					}

					// The ratio is clamped at 0 once the timer goes negative: at 0.25 the scale is
					// 1 - 0.5 = 0.5, and from 0 on it stays 1.
					float scaleVal = (endLevelTimer/ baseEndLevelTimer) < 0 ? 0 : (endLevelTimer/ baseEndLevelTimer);
					levelBackground.localScale = new Vector3(1 - scaleVal,1 - scaleVal,1 - scaleVal);
					levelText.transform.localScale = new Vector3(1 - scaleVal, 1 - scaleVal, 1 - scaleVal);
				}
				break;
		    case GameState.GAME_END:

			    setSound(introSong, 1, 1);
				break;
		}
    }


	/// <summary>
	/// Swaps the clip only when it differs and starts playback only when the source is idle; volume
	/// and pitch are set only on that start, so calls made while the same clip plays change
	/// neither.
	/// </summary>
	void setSound(AudioClip clip, float volume, float pitch)
	{
		if(myAudioSource.clip != clip)
		{
			myAudioSource.clip = clip;
		}
		if (myAudioSource.isPlaying == false)
		{
			myAudioSource.Play();
            myAudioSource.volume = volume;
            myAudioSource.pitch = pitch;
		}
	}

	/// <summary>
	/// X opens controls from the menu, starts a game from controls, resumes from pause and returns
	/// to the menu from the end screen; it does nothing while running.
	/// </summary>
	public void PlayerPressesX()
	{
		switch (currentGameState)
		{
		    case GameState.MENU:
			    SwitchState(GameState.CONTROLS);
			    break;
			case GameState.CONTROLS:
				level = -1;
				GoToNextLevel();
				break;
		    case GameState.GAME_RUNNING:
			    break;
		    case GameState.GAME_PAUSE:
			    SwitchState(GameState.GAME_RUNNING);
			    break;
		    case GameState.GAME_END:
			    SwitchState(GameState.MENU);
			    break;
		}
	}

	/// <summary>
	/// Square matches X on the menu, controls and end screens but ignores pause; while running it
	/// starts an attack on the other player unless the pressing player is already mid-attack.
	/// </summary>
	public void PlayerPressesSquare(PlayerCharacterController thePlayer)
	{
		switch (currentGameState)
		{
		    case GameState.MENU:
			    SwitchState(GameState.CONTROLS);
			    break;
			case GameState.CONTROLS:
				level = -1;
				GoToNextLevel();
				break;

		    case GameState.GAME_RUNNING:
			    if (!thePlayer.PerformingAttackMove)
			    {
				    PlayerCharacterController otherplayer = ((thePlayer == player1) ? player2 : player1);
				    thePlayer.PerformAttack(otherplayer, ghost);
			    }
			    break;

		    case GameState.GAME_END:
			    SwitchState(GameState.MENU);
			    break;
		}
	}

	public void PlayerPressesCircle()
	{
		switch (currentGameState)
		{
		    case GameState.MENU:
			    SwitchState(GameState.CONTROLS);
			    break;
			case GameState.CONTROLS:
				level = -1;
				GoToNextLevel();
				break;
		    case GameState.GAME_PAUSE:
			    SwitchState(GameState.MENU);
			    break;
		    case GameState.GAME_END:
			    SwitchState(GameState.MENU);
			    break;
		}
	}

	public void PlayerPressesOptions()
	{
		switch (currentGameState)
		{
		    case GameState.MENU:
			    SwitchState(GameState.CONTROLS);
			    break;
			case GameState.CONTROLS:
				level = -1;
				GoToNextLevel();
				break;
		    case GameState.GAME_RUNNING:
			    SwitchState(GameState.GAME_PAUSE);
			    break;
		    case GameState.GAME_PAUSE:
			    SwitchState(GameState.GAME_RUNNING);
			    break;
		    case GameState.GAME_END:
			    SwitchState(GameState.MENU);
			    break;
		}
	}

	/// <summary>
	/// Once both players and the ghost are assigned, the ghost dies, both players reset and the box
	/// animation starts, whose timer later calls GoToNextLevel.
	/// </summary>
	public void CheckIfEndLevel()
	{
		if(player1 != null && player2 != null && ghost != null)
		{
			ghost.Die();
			player1.Reset();
			player2.Reset();
			SwitchState(GameState.GAME_BOX_ANIMATION);
		}
	}
}
