using UnityEngine;

/// <summary>
/// Reads its own pad: the buttons go to the GameManager, the stick moves the player during play.
/// </summary>
[RequireComponent(typeof(Rigidbody2D))]
public class PlayerCharacterController : MonoBehaviour
{
	[SerializeField] private int playerNumber = 1;
	private Rigidbody2D myRigidbody;
	private float attackTimer;
	private float stunTimer;

	public bool PerformingAttackMove
	{
		get { return attackTimer > 0; }
	}

	void Awake()
	{
		myRigidbody = GetComponent<Rigidbody2D>();
	}

	void Update()
	{
		attackTimer -= Time.deltaTime;
		stunTimer -= Time.deltaTime;

		if (Input.GetButtonDown("X" + playerNumber))
		{
			GameManager.Instance.PlayerPressesX();
		}
		if (Input.GetButtonDown("Square" + playerNumber))
		{
			GameManager.Instance.PlayerPressesSquare(this);
		}
		if (Input.GetButtonDown("Circle" + playerNumber))
		{
			GameManager.Instance.PlayerPressesCircle();
		}
		if (Input.GetButtonDown("Options" + playerNumber))
		{
			GameManager.Instance.PlayerPressesOptions();
		}

		if (GameManager.Instance.CurrentGameState == GameManager.GameState.GAME_RUNNING && stunTimer <= 0)
		{
			myRigidbody.velocity = new Vector2(Input.GetAxis("Horizontal" + playerNumber) * Constants.PLAYER_SPEED, Input.GetAxis("Vertical" + playerNumber) * Constants.PLAYER_SPEED);
		} else
		{
			myRigidbody.velocity = Vector3.zero;
		}
	}

	/// <summary>
	/// A ghost within reach ends the level; otherwise the other player within reach is stunned.
	/// </summary>
	public void PerformAttack(PlayerCharacterController otherPlayer, GhostBehavior ghost)
	{
		attackTimer = Constants.ATTACK_TIME;

		if (Vector3.Distance(transform.position, ghost.CurrentPosition) <= Constants.ATTACK_REACH)
		{
			GameManager.Instance.CheckIfEndLevel();
		} else if (Vector3.Distance(transform.position, otherPlayer.transform.position) <= Constants.ATTACK_REACH)
		{
			otherPlayer.stunTimer = Constants.STUN_TIME;
		}
	}

	public void Reset()
	{
		attackTimer = 0;
		stunTimer = 0;
	}
}
