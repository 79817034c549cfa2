/*
 * Runs the player's on-screen interface and survival state for a level scene. Awake links this
 * component to the Tutorial, MenuScript, PlayerEquipment, GameOptions and LevelInfo components,
 * restores carried-over hunger, poison and antidote state, and places the player at a spawn point
 * chosen from the current and previous level names. Update raycasts for interactable objects,
 * drains hunger and times poison and immunity. OnGUI then draws, in order, the interaction prompt,
 * the status bar, the container screen, pickup messages, the menu, the tutorial and the level
 * fades. Pausing is one toggle flipped by each PauseIt broadcast, and leaving a level goes through
 * setLoadLevel, which writes state back to PlayerEquipment and starts the fade that ends in
 * LevelInfo.LoadALevel.
 */
using UnityEngine;
using System;
using Boo.Lang.Runtime;

[Serializable]
public class HUD : MonoBehaviour
{
	/// <summary>
	/// Bit mask that selects only physics layer 16 for the interaction raycast in Update.
	/// </summary>
	private int layerMask = 1 << 16;
	public Camera cam;
	public AudioClip[] inflictAudio;
	public GUISkin HUDskin;
	public GUISkin iconSkin;
	public bool Starved = false;
	private bool Killed = false;
	/// <summary>
	/// Serves as both hunger and health: melee and flame damage subtract from it, Eat adds to it
	/// clamped at 100, and falling below 0 in Update ends the level.
	/// </summary>
	public float HungerLevel = 100;
	/// <summary>
	/// Hunger lost per second. Update multiplies it by SprintingRate and poisoned, so at 0.16 a
	/// full bar of 100 empties in 625 seconds.
	/// </summary>
	public float HungerRate = 0.16f;
	/// <summary>
	/// Hunger drain multiplier. A value of 1 means not poisoned, Poisoned sets it to 8, and
	/// InfoPane picks the bar style by testing for exactly 1.
	/// </summary>
	public float poisoned = 1;
	/// <summary>
	/// Seconds poisoned so far, counted in Update up to poisonMax, which is the poison's duration.
	/// </summary>
	public float poisonTme = 0;
	private float poisonMax = 20;
	/// <summary>
	/// Time of the last flame hit, used to keep Flamed hits at least 1.9 seconds apart.
	/// </summary>
	private float flameTme = 0;
	public bool Immune;
	/// <summary>
	/// Seconds of immunity already used, counted upward to 10 in Update.
	/// </summary>
	public float ImmuneTme = 0;
	public PlayerEquipment Equip;
	private GameOptions Opts;
	public MenuScript menuScript;
	public Transform AmbientAudio;
	public float SprintingRate = 1;
	public float SprintMeter = 100;
	public float SprintStme;
	public float SprintEtme;
	private float StartTime;
	/// <summary>
	/// A value of -1 means no level exit is in progress. setLoadLevel stores the exit time here,
	/// and OnGUI tests EndTime&gt;0 to run the fade-out and then load.
	/// </summary>
	private float EndTime = -1;
	private string interactText = string.Empty;
	private Rect iRect = new Rect(0.5f,0.5f,256,64);
	/// <summary>
	/// Seconds the interaction ray has stayed on a target, kept between 0 and 0.5. It drives the
	/// alpha of the prompt.
	/// </summary>
	private float iTme = 0;
	private Rect InfoRect;
	private Rect ContainerRect;
	private Rect TakeScreenRect;
	private float containerFadeSpeed = 0.3f;
	private Vector2 containerScrollPosition = Vector2.zero;
	private Vector2 InfoScrollPosition = Vector2.zero;
	/// <summary>
	/// Selected container entry in the form {type index, amount}. The one-element {-1} marks no
	/// selection, so check index 0 before reading index 1.
	/// </summary>
	private int[] SelectedItem = new int[]{-1};
	private bool TakeScreenActive = false;
	/// <summary>
	/// Slider value on the take page. It is a float and is floored wherever it is applied.
	/// </summary>
	private float TakeScreenAmount = 0;
	private float TakeScreenStime = 0;
	private float TakeScreenEtime = 0;
	private Texture2D FTex;
	/// <summary>
	/// Stays 0 while no exit is pending. setLoadLevel only acts while it is 0, and OnGUI reads
	/// Levels[LevelToLoad-1] for the fade-out title.
	/// </summary>
	public int LevelToLoad = 0;
	private bool Paused = false;
	public bool MenuScreenActive = false;
	public float MenuScreenStime = 0;
	public float MenuScreenEtime = 0;
	public bool FirstStart = false;
	public bool TutorialMode = false;
	public Tutorial TutScript;
	public Transform AudioSpawner;
	public AudioClip[] AudioSpawnClips;
	/// <summary>
	/// Awake indexes up to [2] for Deep Tree, Rocky Mountains and Canyon, and up to [1] for Oasis,
	/// Cavern and Great Passage.
	/// </summary>
	public Transform[] SpawnPoints;
	
