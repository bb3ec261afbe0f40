/*
 * Animates a room object while the ghost is in it: GhostEnters starts a wobble around the starting
 * rotation and a countdown during which the sprite blinks between its original and changed images.
 * When the countdown ends, the changed sprite stays for one second, then GhostLeaves restores the
 * original sprite and stops the wobble. Update drives all of this each frame.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class HouseObject : MonoBehaviour
{

	private SpriteRenderer mySpriteRenderer;
	private Vector3 startRotation;
	private Sprite startSprite;
	[SerializeField] private float rotationAmount;
	[SerializeField] private float rotationSpeed;
	[SerializeField] private Sprite changedSprite;
	private float addedRotation = 0;
	private bool rotateRight = false;

	private bool ghostEntered = false;
	public enum KindOfHouseObject
	{
		None,
		Painting,
		Cup,
		Box
	}

	public KindOfHouseObject thisKindOfObject;

	private float baseSpriteBlinkTimer = .2f;
	[SerializeField] private float baseSpriteChangeTimer = 1;
	private float baseLeaveTimer = 1f;

	private float spriteChangeTimer;
	private float spriteBlinkTimer;
	private float leaveTimer;


	// Use this for initialization
	void Start ()
	{
		mySpriteRenderer = GetComponent<SpriteRenderer>();
		startRotation = transform.localEulerAngles;
		startSprite = mySpriteRenderer.sprite;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Without a changed sprite the countdown never advances, so the object keeps wobbling
		// until GhostLeaves is called from outside.
		if (spriteChangeTimer > 0 && changedSprite != null)
		{
			spriteChangeTimer -= Time.deltaTime;

			if (spriteBlinkTimer > 0)
			{
				spriteBlinkTimer -= Time.deltaTime;

				if(spriteBlinkTimer <= 0)
				{
					// The blink interval shrinks from 0.2 toward 0.05 seconds as the countdown
					// runs out; halfway through a one-second countdown it is 0.2 - 0.15 * 0.5 =
					// 0.125.
					spriteBlinkTimer = baseSpriteBlinkTimer - (0.15f * (1 - spriteChangeTimer/baseSpriteChangeTimer));
					if (mySpriteRenderer.sprite == changedSprite)
					{
						mySpriteRenderer.sprite = startSprite;
					} else
					{
						mySpriteRenderer.sprite = changedSprite;
					}
				}
			}

			if (spriteChangeTimer <= 0)
			{
				mySpriteRenderer.sprite = changedSprite;
				leaveTimer = baseLeaveTimer;
			}
		}
		else if (leaveTimer > 0)
		{
			leaveTimer -= Time.deltaTime;
			if (leaveTimer <= 0)
			{
				GhostLeaves();
			}
		}



		// Swings between -rotationAmount and +rotationAmount degrees at rotationSpeed per second,
		// reversing at each limit.
		if (ghostEntered)
		{
			if (!rotateRight)
			{
				
					if (addedRotation > -rotationAmount)
					{
						addedRotation -= Time.deltaTime * rotationSpeed;
					} else
					{
						rotateRight = true;
					}
			}
			else if (rotateRight)
			{
				
					if (addedRotation < rotationAmount)
					{
						addedRotation += Time.deltaTime * rotationSpeed;
					} else
					{
						rotateRight = false;
					}
			}
		}
		else 
		{
			// After the ghost leaves, the offset moves back toward zero at the same speed.
			if(addedRotation > 0)
			{
				addedRotation -= Time.deltaTime * rotationSpeed;
			} else if (addedRotation < 0)
			{
				addedRotation += Time.deltaTime * rotationSpeed;
			}
		}

		transform.eulerAngles = startRotation + new Vector3(0,0, addedRotation);
	}

	public virtual void GhostEnters()
	{
		ghostEntered = true;

		spriteChangeTimer = baseSpriteChangeTimer;
		spriteBlinkTimer = baseSpriteBlinkTimer;

		rotateRight = (Random.Range(0, 2) == 0);
	}

	public virtual void GhostInteract()
	{
		
	}

	public virtual void Reset()
	{
		// The editor sends Reset when the component is added, before Start has run.
		if (mySpriteRenderer == null)
		{
			return;
		}
		mySpriteRenderer.color = Color.white;
		mySpriteRenderer.sprite = startSprite;
	}

	public virtual void GhostLeaves()
	{
		Reset();
		ghostEntered = false;
	}
}
