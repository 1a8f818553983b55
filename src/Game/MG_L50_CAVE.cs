/*
 * Hosts a cave puzzle in which two on-screen arrows steer Morty left and right, among boxes,
 * sliding doors and lifts. ResetMG sets up a separate perspective camera that matches the main
 * orthographic view. The level's save and load callbacks store and restore several things: Morty's
 * and each box's position, the locked door and the key, each door's position and movement state,
 * and each lift's position and next direction. Loading ends by activating Morty and the boxes and
 * setting Morty's phase to 0.
 */
using UnityEngine;
using System.Xml;

namespace Game
{
    public class MG_L50_CAVE : MiniGame
    {
        public Camera mgcam;
        public MG_L50_Morty Morty;
        public GameObject goLockedDoor;
        public GameObject goKey;
        public Rigidbody2D[] rbBoxes;
        public MG_L50_Door[] Doors;
        public MG_L50_Lift[] Lifts;
        public SpriteRenderer srArrowLeft;
        public SpriteRenderer srArrowRight;
        public Sprite[] spArrowLeft = new Sprite[2];
        public Sprite[] spArrowRight = new Sprite[2];
        /// <summary>
        /// These record whether each arrow is held. Releasing one arrow while the other is still
        /// held then switches Morty to the other direction instead of stopping him.
        /// </summary>
        private bool arrowleftdown = false;
        private bool arrowrightdown = false;

        void Start()
        {
            GC.Instance.SfxPlay(SND.SFX_L50_BURNINGTORCH, true, 0.8f);
            Level.Instance.CB_SaveLevel += SaveData;
            Level.Instance.CB_LoadLevel += LoadData;
        }

        public override void ResetMG(int arg = -1)
        {
            // Takes the main camera's x and y but keeps the mini camera's own z.
            mgcam.transform.position = new Vector3(GC.Instance.camMain.transform.position.x, GC.Instance.camMain.transform.position.y, mgcam.transform.position.z);
            mgcam.rect = GC.Instance.camMain.rect;
            // Picks a perspective field of view that shows the same vertical extent as the main
            // orthographic camera at the mini camera's distance: fov = 2 * atan(orthographicSize /
            // |z|). For example, size 384 at z = -384 gives 90 degrees.
            mgcam.fieldOfView = 2f * Mathf.Rad2Deg * Mathf.Atan(GC.Instance.camMain.orthographicSize / Mathf.Abs(mgcam.transform.position.z));
            mgcam.gameObject.SetActive(true);
        }

        void Update()
        {
            if (phase == 0)
            {
            }
        }

        public void OnArrowLeftDown()
        {
            arrowleftdown = true;
            srArrowLeft.sprite = spArrowLeft[1];
            // If the right arrow is already held, pressing left changes only the sprite, and Morty
            // keeps his current motion.
            if (!arrowrightdown)
                Morty.MoveLeft();
        }

        public void OnArrowLeftUp()
        {
            arrowleftdown = false;
            srArrowLeft.sprite = spArrowLeft[0];
            if (!arrowrightdown)
                Morty.StopMoving();
            else
                Morty.MoveRight();
        }

        public void OnArrowRightDown()
        {
            arrowrightdown = true;
            srArrowRight.sprite = spArrowRight[1];
            if (!arrowleftdown)
                Morty.MoveRight();
        }

        public void OnArrowRightUp()
        {
            arrowrightdown = false;
            srArrowRight.sprite = spArrowRight[0];
            if (!arrowleftdown)
                Morty.StopMoving();
            else
                Morty.MoveLeft();
        }

