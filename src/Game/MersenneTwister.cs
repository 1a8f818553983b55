// MT19937 random numbers (GC.MT). Next(max) returns 0..max inclusive.
namespace Game
{
    /// <summary>
    /// Produces MT19937 pseudo-random numbers: the seed constructor fills the 624-word state,
    /// NextUInt rebuilds the whole state once every word has been used and tempers one word per
    /// call, and Next scales that 32-bit value into a range.
    /// </summary>
    public class MersenneTwister
    {
        const int N = 624, M = 397;
        const uint MATRIX_A = 0x9908b0dfu, UPPER_MASK = 0x80000000u, LOWER_MASK = 0x7fffffffu;

        private uint[] mt = new uint[N];
        private int mti;

        public MersenneTwister() : this((uint)System.DateTime.Now.Ticks)
        {
        }

        public MersenneTwister(uint seed)
        {
            mt[0] = seed;
            for (mti = 1; mti < N; mti++)
                mt[mti] = unchecked(1812433253u * (mt[mti - 1] ^ (mt[mti - 1] >> 30)) + (uint)mti);
        }

        public int Next(int max)
        {
            // Scales by (max + 1) / 2^32 and truncates, so with max = 5 the values 0..4294967295
            // map onto 0..5 in six near-equal bands.
            return (int)(NextUInt() * (max + 1.0) / 4294967296.0);
        }

        uint NextUInt()
        {
            uint y;
            // The constructor leaves mti at 624, so the first call rebuilds the state before
            // reading from it.
            if (mti >= N)
            {
                int kk;
                for (kk = 0; kk < N - M; kk++)
                {
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + M] ^ (y >> 1) ^ ((y & 1u) * MATRIX_A);
                }
                for (; kk < N - 1; kk++)
                {
                    y = (mt[kk] & UPPER_MASK) | (mt[kk + 1] & LOWER_MASK);
                    mt[kk] = mt[kk + (M - N)] ^ (y >> 1) ^ ((y & 1u) * MATRIX_A);
                }
                y = (mt[N - 1] & UPPER_MASK) | (mt[0] & LOWER_MASK);
                mt[N - 1] = mt[M - 1] ^ (y >> 1) ^ ((y & 1u) * MATRIX_A);
                mti = 0;
            }

            y = mt[mti++];
            y ^= y >> 11;
            y ^= (y << 7) & 0x9d2c5680u;
            y ^= (y << 15) & 0xefc60000u;
            y ^= y >> 18;
            return y;
        }
    }
}
