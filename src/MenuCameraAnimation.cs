using UnityEngine;

public class MenuCameraAnimation : MonoBehaviour {
	public float cameraSpeed = 0.2f;

	// Use this for initialization
	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		// Moves a fixed amount per frame, not per second, so scroll speed depends on frame rate.
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, transform.localPosition.z + cameraSpeed);
	}
}
