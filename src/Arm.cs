/*
 * Runs a bow shot from a held key. On press it spawns a bow and a held arrow under BowSpawn and
 * raises the arm. On release, or on pausing while drawn, a hold of at least 0.75 s launches a
 * projectile whose speed grows with the hold and spends ammo and jar charges. Once the arm-down
 * animation ends, the held bow and arrow are destroyed and another draw is allowed. Start must run
 * first, because Update reads key bindings, options and inventory through the objects it finds.
 */
using UnityEngine;

[System.Serializable]
public class Arm : MonoBehaviour {

	
public Transform Bow;
public Transform[] ArrowsT;
public Transform[] ArrowsP;

public Transform BowSpawn;
public Transform g; //(Arm)
public AudioClip Woosh;

private PlayerEquipment Equip;
private GameOptions Opts;
private HUD hud;

private Transform SpArrow;
private Transform SpBow;

/// <summary>
/// ArrowUp is true while the bow is drawn. Reloaded is false from a release until the arm-down
/// animation stops, and this blocks a new draw.
/// </summary>
private bool ArrowUp =false;
private bool Reloaded = true;

/// <summary>
/// Holds the time the draw started; the minimum hold, the launch speed and the pull-back of the
/// held arrow are all measured from it.
/// </summary>
private float ClkTme =0.0f;

private bool Paused =false;

public void Start()
{
	Equip=(PlayerEquipment)GameObject.FindWithTag("GameController").GetComponent(typeof(PlayerEquipment));
	hud=(HUD)transform.GetComponent(typeof(HUD));
	Opts=(GameOptions)Equip.GetComponent(typeof(GameOptions));
}

public void PauseIt(){
	Paused=!Paused;
}
public void Update () {
		// Binding slot 4 of PlayerKeys picks the key. ArrowUp stops this branch from repeating on
		// every frame the key stays down, and a draw needs at least one arrow of the equipped
		// type.
		if (Input.GetKey(hud.menuScript.keyCodes[Opts.PlayerKeys[4]]) && Reloaded && !ArrowUp && Equip.Ammo[Equip.EquippedAmmo]>0 &&!Paused ) {
			
			
			if(!SpBow)
			{
				SpBow = (Transform)Instantiate(Bow, BowSpawn.position, BowSpawn.rotation);
				SpBow.parent=BowSpawn;
				SpBow.animation.Play("BowBend");
				SpBow.animation["BowStraight"].wrapMode=WrapMode.Once;
			}
			
			if(!SpArrow){
				SpArrow  = (Transform)Instantiate(ArrowsT[Equip.EquippedAmmo], BowSpawn.position, BowSpawn.rotation);
				SpArrow.parent=BowSpawn;
				SpArrow.SendMessage("PDetail",Opts,SendMessageOptions.DontRequireReceiver);
				// This uses the same test that spends the fire charge on release, so an arrow
				// shown burning is also fired burning.
				if(Equip.EquippedJar==2 && Equip.JarAmounts[2]>0 && Equip.Items[9]>0) 
					SpArrow.SendMessage("setEffects","Fire",SendMessageOptions.DontRequireReceiver);
				if(Equip.EquippedJar==1 && Equip.JarAmounts[1]>0) 
					SpArrow.SendMessage("setEffects","Poison",SendMessageOptions.DontRequireReceiver);
			}
			g.animation.Play("ArmUp");
			ArrowUp=true;
			ClkTme=Time.time;
		}else if ((Input.GetKeyUp(hud.menuScript.keyCodes[Opts.PlayerKeys[4]]) && ArrowUp )||(ArrowUp && Paused ))
		{
			ArrowUp=false;
			Reloaded=false;
			// A shorter hold reaches the else branch below, which only eases the arm down; it
			// fires nothing and spends no ammo.
			if(Time.time-ClkTme >=0.75f){
			g.animation.Play("ArmDown");
			SpBow.animation.Play("BowStraight");
			
			var FiredArrow = (Transform)Instantiate(ArrowsP[Equip.EquippedAmmo], SpArrow.position, SpArrow.rotation);
			var rb = FiredArrow.rigidbody;
			Arrow tArrow = (Arrow)rb.GetComponent(typeof(Arrow));
			tArrow.Player=this.transform;
			// Set the launch velocity of the projectile
			rb.velocity = rb.transform.TransformDirection(new Vector3(0, tArrow.Speed*Mathf.Clamp(Time.time-ClkTme,0.0f,1.0f), 0));
			SpArrow.SendMessage("Fired",SendMessageOptions.DontRequireReceiver);
			// Ammo is spent only outside the tutorial. In the tutorial it is spent only in section
			// 2, which also moves the tutorial on to section 3.
			if(!hud.TutorialMode)
				Equip.Ammo[Equip.EquippedAmmo]=Equip.Ammo[Equip.EquippedAmmo]-1;
			else if(hud.TutorialMode && hud.TutScript.TutorialSection==2)
				{
					Equip.Ammo[Equip.EquippedAmmo]=Equip.Ammo[Equip.EquippedAmmo]-1;
					hud.TutScript.TutorialSection=3;
					hud.TutScript.Stme=Time.time;
				}
		
			int jarIndex=-1;
			int[] lowestJar;
			// Each Jars entry is an int[]. The shot takes one from [1] of the jar chosen by
			// returnLowestJarAmount. When that reaches zero, [0] is cleared and JarAmounts[0] goes
			// up by one. The fire branch also spends Items[9] and CurrentLoad.
			if(Equip.EquippedJar==2 && Equip.JarAmounts[2]>0 && Equip.Items[9]>0) 
				{
					jarIndex=Equip.returnLowestJarAmount(2);
					lowestJar=Equip.Jars[jarIndex] as int[];
		            tArrow.OnFire=true;
					Equip.JarAmounts[2]=Equip.JarAmounts[2]-1; //JarCtrl
					lowestJar[1]=lowestJar[1]-1;
					Equip.Items[9]=Equip.Items[9]-1; //Fire
					if(lowestJar[1]==0)
						{
							lowestJar[0]=0;
							Equip.JarAmounts[0]=Equip.JarAmounts[0]+1; //JarCtrl
						}
						Equip.Jars[jarIndex]=lowestJar;
					Equip.CurrentLoad=Equip.CurrentLoad-1;
				}else if(Equip.EquippedJar==1 && Equip.JarAmounts[1]>0) 
				{
					jarIndex=Equip.returnLowestJarAmount(1);
					lowestJar=Equip.Jars[jarIndex] as int[];
					tArrow.Poison=true;
					Equip.JarAmounts[1]=Equip.JarAmounts[1]-1; //JarCtrl
					lowestJar[1]=lowestJar[1]-1;
					if(lowestJar[1]==0)
						{
							lowestJar[0]=0;
							Equip.JarAmounts[0]=Equip.JarAmounts[0]+1; //JarCtrl
						}
						Equip.Jars[jarIndex]=lowestJar;
				}
			
	audio.clip=Woosh;
	audio.volume=Opts.SFXvol;
	audio.Play();
		}else{
		g.animation.CrossFade("ArmDown",0.2f);
		}
		}
		
		
		// This runs after any release, fired or not, and waits for ArmDown to stop so the bow does
		// not vanish mid-animation.
		if(!ArrowUp && !Reloaded && !g.animation.IsPlaying("ArmDown"))
		{
			if(SpBow)
			Destroy(SpBow.gameObject);
			if(SpArrow)
			Destroy(SpArrow.gameObject);
			Reloaded=true;		
		}
		
		
		if(SpArrow)
		{
			Vector3 newLocTr=SpArrow.localPosition;
			// SmoothStep clamps its time to 0–1, so the held arrow slides back 0.23 units over the
			// first second of the draw and then stays there.
			newLocTr.y=Mathf.SmoothStep(0,-0.23f,Time.time-ClkTme);
			SpArrow.localPosition=newLocTr;
		}
	}
}
