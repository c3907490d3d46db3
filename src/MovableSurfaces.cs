/*
 * Animates the aircraft's movable control surfaces, which here are only the left-side A320
 * surfaces set up in Start. Each MovableSurface holds two end poses plus a current and a target
 * position from 0 to 1. Update steps the current value toward the target and blends the transform
 * between the poses. SetSpoilers, SetFlaps and SetAilerons change only the target of fixed list
 * entries, so they depend on the order in which Start adds the surfaces. Since MovableSurface is a
 * struct, every change builds a new value and writes it back into the list.
 */
using UnityEngine;
using System.Collections.Generic;

public class MovableSurfaces : MonoBehaviour {

	////////////////////////////////
	// MOYENS DE HAUSSE MOBILES:
	//////////////////////////////

	//A320 LEFT SIDE:
	private MovableSurface AirBrake1Left;
	private MovableSurface AirBrake2Left;
	private MovableSurface Flaps1Left;
	private MovableSurface Flaps2Left;
	private MovableSurface AileronLeft;

	// Use this for initialization
	void Start () {
		// For any other aircraft type the list stays empty, so Update does nothing and the setters
		// pass over it through the same check.
		if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
			//A320 features:
			//LEFT

			//air brakes (lid at top)

			AirBrake1Left.transform = GameObject.Find("a3brakel1-parent").GetComponent<Transform>();

			// The two end rotations differ only in their x angle, from -7.1 at 0 to 39 at 1.
			AirBrake1Left.maxRotation = Quaternion.Euler(39, 3.738f, -4);
			AirBrake1Left.minRotation = Quaternion.Euler(-7.1f, 3.738f, -4);
			AirBrake1Left.rotationOnly = true;
			AirBrake1Left.moveSpeed = 0.6f;

			AirBrake2Left.transform = GameObject.Find("a3brakel2-parent").GetComponent<Transform>();

			AirBrake2Left.maxRotation = Quaternion.Euler(41, -22.6f, -3.6f);
			AirBrake2Left.minRotation = Quaternion.Euler(0, -21.1f, -3.6f);
			AirBrake2Left.rotationOnly = true;
			AirBrake2Left.moveSpeed = 0.6f;


			//flaps (wide parts at edge of engine)

			Flaps1Left.transform = GameObject.Find("flaps-parent").GetComponent<Transform>();

			Flaps1Left.maxRotation = Quaternion.Euler(-30, 2.52f, 0.03f);
			Flaps1Left.minRotation = Quaternion.identity;
			// Flaps slide as well as turn: their local position is blended between minPosition and
			// maxPosition along with the rotation.
			Flaps1Left.rotationOnly = false;
			Flaps1Left.maxPosition = new Vector3(0, 0.2f, 1.35f);
			Flaps1Left.minPosition = Vector3.zero;
			// Far slower than the brakes and aileron; the step size per frame is this value times
			// the fixed time step.
			Flaps1Left.moveSpeed = 0.04f;


			Flaps2Left.transform = GameObject.Find("flaps2-parent").GetComponent<Transform>();

			Flaps2Left.maxRotation = Quaternion.Euler(-32, -17f, -5);
			Flaps2Left.minRotation = Quaternion.Euler(0, -19.4f, -5);
			Flaps2Left.rotationOnly = false;
			Flaps2Left.maxPosition = new Vector3(-10.8f, 3.9f, -1.05f);
			Flaps2Left.minPosition = new Vector3(-10.74f, 4, -0.84f);
			Flaps2Left.moveSpeed = 0.04f;

			AileronLeft.transform = GameObject.Find("aileronL-parent").GetComponent<Transform>();

			AileronLeft.maxRotation = Quaternion.Euler(-30, -20.8f, -3.41f);
			// minRotation is the +30 end, so a target of 0 tilts the aileron to +30 on x and a
			// target of 1 tilts it to -30.
			AileronLeft.minRotation = Quaternion.Euler(30, -20.8f, -3.41f);
			AileronLeft.rotationOnly = true;
			AileronLeft.moveSpeed = 1.4f;


			// Add stores a copy of each struct field, so later changes to AirBrake1Left and the
			// others would not reach the list. This order fixes the indexes the setters use: 0 and
			// 1 spoilers, 2 and 3 flaps, 4 aileron.
			movableSurfacesList.Add(AirBrake1Left);
			movableSurfacesList.Add(AirBrake2Left);
			movableSurfacesList.Add(Flaps1Left);
			movableSurfacesList.Add(Flaps2Left);
			movableSurfacesList.Add(AileronLeft);
		}
	}

	/// <summary>
	/// Scratch value for the stepped position, used only within Update.
	/// </summary>
	float tmp;

	// Update is called once per frame
	void Update () {
		//each piece should voyage between these two rotations

		for(int i = 0; i < movableSurfacesList.Count; i++) {


			// Surfaces within 0.04 of their target are skipped. At start both values are 0, so
			// each transform keeps its scene pose until a setter changes the target. Motion can
			// stop anywhere inside that 0.04 band.
			if(Mathf.Abs(movableSurfacesList[i].currentSurfacePosition01 - movableSurfacesList[i].targetSurfacePosition01) > 0.04f) {


				if(movableSurfacesList[i].currentSurfacePosition01 < movableSurfacesList[i].targetSurfacePosition01) {
					tmp = movableSurfacesList[i].currentSurfacePosition01;
					// With a 0.02 s fixed step, the aileron at speed 1.4 moves 0.028 per frame, so
					// going from 0 toward 1 takes about 35 frames.
					tmp += Time.fixedDeltaTime*movableSurfacesList[i].moveSpeed;
					// The list indexer returns a copy, so the new value only sticks by replacing
					// the whole entry.
					movableSurfacesList[i] = new MovableSurface(movableSurfacesList[i].transform, movableSurfacesList[i].maxRotation, movableSurfacesList[i].minRotation, movableSurfacesList[i].rotationOnly, movableSurfacesList[i].maxPosition, movableSurfacesList[i].minPosition, tmp, movableSurfacesList[i].targetSurfacePosition01, movableSurfacesList[i].moveSpeed);
				}
				else{
					tmp = movableSurfacesList[i].currentSurfacePosition01;
					tmp -= Time.fixedDeltaTime*movableSurfacesList[i].moveSpeed;
					movableSurfacesList[i] = new MovableSurface(movableSurfacesList[i].transform, movableSurfacesList[i].maxRotation, movableSurfacesList[i].minRotation, movableSurfacesList[i].rotationOnly, movableSurfacesList[i].maxPosition, movableSurfacesList[i].minPosition, tmp, movableSurfacesList[i].targetSurfacePosition01, movableSurfacesList[i].moveSpeed);
				}

				// Read after the entry is replaced, so it uses the new value; Lerp clamps its
				// factor to 0..1, so a value past either end shows that end pose.
				movableSurfacesList[i].transform.localRotation = Quaternion.Lerp(movableSurfacesList[i].minRotation, movableSurfacesList[i].maxRotation, movableSurfacesList[i].currentSurfacePosition01);

				if(!movableSurfacesList[i].rotationOnly) {
					movableSurfacesList[i].transform.localPosition = Vector3.Lerp(movableSurfacesList[i].minPosition, movableSurfacesList[i].maxPosition, movableSurfacesList[i].currentSurfacePosition01);
				}
			}
		}
	}

	/// <summary>
	/// Indexes are fixed by the order of the Add calls in Start, and the setters below depend on
	/// that order.
	/// </summary>
	private List<MovableSurface> movableSurfacesList = new List<MovableSurface>();



	/// <summary>
	/// value is the 0..1 target for both spoiler panels. The current position is kept, so the
	/// panels travel there over the following frames.
	/// </summary>
	public void SetSpoilers(float value) {
		if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
			movableSurfacesList[0] = new MovableSurface(movableSurfacesList[0].transform, movableSurfacesList[0].maxRotation, movableSurfacesList[0].minRotation, movableSurfacesList[0].rotationOnly, movableSurfacesList[0].maxPosition, movableSurfacesList[0].minPosition, movableSurfacesList[0].currentSurfacePosition01, value, movableSurfacesList[0].moveSpeed);
			movableSurfacesList[1] = new MovableSurface(movableSurfacesList[1].transform, movableSurfacesList[1].maxRotation, movableSurfacesList[1].minRotation, movableSurfacesList[1].rotationOnly, movableSurfacesList[1].maxPosition, movableSurfacesList[1].minPosition, movableSurfacesList[1].currentSurfacePosition01, value, movableSurfacesList[1].moveSpeed);
		}
	}

	/// <summary>
	/// Sets the same target on both flap entries; they move at their own speed and also slide
	/// because rotationOnly is false.
	/// </summary>
	public void SetFlaps(float value) {
		if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
			movableSurfacesList[2] = new MovableSurface(movableSurfacesList[2].transform, movableSurfacesList[2].maxRotation, movableSurfacesList[2].minRotation, movableSurfacesList[2].rotationOnly, movableSurfacesList[2].maxPosition, movableSurfacesList[2].minPosition, movableSurfacesList[2].currentSurfacePosition01, value, movableSurfacesList[2].moveSpeed);
			movableSurfacesList[3] = new MovableSurface(movableSurfacesList[3].transform, movableSurfacesList[3].maxRotation, movableSurfacesList[3].minRotation, movableSurfacesList[3].rotationOnly, movableSurfacesList[3].maxPosition, movableSurfacesList[3].minPosition, movableSurfacesList[3].currentSurfacePosition01, value, movableSurfacesList[3].moveSpeed);

		}
	}

	/// <summary>
	/// 0 and 1 give the two 30-degree end tilts set in Start.
	/// </summary>
	public void SetAilerons(float value) {
		if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
			movableSurfacesList[4] = new MovableSurface(movableSurfacesList[4].transform, movableSurfacesList[4].maxRotation, movableSurfacesList[4].minRotation, movableSurfacesList[4].rotationOnly, movableSurfacesList[4].maxPosition, movableSurfacesList[4].minPosition, movableSurfacesList[4].currentSurfacePosition01, value, movableSurfacesList[4].moveSpeed);

		}
	}


	/// <summary>
	/// Value type: copies don't share state, so the only stored state is whatever sits in the list.
	/// </summary>
	public struct MovableSurface
	{
		public Transform transform { get; set; }
		public Quaternion maxRotation { get; set; }
		public Quaternion minRotation { get; set; }
		public Vector3 maxPosition { get; set; }
		public Vector3 minPosition { get; set; }
		/// <summary>
		/// 0 gives the min pose, 1 the max pose, and values between them blend the two.
		/// </summary>
		public float currentSurfacePosition01 { get; set; }
		public float targetSurfacePosition01 { get; set; }
		public bool rotationOnly { get; set; }

		public float moveSpeed { get; set; }

		/// <summary>
		/// The parameters come in the order max then min, rotationOnly, then positions, which is
		/// not the order the properties are declared in; callers must follow this order.
		/// </summary>
		public MovableSurface(Transform transform, Quaternion maxR, Quaternion minR, bool rotationOnly, Vector3 maxP, Vector3 minP, float currentPos, float targetPos, float moveSpeed) {
			this.transform = transform;
			this.maxRotation = maxR;
			this.minRotation = minR;
			this.maxPosition = maxP;
			this.minPosition = minP;
			this.currentSurfacePosition01 = currentPos;
			this.targetSurfacePosition01 = targetPos;
			this.rotationOnly = rotationOnly;
			this.moveSpeed = moveSpeed;
		}
	}
}