	public void Awake()
	{
		// Anchors the two-second fade-in that OnGUI and Fade measure from.
		StartTime = Time.time;

		SetRects();
		
		//Fade
		FTex = new Texture2D(1,1,TextureFormat.ARGB32,false);
		// A one-pixel black texture that Fade stretches over the whole screen.
		FTex.SetPixel(0, 0, Color.black);
		FTex.Apply();
		
		//Get MenuScript
		TutScript = (Tutorial)transform.GetComponent(typeof(Tutorial));
		// Gives the Tutorial and MenuScript on this object a reference back to this HUD.
		TutScript.hud = this;
		menuScript = (MenuScript)transform.GetComponent(typeof(MenuScript));
		menuScript.hud = this;
		
		//Set Equip to link this to inventory
		Equip = (PlayerEquipment)GameObject.FindWithTag("GameController").GetComponent(typeof(PlayerEquipment));
		Equip.hud = this;
		
		
		//Hunger
		HungerLevel = Equip.HungerLevel;
		
		//Options
		Opts = (GameOptions)Equip.GetComponent(typeof(GameOptions));
		TutScript.Opts = Opts;
		
		//Ambient Audio
		AmbientAudio = GameObject.Find("AudioParent").transform;
		
		LevelInfo linfo = (LevelInfo)Equip.GetComponent(typeof(LevelInfo));
		
		//Set to full inv if starved
		if(linfo.PreviousLevel=="Starved"||linfo.PreviousLevel=="Killed"){
			Equip.ResetInv(false);
		}else if(linfo.PreviousLevel=="Tutorial"){
			Equip.ResetInv(true);
		}else{
			//Pause the characters status effects
			poisoned = Equip.Poisoned;
			// Equip's remaining poison time becomes this level's full poison duration, with
			// poisonTme starting at 0. For example, 12 seconds left gives poisonMax 12. Equip's
			// copies are then cleared, so the live values sit only here until setLoadLevel writes
			// them back.
			poisonMax = Equip.PoisonedTmeLeft;
			Equip.Poisoned = 1;
			Equip.PoisonedTmeLeft = 0;
		
			// Antidote time left is carried over. Update counts ImmuneTme upward to 10, so the
			// time already used is 10 minus what is left.
			if(Equip.AntidoteTmeLeft >0){
				Immune = true;
				ImmuneTme = 10-Equip.AntidoteTmeLeft;
				Equip.AntidoteTmeLeft = 0;
			}
		}
		
		// The spawn point depends on which level the player came from. If the current level
		// matches none of these names, the player keeps the position placed in the scene.
		if(linfo.CurrentLevel=="Deep Tree"){
			if(linfo.PreviousLevel=="Rocky Mountains"){
				transform.position = SpawnPoints[0].position;
				transform.rotation = SpawnPoints[0].rotation;
			}else if(linfo.PreviousLevel =="Canyon"){
				transform.position = SpawnPoints[1].position;
				transform.rotation = SpawnPoints[1].rotation;
			}else{
				// Arriving at Deep Tree from the main menu, after a death or after the tutorial
				// opens the table-of-contents menu with everything paused. The broadcast also
				// flips this HUD's own Paused through PauseIt.
				if(linfo.PreviousLevel=="Main Menu"||linfo.PreviousLevel=="Starved"||linfo.PreviousLevel=="Tutorial"||linfo.PreviousLevel=="Killed"){
					FirstStart = true;
					MenuScreenActive = true;
					MenuScreenStime = Time.time;
					
					menuScript.ActivateMenu("TOC");
						
					transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
				}
				transform.position = SpawnPoints[2].position;
				transform.rotation = SpawnPoints[2].rotation;
			}
		}else if(linfo.CurrentLevel=="Rocky Mountains"){
			if(linfo.PreviousLevel=="Deep Tree"){
				transform.position = SpawnPoints[0].position;
				transform.rotation = SpawnPoints[0].rotation;
			}else if(linfo.PreviousLevel=="Canyon"){
				transform.position = SpawnPoints[1].position;
				transform.rotation = SpawnPoints[1].rotation;
			}else{
				transform.position = SpawnPoints[2].position;
				transform.rotation = SpawnPoints[2].rotation;
			}
		}else if(linfo.CurrentLevel=="Canyon"){
			if(linfo.PreviousLevel=="Rocky Mountains"){
				transform.position = SpawnPoints[0].position;
				transform.rotation = SpawnPoints[0].rotation;
			}else if(linfo.PreviousLevel=="Deep Tree"){
				transform.position = SpawnPoints[1].position;
				transform.rotation = SpawnPoints[1].rotation;
			}else{
				transform.position = SpawnPoints[2].position;
				transform.rotation = SpawnPoints[2].rotation;
			}
		}else if(linfo.CurrentLevel=="Oasis"){
			if(linfo.PreviousLevel=="Canyon"){
				transform.position = SpawnPoints[0].position;
				transform.rotation = SpawnPoints[0].rotation;
			}else{
				transform.position = SpawnPoints[1].position;
				transform.rotation = SpawnPoints[1].rotation;
			}
		}else if(linfo.CurrentLevel=="Cavern"){
			if(linfo.PreviousLevel=="Rocky Mountains"){
				transform.position = SpawnPoints[0].position;
				transform.rotation = SpawnPoints[0].rotation;
			}else{
				transform.position = SpawnPoints[1].position;
				transform.rotation = SpawnPoints[1].rotation;
			}
		}else if(linfo.CurrentLevel=="Great Passage"){
			if(linfo.PreviousLevel=="Cavern"){
				transform.position = SpawnPoints[0].position;
				transform.rotation = SpawnPoints[0].rotation;
			}else{
				transform.position = SpawnPoints[1].position;
				transform.rotation = SpawnPoints[1].rotation;
			}
		}
	}
	
	/// <summary>
	/// Flips the flag instead of setting it, so pauses and resumes must come in pairs. A
	/// BroadcastMessage on this transform reaches this method as well as any PauseIt in children.
	/// </summary>
	public void PauseIt()
	{
		Paused = !Paused;
	}
	
	public void SetRects()
	{
		//Info Rect
		InfoRect = new Rect(64,Screen.height-16-32,Screen.width-(Screen.width*0.02f)-65,32);
	
		//Container Rect
		ContainerRect = new Rect(Screen.width/2-((Screen.width*0.75f)/2),Screen.height/2-(((Screen.width*0.75f)*0.5f)/2),Screen.width*0.75f,Screen.width*0.75f*0.5f);
		
		// Centred, 67% of the screen width wide and 128 pixels high.
		TakeScreenRect = new Rect(Screen.width/2-((Screen.width*0.67f)/2),Screen.height/2-(128/2),Screen.width*0.67f,128);
	}
	
	public void setLoadLevel(int lvl)
	{
		// Only the first call per scene acts, because LevelToLoad stays nonzero afterwards. This
		// lets Update call it on every frame of starvation without repeating the save.
		if(LevelToLoad==0){
			//Store inventory stuff
			Equip.HungerLevel = HungerLevel;
			
			//Temp stuff
			Equip.Poisoned = poisoned;
			// Stores the poison time still left, for example 20 - 5 = 15 seconds, which Awake in
			// the next scene turns back into poisonMax.
			Equip.PoisonedTmeLeft = poisonMax-poisonTme;
			// Reverses Awake's conversion: 10 minus the seconds used is the antidote time left.
			if(Immune) Equip.AntidoteTmeLeft = 10-ImmuneTme;
		
			// From this moment OnGUI runs the fade-out and loads LevelToLoad one second later.
			EndTime = Time.time;
			LevelToLoad = lvl;
			AmbientAudio.BroadcastMessage("FadeOut",SendMessageOptions.DontRequireReceiver);
			transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
			
			LevelInfo linfo = (LevelInfo)Equip.GetComponent(typeof(LevelInfo));
			
			// Overwrites CurrentLevel with the outcome name, using the same strings Awake compares
			// PreviousLevel against. Starved wins over tutorial mode, and tutorial mode wins over
			// Killed.
			if(Starved){
				linfo.CurrentLevel = "Starved";
			}else if(TutorialMode){
				linfo.CurrentLevel = "Tutorial";
			}else if(Killed){
				linfo.CurrentLevel = "Killed";
			}
		}
		
	}
	
	public void SCursor()
	{
		// Input.mousePosition counts y from the bottom of the screen, while GUI counts from the
		// top, hence Screen.height minus y.
		GUI.DrawTexture(new Rect(Input.mousePosition.x,Screen.height-Input.mousePosition.y,32,32),HUDskin.toggle.focused.background,ScaleMode.StretchToFill,true);
	}
	
	public void MeleeHit(float Damage)
	{
		// Damage is ignored while paused.
		if(!Paused){
			HungerLevel -= Damage;
			// Clamps to 0 without loading here. Outside tutorial mode, the next Update drain
			// pushes hunger below 0 and exits through setLoadLevel(1), with Starved left false
			// because Killed is set.
			if(HungerLevel<0){
				HungerLevel = 0;
				Killed = true;
			}
		}
	}
	
