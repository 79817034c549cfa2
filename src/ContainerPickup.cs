/*
 * Holds the item types and amounts in a container. Start fills Amounts at random and totals them.
 * Activated hands [type, amount] pairs to PlayerEquipment and records the time.
 */
using UnityEngine;

[System.Serializable]
public class ContainerPickup : MonoBehaviour {

public bool UseRandAmount=true;
public int[] RndAmount= new int[]{1,10};
public int[] RndAmounts;
public int[] RndLowAmounts;
public int[] Types=new int[]{1,4};
public int[] Amounts;
public int CurrentAmount;

public string ContainerName="Wood pile";

public void Start()
{
	// Amounts are also generated when fewer of them are set than there are Types.
	if(UseRandAmount || Amounts.Length<Types.Length)
	{
		Amounts = new int[Types.Length];
		int ct=0;
		// Missing per-type maxima fall back to the shared range RndAmount. The integer
		// Random.Range excludes its maximum, so the default {1,10} yields 1–9. Matching minima
		// give a per-type range; otherwise each type's range is 0 up to its own maximum.
		if(RndAmounts.Length<Types.Length)
		{
			for(ct=0; ct<Types.Length; ct++)	
				Amounts[ct]=Random.Range(RndAmount[0],RndAmount[1]);
		}else if(RndLowAmounts.Length==Types.Length)
		{
			for(ct=0; ct<Types.Length; ct++)	
				Amounts[ct]=Random.Range(RndLowAmounts[ct],RndAmounts[ct]);	
					
		}else
		{
			for(ct=0; ct<Types.Length; ct++)	
				Amounts[ct]=Random.Range(0,RndAmounts[ct]);
		}
		
				
	}
	CurrentAmount=AmountCalc();
}
public int AmountCalc()
{
	int total=0;
	foreach(int amt in Amounts)
		total+=amt;
	return total;
}
public UnityScript.Lang.Array createArray() {
     
        var MyArray = new UnityScript.Lang.Array();
        for(int ci=0; ci<Types.Length; ci++)
        		{
            		MyArray.Add(new int[]{Types[ci],Amounts[ci]});
            	}
        
        return MyArray;     
	}

public void Activated(PlayerEquipment Equip) {
	
	Equip.ContainerOpened(createArray(),this);
	Equip.ContainerStime = Time.time;
	// The total is recounted after the hand-off to Equip.
	CurrentAmount=AmountCalc();
}
}
