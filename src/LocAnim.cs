/*
 * Drives one location animation with its sound. Play either starts a state at once or, when
 * occasional is set, runs a coroutine that waits a random pause, plays Default for a random time,
 * sets the stop trigger, waits for the Stopped state and repeats. Enable and Disable show or hide
 * the sprite, optionally fading through fader. Update clears playing once layer 0 leaves Default.
 * An AudioSource is found or added on first use.
 */
using UnityEngine;
using System.Collections;

public class LocAnim : MonoBehaviour
{
	public float minpause = 5f, maxpause = 10f;
	public float minplay = 0.2f, maxplay = 1f;
	public string ID;
	public SpriteRenderer sr;
	public Animator ator;
	public Fader fader;
	public bool Enabled;
	public bool playing;
	public AudioSource AS;

	public bool occasional;
	private float timerpause;
	private float timerplay;
	private IEnumerator playoccasional;
	
	void Update()
	{
		if (playing)
		{
			// A clip that finishes by itself also clears playing here, without Stop being called.
			playing = ator.GetCurrentAnimatorStateInfo(0).IsName("Default");
		}
	}
	
	public void Enable(float fadedur = 0f)
	{
		enable();
		
		if(fadedur > 0f)
			fader.FadeIn(fadedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP);
	}
	
	public void Disable(float fadedur = 0f)
	{
		if(fadedur > 0f)
		{
			fader.FadeOut(fadedur, Fader.FadeMode.FM_LINEAR, Game.SAEB.SAEB_STOP);
			// The extra 0.05 s lets the fade end before disable calls Stop and hides the object.
			this.Invoke("disable", fadedur + 0.05f);
		}
		else
		{
			disable();
		}
	}
	
	public void Play(float fadedur = 0f, string statename = "Default")
	{
		if (occasional)
		{
			if (playoccasional != null)
				StopCoroutine(playoccasional);
			gameObject.SetActive(true);
			playoccasional = PlayOccasional();
			StartCoroutine(playoccasional);
		}
		else
		{
			gameObject.SetActive(true);
			
			// Clears any stop trigger left from an earlier Stop, so it is not applied to this run.
			ator.ResetTrigger("stop");
			
			Enable(fadedur);
			ator.Play(statename);
			playing = true;
			
			EnsureAudioSource();
			if (AS.clip != null)
			{
				AS.Play();
			}
		}
	}

	private IEnumerator PlayOccasional()
	{
		gameObject.SetActive(true);
		
		while (true)
		{
			timerpause = Random.Range(minpause, maxpause);
			yield return new WaitForSeconds(timerpause);
			
			ator.ResetTrigger("stop");
			
			Enable();
			ator.Play("Default");
			playing = true;
			
			EnsureAudioSource();
			if (AS.clip != null) {
				AS.Play();
			}
			
			timerplay = Random.Range(minplay, maxplay);
			yield return new WaitForSeconds(timerplay);
			
			ator.SetTrigger("stop");
			while (!ator.GetCurrentAnimatorStateInfo(0).IsName("Stopped")) {
				yield return null;
			}
		}
	}
	
	public void Stop()
	{
		ator.SetTrigger("stop");
		playing = false;
		
		EnsureAudioSource();
		AS.Stop();

		// Ends the occasional loop; a later Play starts a new one.
		if(playoccasional != null)
			StopCoroutine(playoccasional);
	}
	
	private void enable()
	{
		gameObject.SetActive(true);
		Enabled = true;
		sr.enabled = true;
	}
	
	private void disable()
	{
		Stop();
		Enabled = false;
		sr.enabled = false;
		gameObject.SetActive(false);
	}
	
	public void SetupID() {
		// Keeps the name from its fourth character on; a name shorter than three characters
		// throws.
		ID = name.Substring(3);
	}
	
	public bool IsPlaying()
	{
		return ator.GetCurrentAnimatorStateInfo(0).IsName("Default");
	}
	
	private void EnsureAudioSource() {
		if (AS == null) {
			AS = gameObject.GetComponent<AudioSource>();
			if (AS == null) {
				AS = gameObject.AddComponent<AudioSource>();
				AS.outputAudioMixerGroup = Game.GC.Instance.amgSfx;
            }
		}
	}
}
