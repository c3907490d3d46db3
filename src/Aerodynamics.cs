/*
 * Flies a Rigidbody aircraft on each physics step. FixedUpdate first derives the pitch angle, roll
 * angle and forward speed from the transform. It then may level the roll, bends the velocity
 * toward the nose, and applies thrust, lift, pushback, reverse and brake forces, torque and drag.
 * It reads the flight controls last, so inputs set in one step drive the next step's torque. Other
 * components set thrust, flaps, spoilers, speed brake, pushback and autopilot state through public
 * members, and the autopilot writes RollInput and PitchInput directly. Start must run first,
 * because it fills the wheel, engine, joystick and init references used every step.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class Aerodynamics : MonoBehaviour
{
    /// <summary>
    /// Holds the square of the cosine between the nose and the velocity direction. It starts at 1
    /// and is recomputed only above 50 m/s.
    /// </summary>
    private float m_AeroFactor = 1f;
    private float thrust;
    public float PitchInput;
    public float RollInput;
    public float YawInput;

    /// <summary>
    /// Flap setting from 0 to 4. CalculateLift uses it to scale lift and CalculateDrag uses it to
    /// scale drag.
    /// </summary>
    private int flapsPosition04 = 0;

    public Rigidbody airplane_rb;
    private Avionics avionicsScript;
    private MovableSurfaces MovableSurfaces;

    public Text pushback_text;
    public Text bluetoothJoystick_text;

    public float A320_MAX_THRUST = 230000;
    private float A320_WEIGHT = 50000;
    private float A320_WINGAREA = 113;
    private float MS_TO_KNOTS = 1.9439f;
    private float M_TO_FEET = 3.28f;
    public float ForwardSpeed;
    public float RollAngle;
    /// <summary>
    /// Sine of the roll angle in radians. CalculateTorque adds it as yaw torque, so a bank turns
    /// the aircraft.
    /// </summary>
    private float m_BankedTurnAmount;
    public float RollAngleDegrees;
    public float PitchAngleDegrees;
    private float BRAKING_FORCE = 80000;

    /// <summary>
    /// All torque is multiplied by this value and by ForwardSpeed, so the controls have no effect
    /// when the aircraft is not moving forward.
    /// </summary>
    private int torqueMultiplier = 20000;
    private float m_AerodynamicEffect = 1f;
    private float m_AirplaneDrag = 0.02f;
    private float m_AngularDrag = 0.6f;
    private float m_RollEffect = 0.1f;
    private float m_PitchEffect = 0.25f;
    /// <summary>
    /// Only AutoLevel2 reads this value and m_AutoPitchLevel.
    /// </summary>
    [SerializeField] private float m_AutoTurnPitch = 0.82f;
    private float m_AutoRollLevel = 0.05f;
    [SerializeField] private float m_AutoPitchLevel = 0.2f;
    
    /// <summary>
    /// When true, AutoLevel replaces RollInput each step with a term proportional to the roll angle
    /// that pushes toward wings level.
    /// </summary>
    private bool AutoLevelRoll_ENABLED = false;
    private bool AutoLevelPitch_ENABLED = false;
    private bool pushBack;
    private bool groundBrake = false;
    public bool reverseThrust = false;
    public bool isAutoPilotOn;
    private float speedBrakeAmount01 = 0f;
    private float spoilersPosition01 = 0f;

    private GameObject Main_Camera;
    private WheelCollider wheel1;
    private WheelCollider wheel2;
    private WheelCollider wheel3;
    private WheelCollider wheel4;

    private ENG_handler ENG1_script;
    public float PitchAngle { get; private set; }

    private Init initScript;

    private Joystick joystick_FlightControls;

    public bool BLUETOOTH_JOYSTICK_ENABLED = false;
    /// <summary>
    /// Nose-wheel steer angle in degrees at full horizontal joystick deflection.
    /// </summary>
    private readonly int MaxSteerAngle = 60;
    private int Inverted_Pitch;
    private void Start()
    {
        // Start overrides the Rigidbody mass, so the mass set in the editor is replaced by
        // A320_WEIGHT.
        this.airplane_rb = GetComponent<Rigidbody>();
        this.airplane_rb.mass = this.A320_WEIGHT;

        // These lookups need scene objects with exactly these names. If one is missing, the
        // chained GetComponent throws and Start stops before the later references are filled.
        this.wheel1 = GameObject.Find("wheel_left").GetComponent<WheelCollider>();
        this.wheel2 = GameObject.Find("wheel_right").GetComponent<WheelCollider>();
        this.wheel3 = GameObject.Find("wheel_leftF").GetComponent<WheelCollider>();
        this.wheel4 = GameObject.Find("wheel_rightF").GetComponent<WheelCollider>();

        // The cockpit object name is built from the selected aircraft type.
        this.avionicsScript = GameObject.Find("cockpit_"+GlobalSettings.SELECTED_AIRCRAFT_TYPE).GetComponent<Avionics>();
        this.pushback_text = GameObject.Find("pushback_text").GetComponent<Text>();
        this.ENG1_script = GameObject.Find("ENG").GetComponent<ENG_handler>();
        this.initScript = FindObjectOfType<Init>();
        this.MovableSurfaces = FindObjectOfType<MovableSurfaces>();

        this.joystick_FlightControls = GameObject.Find("Fixed Joystick Left").GetComponent<Joystick>();

        this.Main_Camera = GameObject.Find("Main Camera");

        // Stored as a sign that multiplies the joystick's vertical axis in FlightControls: 1 when
        // the setting is on, -1 otherwise.
        if(GlobalSettings.INVERTED_PITCH == true) Inverted_Pitch = 1;
        else Inverted_Pitch = -1;
    }

    private void FixedUpdate()
    {
        // Angles and speed are computed first because AutoLevel, lift, torque and drag all read
        // them in this same step.
        CalculateRollAndPitchAngles();
        CalculateForwardSpeed();
        AutoLevel();
        CaluclateAerodynamicEffect();
        CalculateLinearForces();
        CalculateTorque();
        CalculateDrag();

        // Controls are read after the forces, so the inputs set here take effect on the next
        // physics step.
        FlightControls();
    }

    public float getVerticalVelocity()
    {
        return this.airplane_rb.velocity.y;
    }

    private void FlightControls()
    {
        if (!this.isAutoPilotOn)
        {
            if (GlobalSettings.TILT_CONTROLS_ENABLED)
            {
                // Tilt mode takes roll and pitch from the accelerometer x and y, with extra gains
                // of 1.6 and 3.5 on top of the effect factors.
                RollInput = MyUtils.getAccelerometer(Input.acceleration).x * this.m_RollEffect * 1.6f;
                PitchInput = MyUtils.getAccelerometer(Input.acceleration).y * this.m_PitchEffect * 3.5f;
                print("x: " + Input.acceleration.x + "  y: " + Input.acceleration.y);
                
                if (isPlaneTouchingGround())
                {
                    // On the ground the joystick steers the two front wheels. For example, a
                    // Horizontal of 0.5 gives a steer angle of 30 degrees.
                    wheel3.steerAngle = this.MaxSteerAngle * joystick_FlightControls.Horizontal;
                    wheel4.steerAngle = this.MaxSteerAngle * joystick_FlightControls.Horizontal;
                }
                else
                {
                    try
                    {
                        // Dividing out both roll gains recovers the raw accelerometer x. This maps
                        // -1..1 onto 0..1, so -1 gives 0, 0 gives 0.5 and 1 gives 1.
                        this.MovableSurfaces.SetAilerons(((RollInput / this.m_RollEffect / 1.6f) + 1) / 2);
                    }
                    catch (Exception)
                    {
                        print("Could not move aileron surface!");
                    }
                }
            }
            else
            {
                PitchInput = this.Inverted_Pitch * joystick_FlightControls.Vertical * this.m_PitchEffect;
                
                if (isPlaneTouchingGround())
                {
                    wheel3.steerAngle = this.MaxSteerAngle * joystick_FlightControls.Horizontal;
                    wheel4.steerAngle = this.MaxSteerAngle * joystick_FlightControls.Horizontal;
                }
                else
                {
                    // RollInput is set only in the air. On the ground in joystick mode it keeps
                    // its last value.
                    RollInput = joystick_FlightControls.Horizontal * this.m_RollEffect;
                    try
                    {
                        this.MovableSurfaces.SetAilerons(((joystick_FlightControls.Horizontal) + 1) / 2);
                    }
                    catch (Exception)
                    {
                        print("Could not move aileron surface!");
                    }
                }
            }
        }
        else
        {
            // Autopilot roll inputs are small (0.01 per degree of error at most), so multiplying
            // by 100 brings them near the -1..1 range before mapping to 0..1. For example, 0.01
            // gives 1.
            this.MovableSurfaces.SetAilerons(((RollInput * 100)+1)/2);
        }
    }

    public void ApplyGroundBrake()
    {
        // The braking force grows with speed in knots. At 20 knots it is 80000 × 20 = 1,600,000 N,
        // applied against the nose direction.
        this.airplane_rb.AddForce(-transform.forward * this.BRAKING_FORCE * this.getForwardSpeedKnots(), ForceMode.Force);
    }

    private void AutoLevel()
    {
        // This is computed every step whether or not auto-level is enabled, because
        // CalculateTorque always uses it.
        this.m_BankedTurnAmount = Mathf.Sin(this.RollAngle);

        if (this.AutoLevelRoll_ENABLED)
        {
            // For example, a roll of 0.5 rad gives a RollInput of -0.025.
            this.RollInput = (-this.RollAngle * this.m_AutoRollLevel);
        }
    }


    private void AutoLevel2()
    {
        Debug.Log(this.airplane_rb.angularVelocity.magnitude);
        // Takes over both inputs only when the aircraft rotates faster than 0.45 rad/s, or when
        // roll exceeds 0.49 rad or pitch exceeds 0.5 rad.
        if (Mathf.Abs(this.airplane_rb.angularVelocity.magnitude) > 0.45f || Mathf.Abs(this.RollAngle) > 0.49f || Mathf.Abs(this.PitchAngle) > .5f)
        {
            this.m_BankedTurnAmount = Mathf.Sin(this.RollAngle);
            this.RollInput = (-this.RollAngle * this.m_AutoRollLevel);
            this.PitchInput = -this.PitchAngle * this.m_AutoPitchLevel;
            // The bank adds pitch input in one fixed direction. At 0.5 rad of roll, sin is 0.479,
            // its square is 0.23, and 0.23 × 0.82 subtracts about 0.188.
            this.PitchInput -= Mathf.Abs(this.m_BankedTurnAmount * this.m_BankedTurnAmount * this.m_AutoTurnPitch);
        }    
    }

    //------------ANDROID UI BUTTONS--

    public void Android_groundBrakeON()
    {
        // CalculateLinearForces reads this flag on every physics step.
        groundBrake = true;
    }

    public void Android_groundBrakeOFF()
    {
        groundBrake = false;
    }

    //--------------------------------


    private void CalculateDrag()
    {
        this.airplane_rb.angularDrag = this.m_AngularDrag;
        // Base drag is 0.02. Flaps add flaps/6.5 of it, so flaps 4 gives 0.0323. Spoilers then add
        // twice the current value, so spoilers at 1 give 0.097. The spoiler term multiplies the
        // flap-adjusted value, so order matters.
        float extraDrag = this.m_AirplaneDrag;
        if (this.flapsPosition04 != 0)
        {
            extraDrag += (this.flapsPosition04 * extraDrag) / 6.5f;
        }
        if (this.spoilersPosition01 > 0)
        {
            extraDrag += this.spoilersPosition01 * extraDrag * 2f;
        }
        this.airplane_rb.drag = extraDrag;
    }


    private void CalculateLinearForces()
    {
        Vector3 forces = Vector3.zero;

        //Adding some forward thrust relative to orientation
        forces += this.thrust * transform.forward;

        //Adding lift relative to the aircraft orientation
        Vector3 liftDirection = Vector3.Cross(this.airplane_rb.velocity, transform.right).normalized;
        // The lift direction is perpendicular to both the velocity and the wing axis. With zero
        // velocity the normalized vector is zero, so no lift is applied.
        float liftForce = this.CalculateLift();
        forces += liftForce * liftDirection;

        // Pushback force only acts below 4 knots backwards, which caps how fast the pushback can go.
        if (pushBack && -transform.InverseTransformDirection(this.airplane_rb.velocity).z * this.MS_TO_KNOTS < 4f)
        {
            forces += -transform.forward * (9000f);
        }

        if (reverseThrust == true)
        {
            forces += -transform.forward * (65000f); //DEFAULT 65000
            // This runs on every physics step while reverse thrust is set, so a new 11-second
            // Invoke is queued each step; the first to run cancels the rest. Forward thrust is
            // also forced to zero each step.
            Invoke("stopReverseThrust", 11f);
            this.setThrust01(0f);
            Debug.Log("-- APPLYING AYTO REVERSE THRUST");
        }

        // The constant 80000 N brake acts only below 130 knots and above 0.4 m/s forward. It
        // therefore stops short of pushing the aircraft backwards.
        if ( getForwardSpeedKnots() < 130f && this.groundBrake == true && this.ForwardSpeed > 0.4f)
        {
            forces += -BRAKING_FORCE * transform.forward;
            Debug.Log("-- applying braking force");
        }

        // All forces for the step are summed and applied as one continuous force, so the Rigidbody
        // mass scales their effect.
        this.airplane_rb.AddForce(forces);
    }

    

    private void CalculateTorque()
    {
        Vector3 torque = Vector3.zero;

        //Pitch
        torque += PitchInput * transform.right;

        //Roll
        torque += -RollInput * transform.forward;

        torque += this.m_BankedTurnAmount * 0.35f * transform.up;
        torque += YawInput * 0.1f * transform.up;
        

        // Torque scales with forward speed. At 60 m/s, a PitchInput of 0.1 gives 0.1 × 60 × 20000
        // = 120,000.
        this.airplane_rb.AddTorque(torque * this.ForwardSpeed * this.torqueMultiplier);
    }


    private void CalculateForwardSpeed()
    {
        Vector3 relativeVelocity = transform.InverseTransformDirection(this.airplane_rb.velocity);
        // Backward motion is clamped to 0, so during pushback ForwardSpeed reads 0 and torque and
        // lift vanish.
        this.ForwardSpeed = Mathf.Max(0,relativeVelocity.z);
    }

    public float getForwardSpeedKnots()
    {
        return this.ForwardSpeed * this.MS_TO_KNOTS;
    }

    public float getAltitudeFeet()
    {
        // Altitude is the world y position in metres × 3.28, measured from the world origin, not
        // from the ground below.
        return this.transform.position.y *M_TO_FEET;
    }

    public float getheadingDegrees()
    {
        // Unity returns the euler y angle in the range 0 to 360. The autopilot heading logic
        // relies on this range.
        return transform.eulerAngles.y;
    }

    public float getCurrentThrustNormalized()
    {
        return this.thrust / this.A320_MAX_THRUST;
    }

    public void setThrust01(float thrustNormalized01)
    {
        // With the engine flag off, thrust is zeroed whatever the argument is. The argument is not
        // clamped, so 0.95 gives 218,500 N.
        if(this.ENG1_script.ENG == true)
        {
            this.thrust = thrustNormalized01 * A320_MAX_THRUST;
        }
        else
        {
            this.thrust = 0f;
        }
    }

    public float getThrust01()
    {
        return this.thrust / this.A320_MAX_THRUST;
    }

    public float getCurrentHeading()
    {
        return transform.eulerAngles.y;
    }

    public void setFlapsByTouch(int flapSetting04)
    {
        // The value is stored as given. CalculateLift changes lift only for 1 to 4, but
        // CalculateDrag scales drag for any nonzero value.
        this.flapsPosition04 = flapSetting04;
    }

    public void triggerPushback()
    {
        // The toggle is allowed only below 4 m/s forward. The label is refreshed either way.
        if (this.ForwardSpeed < 4)
        {
            this.pushBack = !this.pushBack;
        }

        if (this.pushBack)
        {
            this.pushback_text.text = "ON";
        }
        else 
        {
            this.pushback_text.text = "OFF";
        }
    }

    public void applyLandingTouchdownHelperForce()
    {
        // Acceleration mode ignores mass, so this adds 800 m/s² downward for the step.
        this.airplane_rb.AddForce(-transform.up * this.BRAKING_FORCE/100, ForceMode.Acceleration);
    }

    public void setSpeedBrakeByTouch(float spdBrakeNormalized01)
    {
        // The value reduces lift only above 0.15, while isSpdBrakeOn reports it as on above 0.1.
        this.speedBrakeAmount01 = spdBrakeNormalized01;
    }

    private void stopReverseThrust()
    {
        this.reverseThrust = false; 
        // Clears the other stopReverseThrust calls queued while reverse thrust was applied.
        CancelInvoke("stopReverseThrust");
    }

    private float CalculateLift()
    {
        // PitchAngle is in radians, and level flight gives an alpha of 0.4. At 70 m/s and level
        // pitch, lift is 1.1 × 0.4 × 113 × 4900 ≈ 243,600 N.
        float alpha = (this.PitchAngle / 8.2f) + 0.4f;
        float liftConstant = 1.1f;
        float lift = (liftConstant * alpha) * this.A320_WINGAREA * this.ForwardSpeed * this.ForwardSpeed;

        if (this.speedBrakeAmount01 > 0.15f)
        {
            // At full speed brake, lift is multiplied by 1 − 1/2.3 ≈ 0.565.
            lift = lift * (1f - (this.speedBrakeAmount01 / (2.3f)));
        }

        if (this.flapsPosition04 != 0)
        {
            if (this.flapsPosition04 == 1)
            {
                lift = lift * 1.1f;
            }else if (this.flapsPosition04 == 2)
            {
                lift = lift * 1.2f;
            }else if (this.flapsPosition04 == 3)
            {
                lift = lift * 1.3f;
            }else if (this.flapsPosition04 == 4)
            {
                lift = lift * 1.4f;
            }
        }

        if (this.spoilersPosition01 > 0f)
        {
            // Spoilers scale lift by (1 − value), so a value of 1 removes lift entirely.
            lift = lift - lift * this.spoilersPosition01;
        }

        if (this.getForwardSpeedKnots() > 105)
        {
            return lift; //Above this speed the wings produce lift
        }else
        {
            // Besides returning no lift below 105 knots, this removes 10 m/s of upward velocity on
            // every step while airborne and climbing.
            if (this.airplane_rb.velocity.y > 0 && isPlaneTouchingGround() == false)
            {
                //Meaning we are going upwards
                this.airplane_rb.velocity = new Vector3(this.airplane_rb.velocity.x, this.airplane_rb.velocity.y - 10, this.airplane_rb.velocity.z);
            }

            return 0f; //Too slow to fly, so return 0 lift
        }
    }

    private void CaluclateAerodynamicEffect()
    {
        // Runs only above 50 m/s, and only once the init script reports completion.
        if (this.airplane_rb.velocity.magnitude > 50 && this.initScript.INIT_COMPLETED == true)
        {
            //Compare the direction we are pointing with the direction we are moving:
            this.m_AeroFactor = Vector3.Dot(transform.forward, this.airplane_rb.velocity.normalized); //forward vector

            // Squaring keeps the factor non-negative. A 30 degree slip gives 0.866², or about
            // 0.75.
            this.m_AeroFactor *= this.m_AeroFactor;

            // Lerp clamps t to 0..1. At 100 m/s with a factor of 1 and a 0.02 s step, t is 2, so
            // the velocity snaps fully onto the nose direction.
            Vector3 newVelocity = Vector3.Lerp(this.airplane_rb.velocity, this.transform.forward * this.ForwardSpeed, this.m_AeroFactor * this.ForwardSpeed * this.m_AerodynamicEffect * Time.deltaTime);
            this.airplane_rb.velocity = newVelocity;
            
            // The body turns toward its velocity at a rate of m_AerodynamicEffect × step time per
            // step.
            this.airplane_rb.rotation = Quaternion.Slerp(this.airplane_rb.rotation, Quaternion.LookRotation(this.airplane_rb.velocity, transform.up), this.m_AerodynamicEffect * Time.deltaTime);
        }
    }

    private void CalculateRollAndPitchAngles()
    {
        //Calculate Pitch angle
        Vector3 flattenedForward = transform.forward;
        flattenedForward.y = 0;
        // When the nose points straight up or down, the flattened forward vector is zero.
        // PitchAngle and RollAngle then keep their previous values.
        if (flattenedForward.sqrMagnitude > 0)
        {
            flattenedForward.Normalize();
            Vector3 localFlattenedFoward = transform.InverseTransformDirection(flattenedForward);
            this.PitchAngle = Mathf.Atan2(localFlattenedFoward.y, localFlattenedFoward.z);

            Vector3 flattenedRight = Vector3.Cross(Vector3.up, flattenedForward);
            Vector3 localFlattenedRight = transform.InverseTransformDirection(flattenedRight);

            RollAngle = Mathf.Atan2(localFlattenedRight.y, localFlattenedRight.x);
        }

        //Roll angle degrees actual calculation
        if (transform.eulerAngles.z > 180)
        {
            // Euler angles run from 0 to 360 and are folded to a signed value with the sign
            // flipped. A z of 350 gives 10, and a z of 10 gives -10.
            RollAngleDegrees = 360 - transform.eulerAngles.z;
        }
        else
        {
            RollAngleDegrees = -transform.eulerAngles.z;
        }

        //Pitch angle degrees actual calculation
        if (transform.eulerAngles.x > 180)
        {
            // The pitch angle is folded the same way: an euler x of 350 gives 10, and an x of 10
            // gives -10.
            PitchAngleDegrees = 360 - transform.eulerAngles.x;
        }
        else
        {
            PitchAngleDegrees = -transform.eulerAngles.x;
        }
    }

    public int getFlapsSetting()
    {
        return this.flapsPosition04;
    }

    public float getRollAngleDegrees()
    {
        return this.RollAngleDegrees;
    }

    //Check if spd brake is activated
    public bool isSpdBrakeOn()
    {
        // Reports on above 0.1, while CalculateLift cuts lift only above 0.15. Values in between
        // show as on but change nothing.
        if (this.speedBrakeAmount01 > 0.1f)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public bool isPushBackActive()
    {
        return this.pushBack;
    }
    public float getPitchAngleDegrees()
    {
        return this.PitchAngleDegrees;
    }

    public bool isPlaneTouchingGround()
    {
        // True when any of wheel1, wheel3 or wheel4 reports ground contact.
        if (this.wheel1.isGrounded || this.wheel3.isGrounded || this.wheel4.isGrounded)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    public void SetSpoilers(float value)
    {
        // Stored without clamping. Lift and drag use it as a fraction from 0 to 1.
        this.spoilersPosition01 = value;
    }
}
