using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;

/// <summary>
/// Flight physics for the networked aircraft. Only the local player's instance applies forces;
/// remote copies just run Start.
/// </summary>
public class AerodynamicsMultiplayer : NetworkBehaviour
{
    //aerodynamics effect variables:
    private float m_AeroFactor;
    private float m_AerodynamicEffect = 1f;
    private float m_AirplaneDrag = 0.02f;
    private float m_AngularDrag = 0.6f;
    private float m_RollEffect = 0.1f;
    private float m_PitchEffect = 0.25f;
    [SerializeField] private float m_AutoTurnPitch = 0.82f;
    private float m_AutoRollLevel = 0.05f;
    [SerializeField] private float m_AutoPitchLevel = 0.2f;
    /// <summary>
    /// Steering limit in degrees at full left or right input.
    /// </summary>
    private int MaxSteerAngle = 40;

    //main aircraft components:
    public Rigidbody airplane_rb;       // main rigidbody
    private Avionics avionicsScript;    // avionics / cockpit
    public Text pushback_text;          // ground pushback text (ON - OFF)
    public Text bluetoothJoystick_text; //

    public float PitchAngle                     { get; private set; }
    public float ForwardSpeed;
    public float RollAngle;
    private float m_BankedTurnAmount;
    public float RollAngleDegrees;              // -90 <> 90 (direction calculated on this.RollAngle)
    public float PitchAngleDegrees;             // same

    // control inputs:
    public float PitchInput;
    public float RollInput;
    public float YawInput;
    private int flapPos;                    // flaps setting 0..4

    private float thrust;                   // current thrust value
    /// <summary>
    /// All torque is scaled by this value and by forward speed, so control authority grows with
    /// speed and is zero when stationary.
    /// </summary>
    private int torqueMultiplier = 20000;   // should NOT be changed! torque is multiplied with this number

    private bool AutoLevelRoll_ENABLED;
    private bool AutoLevelPitch_ENABLED;
    private bool pushBack;                  // current pushback (tractor deactivation) state NORMAL or PUSH (BACKWARD)
    private bool groundBrake;

    public bool reverseThrust;              // simulates REVERSE THRUSt engines (make the aircraft stopdown at student level)
    public bool isAutoPilotOn;              // used for A320 autoland

    private float speedBrakeAmount01;       // spoilers - speedbrake normalized 0..1


    //A320 specs:
    private float A320_WEIGHT = 50000;
    private float A320_WINGAREA = 113f;
    public float A320_MAX_THRUST = 230000;

    // conversion coefficients:
    private float MS_TO_KNOTS = 1.9439f;
    private float M_TO_FEET = 3.28f;

    // other components:
    private GameObject Main_Camera;             // main camera - cockpit
    private WheelCollider wheel1;               // left wheel - module_gear/wheel_left
    private WheelCollider wheel2;               // right wheel - module_gear/wheel_right
    private WheelCollider wheel3;               // left wheel - module_gear/wheel_leftF (front)
    private WheelCollider wheel4;               // right wheel - module_gear/wheel_rightF (front)
    private ENG_handler ENG1_script;            // thrust / main engine information
    private InitMultiplayer initScriptMultiplayer;        // initiazalization starting script
    private Joystick joystick_FlightControls;   // ON-SCREEN control joystick (no bluetooth support)
    public bool BLUETOOTH_JOYSTICK_ENABLED;
    /// <summary>
    /// Multiplies pitch input. A value of -1 means pushing the stick up gives negative pitch input.
    /// </summary>
    private int Inverted_Pitch;                 // this value will be '1' when INVERT PITCH flag is ON from global settings, or '-1' otherwise


    /// <summary>
    /// Used as a constant force in CalculateLinearForces, and as force per knot in
    /// ApplyGroundBrake.
    /// </summary>
    private float BRAKING_FORCE = 80000;         // no support for braking pedals in mobile device


    ////////////////// SCRIPT METHODS ///////////////////



