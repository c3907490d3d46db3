/*
 * Plays cockpit switch, bell, gear and flap sounds on one shared source, so each call cuts off
 * whatever was playing. It also sets the wheel-roll volume from ground speed.
 */
using UnityEngine;

public class cockpit_sounds : MonoBehaviour
{
	private AudioSource sound;

	public AudioClip AutoPilot;

	public AudioClip CabinBell;

	public AudioClip Gear;

	public AudioClip Click;

	public AudioClip RotarySwitch;

	public AudioClip Flaps;

	private bool FlapSafetyPeriod = false;

	private int FlapSafetyTime = 8;

	public AudioSource RollAudioSource;

	private Aerodynamics aerodynamicsScript;

	private void Start()
	{
		sound = GetComponent<AudioSource>();
		aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();

		// Overwrites any source assigned in the Inspector with the one found by name.
		RollAudioSource = GameObject.Find("Ground Wheels Roll").GetComponent<AudioSource>();
	}

	public void playAutoPilotSound()
	{
		sound.clip = AutoPilot;
		sound.loop = false;
		sound.volume = 1.0f;
		sound.Play();
	}

	public void playCabinBellSound()
	{
		sound.clip = CabinBell;
		sound.loop = false;
		sound.volume = 1.0f;
		sound.Play();
	}

	public void playClickSound()
	{
		try
		{
			sound.clip = Click;
			sound.loop = false;
			sound.volume = 1.0f;
			sound.Play();
		}
		catch (System.Exception e)
		{
			// Any exception, such as one from an unset source, is printed rather than thrown.
			print(e);
		}
	}

	public void playGearSound()
	{
		sound.clip = Gear;
		sound.loop = false;
		sound.volume = 1.0f;
		sound.Play();
	}
	public void playFlapSound()
	{
		// The flap sound is locked for 8 seconds after it starts, so repeated calls in that time
		// are ignored.
		if (!FlapSafetyPeriod)
		{
			FlapSafetyPeriod = true;
			sound.clip = Flaps;
			sound.loop = false;
			sound.volume = 0.2f;
			sound.Play();
			Invoke("ResetFlapSafety", FlapSafetyTime);
		}
	}

	void ResetFlapSafety()
	{
		FlapSafetyPeriod = false;
	}

	public void playSwitchRotationSound()
	{
		sound.clip = RotarySwitch;
		sound.loop = false;
		sound.volume = 1.0f;
		sound.Play();
	}

    private void FixedUpdate()
    {
	    float planeSpeed = aerodynamicsScript.getForwardSpeedKnots();

	    var isTouchingGround = aerodynamicsScript.isPlaneTouchingGround();

	    if (planeSpeed > 5 && isTouchingGround)
	    {
		    // Volume grows linearly with speed, e.g. 0.3 at 6 knots and 1.0 at 20 knots. It is set
		    // in FixedUpdate, so it follows the physics step.
		    RollAudioSource.volume = 0.05f * planeSpeed;
	    }
	    else
	    {
		    RollAudioSource.volume = 0;
	    }
    }
}
