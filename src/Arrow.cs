/*
 * Flies an arrow along its velocity and, on its first hit, swaps it for a stuck copy parented to
 * the struck object. Update detects the hit each frame, and HitSomething then messages the copy,
 * the player and the struck hierarchy. It sends ArrowAdd, ArrowVel and BeenHit in that order,
 * before any FireArrow or PoisonArrow.
 */
using UnityEngine;

[System.Serializable]
public class Arrow : MonoBehaviour {
	public Transform ArrowP;
	public Transform Player;
	public float damage = 1;
	public float Speed = 40;
	public bool OnFire;
	public bool Poison;
	public TrailRenderer[] Trails;

	bool Done;
	int mask = 33793;
	Vector3 LastPos;

	public void Start () {
		LastPos = transform.position;
		// Trail 0 is the default, fire shows trail 1 and poison shows trail 2, so an arrow with
		// both flags shows both.
		if (OnFire) {
			Trails[0].enabled = false;
			Trails[1].enabled = true;
		}
		if (Poison) {
			Trails[0].enabled = false;
			Trails[2].enabled = true;
		}
	}

	public void HitSomething(RaycastHit hitInfo) {
		if (!Done) {
			Done = true;
			Transform newArrow = Instantiate(ArrowP, hitInfo.point, transform.rotation) as Transform;
			newArrow.parent = hitInfo.transform;
			
			// Effect length is 5 to 10 seconds for fire, but poison fixes it at 6, so a
			// fire-and-poison arrow gets 6.
			float clipTime = Random.Range (5.0f,10.0f);
			
			if (OnFire) {
				newArrow.SendMessage("setEffects","Fire",SendMessageOptions.DontRequireReceiver);
			}
			if (Poison) {
				newArrow.SendMessage("setEffects","Poison",SendMessageOptions.DontRequireReceiver);
				clipTime = 6.0f;
			}
			newArrow.SendMessage("setEffectsTme", clipTime, SendMessageOptions.DontRequireReceiver);
			newArrow.SendMessage("setPlayer",Player,SendMessageOptions.DontRequireReceiver);
			
			Player.SendMessage ("NewArrow",newArrow,SendMessageOptions.DontRequireReceiver);
	
			hitInfo.transform.SendMessageUpwards ("ArrowAdd",new Transform[]{newArrow, newArrow.parent},SendMessageOptions.DontRequireReceiver);
			hitInfo.transform.SendMessageUpwards ("ArrowVel", rigidbody.velocity,SendMessageOptions.DontRequireReceiver);
			hitInfo.transform.SendMessageUpwards ("BeenHit", damage,SendMessageOptions.DontRequireReceiver);
			
			if (OnFire) {
				hitInfo.transform.SendMessageUpwards ("FireArrow",clipTime, SendMessageOptions.DontRequireReceiver);
			}
			if (Poison) {
				hitInfo.transform.SendMessageUpwards ("PoisonArrow",clipTime, SendMessageOptions.DontRequireReceiver);
			}
			if (hitInfo.rigidbody) {
				hitInfo.rigidbody.AddForceAtPosition(rigidbody.velocity, newArrow.position, ForceMode.Impulse);
				newArrow.SendMessage("HitRigid",true, SendMessageOptions.DontRequireReceiver);
			}
			else {
				newArrow.SendMessage("HitRigid",false,SendMessageOptions.DontRequireReceiver);
			}
			// Children are detached first so that destroying this object does not take them with
			// it.
			transform.DetachChildren ();
			Destroy(gameObject);
		}
	}

	public void Update () {
		if (!Done) {
			transform.up = rigidbody.velocity.normalized;
		}
		if (Vector3.Distance(Player.position,transform.position) > 1000) {
			transform.DetachChildren ();
			Destroy (gameObject);
		}
		
		RaycastHit hit;
		// The ray starts 1.36 units behind the pivot along the arrow's axis and runs 2.72 units,
		// covering its length; the linecast from last frame's position catches hits skipped
		// between frames at speed.
		if (Physics.Raycast(transform.TransformPoint(0,-1.36f,0), transform.TransformDirection(Vector3.up), out hit, 2.72f, mask)) {
			HitSomething(hit);
		}
		else if (Physics.Linecast(LastPos, transform.position, out hit, mask)) {
			HitSomething(hit);
		}
		LastPos = transform.position;
	}
}
