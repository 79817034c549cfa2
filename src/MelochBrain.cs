/*
 * Runs one creature's AI as a set of flags: Walking, Standing, Chasing and Attacking. FixedUpdate
 * advances whichever of these is set, while Update handles obstacle steering and burn or poison
 * damage over time. Each hit must be recorded with ArrowAdd before BeenHit is called, because
 * BeenHit reads the newest recorded entry. ArrowVel supplies the impulse that Die later applies to
 * the ragdoll. Speed changes are eased by lerping from lastSpeed toward a target with
 * currentSpeedTme as the parameter, so each state change resets both. On death, Die swaps in a
 * ragdoll, moves arrows and effects onto it, and destroys this object.
 */
using System;
using Boo.Lang.Runtime;
using UnityEngine;

[Serializable]
public class MelochBrain : MonoBehaviour
{
    public float WalkSpeed = 1;
    public float RunSpeed = 3;
    /// <summary>
    /// Start of the current speed ease. Transitions copy currentSpeed here and zero
    /// currentSpeedTme, so the new ease begins from the speed the creature already had rather than
    /// jumping.
    /// </summary>
    private float lastSpeed;
    public float RotSpeed = 1;
    public float HitPoints = 1;
    public float noticeDistance = 3;
    /// <summary>
    /// Read as a [min, max] pair by Start, and only when useRandomNoticeDist is set. With the
    /// defaults, noticeDistance becomes a float between 3 and 6.
    /// </summary>
    public float[] noticeDistanceRandom = new float[] {3, 6};
    public bool useRandomNoticeDist = true;
    public Transform Rag;
    private float currentSpeed;
    /// <summary>
    /// Lerp parameter for the speed ease. Mathf.Lerp clamps it at 1, so a ramp that adds deltaTime
    /// finishes in one second, and one that adds twice deltaTime finishes in half a second.
    /// </summary>
    private float currentSpeedTme;
    private CharacterController CC;
    /// <summary>
    /// Euler heading that rotating() slerps toward while the creature wanders. It is reset to the
    /// current rotation when avoidance ends, so the creature does not swing back into the obstacle.
    /// </summary>
    private Vector3 rotAngle;
    /// <summary>
    /// FixedUpdate tests these in the order Walking, Standing, Chasing, Attacking. Running is not
    /// its own branch: it marks a faster spell of the Walking branch used for fleeing, and a
    /// standing creature with Running set is moved into that spell.
    /// </summary>
    private bool Walking;
    private bool Standing;
    private bool Running;
    private bool Attacking;
    private bool Chasing;
    /// <summary>
    /// While set, a creature that was shot keeps chasing for HitChaseMax seconds even when the
    /// player is far outside the give-up distance.
    /// </summary>
    private bool HitChase;
    private float HitChaseTme;
    public float HitChaseMax = 6.7f;
    private bool Avoiding;
    private bool avoidRight = true;
    public float avoidDist = 6;
    public float AttackAvoidDist = 3;
    /// <summary>
    /// Gates the turn in avoiding(). LookForward and AttackAvoid overwrite it, so the inspector
    /// value only matters until the first avoidance.
    /// </summary>
    public bool AttackAvoidRot = true;
    /// <summary>
    /// Forward casts sweep a capsule whose ends sit raySpread to the left and right of centre at
    /// height rayHeight, with radius raydius.
    /// </summary>
    public float raySpread = 0.65f;
    public float rayHeight = 1.6f;
    public float raydius = 0.5f;
    private float standingTme;
    private float walkingTme;
    private float rotatingTme;
    /// <summary>
    /// Each of these is read at indices 0 and 1 as a [min, max] range for Random.Range, so each
    /// needs at least two entries.
    /// </summary>
    public float[] standingMinMax;
    public float[] walkingMinMax;
    public float[] runningMinMax;
    public float[] rotatingMinMax;
    /// <summary>
    /// Each entry is a Transform[] where [0] is the arrow object and [1] is the body part it
    /// struck. BeenHit uses only the newest entry, while Die walks all of them.
    /// </summary>
    private UnityScript.Lang.Array hitArrows = new UnityScript.Lang.Array();
    public string[] multiHit;
    /// <summary>
    /// Parallel to multiHit by index. A listed part with no multiplier at its index falls back to
    /// DefaultMultiHitPerc.
    /// </summary>
    public float[] multiHitPerc;
    public float DefaultMultiHitPerc = 0.5f;
    /// <summary>
    /// A hit on the part with this name zeroes HitPoints whatever the multiplier.
    /// </summary>
    public string headShot;
    private int layerMask = 14337;
    private int AttackLayerMask = 12289;
    private bool paused;
    public string walkAnim = "Walking";
    public string standAnim = "Standing";
    public string runAnim = "Running";
    /// <summary>
    /// Idle clips picked at random while standing. AttackAnims are picked on reaching the player,
    /// but AttackMode only times damage for three clip names.
    /// </summary>
    public string[] Anims;
    public string[] AttackAnims;
    /// <summary>
    /// [min, max] range of damage sent with each MeleeHit message.
    /// </summary>
    public float[] AttackDamage = new float[] {5, 10};
    private float AttackAnimTme;
    /// <summary>
    /// Number of hits already dealt during the current attack clip. Each timing window in
    /// AttackMode requires a specific count, so each window can deal damage at most once per play.
    /// </summary>
    private int AttackHit;
    private string currentClip = "Default";
    private bool Dead;
    /// <summary>
    /// Impulse stored by ArrowVel. Die applies it to the ragdoll bone struck by the newest arrow.
    /// </summary>
    private Vector3 endVelocity = Vector3.zero;
    private Transform Player;
    private bool OnFire;
    private bool Poisoned;
    /// <summary>
    /// fireTme and poisonTme count up each Update, and the effect ends once a timer reaches its
    /// matching Max.
    /// </summary>
    private float fireTme;
    private float fireMax;
    private float poisonTme;
    private float poisonMax;
    public float fireDamage = 0.2f;
    public float poisonDamage = 0.2f;
    public Transform Flames;
    public Light FlameLamp;
    public Transform PoisonSmoke;
    private GameOptions Opts;

