// A plain stand-in for the Unity engine: the components the game's objects carry. Nothing is drawn or heard.
namespace UnityEngine
{
	public class Camera : Component
	{
		public float orthographicSize = 5;
	}

	public class Sprite
	{
	}

	public class SpriteRenderer : Component
	{
		public Sprite sprite;
		public Color color = Color.white;
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	public class AudioClip
	{
		public string name;
	}

	/// <summary>
	/// Plays its clip from Play until Stop, or until another clip is set.
	/// </summary>
	public class AudioSource : Component
	{
		private AudioClip playing;
		public float volume = 1;
		public float pitch = 1;

		public AudioClip clip;

		public bool isPlaying
		{
			get { return playing != null && playing == clip; }
		}

		public void Play()
		{
			playing = clip;
		}

		public void Stop()
		{
			playing = null;
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Component
	{
		public string text = "";
	}
}
