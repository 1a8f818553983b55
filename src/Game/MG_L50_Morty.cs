/*
 * Moves a side-view character and tracks what it stands in or touches. Update runs a phase state
 * machine: 0 sets up idle, 1 waits for a lift ride, 10 and 11 walk, and 20 rides a lift. MoveLeft,
 * MoveRight, StopMoving and LiftingDone switch between these phases. Trigger callbacks record lift
 * entry and exit, collect the key, open the locked door when the key is held, and complete the
 * level at the exit. On every frame, whatever the phase, the torch light jitters in position and
 * intensity.
 */
using UnityEngine;

namespace Game
{


    public class MG_L50_Morty : MonoBehaviour
    {
        const float MOVESPEED = 150f;
        const float LIFTTRIGGERTIME = 0.5f;

        /// <summary>
        /// While riding a lift the gravity scale is 100 times the normal one.
        /// </summary>
        const float GRAVMULTNORMAL = 100f;
        const float GRAVMULTLIFT = 10000f;

        /// <summary>
        /// Phase 11 assigns these whole vectors to rb.velocity, so the vertical component is set to
        /// zero as well.
        /// </summary>
        Vector3 velocityLeft = new Vector3(-MOVESPEED, 0f);
        Vector3 velocityRight = new Vector3(MOVESPEED, 0f);
        Vector3 velocityZero = Vector3.zero;

        public Rigidbody2D rb;
        public Collider2D c2dCapsule;
        public Animator ator;

        public SpriteRenderer srTorch;
        public Fader fLockedDoor;

        public Transform ATorchLight;
        public Light TorchLight;

        //movement logic
        bool movingleft, movingright;
        bool lifting;

        //layermask
        int layerMaskFloors;
        int liftLayer;

        //lift
        bool standinginlift;
        float lifttimer;
        /// <summary>
        /// Taken from the parent of the lift trigger on entry and cleared on exit; the lift is told
        /// about Morty through it.
        /// </summary>
        MG_L50_Lift curLift;

        /// <summary>
        /// True from using the key on the lock until the door fade ends and the KEY item is gone.
        /// It holds one save block for that time.
        /// </summary>
        bool unlocking;

        const float TORCHLIGHTZ = -150f;
        /// <summary>
        /// Local positions for ATorchLight when idle, walking left and walking right; all three
        /// share TORCHLIGHTZ.
        /// </summary>
        Vector3 torchPosIdle = new Vector3(-32f, 192f, TORCHLIGHTZ);
        Vector3 torchPosLeft = new Vector3(-51f, 176f, TORCHLIGHTZ);
        Vector3 torchPosRight = new Vector3(51f, 176f, TORCHLIGHTZ);

        //torchlight
        const float TORCHLIGHJIGGLERAD = 3f;
        const float TORCHLIGHTDEFINT = 7f;
        const float TORCHLIGHTVAR = 0.15f;    //  min..max
        const float TORCHLIGHTINTSPEED = 0.08f;   //max +-change in int each frame
        const float TORCHLIGHTMININT = 6.85f;
        const float TORCHLIGHTMAXINT = 7.15f;
        /// <summary>
        /// Offset that accumulates from frame to frame; UpdateTorchLight keeps it within
        /// TORCHLIGHJIGGLERAD of the light's origin.
        /// </summary>
        Vector3 torchlightPos = Vector3.zero;
        float torchlightInt = TORCHLIGHTDEFINT;

        
        /// <summary>
        /// Trigger hashes in a fixed order: Idle, MoveL, MoveR, LookL, LookR. ResetTriggers clears
        /// all five.
        /// </summary>
        int[] atorparamhashes = new int[5];

        /// <summary>
        /// Starts at -1, which no Update branch handles, so nothing happens until a move call or
        /// another script sets a phase.
        /// </summary>
        public int phase = -1;

        
        void Start()
        {
            // GetMask gives a bitmask for IsTouchingLayers, while NameToLayer gives a layer index
            // to compare with gameObject.layer.
            layerMaskFloors = LayerMask.GetMask("Floors");
            liftLayer = LayerMask.NameToLayer("Lifts");

            rb.gravityScale = GRAVMULTNORMAL;

            atorparamhashes[0] = Animator.StringToHash("Idle");
            atorparamhashes[1] = Animator.StringToHash("MoveL");
            atorparamhashes[2] = Animator.StringToHash("MoveR");
            atorparamhashes[3] = Animator.StringToHash("LookL");
            atorparamhashes[4] = Animator.StringToHash("LookR");
        }