	public void HitSound(int Type)
	{
		if(!Paused){
			// Spawns an AudioSpawn at the player's position, with the clip chosen by using Type as
			// an index into AudioSpawnClips.
			AudioSpawn AS = (AudioSpawn)((Transform)Instantiate(AudioSpawner,transform.position,Quaternion.identity)).GetComponent(typeof(AudioSpawn));
			AS.transform.audio.volume = Opts.SFXvol;
			AS.transform.audio.clip = AudioSpawnClips[Type];
			
			// Types 0 and 1 get a random pitch between 0.83 and 1.02 and are parented to the
			// player so they follow it. Other types are left unparented and without the
			// random-pitch setting.
			if(Type==0){
				AS.UseRndPitch = true;
				AS.rndPitch = new float[]{0.83f,1.02f};
				AS.transform.parent = transform;
			}else if(Type==1){
				AS.UseRndPitch = true;
				AS.rndPitch = new float[]{0.83f,1.02f};
				AS.transform.parent = transform;
			}
		}
	}
	
	//GUI
	public void OnGUI()
	{
		GUI.skin = HUDskin;
		
		// The prompt is drawn only while iTme>0, so it fades out over the frames after the ray
		// leaves a target.
		if(iTme>0)
		{
			ActivatorDisplay();
		}
		
		InfoPane();
		
		// The container screen is drawn while open and for containerFadeSpeed (0.3 s) after
		// closing, so the fade-out can play.
		if(Equip.OpenContainer||Time.time-Equip.ContainerEtime<=containerFadeSpeed)
		{
			// On the first frame the container is open, this pauses everything and selects the
			// first item. Paused is true afterwards, so this does not repeat.
			if(!Paused&&Equip.OpenContainer)
			{
				transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
				SearchForFirstSelectedItem();
			}
			
			// Alpha rises from 0 to 1 over 0.3 s after opening and falls back over 0.3 s after
			// closing. For example, 0.15 s after opening gives SmoothStep(0,1,0.5) = 0.5.
			if(Time.time-Equip.ContainerStime<=containerFadeSpeed)
			{
				float timerate = Mathf.SmoothStep(0,1,(Time.time-Equip.ContainerStime)/containerFadeSpeed);
				
				Color NewColor = GUI.color;
				NewColor.a = timerate;
				GUI.color = NewColor;
			}else if(Time.time-Equip.ContainerEtime<=containerFadeSpeed){
				float timerate = Mathf.SmoothStep(1,0,(Time.time-Equip.ContainerEtime)/containerFadeSpeed);
				
				Color NewColor = GUI.color;
				NewColor.a = timerate;
				GUI.color = NewColor;
			}
			
			
			ContainerScreen();
			
			
			// Restores full alpha so the cursor is drawn opaque during the fade.
			Color NewColor2 = GUI.color;
			NewColor2.a = 1.0f;
			GUI.color = NewColor2;
			SCursor();
			
		}else if(!Equip.OpenContainer&&!RuntimeServices.EqualityOperator(SelectedItem,new int[]{-1})){
			SelectedItem = new int[]{-1};
		}
		
		
		EquipMessage();
		
		// The menu is drawn while active and for AnimLength after it closes, to animate out.
		if(MenuScreenActive||Time.time-MenuScreenEtime<=menuScript.AnimLength){
			menuScript.MenuScreen();
			SCursor();
		}else if(FirstStart){
			FirstStart = false;
		}
		
		if(TutorialMode){
			TutScript.Display();
			if(Paused){
				SCursor();
			}
		}
		
		//Fade
		if(Time.time-StartTime<=2.0f){
			LevelInfo linfo = (LevelInfo)Equip.GetComponent(typeof(LevelInfo));
			
			if(linfo.PreviousLevel=="Starved"||linfo.PreviousLevel=="Killed"){
				linfo.Fade(true,StartTime,EndTime,"Reincarnation");
			}else if(linfo.PreviousLevel=="Main Menu"){
				linfo.Fade(true,StartTime,EndTime,"Sovereign");
			}else{
				linfo.Fade(true,StartTime,EndTime,linfo.CurrentLevel);
			}
		}else if(EndTime>0){
			LevelInfo linfo = (LevelInfo)Equip.GetComponent(typeof(LevelInfo));
			
			if(Starved){
				linfo.Fade(false,StartTime,EndTime,"Starvation");
			}else if(Killed){
				linfo.Fade(false,StartTime,EndTime,"Killed");
			}else{
				linfo.Fade(false,StartTime,EndTime,linfo.Levels[LevelToLoad-1]);
			}
			
			// Loads the next level one second after setLoadLevel ran.
			if(Time.time-EndTime>=1f)
			{
				linfo.LoadALevel(LevelToLoad);
			}
		}
		
	}
	
	/// <summary>
	/// Selects the first entry with a positive amount. SelectedItem then holds the same int[]
	/// instance as that entry, so writing to its elements writes to the entry. If no amount is
	/// positive, the selection ends as {-1}. If the list is empty, the selection is left unchanged.
	/// </summary>
	public void SearchForFirstSelectedItem()
	{	
		foreach(int[] ItemType in Equip.Contained)
		{
			
			if(ItemType[1]>0)
			{
				SelectedItem = ItemType;
				break;
			}else{
				SelectedItem = new int[]{-1};
			}
			
		}
	}
	
	/// <summary>
	/// Finds the position of itemType in Container.Types by linear scan, subtracts from the amount
	/// at that position, then recomputes the total and rebuilds Equip.Contained, so the list and
	/// later searches read fresh data.
	/// </summary>
	public void RemoveFromContainer(int itemType, int amount)
	{
		//Container data
		int index = 0;
		
		foreach(int i in Equip.Container.Types)
		{
			
			if(i==itemType){
				break;
			}
			index++;
		}
		
		Equip.Container.Amounts[index] -= amount;
		Equip.Container.CurrentAmount = Equip.Container.AmountCalc();
		Equip.Contained = Equip.Container.createArray();
	}
	
