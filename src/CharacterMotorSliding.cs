using UnityEngine;

[System.Serializable]
public class CharacterMotorSliding  {
	// Does this script currently respond to input?
	public bool enabled = true;
	
	/// <summary>
	/// Tuning values only. Nothing in this class reads them.
	/// </summary>
	public float slidingSpeed = 15;
	public float sidewaysControl = 1;
	public float speedControl = 0.4f;
}
