/*
 * Runs a brick-laying puzzle in which the player fills four wall rows of fifteen width units each,
 * using five piles of bricks with widths 2 to 6, and can undo the last brick. Activate flies the
 * bricks in from three inventory items and then enables input. After that, BrickClicked and
 * UndoClicked start LayBrick and RemoveBrick on the level. Those two coroutines share the row
 * cursor (currow, nextBrickPos, rowLen), the per-pile counts and the ordered Bricks history.
 * Saving writes that history as brick types, and loading replays it through LayBrick in quick
 * mode. SkipMG undoes every brick and then lays the sol sequence.
 */
using UnityEngine;
using System.Collections;
using System.Xml;
using System.Collections.Generic;

namespace Game
{
    public class MG_L48_MASONRY : MiniGame
    {       
        public Transform AMGL48;
        public Transform AWALL;
        /// <summary>
        /// One pile per brick type. The bricks are the Mover children of each pile, and their index
        /// order is the stacking order used when bricks are taken and returned.
        /// </summary>
        public Transform[] ABRICKPILE = new Transform[NUMBRICKTYPES];
        /// <summary>
        /// One mortar strip per row boundary, so three for four rows. A strip is shown on a row
        /// when that row is filled, but not on the last row.
        /// </summary>
        public Fader[] fMortars = new Fader[NUMROWS - 1];
        private bool active;
        /// <summary>
        /// Index of the row being filled. It reaches NUMROWS once the last row is complete.
        /// </summary>
        private int currow;

        private const int NUMBRICKTYPES = 5;
        private const int NUMROWS = 4;

        /// <summary>
        /// Width in units of each brick type. Multiplied by BRICKUNITW it gives the wall offset, so
        /// a type 2 brick advances nextBrickPos.x by 4 * 50 = 200.
        /// </summary>
        private int[] BRICKTYPEW = new int[NUMBRICKTYPES] { 2, 3, 4, 5, 6 };
        private const float BRICKUNITW = 50;
        private const float BRICKFLYDUR = 0.5f;
        /// <summary>
        /// Bricks still in each pile. It also works as an index boundary: indices below it are
        /// still in the pile, and the index equal to it is the most recently laid brick of that
        /// type.
        /// </summary>
        private int[] cntBricksInPile = new int[NUMBRICKTYPES];
        private List<Mover>[] mBricks = new List<Mover>[NUMBRICKTYPES];
        /// <summary>
        /// Starting local position of every brick, so RemoveBrick can send a brick back to its
        /// exact slot.
        /// </summary>
        private Vector3[][] bricksPos = new Vector3[NUMBRICKTYPES][];

        /// <summary>
        /// Types of the laid bricks in laying order. This is the undo stack, and it is what gets
        /// saved and replayed on load.
        /// </summary>
        private List<int> Bricks = new List<int>();
        /// <summary>
        /// Wall-local spot for the next brick. x moves along the row, and at each new row x goes
        /// back to 0 while y rises by ROWH.
        /// </summary>
        private Vector3 nextBrickPos = Vector3.zero;
        private const int ROWLEN = 15;
        private const float ROWH = 79;
        private const float GAPW = 0;
        /// <summary>
        /// A full solution as brick types. The widths 6+6+3, 6+5+4, 5+5+3+2 and 4+4+3+2+2 each add
        /// up to ROWLEN, so the four rows fill exactly.
        /// </summary>
        private int[] sol = new int[ROWLEN] { 4, 4, 1, 4, 3, 2, 3, 3, 1, 0, 2, 2, 1, 0, 0 };
        private int[] rowLen = new int[NUMROWS];

        /// <summary>
        /// Next sorting order given to a laid brick or a mortar strip, so each later piece draws
        /// over earlier ones. RemoveBrick steps it back.
        /// </summary>
        private int sortorder = 1100;
       
