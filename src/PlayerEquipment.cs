using UnityEngine;
using System;

/// <summary>
/// The player's inventory, kept on the persistent "Controller" object so it survives level loads:
/// quiver, satchel items, jars, hunger and status carried between levels, pickup messages and the
/// container being looted.
/// </summary>
[Serializable]
public class PlayerEquipment : MonoBehaviour
{
	public HUD hud;
	
	//Carried across levels by HUD
	public float HungerLevel = 100;
	public float Poisoned = 1;
	public float PoisonedTmeLeft = 0;
	public float AntidoteTmeLeft = 0;
	
	//Quiver: stick, wood, metal
	public int[] Ammo;
	public int EquippedAmmo = 0;
	public int ArrowMax = 20;
	
	//Satchel. Items 6-8 are jar contents and live in the jars instead.
	public int[] Items;
	public string[][] TypeNames = new string[][]{
		new string[]{"Wood","Used for arrows and jars."},
		new string[]{"Rock","Tips a wooden arrow."},
		new string[]{"Metal","Heads a metal arrow."},
		new string[]{"Leather","Binds a metal arrow."},
		new string[]{"Bone","Tips a wooden arrow in place of rock."},
		new string[]{"Berries","Eat them to ease hunger."},
		new string[]{"Poison","Coats arrows. Kept in jars."},
		new string[]{"Oil","Sets arrows on fire with flint. Kept in jars."},
		new string[]{"Antidote","Cures poison. Kept in jars."},
		new string[]{"Flint","Lights oiled arrows; used for jars."},
		new string[]{"Sand","Melted into jars."}};
	
	/// <summary>
	/// Each entry is int[]{type, charges}; type 0 is an empty jar, 1 poison, 2 oil, 3 antidote.
	/// </summary>
	public UnityScript.Lang.Array Jars;
	public int[] JarAmounts;
	public string[] JarTypes = new string[]{"Empty","Poison","Oil","Antidote"};
	public float[] JarMax = new float[]{0,5,3,8};
	
	public int CurrentLoad;
	public int Capacity = 60;
	public UnityScript.Lang.Array EquipMessages = new UnityScript.Lang.Array();
	
	//Container being looted
	public bool OpenContainer = false;
	public ContainerPickup Container;
	public UnityScript.Lang.Array Contained = new UnityScript.Lang.Array();
	public float ContainerStime = -1;
	public float ContainerEtime = -1;
	
	public bool FireEnabled = false;
	public bool PoisonEnabled = false;
	
	//Icons
	public Texture2D[] ItemImages32 = new Texture2D[11];
	public Texture2D[] ItemImages48 = new Texture2D[11];
	public Texture2D[] ItemImages64 = new Texture2D[11];
	public Texture2D[] AmmoImages32 = new Texture2D[3];
	public Texture2D[] AmmoImages48 = new Texture2D[3];
	public Texture2D[] AmmoImages64 = new Texture2D[3];
	public Texture2D[] JarImages32 = new Texture2D[4];
	public Texture2D[] JarImages48 = new Texture2D[4];
	public Texture2D[] JarImages64 = new Texture2D[4];
	public Texture2D[] OtherIcons32 = new Texture2D[1];
	
	/// <summary>
	/// The jar type whose effect goes on the next arrow: fire over poison, none when both are off.
	/// </summary>
	public int EquippedJar
	{
		get{
			if(FireEnabled) return 2;
			if(PoisonEnabled) return 1;
			return 0;
		}
	}
	
	public void Awake()
	{
		StartingKit();
	}
	
	private void StartingKit()
	{
		Ammo = new int[]{5,5,5};
		Items = new int[]{10,3,3,3,2,5,0,0,0,4,10};
		Jars = new UnityScript.Lang.Array(new int[]{0,0},new int[]{0,0},new int[]{1,5},new int[]{2,3},new int[]{3,8});
		JarAmounts = JarCalc();
		CurrentLoad = LoadCalc();
		EquippedAmmo = 0;
		FireEnabled = false;
		PoisonEnabled = false;
		HungerLevel = 100;
		Poisoned = 1;
		PoisonedTmeLeft = 0;
		AntidoteTmeLeft = 0;
	}
	
	/// <summary>
	/// After a death or the tutorial: the starting kit again, at full hunger.
	/// </summary>
	public void ResetInv(bool fromTutorial)
	{
		StartingKit();
		hud.HungerLevel = HungerLevel;
	}
	
	/// <summary>
	/// Satchel items other than jar contents, plus two spaces per jar.
	/// </summary>
	public int LoadCalc()
	{
		int load = 0;
		for(int i = 0; i<Items.Length; i++)
		{
			if(FindJarType(TypeNames[i][0])==-1) load += Items[i];
		}
		return load+2*Jars.length;
	}
	
	/// <summary>
	/// [0] the number of empty jars, [t] the charges held in all jars of type t.
	/// </summary>
	public int[] JarCalc()
	{
		int[] amounts = new int[JarTypes.Length];
		foreach(int[] jar in Jars)
		{
			if(jar[0]==0) amounts[0]++;
			else amounts[jar[0]] += jar[1];
		}
		return amounts;
	}
	
	public int returnLowestJarAmount(int type)
	{
		int lowest = -1;
		for(int i = 0; i<Jars.length; i++)
		{
			int[] jar = (int[])Jars[i];
			if(jar[0]==type && (lowest==-1 || jar[1]<((int[])Jars[lowest])[1])) lowest = i;
		}
		return lowest;
	}
	
	public int FindJarType(string name)
	{
		for(int t = 1; t<JarTypes.Length; t++)
		{
			if(JarTypes[t]==name) return t;
		}
		return -1;
	}
	
	public int RemainingJarSpace(int type)
	{
		int space = 0;
		foreach(int[] jar in Jars)
		{
			if(jar[0]==type) space += (int)JarMax[type]-jar[1];
			else if(jar[0]==0) space += (int)JarMax[type];
		}
		return space;
	}
	
	/// <summary>
	/// Tops up part-filled jars of the type first, then fills empty jars, which take the type.
	/// </summary>
	public void FillJars(int type, int amount)
	{
		for(int pass = 0; pass<2; pass++)
		{
			foreach(int[] jar in Jars)
			{
				if(amount>0 && jar[0]==(pass==0 ? type : 0))
				{
					int add = Mathf.Clamp((int)JarMax[type]-jar[1], 0, amount);
					jar[0] = type;
					jar[1] += add;
					amount -= add;
				}
			}
		}
		JarAmounts = JarCalc();
	}
	
	/// <summary>
	/// arrows is int[]{ammo type, amount}.
	/// </summary>
	public void ArrowPickedUp(int[] arrows)
	{
		Ammo[arrows[0]] += arrows[1];
	}
	
	public void AddMessage(string text, float time)
	{
		EquipMessages.Add(new UnityScript.Lang.Array(text, time));
	}
	
	public void ContainerOpened(UnityScript.Lang.Array contents, ContainerPickup container)
	{
		Contained = contents;
		Container = container;
		OpenContainer = true;
	}
}
