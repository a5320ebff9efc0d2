/// <summary>
/// Draws the PhoneFrame5 texture over the whole screen on every GUI pass, but only while
/// GUIManager.canShowAllGUI() returns false. When it returns true, nothing is drawn.
/// </summary>
[System.Serializable]
public class AddPictureFrame : BaseGameObjectScript {
    public UnityEngine.Texture2D PadFrame;
    public UnityEngine.Texture2D PadFrame2x;
    public UnityEngine.Texture2D PhoneFrame2x;
    public UnityEngine.Texture2D PhoneFrame5;
    private UnityEngine.GUIStyle noneStyle;
    private UnityEngine.Texture2D img;
    public AddPictureFrame() => noneStyle = new UnityEngine.GUIStyle();
    public virtual void OnGUI() {
        if (!GUIManager.canShowAllGUI()) {
            // img is reassigned on every pass, so the drawn texture follows any change made to
            // PhoneFrame5 at runtime.
            img = PhoneFrame5;
            UnityEngine.Rect screenRect = new UnityEngine.Rect(0, 0, UnityEngine.Screen.width, UnityEngine.Screen.height);
            UnityEngine.GUI.DrawTexture(screenRect, img, UnityEngine.ScaleMode.StretchToFill, true, (float)(UnityEngine.Screen.width / UnityEngine.Screen.height));
        }
    }
}