	/// <summary>
	/// Draws three panels inside a centred 615x460 box: the item list, the item info and a bottom
	/// strip holding two sliding pages of buttons. All three panels scale with the open/close
	/// animation.
	/// </summary>
	public void ContainerScreen()
	{
		// Stays 1 once opening is done. It eases from 0.15 to 1 during the 0.3 s open, and from 1
		// to 0.05 during the 0.3 s close.
		float AnimRate = 1f;
		if(Time.time-Equip.ContainerStime<=containerFadeSpeed)
		{
			AnimRate = Mathf.SmoothStep(0.15f,1f,(Time.time-Equip.ContainerStime)/containerFadeSpeed);
		}else if(Time.time-Equip.ContainerEtime<=containerFadeSpeed&&!Equip.OpenContainer)
		{
			AnimRate = Mathf.SmoothStep(1f,0.05f,(Time.time-Equip.ContainerEtime)/containerFadeSpeed);
		}

		//Container Box
		Rect tmpRect = new Rect(Screen.width/2-(615/2),Screen.height/2-(460/2),615,460);
		
		// The group's height is 324*AnimRate, for example 162 pixels at 0.5, and the group clips
		// its contents, which produces the unrolling effect.
		GUI.BeginGroup(new Rect(tmpRect.x,tmpRect.y,351,324*AnimRate),menuScript.menuSkin.customStyles[3]);
		//Container Name
		if(Equip.Container)
		{
			GUI.Label(new Rect(5,5,331,32),Equip.Container.ContainerName,HUDskin.customStyles[3]);
		}
		
		//Equip Contained (within container)
		listItems(Equip.Contained,!TakeScreenActive&&Equip.OpenContainer);
		
		GUI.EndGroup();
		GUI.BeginGroup(new Rect((tmpRect.x)+355,tmpRect.y,260,324*AnimRate),menuScript.menuSkin.customStyles[3]);
		//iRect item info
		ItemInfoDisplay(!TakeScreenActive&&Equip.OpenContainer);
		
		GUI.EndGroup();
		// A value of 0 means the button page is showing and 1 means the take page is showing. The
		// value is eased during the 0.3 s switch.
		float tmeRate = 0;
		if(TakeScreenActive) tmeRate = 1.0f;
		
		if(Time.time-TakeScreenStime<=containerFadeSpeed)
		{
			tmeRate = Mathf.SmoothStep(0,1,(Time.time-TakeScreenStime)/containerFadeSpeed);
		}else if(Time.time-TakeScreenEtime<=containerFadeSpeed)
		{
			tmeRate = Mathf.SmoothStep(1,0,(Time.time-TakeScreenEtime)/containerFadeSpeed);
		}
		
		GUI.BeginGroup(new Rect(tmpRect.x,tmpRect.y+328,615*AnimRate,132),menuScript.menuSkin.customStyles[4]);
		
		// The area is twice the strip's width and holds the two pages side by side. Shifting it
		// left by 615*tmeRate slides from the buttons to the take page. For example, tmeRate 0.5
		// gives x = -307.
		GUILayout.BeginArea(new Rect(-Mathf.FloorToInt(615*tmeRate),0,1230,127));
		GUILayout.BeginHorizontal();
		
		//Exit/Acquire Buttons				
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		GUILayout.BeginHorizontal(GUILayout.MinWidth(615),GUILayout.MaxWidth(615));
		
		GUILayout.Space(20);
		
		//Set color
		float TmpAlpha = GUI.color.a*(1-tmeRate);
		Color NewColor2 = GUI.color;
		NewColor2.a = TmpAlpha;
		GUI.color = NewColor2;
		
		if(GUILayout.Button("Exit",HUDskin.customStyles[5]))
		{
			// Exit only works once the open animation has finished. Its PauseIt broadcast resumes
			// the game, pairing with the pause OnGUI broadcast when the container opened.
			if(!TakeScreenActive&&Equip.OpenContainer){
				if(Time.time-Equip.ContainerStime>containerFadeSpeed)
				{
					Equip.OpenContainer = false;
					transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
					containerScrollPosition = Vector2.zero;
					InfoScrollPosition = Vector2.zero;
					Equip.ContainerEtime = Time.time;
					
					//TutScript
					if(TutorialMode) if(TutScript.TutorialSection==8){
						TutScript.TutorialSection = 9;
						TutScript.Stme = Time.time;
					}
				}
			}
		}
		GUILayout.FlexibleSpace();
	
		
		if(GUILayout.Button("Acquire",HUDskin.customStyles[5]))
		{
			if(!TakeScreenActive&&Equip.OpenContainer){
				if(Time.time-Equip.ContainerStime>containerFadeSpeed)
				{
					// Opens the take page for the selected entry only. The amount is chosen there.
					if(SelectedItem[0]!=-1)
					{
						TakeScreenActive = true;
						TakeScreenStime = Time.time;
					}
				}
			}
		}
		
		GUILayout.Space(15);
		
		//Acquire Button 2				
		if(GUILayout.Button("Acquire All",HUDskin.customStyles[5]))
		{
			if(!TakeScreenActive&&Equip.OpenContainer){
				if(Time.time-Equip.ContainerStime>containerFadeSpeed)
				{
					if(SelectedItem[0]!=-1)
					{
						//Find jar space
						int SelectedJar = Equip.FindJarType(Equip.TypeNames[SelectedItem[0]][0]);
					
						if(SelectedJar==-1){
							//Acquire as item if there's capacity
							if(Equip.CurrentLoad+SelectedItem[1]<=Equip.Capacity)
							{
								// The order matters: add to inventory, remove from the container,
								// zero the selection's amount, pick the next selection, then
								// recompute the load.
								Equip.Items[SelectedItem[0]]+=SelectedItem[1];
								Equip.AddMessage("+"+SelectedItem[1]+" "+Equip.TypeNames[SelectedItem[0]][0],Time.time);
							
								//Remove from container
								RemoveFromContainer(SelectedItem[0],SelectedItem[1]);
								
								//reset selected item amount
								SelectedItem[1]=0;
								
								//Search for new selected item
								SearchForFirstSelectedItem();
								Equip.CurrentLoad = Equip.LoadCalc();
							}else{
								Equip.AddMessage("Not enough capacity",Time.time);
							}
						}else{
							//Find jar type and acquire if capacity in jar
							if(Equip.RemainingJarSpace(SelectedJar)>=SelectedItem[1])
							{
								Equip.FillJars(SelectedJar,SelectedItem[1]);
								Equip.AddMessage("+"+SelectedItem[1]+" "+Equip.TypeNames[SelectedItem[0]][0],Time.time);
							
								//Remove from container
								RemoveFromContainer(SelectedItem[0],SelectedItem[1]);
							
								//reset selected item amount
								SelectedItem[1]=0;
								
								//Search for new selected item
								SearchForFirstSelectedItem();
							}else{
								Equip.AddMessage("Not enough jar space",Time.time);
							}
						}
					}
				}
			}
		}
		
		
		
		//End Buttons
		GUILayout.Space(20);
		GUILayout.EndHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		
		//Take/Cancel Buttons
		
		GUILayout.BeginHorizontal();
		GUILayout.Space(20);
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		
		//Show in middle
		GUILayout.BeginHorizontal(GUILayout.MinWidth(410),GUILayout.MaxWidth(410));
		
		//iRect Selected Amount
		
		
		//Set color
		Color NewColor3 = GUI.color;
		// The take page's alpha follows tmeRate, the mirror of the button page.
		NewColor3.a = tmeRate;
		GUI.color = NewColor3;
		
		string itmType = string.Empty;
		int itmJar = -1;
		if(SelectedItem[0]!=-1){
			itmType = Equip.TypeNames[SelectedItem[0]][0];
			itmJar = Equip.FindJarType(Equip.TypeNames[SelectedItem[0]][0]);
		}
		
		// The capacity shown and the slider limit come from carrying capacity for non-jar items
		// and from remaining jar space for jar items.
		if(itmJar==-1){
			GUILayout.Label(itmType+":  "+((int)Mathf.Floor(TakeScreenAmount)).ToString(),HUDskin.customStyles[5],GUILayout.MinHeight(40));
			// Shows the capacity left after taking the floored slider amount. For example,
			// capacity 50, load 42 and a slider at 5.7 show 5 and 3.
			GUILayout.Label("Capacity:  "+((int)(Equip.Capacity-Equip.CurrentLoad-Mathf.Floor(TakeScreenAmount))).ToString(),HUDskin.customStyles[5],GUILayout.MinHeight(40));
			
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			
			if(SelectedItem[0]!=-1)TakeScreenAmount = GUILayout.HorizontalSlider(TakeScreenAmount, 0, SelectedItem[1], HUDskin.horizontalSlider, HUDskin.horizontalSliderThumb);
			// Clamps after the slider updates, so the amount never exceeds free capacity. For
			// example, load 45, capacity 50 and a slider at 8 are clamped to 5.
			if(Equip.CurrentLoad+TakeScreenAmount>Equip.Capacity)TakeScreenAmount = Equip.Capacity-Equip.CurrentLoad;
		}else{
			GUILayout.Label(itmType+":  "+((int)Mathf.Floor(TakeScreenAmount)).ToString(),HUDskin.customStyles[5],GUILayout.MinHeight(40));
			GUILayout.Label("Capacity:  "+((int)(Equip.RemainingJarSpace(itmJar)-Mathf.Floor(TakeScreenAmount))).ToString(),HUDskin.customStyles[5],GUILayout.MinHeight(40));
			
			GUILayout.EndHorizontal();
			GUILayout.FlexibleSpace();
			
			if(SelectedItem[0]!=-1)TakeScreenAmount = GUILayout.HorizontalSlider(TakeScreenAmount, 0, SelectedItem[1], HUDskin.horizontalSlider, HUDskin.horizontalSliderThumb);
			// The jar version of the clamp: the slider cannot exceed the remaining space in that
			// jar type.
			if(Equip.RemainingJarSpace(itmJar)-TakeScreenAmount<0)TakeScreenAmount = Equip.RemainingJarSpace(itmJar);
		}
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.FlexibleSpace();
		
		GUILayout.BeginVertical();
		GUILayout.FlexibleSpace();
		if(GUILayout.Button("Acquire",HUDskin.customStyles[5]))
		{
			// Acts only while the take page is showing and applies the floored slider value, so a
			// value of 0.9 takes nothing.
			if(TakeScreenActive){
				if(itmJar==-1){
					if(Equip.CurrentLoad+Mathf.Floor(TakeScreenAmount)<=Equip.Capacity)
					{
						Equip.Items[SelectedItem[0]]+=(int)Mathf.Floor(TakeScreenAmount);

						Equip.AddMessage("+"+Mathf.Floor(TakeScreenAmount)+" "+itmType,Time.time);
						
						//Remove from container
						RemoveFromContainer(SelectedItem[0],(int)Mathf.Floor(TakeScreenAmount));
						
						//remove and add things
						SelectedItem[1]-=(int)Mathf.Floor(TakeScreenAmount);
						Equip.CurrentLoad = Equip.LoadCalc();
					}
				}else{
					if(Equip.RemainingJarSpace(itmJar)>=Mathf.Floor(TakeScreenAmount))
					{
						Equip.FillJars(itmJar,Mathf.FloorToInt(TakeScreenAmount));
						Equip.AddMessage("+"+Mathf.FloorToInt(TakeScreenAmount)+" "+Equip.TypeNames[SelectedItem[0]][0],Time.time);
						RemoveFromContainer(SelectedItem[0],(int)Mathf.Floor(TakeScreenAmount));
						
						//remove and add things
						SelectedItem[1]-=Mathf.FloorToInt(TakeScreenAmount);
					}else{
						Equip.AddMessage("Not enough jar space",Time.time);
					}
				}
				
				// Moves the selection to the next available entry once the current one is used up.
				if(SelectedItem[1]<=0) SearchForFirstSelectedItem();
				
				// Closes the take page, starts the reverse slide and resets the slider so the next
				// take starts at 0.
				TakeScreenActive = false;
				TakeScreenEtime = Time.time;
				TakeScreenAmount = 0;
			}
		}
		
		GUILayout.Space(5);
		if(GUILayout.Button("Cancel",HUDskin.customStyles[5]))
		{
			if(TakeScreenActive){
				TakeScreenActive = false;
				TakeScreenEtime = Time.time;
				TakeScreenAmount = 0;
			}
		}
		
		
		
		
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		
		//Ending area
		GUILayout.Space(20);
		GUILayout.EndHorizontal();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
		
		GUI.EndGroup();
	}
	