        void Start()
        {
            for (int i=0; i<NUMBRICKTYPES; i++)
            {
                // Inactive children are included as well, so each pile is complete even if some
                // bricks start disabled.
                mBricks[i] = new List<Mover>(ABRICKPILE[i].GetComponentsInChildren<Mover>(true));
                bricksPos[i] = new Vector3[mBricks[i].Count];
                cntBricksInPile[i] = mBricks[i].Count;
                for (int j=0; j<bricksPos[i].Length; j++)
                {
                    bricksPos[i][j] = mBricks[i][j].transform.localPosition;   
                }
            }
            
            // All bricks and mortar start hidden. Activate, or a load with active set, shows them
            // again.
            for (int i=0; i<mBricks.Length; i++)
            {
                for (int j=0; j<mBricks[i].Count; j++)
                {
                    mBricks[i][j].GetComponent<SpriteRenderer>().enabled = false;
                }
            }

            for (int i=0; i<fMortars.Length; i++)
            {
                fMortars[i].GetComponent<SpriteRenderer>().enabled = false;
            }

            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
            phase = -1;
        }

        public override void ResetMG(int arg = -1)
        {
        }

        void Update()
        {
            if (phase == 0)
            {

            }
        }

        public void BrickClicked(int btype)
        {
            // A brick is accepted only if its width still fits in the current row. For example,
            // with 13 units used only a type 0 brick (width 2) fits. The coroutine runs on the
            // Level instance.
            if (active && !GC.Instance.blockUI && cntBricksInPile[btype] > 0 && rowLen[currow] + BRICKTYPEW[btype] <= ROWLEN)
                Level.Instance.StartCoroutine(LayBrick(btype));
        }

        public void UndoClicked()
        {
            if (active && !GC.Instance.blockUI && Bricks.Count > 0)
                Level.Instance.StartCoroutine(RemoveBrick());
        }

        /// <summary>
        /// Brings the bricks in from the inventory and then enables play. The UI stays blocked
        /// until every brick has landed and been moved back to the zoom layers.
        /// </summary>
        public IEnumerator Activate()
        {
            Actions.BlockUI(true);            

            Vector3[] iowpos = new Vector3[3];
            for (int i = 0; i < 3; i++)
                iowpos[i] = Level.Instance.Inv["BRICKS" + i].APCI.position;

            int curio = 0;
            for (int i = 0; i < mBricks.Length; i++)
            {
                for (int j = 0; j < mBricks[i].Count; j++)
                {
                    mBricks[i][j].gameObject.layer = LayerMask.NameToLayer("UI");
                    mBricks[i][j].GetComponent<SpriteRenderer>().enabled = true;
                    mBricks[i][j].GetComponent<SpriteRenderer>().sortingLayerName = "Interface";
                    // Bricks are given the three inventory item positions in turn: brick 0 uses
                    // BRICKS0, brick 1 uses BRICKS1, brick 2 uses BRICKS2, and brick 3 uses
                    // BRICKS0 again. Each position is converted into the pile's local space before
                    // it is passed to MoveFrom.
                    mBricks[i][j].MoveFrom(ABRICKPILE[i].InverseTransformPoint(iowpos[curio]), 1.5f, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0, true);
                    curio = (curio + 1) % 3;
                }
            }

            yield return new WaitForSeconds(0.1f);

            for (int i = 0; i < 3; i++)
                Actions.RemoveIO("BRICKS" + i, 0.5f);            

            // The inventory slots are recalculated only after all three brick items are gone.
            while(Level.Instance.IsActiveIO("BRICKS0") || Level.Instance.IsActiveIO("BRICKS1") || Level.Instance.IsActiveIO("BRICKS2"))
                yield return null;
            Level.Instance.RecalcPositionsIO();

            // Every brick got the same 1.5 second move in the same frame, so the first brick
            // stopping is taken as the end of all the moves.
            while (mBricks[0][0].moving)
                yield return null;
            for (int i = 0; i < mBricks.Length; i++)
            {
                for (int j = 0; j < mBricks[i].Count; j++)
                {
                    mBricks[i][j].gameObject.layer = LayerMask.NameToLayer("Default");
                    mBricks[i][j].GetComponent<SpriteRenderer>().sortingLayerName = "ZOOM";
                    // Within a pile a higher index draws on top, which matches LayBrick taking the
                    // highest remaining index first.
                    mBricks[i][j].GetComponent<SpriteRenderer>().sortingOrder = 1100 + i * 3 + j;
                }
            }

            active = true;
            Level.Instance.ActivateSP();
            Level.Instance.dosave = true;
            Actions.BlockUI(false);
        }

