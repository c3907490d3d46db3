/*
 * Fills the cockpit displays from the engine model (ENG_handler) and the flight model
 * (Aerodynamics): engine gauges, speed, altitude and heading readouts, HUD text, gear lights and a
 * climb/descent arrow. Start looks up every UI element by its scene name once. It branches on the
 * selected aircraft type, so only the A320 fields or only the B737 fields get set and the others
 * stay null, which is why the methods that use them branch on the type again. Update redraws the
 * gauges every frame, while gear, battery and FCU values change only when other scripts, such as
 * LandingGear, call the public setters.
 */
using UnityEngine;
using System;
using UnityEngine.UI;

public class Avionics : MonoBehaviour 
{
    

    GameObject cockpit_sounds;
    ENG_handler ENG1_script;
    Aerodynamics aerodynamicsScript;
    GameObject Aircraft;

    /// <summary>
    /// Shown red while the gear moves and green once it is down; GearIsUp swaps in empty_string.
    /// </summary>
    string gear_down_string = "▿▿▿";
    string empty_string = string.Empty;

    Text A320_GEAR_TEXT;
    GameObject B737_GEAR_GREEN;
    GameObject B737_GEAR_RED;

    GameObject Canvas_Monitors;

    Text EPR1_TEXT;
    Text EGT1_TEXT;
    Text N1_1_TEXT;
    Text EPR2_TEXT;
    Text EGT2_TEXT;
    Text N1_2_TEXT;

    Text FlapSetting;
    Text parkingBrakeSetting;
    Text flightState;


    Image B737_N1_fill1;
    Image B737_N1_fill2;
    Image B737_EGT_fill1;
    Image B737_EGT_fill2;
    Image B737_flap_fill;

    Text HUD_speed;
    Text HUD_alt;
    Text HUD_hdg;
    Text HUD_thrust;
    Text HUD_Flaps;
    Image ALT_Up_down;

    Text FCU_ALT;
    Text FCU_HDG;
    Text FCU_SPD;
    Text FCU_FPM;

    Text ND_currentHeading;
    Text PFD_currentALT;
    Text PFD_currentSPD;
    Text PFD_APSel;
    Text PFD_AthrSel;

    Text BAT1;
    Text BAT2;

    Text DEBUG_text;

    /// <summary>
    /// Only BAT1_state is flipped by TriggerBAT1 and set by setBAT, and it is all that isBAT_On
    /// reports.
    /// </summary>
    bool BAT1_state;
    bool BAT2_state;
    // Use this for initialization
    void Start() 
    {
        // GameObject.Find returns null for a missing or inactive object, so any of these names
        // absent from the scene makes Start throw at the GetComponent call.
        ENG1_script = GameObject.Find("ENG").GetComponent<ENG_handler>();
        // An aircraft type with no case here leaves all gear fields null, and the gear methods
        // below then do nothing for it.
        switch (GlobalSettings.SELECTED_AIRCRAFT_TYPE)
        {
            case AircraftType.A320:
                A320_GEAR_TEXT = GameObject.Find("LDG_GEAR").GetComponent<Text>();
                break;

            case AircraftType.B737:
                B737_GEAR_RED = GameObject.Find("LDG_GEAR_RED");
                B737_GEAR_GREEN = GameObject.Find("LDG_GEAR_GREEN");
                break;
        }

        cockpit_sounds = GameObject.Find("cockpit_sounds");

        EGT1_TEXT = GameObject.Find("EGT1").GetComponent<Text>();
        N1_1_TEXT = GameObject.Find("N1_1").GetComponent<Text>();

        EGT2_TEXT = GameObject.Find("EGT2").GetComponent<Text>();

        // EPR texts and the flap text exist only on the A320 panel, and the fill images only on
        // the B737 panel; updateEWD keeps to the same split.
        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
        {
            EPR1_TEXT = GameObject.Find("EPR1").GetComponent<Text>();
            EPR2_TEXT = GameObject.Find("EPR2").GetComponent<Text>();
            FlapSetting = GameObject.Find("FlapSetting").GetComponent<Text>();
        }
        else if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.B737)
        {
            B737_N1_fill1 = GameObject.Find("737_N1_fill1").GetComponent<Image>();
            B737_N1_fill2 = GameObject.Find("737_N1_fill2").GetComponent<Image>();
            B737_EGT_fill1 = GameObject.Find("737_EGT_fill1").GetComponent<Image>();
            B737_EGT_fill2 = GameObject.Find("737_EGT_fill2").GetComponent<Image>();
            B737_flap_fill = GameObject.Find("737_flap_fill").GetComponent<Image>();
        }

