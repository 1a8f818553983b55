/*
 * Holds a Level reference, one reference of each piece kind, a location number and extra asset
 * names, plus string-keyed dictionaries for hidden pieces, location images, objects to find,
 * inventory pieces and zooms, each created empty with the component.
 */
using UnityEngine;
using System.Collections.Generic;

namespace Game
{
    public class LevelImporter : MonoBehaviour
    {
        public Level L;
        public PieceHidden refPCH;
        public LocImg refLI;
        public IOToFind refIOTF;
        public PieceInv refPCI;
        public Zoom refZoom;

        public int Loc;
        public string[] AdditionalAssets;

        public Dictionary<string, PieceHidden> PCHs = new Dictionary<string, PieceHidden>();
        public Dictionary<string, LocImg>      LIs = new Dictionary<string, LocImg>();
        public Dictionary<string, IOToFind>    IOTFs = new Dictionary<string, IOToFind>();
        public Dictionary<string, PieceInv>    PCIs = new Dictionary<string, PieceInv>();
        public Dictionary<string, Zoom>        Zooms = new Dictionary<string, Zoom>();
    }
}