    void Start()
    {
       airplane_rb = GetComponent<Rigidbody>();
       // Mass is set from the A320 figure whichever aircraft type is selected.
       airplane_rb.mass = A320_WEIGHT;

       wheel1 = transform.Find("module_gear/wheel_left").GetComponent<WheelCollider>();
       wheel2 = transform.Find("module_gear/wheel_right").GetComponent<WheelCollider>();
       wheel3 = transform.Find("module_gear/wheel_leftF").GetComponent<WheelCollider>();
       wheel4 = transform.Find("module_gear/wheel_rightF").GetComponent<WheelCollider>();
       // The cockpit and engine are this aircraft's own, as every player's aircraft holds the same names.
       avionicsScript = GetComponentInChildren<Avionics>();
       pushback_text = GameObject.Find("pushback_text").GetComponent<Text>();  
       ENG1_script = GetComponentInChildren<ENG_handler>();
       initScriptMultiplayer = FindObjectOfType<InitMultiplayer>();
       joystick_FlightControls = GameObject.Find("Fixed Joystick Left").GetComponent<Joystick>();
       Main_Camera = GameObject.Find("Main Camera"); 


       if (GlobalSettings.INVERTED_PITCH ) {
              Inverted_Pitch = 1;
       } else {
              Inverted_Pitch = -1;
       }

   } // end method - Start()



    private void FixedUpdate()
    {
       // Only the owning client simulates physics; otherwise each client would push every
       // aircraft.
       if (!isLocalPlayer)
       {
            return;
       }


       // The order matters. The angles and speed are computed first, AutoLevel reads RollAngle,
       // and the force and torque steps use ForwardSpeed from this step.
       CalculateRollAndPitchAngles();
       CalculateForwardSpeed();
       AutoLevel();
       CaluclateAerodynamicEffect();
       CalculateLinearForces();
       CalculateTorque();      
       CalculateDrag();


       // Inputs are read after the torque step, so new input takes effect on the next physics
       // step.
       FlightControls();

    } // end method - FixedUpdate()





    public float getVerticalVelocity() {
        return airplane_rb.velocity.y;
    }



    private void FlightControls() {

        // Skipped while the autopilot is on, so stick input cannot overwrite the inputs the
        // autopilot sets.
        if (!isAutoPilotOn) {   // otherweise a fake control (joystick) will be produced and alters the autopilot's behavior


            if (GlobalSettings.BLUETOOTH_JOYSTICK_ENABLED) { // algorithm for BLUETOOTH supported device:joystick

                PitchInput = Inverted_Pitch * Input.GetAxis("Vertical") / 4;
                RollInput  = Input.GetAxis("Horizontal") / 4;

                // With the Bluetooth joystick, any held key or button applies the ground brake.
                if (Input.anyKey)
                    ApplyGroundBrake();

                if (isPlaneTouchingGround()) {
                    // The nose wheels (wheel3, wheel4) steer only when touching the ground. Their
                    // angle is kept after liftoff.
                    wheel3.steerAngle = Input.GetAxis("Horizontal") * MaxSteerAngle;
                    wheel4.steerAngle = Input.GetAxis("Horizontal") * MaxSteerAngle;
                }

            } else {  // implementation for basic mobile device controls (no bluetooth joystick)

                // On-screen stick: full deflection gives roll input 0.1 and pitch input 0.25.
                RollInput = joystick_FlightControls.Horizontal * m_RollEffect;
                PitchInput = Inverted_Pitch * joystick_FlightControls.Vertical * m_PitchEffect;

                if (isPlaneTouchingGround()) {
                    wheel3.steerAngle = joystick_FlightControls.Horizontal * MaxSteerAngle;
                    wheel4.steerAngle = joystick_FlightControls.Horizontal * MaxSteerAngle;
                }
            }

        } // end IF - only allow controller inputs when autopilot is off


    } // end method - FlightControls()



    /// <summary>
    /// The braking force grows with speed. At 10 knots it is 800,000 along the backward axis, and
    /// it is zero when stopped.
    /// </summary>
    public void ApplyGroundBrake() {

        airplane_rb.AddForce(-this.transform.forward * BRAKING_FORCE * getForwardSpeedKnots() );

    } // end method - ground brake




    // check and apply roll correction (controller)
    private void AutoLevel() {

         // The banked turn amount is kept up to date even with auto-level off, because
         // CalculateTorque uses it to yaw the aircraft into the turn.
         m_BankedTurnAmount = Mathf.Sin(RollAngle);

         if (AutoLevelRoll_ENABLED) {
                RollInput = -RollAngle * m_AutoRollLevel;
         }

    } // end method - Autolevel

