using UnityEngine;
using System;

[System.Serializable]
public class GoobaBrain : MonoBehaviour
{

	//Lets the Gooba walk, run, turn or get angry if close to Player
	public float WalkSpeed = 1;
	public float RunSpeed = 3;
	private float lastSpeed;
	public float RotSpeed = 1;
	public float HitPoints = 1;
	public float noticeDistance = 3;
	public float[] noticeDistanceRandom = {3,6};
	public bool useRandomNoticeDist = true;
	public Transform Rag;//The files for the dead Goobas rag-doll
	private float currentSpeed;
	private float currentSpeedTme;//Used to slow the gooba down
	private CharacterController CC;
	private Vector3 rotAngle;//Where the Gooba is facing
	private bool Walking;
	private bool Standing;
	private bool Running;
	private bool Avoiding;
	private bool avoidRight = true;
	private float avoidDist = 6;
	private float standingTme;//How long the gooba stands for
	private float walkingTme;//How long to walk for
	private float rotatingTme;//How long tp rotate for
	//Amount of time to stand, walk and rotate for
	public float[] standingMinMax;
	public float[] walkingMinMax;
	public float[] runningMinMax;
	public float[] rotatingMinMax;
	
	//Where you hit the Gooba
	private UnityScript.Lang.Array hitArrows = new UnityScript.Lang.Array();
	/// <summary>
	/// Parallel to multiHitPerc: the entry at the same index gives that part's damage factor.
	/// </summary>
	public string[] multiHit;//The parts the Gooba losses HP when hit
	public float[] multiHitPerc;//The Percentage of the damage dealt
	public float DefaultMultiHitPerc = 0.5f;//If the above array is shorter than the below array, the unnamed parts have this damage %
	public string headShot;//If this is hit, instantly die
	
	//Layers the Gooba will avoid
	private int layerMask = 276481;

	//Has the game been paused
	private bool paused;

	//Pre-Animation setup
	public string walkAnim = "Walking";
	public string standAnim = "Standing";
	public string runAnim = "Running";
	public string[] Anims;
	private string currentClip = "Default";

	private bool Dead;
	private Vector3 endVelocity = Vector3.zero;//Used to push the body parts when Gooba dies
	private Transform Player;

	//Effects of Fire and Posion
	private bool OnFire;
	private bool Poisoned;
	private float fireTme;
	private float fireMax;
	private float poisonTme;
	private float poisonMax;
	public float fireDamage = 0.2f; //How much each second the hit by fire loses
	public float poisonDamage = 0.2f; //How much each second the hit by poison loses
	public Transform Flames;//Particels
	public Light FlameLamp;//Under the Gooba's Feet
	public Transform PoisonSmoke;//Particels

	public virtual void Start ()
	{
		//Find the Player
		Player = GameObject.Find("Player").transform;
		
		//Get the Gooba's movement
		CC = GetComponent(typeof(CharacterController)) as CharacterController;

		//Set up the Animation Player
		animation.wrapMode = WrapMode.Once;
		animation[walkAnim].wrapMode = WrapMode.ClampForever;
		animation[standAnim].wrapMode = WrapMode.ClampForever;
		animation[runAnim].wrapMode = WrapMode.ClampForever;
		rotAngle = transform.rotation.eulerAngles;
		Walking = true;
		animation.Play(walkAnim);
		// Each MinMax array needs at least two entries. The float Random.Range can return either
		// bound.
		standingTme = UnityEngine.Random.Range(standingMinMax[0], standingMinMax[1]);
		walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
		rotatingTme = UnityEngine.Random.Range(rotatingMinMax[0], rotatingMinMax[1]);

		//Generate a Notice distance
		if(useRandomNoticeDist)	noticeDistance = UnityEngine.Random.Range(noticeDistanceRandom[0],noticeDistanceRandom[1]);
	}
	
	//Stores the arrows that hit the Gooba, used to make the rag-doll
	public virtual void ArrowAdd(Transform[] newArrow)
	{
		hitArrows.Add(newArrow);
	}
	
	//The arrow's velocity so that the Gooba dies realistically
	public virtual void ArrowVel(Vector3 newVel)
	{
		endVelocity = newVel;
	}
	
