/*
 * Runs a creature that wanders, idles and flees the player, and takes damage from arrows, fire and
 * poison. FixedUpdate drives the walk and stand states and blends speed, while Update calls
 * LookForward to steer around obstacles and ticks fire and poison damage. Arrows report each hit
 * through ArrowAdd, ArrowVel and BeenHit in that order, and BeenHit reads the newest ArrowAdd
 * entry. Die swaps the creature for a ragdoll, copying bone poses by child order and handing
 * arrows, effects and timers to its DeadAnimal component.
 */
using UnityEngine;
using UnityScript.Lang;

[System.Serializable]
public class ReemenBrain : MonoBehaviour {
	public float WalkSpeed = 1;
	public float RunSpeed = 3;
	float lastSpeed;
	public float RotSpeed = 1;
	public float HitPoints = 1f;
	public float noticeDistance = 3f;
	public float[] noticeDistanceRandom = new float[]{3f, 6f};
	public bool useRandomNoticeDist = true;
	public Transform Rag;
	float currentSpeed;
	/// <summary>
	/// Lerp parameter for speed changes from lastSpeed; Mathf.Lerp clamps it at 1, so a walk ramp
	/// takes 1 second and a run ramp, stepped twice as fast, takes half a second.
	/// </summary>
	float currentSpeedTme;
	CharacterController CC;
	Vector3 rotAngle;
	bool Walking;
	bool Standing;
	bool Running;
	bool Avoiding;
	bool avoidRight = true;
	public float avoidDist = 6;
	public float raySpread = 0.65f;
	public float rayHeight = 1.6f;
	public float raydius = 0.5f;
	float standingTme;
	float walkingTme;
	float rotatingTme;
	public float[] standingMinMax;
	public float[] walkingMinMax;
	public float[] runningMinMax;
	public float[] rotatingMinMax;
	/// <summary>
	/// Each entry is a Transform pair: the stuck arrow and the body part it hit.
	/// </summary>
	Array hitArrows = new Array();
	/// <summary>
	/// Part names matched against the hit part; multiHitPerc gives each one's damage factor by the
	/// same index, and names past its end use DefaultMultiHitPerc.
	/// </summary>
	public string[] multiHit;
	public float[] multiHitPerc;
	public float DefaultMultiHitPerc= 0.5f;
	public string headShot;
	public Transform toxin;
	private ReemenToxin toxScript;
	int layerMask = 14337;
	bool paused;
	public string walkAnim= "Walking";
	public string standAnim= "Standing";
	public string runAnim= "Running";
	public string[] Anims;
	string currentClip = "Default";
	bool Dead;
	Vector3 endVelocity = Vector3.zero; //Used for Ragdolls

	Transform Player;


	//status effects
	bool OnFire;
	bool Poisoned;
	float fireTme;
	float fireMax;
	float poisonTme;
	float poisonMax;
	public float fireDamage=0.2f;
	public float poisonDamage=0.2f;
	public Transform Flames;
	public Light FlameLamp;
	public Transform PoisonSmoke;

	public void Start () {
		Player = GameObject.Find("Player").transform;
		CC = GetComponent(typeof(CharacterController)) as CharacterController;
		// Clips default to playing once so idle clips end and IsPlaying turns false, which the
		// standing logic waits on; the move clips loop.
		animation.wrapMode = WrapMode.Once;
		animation[walkAnim].wrapMode = WrapMode.Loop;
		animation[standAnim].wrapMode = WrapMode.Loop;
		animation[runAnim].wrapMode = WrapMode.Loop;
		rotAngle = transform.rotation.eulerAngles;
		Walking = true;
		animation.Play (walkAnim);
		// Each MinMax array needs at least two entries, read as the Random.Range bounds.
		standingTme = Random.Range (standingMinMax[0],standingMinMax[1]);
		walkingTme = Random.Range (walkingMinMax[0],walkingMinMax[1]);
		rotatingTme = Random.Range (rotatingMinMax[0],rotatingMinMax[1]);
		if (useRandomNoticeDist) {
			noticeDistance = Random.Range (noticeDistanceRandom[0],noticeDistanceRandom[1]);
		}
	}

