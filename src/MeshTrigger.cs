/*
 * When a collider enters, each RMesh renderer takes the Enable entry at the same index, so Enable
 * must be at least as long as RMesh.
 */
using UnityEngine;

[System.Serializable]
public class MeshTrigger : MonoBehaviour {
	public bool[] Enable;
	public MeshRenderer[] RMesh;
	
	public void OnTriggerEnter (Collider player)
	{
		int ctr=0;
		foreach(MeshRenderer mr in RMesh)
		{
			mr.enabled=Enable[ctr];
			ctr++;
		}
	}
}
