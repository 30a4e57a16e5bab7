using UnityEngine;

/// <summary>
/// Start and Update are empty, so attaching this component does nothing.
/// </summary>
public class CheckVersion : MonoBehaviour {

	void Start () {
	} // Start

	void Update () {	
		
	} // Update
} // CheckVersion