	public virtual void Start() {
		// The scene is searched by the GameController tag and the name Player, so both objects
		// must exist when Start runs.
		Opts = (GameOptions) GameObject.FindWithTag("GameController").GetComponent(typeof(GameOptions));
		Player = GameObject.Find("Player").transform;
		CC = (CharacterController) GetComponent(typeof(CharacterController));
		// All clips play once by default, so idle and attack clips end on their own, which
		// FixedUpdate and AttackMode detect with IsPlaying. Walk, stand and run loop.
		animation.wrapMode = WrapMode.Once;
		animation[walkAnim].wrapMode = WrapMode.Loop;
		animation[standAnim].wrapMode = WrapMode.Loop;
		animation[runAnim].wrapMode = WrapMode.Loop;
		// Seeding rotAngle with the current heading keeps the first wander step from turning the
		// creature.
		rotAngle = transform.rotation.eulerAngles;
		Walking = true;
		animation.Play(walkAnim);
		standingTme = UnityEngine.Random.Range(standingMinMax[0], standingMinMax[1]);
		walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
		rotatingTme = UnityEngine.Random.Range(rotatingMinMax[0], rotatingMinMax[1]);
		if (useRandomNoticeDist) {
			noticeDistance = UnityEngine.Random.Range(noticeDistanceRandom[0], noticeDistanceRandom[1]);
		}
	}

	/// <summary>
	/// Records the arrow and struck part. This must happen before BeenHit for the same hit.
	/// </summary>
	public virtual void ArrowAdd(Transform[] newArrow) {
		hitArrows.Add(newArrow);
	}

	/// <summary>
	/// Each call overwrites the previous value, so only the velocity from the latest call reaches
	/// Die.
	/// </summary>
	public virtual void ArrowVel(Vector3 newVel) {
		endVelocity = newVel;
	}

