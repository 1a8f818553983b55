/*
 * Marks the tapper busy, then runs the spray action as a coroutine on Level.Instance, passing this
 * component.
 */
using UnityEngine;

public class SprayTap : MonoBehaviour
{
    public Game.Tapper tapper;

    public void Spray()
    {
        tapper.busy = true;
        Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C1_L01_DoSpray(this));
    }
}
