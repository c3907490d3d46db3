using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Runs the gate start for the multiplayer aircraft. It places the aircraft, shuts the engines
/// down, waits for wheel contact and then sets INIT_COMPLETED, which the aerodynamics script waits
/// for.
/// </summary>
public class InitMultiplayer : MonoBehaviour
{
    private bool giveForceForInit;
    private Rigidbody airplane_rb;  //<- will be passed from networkbehaviour script and used for starting forces

    public GameObject activeAircraft;

    private Vector3 aircraft_initPos_Gate;
    private Vector3 aircraft_initPos_Landing;
    private cameraScript camerascript;
    private Avionics avionicsScript;
    private ENG_handler engineScript;
    private AerodynamicsMultiplayer aerodynamicsMultiplayer;
    private WheelCollider  wheel1;   //<- use one wheel for check if is on runway (not raycast - poses a problem on levels)

    public bool INIT_COMPLETED;

    private GameObject CanvasIntroStart;

    private bool first_time_wheel_ground = true;   //<- first time the aircraft reposition, 
    

     // Start is called before the first frame update
    void Start()
    {
        // Only the first object tagged MultiplayerAircraft is found.
        activeAircraft = GameObject.FindWithTag("MultiplayerAircraft");

        // We give a little delay for everything to load properly
        // otherwise we get null reference (avionic scripts etc) sometimes
        // and so all start init phase fails!

        try
        {
            ApplyGlobalSettings();
        }
        catch (System.Exception)
        {
             // Retried only once. A second failure from Invoke is not caught.
             Invoke("ApplyGlobalSettings", 2f);    // try again in a few seconds
            Debug.Log("!! Exception while applying GlobalSettings");
        }

   } // end start


      /// <summary>
      /// Loads "SceneStartMenu", as ReturnToMenu does.
      /// </summary>
      public void loadStartMenu()   // repeated method to avoid any error
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneStartMenu");
    }



    // GLOBAL SETTINGS: Apply Framerate, random start etc.
    private void ApplyGlobalSettings()
    {

       camerascript = FindObjectOfType<cameraScript>();
       // Enables the flight scripts on the aircraft before the references below are read.
       activeAircraft.GetComponent<AerodynamicsMultiplayer>().enabled = true;
       activeAircraft.GetComponentInChildren<Avionics>().enabled = true;
       activeAircraft.GetComponentInChildren<cockpit_sounds>().enabled = true;
       activeAircraft.GetComponentInChildren<EngineThrustSound>().enabled = true;
       activeAircraft.GetComponentInChildren<ENG_handler>().enabled = true;
     
       // first time takeoff is not allowed (INITIAL PHASE):
       GameObject HELPER_OBJ = GameObject.Find("HELPER_OBJECT");
       // Enables every Behaviour on HELPER_OBJECT, whatever its type.
       Behaviour[] scripts = HELPER_OBJ.GetComponents<Behaviour>();
       foreach (Behaviour element in scripts) {
           element.enabled = true;
       }


        //apply FPS option
        Application.targetFrameRate = GlobalSettings.TARGET_FRAMERATE;


        aerodynamicsMultiplayer = activeAircraft.GetComponent<AerodynamicsMultiplayer>();
        engineScript =  GameObject.Find("ENG").GetComponent<ENG_handler>();
        avionicsScript =  GameObject.FindWithTag("cockpit").GetComponent<Avionics>();
        wheel1 =  GameObject.Find("wheel_left").GetComponent<WheelCollider>();
        CanvasIntroStart =  GameObject.Find("CanvasIntroStart");
        airplane_rb = activeAircraft.GetComponent<Rigidbody>();      

       // Delayed one second so the enabled scripts have run their Start before initGate calls
       // them.
       Invoke("initGate", 1f);  // begin initialization

    } // end method - ApplyGlobalCOnditions()



    public void initGate()
    {
        activeAircraft.transform.position = GlobalSettings.getAirportFromScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name).GateStartPosition;
        activeAircraft.transform.rotation = Quaternion.Euler(0, GlobalSettings.getAirportFromScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().name).GateStartRotation, 0);

       //dont let the aircraft fly away! STOP engines on init sequence:
       engineScript.FORCE_ENGINE_SHUT();

       // reset battery initial state (engine sound active but cant manage to APPLY on engines)
       if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
            avionicsScript.setBAT(false);
       else
          avionicsScript.setBAT(true);  // on B737

        aerodynamicsMultiplayer.setThrust01(0);
        // Throws if no GameState is present. The state blocks the takeoff configuration until the
        // start sequence finishes.
        FindObjectOfType<GameState>().setFlightState("TAKEOFF_INHIB");   // Let FSM announce some messages (aim is to block TAKEOFF CONFIGURATION again!)

        // ensure the gear is DOWN!!!!!
        FindObjectOfType<LandingGear>().force_GearDOWN();

        InitGate_Phase2();

    }//end method -- initGate



    public void InitGate_Phase2()
    {

          // Polls every second until the left main wheel touches the ground. The first-time flag
          // is never cleared, so only INIT_COMPLETED stops repeats.
          if (wheel1.isGrounded && first_time_wheel_ground && !INIT_COMPLETED  )
          {
             // move forward the aircraft (add some speed after reposition)
             airplane_rb.velocity = Vector3.up * 0.1f;
             // A small nudge after placing the aircraft so physics settles it on the wheels. It is
             // removed in phase 3.
             airplane_rb.angularVelocity = Vector3.forward * 0.1f;
              
             Invoke("InitGate_Phase3", 3f);
          }
          else
             Invoke("InitGate_Phase2", 1f);  // wait a little and check again

   }//end method - initGate_Phase2()



   public void InitGate_Phase3()
    {
        INIT_COMPLETED = true;

        //revert camera mode to the cockpit
        camerascript.cameraModeCockpit();
        // Destroy(null) throws here if the panoramic camera object is already gone.
        Destroy(GameObject.Find("Main Camera Panoramic"));

       // reset aircraft mobility parameters to default
       airplane_rb.velocity = Vector3.zero;
       airplane_rb.angularVelocity = Vector3.zero;

    } //end method - initGate_Phase3()




    // Called at the MULTIPLAYER scene GAME OVER window (return to menu button)
    public void ReturnToMenu()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene("SceneStartMenu");
    }

} //end script
