/*
 * Draws a column of numbered buttons, one per model reported by the _T_AllInOne component on the
 * same object, and passes the clicked index back to it. Start caches that component and the count,
 * and OnGUI asks again for the count while it is still negative.
 */
using UnityEngine;

[System.Serializable]
public class GUIModelSelector : BaseGameObjectScript {
	public bool showMenu = true;
	int totalNumModels = -1;
	 _T_AllInOne allInOne;
	
	public virtual void OnGUI(){
		if (canUseTotalNumOfModels()){
			int elementHeight = 45;
			// Each button gets 45 pixels of area height, so 4 models give a 180 pixel tall area.
			int windowHeight = elementHeight * totalNumModels;
			GUILayout.BeginArea (new Rect(5, 140, 150, windowHeight));

			GUILayout.BeginVertical();
			for (int lampIndex = 0; lampIndex < totalNumModels; lampIndex++){
				if (GUILayout.Button ("Lamp "+lampIndex)) {
					buttonClicked(lampIndex);
				}
			}
			GUILayout.EndVertical();
			
			GUILayout.EndArea ();
		}
	}
	
	public virtual void Start(){
		allInOne = getAllInOne();
		totalNumModels = allInOne.getTotalNumOfModels();
	}
	
	_T_AllInOne getAllInOne(){
		// The component is looked up by its type name as a string and cast.
		return (_T_AllInOne) GetComponent("_T_AllInOne");
	}
	
	bool canUseTotalNumOfModels(){
		bool result = true;
		
		// A negative count means none is known yet, and a non-negative one, zero included, is used
		// as it is; only a positive answer is cached, so a zero or negative answer leaves it
		// negative and the next frame asks again.
		if (totalNumModels < 0){
			int num = allInOne.getTotalNumOfModels();
			result = num > 0;
			if (result)
				totalNumModels = num;
		}
		
		return result;
	}
	
	void buttonClicked(int buttonIndex){
		allInOne.showObjectWhenButton(buttonIndex);
	}

}
