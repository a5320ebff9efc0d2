/*
 * Chooses a high- or low-quality scene at startup from DeviceInspectorPlugin's device check and
 * loads it asynchronously. Before the low-quality load, it also turns off anti-aliasing.
 */
using UnityEngine;


public class SceneLoader : MonoBehaviour
{
	public string highQualitySceneName = "HighQualityScene";
	public string lowQualitySceneName="LowQualityScene";
	
	// Use this for initialization
	public virtual void Start ()
	{
		loadSceneDependingOnDevice();
	}
	
	public virtual void loadSceneDependingOnDevice()
	{
		int lastDeviceResolutionType = DeviceInspectorPlugin.getDeviceResType();
		
		if( DeviceInspectorPlugin.isAndroidHQSceneDevice() ){
			Application.LoadLevelAsync( highQualitySceneName );
		}
		else{
			setupLowQualitySettings();
			Application.LoadLevelAsync ( lowQualitySceneName );
		}
	}
	
	public virtual void setupLowQualitySettings()
	{
		// 0 turns off multisample anti-aliasing for the remaining run, not just the next scene.
		QualitySettings.antiAliasing = 0;
	}
 
	public virtual void Main () {}
}
