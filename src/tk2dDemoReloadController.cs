/*
 * Reloads the current scene by passing its build index back to Application.LoadLevel.
 */
using UnityEngine;

[AddComponentMenu("2D Toolkit/Demo/tk2dDemoReloadController")]
public class tk2dDemoReloadController : MonoBehaviour 
{
	void Reload() 
	{
		Application.LoadLevel(Application.loadedLevel);
	}
}