        /// <summary>
        /// Moves the top brick of a pile to nextBrickPos and advances the row cursor. With quick
        /// set, the brick snaps into place with no sound, no UI or save blocking, and no push onto
        /// Bricks. That is how RelayBricks rebuilds the wall from a history already held in Bricks.
        /// </summary>
        IEnumerator LayBrick(int btype, bool quick = false)
        {
            if (!quick)
            {
                Actions.BlockUI(true);
                // Paired with DecSaveBlockCnt at the end of the coroutine, so the block covers the
                // whole lay.
                Level.Instance.IncSaveBlockCnt();
            }

            // The highest remaining index is taken. This is the brick that RemoveBrick later finds
            // at index cntBricksInPile.
            Mover mb = mBricks[btype][cntBricksInPile[btype] - 1];
            // nextBrickPos is in wall space. Converting it through world space puts the goal in
            // the pile's local space, the same space as the positions in bricksPos.
            Vector3 goal = ABRICKPILE[btype].InverseTransformPoint(AWALL.TransformPoint(nextBrickPos));
            mb.GetComponent<SpriteRenderer>().sortingOrder = sortorder++;

            if (quick)
            {
                mb.transform.localPosition = goal;
            }
            else
            {
                mb.MoveTo(goal, BRICKFLYDUR, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0f, true);

                GC.Instance.SfxPlay(SND.SFX_L48_MG_USEBRICKS);

                while (mb.moving)
                    yield return null;
            }

            if (!quick)
                Bricks.Add(btype);
            cntBricksInPile[btype]--;
            // Example: laying type 4, then type 4, then type 1 on an empty row moves x to 300,
            // 600, then 750, and rowLen to 6, 12, then 15, which completes the row.
            nextBrickPos.x += BRICKTYPEW[btype] * BRICKUNITW;
            rowLen[currow] += BRICKTYPEW[btype];

            if (rowLen[currow] == ROWLEN)
            {              
                Fader fli = Level.Instance.FindLI("WINDOWCOVER_" + currow).GetComponent<Fader>();
                // The row's window cover fades out only in the animated path.
                if (!quick)
                {
                    GC.Instance.SfxPlay(SND.SFX_L48_MG_PLASTERINGBRICKS);
                    fli.FadeOut(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE, 0f);
                }

                // The last row gets no mortar, since fMortars holds only NUMROWS - 1 strips.
                if (currow < NUMROWS-1)
                {
                    fMortars[currow].GetComponent<SpriteRenderer>().sortingOrder = sortorder++;
                    if(quick) {
                        fMortars[currow].GetComponent<SpriteRenderer>().enabled = true;
                        fMortars[currow].SetOpaque();                        
                    }
                    else {
                        fMortars[currow].GetComponent<SpriteRenderer>().enabled = true;
                        fMortars[currow].FadeIn(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0f);
                        while (fMortars[currow].fading)
                            yield return null;
                    }
                }

                while (fli.fading)
                    yield return null;
                // currow advances only after the mortar and cover fades have finished.
                currow++;

                // Only an animated lay can end the game. A quick replay that fills the last row
                // falls through to the else branch and only moves the cursor.
                if (!quick && currow == NUMROWS)
                {
                    yield return new WaitForSeconds(0.5f);
                    // If DOORMASK is still active, the zoom is closed and ZWINDOW is deactivated
                    // instead of completing the level.
                    if (!Level.Instance.IsActiveLI("DOORMASK"))
                    {
                        Level.Instance.LevelCompleted(true);
                    }
                    else
                    {
                        Level.Instance.HideActiveZoom();
                        Actions.DeactivateLD("ZWINDOW");
                    }
                }

                else
                {
                    nextBrickPos.x = 0;
                    nextBrickPos.y += ROWH;
                }
            }

            if (!quick)
            {
                Level.Instance.DecSaveBlockCnt();
                Actions.BlockUI(false);
            }
        }

