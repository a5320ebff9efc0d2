/*
 * Provides a MonoBehaviour base that wraps enabling and disabling with overridable before and
 * after hooks, and reports whether this object was tapped this frame. In the editor a tap is a
 * left mouse press; on a device it is the first touch whose phase is Ended. Either way a ray is
 * cast from the main camera through that screen point. The result is true only when the nearest
 * collider hit belongs to this GameObject.
 */
using UnityEngine;

[System.Serializable]
public class BaseGameObjectScript : MonoBehaviour {
    public BaseGameObjectScript() { }

    /// <summary>
    /// The hooks run around the flag change, so beforeDisableScript still sees the script enabled
    /// and afterDisableScript sees it disabled.
    /// </summary>
    public virtual void disableScript() {
        beforeDisableScript();
        enabled = false;
        afterDisableScript();
    }

    public virtual void enableScript() {
        beforeEnableScript();
        enabled = true;
        afterEnableScript();
    }

    // Event before enableScript method
    public virtual void beforeEnableScript() {}

    // Event before disableScript method
    public virtual void beforeDisableScript() {}
    
    // Event after enableScript method
    public virtual void afterEnableScript() {}

    // Event after disableScript method
    public virtual void afterDisableScript() {}
    
    private bool gameObjectCollideWithInputPosition(Vector2 position) {
        bool retCollider = false;
        
        // Physics.Raycast reports only the nearest collider, so any other collider in front of
        // this object makes the result false.
        Ray ray = Camera.main.ScreenPointToRay(position);
        RaycastHit hit = new RaycastHit();

        //Check if ray cast has hit a collision
        if (Physics.Raycast(ray, out hit))
        {
            //Check if it hit this object
            if (hit.collider.gameObject == this.gameObject)
            {
                retCollider = true;
            }
        }
        
        return retCollider;
    }
    
    private bool detectGameObjectTouched() {
        bool retTouched = false;
        
        foreach (Touch touch in Input.touches) {
            // Only the first touch in the Ended phase is tested, and the loop stops there; touches
            // still moving or held give false.
            if (touch.phase == TouchPhase.Ended) {
                retTouched = gameObjectCollideWithInputPosition(touch.position);
                break;
            }
            Debug.Log("Was touched: "+retTouched);
        }
        
        return retTouched;
    }
    
    private bool detectGameObjectClicked() {
        bool retClicked = false;

        // GetMouseButtonDown is true only in the frame the button goes down, so holding the button
        // counts once.
        if (Input.GetMouseButtonDown(0)) {             
            retClicked = gameObjectCollideWithInputPosition(Input.mousePosition);
            
            Debug.Log("Was clicked: "+retClicked);
        }
        
        return retClicked;
    }
    
    public virtual bool gameObjectWasTouched() {
        return (Application.isEditor) ? detectGameObjectClicked() : detectGameObjectTouched();
    }
}
