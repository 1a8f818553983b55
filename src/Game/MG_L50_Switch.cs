/*
 * Opens the linked door while a collider is inside this switch's trigger, playing the press sound
 * on each entry and closing the door on each exit.
 */
using UnityEngine;

namespace Game
{
    public class MG_L50_Switch : MonoBehaviour
    {
        public MG_L50_Door Door;

        private void OnTriggerEnter2D(Collider2D collision)
        {
            GC.Instance.SfxPlay(SND.SFX_L50_SWITCHPRESSED, false, 1f, true);
            Door.Open();
        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            Door.Close();
        }
    }
}