	//Called when the Gooba is hit
	public virtual void BeenHit(float damage)
	{
		//Last arrow shot
		Transform[] hitArrow = ((Transform[])hitArrows[hitArrows.length-1]);
		
		//Remove the old effect
		if(OnFire)
		hitArrow[0].SendMessage ("noFire",SendMessageOptions.DontRequireReceiver);
		if(Poisoned)
		hitArrow[0].SendMessage ("noPoison",SendMessageOptions.DontRequireReceiver);
		
		//Decide how much damage to deal if part given when hit
		bool multiHitFound = false;
		// hitArrows must hold at least one entry before this is called: the last one added is
		// taken as the arrow that caused this hit, with [0] its point and [1] the part it struck.
		int hitIndex = 0;
		// hitIndex stops counting at the first matching name, so it ends as that part's index.
		// With multiHit {"Leg","Arm"} and a hit on "Arm", hitIndex is 1; if multiHitPerc has only
		// one entry, DefaultMultiHitPerc is used instead.
		foreach(string part in multiHit)
		{
			if(part == hitArrow[1].name)
			multiHitFound = true;
			if(!multiHitFound)
			hitIndex++;
		}
		if(multiHitFound)
		{
			if(multiHitPerc.Length > hitIndex)
			damage *= multiHitPerc[hitIndex];
			else
			damage *= DefaultMultiHitPerc;
		}

		//Deal damage
		HitPoints -= damage;
		// A headshot sets HitPoints to zero after the scaled damage, whatever the percentage was.
		if(hitArrow[1].name == headShot)
		HitPoints = 0;//Headshot

		//Die or run away
		if(HitPoints <= 0 && !Dead)
		Die ();
		else
		{
			//Angry
			Running = true;
			// While Running, walkingTme serves as the run duration, so it is drawn from
			// runningMinMax.
			walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
			// Speed eases from its present value toward RunSpeed rather than jumping, because the
			// lerp restarts from lastSpeed at t = 0.
			lastSpeed = currentSpeed;
			currentSpeedTme = 0;
			animation.CrossFade(runAnim,0.7f);
		}
	}
	//Called by particel system once
	public virtual void FireRange()
	{
		//If not on fire, start the particels
		if(!OnFire && !Flames.particleSystem.isPlaying)
		{
			Flames.particleSystem.Play();
			FlameLamp.enabled = true;
		}
		// Each call restarts the burn with a new random length of 5 to 10 seconds, even if the
		// Gooba is already burning.
		OnFire = true;

		//How long to stay on fire (random)
		fireMax = UnityEngine.Random.Range(5f,10f);
		fireTme = 0;//Start fire timer, damage continues
		
		//Angry
		if(!Running)
		{
			Running = true;
			walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
			lastSpeed = currentSpeed;
			currentSpeedTme = 0;
			animation.CrossFade(runAnim,0.7f);
		}
	}
	//Called by particel system once
	public virtual void PoisonRange()
	{
		//If not poisoned, start the particels
		if(!Poisoned && !PoisonSmoke.particleSystem.isPlaying)
		PoisonSmoke.particleSystem.Play();
		// Each call resets the poison to a fixed 6 seconds.
		Poisoned = true;

		//How long to stay poisoned
		poisonMax = 6;
		poisonTme = 0;
		
		//Angry
		if(!Running)
		{
			Running = true;
			walkingTme = UnityEngine.Random.Range(runningMinMax[0], runningMinMax[1]);
			lastSpeed = currentSpeed;
			currentSpeedTme = 0;
			animation.CrossFade(runAnim,0.7f);
		}
	}
	//Called when hit
	public virtual void FireArrow(float effectMax)
	{
		// Only the timers change here. Particles, light and running are left as they are.
		OnFire = true;//Set it to burn
		fireMax = effectMax;//Set it's length
		fireTme = 0;//Start timer
	}
	//Called when hit
	public virtual void PoisonArrow(float effectMax)
	{
		Poisoned = true;//Set it as poisoned
		poisonMax = effectMax;//Set it's length
		poisonTme = 0;//Start timer
	}
	
