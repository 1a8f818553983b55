/*
 * The hint button of the frame (MainFrame.BtnHint). imFiller shows how far GC.hintmeter has refilled;
 * a click asks Level.OnClickedHint, which gives a hint only with a full meter.
 * Level shows it (Enable) while a piece is left to find.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintButton : MonoBehaviour
{
    public Image imFiller;

    void OnMouseDown()
    {
        if (!Game.GC.Instance.blockUI)
        {
            Game.Level.Instance.msdownlist.Add(gameObject);
        }
    }

    void OnMouseUp()
    {
        Game.Level.Instance.msdownlist.Remove(gameObject);
    }

    void OnMouseUpAsButton()
    {
        if (!Game.GC.Instance.blockUI)
        {
            Game.Level.Instance.msdownlist.Remove(gameObject);
            Game.Level.Instance.OnClickedHint();
        }
    }

    public void UpdateState()
    {
        imFiller.fillAmount = Game.GC.Instance.hintmeter;
    }

    public void Enable()
    {
        gameObject.SetActive(true);
    }

    public void Disable()
    {
        gameObject.SetActive(false);
    }
}