    private void AutoLevel2() {
                 // AUTO SET RATE OF ROLL
                 // roll controller - setting the center of the plane (if it goes to high or low)

                 Debug.Log(airplane_rb.angularVelocity.magnitude);

                 // Corrects only past these limits: 0.45 rad/s angular speed, or about 28 degrees
                 // of roll or pitch.
                 if ( Mathf.Abs(airplane_rb.angularVelocity.magnitude) > 0.45f || Mathf.Abs(RollAngle) > 0.49f || Mathf.Abs(PitchAngle) > 0.5f)
                 {
                     m_BankedTurnAmount = Mathf.Sin(RollAngle);

                     RollInput = -RollAngle * m_AutoRollLevel;

                     PitchInput = -PitchAngle * m_AutoPitchLevel;
                     // Lowers pitch input in proportion to sin² of the roll, so a steep bank
                     // brings the nose down.
                     PitchInput -= Mathf.Abs(m_BankedTurnAmount * m_BankedTurnAmount * m_AutoTurnPitch);

                 }

    } // end method - AutoLevel2()





    // GROUND-BRAKE related functions:
    // required because are available only at the on-screen joystick (bluetooth controls has buttons for that)
    public void Android_groundBrakeON() {
        groundBrake = true;
    }
    public void Android_groundBrakeOFF() {
        groundBrake = false ;
    }




    private void CalculateDrag() {
      
      // Angular drag is written every step, so changes made elsewhere are overwritten.
      airplane_rb.angularDrag = m_AngularDrag;   // extremely EFFICIENT MECHANIC SETTING!!!!

      float flightDrag;

      // Speedbrake adds drag only above 0.2 deployment. At 1.0 the base drag doubles to 0.04, and
      // flaps then multiply on top of that.
      if (speedBrakeAmount01 > 0.2f) {
             flightDrag = m_AirplaneDrag + m_AirplaneDrag * speedBrakeAmount01;
      } else {
             flightDrag = m_AirplaneDrag;
      }


      if (flapPos != 0) {              // flaps drag calculation

               if (flapPos == 1) {
                     flightDrag *= 1.15f;
               } else if (flapPos == 2) {
                     flightDrag *= 1.25f;
               } else if (flapPos == 3) {
                     flightDrag *= 1.50f;
               } else if (flapPos == 4) {
                     flightDrag *= 1.70f;
               }
      }

      airplane_rb.drag = flightDrag;
    }




    private void CalculateLinearForces() {

       // linear force directions
       Vector3 forces = Vector3.zero;

       // add power forward (at nose direction)
       forces += thrust * transform.forward;

       // Cross product of velocity with the right axis gives the lift direction, at right angles
       // to the airflow. At zero velocity it normalizes to zero, so no lift is applied.
       Vector3 liftDirection = Vector3.Cross(airplane_rb.velocity, transform.right).normalized;
       float liftPower = CalculateLift();

       // lift aircraft
       forces += liftPower * liftDirection;


        // ground push force:
        if (this.pushBack && -transform.InverseTransformDirection(airplane_rb.velocity).z * MS_TO_KNOTS < 4) {
                forces += -9000 * transform.forward;
        }



        //reverse thrust (turn on/off) behaviour:
        if (reverseThrust) {
                forces += -65000 * transform.forward;
                // Invoke is called on every physics step while reverse is on, so the first call
                // turns it off about 11 s later and cancels the later queued calls.
                Invoke("stopReverseThrust", 11f);
                setThrust01(0); // KILL ENGINE
                Debug.Log("-- APPLYING AYTO REVERSE THRUST");
        }


        // Brake force is applied only below 130 knots and while the aircraft is still moving
        // forward, above 0.4 m/s, so it cannot push the aircraft backward.
        if (getForwardSpeedKnots() < 130 && groundBrake && ForwardSpeed > 0.4f) {
              forces += -BRAKING_FORCE * transform.forward;
              Debug.Log("-- applying braking force");
        }
      

       //APPLY ALL FORCES:
       airplane_rb.AddForce(forces);

   } // end - method CalculateLinearForces()




    private void CalculateTorque() {


       Vector3 torque = Vector3.zero;

       torque += PitchInput * transform.right;
       torque += -RollInput * transform.forward;
       // The bank turns into yaw, so the aircraft turns when banked with no rudder input.
       torque += m_BankedTurnAmount * 0.35f * transform.up;

       torque += YawInput * 0.1f * transform.up;

       // MAIN APPLICATION (output - amount of force and direction)
       airplane_rb.AddTorque(torque * ForwardSpeed * torqueMultiplier);
        
    }




