/*
 * Creates a persistent Back button that remembers the scene active when it was made and, once
 * another scene is loaded, draws a green button that reloads that first scene.
 */
using UnityEngine;
using System;

public class OSXNativePreviewBackButton : MonoBehaviour {
	
	private string initalSceneName = "scene";

	public static OSXNativePreviewBackButton Create() {
		OSXNativePreviewBackButton preview = new GameObject("BackButton").AddComponent<OSXNativePreviewBackButton>();
		return preview;
	}
	
	
	void Awake() {
		DontDestroyOnLoad(gameObject);
		initalSceneName = Application.loadedLevelName;
	}
	
	
	void OnGUI()  {
		const float buttonWidthInInches = 120f;
		
		// Places the button 144 pixels in from the right edge and 24 down; on a 1024-wide screen
		// it starts at x 880.
		float width = Screen.width - buttonWidthInInches * 1.2f;
		float height = buttonWidthInInches * 0.2f;
		
	
		if(!Application.loadedLevelName.Equals(initalSceneName)) {
			Color lastColor = GUI.color;
			GUI.color = Color.green;
			
			if(GUI.Button(new Rect(width, height, buttonWidthInInches, (buttonWidthInInches * .4f)), "Back")) {
				Application.LoadLevel(initalSceneName);
			}
			GUI.color = lastColor;
		} 
	}
}
