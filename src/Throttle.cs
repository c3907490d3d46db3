/*
 * Links the cockpit throttle lever and the engine start selector to the flight model and the
 * engine. setThrust passes a 0..1 thrust to Aerodynamics, then moves and tilts the lever to match
 * using a z travel chosen by aircraft type. toggleEngineStart switches the engine on or off at low
 * speed, moves the selector, plays a click and then locks itself for 30 seconds. isEngineOn
 * reports the state kept here.
 */
using UnityEngine;

public class Throttle : MonoBehaviour {
	private GameObject MovableParts;
	private GameObject throttleLever;
	private GameObject engStartSel;
	private GameObject cockpit_sounds;
	private Aerodynamics aerodynamicsScript;
	private bool Touch_Safety = false;
	/// <summary>
	/// In seconds; used as the Invoke delay before another start toggle is accepted.
	/// </summary>
	private int EngineStartSelSafetyPeriod = 30;

	private bool eng1_startSelSafety = false;

	//animation details based on aircraft model
	private int A320_max_Zpos = 25;
	/// <summary>
	/// These and the B737 pair are the lever's local z range: full thrust puts it at the min value
	/// and zero thrust at the max.
	/// </summary>
	private int A320_min_Zpos = 10;
	private int B737_max_Zpos = 13;
	private int B737_min_Zpos = 6;

	private bool eng_on = false;

	private ENG_handler ENG1_script;

	private float thrust;

	// Use this for initialization
	void Start () {
		aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();
		throttleLever = GameObject.Find("throttleLever");
		ENG1_script = GameObject.Find("ENG").GetComponent<ENG_handler> ();
		cockpit_sounds = GameObject.Find ("cockpit_sounds");
		MovableParts = GameObject.Find("MovableParts");
		engStartSel = GameObject.Find("engStartSel");
	}

	//0-1 for thrust
	public void setThrust(float thrust01) {
		//thrust is apllied to animation
		Vector3 local_throttleLever_pos = MovableParts.transform.InverseTransformPoint(throttleLever.transform.position);
		aerodynamicsScript.setThrust01(thrust01);


		float normalizedThrust;

		if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
			// Thrust is inverted first, e.g. 0.4 gives 0.6 * (25 - 10) + 10 = 19 for the A320.
			normalizedThrust = normalizeCustomRange(1f - thrust01, A320_min_Zpos, A320_max_Zpos);
		}
		else {
			normalizedThrust = normalizeCustomRange(1f - thrust01, B737_min_Zpos, B737_max_Zpos);
		}

		throttleLever.transform.localPosition = new Vector3(local_throttleLever_pos.x, local_throttleLever_pos.y, normalizedThrust);
		// The tilt runs from +15 degrees at zero thrust through 0 at half thrust to -15 at full
		// thrust.
		throttleLever.transform.localRotation = Quaternion.Euler((-thrust01+0.5f)*30f, 0, 0);
	}

	public void toggleEngineStart() {
		// Acts only below 10 knots and outside the lock that the Invoke below clears.
		if(aerodynamicsScript.getForwardSpeedKnots() < 10 && !eng1_startSelSafety) {
			// Start or stop follows the engine itself, which an air start runs without the selector.
			eng_on = ENG1_script.ENG;
			ENG1_script.triggerEngine ();
			eng1_startSelSafety = true;

			// eng_on holds the engine state read before triggerEngine, so false here means the
			// engine was off and is now being started.
			if(eng_on == false) {

				if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
					engStartSel.transform.localRotation = Quaternion.Euler(-30, 0, 0);
				}
				else if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.B737) {
					engStartSel.transform.localPosition = new Vector3(-1.8f, 19.7f, 18.3f);
				}
				eng_on = true;
			}
			else {

				if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
					engStartSel.transform.localRotation = Quaternion.identity;
				}
				else if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.B737) {
					engStartSel.transform.localPosition = new Vector3(-1.8f, 15.7f, 18.3f);
				}
				eng_on = false;
				// Stopping also zeroes the thrust in Aerodynamics, while the lever is left where
				// it was.
				aerodynamicsScript.setThrust01(0);
			}
			cockpit_sounds.GetComponent<cockpit_sounds>().playClickSound();
			// Invoke by method name clears the lock after EngineStartSelSafetyPeriod seconds.
			Invoke("ResetEng1Safety", EngineStartSelSafetyPeriod);
		}
	}
	private void ResetEng1Safety() {
		eng1_startSelSafety = false;
	}

	private float normalize01(float x, float min, float max) {
		return (x - min) / (max - min);
	}
	/// <summary>
	/// Maps 0..1 linearly onto min..max, e.g. 0.5 onto 6..13 gives 9.5.
	/// </summary>
	private float normalizeCustomRange(float x, float min, float max) {
		return x * (max - min) + min;
	}

	public bool isEngineOn() {
		return eng_on;
	}
}
