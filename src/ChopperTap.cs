/*
 * Marks the tapper busy, then runs the C5 L09 chop action as a coroutine on Level.
 */
using UnityEngine;

public class ChopperTap : MonoBehaviour
{
    public Game.Tapper tapper;
    public Mover mKnife;

    public void Chop()
    {
        tapper.busy = true;
        Game.Level.Instance.StartCoroutine(Game.Actions.SpecialAction_C5_L09_DoChop(tapper));
    }
}
