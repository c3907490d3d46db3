/*
 * Holds static game-wide settings, which keep their values across scene loads, and the fixed spawn
 * data of each airport. Airport bundles a code, an elevation in feet and two spawn poses, and
 * getAirportFromScene maps the active scene name to one of the four Airport instances for Init to
 * read when placing the aircraft. The setter methods assign or flip a single static field, so each
 * toggle inverts whatever value it finds.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Spawn data for one airport; positions are world coordinates and rotations are yaw angles in
/// degrees, applied by Init as Quaternion.Euler(0, rotation, 0).
/// </summary>
public class Airport {
    public string code;
    public int elevationFeet;
    public Vector3 GateStartPosition;
    public float GateStartRotation;
    public Vector3 AirStartPosition;
    public float AirStartRotation;

    public Airport(string code, int elevation, Vector3 GateStartPosition, float GateStartRotation, Vector3 AirStartPosition, float AirStartRotation) {
        this.code = code;
        this.elevationFeet = elevation;
        this.GateStartPosition = GateStartPosition;
        this.GateStartRotation = GateStartRotation;
        this.AirStartPosition = AirStartPosition;
        this.AirStartRotation = AirStartRotation;
    }
}

public static class GlobalSettings
{
    /// <summary>
    /// Applied by Init through Application.targetFrameRate.
    /// </summary>
    public static int TARGET_FRAMERATE = 60;

    /* Camera scale factor */
    public static float CAMERA_SCALE = 1.45f;

    /* Quality settings */
    public static MyQualitySettings QUALITY_SETTING = MyQualitySettings.High;

    /* SOUND ON/OFF */
    public static bool SOUND_ON = true;

    /* <INVERTED PITCH ON/OFF */
    public static bool INVERTED_PITCH = true;

    /* BLUETOOTH JOYSTICK ON/OFF */
    public static bool BLUETOOTH_JOYSTICK_ENABLED = false;

    /* TILT CONTROLS ON/OFF */
    public static bool TILT_CONTROLS_ENABLED = false;

    /* Start mode */
    public static StartMode START_MODE = StartMode.Air;

    /* SELECTED AIRCRAFT TYPE */
    public static AircraftType SELECTED_AIRCRAFT_TYPE = AircraftType.A320;

    /* DAY NIGHT */
    public static string DAY_NIGHT = "NIGHT";

    /* SELECTED LOCATION CODE */
    public static LocationCode SELECTED_LOCATION = LocationCode.LGAV;

    /// <summary>
    /// Each entry gives the code, elevation in feet, gate position and yaw, then mid-air position
    /// and yaw.
    /// </summary>
    public static Airport LGAV = new Airport("LGAV", 354, new Vector3(350.6f, 109.22f, 230f), -54.0f, new Vector3(-2506, 559.22f, -4666), 33);
    public static Airport EGCC = new Airport("EGCC", 215, new Vector3(187, 72.0f, 455f), 78f, new Vector3(3831, 450f, 3072), -130);
    public static Airport OMDB = new Airport("OMDB", 58, new Vector3(1592, 20f, 1974), 214f, new Vector3(-5795, 600, 7000), -240);
    public static Airport EDDF = new Airport("EDDF", 365, new Vector3(722, 125f, 1273), -69f, new Vector3(6217, 650, 2861), -108);

    public static Airport getAirportFromScene(string sceneName) {
        // The tutorial and multiplayer scenes reuse the LGAV spawn points. An unmapped scene returns
        // null, which makes the initAir and initGate dereferences throw.
        if (sceneName == "SceneAthens" || sceneName == "SceneTutorial" || sceneName == "SceneMultiplayer") {
            return LGAV;
        } else if (sceneName == "SceneManchester") {
            return EGCC;
        } else if (sceneName == "SceneDubai") {
            return OMDB;
        } else if (sceneName == "SceneFrankfurt") {
            return EDDF;
        }

        Debug.Log("To scene name: " + sceneName + "  den exei adistoixithei se aerodromio!");
        return null;
    }

    #region SETTERS FOR ENUMS
    public static void StartAtGate() {
        START_MODE = StartMode.Gate;
    }

    public static void StartMidAir() {
        START_MODE = StartMode.Air;
    }

    public static void ModeMultiplayer() {
        START_MODE = StartMode.MultiPlayer;
    }

    /// <summary>
    /// Any value other than High switches to High, so repeated calls alternate between the two.
    /// </summary>
    public static void Trigger_QualitySetting()
    {
        if (QUALITY_SETTING == MyQualitySettings.High)
        {
            QUALITY_SETTING = MyQualitySettings.Low;
        }
        else
        {
            QUALITY_SETTING = MyQualitySettings.High;
        }
    }

    public static void TriggerSound()
    {
        SOUND_ON = !SOUND_ON;
    }

    public static void TriggerBluetoothJoystick() {
        BLUETOOTH_JOYSTICK_ENABLED = !BLUETOOTH_JOYSTICK_ENABLED;
    }

    public static void TriggerInvertPitch() {
        INVERTED_PITCH = !INVERTED_PITCH;
    }

    public static void TriggeControls()
    {
        TILT_CONTROLS_ENABLED = !TILT_CONTROLS_ENABLED;
    }

    public static void setAircraftType_A320() {
        SELECTED_AIRCRAFT_TYPE = AircraftType.A320;
    }

    public static void setAircraftType_B737() {
        SELECTED_AIRCRAFT_TYPE = AircraftType.B737;
    }

    public static void setLocationTo(LocationCode code) {
        SELECTED_LOCATION = code;
    }
    /// <summary>
    /// DAY_NIGHT holds one of the two literals set by these methods, with NIGHT as its default.
    /// </summary>
    public static void setTime_Day() {
        DAY_NIGHT = "DAY";
    }

    public static void setTime_Night() {
        DAY_NIGHT = "NIGHT";
    }
    #endregion
}
