using UnityEngine;

/// <summary>
/// Walks a path through the objects of one room, haunting each for a stay.
/// </summary>
public class GhostBehavior : MonoBehaviour
{
	private Path path;
	private float stayTimer;

	/// <summary>
	/// The haunted object's position; a z of -100 while the ghost is in none.
	/// </summary>
	public Vector3 CurrentPosition
	{
		get
		{
			if (path == null || path.CurrentNode == null)
			{
				return new Vector3(0, 0, -100);
			}
			return path.CurrentNode.targetHouseObject().transform.position;
		}
	}

	public void DeterminePath(GameManager gm)
	{
		path = new Path();
		path.ConstructPath(Constants.PATH_LENGTH, gm.Rooms[Random.Range(0, gm.Rooms.Length)]);
		stayTimer = 0;
	}

	/// <summary>
	/// After each stay, leaves the current object for the next node; after the last, picks a new path.
	/// </summary>
	public void GhostUpdate(GameManager gm)
	{
		stayTimer -= Time.deltaTime;
		if (stayTimer > 0)
		{
			return;
		}

		Node current = path.CurrentNode;
		int next = (current == null) ? 0 : current.NodeNumber + 1;
		if (current != null)
		{
			current.targetHouseObject().GhostLeaves();
		}

		if (next < path.MyNodes.Length)
		{
			path.CurrentNode = path.MyNodes[next];
			path.CurrentNode.targetHouseObject().GhostEnters();
			stayTimer = Constants.GHOST_STAY_TIME;
		} else
		{
			DeterminePath(gm);
		}
	}

	/// <summary>
	/// Leaves its object; CurrentPosition stays where the ghost was caught.
	/// </summary>
	public void Die()
	{
		if (path != null && path.CurrentNode != null)
		{
			path.CurrentNode.targetHouseObject().GhostLeaves();
		}
	}
}
