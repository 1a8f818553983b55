/*
 * Wraps one AudioSource with a linear volume fade and unregisters itself from its SoundController
 * when destroyed. Fade starts a ramp that Update advances by Time.deltaTime until the duration
 * passes; it then snaps to the end volume and stops the source if asked.
 */
using UnityEngine;

public class Sound : MonoBehaviour
{
    public struct FadeStruct
    {
        public float start;
        public float end;
        public float dur;
        public float curtime;
        public float dv;
        public bool stop;

        public bool active;

        public FadeStruct(float s, float e, float d, bool st)
        {
            start = s;
            end = e;
            dur = d;
            stop = st;
            curtime = 0f;

            // Volume change per second: a fade from 0 to 1 over 2 s gives dv = 0.5.
            dv = (end - start) / dur;

            active = false;
        }
    }


    public FadeStruct fs;

    public SoundController sctrl;

    public AudioSource asrc;

    public Game.SND sind;

    public bool destroyonfinish = true;

    public void Fade(float s, float e, float d, bool st)
    {
        // The volume jumps to the start value at once.
        fs = new FadeStruct(s, e, d, st);
        fs.active = true;

        asrc.volume = s;
    }

    public void StopFade()
    {
        asrc.volume = fs.end;
        if (fs.stop)
        {
            asrc.Stop();
        }

        fs.active = false;
    }

    public bool isPlaying()
    {
        return asrc.isPlaying;
    }

    public void Update()
    {
        if (fs.active)
        {
            fs.curtime += Time.deltaTime;
            if (fs.curtime > fs.dur)
            {
                asrc.volume = fs.end;
                if (fs.stop)
                {
                    asrc.Stop();
                }

                fs.active = false;
            }
            else
            {
                asrc.volume += fs.dv * Time.deltaTime;
            }
        }
    }

    void OnDestroy()
    {
        if (asrc.clip != null)
        {
            asrc.clip.UnloadAudioData();
            asrc.clip = null;
        }
        // Lets the controller drop this entry from its dictionary.
        sctrl.Close(sind);
    }
}
