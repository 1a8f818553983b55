using UnityEngine;

namespace Game
{
    public static partial class Actions
    {
        public struct ActionPair
        {
            public int L;								// path code - 1 for CUST path, 2 for PERCON path, 3 for OCCAS path
            public string IO;							// icon resource name
            public string LD;							// level data file name

            public ActionPair(int l, string io, string ld)
            {
                L = l;
                IO = io;
                LD = ld;
            }
        }
    }
}
