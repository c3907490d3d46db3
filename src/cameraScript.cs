/*
 * Switches between the cockpit, wing-view and panoramic cameras, keeping the audio listener on the
 * active cockpit or wing camera. It also shakes the cockpit and wing cameras around their starting
 * local positions. Start opens on the panoramic camera, and toggleCamera then cycles through rear
 * wing view, front wing view and cockpit. Update shakes only after Init reports completion. A
 * timed shake set by ShakeCameraOnce takes precedence; otherwise the cameras rumble in proportion
 * to speed while on the ground above 10 knots.
 */
using UnityEngine;

public class cameraScript : MonoBehaviour {

	public float shakeDuration;
	private float shakeAmount = 0.005f;

	Aerodynamics Aerodynamics;
	Init initScript;

	private GameObject MainCameraCockpit, MainCameraWingView, MainCameraPanoramic;
	private Quaternion CockpitCameraDefaultRotation;
	private Vector3 originalCamPosCockpit, originalCamPosWing;
	/// <summary>
	/// 1 means the next toggle shows the rear wing view; toggleCamera advances the index as it
	/// switches.
	/// </summary>
	private int currentCameraIndex = 1;
	private Transform wingviewObject;
	private Vector3 wingviewRearPos_B737, wingviewFrontPos_B737;

	/// <summary>
	/// Local positions for the window_wingview object, applied only for the A320.
	/// </summary>
	private Vector3 wingviewRearPos_A320 = new Vector3(-2.4f, -0.69f, -3.2f),
					wingviewFrontPos_A320 = new Vector3(-2.4f, -0.69f, 6.2f);


	void Start () {
		MainCameraCockpit = GameObject.Find("Main Camera Cockpit");

		MainCameraWingView = GameObject.Find("Main Camera WingView");

		MainCameraPanoramic = GameObject.Find("Main Camera Panoramic");

		// This only enables cameras and listeners, so the transforms cached below are still the
		// scene's starting ones.
		cameraModePanoramic();

		CockpitCameraDefaultRotation = MainCameraCockpit.transform.localRotation;
		originalCamPosCockpit = MainCameraCockpit.transform.localPosition;
		originalCamPosWing = MainCameraWingView.transform.localPosition;

		Aerodynamics = GameObject.FindObjectOfType<Aerodynamics>();

		initScript = GameObject.FindObjectOfType<Init>();

		wingviewObject = GameObject.Find("window_wingview").GetComponent<Transform>();
	}

	void Update () {
		if(initScript.INIT_COMPLETED) {
			if(shakeDuration > 0) {
				// The factor stays at its full 0.005 while more than a second remains, then fades
				// to zero; a 3 s shake runs at full strength for 2 s.
				MainCameraCockpit.transform.localPosition = originalCamPosCockpit + Random.insideUnitSphere * Mathf.Min(shakeDuration, 1f) * shakeAmount;
				MainCameraWingView.transform.localPosition = originalCamPosWing + Random.insideUnitSphere * Mathf.Min(shakeDuration, 1f) * shakeAmount;


				// Counts down in real frame time, so the shake lasts the given seconds whatever
				// the frame rate.
				shakeDuration -= Time.deltaTime;
			}
			else if(Aerodynamics.isPlaneTouchingGround() && Aerodynamics.getForwardSpeedKnots() > 10) {
				// Amplitude grows with speed: at 250 knots the cockpit gets 0.005, and the wing
				// view 250/160 times that, about 0.0078.
				MainCameraCockpit.transform.localPosition = originalCamPosCockpit + Random.insideUnitSphere * Aerodynamics.getForwardSpeedKnots() / 250f * shakeAmount;
				MainCameraWingView.transform.localPosition = originalCamPosWing + Random.insideUnitSphere * Aerodynamics.getForwardSpeedKnots() / 160f * shakeAmount;
			}
		}
	}

	public void cameraModeCockpit() {

		MainCameraCockpit.GetComponent<Camera>().enabled = true;
		MainCameraWingView.GetComponent<Camera>().enabled = false;
		try {
			MainCameraPanoramic.GetComponent<Camera>().enabled = false;
		} catch(System.Exception) {}

		MainCameraCockpit.GetComponent<AudioListener>().enabled = true;
		MainCameraWingView.GetComponent<AudioListener>().enabled = false;
	}

	public void cameraModePanoramic() {

		// Turns on only the panoramic camera and silences the other two listeners; the cockpit and
		// wing cameras keep their enabled state.
		GameObject.Find("Main Camera Panoramic").GetComponent<Camera>().enabled = true;
		MainCameraWingView.GetComponent<AudioListener>().enabled = false;
		MainCameraCockpit.GetComponent<AudioListener>().enabled = false;
	}

	public void toggleCamera() {
		try {
			// Cycle is 1 to rear wing view, 2 to front wing view, anything else back to cockpit
			// and index 1.
			if(currentCameraIndex == 1) {
				currentCameraIndex ++;
				cameraModeWingViewRear();
			}
			else if(currentCameraIndex == 2) {
				currentCameraIndex ++;
				cameraModeWingViewFront();
			}
			else {
				currentCameraIndex = 1;
				cameraModeCockpit();
			}
		}
		catch (System.Exception e) {
			// Any failure in a switch is logged, and the index has already moved on.
			print(e);
		}
	}

	public void cameraModeWingViewRear() {
		MainCameraWingView.GetComponent<Camera>().enabled = true;
		MainCameraCockpit.GetComponent<Camera>().enabled = false;
		// The first toggle may come while the panoramic intro camera is still on.
		try {
			MainCameraPanoramic.GetComponent<Camera>().enabled = false;
		} catch(System.Exception) {}
		MainCameraWingView.GetComponent<AudioListener>().enabled = true;
		MainCameraCockpit.GetComponent<AudioListener>().enabled = false;

		if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
			wingviewObject.localPosition = wingviewRearPos_A320;
		}
	}

	public void cameraModeWingViewFront() {
		MainCameraWingView.GetComponent<Camera>().enabled = true;
		MainCameraCockpit.GetComponent<Camera>().enabled = false;
		MainCameraWingView.GetComponent<AudioListener>().enabled = true;
		MainCameraCockpit.GetComponent<AudioListener>().enabled = false;

		if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
			wingviewObject.localPosition = wingviewFrontPos_A320;
		}
	}

	public void resetCameraTransform() {
		cameraModeCockpit();
		// Restores the rotation cached in Start. The index isn't reset, so the next toggle carries
		// on from its place in the cycle.
		MainCameraCockpit.transform.localRotation = CockpitCameraDefaultRotation;
	}

	public void ShakeCameraOnce(float shakeDuration) {
		// Replaces any shake still running rather than adding to it; Update counts it down.
		this.shakeDuration = shakeDuration;
	}
}
