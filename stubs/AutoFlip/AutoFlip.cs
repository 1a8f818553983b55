// Stand-in for the page-flipping book's AutoFlip component: FlipRightPage turns the right-hand
// page over PageFlipTime seconds; isFlipping stays true meanwhile.
using UnityEngine;

public class AutoFlip : MonoBehaviour
{
    public float PageFlipTime = 1f;
    public bool isFlipping;

    float fliptime;

    public void FlipRightPage()
    {
        if (isFlipping) return;
        isFlipping = true;
        fliptime = 0f;
    }

    void Update()
    {
        if (!isFlipping) return;
        fliptime += Time.deltaTime;
        if (fliptime >= PageFlipTime) isFlipping = false;
    }
}
