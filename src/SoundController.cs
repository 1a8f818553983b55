using UnityEngine;
using UnityEngine.Audio;
using System.Collections.Generic;

public class SoundController : MonoBehaviour
{
    public Dictionary<Game.SND, Sound> Sounds;
    private List<Game.SND> killlist;
    private List<Game.SND> pausedlist;

    public int priority;

    public float Volume;

    public AudioMixerGroup amg;

    void Awake()
    {
        Sounds = new Dictionary<Game.SND, Sound>();
        killlist = new List<Game.SND>();
        pausedlist = new List<Game.SND>();
    }

    /// <summary>
    /// Play a sound and destroy it when finished (GCable)
    /// </summary>
    /// <param name="snd">Sound name in "SND" enum</param>
    /// <param name="loop">Whether the Sound is looping or not</param>
    /// <param name="volume">Sound volume (0.0 to 1.0)</param>
    /// 
    public void Play(Game.SND snd, bool loop, float volume, bool destroy = true)
    {
        if (Sounds.ContainsKey(snd))
        {
            Sounds[snd].asrc.Stop();
            Sounds[snd].fs.active = false;
            SetDestroy(snd, destroy);

            Sounds[snd].asrc.volume = volume;
            Sounds[snd].asrc.priority = priority;
            Sounds[snd].asrc.loop = loop;
            Sounds[snd].asrc.Play();
        }
        else
        {
            Sound csound = new GameObject().AddComponent<Sound>();
            if (csound != null)
            {
                AudioSource sound = csound.gameObject.AddComponent<AudioSource>();

                csound.asrc = sound;
                csound.sctrl = this;
                csound.sind = snd;

                sound.clip = Game.SoundDB.Instance.Clips[snd];

                csound.name = sound.clip.name;

                sound.outputAudioMixerGroup = amg;

                sound.priority = priority;
                sound.volume = volume;
                sound.loop = loop;

                Sounds.Add(snd, csound);
                SetDestroy(snd, destroy);

                sound.Stop();
                sound.Play();

                if (!destroy)
                {
                    DontDestroyOnLoad(csound);
                }
            }
        }
    }

    public void Pause(Game.SND snd, bool pause)
    {
        if (Sounds.ContainsKey(snd))
        {
            if (pause)
            {
                Sounds[snd].asrc.Pause();
            }
            else
            {
                Sounds[snd].asrc.Play();
            }
        }
    }

    /// <summary>
    /// Stops sound output
    /// </summary>
    /// <param name="snd">Sound name in "SND" enum</param>
    /// 
    public void Stop(Game.SND snd)
    {
        if (Sounds.ContainsKey(snd))
        {
            Sounds[snd].asrc.Stop();
        }
    }

    /// <summary>
    /// Sets volume for playing sound
    /// </summary>
    /// <param name="snd">Sound name in "SND" enum</param>
    /// <param name="volume">Volume (in 0.0f to 1.0f)</param>
    /// 
    public void SetVolume(Game.SND snd, float volume)
    {
        if (Sounds.ContainsKey(snd))
        {
            Sounds[snd].asrc.volume = volume;
        }
    }

    public float GetVolume(Game.SND snd)
    {
        if (Sounds.ContainsKey(snd))
        {
            return Sounds[snd].asrc.volume;
        }
        else
        {
            return -1f;
        }
    }

    /// <summary>
    /// Close sound (also stops it if playing)
    /// </summary>
    /// <param name="snd">Sound name in "SND" enum</param>
    /// 
    public void Close(Game.SND snd)
    {
        if (Sounds.ContainsKey(snd))
        {
            Sounds[snd].asrc.Stop();
            GameObject go = Sounds[snd].gameObject;
            Sounds.Remove(snd);
            Destroy(go);
        }
    }

    public void CloseAll()
    {
        foreach (KeyValuePair<Game.SND, Sound> kvp in Sounds)
        {
            killlist.Add(kvp.Key);
        }
        foreach (Game.SND snd in killlist)
        {
            Close(snd);
        }
        killlist.Clear();
    }

