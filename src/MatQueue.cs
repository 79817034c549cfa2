/*
 * Sets this renderer's material render queue to 2800 on start.
 */
using System;
using UnityEngine;

[Serializable]
public class MatQueue : MonoBehaviour
{
    public virtual void Start ()
    {
        this.renderer.material.renderQueue = 2800;
    }
}
