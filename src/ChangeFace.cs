/*
 * Swaps the texture of the second material on the child "Object001". The new texture is either an
 * image loaded from a local file path or the assigned defaultFace. On Start it tries to restore a
 * previous image, but getFaceTexture returns null and the editor skips the lookup, so nothing
 * loads there.
 */
using System;
using System.Collections;
using UnityEngine;

[System.SerializableAttribute()]
public class ChangeFace : BaseGameObjectScript {
    public Texture2D defaultFace;
    
    public ChangeFace() {}
    
    private static string getFaceTexture() {
        return null;
    }

    public virtual IEnumerator setFaceTexture(string pathToImg) {
        if (pathToImg != null) {
            WWW www = new WWW("file://"+pathToImg);
            yield return www;
            if (www != null && www.texture != null) {
                // Index 1 is the material's second slot. The renderer needs at least two
                // materials, and the child must exist.
                transform.FindChild("Object001").renderer.materials[1].mainTexture = www.texture;
            }
        }
    }
    
    public virtual IEnumerator getPreviousTexture() {
        string pathToImg = null;
        if (!Application.isEditor) {
            pathToImg = getFaceTexture();
        }
        if (pathToImg != null) {
            WWW www = new WWW("file://"+pathToImg);
            yield return www;
            if (www != null && www.texture != null) {
                transform.FindChild("Object001").renderer.materials[1].mainTexture = www.texture;
            }
        }
    }

	public virtual void resetFace() {
		// Without an assigned defaultFace, resetting leaves the current texture in place.
		if (defaultFace != null) {
			transform.FindChild("Object001").renderer.materials[1].mainTexture = defaultFace;
		}
	}

	public virtual void Start() {
        StartCoroutine(getPreviousTexture());
    }
}
