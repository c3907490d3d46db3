/*
 * Holds speed, heading and altitude targets and steers the Aerodynamics component toward them on
 * each physics step. Auto-thrust compares forward speed in knots with the target and sets the
 * normalized thrust. The autopilot picks a bank angle from the shorter way round to the target
 * heading and a pitch angle from the altitude gap. TargetRollAngle and TargetPitchAngle then write
 * the resulting inputs straight into Aerodynamics. Both modes switch themselves off below 500
 * feet, and each target change is mirrored to the Avionics display.
 */
using UnityEngine;
using UnityEngine.UI;

public class AutoPilot : MonoBehaviour
{

    /// <summary>
    /// The same threshold blocks engaging and forces disengaging, for both autopilot and
    /// auto-thrust.
    /// </summary>
    private static int AutoPilotEnableThresholdFeet = 500;
    public float setSPD = 170;
    public float setALT = 2700;
    public float setHDG = 150;

    private float actualSPD;
    private float actualALT;
    private float actualHDG;
    
    public bool isAutopilotOn = false;
    public bool isAutoThrustOn = false;

    private float A320_MAX_THRUST;

    private Aerodynamics Aerodynamics;
    private cockpit_sounds cockpit_Sounds;
    private Avionics avionicsScript;

    private void Start()
    {
        this.Aerodynamics = FindObjectOfType<Aerodynamics>();
        this.cockpit_Sounds = FindObjectOfType<cockpit_sounds>();
        this.avionicsScript = FindObjectOfType<Avionics>();
        this.A320_MAX_THRUST = this.Aerodynamics.A320_MAX_THRUST;
        // The initial targets are sent to the avionics display after a 4 second delay.
        this.Invoke("InitializeFCU", 4f);
    }

    private void InitializeFCU()
    {
        this.avionicsScript.set_FCU_heading(Mathf.RoundToInt(this.setHDG));
        this.avionicsScript.set_FCU_speed(Mathf.RoundToInt(this.setSPD));
        this.avionicsScript.set_FCU_altitude(Mathf.RoundToInt(this.setALT));
    }

    private void FixedUpdate()
    {
        //Auto thrust
        if (this.isAutoThrustOn)
        {
            if (this.Aerodynamics.getAltitudeFeet() < AutoPilotEnableThresholdFeet)
            {
                // While auto-thrust is on, this toggle turns it off. Thrust is still set once more
                // in the rest of this step.
                this.toggleAutoTHR();
            }
            this.actualSPD = this.Aerodynamics.getForwardSpeedKnots();
            if (this.actualSPD < this.setSPD)
            {   //IF real speed < desired speed ==>
                if (this.setSPD - this.actualSPD < 10)
                {
                    //if speed is really close to the target speed, press a little gas (dont get entirely on max thrust)
                    this.Aerodynamics.setThrust01(Mathf.Clamp01((this.setSPD - this.actualSPD) / 2f));
                }
                else
                {
                    // Full thrust is kept; anything less is raised to 0.95.
                    if(this.Aerodynamics.getThrust01() < 1)
                    {
                        this.Aerodynamics.setThrust01(0.95f);
                    }
                    
                }
            }
            else
            {   //IF real speed >= desired speed ==>
                if (this.actualSPD-this.setSPD < 10)
                {
                    //if speed is really close to the target speed, press a little brake
                    this.Aerodynamics.setThrust01(Mathf.Clamp01((this.actualSPD - this.setSPD)/50f));
                }
                else
                {
                    this.Aerodynamics.setThrust01(0.1f);
                }
            }
        }

        //Auto pilot
        if (this.isAutopilotOn)
        {
            // Below the threshold toggleAutoPilot switches the autopilot off.
            if (Aerodynamics.getAltitudeFeet() < AutoPilotEnableThresholdFeet)
            {
                this.toggleAutoPilot();
            }
            this.actualHDG = this.Aerodynamics.getheadingDegrees();
            if (this.actualHDG < this.setHDG)
            {
                // Compares the clockwise gap with the counter-clockwise gap. A heading of 30 with
                // a target of 150 gives 120 against 240, so the bank is positive.
                if(setHDG - this.actualHDG < (this.actualHDG + 360) - this.setHDG)
                {
                    // Beyond 25 degrees of error the bank is capped at 18. Otherwise the bank in
                    // degrees equals the heading error, so 10 degrees off banks 10 degrees.
                    if(Mathf.Abs(this.actualHDG - this.setHDG)>25)
                    {
                        this.TargetRollAngle(18); //Maximum bank angle
                    }else{
                        this.TargetRollAngle(Mathf.Abs(this.actualHDG-this.setHDG));
                    }
                }else{
                    if(Mathf.Abs(this.actualHDG - this.setHDG)>25)
                    {
                        this.TargetRollAngle(-18); //Maximum bank angle
                    }else{
                        this.TargetRollAngle(-Mathf.Abs(this.actualHDG-this.setHDG));
                    }
                }
                
            }else{
                // The shorter way again: a heading of 350 and a target of 10 gives 340 one way
                // against 20 the other, so the aircraft turns right.
                if(this.actualHDG - setHDG < (setHDG + 360) - this.actualHDG)
                {
                    if(Mathf.Abs(this.actualHDG - this.setHDG)>25)
                    {
                        this.TargetRollAngle(-18);
                    }else{
                        this.TargetRollAngle(-Mathf.Abs(this.actualHDG-this.setHDG));
                    }
                }else{
                    if(Mathf.Abs(this.actualHDG - this.setHDG)>25)
                    {
                        this.TargetRollAngle(18);
                    }else{
                        this.TargetRollAngle(Mathf.Abs(this.actualHDG-this.setHDG));
                    }
                }
            }

            //---Manage Pitch---
            this.actualALT = this.Aerodynamics.getAltitudeFeet();
            // Beyond 500 feet of error the target pitch is ±10 degrees. Otherwise it is the error
            // divided by 46, so 230 feet asks for 5 degrees.
            float feetsDistance = Mathf.Abs(this.setALT - this.actualALT);
            if (this.actualALT < this.setALT)
            {
                if(feetsDistance>500){
                    this.TargetPitchAngle(10); //Maximum pitch angle
                }else{
                    this.TargetPitchAngle(feetsDistance/46);
                }
            }
            else
            {
                if(feetsDistance>500){
                    this.TargetPitchAngle(-10);
                }else{
                    this.TargetPitchAngle(-feetsDistance/46);
                }
                
            }
        }
    }

