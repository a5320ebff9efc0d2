/*
 * Each frame shows or hides this object's renderer. It is hidden while the parent's GoToClick is
 * moving or the parent's renderer is disabled. Otherwise its local height decides, with a dead
 * band between the two thresholds. It needs a parent that has a Renderer.
 */
using System;
using UnityEngine;

[System.SerializableAttribute()]
public class ShitController : MonoBehaviour {
    private bool renderShouldBeHidden;

    public ShitController() {
        // The object starts hidden until its height first rises above 5.
        this.renderShouldBeHidden = true;
    }

    public virtual void Start() {

    }
    
    public virtual void Update () {
        if (caganerIsMoving() || parentGameObjectIsDisabled()) {
            renderShouldBeHidden = true;
        } else {
            this.checkShitLocalPosition();
        }
            
        gameObject.transform.renderer.enabled = !renderShouldBeHidden;           
    }
    
    public virtual bool checkShitLocalPosition() {
        float y = this.gameObject.transform.localPosition.y;
        
        // Heights from -2 to 5 keep the previous state. For example, y = 1 stays hidden after a
        // hide and stays shown after a show.
        if (y < -2) {
            renderShouldBeHidden = true;
        } else if (y > 5) {
            renderShouldBeHidden = false;
        }
        
        return false;
    }
    
    public virtual bool caganerIsMoving() {
        // A parent without GoToClick counts as not moving.
        GoToClick goToClick = this.transform.parent.gameObject.GetComponent<GoToClick>();
        return goToClick != null ? goToClick.move : false;
    }
    
    public virtual bool parentGameObjectIsDisabled() {
        return !this.transform.parent.gameObject.renderer.enabled;
    }
}