        void Update()
        {
            UpdateTorchLight();

            // The block taken at the lock is released only after the door fader has finished and
            // the KEY object is inactive.
            if (unlocking && !fLockedDoor.fading && !Level.Instance.IsActiveIO("KEY")) 
            { 
                Level.Instance.DecSaveBlockCnt();
                unlocking = false;
            }

            if (phase == 0) //idle phase
            {
                ResetTriggers();
                ator.SetTrigger("Idle");
                srTorch.enabled = true;
                ATorchLight.localPosition = torchPosIdle;

                // Re-arms the countdown on every return to idle inside a lift, so Morty must stand
                // still for 0.5 s before the ride starts.
                if (standinginlift) lifttimer = LIFTTRIGGERTIME;

                // Skipped while an unlock holds its save block.
                if(!unlocking)
                {
                    Level.Instance.IncSaveBlockCnt();
                    Level.Instance.DecSaveBlockCnt(); //make save button save the current setup
                }


                phase++;
            }
            
            else if (phase == 1)    //lift checks
            {
                if (standinginlift)
                {
                    // Runs only while still inside the lift trigger. Leaving the trigger clears
                    // standinginlift, which stops the countdown.
                    lifttimer -= GC.dt;
                    if (lifttimer <= 0f)
                    {
                        standinginlift = false;
                        lifting = true;
                        // Registers Morty on the lift and starts it. Phase 20 does nothing until
                        // LiftingDone moves the state machine on.
                        rb.gravityScale = GRAVMULTLIFT;
                        curLift.Morty = this;
                        curLift.Move();
                        phase = 20;
                    }
                }
            }

            else if (phase == 10) //moving phase
            {
                // Starts the footstep sound once, then moves straight to the per-frame movement
                // phase.
                GC.Instance.SfxPlay(SND.SFX_L50_FOOTSTEPS, true, 1f, true);
                phase++;
            }

            else if (phase == 11)   //while on the ground update movement
            {
                srTorch.enabled = false;
                // Velocity is applied only while the capsule touches a floor, so gravity acts
                // alone in the air. With no direction flag set, Morty goes back to idle.
                if (c2dCapsule.IsTouchingLayers(layerMaskFloors))
                {
                    if (movingleft)
                        rb.velocity = velocityLeft;
                    else if (movingright)
                        rb.velocity = velocityRight;
                    else
                        phase = 0;
                }
            }
            else if (phase == 20) //lifting phase
            {

            }
        }




        /// <summary>
        /// Ignored while already walking left or while riding. It does not clear movingright, and
        /// phase 11 checks movingleft first.
        /// </summary>
        public void MoveLeft()
        {
            if (!movingleft && !lifting)
            {
                movingleft = true;
                ResetTriggers();
                ator.SetTrigger("MoveL");
                ATorchLight.localPosition = torchPosLeft;
                phase = 10;
            }
        }

        public void MoveRight()
        {
            if (!movingright && !lifting)
            {
                movingright = true;
                ResetTriggers();
                ator.SetTrigger("MoveR");
                ATorchLight.localPosition = torchPosRight;
                phase = 10;
            }
        }

        /// <summary>
        /// Does nothing unless a direction flag is set. Phase 0 then switches to the idle animation
        /// and re-arms the lift timer.
        /// </summary>
        public void StopMoving()
        {
            if (movingleft || movingright)
            {
                GC.Instance.SfxStop(SND.SFX_L50_FOOTSTEPS);
                
                movingleft = movingright = false;
                rb.velocity = velocityZero;
                phase = 0;
            }
        }

        void UpdateTorchLight()
        {
            //random jiggling
            var newpos = Random.insideUnitCircle * TORCHLIGHJIGGLERAD;
            // Random walk: a step of up to radius 3 is added, then clamped back inside radius 3.
            torchlightPos += (Vector3) newpos;
            torchlightPos = Vector3.ClampMagnitude(torchlightPos, TORCHLIGHJIGGLERAD);
            TorchLight.transform.localPosition = torchlightPos;

            //random intensity
            var intdif = Random.Range(-TORCHLIGHTINTSPEED, TORCHLIGHTINTSPEED);
            // Random walk of at most ±0.08 per frame, clamped to 6.85–7.15 around the default of
            // 7.
            torchlightInt += intdif;
            torchlightInt = Mathf.Clamp(torchlightInt, TORCHLIGHTMININT, TORCHLIGHTMAXINT);
            TorchLight.intensity = torchlightInt;
        }

        /// <summary>
        /// Goes back to phase 1 rather than 0, so lifttimer is not re-armed. Because standinginlift
        /// is cleared, another ride needs a fresh entry into a lift trigger.
        /// </summary>
        public void LiftingDone()
        {
            lifting = false;
            standinginlift = false;
            rb.gravityScale = GRAVMULTNORMAL;
            Level.Instance.IncSaveBlockCnt();
            Level.Instance.DecSaveBlockCnt(); //make save button save the current setup
            phase = 1;
        }

        void ResetTriggers()
        {
            for(int i=0;i<5;i++)
                ator.ResetTrigger(atorparamhashes[i]);
        }

        private void OnTriggerEnter2D(Collider2D collision)
        {
            // Lifts are recognised by layer; everything else is matched by the collider's object
            // name.
            if (collision.gameObject.layer == liftLayer)
            {
                standinginlift = true;
                curLift = collision.transform.parent.GetComponent<MG_L50_Lift>();
            }
            else if (collision.name == "Key")
            {
                collision.gameObject.SetActive(false);
                var pch = Level.Instance.FindPCH("KEY");
                pch.PieceFound();
            }
            else if (collision.name == "Lock" && Level.Instance.Inv.ContainsKey("KEY"))
            {
                Level.Instance.IncSaveBlockCnt();
                Actions.RemoveIO("KEY", 0.5f);
                fLockedDoor.FadeOut(0.5f, Fader.FadeMode.FM_LINEAR, SAEB.SAEB_DEACTIVATE);
                GC.Instance.SfxPlay(SND.SFX_L50_USEKEY, false, 1f, true);
                unlocking = true;
            }
            else if (collision.name == "Exit")
            {
                GC.Instance.SfxFadeOut(SND.SFX_L50_BURNINGTORCH, 0.5f, true);
                Level.Instance.LevelCompleted(true);
            }

        }

        private void OnTriggerExit2D(Collider2D collision)
        {
            if (collision.gameObject.layer == liftLayer)
            {
                standinginlift = false;
                curLift = null;
            }
        }
    }
}
