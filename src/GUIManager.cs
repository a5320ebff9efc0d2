/*
 * Holds a global show/hide switch for GUI drawing and three screen rectangles (info, share,
 * camera) so input code can tell whether a touch landed on one of them; the rectangles must be set
 * before isInsideRect gives useful answers.
 */
using UnityEngine;

public class GUIManager : MonoBehaviour
{
    static bool onGuiMethodsEnabled = true; 
    
    public static void hideAllGUI() {
        onGuiMethodsEnabled = false;
    }
    
    public static void showAllGUI() {
        onGuiMethodsEnabled = true;
    }
    
    public static bool canShowAllGUI() {
        return onGuiMethodsEnabled;
    }
    
    
    static Rect infoRect;
    static Rect shareRect;
    static Rect camRect;
    
    public static void setRectInfo(Rect info) {
        infoRect = info;
    }
    
    public static void setRectShare(Rect share) {
        shareRect = share;
    }
    
    public static void setRectCam(Rect cam) {
        camRect = cam;
    }
    
    public static bool isInsideRect(Vector3 position) {
    	
    	// Input positions count y from the bottom while GUI rectangles count from the top, so y is
    	// flipped: on an 800-pixel-high screen a touch at y 100 is tested at 700.
    	Vector3 pos = new Vector3(position.x, Screen.height - position.y, position.z);
    	
        if (camRect.Contains(pos)) return true;
        
        if (infoRect.Contains(pos)) return true;
        
        if (shareRect.Contains(pos)) return true;
        
        return false;
    }
}
