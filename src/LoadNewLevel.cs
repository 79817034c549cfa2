/*
 * Acts once: the first activation asks the HUD to load LevelToLoad unless tutorial mode is on, and
 * later activations do nothing.
 */
using UnityEngine;

[System.Serializable]
public class LoadNewLevel : MonoBehaviour {

public int LevelToLoad=1;
private bool activated=false;

public void Activated(PlayerEquipment Equip) {
	if(!activated)
	{
		activated=true;
	if(!Equip.hud.TutorialMode)
		Equip.hud.setLoadLevel(LevelToLoad);
	}
}
}