    /// <summary>
    /// Checks if a sound is still playing
    /// </summary>
    /// <param name="snd">Sound name in "SND" enum</param>
    /// 
    public bool isPlaying(Game.SND snd)
    {
        if (Sounds.ContainsKey(snd))
        {
            return Sounds[snd].asrc.isPlaying;
        }
        return false;
    }

    /// <summary>
    /// Fade a playing sound
    /// </summary>
    /// <param name="snd">Sound name in "SND" enum</param>
    /// <param name="start">Starting volume</param>
    /// <param name="end">Ending volume</param>
    /// <param name="dur">Fading Duration</param>
    /// <param name="stop">Whether to stop or not after fading ends</param>
    /// 
    public void Fade(Game.SND snd, float start, float end, float dur, bool stop)
    {
        if (Sounds.ContainsKey(snd))
        {
            Sounds[snd].Fade(start, end, dur, stop);
        }
    }

    /// <summary>
    /// FadeIn a playing sound
    /// </summary>
    /// <param name="snd">Sound name in "SND" enum</param>
    /// <param name="dur">Fading Duration</param>
    /// 
    public void FadeIn(Game.SND snd, float dur)
    {
        if (Sounds.ContainsKey(snd))
        {
            Sounds[snd].Fade(Sounds[snd].asrc.volume, Volume, dur, false);
        }
    }

    /// <summary>
    /// FadeOut a playing sound
    /// </summary>
    /// <param name="snd">Sound name in "SND" enum</param>
    /// <param name="dur">Fading Duration</param>
    /// <param name="stop">Whether to stop or not after fading ends</param>
    /// 
    public void FadeOut(Game.SND snd, float dur, bool stop = true)
    {
        if (Sounds.ContainsKey(snd))
        {
            Sounds[snd].Fade(Sounds[snd].asrc.volume, 0f, dur, stop);
        }
    }

    public void SetDestroy(Game.SND snd, bool destroy)
    {
        if (Sounds.ContainsKey(snd))
        {
            Sounds[snd].destroyonfinish = destroy;
        }
    }

    public void Purge()
    {
        foreach (KeyValuePair<Game.SND, Sound> kvp in Sounds)
        {
            if (kvp.Value.destroyonfinish)
            {
                killlist.Add(kvp.Key);
            }
        }

        foreach (Game.SND snd in killlist)
        {
            Close(snd);
        }
        killlist.Clear();
    }

    public void PauseAll(bool pause)
    {
        if (pause)
        {
            foreach (KeyValuePair<Game.SND, Sound> kvp in Sounds)
            {
                if (kvp.Value.asrc == null)
                {
                    Debug.Log("SC_PauseAll(T): AudioSource of Sound " + kvp.Value.name + "is null but the Sound is still in dictionary!");
                }
                else if (kvp.Value.asrc.isPlaying)
                {
                    kvp.Value.asrc.Pause();
                    pausedlist.Add(kvp.Key);
                }
            }
        }
        else
        {
            foreach (Game.SND snd in pausedlist)
            {
                if (!Sounds.ContainsKey(snd))
                {
                    continue;
                }
                if (Sounds[snd].asrc == null)
                {
                    Debug.Log("SC_PauseAll(F): AudioSource of Sound " + Sounds[snd].name + "is null but the Sound is still in dictionary!");
                }
                else
                {
                    Sounds[snd].asrc.Play();
                }
            }
            pausedlist.Clear();
        }
    }

    void Update()
    {
        if (Game.GC.gamepaused)
        {
            return;
        }

        foreach (KeyValuePair<Game.SND, Sound> kvp in Sounds)
        {
            try
            {
                if (kvp.Value.destroyonfinish && !kvp.Value.asrc.isPlaying)
                {
                    killlist.Add(kvp.Key);
                }
            }
            catch
            {
                Debug.LogError(string.Format("Trying to access {0} after it's been destroyed!", kvp.Key.ToString()));
            }
        }

        foreach (Game.SND snd in killlist)
        {
            Close(snd);
        }
        killlist.Clear();
    }

}