	public void listItems(UnityScript.Lang.Array itemList, bool Active)
	{
		// The scroll content height counts every entry in itemList, but rows are drawn only for
		// positive amounts, spaced 50 pixels apart by the drawn-row counter ct.
		containerScrollPosition = GUI.BeginScrollView(new Rect(5,37,343,282), containerScrollPosition, new Rect(0, 0, 331, itemList.length*50), false, false);
			int ct = 0;
			foreach(int[] ItemType in itemList)
			{
				if(ItemType[1]>0)
				{
					string itmLabel = Equip.TypeNames[ItemType[0]][0];
				
					//iRect item icon
					HUDskin.button.alignment = TextAnchor.MiddleLeft;
					GUI.DrawTexture(new Rect(0,50*ct,48,48), Equip.ItemImages48[ItemType[0]], ScaleMode.StretchToFill,true,1.0f);
				
					//iRect Item Button
					if(Active){
						if(GUI.Button(new Rect(48,50*ct,283,48), itmLabel, HUDskin.button))
						{
							// Selects by reference to the list entry, the same way
							// SearchForFirstSelectedItem does.
							SelectedItem = ItemType;
						}
					}else{
						GUI.Label(new Rect(48,50*ct,283,48), itmLabel, HUDskin.button);
					}
				
					//iRect Item Amount
					HUDskin.button.alignment = TextAnchor.MiddleRight;
					// Draws the amount right-aligned over the same rectangle as the name.
					GUI.Label(new Rect(48,50*ct,283,48), ItemType[1].ToString(), HUDskin.button);
					
					ct++;
				}
			}
		GUI.EndScrollView();
		HUDskin.button.alignment = TextAnchor.MiddleCenter;
	}
	
