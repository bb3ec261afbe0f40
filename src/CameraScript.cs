using UnityEngine;

/// <summary>
/// Remembers the camera's position and size when it wakes, so Reset can undo a zoom.
/// </summary>
[RequireComponent(typeof(Camera))]
public class CameraScript : MonoBehaviour
{
	private Camera myCamera;
	private Vector3 startPosition;
	private float startSize;

	public Camera MyCamera
	{
		get { return myCamera; }
	}

	void Awake()
	{
		myCamera = GetComponent<Camera>();
		startPosition = transform.position;
		startSize = myCamera.orthographicSize;
	}

	public void Reset()
	{
		// The editor sends Reset when the component is added, before Awake has run.
		if (myCamera == null)
		{
			return;
		}
		transform.position = startPosition;
		myCamera.orthographicSize = startSize;
	}
}
