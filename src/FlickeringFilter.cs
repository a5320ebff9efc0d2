/*
 * Logs the target object's world position and rotation each frame, together with this object's
 * rotation and Euler angles. targetObject must be assigned, or the read fails.
 */
using System;
using UnityEngine;

[System.SerializableAttribute()]
public class FlickeringFilter : BaseGameObjectScript {
    public GameObject targetObject;
    
    public FlickeringFilter() {}
    
    public virtual void Start() {}

    public virtual void Update() {
        Debug.Log(
            "Camera Pos = "+targetObject.transform.position +
            "\nCamera Rot = "+targetObject.transform.rotation +
            "\nMarker rotation: "+this.transform.rotation +
            "\nMarker angle: "+this.transform.eulerAngles
        );
    }
}
