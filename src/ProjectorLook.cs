/*
 * Each frame moves this object High units below the parent-space offset point and aims it straight
 * down.
 */
using System;
using UnityEngine;

[Serializable]
public class ProjectorLook : MonoBehaviour
{
    public Vector3 offset = Vector3.zero;
    public float High = 5f;

    public virtual void Update ()
    {
        Vector3 position = transform.parent.TransformPoint(this.offset);
        position.y -= this.High;
        transform.position = position;
        transform.LookAt(transform.position - Vector3.up, Vector3.up);
    }
}