	public void ItemInfoDisplay(bool Active)
	{
		// Shows "Empty" while the {-1} sentinel is selected.
		if(SelectedItem[0]==-1)
		{
			GUI.Label(new Rect(5,114,240,32),"Empty",HUDskin.customStyles[3]);
		}else{
			// Each TypeNames entry holds the item's name at [0] and its description at [1].
			string itemName = Equip.TypeNames[SelectedItem[0]][0];
			string info = Equip.TypeNames[SelectedItem[0]][1];
		
			GUI.DrawTexture(new Rect(5,5,64,64),Equip.ItemImages64[SelectedItem[0]],ScaleMode.StretchToFill,true,1.0f);
		
			// Alignment is set on the shared style for the name and restored to centred
			// immediately after.
			HUDskin.customStyles[3].alignment = TextAnchor.MiddleLeft;
			GUI.Label(new Rect(5+64,5,171,64),itemName,HUDskin.customStyles[3]);
		
			HUDskin.customStyles[3].alignment = TextAnchor.MiddleCenter;
			GUI.Label(new Rect(5,5+64+2,240,25),"Amount: "+SelectedItem[1].ToString(),HUDskin.customStyles[1]);
		
			GUILayout.BeginArea(new Rect(5,5+64+32,240,218));
				GUILayout.BeginVertical();
				InfoScrollPosition = GUILayout.BeginScrollView(InfoScrollPosition,false,false);
				
					GUILayout.Label(info, HUDskin.customStyles[2]);
				
				GUILayout.EndScrollView();
				GUILayout.EndVertical();
			GUILayout.EndArea();
		
		}
	}
	
	/// <summary>
	/// Backs out one step per call: the take page first if it is open, otherwise the container. The
	/// container uses the same open-animation guard and resume broadcast as the Exit button.
	/// </summary>
	public void ExitContainer()
	{
		if(TakeScreenActive){
			TakeScreenActive = false;
			TakeScreenEtime = Time.time;
			TakeScreenAmount = 0;
		}else if(Equip.OpenContainer){
			if(Time.time-Equip.ContainerStime>containerFadeSpeed)
			{
				Equip.OpenContainer = false;
				transform.BroadcastMessage("PauseIt", SendMessageOptions.DontRequireReceiver);
				containerScrollPosition = Vector2.zero;
				InfoScrollPosition = Vector2.zero;
				Equip.ContainerEtime = Time.time;
			}
		}
	}
	
	public void Fade(bool fadeIn)
	{
		if(fadeIn){	
			//Update Alpha on background (so fading in way is slower than second one)
			float timerate = Mathf.SmoothStep(1f,0,Time.time-(StartTime+1));
			
			Color NewColor = GUI.color;
			NewColor.a = timerate;
			GUI.color = NewColor;
		}else{
			// Alpha goes from 1 to 0 over the second after EndTime.
			float timerate = Mathf.SmoothStep(1f,0,Time.time-EndTime);
			
			Color NewColor = GUI.color;
			NewColor.a = timerate;
			GUI.color = NewColor;
		}
		
		// Draws the black overlay at the alpha just set, after which full alpha is restored for
		// later drawing.
		GUI.DrawTexture(new Rect(0,0,Screen.width,Screen.height),FTex,ScaleMode.StretchToFill,false);
		
		Color NewColor2 = GUI.color;
		NewColor2.a = 1.0f;
		GUI.color = NewColor2;
	}
	
	public void EquipMessage()
	{
		HUDskin.label.alignment = TextAnchor.MiddleCenter;
		
		GUILayout.BeginArea(new Rect(Screen.width*0.01f, Screen.height/2-100,Screen.width/2,200));
		
		GUILayout.BeginVertical();
		// Shows at most five messages. Each EquipMessages entry is an array holding the text and
		// the time it was sent.
		for(int ct = 0; ct<Equip.EquipMessages.length&&ct<5; ct++)
		{	
			UnityScript.Lang.Array Emsg = (UnityScript.Lang.Array)Equip.EquipMessages[ct];
			string txt = (string)Emsg[0];
			float timeSent = RuntimeServices.UnboxSingle(Emsg[1]);
			
			//Update Alpha on background (so fading in way is slower than second one)
			float timerate = Mathf.SmoothStep(0,1,(Time.time-timeSent)*2);
		
			Color NewColor = GUI.color;
			NewColor.a = timerate;
			GUI.color = NewColor;
		
			// After four seconds the message fades out over its last second, so at 4.5 s the alpha
			// is 0.5. It is removed once five seconds have passed.
			if(Time.time-timeSent>4){
				timerate = Mathf.SmoothStep(0,1,5-(Time.time-timeSent));
		
				NewColor = GUI.color;
				NewColor.a = timerate;
				GUI.color = NewColor;
				
				if(Time.time-timeSent>=5){
					Equip.EquipMessages.RemoveAt(ct);		
				}
			}
		
			GUILayout.BeginHorizontal(GUILayout.MaxHeight(32),GUILayout.MinHeight(32));
			GUILayout.Label(txt,HUDskin.box);
			GUILayout.FlexibleSpace();
			GUILayout.EndHorizontal();
			
			GUILayout.Space(10);
		}
		
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		
		
		GUILayout.EndArea();
		HUDskin.label.alignment = TextAnchor.UpperLeft;
		
		//Reset alpha color
		Color NewColor2 = GUI.color;
		NewColor2.a = 1.0f;
		GUI.color = NewColor2;
		
	}
	