    public void IncreaseSetSpeed(float amount)
    {
        // The limit is checked before the step is added, so 295 plus 10 gives 305.
        if (this.setSPD < 300)
        {
            this.setSPD = this.setSPD + amount;
            this.avionicsScript.set_FCU_speed(Mathf.RoundToInt(this.setSPD));
        }
    }

    public void DecreaseSetSpeed(float amount)
    {
        // Like the upper bound, the lower bound is checked before subtracting, so 155 minus 10
        // gives 145.
        if (this.setSPD > 150)
        {
            this.setSPD = this.setSPD - amount;
            this.avionicsScript.set_FCU_speed(Mathf.RoundToInt(this.setSPD));
        }
    }

    public void IncreaseSetHeading(float amount)
    {
        // A step past 360 wraps round to 0 and one below 0 to 360, keeping the rest of the step.
        if (this.setHDG + amount >= 360)
        {
            // For example, 355 plus 10 stores 5.
            this.setHDG = this.setHDG + amount - 360;
            this.avionicsScript.set_FCU_heading(Mathf.RoundToInt(this.setHDG));
        }
        else
        {
            this.setHDG = this.setHDG + amount;
            this.avionicsScript.set_FCU_heading(Mathf.RoundToInt(this.setHDG));
        }
    }

    public void DecreaseSetHeading(float amount)
    {
        if (this.setHDG - amount < 0)
        {
            // For example, 5 minus 10 stores 355.
            this.setHDG = this.setHDG - amount + 360;
            this.avionicsScript.set_FCU_heading(Mathf.RoundToInt(this.setHDG));
        }
        else
        {
            this.setHDG = this.setHDG - amount;
            this.avionicsScript.set_FCU_heading(Mathf.RoundToInt(this.setHDG));
        }
    }

    public void IncreaseSetAltitude(float amount)
    {
        if (this.setALT < 36000)
        {
            this.setALT = this.setALT + amount;
            // The target is kept in whole feet, while the display rounds to the nearest hundred.
            // For example, 2749 shows as 2700.
            this.setALT = Mathf.RoundToInt(this.setALT);
            this.avionicsScript.set_FCU_altitude(Mathf.RoundToInt(this.setALT / 100) * 100);
        }
    }

