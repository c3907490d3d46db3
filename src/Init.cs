/*
 * Spawns the selected aircraft and the shared MAIN prefab, then brings the flight to a ready state
 * in timed stages. Start instantiates the aircraft from Resources and calls ApplyGlobalSettings,
 * which enables the aircraft scripts and helper behaviours, caches references and schedules
 * initAir or initGate. initAir places the aircraft at the airport's air start, moving forward with
 * engines running; initGate places it at the gate powered down, then polls until a wheel is
 * grounded before settling it. Both paths end by setting INIT_COMPLETED, which GameState waits on
 * before running its flight logic.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class Init : MonoBehaviour {
    bool giveForceForInit = false;
    private Rigidbody airplane_rb;
    public GameObject activeAircraft;
    Vector3 aircraft_initPos_Gate, aircraft_initPos_Landing;

    bool first_time_wheel_ground = true;
    cameraScript camerascript;
    Avionics avionicsScript;
    ENG_handler engineScript;
    Aerodynamics aerodynamicsScript;
    WheelCollider wheel1;

    /// <summary>
    /// Read by GameState.Update; set only at the end of initAir or InitGate_Phase3.
    /// </summary>
    public bool INIT_COMPLETED = false;

    GameObject CanvasIntroStart;

    public Material skyboxNightMaterial;

    //Start is called before the first frame update
    void Start() {
        // exception for SceneTutorial because we only have 1 default aircraft, which the scripts then look up as the selected type;
        // the tutorial also starts at the gate, so a multiplayer mode left from an earlier flight doesn't apply
        if (SceneManager.GetActiveScene().name != "SceneTutorial") {
            if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
                activeAircraft = Instantiate(Resources.Load("Aircraft/A320", typeof(GameObject))) as GameObject;
            } else if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.B737) {
                activeAircraft = Instantiate(Resources.Load("Aircraft/B737", typeof(GameObject))) as GameObject;
            }
        } else {
            // The tutorial forces the A320 and a gate start in GlobalSettings and loads its own
            // prefab.
            GlobalSettings.setAircraftType_A320();
            GlobalSettings.StartAtGate();
            activeAircraft = Instantiate(Resources.Load("Aircraft/A320-tutorial-new", typeof(GameObject))) as GameObject;
        }

        Instantiate(Resources.Load("MAIN", typeof(GameObject)));

        try {
            ApplyGlobalSettings();
        } catch (System.Exception) {
            // On any exception the whole setup is scheduled to run again two seconds later.
            Invoke("ApplyGlobalSettings", 2f);
            Debug.Log("!! Exception while applying GlobalSettings");
        }
    }

    /* Invoked at the end of Start() method to ensure all references are initalized  */
    void ApplyGlobalSettings() {
        camerascript = FindObjectOfType<cameraScript>();

        Invoke("TimerShowAd", 240f);

        // Enables the aircraft's flight, avionics, sound and engine scripts, then every Behaviour
        // on HELPER_OBJECT.
        activeAircraft.GetComponent<Aerodynamics>().enabled = true;
        activeAircraft.GetComponentInChildren<Avionics>().enabled = true;
        activeAircraft.GetComponentInChildren<cockpit_sounds>().enabled = true;
        activeAircraft.GetComponentInChildren<EngineThrustSound>().enabled = true;
        activeAircraft.GetComponentInChildren<ENG_handler>().enabled = true;

        GameObject HELPER_OBJ = GameObject.Find("HELPER_OBJECT");
        Behaviour[] scriptsInHelper = HELPER_OBJ.GetComponents<Behaviour>();

        foreach (Behaviour scriptOfHelperObj in scriptsInHelper) {
            scriptOfHelperObj.enabled = true;
        }


        Application.targetFrameRate = GlobalSettings.TARGET_FRAMERATE;

        aerodynamicsScript = activeAircraft.GetComponent<Aerodynamics>();
        engineScript = GameObject.Find("ENG").GetComponent<ENG_handler>();
        avionicsScript = GameObject.FindWithTag("cockpit").GetComponent<Avionics>();
        wheel1 = GameObject.Find("wheel_left").GetComponent<WheelCollider>();
        CanvasIntroStart = GameObject.Find("CanvasIntroStart");

        airplane_rb = activeAircraft.GetComponent<Rigidbody>();

        // The tutorial always takes the gate path, whatever START_MODE holds.
        if (GlobalSettings.START_MODE == StartMode.Gate || SceneManager.GetActiveScene().name == "SceneTutorial") {
            Invoke("initGate", 1.0f);
        } else {
            Invoke("initAir", 2.0f);
        }
    }

    public void initAir() {
        // Reset just in case
        airplane_rb.velocity = Vector3.zero;

        activeAircraft.transform.position = GlobalSettings.getAirportFromScene(SceneManager.GetActiveScene().name).AirStartPosition;
        activeAircraft.transform.rotation = Quaternion.Euler(0, GlobalSettings.getAirportFromScene(SceneManager.GetActiveScene().name).AirStartRotation, 0);

        // Sends the aircraft along its nose direction at 90 units per second, so it is already
        // moving when control starts; thrust is then set to 0.24.
        airplane_rb.velocity = airplane_rb.transform.forward * 90f;

        avionicsScript.setBAT(true);
        Debug.Log("avionics triggered!!");

        FindObjectOfType<LandingGear>().force_GearUP();
        engineScript.FORCE_ENGINE_START();
        aerodynamicsScript.setThrust01(0.24f);

        // Set before the camera switch, so GameState starts its flight logic on a following
        // Update.
        INIT_COMPLETED = true;

        camerascript.cameraModeCockpit();
    }

    public void initGate() {
        activeAircraft.transform.position = GlobalSettings.getAirportFromScene(SceneManager.GetActiveScene().name).GateStartPosition;
        activeAircraft.transform.rotation = Quaternion.Euler(0, GlobalSettings.getAirportFromScene(SceneManager.GetActiveScene().name).GateStartRotation, 0);

        engineScript.FORCE_ENGINE_SHUT();
        // The battery starts off on the A320 and on for any other type.
        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320) {
            avionicsScript.setBAT(false);
        } else {
            avionicsScript.setBAT(true);
        }

        aerodynamicsScript.setThrust01(0f);

        // Clears GameState's takeoff flag so the gate start cannot arm the landing inhibit state.
        FindObjectOfType<GameState>().setFlightState("TAKEOFF_INHIB");
        FindObjectOfType<LandingGear>().force_GearDOWN();

        InitGate_Phase2();
    }

    public void InitGate_Phase2() {
        // Polls once per second until the left wheel reports ground contact, and only while setup
        // has not finished.
        if (wheel1.isGrounded && first_time_wheel_ground && !INIT_COMPLETED) {
            // A small upward and roll velocity nudges the rigidbody; phase 3 zeroes all motion
            // three seconds later.
            airplane_rb.velocity = Vector3.up * 0.1f;
            airplane_rb.angularVelocity = Vector3.forward * 0.1f;


            Invoke("InitGate_Phase3", 3f);
        } else {
            Invoke("InitGate_Phase2", 1f);
        }
    }

    public void InitGate_Phase3() {

        camerascript.cameraModeCockpit();

        // Removes the object named Main Camera Panoramic after switching to the cockpit view.
        Destroy(GameObject.Find("Main Camera Panoramic"));
        airplane_rb.velocity = Vector3.zero;
        airplane_rb.angularVelocity = Vector3.zero;


        INIT_COMPLETED = true;
    }

    public void ReturnToMenu() {
        SceneManager.LoadScene("SceneStartMenu");
    }
    public void loadStartMenu() {
        SceneManager.LoadScene("SceneStartMenu");
    }

    void TimerShowAd() {
    } // TimerShowAd()
} // Init CLASS
