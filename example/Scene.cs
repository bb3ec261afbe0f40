using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: lays out the scene, sets each serialized field as a scene file would,
/// wakes the scripts, runs frames of FRAME seconds and feeds the pads from typed commands.
/// </summary>
public class Scene
{
	public const float FRAME = .02f;

	private readonly List<GameObject> objects = new List<GameObject>();
	public readonly GameManager Manager;
	public readonly GhostBehavior Ghost;
	public readonly PlayerCharacterController Player1;
	public readonly PlayerCharacterController Player2;
	public readonly CameraScript MyCamera;
	public readonly Room[] Rooms;
	/// <summary>
	/// The start, controls, level, paused and high-score screens.
	/// </summary>
	public readonly GameObject[] Screens;
	public readonly Text LevelText;
	public readonly Text TimerText;
	public readonly Text ScoreText;

	public Scene()
	{
		Time.deltaTime = FRAME;
		Input.Axes.Clear();

		Rooms = new[] { MakeRoom(0, -4), MakeRoom(1, 4) };
		Player1 = MakePlayer(1, -2);
		Player2 = MakePlayer(2, 2);
		Ghost = Make("Ghost").AddComponent<GhostBehavior>();
		GameObject cameraObject = Make("Camera");
		cameraObject.transform.position = new Vector3(0, 0, -10);
		MyCamera = cameraObject.AddComponent<CameraScript>();

		Screens = new[] { "start", "controls", "level", "paused", "high-score" }.Select(Make).ToArray();
		RectTransform levelBackground = Make("LevelBackground").AddComponent<RectTransform>();
		LevelText = Make("LevelText").AddComponent<Text>();
		TimerText = Make("TimerText").AddComponent<Text>();
		ScoreText = Make("ScoreText").AddComponent<Text>();

		// The prefab is not in the scene; the GameManager makes its copy.
		GameObject boxPrefab = new GameObject("Box");
		boxPrefab.AddComponent<SpriteRenderer>().sprite = new Sprite();

		Manager = Make("GameManager").AddComponent<GameManager>();
		Set(Manager, "rooms", Rooms, "myCamera", MyCamera, "explosion", new AudioClip { name = "explosion" },
			"boxPrefab", boxPrefab, "ghost", Ghost, "player1", Player1, "player2", Player2,
			"introSong", new AudioClip { name = "intro" }, "clockSound", new AudioClip { name = "clock" },
			"startScreen", Screens[0], "controlsScreen", Screens[1], "levelScreen", Screens[2],
			"pausedScreen", Screens[3], "high_scoreScreen", Screens[4], "levelBackground", levelBackground,
			"levelText", LevelText, "gameTimerText", TimerText, "high_scoreText", ScoreText);

		Send("Awake");
		Send("Start");
		Frame();
	}

	private GameObject Make(string name)
	{
		GameObject o = new GameObject(name);
		objects.Add(o);
		return o;
	}

	public static void Set(object script, params object[] namesAndValues)
	{
		for (int i = 0; i < namesAndValues.Length; i += 2)
		{
			script.GetType().GetField((string)namesAndValues[i], BindingFlags.Instance | BindingFlags.NonPublic).SetValue(script, namesAndValues[i + 1]);
		}
	}

	/// <summary>
	/// A room of three house objects in a row, centred on x.
	/// </summary>
	private Room MakeRoom(int number, float x)
	{
		HouseObject[] houseObjects = new HouseObject[3];
		for (int i = 0; i < houseObjects.Length; i++)
		{
			GameObject o = Make("Room" + number + ".Object" + i);
			o.transform.position = new Vector3(x + 1.5f * (i - 1), 2, 0);
			houseObjects[i] = o.AddComponent<HouseObject>();
			o.GetComponent<SpriteRenderer>().sprite = new Sprite();
			Set(houseObjects[i], "rotationAmount", 10f, "rotationSpeed", 40f, "changedSprite", new Sprite());
		}
		Room room = Make("Room" + number).AddComponent<Room>();
		Set(room, "roomNumber", number, "houseObjects", houseObjects);
		return room;
	}

	private PlayerCharacterController MakePlayer(int number, float x)
	{
		GameObject o = Make("Player" + number);
		o.transform.position = new Vector3(x, -2, 0);
		PlayerCharacterController player = o.AddComponent<PlayerCharacterController>();
		Set(player, "playerNumber", number);
		return player;
	}

	private void Send(string message)
	{
		foreach (GameObject o in objects)
		{
			o.SendMessage(message);
		}
	}

	/// <summary>
	/// Update, FixedUpdate, then each Rigidbody2D moved by its velocity.
	/// </summary>
	public void Frame()
	{
		Send("Update");
		Send("FixedUpdate");
		foreach (GameObject o in objects)
		{
			Rigidbody2D body = o.GetComponent<Rigidbody2D>();
			if (body != null)
			{
				o.transform.position += new Vector3(body.velocity.x * FRAME, body.velocity.y * FRAME, 0);
			}
		}
	}

	/// <summary>
	/// "x", "square", "circle" or "options" [pad] presses that button for one frame; "move P H V"
	/// holds pad P's stick; "wait S" runs S seconds of frames.
	/// </summary>
	public void Command(string line)
	{
		string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string pad = words.Length > 1 ? words[1] : "1";
		switch (words.FirstOrDefault())
		{
			case "x":
			case "square":
			case "circle":
			case "options":
				Input.ButtonsDown.Add(char.ToUpper(words[0][0]) + words[0].Substring(1) + pad);
				Frame();
				Input.ButtonsDown.Clear();
				break;
			case "move":
				Input.Axes["Horizontal" + pad] = float.Parse(words[2], CultureInfo.InvariantCulture);
				Input.Axes["Vertical" + pad] = float.Parse(words[3], CultureInfo.InvariantCulture);
				break;
			case "wait":
				for (int i = (int)Math.Round(float.Parse(words[1], CultureInfo.InvariantCulture) / FRAME); i > 0; i--)
				{
					Frame();
				}
				break;
		}
	}

	/// <summary>
	/// The state, the screens shown, the texts, the box and camera size while the box shows, the
	/// ghost's and the players' positions, and the sound playing.
	/// </summary>
	public string Screen()
	{
		string line = Manager.CurrentGameState + " [" + string.Join(",", Screens.Where(s => s.activeSelf).Select(s => s.name)) + "]";
		if (Screens[2].activeSelf)
		{
			line += " banner='" + LevelText.text + "'";
		}
		if (Screens[4].activeSelf)
		{
			line += " score=" + ScoreText.text;
		}
		line += " timer=" + TimerText.text;
		GameObject box = (GameObject)typeof(GameManager).GetField("box", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(Manager);
		if (box != null && box.activeSelf)
		{
			line += " box=" + Show(box.transform.position) + " camera=" + MyCamera.MyCamera.orthographicSize;
		}
		line += " ghost=" + (Ghost.CurrentPosition.z == -100 ? "none" : Show(Ghost.CurrentPosition));
		line += " p1=" + Show(Player1.transform.position) + " p2=" + Show(Player2.transform.position);
		AudioSource audio = Manager.GetComponent<AudioSource>();
		return audio.isPlaying ? line + " sound=" + audio.clip.name : line;
	}

	private static string Show(Vector3 v)
	{
		return string.Format(CultureInfo.InvariantCulture, "({0:0.0},{1:0.0})", v.x, v.y);
	}
}