        N1_2_TEXT = GameObject.Find("N1_2").GetComponent<Text>();

        parkingBrakeSetting = GameObject.Find("parkingBrake").GetComponent<Text>();
        flightState = GameObject.Find("flightState").GetComponent<Text>();

        FCU_ALT = GameObject.Find("FCU_ALT").GetComponent<Text>();
        FCU_HDG = GameObject.Find("FCU_HDG").GetComponent<Text>();
        FCU_SPD = GameObject.Find("FCU_SPD").GetComponent<Text>();

        HUD_alt = GameObject.Find("HUD_alt").GetComponent<Text>();
        HUD_speed = GameObject.Find("HUD_speed").GetComponent<Text>();
        HUD_hdg = GameObject.Find("HUD_hdg").GetComponent<Text>();
        HUD_thrust = GameObject.Find("Text_Thrust%").GetComponent<Text>();
        HUD_Flaps = GameObject.Find("Text_Flaps%").GetComponent<Text>();
        ALT_Up_down = GameObject.Find("ALT_Up/down").GetComponent<Image>();

        ND_currentHeading = GameObject.Find("nd_CurrentHdg").GetComponent<Text>();
        PFD_currentALT = GameObject.Find("PFD_CurrentALT").GetComponent<Text>();
        PFD_currentSPD = GameObject.Find("PFD_CurrentSPD").GetComponent<Text>();


        PFD_APSel = GameObject.Find("PFD_ApSel").GetComponent<Text>();
        PFD_AthrSel = GameObject.Find("PFD_AthrSel").GetComponent<Text>();

        // Kept as a field because GameObject.Find cannot locate the canvas once it is inactive,
        // and the battery methods must be able to show it again.
        Canvas_Monitors = GameObject.Find("Canvas_Monitors");

        BAT1 = GameObject.Find("BAT1").GetComponent<Text>();
        BAT2 = GameObject.Find("BAT2").GetComponent<Text>();

        
        // The monitors start hidden only for an A320 at a gate start, outside multiplayer.
        // The battery switches turn them back on.
        if (GlobalSettings.START_MODE != StartMode.MultiPlayer)
        {
            if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
            {
                if (GlobalSettings.START_MODE == StartMode.Gate)
                {
                    // This has to come after all the Find calls above, since any display under
                    // this canvas could not be found once it is hidden.
                    Canvas_Monitors.SetActive(false);
                }
            }
        }


        aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();
        Aircraft = MyUtils.getActiveAircraftGameObject();
    }

    public void TriggerBAT1()
    {
        // Both OFF labels follow BAT1_state alone, while the canvas stays on if either battery
        // state is true.
        BAT1_state = !BAT1_state;

        
        if (BAT1_state)
        {
            BAT1.text = string.Empty;
            BAT2.text = string.Empty;
        }
        else
        {
            BAT1.text = "OFF";
            BAT2.text = "OFF";
        }

        if (BAT1_state || BAT2_state)
        {
            // The FCU is reinitialised each time the monitors come on; for example, the first call
            // from the hidden gate start turns BAT1_state true, clears both labels, shows the
            // canvas and resets the FCU.
            Canvas_Monitors.SetActive(true);
            GameObject.FindObjectOfType<TouchHandler>().initFCU();
        }
        else
        {
            Canvas_Monitors.SetActive(false);
        }

        cockpit_sounds.GetComponent<cockpit_sounds>().playClickSound();
    }

    /// <summary>
    /// Sets the battery state and labels directly without flipping it, and unlike TriggerBAT1 never
    /// changes whether the monitors canvas is shown.
    /// </summary>
    public void setBAT(bool state)
    {
        if (state == true)
        {
            BAT1_state = true;
            BAT1.text = string.Empty;
            BAT2.text = string.Empty;

            GameObject.FindObjectOfType<TouchHandler>().initFCU();
        }
        else
        {
            BAT1_state = false;
            BAT1.text = "OFF";
            BAT2.text = "OFF";
        }
        
        // Any exception while finding or playing the click is swallowed, so the state and labels
        // set above stand either way.
        try
        {
            cockpit_sounds.GetComponent<cockpit_sounds>().playClickSound();
        }
        catch(Exception)
        {

        }

        
    }

    /// <summary>
    /// Called first in every Update. Both engine columns show the same values, because there is a
    /// single ENG_handler; a value of 0.1 or below is drawn as a red "XX".
    /// </summary>
    private void updateEWD()
    {
        Color EWD_normalColor;

        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
        {
            EWD_normalColor = Color.green;
        }
        else
        {
            EWD_normalColor = Color.white;
        }


        //ENGINE 1 = EPR > 0.1  
        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
        {
            if (ENG1_script.EPR > 0.1)
            {
                EPR1_TEXT.text = ENG1_script.EPR.ToString("F1");
                EPR1_TEXT.color = EWD_normalColor;

                EPR2_TEXT.text = ENG1_script.EPR.ToString("F1");
                EPR2_TEXT.color = EWD_normalColor;
            }
            else
            {
                EPR1_TEXT.text = "XX";
                EPR1_TEXT.color = Color.red;

                EPR2_TEXT.text = "XX";
                EPR2_TEXT.color = Color.red;
            }
        }
        else if(GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.B737)
        {
            // Thrust is treated as a 0 to 1 fraction and halved for the dial, so 0.8 thrust fills
            // 0.4 of the image.
            B737_N1_fill1.fillAmount = aerodynamicsScript.getCurrentThrustNormalized() / 2;
            B737_N1_fill2.fillAmount = B737_N1_fill1.fillAmount;

            //normalize from 0 to 535: Max EGT - EnginePerformance script
            B737_EGT_fill1.fillAmount = normalize01(ENG1_script.EGT, 0, 535f) / 2;
            B737_EGT_fill2.fillAmount = B737_EGT_fill1.fillAmount;
        }
        //EGT
        if (ENG1_script.EGT > 0.1)
        {
            EGT1_TEXT.text = ENG1_script.EGT.ToString("F0");
            EGT1_TEXT.color = EWD_normalColor;

            EGT2_TEXT.text = ENG1_script.EGT.ToString("F0");
            EGT2_TEXT.color = EWD_normalColor;
        }
        else
        {
            EGT1_TEXT.text = "XX";
            EGT1_TEXT.color = Color.red;

            EGT2_TEXT.text = "XX";
            EGT2_TEXT.color = Color.red;
        }


        //N1 
        if (ENG1_script.N1 > 0.1)
        {
            // Only the gate uses ENG1_script.N1; the number shown is engine thrust as a
            // percentage, so 0.5 thrust reads "50.0%".
            N1_1_TEXT.text = (aerodynamicsScript.getCurrentThrustNormalized() * 100).ToString("F1") + "%";
            N1_1_TEXT.color = EWD_normalColor;

            N1_2_TEXT.text = (aerodynamicsScript.getCurrentThrustNormalized() * 100).ToString("F1") + "%";
            N1_2_TEXT.color = EWD_normalColor;
        }
        else
        {
            N1_1_TEXT.text = "XX";
            N1_1_TEXT.color = Color.red;

            N1_2_TEXT.text = "XX";
            N1_2_TEXT.color = Color.red;
        }


        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
        {
            FlapSetting.text = ("FLAP:" + aerodynamicsScript.getFlapsSetting());
        }
        else if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.B737)
        {
            //normalize from 0 to 4: intern flaps values. 
            B737_flap_fill.fillAmount = normalize01(aerodynamicsScript.getFlapsSetting(), 0, 4);
        }

        //SPD Break indicator 
        if(aerodynamicsScript.isSpdBrakeOn())
        {
            // The speed brake status is written into the label held in parkingBrakeSetting.
            parkingBrakeSetting.text = ("SPEED BRK");
        }
        else
        {
            parkingBrakeSetting.text = string.Empty;
        }

        
    }

    /// <summary>
    /// Called by LandingGear while the gear is in transit, until its safety timer ends and
    /// GearIsDown or GearIsUp replaces this state.
    /// </summary>
    public void GearIsMoving()
    {
        switch (GlobalSettings.SELECTED_AIRCRAFT_TYPE)
        {
            case AircraftType.A320:
                A320_GEAR_TEXT.text = gear_down_string;
                A320_GEAR_TEXT.color = Color.red;
                break;

            case AircraftType.B737:
                B737_GEAR_RED.SetActive(true);
                B737_GEAR_GREEN.SetActive(false);
                break;
        }
    }

    public void GearIsUp()
    {
        switch (GlobalSettings.SELECTED_AIRCRAFT_TYPE)
        {
            case AircraftType.A320:
                // The colour is left as it was, which is harmless because the text is empty.
                A320_GEAR_TEXT.text = empty_string;
                break;

            case AircraftType.B737:
                B737_GEAR_RED.SetActive(false);
                B737_GEAR_GREEN.SetActive(false);
                break;
        }
    }

    public void GearIsDown()
    {

        switch (GlobalSettings.SELECTED_AIRCRAFT_TYPE)
        {
            case AircraftType.A320:
                A320_GEAR_TEXT.text = gear_down_string;
                A320_GEAR_TEXT.color = Color.green;
                break;

            case AircraftType.B737:
                B737_GEAR_GREEN.SetActive(true);
                B737_GEAR_RED.SetActive(false);
                break;
        }
    }

    public bool isBAT_On()
    {
        return BAT1_state;
    }

    public void setFlightState(string text)
    {
        flightState.text = text;
    }


    

    // Update is called once per frame
    void Update() 
    {
        updateEWD();

        // Values are rounded before formatting so the readouts show whole numbers; the HUD copies
        // the same strings below.
        float heading = aerodynamicsScript.getheadingDegrees();
        heading = Mathf.Round(heading);

        float forwardSpeed = aerodynamicsScript.getForwardSpeedKnots();
        forwardSpeed = Mathf.Round(forwardSpeed);

        float altitude = aerodynamicsScript.getAltitudeFeet();
        altitude = Mathf.Round(altitude);

        ND_currentHeading.text = (heading + "°");
        PFD_currentALT.text = (altitude.ToString());
        PFD_currentSPD.text = (forwardSpeed.ToString());

        HUD_alt.text = PFD_currentALT.text;
        HUD_hdg.text = ND_currentHeading.text;
        HUD_speed.text = PFD_currentSPD.text;



        // Bands: under 120 knots yellow, 120 to 250 inclusive green, above 250 and under 300
        // yellow, 300 and over red.
        if (forwardSpeed < 120)
        {
            HUD_speed.color = Color.yellow;
        }
        else if (forwardSpeed > 250f && forwardSpeed < 300)
        {
            HUD_speed.color = Color.yellow;
        }
        else if (forwardSpeed >= 300)
        {
            HUD_speed.color = Color.red;
        }
        else
        {
            HUD_speed.color = Color.green;
        }
        

        if (ENG1_script.ENG)
        {
            HUD_thrust.text = ("Thrust: " + (((aerodynamicsScript.getCurrentThrustNormalized() * 100).ToString("F0") + "%")));
            HUD_thrust.color = Color.yellow;
        }
        else
        {
            HUD_thrust.text = ("Engines Off");
            HUD_thrust.color = Color.red;
        }
        //from 0 to 4 (16 values)/-->  to 0% 100% (4 values) =>  Flaps value*25 
        HUD_Flaps.text = ("Flaps: " + ((aerodynamicsScript.getFlapsSetting()*25).ToString("F0") + "%"));


        //climbing/descencing movement indicator
        try
        {
            // A ±2 dead band hides the arrow in level flight; the arrow is turned 180° for a climb
            // and left at 0° for a descent.
            if (aerodynamicsScript.getVerticalVelocity() > 2f)
            {
                ALT_Up_down.enabled = true;
                ALT_Up_down.transform.eulerAngles = new Vector3(0, 0, 180f);
            }
            else if (aerodynamicsScript.getVerticalVelocity() < -2f)
            {
                ALT_Up_down.enabled = true;
                ALT_Up_down.transform.eulerAngles = Vector3.zero;
            }
            else
            {
                ALT_Up_down.enabled = false;
            }
        }
        catch (Exception e)
        {
            // Any exception here is logged, so Update ends normally on every frame.
            print(e);
        }
    }

    /// <summary>
    /// Maps x linearly from [min, max] to [0, 1]; equal bounds would divide by zero, but the shown
    /// callers pass 0 to 535 and 0 to 4.
    /// </summary>
    float normalize01(float x, float min, float max)
    {
        return (x - min) / (max - min);
    }

    /// <summary>
    /// The FCU setters only display the integer they get from other code; they store no value.
    /// </summary>
    public void set_FCU_speed(int speed)
    {
        FCU_SPD.text = speed.ToString();
    }

    public void set_FCU_heading(int hdg)
    {
        FCU_HDG.text = hdg.ToString();
    }

    public void set_FCU_altitude(int altitude)
    {
        FCU_ALT.text = altitude.ToString();
    }
}