	public void ArrowAdd(Transform[] newArrow) {
		hitArrows.Add (newArrow);
	}

	public void ArrowVel(Vector3 newVel) {
		endVelocity = newVel;
	}

	public void BeenHit(float damage){
		// A toxin object is spawned on every hit, even a fatal one.
		toxScript = (Instantiate (toxin, transform.position, Quaternion.identity) as Transform).GetComponent (typeof(ReemenToxin)) as ReemenToxin;
		toxScript.Player = Player;
		Transform[] hitArrow = hitArrows [hitArrows.length - 1] as Transform[];

		// Arrow.HitSomething sends FireArrow and PoisonArrow after BeenHit, so these flags reflect
		// effects that were active before this arrow landed.
		if (OnFire) {
			hitArrow [0].SendMessage("noFire",SendMessageOptions.DontRequireReceiver);
		}

		if (Poisoned) {
			hitArrow [0].SendMessage("noPoison",SendMessageOptions.DontRequireReceiver);
		}

		bool multiHitFound = false;
		int hitIndex = 0;
		// hitIndex ends as the index of the first multiHit name matching the struck part, since
		// counting stops once multiHitFound is set.
		foreach (string part in multiHit) {
			if (part == hitArrow[1].name) {multiHitFound = true;}
			if (!multiHitFound) {hitIndex ++;}
		}
		// For example, with multiHit {Leg, Body}, multiHitPerc {0.3} and a Body hit, index 1 has
		// no factor, so a damage of 1 becomes 0.5.
		if (multiHitFound) {
			if (multiHitPerc.Length > hitIndex) {damage *= multiHitPerc[hitIndex];}
			else {damage *= DefaultMultiHitPerc;}
		}

		HitPoints -= damage;
		// A hit on the part named headShot kills regardless of damage.
		if (hitArrow[1].name == headShot) {
			HitPoints = 0;
		}

		if (HitPoints <= 0 && !Dead){
		Die();
		}
		else {
			// Surviving a hit starts running; if the creature is standing, FixedUpdate sees
			// Running and switches it back to moving.
			Running = true;
			walkingTme = Random.Range (runningMinMax[0],runningMinMax[1]);
			lastSpeed = currentSpeed;
			currentSpeedTme = 0;
			animation.CrossFade (runAnim, 0.7f);
		}
	}

	public void FireRange(){
		// Flames start only if the creature is not already burning, but each call restarts a fresh
		// 5 to 10 second burn.
		if (!OnFire && !Flames.particleSystem.isPlaying) {
			Flames.particleSystem.Play();
			FlameLamp.enabled = true;
		}
		OnFire = true;
		fireMax = Random.Range(5f,10f);
		fireTme = 0;
		if (!Running) {
			Running = true;
			walkingTme = Random.Range (runningMinMax[0],runningMinMax[1]);
			lastSpeed = currentSpeed;
			currentSpeedTme = 0;
			animation.CrossFade (runAnim, 0.7f);
		}
	}

	/// <summary>
	/// Only sets the burn state and timer; unlike FireRange it neither starts the Flames particles
	/// nor makes the creature run.
	/// </summary>
	public void FireArrow(float effectMax){
		OnFire = true;
		fireMax = effectMax;
		fireTme = 0;
	}

	public void PoisonArrow(float effectMax){
		Poisoned = true;
		poisonMax = effectMax;
		poisonTme = 0;
	}

