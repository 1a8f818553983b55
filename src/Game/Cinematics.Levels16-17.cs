/*
 * Scripted cutscenes for the intros and outros of levels 16 and 17 run as four coroutines inside
 * the partial Cinematics component. Each one waits 0.3 s, takes its cast from the Persons
 * dictionary, and gives every person the same termBase string. It then fades the game in through
 * GC.Instance and waits until the fader stops. After that it steps through moves that are polled
 * on mover.moving and spoken lines that are held until GC.Instance.lmbpressed. Each ends by
 * assigning phase: 99 after an intro and 199 after an outro.
 */
namespace Game
{
    using UnityEngine;

    /// <summary>
    /// Cinematics class with its own IEnumerator for each level (there could be multiple iterators for special levels).
    /// </summary>
    public partial class Cinematics : MonoBehaviour
    {
        /// <summary>
        /// Level 16 intro: Morty and an unseen Kate talk, then Kate walks in. The scene switches
        /// from AS0 to AS1, where an enlarged Kate collides with the woman and both bags spill.
        /// </summary>
        private System.Collections.IEnumerator LevelIntro16()
        {
            // Set before the first yield, so element 4 of mapimgon is already true even if the
            // coroutine is stopped during the opening wait.
            GC.Instance.mapimgon[4] = true;

            // Gives the scene a short delay before any person is posed or shown.
            yield return new WaitForSeconds(0.3f);

            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C2L06I";
            chMorty.Show();

            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(2);
            chKate.termBase = "SB_C2L06I";
            chKate.Hide();
            // Kate keeps her current y but moves to the x of AnchorBRS. Her bubble is anchored to
            // the right because she speaks several lines before she is shown.
            chKate.transform.position = new Vector3(GC.Instance.AnchorBRS.position.x, chKate.transform.position.y);
            chKate.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_RIGHT;

            Person chWoman = Persons["CH_WOMAN"];
            chWoman.termBase = "SB_C2L06I";
            chWoman.SetPose(4);
            chWoman.Hide();


            // GameObject.Find only returns active objects, so KBag, WBag and BagSpill must be
            // active in the scene here; otherwise GetComponent is called on null. The renderers
            // start disabled so the props stay invisible until the collision.
            SpriteRenderer srKBag = GameObject.Find("KBag").GetComponent<SpriteRenderer>();
            Mover mKBag = srKBag.GetComponent<Mover>();
            srKBag.enabled = false;
            SpriteRenderer srWBag = GameObject.Find("WBag").GetComponent<SpriteRenderer>();
            Mover mWBag = srWBag.GetComponent<Mover>();
            srWBag.enabled = false;
            SpriteRenderer srBagSpill = GameObject.Find("BagSpill").GetComponent<SpriteRenderer>();
            Animator ator = srBagSpill.GetComponent<Animator>();
            srBagSpill.enabled = false;

            // The same three LocAnim objects are also started in LevelOutro16, and in LevelOutro17
            // after its scene switch.
            GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play(0);
            GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play(0);
            GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play(0);

            // UnDimGame starts a 0.3 s fade. Polling faderDimGame.fading once per frame holds all
            // action until the view is fully shown.
            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;

            yield return new WaitForSeconds(0.1f);


            // Each Move call is followed by a per-frame poll of mover.moving, so the next step
            // only begins once this movement has ended.
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
                yield return null;

            // Dialogue step pattern: set poses, Say, wait each frame until the left mouse button
            // flag is set, ShutUp, then pause 0.2 s. If lmbpressed were still true on the
            // following frame, the pause keeps one click from also ending the next line at once.
            chMorty.SetPose(6);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(9);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(16);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(15);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(16);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(7);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);


            // Adds 0.1 s to the previous 0.2 s pause, for a 0.3 s gap before Kate enters.
            yield return new WaitForSeconds(0.1f);

            // SetPos runs before Show, so Kate appears at that position and not at AnchorBRS. Her
            // bubble switches back to bottom anchoring now that she is visible.
            chKate.SetPos();
            chKate.sbBubble.sbanchor = SpeechBubble.SBANCHOR.SBA_BOTTOM;
            chKate.Show();
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving)
                yield return null;

