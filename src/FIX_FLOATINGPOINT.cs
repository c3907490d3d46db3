/*
 * Keeps the flying aircraft near the scene origin by moving the terrain and airport objects
 * instead of letting its coordinates grow. Once Init reports completion, Update checks at most
 * once every five seconds, timed by the CheckActive flag and a delayed call to CheckAgain. When
 * the aircraft is far from the static airport and more than threshold units from the origin, the
 * world is shifted so the aircraft sits above (0, y, 0). When it comes back near that airport, the
 * world returns to its starting layout so the static airport lines up again. Both shifts move only
 * x and z and keep the aircraft over the same ground.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class FIX_FLOATINGPOINT : MonoBehaviour {

	Vector3 World_Origin;
	float aircraftDistanceFromOrigin, aircraftDistanceFromStaticAirport;
	private Transform TERRAIN, AirportObjects, AirportObjectsStatic;
	private Init initScript;
	private Transform activeAircraftTransform;

	/// <summary>
	/// Cleared after each check and set again by CheckAgain five seconds later, so the distance
	/// tests don't run every frame.
	/// </summary>
	private bool CheckActive = true;

	/// <summary>
	/// Captured in Start before any shift; shiftWorldToInitialPos restores both objects to these
	/// values, so they must hold the scene's starting layout.
	/// </summary>
	private Vector3 initialTerrainPos, initialAirportObjPos;

	/// <summary>
	/// In world units; it is both the origin distance that triggers a shift and the limit for the
	/// return test.
	/// </summary>
	private static readonly int threshold = 5000;

	// Use this for initialization
	void Start () {
		//reference position of world
		World_Origin = Vector3.zero;

		TERRAIN = GameObject.Find("TERRAIN").GetComponent<Transform>();
		AirportObjects = GameObject.Find("Airport Objects").GetComponent<Transform>();
		AirportObjectsStatic = GameObject.Find("Airport Objects Static").GetComponent<Transform>();

		initScript = GameObject.FindObjectOfType<Init>();
		activeAircraftTransform = MyUtils.getActiveAircraftGameObject().GetComponent<Transform>();

		initialTerrainPos = TERRAIN.position;
		initialAirportObjPos = AirportObjects.position;
	}

	// Update is called once per frame
	void Update () {
		if(initScript.INIT_COMPLETED) {
			if(CheckActive) {
				//distance between aircraft and world origin
				aircraftDistanceFromOrigin = (activeAircraftTransform.position-World_Origin).magnitude;
				aircraftDistanceFromStaticAirport = Vector3.Distance(activeAircraftTransform.position, AirportObjectsStatic.position);

				CheckActive = false;
				// Invoke calls by method name, so renaming CheckAgain would stop all checks after
				// the first.
				Invoke("CheckAgain", 5);

				// Within 9000 units of the static airport the world is only ever returned to its
				// starting layout, never moved to follow the aircraft.
				if(aircraftDistanceFromStaticAirport < 9000) {
					float p_ax = activeAircraftTransform.position.x;
					float p_az = activeAircraftTransform.position.z;
					float p_ay = activeAircraftTransform.position.y;
					float worldInitial_x = initialTerrainPos.x;
					float worldInitial_z = initialTerrainPos.z;
					float worldCurrent_x = TERRAIN.position.x;
					float worldCurrent_z = TERRAIN.position.z;

					// This is the aircraft's position as it would be after the terrain snaps back;
					// e.g. terrain moved from (0,0,0) to (-6000,0,-2000) and aircraft at
					// (100,500,300) gives (6100,500,2300), magnitude about 6538, so no return yet.
					float diff = (new Vector3(p_ax + worldInitial_x - worldCurrent_x, p_ay, p_az + worldInitial_z - worldCurrent_z)).magnitude;

					if(diff < threshold) {
						AirportObjectsStatic.gameObject.SetActive(true);
						shiftWorldToInitialPos();
					}
				}
				else {
					// Hidden while far away; it is never moved by either shift, so it only matches
					// the ground once the world is back in its starting layout.
					AirportObjectsStatic.gameObject.SetActive(false);

					if(aircraftDistanceFromOrigin > threshold) {
						shiftWorldToAircraftZero();
					}
				}
			}
		}
	}

	private void CheckAgain() {
		CheckActive = true;
	}

	private void shiftWorldToInitialPos() {
		float p_ax = activeAircraftTransform.position.x;
		float p_az = activeAircraftTransform.position.z;
		float p_ay = activeAircraftTransform.position.y;
		float worldInitial_x = initialTerrainPos.x;
		float worldInitial_z = initialTerrainPos.z;
		float worldCurrent_x = TERRAIN.position.x;
		float worldCurrent_z = TERRAIN.position.z;

		// Adding back the terrain's total x and z displacement keeps the aircraft over the same
		// ground once terrain and airport snap back.
		activeAircraftTransform.position = new Vector3(p_ax + worldInitial_x - worldCurrent_x, p_ay, p_az + worldInitial_z - worldCurrent_z);

		TERRAIN.position = initialTerrainPos;
		AirportObjects.position = initialAirportObjPos;

		print(">> World Shifted ! (terrain to initial pos) ---------------- <<");
	}

	private void shiftWorldToAircraftZero() {
		float p_ax = activeAircraftTransform.position.x;
		float p_ay = activeAircraftTransform.position.y;
		float p_az = activeAircraftTransform.position.z;

		// Aircraft at (5200, 800, -300) moves the terrain by (-5200, 0, +300); the airport objects
		// get the same offset so they stay aligned with it.
		TERRAIN.position = new Vector3(TERRAIN.position.x - p_ax, TERRAIN.position.y, TERRAIN.position.z - p_az);
		AirportObjects.position = new Vector3(AirportObjects.position.x - p_ax, AirportObjects.position.y, AirportObjects.position.z - p_az);

		print(">> World Shifted (aircraft to (0,0) !---------------- <<");

		// Uses the x and z read before the terrain moved, so the aircraft keeps its place relative
		// to the ground and only its height is kept as is.
		activeAircraftTransform.transform.position = new Vector3(0, p_ay, 0);
	}
}