	public void Die(){
		// Arrows are unparented first so that destroying this object leaves them in place.
		foreach (Transform[] current in hitArrows) {
			if (current[0]) {
				current[0].parent = null;
			}
		}
		Flames.parent = null;
		PoisonSmoke.parent = null;
		Transform newRag = Instantiate(Rag,transform.position,transform.rotation) as Transform;
		// Bones are paired by their position in the child order, so the ragdoll's hierarchy must
		// match this one and have no more transforms.
		Component[] newRagParts = newRag.GetComponentsInChildren(typeof(Transform));
		Component[] CurrentParts = transform.GetComponentsInChildren(typeof(Transform));
		int i = 0;
		for (i=0;i<newRagParts.Length;i ++) {
			newRagParts[i].transform.position = CurrentParts[i].transform.position;
			newRagParts[i].transform.localRotation = CurrentParts[i].transform.localRotation;
			foreach (Transform[] arrow in hitArrows) {
				if (arrow[1].name == newRagParts[i].transform.name && arrow[0]) {
					arrow[0].parent = newRagParts[i].transform;
					// Only the most recent arrow, compared by reference, pushes its bone with the
					// final arrow velocity.
					if (newRagParts[i].rigidbody && (object)arrow == hitArrows[hitArrows.length -1]) {
						newRagParts[i].rigidbody.AddForceAtPosition(endVelocity,arrow[0].position, ForceMode.Impulse);
					}
				}
			}
		}

		DeadAnimal deadAnimal = newRag.GetComponent(typeof(DeadAnimal)) as DeadAnimal;
		deadAnimal.Flames = Flames;
		deadAnimal.FlameLamp = FlameLamp;
		deadAnimal.PoisonSmoke = PoisonSmoke;

		// The corpse keeps burning or smoking only if the particle systems are still playing, and
		// it continues the same timers.
		deadAnimal.OnFire = Flames.particleSystem.isPlaying;
		deadAnimal.Poisoned = PoisonSmoke.particleSystem.isPlaying;
		deadAnimal.fireTme = fireTme;
		deadAnimal.poisonTme = poisonTme;
		deadAnimal.fireMax = fireMax;
		deadAnimal.poisonMax = poisonMax;
		deadAnimal.Player = Player;

		// The effects were unparented above so they survive the Destroy, and here they are moved
		// onto the ragdoll's root bone.
		Flames.parent = deadAnimal.rootBone;
		PoisonSmoke.parent = deadAnimal.rootBone;
		Dead = true;
		Destroy(gameObject);
	}

	void walking () {
		var forward = transform.TransformDirection(Vector3.forward);
		CC.SimpleMove(forward * currentSpeed);
	}

