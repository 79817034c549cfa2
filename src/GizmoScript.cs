/// <summary>
/// Draws an editor icon at this object's position, not scaled with distance.
/// </summary>
[System.Serializable]
public class GizmoScript : UnityEngine.MonoBehaviour
{
    virtual public void OnDrawGizmos()
    {
        UnityEngine.Gizmos.DrawIcon(transform.position, "SoulSurvivor_icon.png", false);
    }
}
