/*
 * Plays one story cutscene, intro or outro, as a frame-by-frame phase machine. Start waits two
 * frames, runs Init, then sets phase 0. Update's phase 0 starts the coroutine named by
 * cinematicName and sets phase 1. That coroutine ends by setting phase 99 (intro) or 199 (outro);
 * the skip button instead turns phase 1 into 50, which stops it. Both routes go through a tracking
 * phase to phase 100 or 200, which loads the level or the "Map" scene and parks at -1. Init fills
 * the Persons dictionary that each story coroutine reads by name.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Game
{
    public partial class Cinematics : MonoBehaviour 
    {
        /// <summary>
        /// Must be the exact name of one of the coroutine methods below, because it is passed to
        /// StartCoroutine by string; its last two characters must also parse as an integer in
        /// Update, e.g. "LevelOutro03" gives 3.
        /// </summary>
        public string					cinematicName;
        public GameObject				APERSONS;
        public GameObject				AS0;
        public GameObject				AS1;
        public GameObject				AS2;
        public AudioClip[]				aclips;

        /// <summary>
        /// Keyed by the name of each Person's parent object, e.g. "CH_MORTY"; filled once in Init
        /// and read with the indexer, so a missing key throws when a story asks for it.
        /// </summary>
        Dictionary<string,Person>       Persons							 =	new Dictionary<string, Person>();
        GameObject						goChapterAnnouncement;
        Fader							fChapterAnnouncement;
        /// <summary>
        /// Set in Init only when the chapter announcement was created; it gates both DisplayCA in
        /// LevelIntro01 and the delayed showing of the skip button in Update.
        /// </summary>
        bool							showca;
        TMPro.TextMeshPro				tmptCTitle;
        TMPro.TextMeshPro				tmptCSubtitle;
        I2.Loc.Localize					locCTitle;
        I2.Loc.Localize					locCSubtitle;
        /// <summary>
        /// Kept so phase 50 can stop the running story when the player skips.
        /// </summary>
        Coroutine						curcoroutine;
        float							gptimer;
        /// <summary>
        /// Camera background colour saved by Init and put back in phase 100 or 200 before the next
        /// scene loads.
        /// </summary>
        Color							cbak;

        /// <summary>
        /// -1 means idle, so Update does nothing until Start sets 0, and again after a scene load
        /// has been requested.
        /// </summary>
        public int						phase							 = -1;
        /// <summary>
        /// Passed as the second argument of LoadScene; cleared on the paths that already called
        /// DimGame or that reload a finished level.
        /// </summary>
        bool							dimgame							 = true;



        void Awake()
        {
        }
        /// <summary>
        /// Init runs only after two frames have passed; until phase becomes 0 the state machine in
        /// Update stays idle.
        /// </summary>
        IEnumerator Start()
        {
            yield return null;
            yield return null;

            Init();
            phase = 0;
            yield return null;
        }
        void Update()
        {
            // Runs for a single frame: phase++ below moves on to 1 so the story is started only
            // once.
            if(phase == 0)
            {
                if(cinematicName.Contains("Intro"))
                {
                    // When this check is true the story is never started and no tracking is sent:
                    // the code jumps straight to phase 100, which loads the level.
                    if(GC.Instance.CheckLevelState())      //  Reload for already finished levels.
                    {
                        dimgame = false;
                        phase = 100;
                        return;
                    }
                    GC.Instance.hintmeter = 0;
                    GC.Instance.skippuzzlemeter = 0;
                }

                // Phase becomes 1 before the coroutine starts, and OnClickedSkip acts only in
                // phase 1.
                phase++;

                int length = cinematicName.Length;
                // Reads the two trailing digits, e.g. "LevelIntro01" gives 1 and "LevelIntro11"
                // gives 11; int.Parse throws if they are not digits.
                int price = int.Parse(cinematicName.Substring(length - 2, 2));

                // For an intro whose number ends in 1 while the chapter announcement is set up,
                // the skip button stays hidden here; LevelIntro01 shows it itself after DisplayCA
                // returns.
                if((price % 10 == 1) && showca && cinematicName.Contains("Intro")) //  Don't allow skipping until chapter name disappears
                {

                }
                else
                {
                    GC.Instance.goSkip.SetActive(true);
                }

                GC.Instance.CheckForTransparentSpriteRenderersInCurrentScene();     //  Check Transparent Sprite Renderers
                GC.Instance.ChildToIndestructibleTransform(transform.parent.gameObject,GC.Instance.AnchorTLG,false);    //  Cinematic handles UI objects, so don't change this to false.

                // The string overload starts the method with that name on this component.
                curcoroutine = StartCoroutine(cinematicName);
                Actions.BlockUI(false);
            }
            else if(phase == 50)
            {
                // Phase 50 exists only through OnClickedSkip, so curcoroutine is already set when
                // it is stopped here.
                StopCoroutine(curcoroutine);
                GC.Instance.ctc.Disable();
                GC.Instance.goSkip.SetActive(false);

                if(cinematicName.Contains("Intro"))
                {
                    // On these levels the game is dimmed here and phase 110 waits for that fade to
                    // finish before tracking; dimgame is cleared because the dim has already
                    // happened.
                    if(GC.Instance.curlevel == 43 || GC.Instance.curlevel == 45)
                    {
                        GC.Instance.DimGame(0.3f);
                        dimgame = false;
                        phase = 110;
                    }
                    else
                    {
                        phase = 98;
                    }
                }
                else
                {
                    // Level 8 marks the water-flow sound for destruction and stops it before going
                    // to the skipped-outro tracking.
                    if(GC.Instance.curlevel == 8)
                    {
                        GC.Instance.sfx.SetDestroy(SND.SFX_L08_WATERFLOW,true);
                        GC.Instance.SfxStop(SND.SFX_L08_WATERFLOW);
                        phase = 198;
                    }
                    else if(GC.Instance.curlevel == 45)
                    {
                        GC.Instance.DimGame(0.3f);
                        dimgame = false;
                        phase = 210;
                    }
                    else
                    {
                        phase = 198;
                    }
                }
            }
            else if(phase == 98)
            {
                // Phases 98 and 198 report a skip, and 99 and 199 report a finished story;
                // "before" marks intros and "after" marks outros.
                GC.Instance.Track_story_skipped(GC.Instance.curlevel.ToString(),"before");
                phase = 100;
            }
            else if(phase == 99)
            {
                GC.Instance.Track_story_completed(GC.Instance.curlevel.ToString(),"before");
                phase = 100;
            }
            else if(phase == 100)
            {
                // The true argument keeps the world transform while the cutscene's parent moves
                // under the returned object.
                transform.parent.SetParent(GC.Instance.GetADestroy(),true);     
                GC.Instance.goSkip.SetActive(false);
                // Removes the listener that Init added, so a later click cannot reach this
                // component.
                GC.Instance.goSkip.GetComponent<Clickable>().Click.RemoveListener(OnClickedSkip);

                // The next game state and phase are set before LoadScene so that they are in place
                // when the level starts.
                GC.Instance.nextgs = GS.GS_PLAYING;
                GC.Instance.nextphase = 0;
                GC.Instance.camMain.backgroundColor = cbak;
                // "d2" pads the number to two digits, e.g. curlevel 3 loads "Level03".
                GC.Instance.LoadScene("Level" + GC.Instance.curlevel.ToString("d2"),dimgame,0);
                // Back to idle so the load is requested only once.
                phase = -1;
            }
            else if(phase == 110)
            {
                // Holds the skip path until the DimGame fade started in phase 50 has finished.
                if(!GC.Instance.faderDimGame.fading)
                {
                    phase = 98;
                }
            }

            else if(phase == 198)
            {
                GC.Instance.Track_story_skipped(GC.Instance.curlevel.ToString(),"after");

                // Only the skipped outro path fades out the level 54 engine sound, and only if it
                // is still playing.
                if(GC.Instance.curlevel == 54 && GC.Instance.sfx.isPlaying(SND.SFX_L54_PLANEENGINERUNNING))
                {
                    GC.Instance.sfx.SetDestroy(SND.SFX_L54_PLANEENGINERUNNING,true);
                    GC.Instance.SfxFadeOut(SND.SFX_L54_PLANEENGINERUNNING,0.5f,true);
                }


                phase = 200;
            }
            else if(phase == 199)
            {
                GC.Instance.Track_story_completed(GC.Instance.curlevel.ToString(),"after");
                phase = 200;
            }
            else if(phase == 200)
            {
                transform.parent.SetParent(GC.Instance.GetADestroy(),true);

                GC.Instance.goSkip.SetActive(false);
                GC.Instance.goSkip.GetComponent<Clickable>().Click.RemoveListener(OnClickedSkip);

                GC.Instance.nextgs = GS.GS_PLAYING;
                GC.Instance.nextphase = 0;
                GC.Instance.camMain.backgroundColor = cbak;
                // Same teardown as phase 100, but outros go on to the "Map" scene.
                GC.Instance.LoadScene("Map",dimgame,0);
                phase = -1;
            }
            else if(phase == 210)
            {
                if(!GC.Instance.faderDimGame.fading)
                {
                    phase = 198;
                }
            }
        }
        void Init()
        {
            // Must run before any story coroutine: it hooks the skip button, saves the camera
            // colour and builds Persons.
            GC.Instance.SetupScreenIntroOutro();
            GC.Instance.goSkip.GetComponent<Clickable>().Click.AddListener(OnClickedSkip);
            cbak = GC.Instance.camMain.backgroundColor;

            // The true argument includes inactive objects; the list's first entry is APERSONS's
            // own transform, which RemoveAt(0) drops so only its descendants are scanned.
            List<Transform> cltr = new List<Transform>(APERSONS.GetComponentsInChildren<Transform>(true));
            cltr.RemoveAt(0);
            
            foreach(Transform tr in cltr)       //  Persons
            {
                // A Person found below a nested child can be found again from its ancestors, so
                // the ContainsKey check keeps the first one and calls SetPos once per name.
                Person p = tr.gameObject.GetComponentInChildren<Person>(); 

                if(p != null && !Persons.ContainsKey(p.transform.parent.name))
                {
                    Persons[p.transform.parent.name] = p;
                    p.SetPos();     //  DONT EVER REMOVE.
                }
            }

            // True when curlevel leaves remainder 1, e.g. if LEVELSPERCHAPTER were 5 this would
            // hold for levels 1, 6 and 11.
            if(GC.Instance.curlevel % GC.Instance.LEVELSPERCHAPTER == 1)
            {
                // The announcement is created transparent so DisplayCA can fade it in later.
                goChapterAnnouncement = Instantiate<GameObject>(GC.Instance.refChapterAnnouncement);
                fChapterAnnouncement = goChapterAnnouncement.GetComponent<Fader>();
                fChapterAnnouncement.SetTransparent();

                // GameObject.Find searches the whole scene by name and finds only active objects,
                // so these texts must be active in the instantiated announcement and have unique
                // names.
                tmptCTitle          =   GameObject.Find("Chapter Title").GetComponent<TMPro.TextMeshPro>();
                tmptCSubtitle       =   GameObject.Find("Chapter Subtitle").GetComponent<TMPro.TextMeshPro>();
                locCTitle           =   tmptCTitle.GetComponent<I2.Loc.Localize>();
                locCSubtitle        =   tmptCSubtitle.GetComponent<I2.Loc.Localize>();

                showca              =   true;
            }
        }
        /// <summary>
        /// Clicks in any other phase are ignored, so skipping during the chapter announcement or
        /// after the story has ended does nothing.
        /// </summary>
        void OnClickedSkip() { if(phase == 1) phase = 50; }     //  Skip button: only while the story runs
        /// <summary>
        /// Shows the chapter announcement, holds it until lmbpressed or for 5 seconds, whichever
        /// comes first, fades it out and destroys it; LevelIntro01 waits on it with yield return,
        /// so the story continues only after it ends.
        /// </summary>
        IEnumerator DisplayCA()
        {
            // The chapter number is appended to the title's current text, e.g. curchapter 2 adds "
            // 2", while the subtitle term becomes "Chapter/ChapterSubtitle2".
            locCTitle.Term =   "Chapter/Chapter";                                           tmptCTitle.text     +=   " " +   GC.Instance.curchapter.ToString();
            locCSubtitle.Term  =   "Chapter/ChapterSubtitle" + GC.Instance.curchapter.ToString();

            yield return new WaitForSeconds(0.5f);
            fChapterAnnouncement.FadeIn(0.5f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_STOP,0); 
            GC.Instance.DimLoc(0.3f);
            // The fade-in lasts 0.5 seconds; the loop resumes once the Fader reports it has
            // finished.
            while(fChapterAnnouncement.fading)
            {
                yield return null;   
            }

            // Counts down by GC.dt on each frame after the yield, e.g. at a steady 0.02 per frame
            // the loop breaks after 250 frames without a press.
            float timer = 5.0f;
            while(!GC.Instance.lmbpressed)
            {
                yield return null;  
                timer -= GC.dt;
                if(timer <= 0)
                {
                    break;
                }
            }

            fChapterAnnouncement.FadeOut(0.3f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_STOP,0); 
            GC.Instance.UnDimLoc(0.3f);
            while(fChapterAnnouncement.fading)
            {
                yield return null;   
            }

            // Destroyed only after the fade-out has finished, so it does not disappear mid-fade.
            Destroy(goChapterAnnouncement);
            yield return new WaitForSeconds(0.5f);
        }


        /************************* Story *************************/
        IEnumerator LevelIntro01()
        {
            // Each Say below is followed by a wait until lmbpressed is true and then ShutUp, so
            // the player moves through every line by pressing; the short waits between keep one
            // press from reaching the next line.
            yield return new WaitForSeconds(0.3f);

            Person chMorty  =   Persons["CH_MORTY"];

            chMorty.SetPose(1,false);      chMorty.termBase =   "SB_C1L01I";    chMorty.Show();
            // Hidden at the start and enabled in the step where Morty bends over the suitcase.
            SpriteRenderer srSuitcase = GameObject.Find("SUITCASE").GetComponent<SpriteRenderer>();      srSuitcase.enabled = false;     //  Suitcase will be shown when Morty Opens it.

            // With the announcement, the game is undimmed first so it shows over the scene, and
            // the skip button is shown afterwards because Update held it back.
            if(showca)
            {
                GC.Instance.UnDimGame(0.3f);    
                while(GC.Instance.faderDimGame.fading)
                {
                    yield return null;   
                }

                yield return StartCoroutine(DisplayCA()); 
                GC.Instance.goSkip.SetActive(true);
            }
            else
            {
                GC.Instance.UnDimGame(0.3f);    
                while(GC.Instance.faderDimGame.fading)
                {
                    yield return null;   
                }
            }
           


            yield return new WaitForSeconds(0.2f);
            // Continues only once chMorty's mover reports it has stopped.
            chMorty.MoveS(1,Mover.MoveMode.MM_LINEAR);    while(chMorty.mover.moving)      {           yield return null;      }   //  Move To Suitcase
            chMorty.SetPose(11,false);      yield return new WaitForSeconds(1);     //  Bend
            chMorty.SetPose(12,false);      yield return new WaitForSeconds(0.6f);      srSuitcase.enabled  =   true;   //  Open Suitcase
            chMorty.SetPose(1,false);       yield return new WaitForSeconds(0.7f);      chMorty.SetPose(1,false);
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(4,false); 
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(1,false); 
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(14,false);
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(3,false); 
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(9,false); 
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(7,false); 
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(1,false); 
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(4,false); 
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(0.5f);
            // Tells Update that the intro finished without a skip, which leads to completed
            // tracking and the level load.
            phase = 99;
        }
        IEnumerator LevelOutro01()
        {
            yield return new WaitForSeconds(0.3f);
            // Each outro makes this call before its first line is spoken.
            GC.Instance.MF.Disable();


            Person chMorty  =   Persons["CH_MORTY"];    chMorty.SetPose(4,false);      chMorty.termBase =   "SB_C1L01O";    chMorty.Show();
            // Found while still active, because GameObject.Find skips inactive objects; it is
            // hidden at the "Letter Found" step.
            GameObject goLetter = GameObject.Find("LETTER");
            GC.Instance.UnDimGame(0.3f);    while(GC.Instance.faderDimGame.fading)      {           yield return null;      }
            yield return new WaitForSeconds(0.5f);
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(3,false); 
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(4,false); 
            yield return new WaitForSeconds(0.2f);   chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  chMorty.SetPose(5,false);   goLetter.SetActive(false);//  Letter Found
            yield return new WaitForSeconds(0.8f);
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);  GC.Instance.DimGame(0.5f);   while(GC.Instance.faderDimGame.fading)      {           yield return null;      }   //  Wait for Dim Game
            // AS0 and AS1 are swapped while the screen is fully dimmed, so the change is hidden by
            // the fade.
            AS0.SetActive(false);   AS1.SetActive(true);        chMorty.Hide();
            yield return new WaitForSeconds(0.2f);   GC.Instance.UnDimGame(0.5f);       while(GC.Instance.faderDimGame.fading)      {           yield return null;      }   //  Wait for Dim Game
            // The popup stays active until lmbpressed is true and is then deactivated before the
            // game dims back.
            yield return new WaitForSeconds(0.5f);   GC.Instance.ctc.Activate(0);     while(!GC.Instance.lmbpressed)  yield return null;   GC.Instance.ctc.Deactivate();  //  Letter Content PopUp           
            GC.Instance.DimGame(0.5f);   while(GC.Instance.faderDimGame.fading)      {           yield return null;      }   //  Wait for Dim Game                        
            // Reverses the earlier swap under a new dim, returning to the first view with chMorty
            // visible.
            AS0.SetActive(true);   AS1.SetActive(false);        chMorty.Show();
            yield return new WaitForSeconds(0.2f);   GC.Instance.UnDimGame(0.5f);       while(GC.Instance.faderDimGame.fading)      {           yield return null;      }   //  Wait for Dim Game
            yield return new WaitForSeconds(0.8f);
            chMorty.SetPose(1,false);    yield return new WaitForSeconds(0.2f);  chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(1,false);    chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(14,false);   chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(7,false);    chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(0.5f);
            // Tells Update that the outro finished without a skip, which leads to completed
            // tracking and the Map load.
            phase = 199;
        }


        IEnumerator LevelIntro02()
        {
            yield return new WaitForSeconds(0.3f);

            Person chMorty  =   Persons["CH_MORTY"];

            chMorty.SetPose(1,false);      chMorty.termBase =   "SB_C1L02I";    chMorty.Show();
            // Each story waits for the undim fade to end before it moves or speaks anyone.
            GC.Instance.UnDimGame(0.3f);    while(GC.Instance.faderDimGame.fading)      {           yield return null;      }

            yield return new WaitForSeconds(0.5f);
            chMorty.SetPose(3,false);    chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3,false);    chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(6,false);    yield return new WaitForSeconds(0.2f);  chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(1,false);    yield return new WaitForSeconds(0.2f);  chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(15,false);   chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.5f);


            // 0.5 seconds have already passed after the last ShutUp, so phase 99 is set directly.
            phase = 99;
        }
        IEnumerator LevelOutro02()
        {
            yield return new WaitForSeconds(0.3f);
            GC.Instance.MF.Disable();


            Person chMorty  =   Persons["CH_MORTY"];    chMorty.SetPose(1,false);      chMorty.termBase =   "SB_C1L02O";    chMorty.Show();
            GC.Instance.UnDimGame(0.3f);    while(GC.Instance.faderDimGame.fading)      {           yield return null;      }
            yield return new WaitForSeconds(0.5f);
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.3f);  chMorty.SetPose(9,false); 
            // The 0.02-second pauses here are far shorter than the 0.2 used in the other stories.
            yield return new WaitForSeconds(0.02f);   chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.02f);  chMorty.SetPose(7,false); 
            yield return new WaitForSeconds(0.02f);   chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.02f);

            yield return new WaitForSeconds(0.5f);
            phase = 199;
        }

        IEnumerator LevelIntro03()
        {
            yield return new WaitForSeconds(0.3f);

            Person chMorty  =   Persons["CH_MORTY"];

            chMorty.SetPose(1,false);      chMorty.termBase =   "SB_C1L03I";    chMorty.Show();
            GC.Instance.UnDimGame(0.3f);    while(GC.Instance.faderDimGame.fading)      {           yield return null;      }
            // Waits for the move to finish before the pose is reset and the lines start.
            chMorty.Move(1,Mover.MoveMode.MM_LINEAR);    while(chMorty.mover.moving)      {           yield return null;      }
            chMorty.SetPose(1,false);   yield return new WaitForSeconds(0.5f);

            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(4,false);       yield return new WaitForSeconds(0.2f);  chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);

            chMorty.SetPose(14,false);   chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(3,false);   yield return new WaitForSeconds(0.2f);  chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);
            chMorty.SetPose(4,false);   chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f);

            yield return new WaitForSeconds(0.5f);
            // Intro finished; Update reports completion and loads the level.
            phase = 99;
        }
        IEnumerator LevelOutro03()
        {
            yield return new WaitForSeconds(0.3f);
            GC.Instance.MF.Disable();


            Person chMorty  =   Persons["CH_MORTY"];           chMorty.SetPose(7,false);      chMorty.termBase =   "SB_C1L03O";    chMorty.Show();
            // Kate shares Morty's term base but is hidden here; her lines are only spoken after
            // the switch to AS1.
            Person chKate   =   Persons["CH_KATE"];            chKate.termBase  =   "SB_C1L03O";       chKate.Hide();

            // AS1 is switched on only long enough for GameObject.Find to reach Kate01 and Kate02,
            // which it cannot do while they are inactive, then switched off again.
            AS1.SetActive(true);
            Fader fKate01   =   GameObject.Find("Kate01").GetComponent<Fader>();       Fader fKate02   =   GameObject.Find("Kate02").GetComponent<Fader>();
            AS1.SetActive(false);


            GC.Instance.UnDimGame(0.3f);    while(GC.Instance.faderDimGame.fading)      {           yield return null;      }
            yield return new WaitForSeconds(0.5f);
            chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.2f); 
            chMorty.SetPose(6,false);   yield return new WaitForSeconds(0.2f);  chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  chMorty.SetPose(3,false); yield return new WaitForSeconds(0.2f);  chMorty.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chMorty.ShutUp();  yield return new WaitForSeconds(0.8f);
            GC.Instance.DimGame(0.3f);   while(GC.Instance.faderDimGame.fading)      {          yield return null;      }   //  Wait for Dim Game
            // Switches to the AS1 view under the dim; fKate01 fades in almost at once, so it is
            // already visible when the undim starts.
            AS0.SetActive(false);        chMorty.Hide();    AS1.SetActive(true);

            fKate01.FadeIn(0.01f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_STOP,0);
            yield return new WaitForSeconds(0.5f);
            GC.Instance.UnDimGame(0.3f);    while(GC.Instance.faderDimGame.fading)      {           yield return null;      }        //  Wait for Dim Game
            yield return new WaitForSeconds(0.4f + 0.5f);
            // Kate01 and Kate02 are swapped by short fades between Kate's lines, and the last line
            // is spoken after both have faded out.
            fKate01.FadeOut(0.1f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_STOP,0);     yield return new WaitForSeconds(0.3f);      chKate.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chKate.ShutUp();  yield return new WaitForSeconds(0.2f);  
            fKate02.FadeIn(0.1f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_STOP,0); yield return new WaitForSeconds(0.2f);  chKate.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chKate.ShutUp();  yield return new WaitForSeconds(0.2f);
            fKate02.FadeOut(0.1f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_STOP,0);    fKate01.FadeIn(0.1f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_STOP,0);  yield return new WaitForSeconds(0.2f);  chKate.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chKate.ShutUp();  yield return new WaitForSeconds(0.2f);
            fKate01.FadeOut(0.1f,Fader.FadeMode.FM_LINEAR,SAEB.SAEB_STOP,0);    yield return new WaitForSeconds(0.2f);  chKate.Say();  while(!GC.Instance.lmbpressed)  yield return null;  chKate.ShutUp();  yield return new WaitForSeconds(0.2f);
            yield return new WaitForSeconds(0.5f);
            // Outro finished; Update reports completion and loads the Map scene.
            phase = 199;
        }
    }
}
