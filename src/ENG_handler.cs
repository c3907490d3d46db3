/*
 * Simulates a single engine's start, running state and shutdown, and exposes EPR, EGT, N1 and ENG
 * as public fields for Avionics to read. triggerEngine either begins a 30 s startup, driven by
 * name-based Invoke calls, or stops a running engine at once. During startup, FixedUpdate ramps
 * the three gauges toward their idle targets and fades the idle loop in. The FORCE methods skip
 * the timing entirely.
 */
using UnityEngine;
using UnityEngine.UI;

public class ENG_handler : MonoBehaviour 
{
    public bool ENG = false;
    bool FADE_PERIOD = false;
    bool ENG_STARTUP_PERIOD = false;
    public AudioClip ENG1_start;
    public AudioClip ENG1_idle;
    public AudioClip ENG1_shutDown;
    AudioSource sound;
    EngineThrustSound EngineThrustSound_Script;

    public float EPR;
    public float EGT;
    public float N1;
    private float EPR_IDLE = 30f;
    private float EGT_IDLE = 535f;
    private float N1_IDLE = 23.4f;
    // Use this for initialization
    void Start()
    {
        sound = GetComponent<AudioSource>();
        EngineThrustSound_Script = GameObject.Find("EngineThrustSound").GetComponent<EngineThrustSound>();
    }

    //triggers engine start and sets indicators. 
    public void triggerEngine()
    {
        
        // While a startup is under way, neither branch matches, so the call is ignored and cannot
        // restart or stop the engine.
        if (ENG == false && ENG_STARTUP_PERIOD == false)
        {
            EngineThrustSound_Script.playEngineStart();
            ENG_STARTUP_PERIOD = true;
            // Invoke refers to the methods by name, so renaming either one breaks these timers
            // without a compile error.
            Invoke("PlayIdleSoundAfterEngStart", 23f);
            Invoke("endStartupPeriod", 30f);
        }
        else if(ENG && ENG_STARTUP_PERIOD == false)
        {
            EngineThrustSound_Script.playEngineShut();
                
            ENG = false;
            EPR = 0;
            N1 = 0;
            EGT = 0;
            // Setting the volume to zero silences the looping idle clip without stopping it.
            sound.volume = 0f;
        }
    }

    //increases speed of needle movement over time and finally flies to idle position. 
    void FixedUpdate()
    {
        if (ENG_STARTUP_PERIOD)
        {
            // With EPR_IDLE 30, EPR climbs 0.02 per fixed step up to 21 and then 0.01 per step up
            // to 30; the check comes before the add, so it can end slightly past the target.
            if (EPR < (0.7 * EPR_IDLE))
            {
                EPR = EPR + 0.02f;
            }
            else if (EPR < EPR_IDLE)
            {
                EPR = EPR + 0.01f;
            }

            if (EGT < (0.5 * EGT_IDLE))
            {
                EGT = 0.04f + EGT + EGT / 200f;
            }
            else if (EGT < EGT_IDLE)
            {
                // The increment shrinks as EGT rises, e.g. 47000 / 300² ≈ 0.52 at 300 but ≈ 0.19
                // at 500, which eases the approach to 535.
                EGT = EGT + 47000f / (EGT * EGT);
            }

            if (N1 < 0.2 * N1_IDLE)
            {
                N1 = N1 + 0.01f;
            }
            else if (N1 < (0.6 * N1_IDLE))
            {
                N1 = N1 + 0.03f;
            }
            else if (N1 < N1_IDLE)
            {
                // Near idle the step is small, e.g. at N1 20 it is (23.4 − 20 + 0.7) / 400 ≈ 0.01.
                N1 = N1 + ((N1_IDLE - N1 + 0.7f) / (N1 * N1));
            }

        }

        //fade between engine start and engine idle sound
        if (FADE_PERIOD == true)
        {
            if (sound.volume <1)
            {
                // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the volume goes
                // from 0 to 1 in about 4 s.
                sound.volume = sound.volume + Time.deltaTime / 4;
            }
            else
            {
                FADE_PERIOD = false;
            }
        }
    }

    void PlayIdleSoundAfterEngStart()
    {
        sound.clip = ENG1_idle;
        sound.loop = true;
        sound.Play();

        sound.volume = 0f;
        FADE_PERIOD = true;
    }

    void endStartupPeriod()
    {
        ENG_STARTUP_PERIOD = false;
        ENG = true;
    }

    public void FORCE_ENGINE_START()
    {
        // This starts the idle fade and sets ENG true immediately, then sets the gauges to fixed
        // values instead of ramping them.
        PlayIdleSoundAfterEngStart();
        endStartupPeriod();
        EPR = 10;
        EGT = 150;
        N1 = 50;
    }

    public void FORCE_ENGINE_SHUT()
    {
        ENG = false;
        // A startup under way is ended, and the idle sound silenced as a normal stop does.
        ENG_STARTUP_PERIOD = false;
        FADE_PERIOD = false;
        // Without cancelling these, a pending endStartupPeriod would later set ENG back to true.
        CancelInvoke("PlayIdleSoundAfterEngStart");
        CancelInvoke("endStartupPeriod");
        sound.volume = 0f;

        EPR = 0;
        EGT = 0;
        N1 = 0;
    }
}
