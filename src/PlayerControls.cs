using UnityEngine;

/// <summary>
/// The player's own keys, read through the bindings like Arm and HUD read theirs: movement, jump,
/// sprint, mouse look, eat, antidote, arrow effect and arrow type, and Escape for the menu.
/// </summary>
[System.Serializable]
public class PlayerControls : MonoBehaviour {

public float WalkSpeed = 5.0f;
public float SprintSpeed = 9.0f;
public float JumpSpeed = 5.0f;
public float SprintRate = 3.0f;
public float SprintDrain = 20.0f;
public float SprintRefill = 10.0f;

private PlayerEquipment Equip;
private GameOptions Opts;
private HUD hud;
private CharacterController CC;

private float Sensitivity = 9.0f;
private bool Invert = false;
private float Pitch = 0.0f;
private float FallSpeed = 0.0f;
private bool Paused = false;

public void Start()
{
	Equip=(PlayerEquipment)GameObject.FindWithTag("GameController").GetComponent(typeof(PlayerEquipment));
	hud=(HUD)transform.GetComponent(typeof(HUD));
	Opts=(GameOptions)Equip.GetComponent(typeof(GameOptions));
	CC=(CharacterController)transform.GetComponent(typeof(CharacterController));
}

public void PauseIt(){
	Paused=!Paused;
}

public void SetSensitivity(float s){
	Sensitivity=s;
}

public void SetInvert(bool inv){
	Invert=inv;
}

private KeyCode Key(int i){
	return hud.menuScript.keyCodes[Opts.PlayerKeys[i]];
}

public void Update () {
	// Escape cannot be bound: it closes a container, or opens and closes the menu. The menu of the
	// first start stays until Play or Tutorial is chosen. A key capture, a resolution awaiting
	// acceptance, a level change and the menu's closing animation are left to finish.
	if(Input.GetKeyDown(KeyCode.Escape))
	{
		if(hud.menuScript.ActiveControl>=0 || hud.menuScript.OptsResScreen || hud.LevelToLoad!=0
			|| (!hud.MenuScreenActive && Time.time-hud.MenuScreenEtime<=hud.menuScript.AnimLength))
			return;
		if(Equip.OpenContainer)
			hud.ExitContainer();
		else if(!hud.MenuScreenActive)
		{
			hud.MenuScreenActive=true;
			hud.MenuScreenStime=Time.time;
			hud.menuScript.ActivateMenu("TOC");
			transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
		}
		else if(!hud.FirstStart)
			hud.menuScript.Deactivate();
		return;
	}
	if(Paused)
		return;
	
	//Mouse look: yaw turns the player, pitch tilts the camera
	transform.rotation=Quaternion.Euler(0,transform.rotation.eulerAngles.y+Input.GetAxis("Mouse X")*Sensitivity,0);
	Pitch=Mathf.Clamp(Pitch+(Invert ? 1 : -1)*Input.GetAxis("Mouse Y")*Sensitivity,-80,80);
	hud.cam.transform.localRotation=Quaternion.Euler(Pitch,0,0);
	
	//Movement: Reverse, Left, Forward, Right
	Vector3 move=Vector3.zero;
	if(Input.GetKey(Key(0))) move=move-Vector3.forward;
	if(Input.GetKey(Key(1))) move=move-Vector3.right;
	if(Input.GetKey(Key(2))) move=move+Vector3.forward;
	if(Input.GetKey(Key(3))) move=move+Vector3.right;
	
	//Sprint, while moving, drains the meter and raises the hunger rate; the meter refills otherwise
	bool sprinting=Input.GetKey(Key(9)) && move!=Vector3.zero && hud.SprintMeter>0;
	if(sprinting)
	{
		if(hud.SprintMeter>=100)
			hud.SprintStme=Time.time;
		hud.SprintMeter=Mathf.Clamp(hud.SprintMeter-SprintDrain*Time.deltaTime,0,100);
		hud.SprintingRate=SprintRate;
	}else{
		hud.SprintingRate=1;
		if(hud.SprintMeter<100)
		{
			hud.SprintMeter=Mathf.Clamp(hud.SprintMeter+SprintRefill*Time.deltaTime,0,100);
			if(hud.SprintMeter>=100)
				hud.SprintEtme=Time.time;
		}
	}
	
	move=transform.TransformDirection(move.normalized)*(sprinting ? SprintSpeed : WalkSpeed);
	
	if(CC.isGrounded)
	{
		FallSpeed=0;
		if(Input.GetKeyDown(Key(5)))
			FallSpeed=JumpSpeed;
	}
	FallSpeed-=9.81f*Time.deltaTime;
	CC.Move((move+Vector3.up*FallSpeed)*Time.deltaTime);
	
	if(Input.GetKeyDown(Key(7)))
		hud.Eat();
	
	// An antidote charge from the lowest jar ends the poison and makes the player immune.
	if(Input.GetKeyDown(Key(8)) && Equip.JarAmounts[3]>0)
	{
		int[] jar=(int[])Equip.Jars[Equip.returnLowestJarAmount(3)];
		jar[1]=jar[1]-1;
		if(jar[1]==0)
			jar[0]=0;
		Equip.JarAmounts=Equip.JarCalc();
		hud.poisoned=1;
		hud.poisonTme=0;
		hud.Immune=true;
		hud.ImmuneTme=0;
	}
	
	// Enhancement cycles none, poison, fire; a step is skipped when nothing feeds it.
	if(Input.GetKeyDown(Key(10)))
	{
		bool wasNone=!Equip.FireEnabled && !Equip.PoisonEnabled;
		bool wasPoison=Equip.PoisonEnabled;
		Equip.FireEnabled=false;
		Equip.PoisonEnabled=false;
		if(wasNone && Equip.JarAmounts[1]>0)
			Equip.PoisonEnabled=true;
		else if((wasNone || wasPoison) && Equip.JarAmounts[2]>0 && Equip.Items[9]>0)
			Equip.FireEnabled=true;
	}
	
	for(int i=0; i<3; i++)
		if(Input.GetKeyDown(Key(11+i)))
			Equip.EquippedAmmo=i;
}
}