    public void DecreaseSetAltitude(float amount)
    {
        // The 1001-foot limit is checked before subtracting, so the stored target can end below
        // it.
        if (this.setALT > 1001)
        {
            this.setALT = this.setALT - amount;
            this.setALT = Mathf.RoundToInt(this.setALT);
            this.avionicsScript.set_FCU_altitude(Mathf.RoundToInt(this.setALT / 100) * 100);
        }
    }

    public void toggleAutoPilot()
    {
        // Engaging requires more than 500 feet; disengaging works at any height.
        Text auto_pilot_active_text = GameObject.Find("SW_AP").GetComponent<Text>();
        print("Trying to trigger Autopilot");
        if (this.isAutopilotOn || this.Aerodynamics.getAltitudeFeet() > AutoPilotEnableThresholdFeet)
        {
            this.isAutopilotOn = !this.isAutopilotOn;
            if (this.isAutopilotOn)
            {
                auto_pilot_active_text.text = "=";
                this.cockpit_Sounds.playClickSound();
                // Setting this flag makes Aerodynamics stop reading the joystick and tilt controls
                // and instead drive the ailerons from the autopilot's RollInput.
                FindObjectOfType<Aerodynamics>().isAutoPilotOn = true;
            }
            else
            {
                auto_pilot_active_text.text = string.Empty;
                this.cockpit_Sounds.playAutoPilotSound(); //TO DISABLE AP
                FindObjectOfType<Aerodynamics>().isAutoPilotOn = false;
            }
        }
    }

    public void toggleAutoTHR()
    {
        Text auto_thr_active_text = GameObject.Find("SW_SPD").GetComponent<Text>();
        print("Trying to trigger A/THR");
        // Auto-thrust engages only when it is off and the aircraft is above the threshold. Every
        // other call turns it off, blanks the indicator and clicks, including calls made while it
        // is already off.
        if (this.isAutoThrustOn == false && this.Aerodynamics.getAltitudeFeet() > AutoPilotEnableThresholdFeet)
        {
            auto_thr_active_text.text = "=";
            this.cockpit_Sounds.playClickSound();
            this.isAutoThrustOn = true;
        }
        else
        {
            auto_thr_active_text.text = string.Empty;
            this.cockpit_Sounds.playClickSound();
            this.isAutoThrustOn = false;
        }
    }

    private void TargetRollAngle(float angle)
    {
        //Rolling controls
        if(angle < 0)
        {
            // Every branch sets RollInput to −0.01 × (roll − target) divided by 8 while the bank
            // is still short of the target, or by 3 once it has passed it. Rolling in is gentler
            // than rolling back. A target of 0 uses the second branch, so any roll of 0 or more
            // counts as past the target.
            if(this.Aerodynamics.RollAngleDegrees > angle)
            {
                this.Aerodynamics.RollInput = -0.01f * Mathf.Abs(this.Aerodynamics.RollAngleDegrees - angle)/8; //Maintain ROLL left 
            }
            else
            {
                this.Aerodynamics.RollInput = 0.01f * Mathf.Abs(this.Aerodynamics.RollAngleDegrees - angle) / 3;
            }
        }
        else
        {
            if (this.Aerodynamics.RollAngleDegrees < angle)
            {
                this.Aerodynamics.RollInput = 0.01f * Mathf.Abs(this.Aerodynamics.RollAngleDegrees - angle)/8;
            }
            else
            {
                this.Aerodynamics.RollInput = -0.01f * Mathf.Abs(this.Aerodynamics.RollAngleDegrees - angle)/3;
            }
        }
        
    }

    private void TargetPitchAngle(float angle)
    {
        //Pitch controls
        if (angle < 0)
        {
            // Every branch reduces to PitchInput = 0.01 × (pitch − target) in degrees. For
            // example, a target of 5 with a pitch of 2 gives -0.03.
            if (this.Aerodynamics.PitchAngleDegrees > angle)
            {
                this.Aerodynamics.PitchInput = 0.01f * Mathf.Abs(this.Aerodynamics.PitchAngleDegrees - angle);
            }
            else
            {
                this.Aerodynamics.PitchInput = -0.01f * Mathf.Abs(this.Aerodynamics.PitchAngleDegrees - angle);
            }
        }
        else
        {
            if (this.Aerodynamics.PitchAngleDegrees < angle)
            {
                this.Aerodynamics.PitchInput = -0.01f * Mathf.Abs(this.Aerodynamics.PitchAngleDegrees - angle);
            }
            else
            {
                this.Aerodynamics.PitchInput = 0.01f * Mathf.Abs(this.Aerodynamics.PitchAngleDegrees - angle);
            }
        }
    }
}