        public void SaveData(XmlDocument xmldoc)
        {
            //MG_L50_CAVE
            string[] attnames = {"ind", "x", "y" };
            string[] attvals = {"", "", "" };
            string[] cattnames = {"lockisopen", "keypresent" };
            string[] cattvals = { "", "" };

            XmlElement root = xmldoc.DocumentElement;

            // The door is saved as open when the locked-door object is inactive, and the key as
            // present while its object is active.
            cattvals[0] = (!goLockedDoor.gameObject.activeSelf).ToString();
            cattvals[1] = goKey.gameObject.activeSelf.ToString();
            XmlElement cElement = fileManager.createXMLElement(xmldoc, "MGCaveData", "", cattnames, cattvals);

            // Morty reuses the ind, x and y attribute layout, with ind set to -1.
            attvals[0] = "-1";
            attvals[1] = Morty.transform.localPosition.x.ToString();
            attvals[2] = Morty.transform.localPosition.y.ToString();
            XmlElement vrElement = fileManager.createXMLElement(xmldoc, "morty", "", attnames, attvals);
            cElement.AppendChild(vrElement);

            // Boxes and doors are written together for exactly three indices, while lifts follow
            // the array length.
            for (int i=0; i<3; i++)
            {
                attvals[0] = i.ToString();
                attvals[1] = rbBoxes[i].transform.localPosition.x.ToString();
                attvals[2] = rbBoxes[i].transform.localPosition.y.ToString();
                XmlElement boxElement = fileManager.createXMLElement(xmldoc, "box", "", attnames, attvals);
                cElement.AppendChild(boxElement);

                // For doors, ind carries the movement state (1 opening, -1 closing, 0 idle)
                // instead of an index.
                attvals[0] = Doors[i].state.ToString();
                attvals[1] = Doors[i].transform.localPosition.x.ToString();
                attvals[2] = Doors[i].transform.localPosition.y.ToString();
                XmlElement doorElement = fileManager.createXMLElement(xmldoc, "door", "", attnames, attvals);
                cElement.AppendChild(doorElement);
            }

            for (int i = 0; i < Lifts.Length; i++)
            {
                // For lifts, ind carries nextdir.
                attvals[0] = Lifts[i].nextdir.ToString();
                attvals[1] = Lifts[i].transform.localPosition.x.ToString();
                attvals[2] = Lifts[i].transform.localPosition.y.ToString();
                XmlElement liftElement = fileManager.createXMLElement(xmldoc, "lift", "", attnames, attvals);
                cElement.AppendChild(liftElement);
            }

            root.AppendChild(cElement);
        }

        public void LoadData(XmlDocument xmldoc, bool valid)
        {
            // ResetMG runs even when the save is not valid, so the mini camera is set up on every
            // load.
            ResetMG();
            if (valid)
            {
                XmlNode cNode = xmldoc.GetElementsByTagName("MGCaveData")[0];
                if (cNode != null)
                {
                    goLockedDoor.SetActive(!bool.Parse(cNode.Attributes["lockisopen"].Value));
                    goKey.SetActive(bool.Parse(cNode.Attributes["keypresent"].Value));
                }

                XmlNode mNode = xmldoc.GetElementsByTagName("morty")[0];
                // Morty is placed one unit above the saved y.
                Morty.transform.localPosition = new Vector2(float.Parse(mNode.Attributes["x"].Value), float.Parse(mNode.Attributes["y"].Value) + 1);

                XmlNodeList cnodes = xmldoc.GetElementsByTagName("box");
                if (cnodes.Count > 0)
                {
                    int ind = 0;
                    // Boxes are matched to rbBoxes in document order.
                    foreach (XmlNode cnode in cnodes)
                    {
                        rbBoxes[ind].transform.localPosition = new Vector2(float.Parse(cnode.Attributes["x"].Value), float.Parse(cnode.Attributes["y"].Value));
                        ind++;
                    }
                }

                XmlNodeList dnodes = xmldoc.GetElementsByTagName("door");
                if (cnodes.Count > 0)
                {
                    int ind = 0;
                    foreach (XmlNode dnode in dnodes)
                    {
                        Doors[ind].transform.localPosition = new Vector3(float.Parse(dnode.Attributes["x"].Value), float.Parse(dnode.Attributes["y"].Value));
                        int state = int.Parse(dnode.Attributes["ind"].Value);
                        Doors[ind].state = state;
                        // A door saved while moving restarts Open or Close from its restored
                        // position, with a duration scaled to the remaining distance. An idle door
                        // keeps its position only.
                        if (state == -1)
                            Doors[ind].Close();
                        else if (state == 1)
                            Doors[ind].Open();
                        ind++;
                    }
                }

                XmlNodeList lnodes = xmldoc.GetElementsByTagName("lift");
                if (lnodes.Count > 0)
                {
                    int ind = 0;
                    foreach (XmlNode lnode in lnodes)
                    {
                        Lifts[ind].nextdir = int.Parse(lnode.Attributes["ind"].Value);
                        Lifts[ind].transform.localPosition = new Vector3(float.Parse(lnode.Attributes["x"].Value), float.Parse(lnode.Attributes["y"].Value));
                        ind++;
                    }
                }
            }

            // After any load, Morty and the first three boxes are active and Morty starts at phase
            // 0.
            Morty.gameObject.SetActive(true);
            for(int i=0; i<3; i++)
                rbBoxes[i].gameObject.SetActive(true);

            Morty.phase = 0;
        }
    }
}
