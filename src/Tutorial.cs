using UnityEngine;
using System;

/// <summary>
/// Step-by-step instructions shown by the HUD in tutorial mode. Sections 2, 5, 8 and 11 wait for
/// the player (Arm, ArrowPickup, HUD and MenuScript move them on); the others move on a few
/// seconds after Stme, and the last one stays until the player chooses Play.
/// </summary>
[Serializable]
public class Tutorial : MonoBehaviour
{
	public HUD hud;
	public GameOptions Opts;
	public int TutorialSection = 0;
	public float Stme = 0;
	public float SectionTime = 5;
	
	private int[] WaitingSections = new int[]{2,5,8,11};
	
	private string Key(int i)
	{
		return hud.menuScript.keyCodes[Opts.PlayerKeys[i]].ToString();
	}
	
	public string SectionText()
	{
		switch(TutorialSection)
		{
			case 0: return "Move with "+Key(2)+", "+Key(1)+", "+Key(0)+" and "+Key(3)+".";
			case 1: return "Jump with "+Key(5)+". Hold "+Key(9)+" to sprint, but sprinting makes you hungry.";
			case 2: return "Hold "+Key(4)+" to draw the bow and let go to shoot. Try it now.";
			case 3: return "Choose stick, wooden or metal arrows with "+Key(11)+", "+Key(12)+" and "+Key(13)+".";
			case 4: return "Press "+Key(10)+" to put poison or fire on your arrows.";
			case 5: return "Walk to your arrow and pick it up with "+Key(6)+".";
			case 6: return "Hunger is your health. Eat berries with "+Key(7)+".";
			case 7: return "If you are poisoned, drink an antidote with "+Key(8)+".";
			case 8: return "Look at a container and open it with "+Key(6)+", then choose Exit.";
			case 9: return "In a container, Acquire takes part of a stack and Acquire All takes it all.";
			case 10: return "Animals flee when hit; fire and poison keep hurting them.";
			case 11: return "Press Escape to open the menu and choose Inventory.";
			case 12: return "The inventory shows your quiver, your jars and your satchel.";
			case 13: return "Use the sliders to plan arrows and jars; Create makes them once this part is done.";
			default: return "You are ready. Choose Menu, then Play.";
		}
	}
	
	/// <summary>
	/// Called from HUD.OnGUI while TutorialMode is on.
	/// </summary>
	public void Display()
	{
		if(TutorialSection<14 && Array.IndexOf(WaitingSections, TutorialSection)==-1 && Time.time-Stme>=SectionTime)
		{
			TutorialSection++;
			Stme = Time.time;
		}
		
		GUILayout.BeginArea(new Rect(Screen.width*0.1f, Screen.height*0.1f, Screen.width*0.8f, 64));
		GUILayout.BeginHorizontal();
		GUILayout.FlexibleSpace();
		GUILayout.Label(SectionText(), hud.HUDskin.box);
		GUILayout.FlexibleSpace();
		GUILayout.EndHorizontal();
		GUILayout.EndArea();
	}
}