        /// <summary>
        /// Undoes the most recent lay. It returns that brick to its pile slot and rolls the row
        /// cursor back, reopening the previous row if the cursor sits at the start of a row.
        /// </summary>
        IEnumerator RemoveBrick()
        {
            Actions.BlockUI(true);
            Level.Instance.IncSaveBlockCnt();
            int btype = Bricks[Bricks.Count - 1];
            // This is the index of the last brick taken from this pile, because LayBrick took
            // index count - 1 and then decremented the count.
            Mover mb = mBricks[btype][cntBricksInPile[btype]];

            sortorder--;
            // x at 0 means the last brick finished the previous row. That row is reopened: its
            // cover fades back in, y drops by ROWH, and its mortar fades out.
            if(nextBrickPos.x == 0) {
                currow--;
                Level.Instance.FindLI("WINDOWCOVER_" + currow).GetComponent<Fader>().FadeIn(0.3f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_STOP, 0f);
                nextBrickPos.y -= ROWH;
                int ci = Bricks.Count - 1;
                int tmplen = ROWLEN;
                // Walks back from the newest brick, subtracting widths from ROWLEN until it
                // reaches zero, to find where the reopened row starts. For Bricks = [4,4,1] it
                // subtracts 3, 6 and 6, leaving ci at -1. x is then rebuilt as (6+6+3) * 50 = 750,
                // and later reduced by the removed brick's 150 to 600.
                while (tmplen != 0)
                    tmplen -= BRICKTYPEW[Bricks[ci--]];

                for (int i=ci+1; i<Bricks.Count; i++) {
                    nextBrickPos.x += BRICKTYPEW[Bricks[i]] * BRICKUNITW;
                }

                fMortars[currow].FadeOut(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DISABLE, 0f);
                // A second step back, because the mortar also took a sorting order when the row
                // was filled.
                sortorder--;
            }            
            // Sends the brick to its recorded slot and puts it back into the pile count in the
            // same step.
            mb.MoveTo(bricksPos[btype][cntBricksInPile[btype]++], BRICKFLYDUR, Mover.MoveMode.MM_SMOOTHSTEP, SAEB.SAEB_STOP, 0f, true);

            yield return new WaitForSeconds(0.4f);
            int bpi = 10;
            // Pile bricks are renumbered from 10, so the returned brick sorts back into stack
            // order, below the laid bricks.
            for (int j = 0; j < cntBricksInPile[btype]; j++) {
                mBricks[btype][j].GetComponent<SpriteRenderer>().sortingOrder = bpi++;
            }

            while (mb.moving)
                yield return null;

            // The history, the cursor and the row length are rolled back only after the move ends.
            Bricks.RemoveAt(Bricks.Count - 1);
            nextBrickPos.x -= BRICKTYPEW[btype] * BRICKUNITW;
            rowLen[currow] -= BRICKTYPEW[btype];

            Level.Instance.DecSaveBlockCnt();
            Actions.BlockUI(false);
        }

        /// <summary>
        /// Replays the saved history in order with quick lays. Each lay is awaited, so the row
        /// cursor advances one brick at a time.
        /// </summary>
        IEnumerator RelayBricks()
        {
            if (Bricks.Count > 0)
            {
                int i = 0;
                while (i < Bricks.Count)
                {
                    yield return Level.Instance.StartCoroutine(LayBrick(Bricks[i], true));
                    i++;
                }
            }
        }

