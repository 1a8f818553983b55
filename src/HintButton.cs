/*
 * The hint button of the frame (MainFrame.BtnHint). imFiller shows how far GC.hintmeter has refilled
 * and goReady shows when a hint can be taken; a click with a full meter asks Level.OnClickedHint.
 * Level shows it (Enable) while a piece is left to find.
 */
using UnityEngine;
using UnityEngine.UI;

public class HintButton : MonoBehaviour
{
    public Image imFiller;
    public GameObject goReady;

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
        if (!Game.GC.Instance.blockUI && Game.GC.Instance.hintmeter >= 1f)
        {
            Game.Level.Instance.msdownlist.Remove(gameObject);
            Game.Level.Instance.OnClickedHint();
        }
    }

    public void UpdateState()
    {
        imFiller.fillAmount = Game.GC.Instance.hintmeter;
        goReady.SetActive(Game.GC.Instance.hintmeter >= 1f);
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
