/*
 * Holds flags for whether the user is rotating, zooming or showing the GUI, plus a registry of
 * screen rectangles keyed by id. Callers register rectangles and then ask whether a touch lands on
 * any of them.
 */
using System;
using System.Collections;
using UnityEngine;

[System.SerializableAttribute()]
public class GUIStateManager : MonoBehaviour {
    public bool isRotating;
    public bool isZooming;
    public bool isShowingGUI;
    
    private Hashtable guiRects;

    public GUIStateManager() {
        this.guiRects = new Hashtable();
    }

    public virtual bool isEnabled() {
        bool enabled = false;

        // Returns true as soon as any child renderer is enabled, and false when there are no
        // renderers at all.
        foreach (Renderer r in GetComponentsInChildren(typeof(Renderer))) {
            enabled = r.enabled;
            if (enabled) {
                break;
            }
        }

        return enabled;
    }

    /// <summary>
    /// A touch may go to the GUI only when neither rotating nor zooming is active.
    /// </summary>
    public virtual bool canBeGUITouch() {
        bool canBeTouch = isRotating;

        if (!canBeTouch)
        {
            canBeTouch = isZooming;            
        }

		return (!canBeTouch);
    }
    
    public virtual void addGUIRect(Rect r, string id) {
        Debug.Log("addGUIRect = "+id);
        // Hashtable.Add throws ArgumentException if the id is already registered, so each id must
        // be removed before it is added again. Removing an absent id does nothing.
        guiRects.Add(id, r);
    }
    
    public virtual void removeGUIRect(string id) {
        Debug.Log("removeGUIRect = "+id+"("+guiRects.Count+")");
        guiRects.Remove(id);
        Debug.Log("after removeGUIRect = "+id+"("+guiRects.Count+")");
    }

    public virtual bool touchOnGUI(Touch touch) {
        bool ret = false;
        if (guiRects != null && guiRects.Count > 0) {
            ICollection keys = guiRects.Values;
            // Touch coordinates start at the bottom-left, while the registered rectangles use a
            // top-left origin. For example, with a screen height of 960, a touch at y = 100
            // becomes 860.
            Vector2 touchPos = new Vector2(touch.position.x, Screen.height-touch.position.y);
            foreach (Rect rect in keys) {
                ret = (rect.Contains(touchPos));
                if (ret) {
                    break;
                }
            }
        }
        return ret;
    }
}
