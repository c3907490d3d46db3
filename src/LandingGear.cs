/*
 * Moves the cockpit gear lever between two set positions and tracks the gear state as the string
 * "UP" or "DOWN". The touch path, toggleLDGGear, is refused while the aircraft touches the ground
 * or during a 13 s safety period after each change. During that period, Avionics shows the gear as
 * moving, and ResetLGearSafety replaces this with up or down once it ends. The force_ methods
 * change the state at once, with no sound and no safety period. Text_GearStatus shows the state:
 * green "Gear: Down" or red "Gear: Up".
 */
using UnityEngine;
using UnityEngine.UI;


public class LandingGear : MonoBehaviour 
{
    public string LdgGear_status = "UP";
    Transform LDG_GEAR_LEVER;
    GameObject cockpit;
    GameObject MovableParts;
    Aerodynamics aerodynamicsScript;
    cockpit_sounds cockpit_Sounds;
    Avionics avionicsScript;

    Text GearStatus_txt;

    /// <summary>
    /// True from a set_ call until ResetLGearSafety runs 13 s later; toggleLDGGear ignores input
    /// while it is set.
    /// </summary>
    public bool lGear_Touch_Safety = false;
    // Use this for initialization
    void Start ()
    {
        aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();
        cockpit_Sounds = FindObjectOfType<cockpit_sounds>();
        avionicsScript = FindObjectOfType<Avionics>();

        //A320_cockpit for plane
        cockpit = GameObject.Find("cockpit_" + GlobalSettings.SELECTED_AIRCRAFT_TYPE);

        MovableParts = GameObject.Find("MovableParts");
        LDG_GEAR_LEVER = GameObject.Find("LDG_GEAR_LEVER").GetComponent<Transform>();
        GearStatus_txt = GameObject.Find("Text_GearStatus").GetComponent<Text>();
    }

    public void force_GearUP()
    {
        // Avionics is updated directly to the final state here, since no safety period runs to do
        // it later.
        moveGearUp();
        cockpit.GetComponent<Avionics>().GearIsUp();
        LdgGear_status = "UP";
        GearStatus_txt.text = "Gear: Up";
        GearStatus_txt.color = Color.red;
    }


    public void force_GearDOWN()
    {
        moveGearDown();
        cockpit.GetComponent<Avionics>().GearIsDown();
        LdgGear_status = "DOWN";
        GearStatus_txt.text = "Gear: Down";
        GearStatus_txt.color = Color.green;
    }

    public void set_GearUP()
    {
       moveGearUp();
       cockpit_Sounds.playGearSound();
        
        // This has to come before the status change below, because it shows the moving indicator,
        // which ResetLGearSafety then replaces using the new status.
        ActivateLGearSafety();

        LdgGear_status = "UP";
        GearStatus_txt.text = "Gear: Up";
        GearStatus_txt.color = Color.red;
    }

    public void set_GearDOWN()
    {
        moveGearDown();

        cockpit_Sounds.playGearSound();
        ActivateLGearSafety();

        LdgGear_status = "DOWN";
        GearStatus_txt.text = "Gear: Down";
        GearStatus_txt.color = Color.green;
    }

    public bool isGearDown()
    {
        // Only the exact string "DOWN" counts as down; toggleLDGGear treats anything other than
        // "UP" as down.
        return LdgGear_status == "DOWN";
    }

    /// <summary>
    /// toggles gear and animation. Prevents moving gear while on ground or while gear is moving.
    /// </summary>
    public void toggleLDGGear()
    {
        if (!aerodynamicsScript.isPlaneTouchingGround())
        {
            if (lGear_Touch_Safety == false)
            {
                if (LdgGear_status == "UP")
                {
                    
                    set_GearDOWN();
                }
                else
                {
                    
                    set_GearUP();
                }
            }
        }
    }

    void ActivateLGearSafety()
    {
        lGear_Touch_Safety = true;
        // Uses a name-based Invoke, so renaming ResetLGearSafety breaks this without a compile
        // error.
        Invoke("ResetLGearSafety", 13f);
        FindObjectOfType<Avionics>().GearIsMoving();
    }

    void ResetLGearSafety()
    {
        lGear_Touch_Safety = false;

        if (LdgGear_status == "DOWN")
        {
            FindObjectOfType<Avionics>().GearIsDown();
        }
        else
        {
            FindObjectOfType<Avionics>().GearIsUp();
        }


    }



    void moveGearUp()
    {
        // The lever's current x and z are read relative to MovableParts but written back as its
        // localPosition, so they are kept only when the lever's parent shares that space.
        Vector3 local_ldgGear_pos = MovableParts.transform.InverseTransformPoint(LDG_GEAR_LEVER.position);
        Vector3 target;

        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
        {
            target = new Vector3(local_ldgGear_pos.x, 48.5f, local_ldgGear_pos.z);
        }
        else
        {
            // The B737 up position sets x as well as y, while moveGearDown for the B737 changes
            // only y.
            target = new Vector3(-28.6f, 68.5f, local_ldgGear_pos.z);
        }
        

        LDG_GEAR_LEVER.localPosition = target;
    }

    void moveGearDown()
    {
        Vector3 local_ldgGear_pos = MovableParts.transform.InverseTransformPoint(LDG_GEAR_LEVER.position);
        Vector3 target;
        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
        {
            target = new Vector3(local_ldgGear_pos.x, 42.5f, local_ldgGear_pos.z);
        }
        else
        {
            target = new Vector3(local_ldgGear_pos.x, 60.5f, local_ldgGear_pos.z);
        }
        

        LDG_GEAR_LEVER.localPosition = target;
    }


}
