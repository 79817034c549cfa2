/*
 * Keeps a ring buffer of up to MaxArrowsOnScreen arrows. NewArrow stores each arrow at Loc, sends
 * EndArrow to the one it displaces and wraps to 0. ResetMaxOnScreen resizes the buffer.
 */
using UnityEngine;

[System.Serializable]
public class ArrowTrack : MonoBehaviour {
public int MaxArrowsOnScreen =100;
private Transform[] ArrowsAlive;
private int Loc=0;

public void Start() {
	ArrowsAlive = new Transform[MaxArrowsOnScreen];
}

public void ResetMaxOnScreen(int newmax)
{
	int ct=0;
	Transform[] NewArrayAlive = new Transform[newmax];
	
	if(newmax>=MaxArrowsOnScreen)
		{
			// When the buffer grows, every old slot is copied in order. Loc then points at the
			// first new slot, or at 0 if the size did not change.
			foreach(Transform arrow in ArrowsAlive)
				{
					NewArrayAlive[ct]=ArrowsAlive[ct];
		   		 	ct++;								
		   		 }
			if(ct<newmax)
				Loc=ct;
			else Loc=0;
		}			
		else
		{
			// Shrinking keeps slots by position, e.g. 100 to 60 keeps slots 40–99 and ends the
			// arrows in slots 0–39, then restarts at slot 0.
			ct=MaxArrowsOnScreen-newmax;
			for(int i=0; i<ct; i++)
				if(ArrowsAlive[i])
					ArrowsAlive[i].SendMessage("EndArrow");
			for(int i=0; i<newmax; i++)
				{
					NewArrayAlive[i]=ArrowsAlive[ct];
		   		 	ct++;
		   		 }
		    Loc=0;   		 
		   }
		
	ArrowsAlive=NewArrayAlive;
	MaxArrowsOnScreen=newmax;
	
}

/// <summary>
/// Start must have run first, because it is Start that allocates ArrowsAlive.
/// </summary>
public void NewArrow(Transform arrow)
{
	if(ArrowsAlive[Loc])
		ArrowsAlive[Loc].SendMessage("EndArrow");
	
	
	ArrowsAlive[Loc]=arrow;
	Loc++;
	
	if(Loc>=ArrowsAlive.Length)
		Loc=0;
}
}
