using System;
using UnityEngine;

[Serializable]
public class ProjectorLook : MonoBehaviour
{
    public Vector3 offset;
    public float High;

    public ProjectorLook ()
    {
        this.offset = Vector3.zero;
        this.High = 5f;
    }

    public virtual void Update ()
    {
        Transform transform;
        float y;
        Vector3 position;

        transform = base.transform;
        // Place the projector at the offset in the parent's local space, then drop it High units
        // below that point; e.g. parent point y=10 with High 5 gives y=5.
        position = transform.position = base.transform.parent.TransformPoint(this.offset);
        y = position.y - this.High;
        transform = base.transform;
        position = transform.position;
        position.y = y;
        transform.position = position;
        // Aim straight down the world Y axis regardless of the parent's rotation.
        base.transform.LookAt(base.transform.position - Vector3.up, Vector3.up);
    }
}
