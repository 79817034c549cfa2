/*
 * Drives a wandering creature through walking, standing and running, using flags and countdown
 * timers that FixedUpdate advances and swaps between. Walking moves it forward through the
 * CharacterController while it turns toward random headings, or steers aside while LookForward,
 * called from Update, reports an obstacle ahead. Standing slows it to a stop and plays random idle
 * clips until its timer runs out or the player comes near; being hit, burned or poisoned switches
 * it to running. Hits arrive as transform pairs through ArrowAdd before BeenHit reads the newest
 * one, and Die replaces the creature with a posed ragdoll that receives its arrows, effects and
 * fire and poison state.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class EupBrain : MonoBehaviour
{
    public float WalkSpeed = 1f;
    public float RunSpeed = 3f;
    /// <summary>
    /// Speed at the start of the current blend; currentSpeed is lerped from here toward the target
    /// speed.
    /// </summary>
    private float lastSpeed;
    public float RotSpeed = 1f;
    public float HitPoints = 1f;
    public float noticeDistance = 3f;
    /// <summary>
    /// Two-element [min, max] range from which Start draws noticeDistance when useRandomNoticeDist
    /// is set.
    /// </summary>
    public float[] noticeDistanceRandom = new float[] {3f, 6f};
    public bool useRandomNoticeDist = true;
    public Transform Rag;
    private float currentSpeed;
    /// <summary>
    /// Lerp factor for the speed blend, reset to 0 at each state change; Mathf.Lerp clamps it, so
    /// values past 1 hold the target speed.
    /// </summary>
    private float currentSpeedTme;
    private CharacterController CC;
    private Vector3 rotAngle;
    private bool Walking;
    private bool Standing;
    private bool Running;
    private bool Avoiding;
    /// <summary>
    /// True turns by positive yaw in avoiding, false by negative yaw.
    /// </summary>
    private bool avoidRight = true;
    public float avoidDist = 6f;
    public float raySpread = 0.65f;
    public float rayHeight = 1.6f;
    public float raydius = 0.5f;
    private float standingTme;
    private float walkingTme;
    private float rotatingTme;
    /// <summary>
    /// Each of these four ranges is read as [min, max] through indices 0 and 1, so each needs at
    /// least two elements.
    /// </summary>
    public float[] standingMinMax;
    public float[] walkingMinMax;
    public float[] runningMinMax;
    public float[] rotatingMinMax;
    /// <summary>
    /// Each entry is a Transform[] whose index 0 is the arrow and index 1 the body part it struck,
    /// whose name is matched against multiHit, headShot and ragdoll bone names; the last entry is
    /// the newest hit.
    /// </summary>
    private UnityScript.Lang.Array hitArrows = new UnityScript.Lang.Array();
    public string[] multiHit;
    /// <summary>
    /// Parallel to multiHit by index; a matched part with no entry here uses DefaultMultiHitPerc.
    /// </summary>
    public float[] multiHitPerc;
    public float DefaultMultiHitPerc = 0.5f;
    public string headShot;
    private int layerMask = 14337;
    private bool paused;
    public string walkAnim = "Walking";
    public string standAnim = "Standing";
    public string runAnim = "Running";
    public string[] Anims;
    /// <summary>
    /// Idle clip last started while standing; new idle clips and the timed return to walking wait
    /// until it stops playing.
    /// </summary>
    private string currentClip = "Default";
    private bool Dead;
    /// <summary>
    /// Impulse set by ArrowVel and applied in Die only to the bone struck by the newest arrow.
    /// </summary>
    private Vector3 endVelocity = Vector3.zero;
    private Transform Player;
    private bool OnFire;
    private bool Poisoned;
    private float fireTme;
    private float fireMax;
    private float poisonTme;
    private float poisonMax;
    public float fireDamage = 0.2f;
    public float poisonDamage = 0.2f;
    public bool Immune;
    public Transform Flames;
    public Light FlameLamp;
    public Transform PoisonSmoke;

    public virtual void Start ()
    {
        // GameObject.Find returns null when no object is named Player, and reading transform from
        // it then throws.
        this.Player = GameObject.Find("Player").transform;
        this.CC = (CharacterController)this.GetComponent(typeof(CharacterController));
        this.animation.wrapMode = WrapMode.Once;
        // The three movement clips loop, while every other clip plays once under the default mode.
        this.animation[this.walkAnim].wrapMode = WrapMode.Loop;
        this.animation[this.standAnim].wrapMode = WrapMode.Loop;
        this.animation[this.runAnim].wrapMode = WrapMode.Loop;
        // The target heading starts as the current one, so the first rotating steps hold still
        // until rotatingTme expires.
        this.rotAngle = this.transform.rotation.eulerAngles;
        this.Walking = true;
        this.animation.Play(this.walkAnim);
        this.standingTme = UnityEngine.Random.Range(this.standingMinMax[0], this.standingMinMax[1]);
        this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
        this.rotatingTme = UnityEngine.Random.Range(this.rotatingMinMax[0], this.rotatingMinMax[1]);
        if (this.useRandomNoticeDist) {
            this.noticeDistance = UnityEngine.Random.Range(this.noticeDistanceRandom[0], this.noticeDistanceRandom[1]);
        }
    }

    /// <summary>
    /// Stores a hit pair for BeenHit and Die; it must run before BeenHit for the same hit.
    /// </summary>
    public virtual void ArrowAdd (Transform[] newArrow)
    {
        this.hitArrows.Add(newArrow);
    }

    public virtual void ArrowVel (Vector3 newVel)
    {
        this.endVelocity = newVel;
    }

    public virtual void BeenHit (float damage)
    {
        Transform[] hitArrow;
        bool multiHitFound;
        int hitIndex;
        int i;

        // Reads only the newest pair, so hitArrows must hold at least one entry.
        hitArrow = (Transform[])this.hitArrows[this.hitArrows.length - 1];
        if (this.OnFire) {
            hitArrow[0].SendMessage("noFire", SendMessageOptions.DontRequireReceiver);
        }

        if (this.Poisoned) {
            hitArrow[0].SendMessage("noPoison", SendMessageOptions.DontRequireReceiver);
        }

        multiHitFound = false;
        hitIndex = 0;
        i = 0;
        // hitIndex counts the entries before the first matching name and stops growing after a
        // match. Example: multiHit {"Neck", "Leg"} and a hit on "Leg" gives hitIndex 1, so damage
        // 1 becomes multiHitPerc[1], or 0.5 by default when multiHitPerc has only one element.
        while (i < this.multiHit.Length) {
            if (this.multiHit[i] == hitArrow[1].name) {
                multiHitFound = true;
            }

            if (!(multiHitFound)) {
                hitIndex += 1;
            }

            i++;
        }

        if (multiHitFound) {
            if (this.multiHitPerc.Length > hitIndex) {
                damage *= this.multiHitPerc[hitIndex];
            } else {
                damage *= this.DefaultMultiHitPerc;
            }
        }

        this.HitPoints -= damage;
        // A head shot sets hit points to zero whatever the damage.
        if (hitArrow[1].name == this.headShot) {
            this.HitPoints = 0f;
        }

        // The Dead check keeps Die from running twice; a surviving creature starts running for a
        // time drawn from runningMinMax, blending up from its present speed.
        if (!(this.HitPoints > 0f) && !(this.Dead)) {
            this.Die();
        } else {
            this.Running = true;
            this.walkingTme = UnityEngine.Random.Range(this.runningMinMax[0], this.runningMinMax[1]);
            this.lastSpeed = this.currentSpeed;
            this.currentSpeedTme = 0f;
            this.animation.CrossFade(this.runAnim, 0.7f);
        }
    }

    /// <summary>
    /// Starts the flame effect and forces running, unlike FireArrow, which only sets the burn
    /// timer.
    /// </summary>
    public virtual void FireRange ()
    {
        if (!(this.OnFire) && !(this.Flames.particleSystem.isPlaying)) {
            this.Flames.particleSystem.Play();
            this.FlameLamp.enabled = true;
        }

        this.OnFire = true;
        // Each call restarts the burn with a fresh 5 to 10 second length, so repeated calls
        // prolong it.
        this.fireMax = UnityEngine.Random.Range(5f, 10f);
        this.fireTme = 0f;
        if (!(this.Running)) {
            this.Running = true;
            this.walkingTme = UnityEngine.Random.Range(this.runningMinMax[0], this.runningMinMax[1]);
            this.lastSpeed = this.currentSpeed;
            this.currentSpeedTme = 0f;
            this.animation.CrossFade(this.runAnim, 0.7f);
        }
    }

    public virtual void PoisonRange ()
    {
        // Immune blocks poison only; FireRange and FireArrow do not check it.
        if (!(this.Immune)) {
            if (!(this.Poisoned) && !(this.PoisonSmoke.particleSystem.isPlaying)) {
                this.PoisonSmoke.particleSystem.Play();
            }

            this.Poisoned = true;
            // Six seconds, restarted on every call.
            this.poisonMax = 6f;
            this.poisonTme = 0f;
            if (!(this.Running)) {
                this.Running = true;
                this.walkingTme = UnityEngine.Random.Range(this.runningMinMax[0], this.runningMinMax[1]);
                this.lastSpeed = this.currentSpeed;
                this.currentSpeedTme = 0f;
                this.animation.CrossFade(this.runAnim, 0.7f);
            }
        }
    }

    /// <summary>
    /// Sets burn state without starting particles or running; Update then applies fire damage until
    /// fireTme reaches effectMax.
    /// </summary>
    public virtual void FireArrow (float effectMax)
    {
        this.OnFire = true;
        this.fireMax = effectMax;
        this.fireTme = 0f;
    }

    public virtual void PoisonArrow (float effectMax)
    {
        if (!(this.Immune)) {
            this.Poisoned = true;
            this.poisonMax = effectMax;
            this.poisonTme = 0f;
        }
    }

    public virtual void Die ()
    {
        Transform ragdoll;
        Component[] ragParts;
        Component[] ownParts;
        int j;

        // Unparents arrows first so destroying this object does not take them along.
        foreach (Transform[] arrow in this.hitArrows) {
            if (arrow[0]) {
                arrow[0].parent = null;
            }
        }

        // Unparents the effects so they survive Destroy and can move onto the ragdoll.
        this.Flames.parent = null;
        this.PoisonSmoke.parent = null;
        ragdoll = (Transform)UnityEngine.Object.Instantiate(this.Rag, this.transform.position, this.transform.rotation);
        // Parts are paired by index, so the ragdoll's transform hierarchy must list bones in the
        // same order as this one's, and this one must have at least as many.
        ragParts = ragdoll.GetComponentsInChildren(typeof(Transform));
        ownParts = this.transform.GetComponentsInChildren(typeof(Transform));
        j = 0;
        while (j < ragParts.Length) {
            ragParts[j].transform.position = ownParts[j].transform.position;
            ragParts[j].transform.localRotation = ownParts[j].transform.localRotation;
            // Arrows go to the ragdoll bone named like the part they struck; only the newest one
            // pushes its bone, at the arrow's position.
            foreach (Transform[] arrow in this.hitArrows) {
                if (arrow[1].name == ragParts[j].transform.name) {
                    if (arrow[0]) {
                        arrow[0].parent = ragParts[j].transform;
                        if (ragParts[j].rigidbody) {
                            if (RuntimeServices.EqualityOperator(arrow, this.hitArrows[this.hitArrows.length - 1])) {
                                ragParts[j].rigidbody.AddForceAtPosition(this.endVelocity, arrow[0].position, ForceMode.Impulse);
                            }
                        }
                    }
                }
            }

            j++;
        }

        DeadAnimal deadAnimal;

        deadAnimal = (DeadAnimal)ragdoll.GetComponent(typeof(DeadAnimal));
        deadAnimal.Flames = this.Flames;
        deadAnimal.FlameLamp = this.FlameLamp;
        deadAnimal.PoisonSmoke = this.PoisonSmoke;
        // Burning and poisoned states pass on as whether the particles are playing, not as the
        // flags.
        deadAnimal.OnFire = this.Flames.particleSystem.isPlaying;
        deadAnimal.Poisoned = this.PoisonSmoke.particleSystem.isPlaying;
        deadAnimal.fireTme = this.fireTme;
        deadAnimal.poisonTme = this.poisonTme;
        deadAnimal.fireMax = this.fireMax;
        deadAnimal.poisonMax = this.poisonMax;
        deadAnimal.Player = this.Player;
        this.Flames.parent = deadAnimal.rootBone;
        this.PoisonSmoke.parent = deadAnimal.rootBone;
        // Destroy takes effect at the end of the frame, so Dead guards Update and BeenHit against
        // a second Die until then.
        this.Dead = true;
        UnityEngine.Object.Destroy(this.gameObject);
    }

    /// <summary>
    /// SimpleMove takes units per second and applies gravity, so currentSpeed acts as a ground
    /// speed.
    /// </summary>
    private void walking ()
    {
        Vector3 forward;

        forward = this.transform.TransformDirection(Vector3.forward);
        this.CC.SimpleMove(forward * this.currentSpeed);
    }

    private void rotating ()
    {
        // Slerps by a fraction of the remaining angle each step, so turns ease out as they near
        // rotAngle.
        this.transform.rotation = UnityEngine.Quaternion.Slerp(this.transform.rotation, Quaternion.Euler(this.rotAngle), Time.deltaTime * this.RotSpeed);
    }

    private void avoiding ()
    {
        float avoidSpeed;

        // Degrees of yaw per second: 35 walking, 70 running; at a 0.02 s step that is 0.7 or 1.4
        // degrees.
        avoidSpeed = 35f;
        if (this.Running) {
            avoidSpeed = 70f;
        }

        if (this.avoidRight) {
            this.transform.rotation = UnityEngine.Quaternion.Euler(this.transform.rotation.eulerAngles + new Vector3(0f, Time.deltaTime * avoidSpeed, 0f));
        } else {
            this.transform.rotation = UnityEngine.Quaternion.Euler(this.transform.rotation.eulerAngles - new Vector3(0f, Time.deltaTime * avoidSpeed, 0f));
        }
    }

    public virtual void FixedUpdate ()
    {
        if (this.Walking && !(this.paused)) {
            if (this.Avoiding) {
                this.avoiding();
            } else {
                this.rotating();
                this.rotatingTme -= Time.deltaTime;
                if (!(this.rotatingTme > 0f)) {
                    this.rotatingTme = UnityEngine.Random.Range(this.rotatingMinMax[0], this.rotatingMinMax[1]);
                    // The new heading lies within half a turn either way of the current one.
                    this.rotAngle = this.transform.rotation.eulerAngles + new Vector3(0f, UnityEngine.Random.Range(-180f, 180f), 0f);
                }
            }

            float currentNoticeDistance;

            // How close the player must be to keep the creature moving, four times
            // noticeDistance while running.
            currentNoticeDistance = this.noticeDistance;
            if (!(this.Running)) {
                // The factor grows one per second, so walking speed is reached in about a second;
                // the inequality stops the blend once Lerp returns WalkSpeed exactly.
                if (this.currentSpeed != this.WalkSpeed) {
                    this.currentSpeed = Mathf.Lerp(this.lastSpeed, this.WalkSpeed, this.currentSpeedTme);
                    this.currentSpeedTme += Time.deltaTime;
                }
            } else {
                if (!(this.currentSpeed >= this.RunSpeed)) {
                    this.currentSpeed = Mathf.Lerp(this.lastSpeed, this.RunSpeed, this.currentSpeedTme);
                    // Twice the rate, so running speed is reached in about half a second.
                    this.currentSpeedTme += Time.deltaTime * 2f;
                }

                currentNoticeDistance = this.noticeDistance * 4f;
            }

            this.walking();
            this.walkingTme -= Time.deltaTime;
            // Movement goes on while walk time remains or the player is within
            // currentNoticeDistance, and a player within noticeDistance refills the walk timer.
            // Otherwise running eases back to walking, and walking stops into standing.
            if (this.walkingTme > 0f || Vector3.Distance(this.Player.position, this.transform.position) < currentNoticeDistance) {
                if (Vector3.Distance(this.Player.position, this.transform.position) <= this.noticeDistance) {
                    this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
                }
            } else {
                if (this.Running) {
                    this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
                    this.animation.CrossFade(this.walkAnim, 0.7f);
                } else {
                    this.Walking = false;
                    this.Standing = true;
                    this.animation.CrossFade(this.standAnim, 0.7f);
                    this.standingTme = UnityEngine.Random.Range(this.standingMinMax[0], this.standingMinMax[1]);
                }

                this.Running = false;
                this.lastSpeed = this.currentSpeed;
                this.currentSpeedTme = 0f;
            }
        } else {
            if (this.Standing) {
                // The two opposite nudges cancel horizontally, while each SimpleMove call still
                // applies gravity to the standing creature.
                this.CC.SimpleMove(Vector3.forward * 0.01f);
                this.CC.SimpleMove(Vector3.forward * -0.01f);
                if (!(this.paused)) {
                    // Keeps gliding forward while slowing to zero over about a second.
                    if (this.currentSpeed > 0f) {
                        this.currentSpeed = Mathf.Lerp(this.lastSpeed, 0f, this.currentSpeedTme);
                        this.currentSpeedTme += Time.deltaTime;
                        this.walking();
                    }

                    // A close player or running state sends it back to walking; a running creature
                    // only crossfades to the run clip, with its timers left as they were.
                    if (Vector3.Distance(this.Player.position, this.transform.position) <= this.noticeDistance || this.Running) {
                        this.Walking = true;
                        this.lastSpeed = 0f;
                        if (!(this.Running)) {
                            this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
                            this.currentSpeedTme = 0f;
                            this.Standing = false;
                            this.standingTme = 0f;
                            this.animation.CrossFade(this.walkAnim, 1.5f);
                        } else {
                            this.animation.CrossFade(this.runAnim, 0.7f);
                        }
                    }

                    this.standingTme -= Time.deltaTime;
                    // Once standing time is spent and the current idle clip has ended, it returns
                    // to walking.
                    if (this.standingTme <= 0f && !(this.animation.IsPlaying(this.currentClip)) && !(this.Walking)) {
                        this.standingTme = 0f;
                        this.animation.Play(this.standAnim);
                        this.animation.CrossFade(this.walkAnim, 1f);
                        this.Walking = true;
                        this.lastSpeed = 0f;
                        this.Standing = false;
                        this.walkingTme = UnityEngine.Random.Range(this.walkingMinMax[0], this.walkingMinMax[1]);
                        this.currentSpeedTme = 0f;
                    }

                    if (!(this.Walking) && !(this.animation.IsPlaying(this.currentClip)) && !(this.currentSpeed > 0f)) {
                        // Integer Random.Range excludes its maximum, so any index of Anims can be
                        // picked; Anims must not be empty.
                        this.currentClip = this.Anims[UnityEngine.Random.Range(0, this.Anims.Length)];
                        this.animation.Play(this.currentClip);
                    }
                }
            }
        }
    }

    public virtual void LookForward ()
    {
        RaycastHit hit;
        Vector3 capsuleStart;
        Vector3 transformDirection;
        Vector3 eyePoint;
        Vector3 sideDirection;

        hit = default(RaycastHit);
        // The capsule spans raySpread to either side at rayHeight and sweeps forward avoidDist
        // against layerMask; a centre ray with its own mask can also start avoidance.
        if (!(this.Avoiding) && this.Walking) {
            capsuleStart = this.transform.TransformPoint(this.raySpread, this.rayHeight, 0f);
            transformDirection = this.transform.TransformDirection(Vector3.forward);
            if (UnityEngine.Physics.CapsuleCast(capsuleStart, this.transform.TransformPoint(-this.raySpread, this.rayHeight, 0f), this.raydius, transformDirection, out hit, this.avoidDist, this.layerMask) || UnityEngine.Physics.Raycast(this.transform.TransformPoint(new Vector3(0f, this.rayHeight, 0f)), this.transform.TransformDirection(Vector3.forward), this.avoidDist, 8192)) {
                eyePoint = this.transform.TransformPoint(new Vector3(0f, this.rayHeight, 0f));
                sideDirection = this.transform.TransformDirection(Vector3.right);
                // Turns away from the side that is blocked or where the obstacle lies; when both
                // sides are clear and it lies dead ahead the direction is random.
                if (UnityEngine.Physics.Raycast(eyePoint, sideDirection, 4f, this.layerMask) || !(this.transform.InverseTransformPoint(hit.point).x <= 0f)) {
                    this.avoidRight = false;
                } else {
                    eyePoint = this.transform.TransformPoint(new Vector3(0f, this.rayHeight, 0f));
                    sideDirection = this.transform.TransformDirection(-Vector3.right);
                    if (UnityEngine.Physics.Raycast(eyePoint, sideDirection, 4f, this.layerMask) || !(this.transform.InverseTransformPoint(hit.point).x >= 0f)) {
                        this.avoidRight = true;
                    } else {
                        if (UnityEngine.Random.value <= 0.5f) {
                            this.avoidRight = false;
                        } else {
                            this.avoidRight = true;
                        }
                    }
                }

                // From here FixedUpdate turns by avoiding instead of toward random headings.
                this.Avoiding = true;
            }
        } else {
            if (this.Avoiding && this.Walking) {
                capsuleStart = this.transform.TransformPoint(this.raySpread, this.rayHeight, 0f);
                transformDirection = this.transform.TransformDirection(Vector3.forward);
                // Ending avoidance needs both casts clear for avoidDist plus 2, a longer reach
                // than the start test, so avoidance does not toggle at its edge.
                if (!UnityEngine.Physics.CapsuleCast(capsuleStart, this.transform.TransformPoint(-this.raySpread, this.rayHeight, 0f), this.raydius, transformDirection, out hit, this.avoidDist + 2f, this.layerMask)) {
                    eyePoint = this.transform.TransformPoint(new Vector3(0f, this.rayHeight, 0f));
                    transformDirection = this.transform.TransformDirection(Vector3.forward);
                    if (!UnityEngine.Physics.Raycast(eyePoint, transformDirection, this.avoidDist + 2f, 8192)) {
                        this.Avoiding = false;
                        // Resets the target heading to the new facing, so rotating does not swing
                        // back toward the old target.
                        this.rotAngle = this.transform.rotation.eulerAngles;
                    }
                }
            }
        }
    }

    public virtual void Update ()
    {
        this.LookForward();
        if (this.OnFire && !(this.Dead)) {
            this.fireTme += Time.deltaTime;
            // Burning stops once fireTme reaches fireMax, but damage is still applied on that
            // frame.
            if (!(this.fireTme < this.fireMax)) {
                this.OnFire = false;
                if (this.Flames.particleSystem.isPlaying) {
                    this.Flames.particleSystem.Stop();
                    this.FlameLamp.enabled = false;
                }
            }

            // Damage per second; fireDamage 0.2 over a 5 second burn removes 1, the default
            // HitPoints.
            this.HitPoints -= this.fireDamage * Time.deltaTime;
            // A player within 2 units receives Flamed; no receiver is required.
            if (Vector3.Distance(this.Player.position, this.transform.position) <= 2f) {
                this.Player.SendMessage("Flamed", SendMessageOptions.DontRequireReceiver);
            }
        }

        if (this.Poisoned && !(this.Dead)) {
            this.poisonTme += Time.deltaTime;
            if (!(this.poisonTme < this.poisonMax)) {
                this.Poisoned = false;
                if (this.PoisonSmoke.particleSystem.isPlaying) {
                    this.PoisonSmoke.particleSystem.Stop();
                }
            }

            this.HitPoints -= this.poisonDamage * Time.deltaTime;
            if (Vector3.Distance(this.Player.position, this.transform.position) <= 2f) {
                this.Player.SendMessage("Poisoned", SendMessageOptions.DontRequireReceiver);
            }
        }

        // Catches deaths from fire and poison, which lower hit points outside BeenHit.
        if (!(this.HitPoints > 0f) && !(this.Dead)) {
            this.Die();
        }
    }
}
