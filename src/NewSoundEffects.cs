/*
 * Plays cockpit callouts on one non-looping source, using safetyTime as a 5-second lock so
 * callouts do not overlap. Once initialization completes, Update raises the gear warning and the
 * V1 call by itself, while the other callouts are public methods for other code to call. Guarded
 * callouts are skipped while the lock is set. The thrust-set and gear callouts always play,
 * cutting off any current clip and restarting the lock.
 */
using UnityEngine;

public class NewSoundEffects : MonoBehaviour
{
    public AudioClip TOOLOW_GEAR;
    public AudioClip V1;
    public AudioClip MINIMUMS;
    public AudioClip callout_GEARUP;
    public AudioClip callout_GEARDOWN;
    public AudioClip callout_THRUSTSET;
    public AudioClip callout_FLAPS2;

    private AudioSource audioSource;
    private GameState gameState;
    private Aerodynamics aerodynamic;
    private LandingGear landingGear;
    private Init init;

    private bool safetyTime = false;
    private readonly int safetyTimeSeconds = 5;

    void Start()
    {
        audioSource = GetComponent<AudioSource>();
        audioSource.loop = false;
        audioSource.volume = 1f;
        audioSource.playOnAwake = false;

        gameState = FindObjectOfType<GameState>();
        aerodynamic = FindObjectOfType<Aerodynamics>();
        landingGear = FindObjectOfType<LandingGear>();
        init = FindObjectOfType<Init>();
    }

    void Update()
    {
        if (!safetyTime && init.INIT_COMPLETED)
        {
            // Because of the else-if, V1 is only checked when the low-altitude gear-up condition
            // is false. The gear warning also needs a descent.
            if (aerodynamic.getAltitudeFeet() < 600 && landingGear.LdgGear_status == "UP")
            {
                if (aerodynamic.getVerticalVelocity() < 0)
                {
                    this.playTOOLOW_GEAR();
                }
            }
            else if (!gameState.LANDING_INHIB && aerodynamic.isPlaneTouchingGround() && aerodynamic.getForwardSpeedKnots() > 120 && aerodynamic.getForwardSpeedKnots() < 125)
            {
                // V1 needs ground contact and a speed strictly between 120 and 125 knots. If the
                // aircraft stays in that window, the call repeats each time the 5-second lock
                // expires.
                this.playV1();
            }
        }

        // Volume is reapplied every frame, so any other change to it lasts at most one frame.
        audioSource.volume = 1f;
    }

    public void playV1()
    {
        if (!safetyTime)
        {
            audioSource.clip = V1;
            audioSource.Play();

            //avoid playing others for n seconds
            safetyTime = true;
            // Invoke takes seconds, so the lock clears 5 seconds after the callout starts.
            Invoke("ResetSafetyTimer", safetyTimeSeconds);
            Debug.Log("------V1");
        }
    }

    public void playTOOLOW_GEAR()
    {
        if (!safetyTime)
        {
            audioSource.clip = TOOLOW_GEAR;
            audioSource.Play();

            //avoid playing others for n seconds
            safetyTime = true;
            Invoke("ResetSafetyTimer", safetyTimeSeconds);
        }
    }

    public void play_THRUSTSET()
    {
        audioSource.clip = callout_THRUSTSET;
        audioSource.Play();

        //avoid playing others for n seconds
        safetyTime = true;
        // Cancelling the pending reset first makes the lock last the full 5 seconds from this
        // callout, rather than ending on an earlier callout's timer.
        CancelInvoke("ResetSafetyTimer");
        Invoke("ResetSafetyTimer", safetyTimeSeconds);
    }

    public void play_GEARUP()
    {
        audioSource.clip = callout_GEARUP;
        audioSource.Play();

        //avoid playing others for n seconds
        safetyTime = true;
        CancelInvoke("ResetSafetyTimer");
        Invoke("ResetSafetyTimer", safetyTimeSeconds);
    }

    public void play_GEARDOWN()
    {
        audioSource.clip = callout_GEARDOWN;
        audioSource.Play();

        //avoid playing others for n seconds
        safetyTime = true;
        CancelInvoke("ResetSafetyTimer");
        Invoke("ResetSafetyTimer", safetyTimeSeconds);
    }

    public void play_FLAPS2()
    {
        if (!safetyTime)
        {
            audioSource.clip = callout_FLAPS2;
            audioSource.Play();

            //avoid playing others for n seconds
            safetyTime = true;
            Invoke("ResetSafetyTimer", safetyTimeSeconds);
        }
    }

    public void playMINIMUMS()
    {
        if (!safetyTime)
        {
            audioSource.clip = MINIMUMS;
            audioSource.Play();

            //avoid playing others for n seconds
            safetyTime = true;
            Invoke("ResetSafetyTimer", safetyTimeSeconds);
            Debug.Log("------MINIMUMS");
        }
    }

    void ResetSafetyTimer()
    {
        safetyTime = false;
    }
}
