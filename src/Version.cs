using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Attached to a scene object; Start and Update are empty, so it changes no text.
/// </summary>
public class Version : MonoBehaviour
{

	// Use this for initialization
	void Start ()
    {
	}
	
	// Update is called once per frame
	void Update ()
    {
	
	}
}
