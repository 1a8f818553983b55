/*
 * Holds a CLevel reference, a CLO prefab and a string-keyed CLO dictionary.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public class CLevelImporter : MonoBehaviour
    {
        public CLevel cL;
        public CLO refCLO;

        public Dictionary<string, CLO> CLOs = new();
    }
}
