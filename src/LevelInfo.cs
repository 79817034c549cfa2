/*
 * Survives scene loads, records the current and previous level names, and draws a full-screen
 * black fade from OnGUI, with optional text or a title image.
 */
using UnityEngine;

[System.Serializable]
public class LevelInfo : MonoBehaviour {
private Texture2D FTex;
public Texture2D Title;

public GUISkin Skin;

public string CurrentLevel ="Main Menu";
public string PreviousLevel="Main Menu";

public string[] Levels=new string[]{"Deep Tree","Rocky Mountains","Canyon","Oasis","Cavern","Great Passage"};

public void Awake() {

DontDestroyOnLoad (gameObject);

// A 1×1 black texture is stretched over the screen for the fade.
FTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
	FTex.SetPixel(0, 0, Color.black);
	FTex.Apply();

}

public void Fade(bool fadeIn, float StartTime, float EndTime, string dispText) {
	if(fadeIn)
	{
		// This gives full black for one second after StartTime, then clears over the next second;
		// 1.5 s after StartTime the alpha is 0.5.
		var FadeIn=Mathf.SmoothStep(1,0,Time.time-(StartTime+1.0f));
		var color = GUI.color;
		color.a = FadeIn;
		GUI.color = color;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FTex);
		// An empty string draws only the black layer, and "Sovereign" draws Title centred instead
		// of a label.
		if(dispText!="" && dispText!="Sovereign")
		{
			GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));
        	GUILayout.BeginVertical();
        	GUILayout.FlexibleSpace();
		GUILayout.Label(dispText, Skin.button);
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		}else if(dispText=="Sovereign")
		GUI.DrawTexture(new Rect(Screen.width/2-Title.width/2, Screen.height/2-Title.height/2, Title.width, Title.height), Title,ScaleMode.StretchToFill,true);
	}
	else
	{
		// The fade-out rises from clear to full black over the second after EndTime.
		var FadeOut=Mathf.SmoothStep(0,1,Time.time-EndTime);
		var color1 = GUI.color;
		color1.a = FadeOut;
		GUI.color = color1;
		GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FTex);
		if(dispText!="" && dispText!="Sovereign")
		{
			GUILayout.BeginArea (new Rect (0, 0, Screen.width, Screen.height));
        	GUILayout.BeginVertical();
        	GUILayout.FlexibleSpace();
		GUILayout.Label(dispText, Skin.button);
		GUILayout.FlexibleSpace();
		GUILayout.EndVertical();
		GUILayout.EndArea();
		}else if(dispText=="Sovereign")
		GUI.DrawTexture(new Rect(Screen.width/2-Title.width/2, Screen.height/2-Title.height/2, Title.width, Title.height), Title,ScaleMode.StretchToFill,true);
	}
	// Resets the GUI alpha to 1 so that later GUI drawing in the frame is not faded.
	var AlphaFadeValue = 1.0f;
	var tColor = GUI.color;
	tColor.a = AlphaFadeValue;
	GUI.color = tColor;
}

public void LoadALevel(int lvl){
			// lvl is 1-based into Levels and is also the scene index loaded; for example, 2 names
			// "Rocky Mountains" and loads scene 2. Asking for the current level does nothing,
			// which makes repeated calls harmless.
			if(Levels[lvl-1]!=CurrentLevel)
			{
				PreviousLevel=CurrentLevel;
				CurrentLevel=Levels[lvl-1];
				Application.LoadLevel(lvl);

			}
}
}
