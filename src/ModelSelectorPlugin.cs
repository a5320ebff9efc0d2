/*
 * Static entry points for a model selector: startModelSelectorWithModelsForGameObject passes the
 * object's name with the method name "goToElement" and then the model names with their count, and
 * hideModelSelector forwards to hideSelector; every return value is ignored.
 */
using UnityEngine;

[System.Serializable]
public class ModelSelectorPlugin : MonoBehaviour{
	
	public static bool setupWithModels(string[] modelsName, int arrayLength) {
		return false;
	}

	public static bool hideSelector() {
		return true;
	}
	
	public static bool configureGameObjectNameAndShowModelMethod(string gameObjectName, string showModelMethodName) {
		return false;
	}
	
	public static void startModelSelectorWithModelsForGameObject(string[] modelsName, GameObject gameObject){
		configureGameObjectNameAndShowModelMethod(gameObject.name, "goToElement");
		setupWithModels(modelsName, modelsName.Length);
	}
	
	public static void hideModelSelector(){
		hideSelector();
	}
}
