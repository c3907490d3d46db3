/*
 * Plays altitude callouts on approach. Start reads the airport elevation from the active scene, so
 * heights are measured above the airport. Each frame Update counts a timer down. While GameState's
 * LANDING_INHIB flag is set, the timer has fallen below 0.1 and the aircraft is less than 1500 ft
 * above the airport, it checks whether the height lies within 5 ft of a callout height and plays
 * the matching clip. Each play_ method except play_gpws_signs restarts the timer, which keeps a
 * callout from repeating on the following frames.
 */
using UnityEngine;
using System.Diagnostics;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class GPWS : MonoBehaviour
{
    AudioSource soundSource;
    public AudioClip gpws1000;
    public AudioClip gpws500;
    public AudioClip gpws400;
    public AudioClip gpws300;
    public AudioClip gpws200;
    public AudioClip gpws100;
    public AudioClip gpws50;
    public AudioClip gpws40;
    public AudioClip gpws20;
    public AudioClip gpws_signs;

    /// <summary>
    /// Public, but overwritten in Start with the elevation of the airport for the current scene.
    /// </summary>
    public int AirportElevationFeet;

    Aerodynamics aerodynamicsScript;
    GameState aircraftStateScript;

    /// <summary>
    /// Starts at 0, so the first callout can play without any wait.
    /// </summary>
    private float timer;


    // Use this for initialization
    void Start()
    {
        soundSource = GetComponent<AudioSource>();
        soundSource.loop = false;
        soundSource.volume = 1f;
        soundSource.playOnAwake = false;

        string activeSceneName = SceneManager.GetActiveScene().name;
        AirportElevationFeet = GlobalSettings.getAirportFromScene(activeSceneName).elevationFeet;

        aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();
        aircraftStateScript = FindObjectOfType<GameState>();

        UnityEngine.Debug.Log("--> current airport elevation: " + AirportElevationFeet);
    }

    void play_gpws1000()
    {
        soundSource.clip = gpws1000;
        soundSource.Play();

        startTimer();
    }

    void play_gpws500()
    {
        soundSource.clip = gpws500;
        soundSource.Play();

        startTimer();   
    }
    void play_gpws400()
    {
        soundSource.clip = gpws400;
        soundSource.Play();

        startTimer();
    }

    void play_gpws300()
    {
        soundSource.clip = gpws300;
        soundSource.Play();
        startTimer();
    }

    void play_gpws200()
    {
        soundSource.clip = gpws200;
        soundSource.Play();
        startTimer();
    }

    void play_gpws100()
    {
        soundSource.clip = gpws100;
        soundSource.Play();

        startTimer();
    }

    void play_gpws50()
    {
        soundSource.clip = gpws50;
        soundSource.Play();

        startTimer();
    }

    void play_gpws40()
    {
        soundSource.clip = gpws40;
        soundSource.Play();

        startTimer();
    }

    void play_gpws20()
    {
        soundSource.clip = gpws20;
        soundSource.Play();

        startTimer();
    }

    
    void play_gpws_signs()
    {
        soundSource.clip = gpws_signs;
        soundSource.Play();
    }

    void startTimer()
    {
        // After a callout, 1.4 s must pass before the next, since Update needs the timer below
        // 0.1; at a 10 ft/s descent, the 10 ft wide window is crossed in about 1 s, so each
        // callout plays once.
        timer = 1.5f;
    }

    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;

        // Callouts play only while LANDING_INHIB is set and the aircraft is below 1500 ft above
        // the airport.
        if (aircraftStateScript.LANDING_INHIB && (timer < 0.1f) && (aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet < 1500f))
        {
            // Each window is ±5 ft (e.g. 395 to 405 ft above the airport) and no two windows
            // overlap, so at most one branch matches and the order of the checks does not change
            // the result.
            if (Mathf.Abs(aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet - 400) < 5)
            {
                play_gpws400();
                ////ground proximity warning
            }
            else if (Mathf.Abs(aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet - 300) < 5)
            {
                play_gpws300();
                ////ground proximity warning                            
            }
            else if (Mathf.Abs(aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet - 250) < 5)
            {
                // Minimums comes from NewSoundEffects rather than this component's AudioSource.
                FindObjectOfType<NewSoundEffects>().playMINIMUMS();
                ////minimums 
            }
            else if (Mathf.Abs(aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet - 200) < 5)
            {
                play_gpws200();
                ////ground proximity warning                            
            }
            else if (Mathf.Abs(aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet - 100) < 5)
            {
                play_gpws100();
                ////ground proximity warning                            
            }
            else if (Mathf.Abs(aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet - 50) < 5)
            {
                play_gpws50();
                ////ground proximity warning                            
            }
            else if (Mathf.Abs(aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet - 40) < 5)
            {
                play_gpws40();
                ////ground proximity warning                            
            }
            else if (Mathf.Abs(aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet - 20) < 5)
            {
                play_gpws20();
                ////ground proximity warning                            
            }
            else if (Mathf.Abs(aerodynamicsScript.getAltitudeFeet() - AirportElevationFeet - 500) < 5)
            {
                play_gpws500();
                ////ground proximity warning                            
            }
        }

    }
}
