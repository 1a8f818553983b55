/*
 * Caches the object's Fader, Mover and SpriteRenderer on Awake and derives an ID from its name.
 */
using UnityEngine;

public class SpecialImg : MonoBehaviour
{
    public string ID;
    public Fader fader;
    public Mover mover;

    public SpriteRenderer sr;

    public void SetupID()
    {
        // Drops the first three characters; names shorter than that throw.
        ID = name.Substring(3);
    }

    void Awake()
    {
        fader = gameObject.GetComponent<Fader>();
        mover = gameObject.GetComponent<Mover>();
        sr = gameObject.GetComponent<SpriteRenderer>();
    }
}