        public override void SkipMG()
        {
            Actions.BlockUI(true);
            StartCoroutine(MGSkip());
        }

        /// <summary>
        /// Removes every laid brick and then lays the sol sequence with animation. Each RemoveBrick
        /// and LayBrick unblocks the UI when it ends, so the lock is set again after each one.
        /// </summary>
        IEnumerator MGSkip() {
            yield return new WaitForSeconds(0.5f);
            while(Bricks.Count > 0) {
                yield return StartCoroutine(RemoveBrick());
                Actions.BlockUI(true);
                yield return new WaitForSeconds(0.2f);
            }
            for (int i = 0; i < sol.Length; i++)             {
                yield return StartCoroutine(LayBrick(sol[i]));
                Actions.BlockUI(true);
                yield return new WaitForSeconds(0.2f);
            }
        }

        public void SaveData(XmlDocument xmldoc)
        {
            //MASONRY
            SaveMGData(xmldoc);
            string[] attnames = { "active"};
            string[] attvals = { "" };
            string[] cattnames = { "type" };
            string[] cattvals = { "" };

            XmlElement root = xmldoc.DocumentElement;

            attvals[0] = active.ToString();
            // Writes an MGMasonryData element holding the active flag, with one brick child per
            // laid brick, in laying order, each carrying its type.
            XmlElement mElement = fileManager.createXMLElement(xmldoc, "MGMasonryData", "", attnames, attvals);

            if (Bricks.Count > 0)
            {              
                for (int i = 0; i < Bricks.Count; i++)
                {
                    cattvals[0] = Bricks[i].ToString();
                    XmlElement cElement = fileManager.createXMLElement(xmldoc, "brick", "", cattnames, cattvals);
                    mElement.AppendChild(cElement);
                }
            }
            root.AppendChild(mElement);
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            ResetMG();
            if (valid)
            {
                LoadMGData(xmldoc);
                //MASONRY
                active = false;
                // If the MGMasonryData element is missing, the minigame stays inactive.
                XmlNode mNode = xmldoc.GetElementsByTagName("MGMasonryData")[0];
                if (mNode != null)
                {
                    active = bool.Parse(mNode.Attributes["active"].Value);
                }

                if (active)
                {
                    for (int i = 0; i < mBricks.Length; i++)
                    {
                        for (int j = 0; j < mBricks[i].Count; j++)
                        {
                            mBricks[i][j].GetComponent<SpriteRenderer>().enabled = true;
                        }
                    }
                }

                // brick elements are looked up across the whole document and added to Bricks in
                // document order, then replayed.
                XmlNodeList cnodes = xmldoc.GetElementsByTagName("brick");
                if (cnodes.Count > 0)
                {
                    foreach (XmlNode cnode in cnodes)
                    {
                        Bricks.Add(int.Parse(cnode.Attributes["type"].Value));
                    }
                    Level.Instance.StartCoroutine(RelayBricks());
                }
            }
        }

        /// <summary>
        /// A pair of ints with field-wise == and !=, plus component-wise addition. Equals and
        /// GetHashCode fall back to the value-type defaults, which also compare fields.
        /// </summary>
        struct IntPair {
            public int i, j;
            public IntPair(int i, int j) {
                this.i = i;
                this.j = j;
            }
            public IntPair(IntPair ip) {
                this.i = ip.i;
                this.j = ip.j;
            }
            public static bool operator==(IntPair ip1, IntPair ip2) {
                return ((ip1.i == ip2.i) && (ip1.j == ip2.j));
            }
            public static bool operator !=(IntPair ip1, IntPair ip2) {
                return ((ip1.i != ip2.i) || (ip1.j != ip2.j));
            }
            public override bool Equals(System.Object obj) {
                return base.Equals(obj);
            }
            public override int GetHashCode() {
                return base.GetHashCode();
            }
            public static IntPair operator +(IntPair ip1, IntPair ip2) {
                return new IntPair(ip1.i + ip2.i, ip1.j + ip2.j);
            }
        }
    }
}
