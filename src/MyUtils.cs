/*
 * Static helpers for accelerometer calibration kept in a shared static matrix, a tag lookup for
 * the current aircraft, and the player's XP stored in PlayerPrefs. calibrateAccelerometer must run
 * before getAccelerometer can return corrected readings.
 */
using UnityEngine;

public static class MyUtils
{

    private static Vector3 wantedDeadZone = Vector3.zero;
    private static Matrix4x4 calibrationMatrix;

    public static Vector3 getAccelerometer(Vector3 accelerator)
    {

        return calibrationMatrix.MultiplyVector(accelerator);
    }

    public static void calibrateAccelerometer()
    {
        wantedDeadZone = Input.acceleration;
        // The inverse of the rotation that takes (0,0,-1) to the current tilt maps that tilt back
        // onto (0,0,-1), so later readings are measured from it.
        Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, -1.0f), wantedDeadZone);
        //Create identity matrix ans rotate it to represent the calibration data 
        calibrationMatrix = Matrix4x4.TRS(Vector3.zero, rotateQuaternion, new Vector3(1.0f, 1.0f, 1.0f)).inverse;
    }


    // Get current aircraft's game object (useful for single + multiplayer mode)
    public static GameObject getActiveAircraftGameObject()
    {
        if(GlobalSettings.START_MODE != StartMode.MultiPlayer)
             return GameObject.FindWithTag("ActiveAircraft");
        else
            return GameObject.FindWithTag("MultiplayerAircraft");
    }



    public static int getPlayerXP() {
        return PlayerPrefs.GetInt("playerXP");
    }

    public static void setPlayerXP(int amount) {
        PlayerPrefs.SetInt("playerXP", amount);
    }

}