    private void CalculateForwardSpeed() {

        Vector3 localVelocity = transform.InverseTransformDirection(airplane_rb.velocity);
        // Speed is clamped to zero, so moving backward gives no torque, lift or braking.
        ForwardSpeed = Mathf.Max(0, localVelocity.z);  // this property is needed in m/s to other calculations
   }



    private float CalculateLift() {
 
       // The lift coefficient comes from pitch angle in radians: 0.4 when level, and about 0.42 at
       // 0.3 rad.
       float liftCoefficient = (PitchAngle / 14f) + 0.4f;
       float airDensity = 1.1f; // measured in kg per cubic meter
       // Lift is 0.5·ρ·C·S·v². At 70 m/s and level pitch: 0.5·1.1·0.4·113·4900 ≈ 121,800 N.
       float liftPower = 0.5f * airDensity * liftCoefficient * A320_WINGAREA * (ForwardSpeed) * (ForwardSpeed);


       if (speedBrakeAmount01 > 0.15f) {  // speedbrake (reduce lift force)
               // Full speedbrake cuts lift by 1/2.3, about 43%.
               liftPower *= 1 - (speedBrakeAmount01 / 2.3f);
       }

       // flaps lif adjustment:
       if (flapPos != 0) {
             if (flapPos == 1) {
                 liftPower *= 1.10f;
             } else if (flapPos == 2) {
                 liftPower *= 1.20f;
             } else if (flapPos == 3) {
                 liftPower *= 1.30f;
             } else if (flapPos == 4) {
                 liftPower *= 1.40f;
             }
         }



       // don't halt the aircraft when the speeds are high (above 105 knots)
       // add some regression (when aircraft go down)
       if (getForwardSpeedKnots() > 105) {
            return liftPower;
       } else {
            // add a litttle twitch when aircraft stops flight

            if (this.airplane_rb.velocity.y > 0 && !isPlaneTouchingGround()) {
                // Below 105 knots and off the ground, any upward velocity loses 10 m/s every
                // physics step.
                this.airplane_rb.velocity = new Vector3(this.airplane_rb.velocity.x, this.airplane_rb.velocity.y - 10, this.airplane_rb.velocity.z);
            }         

            return 0;     
       }
   }




   private void CaluclateAerodynamicEffect()
   {
     // At the cockpit (ground) this script does not apply. Below algorithm is used on aircraft leave the ground
     if (airplane_rb.velocity.magnitude > 50 &&  initScriptMultiplayer.INIT_COMPLETED)  {

       // This function calculate some aerodynamic property effects on the aircraft flight
       m_AeroFactor = Vector3.Dot(transform.forward, airplane_rb.velocity.normalized);
       // Squaring makes the effect fade quickly as the nose moves away from the direction of
       // travel; it is 1 when flying straight along the nose.
       m_AeroFactor *= m_AeroFactor;

       // APPLY ON RIGIBODY VELOCITY AND ROTATION
       Vector3 newVelocity = Vector3.Lerp(airplane_rb.velocity, transform.forward * ForwardSpeed, m_AeroFactor * ForwardSpeed * m_AerodynamicEffect * Time.deltaTime);
       airplane_rb.velocity = newVelocity;
       // Turns the nose toward the velocity, keeping the current up vector.
       airplane_rb.rotation = Quaternion.Slerp(airplane_rb.rotation, Quaternion.LookRotation(airplane_rb.velocity, transform.up), m_AerodynamicEffect * Time.deltaTime);

     } // end if - condition for method's execution

   } // end CaluclateAerodynamicEffect