	public virtual void BeenHit(float damage) {
		// The newest recorded arrow is treated as the one causing this damage.
		var hitArrow = (Transform[]) hitArrows[hitArrows.length - 1];
		// While burning or poisoned, a "noFire" or "noPoison" message goes to the new arrow's
		// object. DontRequireReceiver means nothing fails if no handler exists.
		if (OnFire)
		    hitArrow[0].SendMessage("noFire", SendMessageOptions.DontRequireReceiver);
		if (Poisoned)
		    hitArrow[0].SendMessage("noPoison", SendMessageOptions.DontRequireReceiver);
		var multiHitFound = false;
		var hitIndex = 0;
		// hitIndex counts the entries before the first name that matches the struck part. It stops
		// rising once multiHitFound is set, so hitIndex indexes multiHitPerc for that part. For
		// example, with multiHit {"Leg","Neck"} and a hit on "Neck", hitIndex is 1.
		foreach (var part in multiHit)
		{
		    if (part == hitArrow[1].name)
		        multiHitFound = true;
		    if (!multiHitFound)
		        hitIndex++;
		}
		// Example: damage 10 on the part at hitIndex 1 with multiHitPerc {2}: the length 1 is not
		// greater than 1, so the default 0.5 gives 5 damage.
		if (multiHitFound)
		{
		    if (multiHitPerc.Length > hitIndex)
		        damage = damage * multiHitPerc[hitIndex];
		    else
		        damage = damage * DefaultMultiHitPerc;
		}
		HitPoints = HitPoints - damage;
		if (hitArrow[1].name == headShot)
		    HitPoints = 0;
		// The Dead check stops a second Die. A surviving creature reacts only if it is not already
		// chasing, attacking or fleeing.
		if (HitPoints <= 0 && !Dead)
		    Die();
		else if (!Chasing && !Attacking && !Running)
		{
		    HitChaseTme = 0;
		    HitChase = true;
		    if (Walking)
		    {
		        // From walking, the chase ease starts at the current speed. From standing, the
		        // other branch starts it at zero.
		        lastSpeed = currentSpeed;
		        Chasing = true;
		        audio.volume = Opts.SFXvol;
		        audio.Play();
		        currentSpeedTme = 0;
		        animation.CrossFade(runAnim, 0.7f);
		        Walking = false;
		        // At parameter 0, Lerp returns lastSpeed, so speed is unchanged here and ChaseMode
		        // raises it on later steps.
		        currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
		    }
		    else
		    {
		        lastSpeed = 0;
		        Chasing = true;
		        audio.volume = Opts.SFXvol;
		        audio.Play();
		        currentSpeedTme = 0;
		        animation.CrossFade(runAnim, 0.7f);
		        Standing = false;
		    }
		}
	}

	public virtual void FireRange() {
		// Effects start only if the creature is not already burning and the particles are not
		// playing. Repeated calls still restart the timer with a fresh 5 to 10 second duration.
		if (!OnFire && !Flames.particleSystem.isPlaying)
		{
		    Flames.particleSystem.Play();
		    Flames.audio.Play();
		    FlameLamp.enabled = true;
		}
		OnFire = true;
		fireMax = UnityEngine.Random.Range(5f, 10f);
		fireTme = 0;
		// A standing creature is marked Running. FixedUpdate's Standing branch turns that into a
		// fleeing run.
		if (Standing)
		    Running = true;
	}

	public virtual void PoisonRange() {
		if (!Poisoned && !PoisonSmoke.particleSystem.isPlaying)
		{
		    PoisonSmoke.particleSystem.Play();
		    PoisonSmoke.audio.Play();
		}
		Poisoned = true;
		// Poison from range lasts a fixed 6 seconds, unlike fire's random duration.
		poisonMax = 6;
		poisonTme = 0;
		if (Standing)
		    Running = true;
	}

	/// <summary>
	/// Sets the burn state and duration from the caller without starting the flame particles, sound
	/// or lamp that FireRange starts.
	/// </summary>
	public virtual void FireArrow(float effectMax) {
		OnFire = true;
		fireMax = effectMax;
		fireTme = 0;
		if (Standing)
		    Running = true;
	}

	public virtual void PoisonArrow(float effectMax) {
		Poisoned = true;
		poisonMax = effectMax;
		poisonTme = 0;
		if (Standing)
		    Running = true;
	}

