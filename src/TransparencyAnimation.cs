/*
 * Each frame copies alphaValue to this sprite and an optional text mesh, and switches a sibling
 * sign sprite between its "on" and "clear" frames by spriteIndex.
 */
using UnityEngine;

public class TransparencyAnimation : MonoBehaviour {

	private tk2dSprite selfSprite;
	private tk2dSprite signSprite;
	public float alphaValue;
	public TextMesh textMesh;
	public float spriteIndex;
	
	void Awake(){
		selfSprite = GetComponent<tk2dSprite>();
		foreach (Transform tran in transform.parent) {
			// If several siblings match, the last match is used.
			if(tran.name == "sign_A_" || tran.name == "sign_a_" || tran.name == "sign_B_" || tran.name == "sign_b_"){	
				signSprite = tran.GetComponent<tk2dSprite>();
			} // if
		} // foreach
	} // Awake

	void Update () {
		selfSprite.color = new Color(selfSprite.color.r, selfSprite.color.g, selfSprite.color.b, alphaValue);
		if (textMesh != null) {
			textMesh.color = new Color(1.0f, 1.0f, 1.0f, alphaValue);
		} // if
		if (signSprite != null) {
			// A value other than 0 or 2 shows "clear" and resets to 2, so the next frame shows
			// "on".
			if (spriteIndex != 0f && spriteIndex != 2f) {
				signSprite.SetSprite(signSprite.transform.name + "clear");
				spriteIndex = 2f;
			} else {
				signSprite.SetSprite(signSprite.transform.name + "on");
			}
		} // if
	} // Update
} // TransparencyAnimation
