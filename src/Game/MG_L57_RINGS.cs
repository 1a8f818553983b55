/*
 * Runs a lock of concentric rings. A click on an active lock animates one ring forward by a 45°
 * segment and advances its position modulo 8. The lock is solved when each ring's offset from ring
 * 0 equals its entry in sol. The active flag gates clicks: it is cleared during a rotation and
 * restored afterwards unless the lock is solved. On success the door fades and the level
 * completes. Save and load keep the active flag and the ring positions.
 */
using System.Collections;
using System.Xml;
using UnityEngine;

namespace Game
{
    public class MG_L57_RINGS : MiniGame
    {
        public SpriteRenderer[] srRings;

        Rotator[] rRings;
        Fader[] fRings;

        int NUMRINGS; //will be set in start
        const int NUMSEGMENTS = 8;
        /// <summary>
        /// 360 / 8 = 45° per segment.
        /// </summary>
        const float SEGANGLE = 360f / NUMSEGMENTS;
        const float ROTDUR = 0.5f;

        int[] ringpos;

        bool active;

        /// <summary>
        /// Offsets of each ring from ring 0. Ring 0 is the reference, so entry 0 is never checked,
        /// and sol needs at least NUMRINGS entries.
        /// </summary>
        int[] sol = new int[3] { 0, 5, 3 };

        void Start()
        {
            NUMRINGS = srRings.Length;
            ringpos = new int[NUMRINGS];
            rRings = new Rotator[NUMRINGS];
            fRings = new Fader[NUMRINGS];
            for(int i = 0; i < NUMRINGS; i++)
            {
                fRings[i] = srRings[i].GetComponent<Fader>();
                rRings[i] = srRings[i].GetComponent<Rotator>();
            }

            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
        }

        void Update()
        {
            if (phase == 0) { }
            else if (phase == 10) { }
        }

        /// <summary>
        /// Puts every ring back to position 0 and snaps the visuals to match.
        /// </summary>
        public override void ResetMG(int b = -1)
        {
            for(int i=0;i< NUMRINGS;i++) ringpos[i] = 0;
            UpdateRingsRot();
        }

        public void ActivateMG()
        {
            active = true;
        }

        public void UpdateRingsRot()
        {
            for(int i = 0; i < NUMRINGS; i++)
            {
                // Position p is shown at -p × 45°.
                rRings[i].SetRotation(-ringpos[i]*SEGANGLE);
            }
        }

        public void OnClickRing(int rind)
        {
            if (active)
            {
                // The UI block, save block and cleared active flag all last until RotateRing
                // finishes.
                Actions.BlockUI(true);
                Level.Instance.IncSaveBlockCnt();
                active = false;
                Level.Instance.StartCoroutine(RotateRing(rind));
            }
            else
            {
                Level.Instance.ShowMsg("LOCKINCOMPLETE", "Mortimer", MSGEXP.MSGE_SAD);
            }
        }

        IEnumerator RotateRing(int rind)
        {
            // Animates from the current angle to one segment further. At position 7 it goes from
            // -315° to -360°; the modulo then makes the position 0, and the snap to 0° looks the
            // same.
            rRings[rind].Rotate(-ringpos[rind] * SEGANGLE, -(ringpos[rind] + 1) * SEGANGLE, ROTDUR, Rotator.RotMode.RM_SMOOTHSTEP);
            GC.Instance.SfxPlay(SND.SFX_L57_MG_ROTATINGLOCKPIECES, false, 1f, true);
            while (rRings[rind].rotating) yield return null;

            ringpos[rind] = (ringpos[rind] + 1) % NUMSEGMENTS;
            UpdateRingsRot();

            //check solution
            bool done = true;
            for(int i=1;i<NUMRINGS;i++)
                if ((ringpos[i] + NUMSEGMENTS - ringpos[0]) % NUMSEGMENTS != sol[i])
                {
                    done = false;
                    break;
                }

            // On success active stays false, and the save and UI blocks are not released before
            // the level completes.
            if (done)
            {
                yield return new WaitForSeconds(1f);
                Level.Instance.HideActiveZoom();
                yield return new WaitForSeconds(0.5f);
                Actions.FadeOutLI("CLOSEDDOOR", 0.5f);
                GC.Instance.SfxPlay(SND.SFX_L57_DOOROPENS, false, 1f, true);
                yield return new WaitForSeconds(1.5f);
                Level.Instance.LevelCompleted(true);
            }
            else
            {
                active = true;
                Level.Instance.DecSaveBlockCnt();
                Actions.BlockUI(false);
            }
        }


        public override void SkipMG()
        {
            Actions.BlockUI(true);
            StartCoroutine(MGSkip());
        }

        IEnumerator MGSkip()
        {
            yield return new WaitForSeconds(0.5f);
            // Turns rings 1 to n-1 until each offset matches; ring 0 is never turned. It waits for
            // active, which RotateRing restores after each turn that does not solve the lock.
            int ci = 1;
            while (ci < sol.Length)
            {
                while ((ringpos[ci] + NUMSEGMENTS - ringpos[0]) % NUMSEGMENTS != sol[ci])
                {
                    OnClickRing(ci);
                    while(!active) yield return null;
                    // RotateRing unblocks the UI after each turn, so the block is reapplied to
                    // keep the player out during the skip.
                    Actions.BlockUI(true);
                    yield return new WaitForSeconds(0.3f);
                }
                ci++;
            }
        }




        public void SaveData(XmlDocument xmldoc)
        {
            SaveMGData(xmldoc);

            string[] attr = new string[1];
            attr[0] = "active";

            string[] values = new string[1];
            values[0] = string.Empty;

            string[] attr2 = new string[2];
            attr2[0] = "ind";
            attr2[1] = "pos";

            string[] values2 = new string[2];

            XmlElement root = xmldoc.DocumentElement;

            values[0] = active.ToString();
            // The active flag goes on the container element, and one ringpos child is written per
            // ring.
            XmlElement eMGRingsData = fileManager.createXMLElement(xmldoc, "MGRingsData", string.Empty, attr, values);
            for(int i = 0; i < NUMRINGS; i++)
            {
                values2[0] = i.ToString();
                values2[1] = ringpos[i].ToString();
                XmlElement ering=fileManager.createXMLElement(xmldoc, "ringpos", string.Empty, attr2, values2);
                eMGRingsData.AppendChild(ering);
            }

            root.AppendChild(eMGRingsData);
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            // Resetting first means that invalid, missing or inactive data leaves every ring at
            // position 0.
            ResetMG();
            if (valid)
            {
                LoadMGData(xmldoc);

                active = false;
                // Indexing an empty XmlNodeList gives null, which the next line checks.
                XmlNode eMGRingsData = xmldoc.GetElementsByTagName("MGRingsData")[0];
                if (eMGRingsData != null)
                    active = bool.Parse(eMGRingsData.Attributes["active"].Value);

                // Ring positions are restored only when the lock was saved as active.
                if (active)
                {
                    XmlNodeList ering = xmldoc.GetElementsByTagName("ringpos");
                    foreach (XmlNode xn in ering)
                    {
                        int ind = int.Parse(xn.Attributes["ind"].Value);
                        int pos= int.Parse(xn.Attributes["pos"].Value);
                        ringpos[ind] = pos;
                    }
                    UpdateRingsRot();
                }
            }
        }

    }

}
