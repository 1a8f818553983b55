/*
 * Drives a skip-puzzle button: Update fills a shared meter on GC.Instance, and a click while the
 * meter is full spends it and tells Level.Instance to skip.
 */
using UnityEngine;
using UnityEngine.UI;

public class SkipPuzzleButton : MonoBehaviour
{
    public Image imFiller;

    void OnMouseDown()
    {
        if (!Game.GC.Instance.blockUI)
        {
            // Records the press in Level.Instance.msdownlist; the release handlers remove it
            // again.
            Game.Level.Instance.msdownlist.Add(gameObject);
        }
    }

    void OnMouseUp()
    {
        if (!Game.GC.Instance.blockUI)
        {
            Game.Level.Instance.msdownlist.Remove(gameObject);
        }
    }

    void OnMouseUpAsButton()
    {
        if (!Game.GC.Instance.blockUI)
        {
            if (Game.GC.Instance.skippuzzlemeter >= 1f)
            {
                // Empties the meter and refreshes the fill before removing the press and hiding
                // the button.
                Game.GC.Instance.skippuzzlemeter = 0f;
                UpdateState();

                Game.Level.Instance.msdownlist.Remove(gameObject);
                Game.Level.Instance.OnClickedSkipPuzzle();

                gameObject.SetActive(false);
            }
        }
    }

    private const float SAVEPERIOD = 1f;

    private float savetimer = SAVEPERIOD;

    void Update()
    {
        float sm = Game.GC.Instance.skippuzzlemeter;
        if (sm < 1f)
        {
            // Fills by 1/120 per unit of dt, so going from empty to full takes 120 units; the
            // value is clamped at 1.
            Game.GC.Instance.skippuzzlemeter += (1f/120f) * Game.GC.dt;
            Game.GC.Instance.skippuzzlemeter = Mathf.Clamp01(Game.GC.Instance.skippuzzlemeter);

            Game.GC.Instance.MF.BtnSkipPuzzle.UpdateState();

            // Requests a save in the frame the meter becomes full, and otherwise once per
            // SAVEPERIOD while it fills.
            if (sm < 1f && Game.GC.Instance.skippuzzlemeter >= 1f)
            {
                Game.Level.Instance.dosave = true;
            }

            savetimer -= Game.GC.dt;
            if (savetimer <= 0f && Game.GC.Instance.skippuzzlemeter < 1f)
            {
                Game.Level.Instance.dosave = true;
                savetimer = SAVEPERIOD;
            }
        }
    }

    public void UpdateState()
    {
        imFiller.fillAmount = Game.GC.Instance.skippuzzlemeter;
    }
}
