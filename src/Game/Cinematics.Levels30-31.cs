/*
 * Plays four scripted cutscenes: an intro and an outro for two levels, each a coroutine run by
 * Unity. Every routine looks up its characters in this.Persons by key, gives each a starting pose
 * and a shared termBase, shows them, and then fades the game in through GC.Instance.UnDimGame,
 * polling faderDimGame.fading each frame. The dialogue then repeats one beat: set poses, call Say
 * on the speaker, wait until GC.Instance.lmbpressed is true, call ShutUp, and pause 0.2 seconds.
 * Walks use Move and poll mover.moving. Each routine ends by writing this.phase, 99 after an intro
 * and 199 after an outro, and writes no other result.
 */
using System;
using System.Collections;
using UnityEngine;

namespace Game
{
    public partial class Cinematics : MonoBehaviour
    {
        /// <summary>
        /// Runs the first level's intro with Kate and Morty. It has a three-line exchange and a
        /// staggered teleport, then a walk-off, then a dimmed switch from the AS0 object to the AS1
        /// object with a change of ambient audio, then a walk-in and six more lines. The routine
        /// yields to Unity between steps, so it runs over many frames, and phase is only set to 99
        /// once the last line is dismissed.
        /// </summary>
        private IEnumerator LevelIntro30()
        {
            // The 0.3 second delay comes before any Person is looked up or shown, so nothing on
            // screen changes in that time.
            yield return new WaitForSeconds(0.3f);
            // Both characters get the same termBase before Show and before any Say call, so every
            // line in this routine is spoken with that value already in place.
            Person chKate = this.Persons["CH_KATE"];
            chKate.SetPose(28, false);
            chKate.termBase = "SB_C3L10I";
            chKate.Show();
            Person chMorty = this.Persons["CH_MORTY"];
            chMorty.SetPose(22, false);
            chMorty.termBase = "SB_C3L10I";
            chMorty.Show();
            // Both the fire animation and the ambient sources are looked up by GameObject name.
            // laFire starts at time 0 with its "Default" clip. aaJungleCity is held until it is
            // activated after the scene switch further down.
            LocAnim laFire = GameObject.Find("LA_FIRE").GetComponent<LocAnim>();
            laFire.Play(0f, "Default");
            AmbientAudio aaJungle = GameObject.Find("AmbientJungle").GetComponent<AmbientAudio>();
            AmbientAudio aaJungleCity = GameObject.Find("AmbientJungleCity").GetComponent<AmbientAudio>();
            // UnDimGame starts a 0.3 second fade, and the loop below yields one frame at a time
            // until faderDimGame.fading is false. The first dialogue beat can only begin after
            // that loop and a further 0.9 second pause.
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.9f);
            // Morty's ABubble local position is saved here and then moved to (113, 316, 0),
            // because the two-argument Vector3 constructor sets z to 0. The moved position covers
            // his first two lines. It is put back only after Morty's teleport, further down, so it
            // stays moved if the coroutine is stopped before then.
            Vector3 oldbpos = chMorty.ABubble.localPosition;
            chMorty.ABubble.localPosition = new Vector3(113f, 316f);
            chKate.SetPose(27, false);
            chMorty.SetPose(22, false);
            chMorty.Say(false);
            // This loop polls lmbpressed once per frame and does not clear it itself. The 0.2
            // second pause after ShutUp is the only gap between one beat's wait and the next.
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // The poses are set again before each Say, even when they match the values from the
            // previous beat, so every beat starts from an explicit pair of poses.
            chMorty.SetPose(22, false);
            chKate.SetPose(27, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(27, false);
            chMorty.SetPose(22, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);
            // Morty's dka sorting order is set to 0 between the last dialogue line and the
            // teleports.
            chMorty.dka.SetSortingOrder(0);

            // The two teleports are staggered. Kate teleports and changes pose, and Morty follows
            // 0.9 seconds later. Morty's speech bubble position is restored straight after his own
            // teleport.
            chKate.Teleport();
            chKate.SetPose(19, false);
            chMorty.SetPose(21, false);
            yield return new WaitForSeconds(0.9f);

            chMorty.Teleport();
            chMorty.ABubble.localPosition = oldbpos;
            chKate.SetPose(17, false);
            chMorty.SetPose(24, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(24, false);
            chKate.SetPose(5, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(23, false);
            chKate.SetPose(6, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // The walk-off is choreographed in two legs per character. Kate starts, and Morty
            // starts 0.2 seconds later. Kate's second Move waits only for her own first leg to
            // end, and Morty's second Move waits only for his. The last loop then holds until
            // neither mover is moving.
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            yield return new WaitForSeconds(0.2f);

            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving)
            {
                yield return null;
            }
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
            {
                yield return null;
            }
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving || chMorty.mover.moving)
            {
                yield return null;
            }
            // The scene switch runs in order. The game dims over 0.3 seconds, and only after the
            // fade ends are AS0 disabled, AS1 enabled and both characters teleported. After a 0.5
            // second hold the jungle-city ambience is activated, and then the game fades back in.
            GC.Instance.DimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
            {
                yield return null;
            }
            AS0.SetActive(false);
            AS1.SetActive(true);
            chKate.Teleport();
            chMorty.Teleport();
            yield return new WaitForSeconds(0.5f);
            aaJungleCity.Activate();
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
            {
                yield return null;
            }

            // On the walk-in Morty leads by 0.3 seconds. Each character gets a new pose when their
            // own walk ends, and Morty is checked first. If Kate arrives before him, her loop
            // exits on its first check and her pose is set straight after his.
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            yield return new WaitForSeconds(0.3f);
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
            {
                yield return null;
            }
            chMorty.SetPose(1, false);
            while (chKate.mover.moving)
            {
                yield return null;
            }
            chKate.SetPose(18, false);
            // After both characters are posed, a 0.5 second hold passes before the second block of
            // dialogue begins.
            yield return new WaitForSeconds(0.5f);

            // In each beat of this block the listener's pose is set alongside the speaker's, so a
            // reaction pose changes at the same moment the new line starts.
            chKate.SetPose(17, false);
            chMorty.SetPose(4, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(3, false);
            chMorty.SetPose(8, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(3, false);
            chKate.SetPose(5, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(2, false);
            chMorty.SetPose(15, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1, false);
            chKate.SetPose(18, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(15, false);
            chKate.SetPose(11, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Setting phase to 99 is the routine's only output. The coroutine then ends by
            // reaching the end of its body.
            this.phase = 99;
        }

        /// <summary>
        /// Runs the first level's outro, which is shorter. Kate and Morty are shown with a
        /// different termBase and speak four lines in turn, Kate first. Then both walk off, and
        /// phase becomes 199.
        /// </summary>
        private IEnumerator LevelOutro30()
        {
            yield return new WaitForSeconds(0.3f);
            Person chKate = this.Persons["CH_KATE"];
            chKate.SetPose(6, false);
            chKate.termBase = "SB_C3L10O";
            chKate.Show();
            Person chMorty = this.Persons["CH_MORTY"];
            chMorty.SetPose(1, false);
            chMorty.termBase = "SB_C3L10O";
            chMorty.Show();
            // The fade-in follows the intro's pattern: poll the fader until it stops, then pause
            // 0.9 seconds before the first line.
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.9f);
            chMorty.SetPose(1, false);
            chKate.SetPose(3, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // The speakers alternate here, Kate then Morty then Kate then Morty. Each beat poses
            // both characters before the speaker's Say.
            chKate.SetPose(2, false);
            chMorty.SetPose(1, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(15, false);
            chKate.SetPose(18, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(2, false);
            chMorty.SetPose(14, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Morty starts walking 0.5 seconds before Kate. The first loop waits only for Morty.
            // The second loop waits until neither is moving, so the routine continues only once
            // both walks have ended, whichever finishes last.
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            yield return new WaitForSeconds(0.5f);

            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
            {
                yield return null;
            }
            while (chKate.mover.moving || chMorty.mover.moving)
            {
                yield return null;
            }
            // phase is set to 199, and then yield break ends the coroutine explicitly.
            this.phase = 199;
            yield break;
        }

        /// <summary>
        /// Runs the second level's intro with Kate, Morty and a sailor. If showca is set, it can
        /// insert a DisplayCA sequence after the fade-in. It has a long dialogue with one walk by
        /// Morty partway through, and sets phase to 99 at the end.
        /// </summary>
        private IEnumerator LevelIntro31()
        {
            // Element 9 of mapimgon is set before the first yield. It therefore becomes true as
            // soon as the coroutine first runs, even if the cutscene is stopped during the opening
            // delay.
            GC.Instance.mapimgon[9] = true;

            yield return new WaitForSeconds(0.3f);
            Person chKate = this.Persons["CH_KATE"];
            chKate.SetPose(1, false);
            chKate.termBase = "SB_C4L01I";
            chKate.Show();
            Person chMorty = this.Persons["CH_MORTY"];
            chMorty.SetPose(1, false);
            chMorty.termBase = "SB_C4L01I";
            chMorty.Show();
            // All three characters share one termBase and are shown before the fade-in. This
            // differs from the first level, which uses only two characters.
            Person chSailor = this.Persons["CH_SAILOR"];
            chSailor.SetPose(1, false);
            chSailor.termBase = "SB_C4L01I";
            chSailor.Show();
            // Both branches fade in the same way. With showca set, the routine then waits for the
            // whole DisplayCA coroutine to finish, because yielding a StartCoroutine call waits on
            // it, and only after that is goSkip activated. Without showca, this routine leaves
            // goSkip unchanged.
            if (this.showca)
            {
                GC.Instance.UnDimGame(0.3f);
                while (GC.Instance.faderDimGame.fading)
                {
                    yield return null;
                }
                yield return base.StartCoroutine(this.DisplayCA());
                GC.Instance.goSkip.SetActive(true);
            }
            else
            {
                GC.Instance.UnDimGame(0.3f);
                while (GC.Instance.faderDimGame.fading)
                {
                    yield return null;
                }
            }
            // From here every beat sets a pose on all three characters, including the two who are
            // not speaking, before the speaker's Say.
            chKate.SetPose(3, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(2, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2, false);
            chSailor.SetPose(1, false);
            chKate.SetPose(1, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(1, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(14, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(22, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(2, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2, false);
            chSailor.SetPose(1, false);
            chKate.SetPose(18, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(22, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(1, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Morty walks alone partway through the dialogue, and the routine waits until his
            // mover stops. He is then reset to pose 1 and held for 0.5 seconds before the next
            // line.
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
            {
                yield return null;
            }
            chMorty.SetPose(1, false);
            yield return new WaitForSeconds(0.5f);

            chKate.SetPose(3, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(15, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // The sailor's lines use the same beat as the others: Say, wait for lmbpressed,
            // ShutUp, 0.2 seconds. The speaker's pose is set last, just before Say.
            chKate.SetPose(3, false);
            chMorty.SetPose(2, false);
            chSailor.SetPose(3, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(18, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(14, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(1, false);
            chMorty.SetPose(7, false);
            chSailor.SetPose(2, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(3, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(6, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(2, false);
            chMorty.SetPose(2, false);
            chSailor.SetPose(4, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(3, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(1, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(18, false);
            chMorty.SetPose(1, false);
            chSailor.SetPose(3, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Here the sailor speaks two beats in a row. Each beat still ends with ShutUp and the
            // 0.2 second pause before the next Say.
            chKate.SetPose(3, false);
            chMorty.SetPose(2, false);
            chSailor.SetPose(1, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(3, false);
            chMorty.SetPose(3, false);
            chSailor.SetPose(4, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(18, false);
            chMorty.SetPose(2, false);
            chSailor.SetPose(2, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(18, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(9, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(1, false);
            chMorty.SetPose(7, false);
            chSailor.SetPose(3, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(22, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(3, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // This last beat is the sailor's, and once it is dismissed the routine moves straight
            // to setting phase.
            chKate.SetPose(5, false);
            chMorty.SetPose(1, false);
            chSailor.SetPose(3, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Setting phase to 99 is the routine's only output. The coroutine then ends by falling
            // off its end.
            this.phase = 99;
        }

        /// <summary>
        /// Runs the second level's outro with the same three characters and a different termBase.
        /// After the fade-in and a 0.9 second pause it plays eleven dialogue beats with no
        /// movement, then sets phase to 199.
        /// </summary>
        private IEnumerator LevelOutro31()
        {
            yield return new WaitForSeconds(0.3f);
            Person chKate = this.Persons["CH_KATE"];
            chKate.SetPose(1, false);
            chKate.termBase = "SB_C4L01O";
            chKate.Show();
            Person chMorty = this.Persons["CH_MORTY"];
            chMorty.SetPose(1, false);
            chMorty.termBase = "SB_C4L01O";
            chMorty.Show();
            Person chSailor = this.Persons["CH_SAILOR"];
            chSailor.SetPose(1, false);
            chSailor.termBase = "SB_C4L01O";
            chSailor.Show();
            // Unlike the second level's intro, this outro has no showca branch. The fade-in always
            // runs the same way, and goSkip is not touched.
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.9f);
            // Morty opens, and the sailor then speaks twice in a row. Each beat still poses all
            // three characters before the speaker's Say.
            chKate.SetPose(5, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(4, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(6, false);
            chMorty.SetPose(1, false);
            chSailor.SetPose(3, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(18, false);
            chMorty.SetPose(2, false);
            chSailor.SetPose(2, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(5, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(3, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Kate speaks two consecutive beats here. Each one sets its own pose values rather
            // than keeping the previous ones.
            chMorty.SetPose(3, false);
            chSailor.SetPose(1, false);
            chKate.SetPose(2, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(7, false);
            chSailor.SetPose(1, false);
            chKate.SetPose(5, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(3, false);
            chMorty.SetPose(2, false);
            chSailor.SetPose(4, false);
            chSailor.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chSailor.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(2, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(7, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(6, false);
            chSailor.SetPose(1, false);
            chKate.SetPose(18, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(3, false);
            chSailor.SetPose(1, false);
            chMorty.SetPose(7, false);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2, false);
            chSailor.SetPose(1, false);
            chKate.SetPose(5, false);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
            {
                yield return null;
            }
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // phase is set to 199, and then yield break ends the coroutine explicitly.
            this.phase = 199;
            yield break;
        }
    }
}
