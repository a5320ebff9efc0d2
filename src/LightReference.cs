/*
 * Draws a background box and a reference image over it at the top left of the screen from OnGUI,
 * using the 2x textures and doubled margins on retina devices. Start must run before drawing so
 * the textures and margins are set. Drawing is skipped on iPhones, when GUIManager.canShowAllGUI
 * is false, and after hiddingAnimationDidStart flags the object as hiding. afterEnableScript
 * clears that flag when the first renderer found is enabled and disables the script otherwise.
 */
using UnityEngine;

[System.Serializable]
public class LightReference : BaseGameObjectScript {
    public Texture2D reference;
    public Texture2D reference2x;
    public Texture2D bgReference;
    public Texture2D bgReference2x;
    private Texture2D currentReference;
    private Texture2D currentBg;
    private GUIStyle noneStyle = new GUIStyle();
    

    /// <summary>
    /// Margins in pixels, doubled on retina, so 23 and 40 become 46 and 80.
    /// </summary>
    private int LEFT_MARGIN = 23;
    private int INSIDE_MARGIN = 40;
    
    private bool currentGameObjectWillHide;
    
    private bool isIphone;
    
    //this method is here because the hudCamera is being shown when using rVuforia. We only want to show the foto when using GlobalCamera
    virtual public void hiddingAnimationDidStart(){
        currentGameObjectWillHide = true;
    }
    
    override public void afterEnableScript(){
        Transform currentTransform = gameObject.transform;
        // GetComponentInChildren checks this object first and then its children, returning the
        // first Renderer found.
        Renderer childRenderer = (Renderer) currentTransform.GetComponentInChildren(typeof(Renderer));
        
        if (childRenderer.enabled)
            currentGameObjectWillHide = false;
        else
            disableScript();
    }
    
    virtual public void addLightReferenceImage(){
        //background image
        Rect bgRect = new Rect(LEFT_MARGIN, 0, currentBg.width + LEFT_MARGIN, currentBg.height);
        GUI.Box (bgRect, currentBg, noneStyle);
        
        // put reference image on texture
        if (currentReference != null){
            // The reference sits past both margins, at x 63 without retina, and its width adds
            // both margins as well.
            Rect rect = new Rect( (LEFT_MARGIN + INSIDE_MARGIN), 0, (currentReference.width + LEFT_MARGIN + INSIDE_MARGIN), currentReference.height);
            GUI.Box(rect, currentReference, noneStyle);
        }
    }
    
    virtual public void setupCurrentReference(){
        if (DeviceInspectorPlugin.isRetinaDevice()){
            currentReference = reference2x;
            currentBg = bgReference2x;
        }
        else{
            currentReference = reference;
            currentBg = bgReference;
        }

    }
    
    virtual public void configImageMarginsIfRetina(){
        if (DeviceInspectorPlugin.isRetinaDevice()){
            // Every call doubles the current values again; Start calls it once before the textures
            // are chosen.
            LEFT_MARGIN *= 2;
            INSIDE_MARGIN *= 2;
        }
    }
    
    public virtual void OnGUI(){
        if (!isIphone && GUIManager.canShowAllGUI() && !currentGameObjectWillHide)
            addLightReferenceImage();
    }
    
    public virtual void Start(){
        configImageMarginsIfRetina();
        setupCurrentReference();
        isIphone = DeviceInspectorPlugin.isIphone();
    }
}
