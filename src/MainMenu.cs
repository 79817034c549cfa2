/*
 * Runs the startup screen. It can first show a settings dialog whose Save applies the resolution,
 * writes Config.ini and restarts the timer. After that it shows the logo for five seconds and
 * calls StartUpFinal. It then fades to the title and loads level 1 through LevelInfo.
 */
using UnityEngine;

[System.Serializable]
public class MainMenu : MonoBehaviour {
public GUISkin MenuSkin;

public Texture2D StartupBackground;
public Texture2D Logo;
public Texture2D DevelopedBy;

/// <summary>
/// While true, the settings dialog is drawn instead of the logo, and the five-second timer is held
/// back.
/// </summary>
public bool StartupDiag = true;

private GameOptions Opts;
private PlayerEquipment Equip;

private bool Loading;

private Vector2 ResView = Vector2.zero;
private int ResSelection ;
private int WResSelection ;

private bool windowedMode ;
private bool useStartupDiag = true;

private float StartTime;
/// <summary>
/// A value of -1 means the fade-out has not begun; the check below waits for EndTime to be greater
/// than 0.
/// </summary>
public float EndTime = -1.0f;
private int LevelToLoad = 1;

public void Start()  {
		// The controller is found by the name "Controller", and its settings are copied into local
		// fields so that edits take effect only on Save.
		Equip=(PlayerEquipment)GameObject.Find("Controller").transform.GetComponent(typeof(PlayerEquipment));
		Opts=(GameOptions)Equip.GetComponent(typeof(GameOptions));
		windowedMode=Opts.WindowedMode;
		useStartupDiag=Opts.ShowDialog;
		
		ResSelection=Opts.cRes;
		WResSelection=Opts.cWRes;
		
		StartTime=Time.time;
	}

public void OnGUI() {

	GUI.skin=MenuSkin;
	
	// Loading makes this fire once, five seconds after StartTime.
	if(Time.time-StartTime>5.0f && !Loading && !StartupDiag)
		{
			Loading=true;
			Opts.StartUpFinal();
			EndTime=Time.time;			
		}
	if(!StartupDiag)
	{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Logo,ScaleMode.ScaleAndCrop);
		GUI.DrawTexture(new Rect(5, Screen.height-DevelopedBy.height-5, DevelopedBy.width, DevelopedBy.height), DevelopedBy,ScaleMode.ScaleAndCrop,true);
	}else{
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height),StartupBackground,ScaleMode.ScaleAndCrop);
		// The dialog box is drawn at 80% opacity, and the alpha is set back to 1 so that the
		// controls drawn after it are opaque.
		float TransPerc=0.8f;
		var bgColor = GUI.color;
		bgColor.a = TransPerc;
		GUI.color = bgColor;
		
		GUI.Box(new Rect((Screen.width/2.0f)-160, (Screen.height/2.0f)-224, 320, 448),"",MenuSkin.customStyles[0]);
		
		float NormColor=1.0f;
		var colNorm = GUI.color;
		colNorm.a = NormColor;
		GUI.color = colNorm;
		
		GUILayout.BeginArea (new Rect ( 170, 30, 300, Screen.height-60));
        GUILayout.BeginVertical();
        
        GUILayout.Label ("Resolution",MenuSkin.label);
        
        ResView = GUILayout.BeginScrollView (ResView, false, false,MenuSkin.horizontalScrollbar,MenuSkin.verticalScrollbar ,GUILayout.MinHeight (240), GUILayout.MaxHeight (240));
		
		// The list shown follows the Windowed toggle, and each list keeps its own selection.
		if(!windowedMode)
			ResSelection=GUILayout.SelectionGrid(ResSelection,Opts.ResText,1,MenuSkin.toggle);
		else
			WResSelection=GUILayout.SelectionGrid(WResSelection,Opts.WResText,1,MenuSkin.toggle);

        
        GUILayout.FlexibleSpace ();
		GUILayout.EndScrollView ();
		
		GUILayout.FlexibleSpace ();
		
		windowedMode=GUILayout.Toggle(windowedMode, "Windowed",MenuSkin.toggle);
		
		useStartupDiag=GUILayout.Toggle(useStartupDiag, "Startup Dialog",MenuSkin.toggle);
		
		GUILayout.EndVertical();
		
		GUILayout.FlexibleSpace ();
		
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace ();
		if(GUILayout.Button("Save",MenuSkin.button))
		{
			// Windowed mode uses the WRes vectors, while fullscreen uses Res entries with width
			// and height.
			if(windowedMode)
			{
				Opts.cWRes=WResSelection;
				Screen.SetResolution(	(int)Opts.WRes[WResSelection].x		,
										(int)Opts.WRes[WResSelection].y		,false);
										
			}else{
				Opts.cRes=ResSelection;
				Screen.SetResolution(	Opts.Res[ResSelection].width	,
										Opts.Res[ResSelection].height	,true);
			}
			Opts.WindowedMode=windowedMode;
			Opts.ShowDialog=useStartupDiag;
		 
			Opts.WriteConfig("Config.ini");
			// Restarting StartTime replays the fade-in and starts the five-second logo timer from
			// the moment of saving.
			StartTime=Time.time;
			StartupDiag=false;
			Screen.showCursor=false;
			
		}
		GUILayout.FlexibleSpace ();
        if (GUILayout.Button("Quit",MenuSkin.button))   
			Application.Quit();
		GUILayout.FlexibleSpace ();
		GUILayout.EndHorizontal();
        GUILayout.EndArea();
	}
	// Fades in for the first two seconds after StartTime. Once EndTime is set, it fades to the
	// "Sovereign" title instead.
	if(Time.time-StartTime<=2.0f)
		((LevelInfo)Equip.GetComponent(typeof(LevelInfo))).Fade(true,StartTime,EndTime,"");
	else if(EndTime>0)
	{
		((LevelInfo)Equip.GetComponent(typeof(LevelInfo))).Fade(false,StartTime,EndTime,"Sovereign");
			// More than one second after EndTime, the load is requested on every frame. LevelInfo
			// ignores these calls once its CurrentLevel already names that level.
			if(Time.time-EndTime>1)
			((LevelInfo)Equip.GetComponent(typeof(LevelInfo))).LoadALevel(LevelToLoad);
	}

	
}
}
