// Stand-in for the page-flipping book's AutoFlip component: FlipRightPage turns the right-hand
// page over PageFlipTime seconds; isFlipping stays true meanwhile and currentPage then moves on
// by one spread (two pages).
using UnityEngine;

public class AutoFlip : MonoBehaviour
{
    public float PageFlipTime = 1f;
    public bool isFlipping;
    public int currentPage;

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
        if (fliptime >= PageFlipTime) {
            isFlipping = false;
            currentPage += 2;
        }
    }
}
