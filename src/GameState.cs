/*
 * Drives per-frame flight phase logic and the landing challenge scoring for the active aircraft.
 * Start caches the aerodynamics, avionics and UI text references, and Update waits until Init
 * reports INIT_COMPLETED before calling FlightState. FlightState arms a landing inhibit state on a
 * gear-down approach and applies touchdown effects once the aircraft meets the ground. In landing
 * challenge mode, each frame before touchdown samples vertical and forward speed into running
 * totals and shows approach advice. The first ground contact after a 7 second delay freezes those
 * samples, shows a star rating, stores the best rating per location and closes the panel 15
 * seconds later.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameState : MonoBehaviour
{

    GameObject cockpit;
    GameObject MovableParts;

    Transform b737_yoke1, b737_yoke2;
    Transform LDG_GEAR_LEVER;
    Aerodynamics aerodynamicsScript;
    cockpit_sounds cockpit_Sounds;
    Avionics avionicsScript;
    public bool lGear_Touch_Safety = false;
    /// <summary>
    /// Set by FlightState while the aircraft is at or below 900 feet after a takeoff, with gear
    /// down and under 185 knots; cleared on touchdown or when those conditions lapse at low height.
    /// </summary>
    public bool LANDING_INHIB = false;

    public bool LANDING_CHALLENGE = false;
    /// <summary>
    /// Vertical rates use the units of getVerticalVelocity and are negative when descending; the
    /// approach check treats anything below twice this value, -7.12, as descending fast.
    /// </summary>
    static float IDEAL_DESCEND_RATE = -3.56f;
    /// <summary>
    /// Upper bound of a good approach descent and the unit of the touchdown star bands: 5 stars up
    /// to 0.76 in magnitude, 4 up to 1.52, 3 up to 2.28, 2 up to 3.04, else 1.
    /// </summary>
    static float IDEAL_TOUCHDOWN_RATE = -0.76f;

    /// <summary>
    /// Becomes true above 900 feet and must be true before LANDING_INHIB can arm; touchdown and
    /// setFlightState("TAKEOFF_INHIB") clear it.
    /// </summary>
    bool TAKE_OFF_COMPLETED = false;
    /// <summary>
    /// Once true, Update stops sampling approach data and the landing is not rated again in this
    /// scene.
    /// </summary>
    bool planeHasLanded = false;
    /// <summary>
    /// Stays false for the first 7 seconds so ground contact at scene start is not scored as a
    /// landing.
    /// </summary>
    bool safetyTimePassed = false;

    // for high score per location management
    string SELECTED_LOCATION;

    private static string text_5star_landing = "PERFECT LANDING <color=green>★★★★★</color> ";
    private static string text_4star_landing = "GREAT LANDING <color=green>★★★★</color> ";
    private static string text_3star_landing = "GOOD LANDING <color=yellow>★★★</color> ";
    private static string text_2star_landing = "BAD LANDING <color=red>★★</color> ";
    private static string text_1star_landing = "VERY BAD LANDING <color=red>★</color> ";

    Init init;

    /// <summary>
    /// maxVerticalVelocity starts at 0 and keeps the most negative sample, that is the steepest
    /// descent seen.
    /// </summary>
    float maxVerticalVelocity, VerticalVelocityTouchdown, ForwardVelocityTouchdown, currentVerticalVelocity, currentForwardVelocity;
    /// <summary>
    /// Running sum of vertical samples, divided by velocitySamples for the average shown after
    /// touchdown.
    /// </summary>
    float meanVerticalVelocity;
    int velocitySamples;
    Text Text_verticalVelocity, Text_forwardVelocity, Text_meanVertVelocity, Text_landingRating;

    public int playerXP;

    void Start()
    {
        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.B737)
        {
            // The yokes are looked up only for the B737, and LateUpdate touches them only under
            // the same check.
            b737_yoke1 = GameObject.Find("737_yoke1").GetComponent<Transform>();
            b737_yoke2 = GameObject.Find("737_yoke2").GetComponent<Transform>();
        }

        aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();
        cockpit_Sounds = FindObjectOfType<cockpit_sounds>();
        avionicsScript = FindObjectOfType<Avionics>();

        Text_verticalVelocity = GameObject.Find("Text_verticalVelocity").GetComponent<Text>();
        Text_forwardVelocity = GameObject.Find("Text_forwardVelocity").GetComponent<Text>();
        Text_meanVertVelocity = GameObject.Find("Text_meanVertVelocity").GetComponent<Text>();
        Text_landingRating = GameObject.Find("Text_landingRating").GetComponent<Text>();

        cockpit = GameObject.Find("cockpit_" + GlobalSettings.SELECTED_AIRCRAFT_TYPE);
        MovableParts = GameObject.Find("MovableParts");
        LDG_GEAR_LEVER = GameObject.Find("LDG_GEAR_LEVER").GetComponent<Transform>();

        init = FindObjectOfType<Init>();
        SELECTED_LOCATION = GlobalSettings.SELECTED_LOCATION.ToString();

        // Starts the safety window; touchdown scoring in Update is ignored until
        // PlaneHasNotYetLanded runs.
        Invoke("PlaneHasNotYetLanded", 7f);

        if (GlobalSettings.START_MODE != StartMode.LandingChallenge)
        {
            // The landing panel is hidden in every other mode; in landing challenge mode
            // CloseLandingStats hides it later.
            GameObject.Find("CanvasLANDING").SetActive(false);
        }

        playerXP = MyUtils.getPlayerXP();
    }

    void Update()
    {
        // Init sets this flag only after the aircraft has been placed, so no flight logic runs
        // during the spawn sequence.
        if (init.INIT_COMPLETED)
        {
            FlightState();

            if (GlobalSettings.START_MODE == StartMode.LandingChallenge && aerodynamicsScript.airplane_rb != null)
            {
                // Touchdown is handled on one frame only, since DisplayLandingInfo sets
                // planeHasLanded; after that neither branch runs and the samples stop changing.
                if (aerodynamicsScript.isPlaneTouchingGround() && !planeHasLanded && safetyTimePassed)
                {
                    DisplayLandingInfo();
                }
                else if (!planeHasLanded)
                {
                    DisplayApproachInfo();
                }
            }
        }
    }

    void CloseLandingStats()
    {
        LANDING_CHALLENGE = false;
        GameObject.Find("CanvasLANDING").SetActive(false);
    }

    void PlaneHasNotYetLanded()
    {
        planeHasLanded = false;
        safetyTimePassed = true;
    }

    private void LateUpdate()
    {
        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.B737)
        {
            // Roll input is scaled to degrees about the local z axis, e.g. a RollInput of 0.1
            // turns both yokes 30 degrees.
            b737_yoke1.localRotation = Quaternion.Euler(0, 0, (aerodynamicsScript.RollInput) * 300);
            b737_yoke2.localRotation = Quaternion.Euler(0, 0, (aerodynamicsScript.RollInput) * 300);
        }
    }

    void FlightState()
    {
        // Above 900 feet LANDING_INHIB keeps its last value; the inhibit check is made only at or
        // below that height.
        if (aerodynamicsScript.getAltitudeFeet() > 900)
        {
            this.TAKE_OFF_COMPLETED = true;
        }
        else if ((this.TAKE_OFF_COMPLETED) && FindObjectOfType<LandingGear>().isGearDown() && (aerodynamicsScript.getForwardSpeedKnots() < 185f))
        {
            LANDING_INHIB = true;
            avionicsScript.setFlightState("LANDING INHIB");
        }
        else
        {
            LANDING_INHIB = false;
            // Exceptions from the avionics call are swallowed so the touchdown check below still
            // runs.
            try
            {
                avionicsScript.setFlightState("");
            }
            catch (System.Exception) { }
        }

        if (aerodynamicsScript.isPlaneTouchingGround())
        {
            // Touchdown effects apply only when the approach armed the inhibit state: phone
            // vibration, reverse thrust, a camera shake, a helper force and, on the A320, full
            // spoilers.
            if (LANDING_INHIB)
            {
                Handheld.Vibrate();
                aerodynamicsScript.reverseThrust = true;

                FindObjectOfType<cameraScript>().ShakeCameraOnce(1.5f);
                print("Camera shake!");
                aerodynamicsScript.applyLandingTouchdownHelperForce();

                if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
                {
                    // Deploy spoilers
                    FindObjectOfType<MovableSurfaces>().SetSpoilers(1);
                }
            }

            // Clearing both flags means the next frame falls into the else branch above, so the
            // effects fire once per landing until another climb above 900 feet.
            this.TAKE_OFF_COMPLETED = false;
            LANDING_INHIB = false;
        }
    }

    public void setFlightState(string state)
    {
        // Only this value is recognized; other strings change nothing. Clearing TAKE_OFF_COMPLETED
        // keeps a gate start from arming the landing inhibit until the aircraft climbs above 900
        // feet.
        if (state.Equals("TAKEOFF_INHIB"))
        {
            this.TAKE_OFF_COMPLETED = false;
        }
    }


    void DisplayApproachInfo()
    {
        currentVerticalVelocity = aerodynamicsScript.getVerticalVelocity();
        currentForwardVelocity = aerodynamicsScript.getForwardSpeedKnots();
        meanVerticalVelocity += currentVerticalVelocity;
        velocitySamples++;

        // Descent is negative, so a smaller value is steeper; e.g. samples -2, -5, -3 leave
        // maxVerticalVelocity at -5.
        if (currentVerticalVelocity < maxVerticalVelocity)
        {
            maxVerticalVelocity = currentVerticalVelocity;
        }


        Text_forwardVelocity.enabled = true;
        Text_verticalVelocity.enabled = true;


        // Evaluate Vertical velocity
        if (currentVerticalVelocity < IDEAL_DESCEND_RATE * 2)
        {
            // Bands: below -7.12 is fast, above -0.76 is too slow, anything between is good; e.g.
            // -4.0 falls in the good band.
            Text_verticalVelocity.text = "You are descending fast (" + currentVerticalVelocity.ToString("F1") + " m/s).";
            Text_verticalVelocity.color = Color.yellow;
        }
        else if (currentVerticalVelocity > IDEAL_TOUCHDOWN_RATE)
        {
            Text_verticalVelocity.text = "You are descending too slow.";
            Text_verticalVelocity.color = Color.yellow;
        }
        else
        {
            Text_verticalVelocity.text = "Your descent rate is good (" + currentVerticalVelocity.ToString("F1") + " m/s).";
            Text_verticalVelocity.color = Color.green;
        }


        // Evaluate Forward velocity
        if (currentForwardVelocity < 129)
        {
            // Speed bands in knots: under 129 is low, over 160 is high, 129 to 160 inclusive is
            // good.
            Text_forwardVelocity.text = "Your approach speed is low. Increase speed.";
            Text_forwardVelocity.color = Color.red;
        }
        else if (currentForwardVelocity > 160)
        {
            Text_forwardVelocity.text = "Your approach speed is high. Decrease speed.";
            Text_forwardVelocity.color = Color.yellow;
        }
        else
        {
            Text_forwardVelocity.text = "Your approach speed is good.";
            Text_forwardVelocity.color = Color.green;
        }
    }


    void DisplayLandingInfo()
    {
        // The touchdown rate is the last approach sample, taken on the frame before ground
        // contact, not a new reading.
        VerticalVelocityTouchdown = currentVerticalVelocity;
        ForwardVelocityTouchdown = aerodynamicsScript.getForwardSpeedKnots();
        print("-> TOUCHDOWN Y VELOCITY:" + VerticalVelocityTouchdown);
        print("-> MAX Y VELOCITY:" + maxVerticalVelocity);

        planeHasLanded = true;

        Text_forwardVelocity.enabled = true;
        Text_verticalVelocity.enabled = true;
        Text_meanVertVelocity.enabled = true;
        Text_landingRating.enabled = true;

        Text_verticalVelocity.text = "Vertical speed at touchdown: " + VerticalVelocityTouchdown.ToString("F1") + " m/s";
        // The forward velocity label is reused here to show the steepest descent.
        Text_forwardVelocity.text = "Max Vertical speed: " + maxVerticalVelocity.ToString("F1") + " m/s";
        Text_meanVertVelocity.text = "Average Vertical speed: " + (meanVerticalVelocity / velocitySamples).ToString("F1") + " m/s";

        Text_verticalVelocity.color = Color.white;
        Text_forwardVelocity.color = Color.white;

        // Ratings compare magnitudes: e.g. a touchdown at -1.2 gives 1.2, which is above 0.76 but
        // within 1.52, so 4 stars.
        if (Mathf.Abs(VerticalVelocityTouchdown) <= Mathf.Abs(IDEAL_TOUCHDOWN_RATE))
        {
            Text_landingRating.text = text_5star_landing;
            // A 5-star result is written unconditionally since no rating can exceed it.
            PlayerPrefs.SetInt(SELECTED_LOCATION + "_LandingRatingStars", 5);
        }
        else if (Mathf.Abs(VerticalVelocityTouchdown) <= Mathf.Abs(IDEAL_TOUCHDOWN_RATE * 2))
        {
            Text_landingRating.text = text_4star_landing;

            // Lower ratings only replace a worse stored value, keeping the best result per
            // location; PlayerPrefs.GetInt returns 0 for a missing key, so a first landing is
            // always saved.
            if (PlayerPrefs.GetInt(SELECTED_LOCATION + "_LandingRatingStars") < 4)
            {
                PlayerPrefs.SetInt(SELECTED_LOCATION + "_LandingRatingStars", 4);
            }
        }
        else if (Mathf.Abs(VerticalVelocityTouchdown) <= Mathf.Abs(IDEAL_TOUCHDOWN_RATE * 3))
        {
            Text_landingRating.text = text_3star_landing;

            if (PlayerPrefs.GetInt(SELECTED_LOCATION + "_LandingRatingStars") < 3)
            {
                PlayerPrefs.SetInt(SELECTED_LOCATION + "_LandingRatingStars", 3);
            }
        }
        else if (Mathf.Abs(VerticalVelocityTouchdown) <= Mathf.Abs(IDEAL_TOUCHDOWN_RATE * 4))
        {
            Text_landingRating.text = text_2star_landing;

            if (PlayerPrefs.GetInt(SELECTED_LOCATION + "_LandingRatingStars") < 2)
            {
                PlayerPrefs.SetInt(SELECTED_LOCATION + "_LandingRatingStars", 2);
            }
        }
        else
        {
            Text_landingRating.text = text_1star_landing;

            if (PlayerPrefs.GetInt(SELECTED_LOCATION + "_LandingRatingStars") < 1)
            {
                PlayerPrefs.SetInt(SELECTED_LOCATION + "_LandingRatingStars", 1);
            }
        }

        // Hides the panel and clears LANDING_CHALLENGE after 15 seconds.
        Invoke("CloseLandingStats", 15f);

    }

}
