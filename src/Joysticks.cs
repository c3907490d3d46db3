/*
 * Connects on-screen controls to the aircraft: sliders for thrust, flaps and spoilers forward
 * their values to the Throttle, Flaps, MovableSurfaces and Aerodynamics scripts, and a joystick
 * zooms the cockpit camera. Start finds every control and script by name or type, so those UI
 * objects must exist when it runs. Each Update also matches the cockpit camera's roll to the
 * aircraft's.
 */
using UnityEngine;

public class Joysticks : MonoBehaviour
{

    protected Joystick SliderCameraZoom;
    private GameObject MainCamera;
    private Camera mainCamera;
    private Transform activeAircraft;
    Throttle throttleScript;
    Flaps flapsScript;
    Aerodynamics Aerodynamics;
    MovableSurfaces movableSurfaces;
    UnityEngine.UI.Slider FlapSlider, ThrustSlider, ThrustSlider2, SpoilersSlider;

    Gyroscope m_Gyro;

    // Start is called before the first frame update
    void Start()
    {
        SliderCameraZoom = GameObject.Find("Fixed Cam Slider").GetComponent<Joystick>();

        ThrustSlider = GameObject.Find("ThrustSlider").GetComponent<UnityEngine.UI.Slider>();
        ThrustSlider2 = GameObject.Find("ThrustSlider2").GetComponent<UnityEngine.UI.Slider>();
        FlapSlider = GameObject.Find("FlapSlider").GetComponent<UnityEngine.UI.Slider>();
        SpoilersSlider = GameObject.Find("SpoilersSlider").GetComponent<UnityEngine.UI.Slider>();

        activeAircraft = MyUtils.getActiveAircraftGameObject().GetComponent<Transform>();
        throttleScript = FindObjectOfType<Throttle>();
        flapsScript = FindObjectOfType<Flaps>();
        this.Aerodynamics = FindObjectOfType<Aerodynamics>();
        movableSurfaces = FindObjectOfType<MovableSurfaces>();
        MainCamera = GameObject.Find("Main Camera Cockpit");
        mainCamera = MainCamera.GetComponent<Camera>();

        m_Gyro = UnityEngine.Input.gyro;
        m_Gyro.enabled = true;
    }

    void Update()
    {
        // Keeps the camera's pitch and yaw and copies only the aircraft's z euler angle.
        MainCamera.transform.eulerAngles = new Vector3(MainCamera.transform.eulerAngles.x, MainCamera.transform.eulerAngles.y, activeAircraft.eulerAngles.z);

        // Pulling the joystick down widens the field of view and pushing it up narrows it; the 80
        // and 40 bounds are checked before each step, so e.g. 79.5 with input -0.8 ends at 80.3.
        if (SliderCameraZoom.Vertical < 0)
        {
            if (mainCamera.fieldOfView < 80)
            {
                mainCamera.fieldOfView -= SliderCameraZoom.Vertical;
            }
        }
        else if (SliderCameraZoom.Vertical > 0)
        {
            if (mainCamera.fieldOfView > 40)
            {
                mainCamera.fieldOfView -= SliderCameraZoom.Vertical;
            }
        }

    }

    /// <summary>
    /// The two thrust sliders mirror each other, so either one sets the same thrust.
    /// </summary>
    public void OnThrustChange() {
        throttleScript.setThrust(ThrustSlider.value);
        ThrustSlider2.value = ThrustSlider.value;
    }

    public void OnThrustChange2()
    {
        throttleScript.setThrust(ThrustSlider2.value);
        ThrustSlider.value = ThrustSlider2.value;
    }

    public void OnFlapChange()
    {
        // Flaps take whole positions, e.g. a slider value of 2.6 becomes 3.
        flapsScript.setFlaps(Mathf.RoundToInt(FlapSlider.value));
    }

    public void OnSpoilersChange()
    {
        // The same value drives the visible surfaces, the spoiler aerodynamics and the speed
        // brake.
        movableSurfaces.SetSpoilers(SpoilersSlider.value);
        Aerodynamics.SetSpoilers(SpoilersSlider.value);
        Aerodynamics.setSpeedBrakeByTouch(SpoilersSlider.value);
    }
}
