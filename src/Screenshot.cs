/*
 * Captures the screen to a file in the plugin's save folder, optionally hiding the GUI while doing
 * so. Plugin hooks run before and after the capture. takeScreenshotAndSaveToRoll runs the inner
 * capture coroutine to completion between those hooks, and isWorking reports true while it runs.
 */
using UnityEngine; 
using System.Collections;
using System.Collections.Generic;
using System.IO;


public class Screenshot : MonoBehaviour
{
	public bool hideGUIWhenTakingScreenshot = true;
	private readonly float waitingSecondsToSaveImage = 0.1f;
	private readonly float waitingSecondsBeforeTakingScreenshot = 0.2f;
	private readonly float waitingSecondsAfterTakingScreenshot = 0.5f;
	private readonly string screenshotName = "screenshot.png";
	/// <summary>
	/// True from the start of takeScreenshotAndSaveToRoll until its last step, so callers can avoid
	/// overlapping captures.
	/// </summary>
	private bool working = false;
	
	private void removeCurrentScreenshot()
	{
		string screenshotFolderPath = ScreenshotPlugin.getScreenshotSavingDirectoryPath();
		File.Delete( screenshotFolderPath+screenshotName );
	}
	
	private bool screenshotHasBeenSaved()
	{
		string screenshotFolderPath = ScreenshotPlugin.getScreenshotSavingDirectoryPath();
		return File.Exists( screenshotFolderPath+screenshotName );
	}
	
	private IEnumerator takeScreenshotWithName( string imgName )
	{
		if( hideGUIWhenTakingScreenshot ){ GUIManager.hideAllGUI(); }
		// The old file is deleted first so the existence poll below detects only the new capture.
		removeCurrentScreenshot();
		// Gives the hidden GUI time to leave the rendered frame before the capture.
		yield return new WaitForSeconds( waitingSecondsBeforeTakingScreenshot );
		Application.CaptureScreenshot( imgName );
		// Polls every 0.6 seconds with no limit. The coroutine stays here until the file appears.
		while( !screenshotHasBeenSaved() ){
			yield return new WaitForSeconds( waitingSecondsToSaveImage+0.5f );
		}
		yield return new WaitForSeconds( waitingSecondsAfterTakingScreenshot );
		if( hideGUIWhenTakingScreenshot ){ GUIManager.showAllGUI(); } 
	}
	
	
	public virtual IEnumerator takeScreenshotAndSaveToRoll()
	{
		working = true;
		ScreenshotPlugin.willStartScreenshot();
		
		yield return StartCoroutine( takeScreenshotWithName(screenshotName) );
		ScreenshotPlugin.didFinishTakingScreenshot( screenshotName );
		working = false;

	}
	
	public virtual bool isWorking()
	{
		return working;
	}
	
	public virtual void Main () {}
}
