// A die that favours the sides rolled least: side i has weight 1 / (1 + rolls of i), so a side
// that came up often becomes less likely. MG_L24_FLIES picks the path of the next fly with it.
using UnityEngine;

namespace Game
{
    public class LoadedDie
    {
        private int[] rolls;

        public LoadedDie(int sides)
        {
            rolls = new int[sides];
        }

        public int NextValue()
        {
            float total = 0f;
            for (int i = 0; i < rolls.Length; i++)
                total += 1f / (1 + rolls[i]);

            float r = Random.value * total;
            int side = rolls.Length - 1;
            for (int i = 0; i < rolls.Length; i++)
            {
                r -= 1f / (1 + rolls[i]);
                if (r < 0f)
                {
                    side = i;
                    break;
                }
            }

            rolls[side]++;
            return side;
        }
    }
}
