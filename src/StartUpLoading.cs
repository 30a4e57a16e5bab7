/*
 * Waits one second through a Cocos action sequence, then loads scene 2 asynchronously.
 */
using UnityEngine;

public class StartUpLoading : MonoBehaviour {
	
	private void Start () {
		CocosAction.RunAction(base.gameObject, CCSequence.Create(CCDelayTime.Create(1f), CCCallFunc.Create(gameObject, "LoadNextLevel", "Starting Loading Animation")));
	} // Start
	
	private void LoadNextLevel(string message = null){
		Application.LoadLevelAsync(2);
	} // LoadNextLevel	
	
} // class
