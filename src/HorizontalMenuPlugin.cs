/*
 * Routes menu button touches to whichever horizontal menu script the current game object carries.
 * refreshButtonsMenuForGameObject has to run first: it stores, in static fields shared by every
 * caller, the object's HorizontalMenu component, or its HorizontalMenuMatrix component only when
 * the first is absent. buttonTouchedInTab then parses a "button:tab" string and sends the button
 * index to that stored script, painting with a material for tab 0 or changing to a part for tab 1.
 */
using UnityEngine;

[System.Serializable]
public class HorizontalMenuPlugin : MonoBehaviour{
    public static HorizontalMenu horizontalMenuSimpleScript;
    public static HorizontalMenuMatrix horizontalMenuMatrixScript;
    private static bool 	setupFirstTab(string[] buttonsName, int arrayLength) {
        return false; 
    }
    
    private static bool 	setupSecondTab(string[] buttonsName, int arrayLength) {
        return false;    
    }
    
    private static bool 	setupThirdTab(string[] buttonsName, int arrayLength) {
        return false;
    }
    
    private static bool refreshTabsMenuForGameObjectName(string gameObjectName){
		return false;
    }
    
    private static bool hideTabsMenuForGameObjectName(string gameObjectName){
		return false;
    }
    
    public static void configWithMaterialsButtons(string[] matButtonsName, int arrayLength){
        setupFirstTab (matButtonsName, arrayLength);
    }
    
    public static void configWithPartsButtons(string[] partsButtonsName, int arrayLength){
        setupSecondTab(partsButtonsName, arrayLength);
    }
	
	public static void refreshButtonsMenuForGameObject(GameObject gameObject){
        // Both fields are cleared first so a matrix script from a previously refreshed object
        // cannot linger, since a non-null matrix field takes priority in
        // isUsingHorizontalMenuMatrix.
        horizontalMenuMatrixScript = null;
        horizontalMenuSimpleScript = null;
		horizontalMenuSimpleScript = (HorizontalMenu) gameObject.GetComponent(typeof(HorizontalMenu));

		//maybe this gameObjects is using the menu matrix script
		if (horizontalMenuSimpleScript == null)
			horizontalMenuMatrixScript = (HorizontalMenuMatrix) gameObject.GetComponent(typeof(HorizontalMenuMatrix));
        
        Debug.Log("refreshButtonsMenu plugin for gameobject -> "+gameObject);
		refreshTabsMenuForGameObjectName(gameObject.name);
    }
	
	public static void hideButtonsMenuForGameObject(GameObject gameObject){
		hideTabsMenuForGameObjectName(gameObject.name);
	}

    static bool isUsingHorizontalMenuMatrix(){
        // The matrix field is only set when the simple script was missing, so at most one of the
        // two is non-null after a refresh.
        return horizontalMenuMatrixScript != null;
    }
    
    //tabIndex: 0->material , 1->parts
    public static void buttonTouchedInTab(string buttonIndexAndTabIndex){
        int materialTab =0, partsTab =1;
        Debug.Log("buttonTouchedInTab -> "+buttonIndexAndTabIndex);
        // Indexing the one-character string yields the char ':' that Split needs.
        char delimiter = ":"[0];
        // For "3:1" this gives ["3", "1"], so button 3 in tab 1 leads to changeToPart(3).
        string[] indexes = buttonIndexAndTabIndex.Split(delimiter);
        // The string must contain a ':' so that indexes[1] exists.
        int buttonIndex = UnityScript.Lang.UnityBuiltins.parseInt (indexes[0]);
        int tabIndex = UnityScript.Lang.UnityBuiltins.parseInt (indexes[1]);
        
        if (tabIndex == materialTab){
            if (isUsingHorizontalMenuMatrix())
                horizontalMenuMatrixScript.paintWithMaterialAtIndex(buttonIndex);
            else
            	horizontalMenuSimpleScript.paintWithMaterialAtIndex(buttonIndex);
        }
        else if (tabIndex == partsTab){
            if (isUsingHorizontalMenuMatrix())
                horizontalMenuMatrixScript.changeToPart(buttonIndex);
            else
            	horizontalMenuSimpleScript.changeToPart(buttonIndex);    
        }
        else{
            // Any tab number other than 0 or 1 is only logged.
            Debug.Log("<buttonTouchedInTab> ERROR! Tab not recognized: "+tabIndex);    
        }
    }
}