	//Called when the Gooba dies
	public virtual void Die()
	{
		//Arrows are stuck into the Gooba
		foreach(Transform[] arrow in hitArrows)
		{
			//Move the hit arrows points so that they don't end up in the rag-doll
			if(arrow[0])
			{
				// Arrow points are unparented before Destroy(gameObject), or they would be
				// destroyed along with the living Gooba.
				arrow[0].parent = null;
			}
		}
		//Comes from the particel rigs that are on the Gooba
		Flames.parent = null;
		PoisonSmoke.parent = null;
		
		//Create a Rag-doll:
		//The Rag-doll is a clone of the Gooba:
		Transform instancedBody;
		instancedBody = Instantiate(Rag,transform.position,transform.rotation) as Transform; //Gooba rag clone
		Component[] rags;
		Component[] points;
		rags = instancedBody.GetComponentsInChildren (typeof(Transform));//Rag-doll parts
		points = transform.GetComponentsInChildren (typeof(Transform));//Gooba points
		// Parts are paired by index, so the Rag prefab needs the same Transform hierarchy order as
		// this Gooba and no more Transforms than it; otherwise parts land on the wrong bones or
		// points[d] runs out of range.
		for(int d = 0;d < rags.Length;d++)
		{
			//Match the Rags to the Gooba's impact points
			rags[d].transform.position = points[d].transform.position;
			rags[d].transform.localRotation = points[d].transform.localRotation;
			foreach(Transform[] arrow in hitArrows)
			{
				//Match Arrows to the Gooba Rag-doll(Instanced)
				//Names must be exact "0_Hip" etc
				if(arrow[1].name == rags[d].transform.name)
				{
					//Set Arrow hit points (instanced) to the Rags
					if(arrow[0])//Have not been destroyed
					{
						// Arrows are matched to rag parts by name, so an arrow only follows a part
						// whose name matches exactly.
						arrow[0].parent = rags[d].transform;
						//Move hit arrows further into the Rag-doll with a push
						if(rags[d].rigidbody && (object)arrow == hitArrows[hitArrows.length-1])
						rags[d].rigidbody.AddForceAtPosition(endVelocity,arrow[0].position,ForceMode.VelocityChange);
					}
				}
			}
		}

		//Pass the particels to the Dead Gooba
		DeadAnimal deadAnimal;
		deadAnimal = instancedBody.GetComponent(typeof(DeadAnimal)) as DeadAnimal;//Rag-doll Gooba rigs
		deadAnimal.Flames = Flames;
		deadAnimal.FlameLamp = FlameLamp;
		deadAnimal.PoisonSmoke = PoisonSmoke;
		//What effect to put on and for how long
		deadAnimal.OnFire = Flames.particleSystem.isPlaying;
		deadAnimal.Poisoned = PoisonSmoke.particleSystem.isPlaying;
		deadAnimal.fireTme = fireTme;
		deadAnimal.poisonTme = poisonTme;
		deadAnimal.fireMax = fireMax;
		deadAnimal.poisonMax = poisonMax;
		deadAnimal.Player = Player;

		//Particels to Gooba's body (for the dead Gooba to also have the posion effect)
		Flames.parent = deadAnimal.rootBone;
		PoisonSmoke.parent = deadAnimal.rootBone;

		// Setting Dead before Destroy keeps the HitPoints check in Update from calling Die a
		// second time before the object is removed.
		Dead = true;
		//Remove the living Gooba (useing the Rag-doll instead)
		Destroy(gameObject);
	}
	
	void walking()
	{
		Vector3 forwards = transform.TransformDirection(Vector3.forward);//Look forwards no matter the rotation
		CC.SimpleMove(forwards * currentSpeed);//Move forwards at a certain speed
	}
	
