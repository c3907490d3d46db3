/*
 * Moves the attitude display each physics step, rolling it by the aircraft's roll angle and
 * shifting it vertically by pitch from the horizon's starting height.
 */
using UnityEngine;

public class pfdScript : MonoBehaviour {
	private Aerodynamics aerodynamicsScript;
	private float RollAngle, PitchAngle;
	private float PFD_posY;

	// Use this for initialization
	void Start () {
		aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();
		PFD_posY = GameObject.Find("horizon").GetComponent<Transform>().localPosition.y;
	}

	// Update is called once per frame
	void FixedUpdate () {
		RollAngle = aerodynamicsScript.getRollAngleDegrees();
		PitchAngle = aerodynamicsScript.getPitchAngleDegrees();

		transform.localRotation = Quaternion.Euler(0,0,RollAngle);

		float posx = transform.localPosition.x;
		float posz = transform.localPosition.z;

		// Each degree of pitch lowers it 0.2 local units from the cached height; 10 degrees gives
		// an offset of 2.
		transform.localPosition = new Vector3(posx, PFD_posY - PitchAngle*0.2f, posz);
	}
}
