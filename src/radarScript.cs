using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class radarScript : MonoBehaviour {
	private GameObject targetAirport;
	public GameObject aircraft;
	private float angle, distance;
	private float x, y;
	private int radarDistanceScale = 400; //2x ARD/PFD scale

	// Use this for initialization
	void Start () {
		targetAirport = GameObject.Find("Airport Objects");
		if(GlobalSettings.START_MODE != StartMode.MultiPlayer) {
			GetComponent<Text>().text = GlobalSettings.getAirportFromScene(SceneManager.GetActiveScene().name).code;
		}
		else {
			// In multiplayer the label is fixed instead of being read from the scene.
			GetComponent<Text>().text = "*LGAV";
		}
	}

	// Update is called once per frame
	void Update () {
		// The angle is signed about the vertical, so a target left of the nose shows on the other
		// side of the radar from one on the right.
		angle = -Vector3.SignedAngle(aircraft.transform.forward, targetAirport.transform.position-aircraft.transform.position, Vector3.up);
		// At scale 400, an airport 8000 units away sits 20 units from the radar centre.
		distance = Vector3.Magnitude(aircraft.transform.position - targetAirport.transform.position) / radarDistanceScale;

		x = distance * Mathf.Cos(angle*Mathf.Deg2Rad);
		y = distance * Mathf.Sin(angle*Mathf.Deg2Rad);

		transform.localPosition = new Vector3(x, y, transform.localPosition.z);
	}
}
