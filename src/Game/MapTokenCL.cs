/*
 * Forwards a click on this map token to the map with its stored ind, unless the map is being
 * dragged.
 */
using UnityEngine;
using FluffyUnderware.Curvy.Controllers;

namespace Game
{
    public class MapTokenCL : MonoBehaviour
    {
        /// <summary>
        /// Reported unchanged on click; not taken from any list.
        /// </summary>
        public int ind;
        public SpriteRenderer srToken;
        public SpriteRenderer srDiamond;
        public SpriteRenderer srHourglass;
        public CircleCollider2D cc2d;
        public FluffyUnderware.Curvy.CurvySpline csPath;

        void OnMouseUpAsButton()
        {
            if(Game.GC.Instance.MapInstance != null && !Game.GC.Instance.MapInstance.mapdrag)
                Game.GC.Instance.MapInstance.OnClickedCLevel(ind);
        }
    }
}
