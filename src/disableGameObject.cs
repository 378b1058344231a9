/*
 * Lets a slider choose one of the scene's parentless objects, shows its name in a text field, and
 * uses a toggle as a one-shot button that flips that object's active state.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class disableGameObject : MonoBehaviour {
	public Slider slider;
	public Text textField;
	public Toggle toggle;
	List<GameObject> rootObjects = new List<GameObject>();
	int index;

	void Start(){
		toggle.isOn = false;
		presetGameObject();
		slider.minValue = 0f;
		// The slider spans list indices, so ten root objects give a range of 0 to 9.
		slider.maxValue = rootObjects.Count - 1;
		index = System.Convert.ToInt32(slider.value);
		textField.text = rootObjects[index].name;
	}
	void Update(){
	}
	public void changeText(){
		index = System.Convert.ToInt32(slider.value);
		textField.text = rootObjects[index].name;	
	}
	public void toggleDisable(){
		if(toggle.isOn){
			if(rootObjects[index].activeSelf){
				rootObjects[index].SetActive(false);
			}else{
				rootObjects[index].SetActive(true);
			}	
			toggle.isOn = false;		
		}
	}
	void presetGameObject(){
		 foreach (Transform rootObject in Object.FindObjectsOfType<Transform>()) { 
			if (rootObject.parent == null) {
				rootObjects.Add(rootObject.gameObject);
			}
		 }
	}
}