	public void InfoPane()
	{
		//Alpha calc
		if(MenuScreenActive){
			// The whole bar fades out while the menu opens and back in over AnimLength after it
			// closes.
			float timerate = Mathf.SmoothStep(1f,0,(Time.time-MenuScreenStime)/menuScript.AnimLength);
			Color NewColor = GUI.color;
			NewColor.a = timerate;
			GUI.color = NewColor;
		}else if(Time.time-MenuScreenEtime<menuScript.AnimLength){
			float timerate = Mathf.SmoothStep(0,1,(Time.time-MenuScreenEtime)/menuScript.AnimLength);
			Color NewColor = GUI.color;
			NewColor.a = timerate;
			GUI.color = NewColor;
		}
		
		HUDskin.customStyles[7].alignment = TextAnchor.MiddleLeft;
		
		//BG center
		GUI.Box(new Rect(Screen.width/2-166,InfoRect.y-29,332,32),string.Empty,HUDskin.customStyles[15]);
		
		//Capacity bar + Merch Icons
		GUI.BeginGroup(new Rect(Screen.width/2-148,InfoRect.y-32,296,32));
		//Capacity
		GUI.DrawTexture(new Rect(0,0,32,32), Equip.OtherIcons32[0], ScaleMode.StretchToFill, true, 1.0f);
		// Current load over capacity, next to the first icon.
		GUI.Label(new Rect(32+1,0,32+32,32),Equip.CurrentLoad.ToString()+"/"+Equip.Capacity.ToString(),HUDskin.customStyles[7]);
		
		//Honey Items
		GUI.DrawTexture(new Rect(66+32,0,32,32), Equip.ItemImages32[9], ScaleMode.StretchToFill, true, 1.0f);
		GUI.Label(new Rect(99+32,0,32,32), Equip.Items[9].ToString(), HUDskin.customStyles[7]);
		
		//Antidotes
		GUI.DrawTexture(new Rect(132+32,0,32,32), Equip.JarImages32[3], ScaleMode.StretchToFill, true, 1.0f);
		GUI.Label(new Rect(165+32,0,32,32), Equip.JarAmounts[3].ToString(), HUDskin.customStyles[7]);
		
		//Berries
		GUI.DrawTexture(new Rect(198+32,0,32,32), Equip.ItemImages32[5], ScaleMode.StretchToFill, true, 1.0f);
		GUI.Label(new Rect(231+32,0,32,32), Equip.Items[5].ToString(), HUDskin.customStyles[7]);
		GUI.EndGroup();
		
		
		
		// BG and Ammo Info
		GUI.Box(new Rect(0,InfoRect.y,Screen.width,InfoRect.height),string.Empty,HUDskin.customStyles[6]);
		
		GUI.DrawTexture(new Rect(0,InfoRect.y-16,64,64), Equip.AmmoImages64[Equip.EquippedAmmo], ScaleMode.StretchToFill, true, 1.0f);
		
		//Ammo
		GUI.BeginGroup(new Rect(InfoRect.x,InfoRect.y,194,32));
		
		GUI.DrawTexture(new Rect(0,0,32,32), Equip.AmmoImages32[0], ScaleMode.StretchToFill, true, 1.0f);
		// The equipped ammo type is drawn in highlight style 10 and the others in style 7.
		if(Equip.EquippedAmmo==0)GUI.Label(new Rect(32,0,32,32),Equip.Ammo[0].ToString(),HUDskin.customStyles[10]);
		else GUI.Label(new Rect(32,0,32,32),Equip.Ammo[0].ToString(),HUDskin.customStyles[7]);
		
		GUI.DrawTexture(new Rect(65,0,32,32), Equip.AmmoImages32[1], ScaleMode.StretchToFill, true, 1.0f);
		if(Equip.EquippedAmmo==1)GUI.Label(new Rect(97,0,32,32),Equip.Ammo[1].ToString(),HUDskin.customStyles[10]);
		else GUI.Label(new Rect(97,0,32,32),Equip.Ammo[1].ToString(),HUDskin.customStyles[7]);
		
		GUI.DrawTexture(new Rect(130,0,32,32), Equip.AmmoImages32[2], ScaleMode.StretchToFill, true, 1.0f);
		if(Equip.EquippedAmmo==2)GUI.Label(new Rect(162,0,32,32),Equip.Ammo[2].ToString(),HUDskin.customStyles[10]);
		else GUI.Label(new Rect(162,0,32,32),Equip.Ammo[2].ToString(),HUDskin.customStyles[7]);
		
		GUI.EndGroup();
		
		//Jars
		GUI.BeginGroup(new Rect(InfoRect.width-64-194,InfoRect.y,194,32));
		
		GUI.DrawTexture(new Rect(0,0,32,32), Equip.JarImages32[0], ScaleMode.StretchToFill, true, 1.0f);
		GUI.Label(new Rect(32,0,32,32),Equip.JarAmounts[0].ToString(),HUDskin.customStyles[7]);
		
		GUI.DrawTexture(new Rect(65,0,32,32), Equip.JarImages32[1], ScaleMode.StretchToFill, true, 1.0f);
		// Only jars 1 and 2 are tested for highlight. Jar 0 always uses style 7.
		if(Equip.EquippedJar==1)GUI.Label(new Rect(97,0,32,32),Equip.JarAmounts[1].ToString(),HUDskin.customStyles[10]);
		else GUI.Label(new Rect(97,0,32,32),Equip.JarAmounts[1].ToString(),HUDskin.customStyles[7]);
		
		GUI.DrawTexture(new Rect(130,0,32,32), Equip.JarImages32[2], ScaleMode.StretchToFill, true, 1.0f);
		if(Equip.EquippedJar==2)GUI.Label(new Rect(162,0,32,32),Equip.JarAmounts[2].ToString(),HUDskin.customStyles[10]);
		else GUI.Label(new Rect(162,0,32,32),Equip.JarAmounts[2].ToString(),HUDskin.customStyles[7]);
		
		GUI.EndGroup();
		
		GUI.DrawTexture(new Rect(Screen.width-(Screen.width*0.02f)-65-64,InfoRect.y-16,64,64), Equip.JarImages64[Equip.EquippedJar], ScaleMode.StretchToFill, true, 1.0f);
		
		HUDskin.customStyles[7].alignment = TextAnchor.UpperLeft;
		
		//Hunger Bar
		if(HungerLevel>0)
		{
			// The background column: for hunger above 0 and up to 100, CeilToInt(HungerLevel/100)
			// is 1, so the column is full screen height.
			GUI.BeginGroup(new Rect(Screen.width-(Screen.width*0.01f)-64,0,64,Screen.height*Mathf.CeilToInt(HungerLevel/100)));
				GUI.Box(new Rect(0,0,64,Screen.height),string.Empty,HUDskin.customStyles[8]);
			GUI.EndGroup();
		
			// The filled part starts at Screen.height minus the filled height. With a height of
			// 800 and hunger 25, the group starts at 600. The inner box is offset by -600, so the
			// bottom 200 pixels of a full-height image show.
			GUI.BeginGroup(new Rect(Screen.width-(Screen.width*0.01f)-64,Screen.height-(Mathf.CeilToInt(Screen.height*(HungerLevel/100))),64,Screen.height));
		
			// Not poisoned and immune uses style 14, not poisoned uses style 9, and poisoned uses
			// style 13.
			if(poisoned==1)
				if(Immune){
					GUI.Box(new Rect(0,-(Screen.height-(Mathf.CeilToInt(Screen.height*(HungerLevel/100)))),64,Screen.height),string.Empty,HUDskin.customStyles[14]);
				}else{
					GUI.Box(new Rect(0,-(Screen.height-(Mathf.CeilToInt(Screen.height*(HungerLevel/100)))),64,Screen.height),string.Empty,HUDskin.customStyles[9]);
				}
			else
				GUI.Box(new Rect(0,-(Screen.height-(Mathf.CeilToInt(Screen.height*(HungerLevel/100)))),64,Screen.height),string.Empty,HUDskin.customStyles[13]);
			GUI.EndGroup();
		}else{
			GUI.Box(new Rect(Screen.width-(Screen.width*0.01f)-64,0,64,Screen.height),string.Empty,HUDskin.customStyles[8]);
		}
		
		//Sprint Meter
		if(SprintMeter<100){
			// Below 100, the sprint meter fades in over 0.5 s from SprintStme. When full, it fades
			// out over one second from SprintEtme. Both multiply the menu fade alpha already set.
			float timerate = GUI.color.a * Mathf.SmoothStep(0,1,(Time.time-SprintStme)/0.5f);
			Color NewColor = GUI.color;
			NewColor.a = timerate;
			GUI.color = NewColor;
		}else{
			float timerate = GUI.color.a * Mathf.SmoothStep(1,0,Time.time-SprintEtme);
			Color NewColor = GUI.color;
			NewColor.a = timerate;
			GUI.color = NewColor;
		}
		
		if(GUI.color.a>0){
			// The upper group shows the empty part and the lower group shows the filled part. A
			// SprintMeter of 25 gives a 32-pixel fill at the bottom and 96 empty pixels above it.
			GUI.BeginGroup(new Rect(Screen.width-(Screen.width*0.01f)-38-64,Screen.height/2-64,32,128-Mathf.CeilToInt(128*(SprintMeter/100))));
			GUI.Box(new Rect(0,0,32,128),string.Empty,HUDskin.customStyles[17]);
			GUI.EndGroup();
		
			GUI.BeginGroup(new Rect(Screen.width-(Screen.width*0.01f)-38-64,Screen.height/2+64-Mathf.CeilToInt(128*(SprintMeter/100)),32,Mathf.CeilToInt(128*(SprintMeter/100))));
			GUI.Box(new Rect(0,-(128-Mathf.CeilToInt(128*(SprintMeter/100))),32,128),string.Empty,HUDskin.customStyles[16]);
			GUI.EndGroup();
		}
		
		//set alpha back
		Color NewColor2 = GUI.color;
		NewColor2.a = 1.0f;
		GUI.color = NewColor2;
	}
	
	
	public void ActivatorDisplay()
	{
		// Update caps iTme at 0.5, so the prompt reaches full alpha after half a second on a
		// target.
		float alpha = Mathf.SmoothStep(0,1,iTme*2);
		Color NewColor = GUI.color;
		NewColor.a = alpha;
		GUI.color = NewColor;
		
		//Container Box
		GUILayout.BeginArea(new Rect(0,Screen.height*0.01f,Screen.width,32));
		
		//components
		//Show in middle
		GUILayout.BeginHorizontal(GUILayout.MaxHeight(32));
		GUILayout.FlexibleSpace();
		GUILayout.Label(interactText, HUDskin.box);
		GUILayout.FlexibleSpace();
		//end components
		
		GUILayout.EndHorizontal();
		//end area
		
		GUILayout.EndArea();
		
		//reset color
		Color NewColor2 = GUI.color;
		NewColor2.a = 1.0f;
		GUI.color = NewColor2;
	}
	