            chMorty.SetPose(1);
            chKate.SetPose(5);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chKate.SetPose(15);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(1);
            chMorty.SetPose(16);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1);
            chKate.SetPose(13);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chKate.SetPose(13);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(13);
            chMorty.SetPose(1);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1);
            chKate.SetPose(1);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(3);
            chMorty.SetPose(2);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chKate.SetPose(22);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chKate.SetPose(23);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(23);
            chMorty.SetPose(3);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chKate.SetPose(2);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);
            
            // Kate's exit must finish before the AS0/AS1 swap, because the swap hides Morty and
            // shows the woman in the same frame.
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving)
                yield return null;

            AS0.SetActive(false);
            AS1.SetActive(true);

            chMorty.Hide();
            chWoman.Show();

            // Teleport is called right after the swap, while Kate is being rescaled for the second
            // setup.
            chKate.Teleport();
            chKate.SetPose(3);

            // Kate is drawn 1.8 times larger, and her bubble gets the inverse scale. For example,
            // 1.8 × (1/1.8) = 1, so under Kate's transform the bubble's combined scale stays at
            // SCALEONE.
            chKate.transform.localScale = CONSTS.SCALEONE * 1.8f;
            chKate.sbBubble.transform.localScale = CONSTS.SCALEONE * (1.0f / 1.8f);

            yield return new WaitForSeconds(0.2f);

            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving)
                yield return null;

            // Kate and the woman move at the same time. The loop continues only when both movers
            // have stopped, so the collision happens after the later of the two arrives.
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            chWoman.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving || chWoman.mover.moving)
                yield return null;

            // Collision: the sound plays, then both people are pushed apart over 0.3 s. Kate goes
            // up and right by (50, 30), and the woman goes left by (-50, 0).
            GC.Instance.SfxPlay(SND.SFX_L16_KATEANDWOMANCOLLIDE);
            chKate.SetPose(20);
            chWoman.SetPose(1);
            chKate.mover.MoveBy(new Vector3(50, 30), 0.3f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0, true);
            chWoman.mover.MoveBy(new Vector3(-50, 0), 0.3f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0, true);

            // The bags appear and fly in opposite directions over 0.4 s. Both start in the same
            // frame with the same duration and mode, so the loop waits on mKBag alone. The 0.3 s
            // push-back has also ended by then.
            srKBag.enabled = true;
            srWBag.enabled = true;
            mKBag.MoveBy(new Vector3(-220, -94), 0.4f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0, true);
            mWBag.MoveBy(new Vector3(220, -85), 0.4f, Mover.MoveMode.MM_LINEAR, SAEB.SAEB_STOP, 0, true);

            while (mKBag.moving)
                yield return null;

            // The spill becomes visible only after the bags land. Setting the Animator integer
            // Spill to 1 changes the state of its controller, and the floor-hit sound plays in the
            // same frame.
            srBagSpill.enabled = true;
            ator.SetInteger("Spill", 1);
            GC.Instance.SfxPlay(SND.SFX_L16_BAGCONTENTHITSFLOOR);

            // Both people are teleported after the push-back MoveBy calls have had time to finish.
            chKate.Teleport();
            chWoman.Teleport();


            chWoman.SetPose(2);
            chWoman.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chWoman.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chWoman.SetPose(3);
            chKate.SetPose(19);

            yield return new WaitForSeconds(0.5f);


            // The flying bags are hidden again, while the spill renderer stays enabled for the
            // rest of the scene.
            srKBag.enabled = false;
            srWBag.enabled = false;
            chKate.SetPose(4);
            chWoman.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chWoman.mover.moving)
                yield return null;
            float timer = chWoman.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chWoman.mover.moving)
                yield return null;
            // The woman is hidden only after her two moves finish, followed by a 0.5 s hold before
            // the phase change.
            chWoman.Hide();
            yield return new WaitForSeconds(0.5f);

            // Marks the end of the intro. Every intro in this class ends on 99 and every outro on
            // 199.
            phase = 99;
        }

        /// <summary>
        /// Level 16 outro: Kate walks up, Morty and the policeman talk, both of them walk off, and
        /// Kate has the last line. All three start visible.
        /// </summary>
        private System.Collections.IEnumerator LevelOutro16()
        {
            yield return new WaitForSeconds(0.3f);

            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(6);
            chMorty.termBase = "SB_C2L06O";
            chMorty.Show();

            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C2L06O";
            chKate.Show();

            Person chPoliceman = Persons["CH_POLICEMAN"];
            chPoliceman.SetPose(3);
            chPoliceman.termBase = "SB_C2L06O";
            chPoliceman.Show();

            // The outro restarts the same three LocAnim objects as the intro, since it sets up the
            // scene from its own start.
            GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play(0);
            GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play(0);
            GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play(0);

            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;

            yield return new WaitForSeconds(0.1f);

            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving)
                yield return null;

            chKate.SetPose(1);
            yield return new WaitForSeconds(0.2f);

            chPoliceman.SetPose(3);
            chMorty.SetPose(16);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(1);
            chMorty.SetPose(7);
            chPoliceman.SetPose(2);
            chPoliceman.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceman.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(1);
            chPoliceman.SetPose(3);
            chMorty.SetPose(14);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(1);
            chMorty.SetPose(2);
            chPoliceman.SetPose(1);
            chPoliceman.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceman.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(7);
            chMorty.SetPose(2);
            chPoliceman.SetPose(3);
            chPoliceman.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceman.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // The policeman starts 0.2 s after Morty, so their walks are offset. The loop then
            // waits until both have stopped before Kate speaks.
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            yield return new WaitForSeconds(0.2f);
            chPoliceman.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving || chPoliceman.mover.moving)
                yield return null;

            chKate.SetPose(1);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Ends the outro with 199.
            phase = 199;
        }


        /// <summary>
        /// Level 17 intro: Morty and the policeman move in an interleaved pattern, then Morty and
        /// the police chief hold a dialogue.
        /// </summary>
        private System.Collections.IEnumerator LevelIntro17()
        {
            yield return new WaitForSeconds(0.3f);

            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(1);
            chMorty.termBase = "SB_C2L07I";
            chMorty.Show();

            Person chPoliceChief = Persons["CH_POLICECHIEF"];
            chPoliceChief.SetPose(1);
            chPoliceChief.termBase = "SB_C2L07I";
            chPoliceChief.Show();

            Person chPoliceman = Persons["CH_POLICEMAN"];
            chPoliceman.SetPose(1);
            chPoliceman.termBase = "SB_C2L07I";
            chPoliceman.Show();

            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;

            yield return new WaitForSeconds(0.1f);

            // The policeman's first move runs alongside Morty's. In the chain below, each wait
            // watches the other person, so their moves overlap by one step. A person's next Move
            // is issued only after that person's own previous move has been waited out: Morty at
            // 431 and 439, the policeman at 435 and 443.
            chPoliceman.Move(1f, Mover.MoveMode.MM_LINEAR);

            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
                yield return null;

            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chPoliceman.mover.moving)
                yield return null;

            chPoliceman.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
                yield return null;

            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chPoliceman.mover.moving)
                yield return null;

            chPoliceman.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
                yield return null;

            // Morty finishes his third move and changes pose while the policeman's third move is
            // still running.
            chMorty.SetPose(3);
            while (chPoliceman.mover.moving)
                yield return null;

            // The policeman's last two moves run one after the other, each waited out alone.
            chPoliceman.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chPoliceman.mover.moving)
                yield return null;

            chPoliceman.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chPoliceman.mover.moving)
                yield return null;

            chMorty.SetPose(2);
            chPoliceChief.SetPose(2);
            chPoliceChief.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceChief.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chPoliceChief.SetPose(1);
            chMorty.SetPose(2);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chPoliceChief.SetPose(3);
            chMorty.SetPose(3);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(6);
            chPoliceChief.SetPose(1);
            chPoliceChief.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceChief.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chPoliceChief.SetPose(3);
            chPoliceChief.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceChief.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chPoliceChief.SetPose(1);
            chMorty.SetPose(14);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(16);
            chPoliceChief.SetPose(2);
            chPoliceChief.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceChief.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chPoliceChief.SetPose(3);
            chMorty.SetPose(2);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chPoliceChief.SetPose(1);
            chMorty.SetPose(7);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(7);
            chPoliceChief.SetPose(3);
            chPoliceChief.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceChief.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chPoliceChief.SetPose(2);
            chPoliceChief.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceChief.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Marks the end of the intro.
            phase = 99;
        }

        /// <summary>
        /// Level 17 outro: Morty, the chief and Kate talk. After a switch from AS0 to AS1, the
        /// chief is replaced by the hidden MC, and Kate and Morty are shown smaller for a final
        /// exchange.
        /// </summary>
        private System.Collections.IEnumerator LevelOutro17()
        {
            yield return new WaitForSeconds(0.3f);

            Person chMorty = Persons["CH_MORTY"];
            chMorty.SetPose(4);
            chMorty.termBase = "SB_C2L07O";
            chMorty.Show();

            Person chPoliceChief = Persons["CH_POLICECHIEF"];
            chPoliceChief.SetPose(1);
            chPoliceChief.termBase = "SB_C2L07O";
            chPoliceChief.Show();

            Person chKate = Persons["CH_KATE"];
            chKate.SetPose(1);
            chKate.termBase = "SB_C2L07O";
            chKate.Show();

            // MC is set up now but stays hidden until the AS1 swap further down.
            Person chMC = Persons["CH_MC"];
            chMC.SetPose(1);
            chMC.termBase = "SB_C2L07O";
            chMC.Hide();

            // Prefab Faces
            SpriteRenderer srFaceYell = GameObject.Find("FaceYell").GetComponent<SpriteRenderer>();
            // FaceYell must be active in the scene for Find to return it. It stays disabled except
            // during the shouted exchange.
            srFaceYell.enabled = false;

            GC.Instance.UnDimGame(0.3f);
            while (GC.Instance.faderDimGame.fading)
                yield return null;

            yield return new WaitForSeconds(0.5f);

            chPoliceChief.SetPose(1);
            chMorty.SetPose(7);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1);
            chMorty.SetPose(7);
            chPoliceChief.SetPose(3);
            chPoliceChief.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chPoliceChief.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chPoliceChief.SetPose(1);
            chMorty.SetPose(1);
            // Kate's two moves run one after another, each waited out, before she speaks.
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving)
                yield return null;

            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving)
                yield return null;

            chKate.SetPose(2);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Morty and the chief both speak at once, and a single click closes both bubbles.
            chMorty.SetPose(6);
            chMorty.Say(false);
            chPoliceChief.SetPose(3);
            chPoliceChief.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            chPoliceChief.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chKate.SetPose(6);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1);
            chMorty.Say(false);
            // FaceYell is visible only while Morty and the chief share this line, and it is
            // disabled in the same step that closes their bubbles.
            srFaceYell.enabled = true;
            chPoliceChief.SetPose(3);
            chPoliceChief.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            srFaceYell.enabled = false;
            chPoliceChief.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chPoliceChief.SetPose(1);
            chKate.SetPose(7);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Kate and Morty start together. Kate's second move is issued once her first ends, and
            // Morty's second once his first ends. The loop at 669 then waits for both, so neither
            // Move is issued while that person is still moving.
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving)
                yield return null;

            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chMorty.mover.moving)
                yield return null;

            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving || chMorty.mover.moving)
                yield return null;

            // Both people are drawn at 0.9 scale, and their ABubble transforms get the inverse.
            // For example, 0.9 × (1/0.9) = 1, which keeps the bubble's combined scale at SCALEONE.
            chKate.transform.localScale = CONSTS.SCALEONE * 0.9f;
            chKate.ABubble.localScale = CONSTS.SCALEONE * (1.0f / 0.9f);

            chMorty.transform.localScale = CONSTS.SCALEONE * 0.9f;
            chMorty.ABubble.localScale = CONSTS.SCALEONE * (1.0f / 0.9f);


            // Teleport is called before the AS0/AS1 swap, so both people are placed for the new
            // setup before their next moves.
            chKate.Teleport();
            chMorty.Teleport();

            AS0.SetActive(false);
            AS1.SetActive(true);
            chPoliceChief.Hide();
            chMC.Show();
            // These Finds run after AS1 has been activated, and Find only sees objects that are
            // active at that point.
            GameObject.Find("LA_Cleaning").GetComponent<LocAnim>().Play(0);
            GameObject.Find("LA_Coffee").GetComponent<LocAnim>().Play(0);
            GameObject.Find("LA_Reading").GetComponent<LocAnim>().Play(0);

            // Both people move at the same time, and the loop continues only when both have
            // stopped.
            chKate.Move(1f, Mover.MoveMode.MM_LINEAR);
            chMorty.Move(1f, Mover.MoveMode.MM_LINEAR);
            while (chKate.mover.moving || chMorty.mover.moving)
                yield return null;

            chKate.SetPose(2);
            chPoliceChief.SetPose(1);
            chMorty.SetPose(16);
            chMorty.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(15);
            chMC.SetPose(2);
            chKate.SetPose(7);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chKate.SetPose(2);
            chMC.SetPose(2);
            chMC.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMC.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(2);
            chKate.SetPose(7);
            chMC.SetPose(1);
            chKate.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chKate.ShutUp();
            chMorty.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1);
            chKate.SetPose(18);
            chMC.SetPose(5);
            chMC.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMC.ShutUp();
            yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(15);
            chKate.SetPose(1);
            chMorty.SetPose(3);
            chKate.SetPose(3);
            chMC.SetPose(4);
            chMC.Say(false);
            while (!GC.Instance.lmbpressed)
                yield return null;
            chMC.ShutUp();
            yield return new WaitForSeconds(0.2f);

            // Together with the 0.2 s pause above, this holds the final frame for 1.0 s before the
            // phase change.
            yield return new WaitForSeconds(0.8f);

            // Ends the outro with 199.
            phase = 199;
        }
    }
}