   private void CalculateRollAndPitchAngles() {


       // @@@ WARNING @@@ DO NOT TOUCH THIS CODE OR THE PLANE WILL FLY UPSIDE DOWN @@@@@@ FIXED REFERENCE PLANES
       // @@@ CAN BE CHANGED ONLY IF FIXED @@@
       Vector3 groundedForward = transform.forward;
       groundedForward.y = 0;

       // Skipped when the nose points straight up or down, because the flattened vector has zero
       // length. The previous angles are kept.
       if (groundedForward.sqrMagnitude > 0)
       {
           groundedForward.Normalize();
           Vector3 localGroundedForward = transform.InverseTransformDirection(groundedForward);
           PitchAngle = Mathf.Atan2(localGroundedForward.y, localGroundedForward.z);   // Calculate pitch angle
          
           Vector3 flatRight = Vector3.Cross(Vector3.up, groundedForward);
           Vector3 localFlatRight = transform.InverseTransformDirection(flatRight);

           RollAngle = Mathf.Atan2(localFlatRight.y, localFlatRight.x);
       }


       // COMPUTE DEGREES (angles) easier to read and use
       if (transform.eulerAngles.z > 180) {
              // The Euler z angle (0..360) is converted to a signed value. 350 gives 10, and 10
              // gives -10.
              RollAngleDegrees = 360 - transform.eulerAngles.z;    // inverted number
       }
       else {
              RollAngleDegrees = -transform.eulerAngles.z;    // inverted number
       }

       if (transform.eulerAngles.x > 180) {
             PitchAngleDegrees = 360 - transform.eulerAngles.x;
       }
       else {
             PitchAngleDegrees = -transform.eulerAngles.x;
       }

    } // end CalculateRollAndPitchAngles()



    ////// METHODS USED OUTSIDE THIS SCRIPT - GETTERS AND SETTERS //////


    public float getForwardSpeedKnots() {
        // m/s to knots: 50 m/s gives about 97 knots.
        return ForwardSpeed * MS_TO_KNOTS;   // given is M/S and then converted to knots
    }


    public float getAltitudeFeet() {
        // World y in metres, so the value is height above the scene origin, not above the ground.
        return transform.position.y * M_TO_FEET;
    }


    public float getheadingDegrees() {
        return transform.eulerAngles.y;
    }



    // THRUST - 
    public float getCurrentThrustNormalized() {
        return thrust / A320_MAX_THRUST;
    }

    // set thrust using INPUT (control action)
    public void setThrust01(float thrustNormalized01) {
        // With the engine off, any requested thrust becomes 0.
        if (ENG1_script.ENG)
              thrust = thrustNormalized01 * A320_MAX_THRUST;
        else
              thrust = 0; //engine shut downed
    }

    // used at the ECAM indications / monitors
    public float getThrust01() {
        return thrust / A320_MAX_THRUST;
    }



    // FLAPS (control action) - range:0..4
    public void setFlapsByTouch(int flapSetting04) {
        // No range check is made. Values outside 1..4 give no flap lift or drag change.
        flapPos = flapSetting04;
    }



    // PUSHBACK (control action)
    public void triggerPushback () {

        // The toggle only switches below 4 m/s, but the label is updated either way.
        if (ForwardSpeed < 4)
            pushBack = !pushBack;

        if (pushBack) {
            pushback_text.text = "ON";
        }
        else {
            pushback_text.text = "OFF";
        }     
    }



    public void applyLandingTouchdownHelperForce() {
        // Acceleration mode, so mass is ignored: an 800 m/s² downward push for that step.
        airplane_rb.AddForce( -transform.up * (BRAKING_FORCE / 100), ForceMode.Acceleration);
    }



    // SPEEDBRAKE (control action) - range: 0..1
    public void setSpeedBrakeByTouch(float spdBrakeNormalized01) {
        speedBrakeAmount01 = spdBrakeNormalized01;
    }




    private void stopReverseThrust() {
        reverseThrust = false;
        CancelInvoke("stopReverseThrust");
    }





  ////// GETTERS ////// :



   /*
    *  FLAPS:
    */
    public int getFlapsSetting() {
        return flapPos;
    }

    // ROLL (degs) getter:
    public float getRollAngleDegrees() {
        return RollAngleDegrees;
    }


     // SPEEDBRAKE
     public bool isSpdBrakeOn() {
        // The speedbrake reports as on above 0.1, lower than the 0.15 lift and 0.2 drag
        // thresholds.
        if (speedBrakeAmount01 > 0.1f)
            return true;
        else
            return false;
     }

    // PUSHBACK
     public bool isPushBackActive() {
        return pushBack;
     }


    // PITCH (degs) getter:
    public float getPitchAngleDegrees() {
        return PitchAngleDegrees;
    }


    // HEADING
    public float getCurrentHeading() {
        return transform.eulerAngles.y;
    }


    // regarding landings getting some info:
    public bool isPlaneTouchingGround() {

        // The right main wheel (wheel2) is not checked; any of the other three counts as ground
        // contact.
        if (wheel1.isGrounded || wheel3.isGrounded || wheel4.isGrounded)
            return true;
        else
            return false;
    }


} // end - script
