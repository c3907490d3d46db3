/*
 * Plays a looping rolling sound at a fixed volume of 0.7 while the aircraft is on the ground above
 * 15 knots, and mutes it otherwise. The source keeps playing while muted.
 */
using UnityEngine;

public class ExteriorSoundEffects : MonoBehaviour
{
	public AudioClip Roll;

	public AudioClip WindCockpit;
	public AudioClip Touchdown;
	private AudioSource sound;

	private Aerodynamics aerodynamicsScript;
	
	private void Start()
	{
		aerodynamicsScript = MyUtils.getActiveAircraftGameObject().GetComponent<Aerodynamics>();

		sound = GetComponent<AudioSource>();
		sound.loop = true;
		sound.Play();
	}

	void Update()
	{
		float planeSpeed = aerodynamicsScript.getForwardSpeedKnots();
		
		var isTouchingGround = aerodynamicsScript.isPlaneTouchingGround();

		if (planeSpeed > 15 && isTouchingGround)
		{
			sound.clip = Roll;
			sound.volume = 0.7f;
		}
		else
		{
			sound.volume = 0;
		}
		
	}
}
