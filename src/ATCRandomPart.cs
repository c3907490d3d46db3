/*
 * Starts looping air traffic control audio at a random point when the scene starts. The scene name
 * picks the source and clip, and the start menu keeps its own source's existing clip.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ATCRandomPart : MonoBehaviour
{
	public AudioClip ATC_LGAV;

	public AudioClip ATC_KSFO;

	private AudioSource activeATCSource;

	private void Start()
	{
		if (SceneManager.GetActiveScene().name == "SceneAthens")
		{
			activeATCSource = GameObject.Find("ATC").GetComponent<AudioSource>();
			activeATCSource.clip = ATC_LGAV;
		}
		else if(SceneManager.GetActiveScene().name == "SceneStartMenu")
		{
			activeATCSource = this.GetComponent<AudioSource>();
		}
		else
		{
			activeATCSource = GameObject.Find("ATC").GetComponent<AudioSource>();
			activeATCSource.clip = ATC_KSFO;
		}

		// The offset falls between 20% and 70% of the clip's length, e.g. 10 to 35 seconds for a
		// 50-second clip.
		float minimum = (float)(activeATCSource.clip.length * 0.2);
		float maximum = (float)(activeATCSource.clip.length * 0.7);

		float RandomPart = Random.Range(minimum, maximum);

		activeATCSource.Play();
		activeATCSource.loop = true;

		activeATCSource.time = RandomPart;
	}
}
