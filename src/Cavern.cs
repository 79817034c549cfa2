/*
 * On start, shows renderers 0 and 1 and hides 2 and 3 when the previous level was "Rocky
 * Mountains", and does the reverse otherwise; RMesh needs four entries.
 */
using UnityEngine;

[System.Serializable]
public class Cavern : MonoBehaviour {
public MeshRenderer[] RMesh;
public void Start() {
	LevelInfo Info = (LevelInfo)GameObject.FindWithTag("GameController").GetComponent(typeof(LevelInfo));
	if(Info.PreviousLevel=="Rocky Mountains")
		{
			RMesh[0].enabled=true; RMesh[1].enabled=true; RMesh[2].enabled=false; RMesh[3].enabled=false; 
		}
	else
		{
			RMesh[0].enabled=false; RMesh[1].enabled=false; RMesh[2].enabled=true; RMesh[3].enabled=true; 	
		}
}
}
