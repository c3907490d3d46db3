/*
 * Drives engine audio from normalized thrust each frame. Pitch and volume on one source ease
 * toward per-band targets. A second source is shared by the spool-up, reverse thrust, engine start
 * and engine shutdown sounds, so each new one replaces the last. Flags set in Update and cleared
 * by delayed Invoke calls stop the spool-up and reverse sounds from retriggering every frame.
 */
using UnityEngine;

public class EngineThrustSound : MonoBehaviour
{
	private float thrust;

	private AudioSource AudioSource_Max;

	private AudioSource AudioSource_Secondary;

	public AudioClip spoolUpMaxThrust;

	public AudioClip midThrust;

	public AudioClip reverseThrust;

	public AudioClip EngineStart;

	public AudioClip EngineShut;

	private int CrossFade_Threshold_1 = 30;

	private int CrossFade_Threshold_2 = 83;

	private bool spoolUp_State = false;

	private bool midThrust_State = false;

	private bool FADE_PERIOD = false;

	private bool reverseThrust_soundPlaying = false;
	
	private Aerodynamics aerodynamicsScript;
	
	private ENG_handler ENG_script;
	


	/// <summary>
	/// Both sources start playing silently here, so Update only has to adjust volume and pitch.
	/// </summary>
	private void Start()
	{
		ENG_script = GameObject.Find("ENG").GetComponent<ENG_handler>();

		AudioSource_Max = GameObject.Find("AudioSource_Max").GetComponent<AudioSource>();	
		AudioSource_Secondary = GameObject.Find("AudioSource_Secondary").GetComponent<AudioSource>();
		aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();

		AudioSource_Max.Play();
		AudioSource_Secondary.Play();

		AudioSource_Max.volume = 0f;
		AudioSource_Secondary.volume = 0f;
	}

	void Update()
	{
		if (ENG_script.ENG)
		{
			thrust = aerodynamicsScript.getCurrentThrustNormalized() * 100;

			if (thrust > 80)
			{
				if (AudioSource_Max.pitch < 1)
				{
					// Pitch climbs 1/16 per second toward 1. The check comes before the add, so
					// pitch can end slightly above 1.
					AudioSource_Max.pitch = AudioSource_Max.pitch + Time.deltaTime / 16;
				}

				// Spool-up fires only on entering this band after at least one engine-on frame in
				// a lower band, since only those bands set midThrust_State.
				if (!spoolUp_State && midThrust_State)
				{
					Debug.Log("SPOOL UP");
					AudioSource_Secondary.clip = spoolUpMaxThrust;
					AudioSource_Secondary.volume = 0.7f;
					AudioSource_Secondary.Play();
					spoolUp_State = true;
					FADE_PERIOD = true;
					midThrust_State = false;

					// After 3 seconds, PlayMaxThrust silences the spool-up and restarts the fade.
					Invoke("PlayMaxThrust", 3f);
				}

				if (FADE_PERIOD)
				{
					if (AudioSource_Max.pitch < 1)
					{
						AudioSource_Max.pitch = AudioSource_Max.pitch + Time.deltaTime / 6;
					}

					if (AudioSource_Max.volume < 1)
					{
						// Volume rises 1/3 per second, so going from 0 to 1 takes about 3 seconds.
						// Reaching 1 ends the fade period.
						AudioSource_Max.volume = AudioSource_Max.volume + Time.deltaTime / 3;
					}
					else
					{
						FADE_PERIOD = false;
					}
				}
			}
			else if (thrust > 70)
			{
				// Pitch drifts toward 0.92 at 1/20 per second, e.g. from 1.0 it takes about 1.6
				// seconds.
				if (AudioSource_Max.pitch > 0.92f)
				{
					AudioSource_Max.pitch = AudioSource_Max.pitch - Time.deltaTime / 20;
				}
				else if (AudioSource_Max.pitch < 0.92f)
				{
					AudioSource_Max.pitch = AudioSource_Max.pitch + Time.deltaTime / 20;
				}

				if (AudioSource_Max.volume < 1)
				{
					AudioSource_Max.volume = AudioSource_Max.volume + Time.deltaTime / 3;
				}

				midThrust_State = true;
			}
			else if (thrust > 49)
			{
				if (AudioSource_Max.pitch > 0.88)
				{
					AudioSource_Max.pitch = AudioSource_Max.pitch - Time.deltaTime / 20;
				}
				else if (AudioSource_Max.pitch < 0.88)
				{
					AudioSource_Max.pitch = AudioSource_Max.pitch + Time.deltaTime / 20;
				}

				if (AudioSource_Max.volume < 1)
				{
					AudioSource_Max.volume = AudioSource_Max.volume + Time.deltaTime / 3;
				}

				midThrust_State = true;
			}
			else
			{
				if (AudioSource_Max.volume > 0)
				{
					// At about 49% thrust or less, the sound fades out at 1/6 per second, about 6
					// seconds from full, and pitch sinks toward 0.8.
					AudioSource_Max.volume = AudioSource_Max.volume - Time.deltaTime / 6;
				}

				if (AudioSource_Max.pitch > 0.8f)
				{
					AudioSource_Max.pitch = AudioSource_Max.pitch - Time.deltaTime / 20;
				}

				midThrust_State = true;
			}
		}
		else
		{
			AudioSource_Max.volume = 0;
		}

		// Runs whether or not the engine flag is set. The playing flag blocks a restart until
		// stopReverseThrust clears it 17 seconds later.
		if (aerodynamicsScript.reverseThrust && !reverseThrust_soundPlaying)
        {
			AudioSource_Secondary.clip = reverseThrust;
			AudioSource_Secondary.volume = 1f;
			AudioSource_Secondary.Play();
			AudioSource_Secondary.loop = false;

			reverseThrust_soundPlaying = true;
			Invoke("stopReverseThrust", 17f);
        }
	}

	public void playEngineStart()
	{
		AudioSource_Secondary.clip = EngineStart;
		AudioSource_Secondary.volume = 1f;
		AudioSource_Secondary.Play();
		AudioSource_Secondary.loop = false;
	}

	public void playEngineShut()
	{
		AudioSource_Secondary.clip = EngineShut;
		AudioSource_Secondary.volume = 1f;
		AudioSource_Secondary.Play();
		AudioSource_Secondary.loop = false;
	}

	private void stopReverseThrust()
    {
		reverseThrust_soundPlaying = false;
		AudioSource_Secondary.volume = AudioSource_Secondary.volume;
	}

	float myNormalize01(float x, int min, int max)
	{
		return (x - min) / (max - min);
	}

	void PlayMaxThrust()
	{
		spoolUp_State = false;
		AudioSource_Secondary.volume = 0f;
		FADE_PERIOD = true;
	}
}
