using UnityEngine;

namespace Game
{
    public class CH_Thug : MonoBehaviour
    {
        public Person person;

        private float timer;
        private int phase = -1;															// -1 deactivated

        private float minwait = 2.0f;
        private float maxwait = 4.0f;
        private float mindur = 0.5f;
        private float maxdur = 1.0f;

        // Use this for initialization
        void Start()
        {

        }

        // Update is called once per frame
        void Update()
        {
            if (phase == 0)
            {
                timer = UnityEngine.Random.Range(minwait, maxwait);			// time till thug takes out card
                phase++;
            }
            else if (phase == 1)
            {
                timer -= GC.dt;
                if (timer <= 0)
                {
                    person.SetPose(Random.Range(2, 4));						// pose with card
                    timer = UnityEngine.Random.Range(mindur, maxdur);		// time till thug cuts his shows show card
                    phase++;
                }
            }
            else if (phase == 2)
            {
                timer -= GC.dt;
                if (timer <= 0)
                {
                    person.SetPose(1);						// dont pose with card
                    phase = 0;
                }
            }
        }

        public void SetPhase(int p)
        {
            phase = p;
        }

    }//class
}//namespace
