// The hourglass of the collection levels (GC.HG): counts the level's time down with GC.dt and calls
// CB_OnTimeRanOut once when it runs out. Time left at completion wins the level's hourglass.
// Its picture is scene content; Enable/Disable show and hide it.
using UnityEngine;

namespace Game
{
    public class HourGlass : MonoBehaviour
    {
        public delegate void OnTimeRanOut();
        public OnTimeRanOut CB_OnTimeRanOut;

        public float timer;         // time left
        public int phase = -1;      // -1: stopped or ran out, 0: running
        private bool paused = false;

        public void Init()
        {
            timer = 0f;
            phase = -1;
            paused = false;
        }

        public void StartTime(float seconds)
        {
            timer = seconds;
            paused = false;
            phase = 0;
        }

        public void StopTime()
        {
            phase = -1;
        }

        public void PauseTime(bool pause)
        {
            paused = pause;
        }

        public void Enable()
        {
            Show(true);
        }

        public void Disable()
        {
            Show(false);
        }

        void Show(bool on)
        {
            Renderer r = GetComponent<Renderer>();
            if (r != null)
                r.enabled = on;
            foreach (Transform t in transform)
                t.gameObject.SetActive(on);
        }

        void Update()
        {
            if (phase == 0 && !paused)
            {
                timer -= GC.dt;
                if (timer <= 0f)
                {
                    timer = 0f;
                    phase = -1;
                    if (CB_OnTimeRanOut != null)
                        CB_OnTimeRanOut();
                }
            }
        }
    }
}