	public virtual void Die() {
		// Arrows are detached first so that destroying this object at the end does not take them
		// with it. Entries whose arrow object is already gone test false and are skipped.
		foreach (Transform[] hitArrow in hitArrows)
		{
		    if (hitArrow[0])
		    {
		        hitArrow[0].parent = null;
		    }
		}
		// The effect objects are detached for the same reason. They are reparented to the ragdoll
		// below.
		Flames.parent = null;
		PoisonSmoke.parent = null;
		var newRag = (Transform) Instantiate(Rag, transform.position, transform.rotation);
		var ragBones = newRag.GetComponentsInChildren(typeof(Transform));
		var ownBones = transform.GetComponentsInChildren(typeof(Transform));
		// Bones are paired by index in GetComponentsInChildren order. The ragdoll hierarchy must
		// therefore list matching bones in the same order, and this object needs at least as many
		// transforms.
		for (var i = 0; i < ragBones.Length; i++)
		{
		    ragBones[i].transform.position = ownBones[i].transform.position;
		    ragBones[i].transform.localRotation = ownBones[i].transform.localRotation;
		    foreach (Transform[] arrowInfo in hitArrows)
		    {
		        // An arrow is parented to the ragdoll bone that has the same name as the part it
		        // struck.
		        if (arrowInfo[1].name == ragBones[i].transform.name && arrowInfo[0])
		        {
		            arrowInfo[0].parent = ragBones[i].transform;
		            // Only the newest recorded arrow pushes its bone, using the ArrowVel impulse
		            // at the arrow's position, and only when that bone has a rigidbody.
		            if (ragBones[i].rigidbody && RuntimeServices.EqualityOperator(arrowInfo, hitArrows[(hitArrows.length - 1)]))
		            {
		                ragBones[i].rigidbody.AddForceAtPosition(endVelocity, arrowInfo[0].position, ForceMode.Impulse);
		            }
		        }
		    }
		}
		// The ragdoll prefab must carry a DeadAnimal component on its root. Burning and poisoning
		// are handed over from whether the particles are playing, together with the elapsed and
		// maximum timers.
		var deadAnimal = (DeadAnimal) newRag.GetComponent(typeof(DeadAnimal));
		deadAnimal.Flames = Flames;
		deadAnimal.FlameLamp = FlameLamp;
		deadAnimal.PoisonSmoke = PoisonSmoke;
		deadAnimal.OnFire = Flames.particleSystem.isPlaying;
		deadAnimal.Poisoned = PoisonSmoke.particleSystem.isPlaying;
		deadAnimal.fireTme = fireTme;
		deadAnimal.poisonTme = poisonTme;
		deadAnimal.fireMax = fireMax;
		deadAnimal.poisonMax = poisonMax;
		deadAnimal.Player = Player;
		Flames.parent = deadAnimal.rootBone;
		PoisonSmoke.parent = deadAnimal.rootBone;
		// Dead is set before Destroy, which takes effect at the end of the frame, so the Dead
		// checks in BeenHit and Update prevent a second Die meanwhile.
		Dead = true;
		Destroy(gameObject);
	}

	private void walking() {
		// SimpleMove ignores the vertical part of the velocity and applies gravity itself, so only
		// currentSpeed along the facing matters.
		CC.SimpleMove((transform.TransformDirection(Vector3.forward) * currentSpeed));
	}

