using UnityEngine;

namespace Game
{
    public static partial class Actions
    {
        public struct ActionPair
        {
            public int L;								// level number
            public string IO;							// inventory object ID
            public string LD;							// location detail ID

            public ActionPair(int l, string io, string ld)
            {
                L = l;
                IO = io;
                LD = ld;
            }
        }
    }
}