	void rotating () {
		// Slerps a fraction deltaTime*RotSpeed toward rotAngle each step, so turning slows as the
		// heading nears it.
		transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.Euler(rotAngle), Time.deltaTime*RotSpeed);
		
	}

	void avoiding (){
		// Yaw rate in degrees per second, doubled to 70 while running.
		var avoidSpeed = 35f;
		if (Running) {
			avoidSpeed *= 2;
		}
		if (avoidRight) {
			transform.rotation = Quaternion.Euler (transform.rotation.eulerAngles + new Vector3(0,Time.deltaTime * avoidSpeed,0));
		}
		else {
			transform.rotation = Quaternion.Euler (transform.rotation.eulerAngles - new Vector3(0,Time.deltaTime * avoidSpeed,0));
		}
	}

	public void FixedUpdate () {
		if (Walking && !paused) {				

			if (Avoiding) {
				avoiding ();
			}
			else {
				rotating ();
				rotatingTme -= Time.deltaTime;
				if (rotatingTme <= 0){
					rotatingTme = Random.Range (rotatingMinMax[0],rotatingMinMax[1]);
					// The new heading is a random yaw within 180 degrees either way of the current
					// one.
					rotAngle = transform.rotation.eulerAngles + new Vector3(0,Random.Range (-180f,180f),0);
				}
			}
			// While running, the creature calms only beyond four times noticeDistance: with
			// noticeDistance 5 it must be 20 units away.
			var currentNoticeDistance = noticeDistance;
			if (!Running){
				if (Vector3.Distance(Player.position,transform.position) <= noticeDistance ) {
					Running = true;
					walkingTme = Random.Range (runningMinMax[0],runningMinMax[1]);
					lastSpeed = currentSpeed;
					animation.CrossFade (runAnim, 0.7f);
					currentSpeedTme = 0;
					// currentSpeedTme was just zeroed, so speed stays at lastSpeed this step and
					// ramps up afterwards.
					currentSpeed = Mathf.Lerp(lastSpeed,RunSpeed,currentSpeedTme);
					currentNoticeDistance = noticeDistance*4;
					toxScript = (Instantiate (toxin, transform.position, Quaternion.identity) as Transform).GetComponent (typeof(ReemenToxin)) as ReemenToxin;
					toxScript.Player = Player;
				}
				else {
					currentSpeed = Mathf.Lerp (lastSpeed,WalkSpeed,currentSpeedTme);
					currentSpeedTme += Time.deltaTime;
				}
			}
			else {
				// Example: with lastSpeed 1 and RunSpeed 3, after 0.25 seconds the parameter is
				// 0.5 and speed is 2.
				currentSpeed = Mathf.Lerp(lastSpeed,RunSpeed,currentSpeedTme);
				currentSpeedTme += (Time.deltaTime * 2);
				currentNoticeDistance = noticeDistance *4;
			}

			walking ();

			walkingTme -= Time.deltaTime;
			// When the timer runs out with the player far enough away, running drops to walking
			// and walking drops to standing.
			if (walkingTme <= 0 && Vector3.Distance(Player.position,transform.position) >= currentNoticeDistance) {
				if (Running) {
					walkingTme = Random.Range (walkingMinMax[0],walkingMinMax[1]);
					animation.CrossFade (walkAnim, 0.7f);
				}
				else {
					Walking = false;
					Standing = true;
					animation.CrossFade(standAnim, 0.7f);
					standingTme = Random.Range(standingMinMax[0],standingMinMax[1]);
				}
				Running = false;
				lastSpeed = currentSpeed;
				currentSpeedTme = 0;
			}
			else {
				// A nearby player keeps refreshing the timer, so the creature cannot calm down
				// while within noticeDistance.
				if (Vector3.Distance(Player.position,transform.position)<=noticeDistance) {
					walkingTme = Random.Range(walkingMinMax[0],walkingMinMax[1]);
				}
			}
		
		}
		else if (Standing){
			// The opposite nudges give no net horizontal move, but each SimpleMove call also
			// applies gravity to the idle controller.
			CC.SimpleMove(Vector3.forward*0.01f);
			CC.SimpleMove(Vector3.forward*-0.01f);
			if (!paused) {
				// Decelerates from lastSpeed to zero over one second while still moving forward.
				if (currentSpeed > 0) {
					currentSpeed = Mathf.Lerp (lastSpeed,0,currentSpeedTme);
					currentSpeedTme += Time.deltaTime;
					walking ();
				}
				// Running is true here only after a hit or a FireRange call while standing, and
				// either one also starts a run.
				if (Vector3.Distance(Player.position,transform.position)<= noticeDistance || Running) {
					Walking = true;
					lastSpeed = 0;
					Running = true;
					walkingTme = Random.Range (runningMinMax[0],runningMinMax[1]);
					currentSpeedTme = 0;
					animation.CrossFade(runAnim, 0.7f);
	
					Standing = false;
					toxScript = (Instantiate (toxin, transform.position, Quaternion.identity) as Transform).GetComponent (typeof(ReemenToxin)) as ReemenToxin;
					toxScript.Player = Player;
				}
				standingTme -= Time.deltaTime;
				// Standing ends only once its time is up and any idle clip has finished.
				if (standingTme <= 0 && !animation.IsPlaying(currentClip) && !Walking) {
					standingTme = 0;
					animation.Play (standAnim);
					animation.CrossFade(walkAnim, 1.0f);
					Walking = true;
					lastSpeed = 0;
					Standing = false;
					walkingTme = Random.Range (walkingMinMax[0],walkingMinMax[1]);
					currentSpeedTme = 0;
				} 
				// An idle clip is picked at random from Anims only after the creature has stopped.
				if (!Walking && !animation.IsPlaying(currentClip)) {
					if (currentSpeed <= 0){
						currentClip = Anims[Random.Range(0,Anims.Length)];
						animation.Play(currentClip);
					}
				}
			}
		}
	}


	public void LookForward(){
		RaycastHit hit;
		if (!Avoiding && Walking) {
			// The path is blocked when a capsule between points raySpread to each side, at
			// rayHeight, hits within avoidDist, or when a forward ray hits layer 13.
			if (Physics.CapsuleCast(transform.TransformPoint(raySpread,rayHeight,0),transform.TransformPoint(-raySpread,rayHeight,0),raydius,transform.TransformDirection(Vector3.forward), out hit, avoidDist,layerMask) || Physics.Raycast(transform.TransformPoint(0,rayHeight,0),transform.TransformDirection(Vector3.forward), avoidDist,1<<13)) {
				// Turn away from whichever side has a wall within 4 units, else from the side the
				// obstacle was struck on; only one dead ahead picks a side at random.
				if (Physics.Raycast (transform.TransformPoint(0,rayHeight,0),transform.TransformDirection(Vector3.right), 4, layerMask) || transform.InverseTransformPoint(hit.point).x > 0) {
					avoidRight = false;
				}
				else if (Physics.Raycast (transform.TransformPoint(0,rayHeight,0),transform.TransformDirection(-Vector3.right), 4, layerMask) || transform.InverseTransformPoint(hit.point).x < 0) {
					avoidRight = true;
				}
				else if (Random.value > 0.5f){
					avoidRight = true;
				}
				else avoidRight = false;
				Avoiding = true;
			}
		}
		else if (Avoiding && Walking){
			// Clearance must reach avoidDist+2, two units more than the entry test, so avoidance
			// does not flicker on and off at the edge.
			if (!Physics.CapsuleCast(transform.TransformPoint(raySpread,rayHeight,0),transform.TransformPoint(-raySpread,rayHeight,0),raydius,transform.TransformDirection(Vector3.forward), out hit, avoidDist+2,layerMask) && !Physics.Raycast(transform.TransformPoint(0,rayHeight,0),transform.TransformDirection(Vector3.forward), avoidDist+2,1<<13)){
				Avoiding = false;
				// Resetting rotAngle to the new heading keeps rotating from turning back into the
				// obstacle.
				rotAngle = transform.rotation.eulerAngles;
			}
		}
	}

	public void Update () {
		LookForward ();
		if (OnFire && !Dead){
			fireTme += Time.deltaTime;
			if (fireTme >= fireMax) {
				OnFire = false;
				if (Flames.particleSystem.isPlaying) {
					Flames.particleSystem.Stop();
					FlameLamp.enabled = false;
				}
			}
			// Damage is per second: a fireDamage of 0.2 over a 5 second burn costs 1 hit point.
			HitPoints -= (fireDamage*Time.deltaTime);
			// Sends Flamed to the player when it is within 2 units of a burning creature; poison
			// does the same with Poisoned.
			if (Vector3.Distance(Player.position,transform.position) <= 2f){
				Player.SendMessage("Flamed",SendMessageOptions.DontRequireReceiver);
			}
		}
		if (Poisoned && !Dead){
			poisonTme += Time.deltaTime;
			if (poisonTme >= poisonMax) {
				Poisoned = false;
				if (PoisonSmoke.particleSystem.isPlaying) {
					PoisonSmoke.particleSystem.Stop();
				}
			}
			HitPoints -= (poisonDamage*Time.deltaTime);
			if (Vector3.Distance(Player.position,transform.position) <= 2f){
				Player.SendMessage("Poisoned",SendMessageOptions.DontRequireReceiver);
			}
		}
		// Damage over time can kill here as well as in BeenHit; the Dead check keeps Die from
		// running twice.
		if (HitPoints <= 0 && !Dead){
			Die();
		}
	}
	
}
