/*
 * Scripts four cutscenes as Unity coroutines: an intro and an outro for each of two levels, each
 * driving two Person objects taken from Persons by key. Each routine waits, sets both persons'
 * pose and termBase, shows or hides them, restarts three scene animations (three of the four
 * routines do), then calls GC.Instance.UnDimGame and polls its fader until done. The rest is a
 * fixed sequence in which every Move is waited out by polling mover.moving each frame, and every
 * Say by polling GC.Instance.lmbpressed before ShutUp. Each routine ends by writing the shared
 * phase field: 99 after an intro and 199 after an outro.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace Game
{
    public partial class Cinematics : MonoBehaviour
    {
        // LEVEL INTRO/OUTRO SCRIPTS

        IEnumerator LevelIntro14()
        {
            // This line runs before the first yield, so index 3 of mapimgon is set in the same
            // frame the coroutine starts, and only this routine writes it. In LevelIntro14 the
            // artist starts hidden and appears partway through, when AS0 is swapped for AS1.
            GC.Instance.mapimgon[3] = true;

            // Both persons are set up after this 0.3 s pause and before UnDimGame is called, so
            // their poses and visibility are in place when the undim begins.
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            // Both persons of a cutscene get the same termBase string, and each routine uses its
            // own string.
            chMorty.termBase = "SB_C2L04I";
            chMorty.Show();

            Person chArtist = Persons["CH_ARTIST"];
            chArtist.SetPose(1);
            chArtist.termBase = "SB_C2L04I";
            // The artist stays hidden until the point further down where AS0 is switched off and
            // AS1 on.
            chArtist.Hide();

            // GameObject.Find returns null when no active object has the given name, so all three
            // scene objects must exist and be active here, or GetComponent throws. Each LocAnim is
            // played with 0f and the Default name.
            GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play(0f, "Default");
            GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play(0f, "Default");
            GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play(0f, "Default");

            // After UnDimGame(0.3f) the loop yields one frame at a time until faderDimGame stops
            // fading, so no movement or dialogue starts while the fade is running.
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;
            yield return new WaitForSeconds(0.1f);

            {
                // Move starts the motion and returns at once. The following loop yields each frame
                // until mover.moving clears, and only then is the pose changed, so the pose swap
                // never happens mid-move.
                chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
                while (chMorty.mover.moving) yield return null;
                chMorty.SetPose(6);

                yield return new WaitForSeconds(0.2f);
                // Each spoken beat is Say(false), then a loop that yields every frame until
                // GC.Instance.lmbpressed reads true, then ShutUp. No beat has a timeout, so the
                // cutscene holds for as long as the flag stays false.
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                // The 0.2 s pause separates one line's ShutUp from the next Say. The next wait
                // loop reads lmbpressed again, so if the flag were still true at that point, the
                // next line would end on its first frame.
                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(7);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();
            }

            yield return new WaitForSeconds(0.2f);
            {
                chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
                while (chMorty.mover.moving) yield return null;
                // AS0 and AS1 are swapped in the same frame that Morty's move ends, and the artist
                // is shown immediately after, before Morty's Teleport and next move.
                AS0.SetActive(false);
                AS1.SetActive(true);

                chArtist.Show();
                chMorty.Teleport();

                chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
                while (chMorty.mover.moving) yield return null;
                chMorty.SetPose(6);

                // These two pose changes run on timers rather than clicks: pose 7 comes 0.8 s
                // after Morty arrives, then pose 1 follows 1.8 s later, just before the next line.
                yield return new WaitForSeconds(0.8f);
                chMorty.SetPose(7);

                yield return new WaitForSeconds(1.8f);
                chMorty.SetPose(1);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(4);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();
            }

            yield return new WaitForSeconds(0.2f);
            {
                // These are two back-to-back moves, and each is awaited, so the second starts only
                // once the first has finished.
                chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
                while (chMorty.mover.moving) yield return null;

                chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
                while (chMorty.mover.moving) yield return null;

                // From here each beat sets the pose of both persons and then one of them speaks.
                // The listener's pose is set as well, so it changes in the same frame the speaker
                // starts.
                chArtist.SetPose(1);
                chMorty.SetPose(4);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(1);

                chArtist.SetPose(3);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chArtist.SetPose(3);
                chMorty.SetPose(15);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chArtist.SetPose(1);
                chMorty.SetPose(16);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(2);
                chArtist.SetPose(1);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(2);
                chArtist.SetPose(2);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chArtist.SetPose(1);
                chMorty.SetPose(14);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chArtist.SetPose(1);
                chMorty.SetPose(6);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(3);
                chArtist.SetPose(4);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chArtist.SetPose(4);
                chMorty.SetPose(7);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(7);
                chArtist.SetPose(1);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(2);
                chArtist.SetPose(4);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(7);
                chArtist.SetPose(2);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chArtist.SetPose(1);
                chMorty.SetPose(3);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(2);
                chArtist.SetPose(3);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(2);
                chArtist.SetPose(2);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();
            }

            yield return new WaitForSeconds(0.2f);
            // Setting phase to 99 is the coroutine's last act, after the final line has been
            // dismissed and a further 0.2 s has passed. Both intros use this value.
            phase = 99;
        }

        /// <summary>
        /// This outro for the same pair shows both persons from the start, and unlike the other
        /// three routines it plays none of the LocAnim objects. Morty speaks with the artist, makes
        /// three moves, speaks again, then fades out during a final move, and the artist has the
        /// last line.
        /// </summary>
        IEnumerator LevelOutro14()
        {
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(5);
            chMorty.termBase = "SB_C2L04O";
            chMorty.Show();

            Person chArtist = Persons["CH_ARTIST"];
            chArtist.SetPose(1);
            chArtist.termBase = "SB_C2L04O";
            chArtist.Show();

            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;

            // The first line begins 0.8 s after the undim, longer than the 0.1 s the intros wait
            // at this point.
            yield return new WaitForSeconds(0.8f);
            {
                chArtist.SetPose(1);
                chMorty.SetPose(5);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chMorty.SetPose(5);
                chArtist.SetPose(4);
                chArtist.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chArtist.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chArtist.SetPose(4);
                chMorty.SetPose(2);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chArtist.SetPose(1);
                chMorty.SetPose(15);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

                yield return new WaitForSeconds(0.2f);
                chArtist.SetPose(1);
                chMorty.SetPose(8);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();
            }

            yield return new WaitForSeconds(0.2f);
            {
                // Morty makes three moves in a row, each awaited through mover.moving, before
                // switching to pose 2 and, 0.8 s later, speaking.
                chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
                while (chMorty.mover.moving) yield return null;

                chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
                while (chMorty.mover.moving) yield return null;

                chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
                while (chMorty.mover.moving) yield return null;
                chMorty.SetPose(2);

                yield return new WaitForSeconds(0.8f);
                chArtist.SetPose(1);
                chMorty.Say(false);
                while (!GC.Instance.lmbpressed) yield return null;
                chMorty.ShutUp();

            }

            yield return new WaitForSeconds(0.2f);
            // Here the value Move returns is kept as the duration. Waiting dur - 0.1 and then
            // fading out over 0.1 s makes the fade end together with the move: for dur = 1.5 the
            // fade starts at 1.4 s and completes at 1.5 s.
            float dur = chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            yield return new WaitForSeconds(dur - 0.1f);
            chMorty.fader.FadeOut(0.1f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0f);
            while (chMorty.mover.moving) yield return null;
            yield return new WaitForSeconds(0.9f);

            chArtist.SetPose(4);
            chArtist.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chArtist.ShutUp();

            yield return new WaitForSeconds(0.2f);
            // The outros end with phase 199 rather than the intros' 99.
            phase = 199;
        }
        /// <summary>
        /// This intro for Morty and the cameraman shows both from the start. Morty moves once and
        /// speaks five lines alone, moves again and speaks once more, then the two alternate lines
        /// until Morty closes.
        /// </summary>
        IEnumerator LevelIntro15()
        {
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C2L05I";
            chMorty.Show();

            Person chCameraman = Persons["CH_CAMERAMAN"];
            chCameraman.SetPose(2);
            chCameraman.termBase = "SB_C2L05I";
            chCameraman.Show();

            GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play(0f, "Default");
            GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play(0f, "Default");
            GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play(0f, "Default");

            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;
            yield return new WaitForSeconds(0.1f);

            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving) yield return null;
            // Morty keeps pose 17 for three consecutive lines, and the pose is re-set before each
            // of them.
            chMorty.SetPose(17);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(17);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(17);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(14);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            // The 0.2 s and 0.1 s waits run back to back, giving 0.3 s between the fifth line and
            // Morty's second move.
            yield return new WaitForSeconds(0.2f);
            yield return new WaitForSeconds(0.1f);
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving) yield return null;

            chMorty.SetPose(1);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            // From this line on the two persons alternate, and the listener's pose is set along
            // with the speaker's before every line.
            chMorty.SetPose(1);
            chCameraman.SetPose(4);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chCameraman.SetPose(1);
            chMorty.SetPose(5);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(5);
            chCameraman.SetPose(3);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chCameraman.SetPose(1);
            chMorty.SetPose(9);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chCameraman.SetPose(2);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chCameraman.SetPose(1);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chCameraman.SetPose(1);
            chMorty.SetPose(1);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chCameraman.SetPose(3);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chCameraman.SetPose(4);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chCameraman.SetPose(1);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chCameraman.SetPose(1);
            chMorty.SetPose(6);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            // As in the other intro, phase becomes 99 only after the last line and a 0.2 s pause.
            phase = 99;
        }

        /// <summary>
        /// This outro for Morty and the cameraman follows the usual setup, scene animations and
        /// undim. The two trade six lines, Morty makes two awaited moves, and the cameraman closes
        /// with two more lines.
        /// </summary>
        IEnumerator LevelOutro15()
        {
            yield return new WaitForSeconds(0.3f);
            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C2L05O";
            chMorty.Show();

            Person chCameraman = Persons["CH_CAMERAMAN"];
            chCameraman.SetPose(5);
            chCameraman.termBase = "SB_C2L05O";
            chCameraman.Show();

            GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play(0f, "Default");
            GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play(0f, "Default");
            GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play(0f, "Default");

            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading) yield return null;

            // These poses match the ones set during setup and are applied again just before the
            // first line, so changing only the setup poses would not change what the first line
            // shows.
            chCameraman.SetPose(5);
            chMorty.SetPose(1);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1);
            chCameraman.SetPose(3);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15);
            chCameraman.SetPose(4);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(2);
            chCameraman.SetPose(1);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chCameraman.SetPose(1);
            chMorty.SetPose(14);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chMorty.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(6);
            chCameraman.SetPose(3);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            // Together with the next 0.5 s wait this gives 0.7 s between the sixth line and
            // Morty's first move.
            yield return new WaitForSeconds(0.2f);
            yield return new WaitForSeconds(0.5f);

            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving) yield return null;
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving) yield return null;

            // The cameraman's two closing lines begin only after both moves have finished, and
            // Morty's pose is not changed for them.
            chCameraman.SetPose(4);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            chCameraman.SetPose(1);
            chCameraman.Say(false);
            while (!GC.Instance.lmbpressed) yield return null;
            chCameraman.ShutUp();

            yield return new WaitForSeconds(0.2f);
            // As in the other outro, phase becomes 199 after the final line and a 0.2 s pause.
            phase = 199;
        }
    }
}
