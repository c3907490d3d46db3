using UnityEngine;

/// <summary>
/// Moves the flap lever and pushes the setting (0 to 4) into the aerodynamics.
/// </summary>
public class Flaps : MonoBehaviour 
{
    GameObject MovableParts;
    GameObject flapLever;
    GameObject cockpit_sounds;
    Aerodynamics aerodynamicsScript;


    float flaps01;
    int flaps04;

    //A320 movable flap lever Z position range (flaps 0 to flaps full)    
    int A320_max_Zpos = 56;
    int A320_min_Zpos = 48;
    //B737 movable flap lever Z position range (flaps 0 to flaps full)
    int B737_max_Zpos = 12;
    int B737_min_Zpos = -4;
    // Use this for initialization
    void Start()
    {
        aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();
        flapLever = GameObject.Find("flaps");
        cockpit_sounds = GameObject.Find("cockpit_sounds");
        MovableParts = GameObject.Find("MovableParts");
    }

    /// <summary>
    /// Sets the flaps. Rotates the lever in accordance to Flaps0-4 setting. Also normalized flaps value 01 are computed. 
    /// </summary>
    public void setFlaps(int flapSetting04)
    {
        // The lever's current x and y are read in MovableParts space and written back as
        // localPosition, which assumes the lever's parent shares that space.
        Vector3 local_flaps_pos = MovableParts.transform.InverseTransformPoint(flapLever.transform.position);
        aerodynamicsScript.setFlapsByTouch(flapSetting04);

        flaps04 = flapSetting04;
        // Example: setting 2 gives flaps01 = 0.5. On an A320 the lever then sits at Z = 52, and it
        // is rotated 25°.
        flaps01 = Normalize01(flapSetting04, 0, 4); //max flap position. normalize range from 0f to 4f

        float normalizedZPosition;
        if (GlobalSettings.SELECTED_AIRCRAFT_TYPE == AircraftType.A320)
        {
            normalizedZPosition = normalizeCustomRange(flaps01, A320_min_Zpos, A320_max_Zpos);
            // Only the A320 drives the external flap surfaces.
            GameObject.FindObjectOfType<MovableSurfaces>().SetFlaps(flaps01);
        }
        else
        {
            normalizedZPosition = normalizeCustomRange(flaps01, B737_min_Zpos, B737_max_Zpos);
        }

        flapLever.transform.localPosition = new Vector3(local_flaps_pos.x, local_flaps_pos.y, normalizedZPosition);
        
        cockpit_sounds.GetComponent<cockpit_sounds>().playFlapSound();
        //lever rotation = normalized flaps position * 50
        flapLever.transform.localRotation = Quaternion.Euler(flaps01 * 50, 0f, 0f );
    }


    float Normalize01(float x, float min, float max)
    {
        return (x - min) / (max - min);
    }

    float normalizeCustomRange(float x, float min, float max)
    {
        return x * (max - min) + min;
    }



    public int GetCurrentFlapSetting04()
    {
        return flaps04;
    }
}
