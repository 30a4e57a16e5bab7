/*
 * Every frame, copies alphaValue into the alpha of three sprites and keeps their RGB, so animating
 * this one field fades all three together.
 */
using UnityEngine;

public class Transparency : MonoBehaviour 
{
	public tk2dSprite frameSprite;
	public tk2dSprite ribbonSprite;
	public tk2dSprite textSprite;
	/// <summary>
	/// Unity colours take alpha from 0 to 1.
	/// </summary>
	public float alphaValue;
	
	void Update () 
	{
		frameSprite.color=new Color(frameSprite.color.r,frameSprite.color.g,frameSprite.color.b,alphaValue);
		ribbonSprite.color=new Color(ribbonSprite.color.r,ribbonSprite.color.g,ribbonSprite.color.b,alphaValue);
		textSprite.color=new Color(textSprite.color.r,textSprite.color.g,textSprite.color.b,alphaValue);
	}
}
