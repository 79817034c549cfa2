/*
 * Survives scene loads and draws a plain black fade with no text. LoadALevel names levels 1–3,
 * calls everything else "Main Menu", and always loads and shifts PreviousLevel, even for the same
 * level.
 */
using UnityEngine;

[System.Serializable]
public class LoadLevel : MonoBehaviour {
private Texture2D FTex;

public string CurrentLevel ="Deep Tree";
public string PreviousLevel="Main Menu";

public void Awake() {

DontDestroyOnLoad (gameObject);

FTex = new Texture2D(1, 1, TextureFormat.ARGB32, false);
	FTex.SetPixel(0, 0, Color.black);
	FTex.Apply();

}

public void Fade(bool fadeIn, float StartTime, float EndTime) {
	if(fadeIn)
	{
		// Alpha is opaque for one second after StartTime, then clears over the next second; fading
		// out, it goes from 0 to 1 in the second after EndTime.
		var FadeIn=Mathf.SmoothStep(1,0,Time.time-(StartTime+1.0f));
		var color = GUI.color;
		color.a = FadeIn;
		GUI.color = color;

	}else
	{
		var FadeOut=Mathf.SmoothStep(0,1,Time.time-EndTime);		
		var color1 = GUI.color;
		color1.a = FadeOut;
		GUI.color = color1;
	}

GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), FTex);

	var AlphaFadeValue = 1.0f;
	var tColor = GUI.color;
	tColor.a = AlphaFadeValue;
	GUI.color = tColor;
}


public void LoadALevel(int lvl){
					PreviousLevel=CurrentLevel;
					if(lvl==1)
					CurrentLevel = "Deep Tree";
					else if(lvl==2)	CurrentLevel = "Rocky Mountains";
					else if(lvl==3)	CurrentLevel = "Canyon";
					else CurrentLevel = "Main Menu";
					Application.LoadLevel(lvl);
}
}