	void rotating()
	{
		//Move to a rotated direction
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.Euler(rotAngle), Time.deltaTime * RotSpeed);
	}
	
	void avoiding()
	{
		// Turning rate in degrees per second while avoiding; running doubles it to 70.
		float avoidSpeed = 35f;//Speed of avoiding
		if(Running)avoidSpeed = 70f;
		if(avoidRight)//Avoid something to the left (Rotate right)
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles + new Vector3(0,Time.deltaTime*avoidSpeed,0));
		else//Vise versa
		transform.rotation = Quaternion.Euler(transform.rotation.eulerAngles - new Vector3(0,Time.deltaTime*avoidSpeed,0));
	}
	
	public virtual void FixedUpdate ()
	{
		if(Walking && !paused)//Wandering
		{
			//Move the Gooba either forwards or to the right or left(Avoiding)
			if (Avoiding)
			avoiding();
			else
			{
				rotating();//Rotate the Gooba
				rotatingTme -= Time.deltaTime;
				if (rotatingTme <= 0)
				{
					//Got to new rotation
					rotatingTme = UnityEngine.Random.Range(rotatingMinMax[0], rotatingMinMax[1]);
					// The new heading is relative to the current one, anywhere from a half turn
					// left to a half turn right.
					rotAngle = transform.rotation.eulerAngles + new Vector3(0, UnityEngine.Random.Range(-180f, 180f), 0);
				}
			}
			
			//The distance at which the Gooba is angried by the Player's movemnents
			float currentNoticeDistance = noticeDistance;
			
			//Speed of movement
			if(!Running)
			{
				//Normal walking speed
				currentSpeed = Mathf.Lerp(lastSpeed, WalkSpeed, currentSpeedTme);
				// Mathf.Lerp clamps t to 1, so walking reaches WalkSpeed after one second and
				// stays there.
				currentSpeedTme += Time.deltaTime;
			}
			else
			{
				//Run speed if angry
				currentSpeed = Mathf.Lerp(lastSpeed, RunSpeed, currentSpeedTme);
				// Twice the rate, so RunSpeed is reached in half a second.
				currentSpeedTme += Time.deltaTime * 2;
				// The angry range is four times the notice range, e.g. 3 becomes 12, so a running
				// Gooba keeps running while the Player stays within that range.
				currentNoticeDistance = noticeDistance * 4;//Angry distance
			}
			
			//Move the Gooba
			walking();

			//Start standing?
			walkingTme -= Time.deltaTime;//Counter
			//If player is out of range and Gooba has been walking for long enough
			if (walkingTme <= 0 && Vector3.Distance(Player.position, transform.position) >= currentNoticeDistance)
			{
				//Walk timer
				if(Running)
				{
					walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
					animation.CrossFade(walkAnim,0.7f);
				}
				else//Stand
				{
					Walking = false;
					Standing = true;
					animation.CrossFade(standAnim,0.7f);
					standingTme = UnityEngine.Random.Range(standingMinMax[0], standingMinMax[1]);
				}
				Running = false;
				//Slow to a halt (Time set back to 0)
				lastSpeed = currentSpeed;
				currentSpeedTme = 0;
			}
			else
			{
				//Extend the walk counter if Player is near Goba
				if(!(Vector3.Distance(Player.position, transform.position) > noticeDistance))
				walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
			}
		}
		else
		{
			if (Standing)//Standing/Animation idling
			{
				//Move poor characterController
				CC.SimpleMove(Vector3.forward*0.01f);
				CC.SimpleMove(Vector3.forward*-0.01f);

				if(!paused)
				{
					//Decrease speed if not 0
					if(currentSpeed > 0)
					{
						//Stop Gooba
						currentSpeed = Mathf.Lerp(lastSpeed, 0, currentSpeedTme);
						currentSpeedTme += Time.deltaTime;
						walking();
					}
					
					//Stop standing if Player comes near
					if (Vector3.Distance(Player.position, transform.position) <= noticeDistance || Running)
					{
						Walking = true;
						// Walking always starts again from a standstill.
						lastSpeed = 0;
						if(!Running)
						{
							walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
							currentSpeedTme = 0;
							Standing = false;
							standingTme = 0;
							animation.CrossFade(walkAnim,1.5f);
						}
						else
						animation.CrossFade(runAnim,0.7f);
					}
					
					//Standing timer
					standingTme -= Time.deltaTime;
					// Standing ends only once the current idle clip has finished, so a long idle
					// animation can make the Gooba stand past standingTme.
					if (standingTme <= 0 && !animation.IsPlaying(currentClip) && !Walking)
					{
						standingTme = 0;
						// standAnim is started first so the crossfade into walking blends from the
						// standing pose.
						animation.Play(standAnim);
						animation.CrossFade(walkAnim,1.0f);
						Walking = true;
						lastSpeed = 0;
						Standing = false;
						walkingTme = UnityEngine.Random.Range(walkingMinMax[0], walkingMinMax[1]);
						currentSpeedTme = 0;
					}
					
					//Random idle animations
					if(!Walking && !animation.IsPlaying(currentClip) && currentSpeed <= 0)
					{
						// The int overload of Random.Range excludes the upper bound, so any index
						// into Anims is valid; Anims must have at least one entry.
						currentClip = Anims[UnityEngine.Random.Range(0,Anims.Length)];
						animation.Play(currentClip);
					}
				}
			}
		}
	}
	
	public virtual void Update ()
	{
		//Raycast's
		if(!Avoiding && Walking)
		{
			//Cast three raycasts: two on either side and one in the centre
			if(Physics.Raycast(transform.TransformPoint(new Vector3(0.65f,1.6f,0)), transform.TransformDirection (Vector3.forward), avoidDist, layerMask)||
			   Physics.Raycast(transform.TransformPoint(new Vector3(-0.65f,1.6f,0)), transform.TransformDirection (Vector3.forward), avoidDist, layerMask)||
			   Physics.Raycast(transform.TransformPoint(new Vector3(0,1.6f,0)), transform.TransformDirection (Vector3.forward), avoidDist, layerMask))
			{
				// An obstacle within 4 units on the right makes it turn left, and one on the left
				// makes it turn right. With neither, the side is chosen at random.
				if(Physics.Raycast(transform.TransformPoint(new Vector3(0,1.6f,0)), transform.TransformDirection (Vector3.right),4, layerMask))
				avoidRight = false;
				else
				if(Physics.Raycast(transform.TransformPoint(new Vector3(0,1.6f,0)), transform.TransformDirection (-Vector3.right),4, layerMask))
				avoidRight = true;
				else
				if(UnityEngine.Random.value <= 0.5f)
				avoidRight = true;
				else
				avoidRight = false;//Avoid

				Avoiding = true;
			}
		}
		else
		{
			//If the object is no longer in front on any raycast, stop avoiding it
			if (Avoiding && Walking)
			{
				// Stopping checks reach 2 units further than the starting checks, so an obstacle
				// near the 6-unit edge does not switch avoiding on and off every frame.
				if(!Physics.Raycast(transform.TransformPoint(new Vector3(0.65f,1.6f,0)), transform.TransformDirection (Vector3.forward), avoidDist+2, layerMask)&&
				   !Physics.Raycast(transform.TransformPoint(new Vector3(-0.65f,1.6f,0)), transform.TransformDirection (Vector3.forward), avoidDist+2, layerMask)&&
				   !Physics.Raycast(transform.TransformPoint(new Vector3(0,1.6f,0)), transform.TransformDirection (Vector3.forward), avoidDist+2, layerMask))
				{
					Avoiding = false;
					// The target heading is reset to the current facing, so rotating() does not
					// swing the Gooba back toward the obstacle.
					rotAngle = transform.rotation.eulerAngles;
				}
			}
		}
		
		//On fire
		if(OnFire && !Dead)
		{
			//Remove it after the timer ends
			fireTme += Time.deltaTime;
			// Damage still applies on the frame the timer expires, because the HP loss below runs
			// after this check.
			if(fireTme >= fireMax)
			{
				OnFire = false;
				if(Flames.particleSystem.isPlaying)
				{
					//Remove particle effect and light
					Flames.particleSystem.Stop();
					FlameLamp.enabled = false;
				}
			}
			
			//Lose damage over time
			HitPoints -= fireDamage * Time.deltaTime;

			//Affect the Player if they are near
			if(!(Vector3.Distance(Player.position, transform.position) > 2))
			Player.SendMessage("Flamed",SendMessageOptions.DontRequireReceiver);
		}
		
		//Poisoned
		if(Poisoned && !Dead)
		{
			//Remove it after the timer ends
			poisonTme += Time.deltaTime;
			if(poisonTme >= poisonMax)
			{
				Poisoned = false;
				if(PoisonSmoke.particleSystem.isPlaying)
				//Remove particle effect
				PoisonSmoke.particleSystem.Stop();
			}
			
			//Lose damage over time
			HitPoints -= poisonDamage * Time.deltaTime;

			//Affect the Player if they are near
			if(!(Vector3.Distance(Player.position, transform.position) > 2))
			Player.SendMessage("Poisoned",SendMessageOptions.DontRequireReceiver);
		}
		
		//Check that the Gooba is still alive
		if(HitPoints <= 0 && !Dead)
		Die ();
	}
}
