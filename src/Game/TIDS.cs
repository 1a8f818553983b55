// Level numbers for LocDet's per-level switches (case labels of GC.curlevel): TID_Lnn is level nn.
namespace Game
{
    /// <summary>
    /// Names the level numbers used as case labels; each value is the number in its own suffix,
    /// running from 1 to 60 with gaps, and a number without a constant here has no name to switch
    /// on.
    /// </summary>
    public static class TIDS
    {
        /// <summary>
        /// As const ints these are compiled into each switch as literal case labels, so changing a
        /// value changes every switch that uses it.
        /// </summary>
        public const int TID_L1 = 1;
        public const int TID_L3 = 3;
        public const int TID_L4 = 4;
        public const int TID_L5 = 5;
        public const int TID_L6 = 6;
        public const int TID_L8 = 8;
        public const int TID_L9 = 9;
        public const int TID_L10 = 10;
        public const int TID_L11 = 11;
        public const int TID_L12 = 12;
        public const int TID_L13 = 13;
        public const int TID_L14 = 14;
        public const int TID_L17 = 17;
        public const int TID_L23 = 23;
        public const int TID_L25 = 25;
        public const int TID_L31 = 31;
        public const int TID_L32 = 32;
        public const int TID_L33 = 33;
        public const int TID_L34 = 34;
        public const int TID_L35 = 35;
        public const int TID_L36 = 36;
        public const int TID_L39 = 39;
        public const int TID_L40 = 40;
        public const int TID_L42 = 42;
        public const int TID_L46 = 46;
        /// <summary>
        /// Level 47 is the level of the camel race mini-game, MG_L47_CAMELRACE.
        /// </summary>
        public const int TID_L47 = 47;
        public const int TID_L48 = 48;
        public const int TID_L49 = 49;
        public const int TID_L51 = 51;
        public const int TID_L52 = 52;
        public const int TID_L54 = 54;
        public const int TID_L55 = 55;
        public const int TID_L56 = 56;
        public const int TID_L58 = 58;
        public const int TID_L59 = 59;
        public const int TID_L60 = 60;
    }
}