	public void HighlightItem(RaycastHit interactHit)
	{
		//Show block text and other graphical crap etc
		InteractScript isc = (InteractScript)interactHit.collider.GetComponent(typeof(InteractScript));
		// Only objects with an InteractScript and non-empty HUDtext show a prompt. interactText is
		// not cleared when the ray leaves, so the last text stays during the fade-out.
		if(isc)
		{
			if(isc.HUDtext!=string.Empty)
			{
				interactText = isc.HUDtext;
					
				//key to activate object
				if(Input.GetKeyUp(menuScript.keyCodes[Opts.PlayerKeys[6]])){
					// Activation is blocked for 0.3 s after a container closes.
					if(!(Time.time-Equip.ContainerEtime<=containerFadeSpeed)){
						isc.transform.SendMessage("Activated",Equip,SendMessageOptions.DontRequireReceiver);
					}
				}
			}
		}
	}
	
	public void Flamed()
	{
		// At most one hit every 1.9 seconds, and none while paused. Each hit costs 10 hunger.
		if(Time.time-flameTme>=1.9f&&!Paused)
		{
			flameTme = Time.time;
			
			HungerLevel-=10;
			// Same clamp and Killed flag as MeleeHit. Leaving the level happens later through
			// Update.
			if(HungerLevel<0)
			{
				HungerLevel = 0;
				Killed = true;
			}
			
			//Hit sounds
			cam.audio.clip = inflictAudio[0];
			cam.audio.volume = Opts.SFXvol;
			cam.audio.Play();
		}
	}
	
	public void Poisoned()
	{
		if(!Immune&&!Paused){
			// A new poisoning only takes effect when the poison sound is not already playing, so
			// repeated calls during it do not re-roll the duration.
			if(cam.audio.clip!=inflictAudio[1]||!cam.audio.isPlaying)
			{
				// Multiplies drain by 8, for example 0.16 to 1.28 per second at normal pace, for a
				// random 8 to 25 seconds.
				poisoned = 8;
				poisonMax = UnityEngine.Random.Range(8f,25f);
				poisonTme = 0;
				
				//Hit sounds
				cam.audio.clip = inflictAudio[1];
				cam.audio.volume = Opts.SFXvol;
				cam.audio.Play();
			}
		}
	}
	
	public void Eat()
	{
		// Consumes the item at index 5, the berries also counted in InfoPane, for 5 hunger capped
		// at 100.
		if(Equip.Items[5]>0)
		{
			Equip.Items[5]--;
			HungerLevel = Mathf.Clamp(HungerLevel+5, 0, 100);
			
			//Audio
			if(!cam.audio.isPlaying)
			{
				cam.audio.clip = inflictAudio[2];
				cam.audio.volume = Opts.SFXvol;
				cam.audio.Play();
			}
		}
		
		//Update inventory
		Equip.CurrentLoad = Equip.LoadCalc();
	}
	
	
	//Update
	public void Update () {
		// Nothing here runs while paused, so hunger, poison and immunity timers all stop with the
		// game.
		if(!Paused){
			//Raycast
			RaycastHit interactHit = new RaycastHit();
			// Looks 3.5 units straight ahead from the camera, on the masked layer only.
			if (Physics.Raycast (cam.transform.position,cam.transform.TransformDirection(Vector3.forward), out interactHit, 3.5f,layerMask)){
				iTme +=Time.deltaTime;
				if(iTme>0.5f) {iTme=0.5f;}
				HighlightItem(interactHit);
			}else if(iTme>0){
				iTme-=Time.deltaTime;
				if(iTme<0) iTme=0;
			}
			
			// Tutorial mode has no hunger drain. For example, a SprintingRate of 1 and poisoned 8
			// drain 1.28 per second.
			if(!TutorialMode)HungerLevel -= HungerRate*SprintingRate*poisoned*Time.deltaTime;
		
			// Starved is set only if no damage killed the player, so the outcome title
			// distinguishes the two. setLoadLevel's PauseIt broadcast then pauses this component,
			// stopping further drain.
			if(HungerLevel<0){
				HungerLevel = 0;
			
				if(!Killed) Starved = true;
			
				setLoadLevel(1);
			}else if(poisoned>1)
			{
				poisonTme+=Time.deltaTime;
				if(poisonTme>=poisonMax)
				{
					poisoned = 1;
					poisonTme = 0;
				}
			}
			
			if(Immune)
			{
				ImmuneTme +=Time.deltaTime;
				// Immunity lasts ten seconds in total, including any time used in a previous
				// level.
				if(ImmuneTme>=10)
				{
					Immune = false;
					ImmuneTme = 0;
				}
			}
		}
	}
	
}