	private void rotating() {
		// Each step covers deltaTime times RotSpeed of the remaining angle, so turns slow down as
		// the creature nears rotAngle.
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(rotAngle), Time.deltaTime * RotSpeed);
	}

	private void avoiding() {
		if (AttackAvoidRot)
		{
		    // Turns at a fixed rate in degrees per second, doubled while fleeing or chasing.
		    // Example: a 0.02 second step at 70 turns 1.4 degrees.
		    var avoidSpeed = 35f;
		    if (Running || Chasing)
		        avoidSpeed = 70;
		    if (avoidRight)
		        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(0, Time.deltaTime * avoidSpeed, 0));
		    else
		        transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles - new Vector3(0, Time.deltaTime * avoidSpeed, 0));
		}
	}

	public virtual void FixedUpdate() {
		if (Walking && !paused)
		{
		    // While avoiding, the wander turn and its timer are paused and only the avoidance turn
		    // runs.
		    if (Avoiding)
		        avoiding();
		    else
		    {
		        rotating();
		        rotatingTme = rotatingTme - Time.deltaTime;
		        if (rotatingTme <= 0)
		        {
		            rotatingTme = UnityEngine.Random.Range(rotatingMinMax[0], rotatingMinMax[1]);
		            // The new heading is up to 180 degrees either way from the current facing, not
		            // from a fixed world direction.
		            rotAngle = transform.rotation.eulerAngles + new Vector3(0, UnityEngine.Random.Range(-180f, 180f), 0);
		        }
		    }
		    if (!Running)
		    {
		        // Burning or poisoning while walking switches to a run with a runningMinMax
		        // duration. The ease starts from the current speed.
		        if (OnFire || Poisoned)
		        {
		            Running = true;
		            walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
		            lastSpeed = currentSpeed;
		            animation.CrossFade(runAnim, 0.7f);
		            currentSpeedTme = 0;
		            currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
		        }
		        else
		        {
		            currentSpeed = Mathf.Lerp(lastSpeed, WalkSpeed, currentSpeedTme);
		            currentSpeedTme = currentSpeedTme + Time.deltaTime;
		            // Noticing the player clears Walking, so on later steps FixedUpdate falls
		            // through to the Chasing branch.
		            if (Vector3.Distance(Player.position, transform.position) <= noticeDistance && !Running)
		            {
		                lastSpeed = currentSpeed;
		                Chasing = true;
		                audio.volume = Opts.SFXvol;
		                audio.Play();
		                currentSpeedTme = 0;
		                animation.CrossFade(runAnim, 0.7f);
		                Walking = false;
		                currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
		            }
		        }
		    }
		    else
		    {
		        // While running, the ease toward RunSpeed advances twice as fast and finishes in
		        // half a second.
		        currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
		        currentSpeedTme = currentSpeedTme + (Time.deltaTime * 2);
		    }
		    walking();
		    walkingTme = walkingTme - Time.deltaTime;
		    if (walkingTme <= 0)
		    {
		        // When the timer expires, a run continues while fire or poison lasts and otherwise
		        // drops back to walking. A plain walk ends in standing.
		        if (Running)
		            if (OnFire || Poisoned)
		                walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
		            else
		            {
		                walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
		                animation.CrossFade(walkAnim, 0.7f);
		                Running = false;
		                lastSpeed = currentSpeed;
		                currentSpeedTme = 0;
		            }
		        else
		        {
		            Walking = false;
		            Standing = true;
		            animation.CrossFade(standAnim, 0.7f);
		            standingTme = UnityEngine.Random.Range(standingMinMax[0], standingMinMax[1]);
		            lastSpeed = currentSpeed;
		            currentSpeedTme = 0;
		        }
		    }
		}
		else if (Standing)
		{
		    // The forward and backward nudges cancel horizontally. Each SimpleMove still applies
		    // gravity to the standing controller.
		    CC.SimpleMove((Vector3.forward) * .01f);
		    CC.SimpleMove((Vector3.forward) * -.01f);
		    if (!paused)
		    {
		        // The creature keeps moving forward while it decelerates from lastSpeed to zero
		        // over about one second.
		        if (currentSpeed > 0)
		        {
		            currentSpeed = Mathf.Lerp(lastSpeed, 0, currentSpeedTme);
		            currentSpeedTme = currentSpeedTme + Time.deltaTime;
		            walking();
		        }
		        if (Vector3.Distance(Player.position, transform.position) <= noticeDistance)
		        {
		            lastSpeed = 0;
		            Chasing = true;
		            audio.volume = Opts.SFXvol;
		            audio.Play();
		            currentSpeedTme = 0;
		            animation.CrossFade(runAnim, 0.7f);
		            Standing = false;
		        }
		        else
		            if (Running)
		            {
		                Walking = true;
		                lastSpeed = 0;
		                Running = true;
		                walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
		                currentSpeedTme = 0;
		                animation.CrossFade(runAnim, 0.7f);
		                Standing = false;
		            }
		        standingTme = standingTme - Time.deltaTime;
		        // Walking resumes only after the stand timer runs out and the current idle clip
		        // has finished playing.
		        if (standingTme <= 0 && !animation.IsPlaying(currentClip) && !Walking && !Chasing && !Attacking)
		        {
		            standingTme = 0;
		            animation.Play(standAnim);
		            animation.CrossFade(walkAnim, 1);
		            Walking = true;
		            lastSpeed = 0;
		            Standing = false;
		            walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
		            currentSpeedTme = 0;
		        }
		        // Once stopped and between idle clips, a random clip from Anims plays, so Anims
		        // must not be empty.
		        if (!Walking && !Chasing && !Attacking && !animation.IsPlaying(currentClip) && currentSpeed <= 0)
		        {
		            currentClip = Anims[UnityEngine.Random.Range(0, Anims.Length)];
		            animation.Play(currentClip);
		        }
		    }
		}
		else if (Chasing)
		    ChaseMode();
		else
		    if (Attacking)
		        AttackMode();
	}

	private void ChaseMode() {
		if (!Avoiding)
		{
		    // The look target keeps the creature's own height, so it turns only about the vertical
		    // axis.
		    var targetLookAt = Quaternion.LookRotation(new Vector3(Player.position.x, transform.position.y, Player.position.z) - transform.position, Vector3.up);
		    transform.rotation = Quaternion.Slerp(transform.rotation, targetLookAt, Time.deltaTime * 4);
		}
		else
		    avoiding();
		// Acceleration toward RunSpeed completes in half a second from lastSpeed.
		currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
		currentSpeedTme = currentSpeedTme + (Time.deltaTime * 2);
		CC.SimpleMove((transform.TransformDirection(Vector3.forward) * currentSpeed));
		if (HitChase)
		{
		    HitChaseTme = HitChaseTme + Time.deltaTime;
		    if (HitChaseTme >= HitChaseMax)
		    {
		        HitChaseTme = 0;
		        HitChase = false;
		    }
		}
		// Attacks begin within 1.5 units but end only beyond 1.8 in AttackMode. The gap stops the
		// creature flickering between the two states at the boundary.
		if (Vector3.Distance(Player.position, transform.position) <= 1.5)
		{
		    AttackAnimTme = 0;
		    AttackHit = 0;
		    currentClip = AttackAnims[UnityEngine.Random.Range(0, AttackAnims.Length)];
		    animation.CrossFade(currentClip, 0.5f);
		    Chasing = false;
		    Attacking = true;
		    lastSpeed = currentSpeed;
		    currentSpeedTme = 0;
		    HitChase = false;
		    HitChaseTme = 0;
		}
		else
		    if (Vector3.Distance(Player.position, transform.position) >= noticeDistance * 2 && !HitChase)
		    {
		        Chasing = false;
		        Walking = true;
		        walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
		        animation.CrossFade(walkAnim, 0.7f);
		        currentClip = Anims[UnityEngine.Random.Range(0, Anims.Length)];
		        lastSpeed = currentSpeed;
		        currentSpeedTme = 0;
		    }
		// Fire or poison overrides chasing and attacking, even if an attack was started earlier in
		// this same step, and turns the creature into a fleeing run.
		if (OnFire || Poisoned)
		{
		    HitChase = false;
		    HitChaseTme = 0;
		    Chasing = false;
		    Attacking = false;
		    Walking = true;
		    Running = true;
		    walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
		    lastSpeed = currentSpeed;
		    animation.CrossFade(runAnim, 0.7f);
		    currentSpeedTme = 0;
		    currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
		    currentClip = Anims[UnityEngine.Random.Range(0, Anims.Length)];
		}
	}

	private void AttackMode() {
		// Turns toward the player faster than in ChaseMode while slowing to a stop over half a
		// second.
		var targetLook = Quaternion.LookRotation(new Vector3(Player.position.x, transform.position.y, Player.position.z) - transform.position, Vector3.up);
		transform.rotation = Quaternion.Slerp(transform.rotation, targetLook, Time.deltaTime * 5);
		currentSpeed = Mathf.Lerp(lastSpeed, 0, currentSpeedTme);
		currentSpeedTme = currentSpeedTme + (Time.deltaTime * 2);
		CC.SimpleMove((transform.TransformDirection(Vector3.forward) * currentSpeed));
		AttackAnimTme = AttackAnimTme + Time.deltaTime;
		// Damage timing is keyed to clip names: Attacking_Bite hits once at 0.541 seconds,
		// Attacking_LR twice at 0.6 and 0.92, and Attacking_UD once at 0.791. Each hit requires
		// the player within 1.8 units, and other clip names deal no damage.
		if (currentClip == "Attacking_Bite")
		{
		    if (AttackAnimTme >= 0.541f && AttackHit == 0 && Vector3.Distance(Player.position, transform.position) <= 1.8)
		    {
		        Player.SendMessage("MeleeHit", UnityEngine.Random.Range(AttackDamage[0], AttackDamage[1]), SendMessageOptions.DontRequireReceiver);
		        Player.SendMessage("HitSound", 1, SendMessageOptions.DontRequireReceiver);
		        AttackHit = 1;
		    }
		}
		else
		    if (currentClip == "Attacking_LR")
		    {
		        if (AttackAnimTme >= 0.6f && AttackHit == 0 && Vector3.Distance(Player.position, transform.position) <= 1.8)
		        {
		            Player.SendMessage("MeleeHit", UnityEngine.Random.Range(AttackDamage[0], AttackDamage[1]), SendMessageOptions.DontRequireReceiver);
		            Player.SendMessage("HitSound", 0, SendMessageOptions.DontRequireReceiver);
		            AttackHit = 1;
		        }
		        else
		            if (AttackAnimTme >= 0.92f && AttackHit == 1 && Vector3.Distance(Player.position, transform.position) <= 1.8)
		            {
		                Player.SendMessage("MeleeHit", UnityEngine.Random.Range(AttackDamage[0], AttackDamage[1]), SendMessageOptions.DontRequireReceiver);
		                Player.SendMessage("HitSound", 0, SendMessageOptions.DontRequireReceiver);
		                AttackHit = 2;
		            }
		    }
		    else
		        if (currentClip == "Attacking_UD" && AttackAnimTme >= 0.791f && AttackHit == 0 && Vector3.Distance(Player.position, transform.position) <= 1.8)
		        {
		            Player.SendMessage("MeleeHit", UnityEngine.Random.Range(AttackDamage[0], AttackDamage[1]), SendMessageOptions.DontRequireReceiver);
		            Player.SendMessage("HitSound", 0, SendMessageOptions.DontRequireReceiver);
		            AttackHit = 1;
		        }
		// When a clip ends, another random attack clip starts and the hit count and clip timer
		// reset.
		if (!animation.IsPlaying(currentClip))
		{
		    currentClip = AttackAnims[UnityEngine.Random.Range(0, AttackAnims.Length)];
		    animation.Play(currentClip);
		    AttackAnimTme = 0;
		    AttackHit = 0;
		}
		if (Vector3.Distance(Player.position, transform.position) > 1.8)
		{
		    Attacking = false;
		    Chasing = true;
		    // The chase restarts from a standstill, since the attack has just slowed the creature
		    // down.
		    lastSpeed = 0;
		    currentSpeedTme = 0;
		    animation.CrossFade(runAnim, 0.5f);
		}
		if (OnFire || Poisoned)
		{
		    Attacking = false;
		    Chasing = false;
		    Walking = true;
		    Running = true;
		    walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
		    lastSpeed = currentSpeed;
		    animation.CrossFade(runAnim, 0.7f);
		    currentSpeedTme = 0;
		    currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
		    currentClip = Anims[UnityEngine.Random.Range(0, Anims.Length)];
		}
	}

	public virtual void LookForward() {
		var hit = default(RaycastHit);
		if (!Avoiding && Walking)
		{
		    // A capsule spanning the creature's width is swept forward avoidDist on layerMask, and
		    // a thin centre ray is tested on a separate mask.
		    var hitTest = Physics.CapsuleCast(transform.TransformPoint(raySpread, rayHeight, 0), transform.TransformPoint(-raySpread, rayHeight, 0), raydius, transform.TransformDirection(Vector3.forward), out hit, avoidDist, layerMask);
		    var hitTest2 = Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.forward), avoidDist, 8192);
		    if ((hitTest || hitTest2))
		    {
		        // The turn goes away from whichever side is blocked within 4 units, else from the
		        // side the obstacle was struck on, and a coin flip decides when it is dead ahead.
		        if (Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.right), 4, layerMask) || transform.InverseTransformPoint(hit.point).x > 0)
		            avoidRight = false;
		        else if (Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(-Vector3.right), 4, layerMask) || transform.InverseTransformPoint(hit.point).x < 0)
		            avoidRight = true;
		        else if (UnityEngine.Random.value > 0.5f)
		            avoidRight = true;
		        else
		            avoidRight = false;
		        // AttackAvoidRot is forced on so that avoiding() actually turns the creature.
		        Avoiding = true;
		        AttackAvoidRot = true;
		    }
		}
		else if (Avoiding && Walking)
		{
		    // Exiting avoidance needs a clear path two units farther than the distance that
		    // triggered it, so the creature turns until it has margin.
		    var hitTest = Physics.CapsuleCast(transform.TransformPoint(raySpread, rayHeight, 0), transform.TransformPoint(-raySpread, rayHeight, 0), raydius, transform.TransformDirection(Vector3.forward), out hit, avoidDist + 2, layerMask);
		    var hitTest2 = Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.forward), avoidDist + 2, 8192);
		    if (!hitTest && !hitTest2)
		    {
		        Avoiding = false;
		        // Taking the new heading as the wander target keeps rotating() from steering back
		        // toward the obstacle.
		        rotAngle = transform.rotation.eulerAngles;
		    }
		}
	}

	public virtual void AttackAvoid() {
		var hit = default(RaycastHit);
		RaycastHit hit2;
		if (!Avoiding)
		{
		    // Only obstacles closer than the player count, so the player itself does not trigger
		    // avoidance during a chase.
		    if ((Physics.CapsuleCast(transform.TransformPoint(raySpread, rayHeight, 0), transform.TransformPoint(-raySpread, rayHeight, 0), raydius, transform.TransformDirection(Vector3.forward), out hit, AttackAvoidDist, AttackLayerMask) || Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.forward), AttackAvoidDist, 8192)) && Vector3.Distance(transform.position, hit.point) < Vector3.Distance(transform.position, Player.position))
		    {
		        if (Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.right), 4, AttackLayerMask) || transform.InverseTransformPoint(hit.point).x > 0)
		            avoidRight = false;
		        else if (Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(-Vector3.right), 4, AttackLayerMask) || transform.InverseTransformPoint(hit.point).x < 0)
		            avoidRight = true;
		        else if (UnityEngine.Random.value > 0.5f)
		            avoidRight = true;
		        else
		            avoidRight = false;
		        Avoiding = true;
		        AttackAvoidRot = true;
		    }
		}
		else if (Avoiding)
		{
		    // The creature keeps turning while anything is still ahead within AttackAvoidDist plus
		    // 2.
		    if ((Physics.CapsuleCast(transform.TransformPoint(raySpread, rayHeight, 0), transform.TransformPoint(-raySpread, rayHeight, 0), raydius, transform.TransformDirection(Vector3.forward), out hit, AttackAvoidDist + 2, AttackLayerMask) || Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.forward), AttackAvoidDist + 2, 8192)))
		        AttackAvoidRot = true;
		    else
		    {
		        AttackAvoidRot = false;
		        if (avoidRight)
		        {
		            // Once forward is clear, a sideways capsule checks the side that was passed,
		            // opposite the turn direction. Avoidance ends when that side is clear too.
		            if (!(Physics.CapsuleCast(transform.TransformPoint(0, rayHeight, raySpread), transform.TransformPoint(0, rayHeight, -raySpread), raydius, transform.TransformDirection(-Vector3.right), out hit, AttackAvoidDist + 2, AttackLayerMask) || Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(-Vector3.right), AttackAvoidDist + 2, 8192)))
		            {
		                Avoiding = false;
		                rotAngle = transform.rotation.eulerAngles;
		            }
		        }
		        else
		            if (!(Physics.CapsuleCast(transform.TransformPoint(0, rayHeight, raySpread), transform.TransformPoint(0, rayHeight, -raySpread), raydius, transform.TransformDirection(Vector3.right), out hit, AttackAvoidDist + 2, AttackLayerMask) || Physics.Raycast(transform.TransformPoint(new Vector3(0, rayHeight, 0)), transform.TransformDirection(Vector3.right), AttackAvoidDist + 2, 8192)))
		            {
		                Avoiding = false;
		                rotAngle = transform.rotation.eulerAngles;
		            }
		        if (Avoiding)
		        {
		            hit2 = default(RaycastHit);
		            // If still avoiding, avoidance ends when nothing blocks the line to the player
		            // or the first hit lies beyond the player. AttackAvoidRot is turned back on so
		            // the next avoidance turns at once.
		            if (!(Physics.SphereCast(transform.TransformPoint(0, 0.7f, 0), 0.25f, Player.position - transform.position, out hit2, Vector3.Distance(Player.position, transform.position), AttackLayerMask) || Physics.Linecast(transform.TransformPoint(new Vector3(0, 0.7f, 0)), Player.position, 8192)) || Vector3.Distance(transform.position, hit2.point) > Vector3.Distance(transform.position, Player.position))
		            {
		                AttackAvoidRot = true;
		                Avoiding = false;
		            }
		        }
		    }
		}
	}

	public virtual void Update() {
		// Wandering creatures steer with LookForward and chasing ones with AttackAvoid. Standing
		// and attacking creatures run no obstacle checks.
		if (Walking || Running)
		    if (!Chasing)
		        LookForward();
		if (Chasing)
		    AttackAvoid();
		if (OnFire && !Dead)
		{
		    fireTme = fireTme + Time.deltaTime;
		    if (fireTme >= fireMax)
		    {
		        OnFire = false;
		        if (Flames.particleSystem.isPlaying)
		        {
		            Flames.particleSystem.Stop();
		            FlameLamp.enabled = false;
		            Flames.audio.Stop();
		        }
		    }
		    // Burning costs fireDamage per second, for example 0.2 over a 5 second burn is 1 hit
		    // point. A player within 2 units is sent "Flamed" every frame.
		    HitPoints = HitPoints - fireDamage * Time.deltaTime;
		    if (Vector3.Distance(Player.position, transform.position) <= 2)
		        Player.SendMessage("Flamed", SendMessageOptions.DontRequireReceiver);
		}
		if (Poisoned && !Dead)
		{
		    poisonTme = poisonTme + Time.deltaTime;
		    if (poisonTme >= poisonMax)
		    {
		        Poisoned = false;
		        if (PoisonSmoke.particleSystem.isPlaying)
		        {
		            PoisonSmoke.particleSystem.Stop();
		            PoisonSmoke.audio.Stop();
		        }
		    }
		    // Poison drains poisonDamage per second the same way and sends "Poisoned" to a player
		    // within 2 units.
		    HitPoints = HitPoints - poisonDamage * Time.deltaTime;
		    if (Vector3.Distance(Player.position, transform.position) <= 2)
		        Player.SendMessage("Poisoned", SendMessageOptions.DontRequireReceiver);
		}
		// Damage over time can kill the creature here, without any call to BeenHit.
		if (HitPoints <= 0 && !Dead)
		    Die();
	}
}
