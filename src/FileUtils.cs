using UnityEngine;
using System.IO;

[System.Serializable]
public class FileUtils {



	public FileUtils () {
	}

	/// <summary>
	/// Returns null on platforms other than the Mac editor, iPhone and Android.
	/// </summary>
	public static string getDirectoryPathForConfigFiles() {
		string path = null;
		// Mac
		if (Application.platform == RuntimePlatform.OSXEditor) {
			path = Application.dataPath + "/StreamingAssets/";
		}
		// iPhone specific
		else if (Application.platform == RuntimePlatform.IPhonePlayer) {
			path = Application.dataPath + "/Raw/";
		} 
		else if (Application.platform == RuntimePlatform.Android) {
			// Android paths point inside the packaged archive, which StreamReader cannot open.
			path = "jar:file://" + Application.dataPath + "!/assets/";
		}
		return path;
	}

	/**
	*	Dado un path a un fichero, o un string con el propio file, devuelve un array de strings
	*/
	public static string[] getLinesOfTextForFile (string file, TakeFileAs mode)
	{
		string fileContents = string.Empty;
		if(mode == TakeFileAs.StringWithPath){
			StreamReader sr = new StreamReader(file);
			fileContents = sr.ReadToEnd();
			sr.Close();
		}
		else {
			fileContents = file;
		}

		// Splits on both line endings and drops empty lines, so CRLF files and a trailing newline
		// give only the lines of text.
		string[] line = fileContents.Split(new char[]{'\r', '\n'}, System.StringSplitOptions.RemoveEmptyEntries);
		return line;
	}



  public enum TakeFileAs
	{
		StringWithContents,
		StringWithPath
	}
}
