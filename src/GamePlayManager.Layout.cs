/*
 * Lays out the game screen to fit the device's aspect ratio and switches its sprites to the
 * current language. Awake derives one scale factor from the screen's width-to-height ratio
 * compared with 16:9. It widens the background by that factor, pins each UI group to a fixed
 * viewport point through the main camera, and scales the group by the same factor. It then hides
 * the bet panel and the parent object. LanguageSetting later swaps sprite names to the language
 * suffix, shows the matching bet child and finishes with BetNumberCheck.
 */
using UnityEngine;
using System.Collections.Generic;
using static JalreToGamble;

public partial class GamePlayManager : MonoBehaviour
{
	/// <summary>
	/// Static, so the count is shared by every GamePlayManager and persists until code resets it.
	/// </summary>
	public static int currentBetCounts = 0;
	
	// 模擬多少次
	private int simulationCounts = 7;
	// 運氣成分高的 出高手牌的機率
	private float luckStarModePercentage = 50f;
	/// <summary>
	/// Static list shared across instances; it is created once and is not cleared here.
	/// </summary>
	public static List<Friend> cpu_Infos = new List<Friend> ();
	
	public void SetSFXVolume ()
	{
		// Takes the volume from GameVariables each time it is called, so it must be called again
		// after the setting changes.
		button_AudioPlayer.volume = GameVariables.SfxVolume;
	}
	private string spriteName = "GameUI_Button_";
	public string lastWinner = "None";
	private int suitType = 2;

	void Awake ()
	{
		// Stores this object and its mask in the Self_Obj and Mask_Obj members before any layout
		// work.
		Self_Obj = gameObject;
		Mask_Obj = mask_Obj;

		// Float cast keeps the division fractional. Dividing by 1.7777778 (16/9) then gives 1 on a
		// 1920x1080 screen and 0.75 on a 1024x768 screen.
		float offset = (float)Screen.width / Screen.height;

		suitType = 2;
		offset /= 1.7777778f;

		// Only the width follows the aspect ratio, so at offset 0.75 the background becomes
		// 1440x1080.
		mainBackgroundSprite.dimensions = new Vector2 (1920f * offset, 1080f); 

		mask_Obj.SetActive (false);

		// Children are matched by exact name, and any child with another name keeps its editor
		// position and scale.
		foreach (Transform t in corner_Transform) {
			switch (t.name) {
			case "u_Left":
				// Viewport (0,1) is the top-left corner of the screen, and z 100 places the object
				// 100 units in front of the camera.
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 1f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			case "b_Left":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 0f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			case "u_Right":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 1f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			case "b_Right":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 0f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			}
		}
		
		// The curtains use only the two top corners.
		foreach (Transform t in curtain_Transform) {
			switch (t.name) {
			case "Left":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 1f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			case "Right":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 1f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			}
		}
		
		// The first and second groups sit at fixed fractions of the screen rather than at corners,
		// so they keep their relative spot on any aspect ratio.
		foreach (Transform t in first_Transform) {
			switch (t.name) {
			case "Left":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (0.15792254f, 0.13968751f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			case "Right":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (0.84119713f, 0.13968751f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			}
		}
		
		foreach (Transform t in second_Transform) {
			switch (t.name) {
			case "Left":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (0.13441901f, 0.014687499f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			case "Right":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (0.8647007f, 0.014687499f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			}
		}
		
		// Uses the same four corner points as corner_Transform.
		foreach (Transform t in third_Transform) {
			switch (t.name) {
			case "u_Left":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 1f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			case "b_Left":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 0f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			case "u_Right":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 1f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			case "b_Right":
				t.position = Camera.main.ViewportToWorldPoint (new Vector3 (1f, 0f, 100f)); 
				t.localScale = new Vector3 (offset, offset, 1f);
				break; 
			}
		}

		noHand_Transform.localScale = new Vector3 (offset, offset, 1f);
		// The light is scaled ten times the common factor.
		light_Transform.localScale = new Vector3 (10f * offset, 10f * offset, 1f);

		//bottom panel
		Vector3 targetScreenPosition = new Vector3 (0.21681339f, 0.00078125f, 85f);

		// The bottom panel is placed at depth 85, which puts it nearer the camera than the
		// depth-100 objects.
		targetScreenPosition = Camera.main.ViewportToWorldPoint (targetScreenPosition);

		// The bet panel is anchored at the top-left corner.
		bet_Transform.position = Camera.main.ViewportToWorldPoint (new Vector3 (0f, 1f, 100f)); 
		bet_Transform.localScale = new Vector3 (offset, offset, 1f);

		bottom_Transform.position = targetScreenPosition; 
		bottom_Transform.localScale = new Vector3 (offset, offset, 1f);
		
		targetScreenPosition = new Vector3 (1f, 0f, 100f);
		
		targetScreenPosition = Camera.main.ViewportToWorldPoint (targetScreenPosition);
		
		// Despite its name, this object is placed at viewport (1,0), the bottom-right corner.
		bottom_Left_Transform.position = targetScreenPosition; 
		bottom_Left_Transform.localScale = new Vector3 (offset, offset, 1f);
		
		targetScreenPosition = new Vector3 (0, 0.00078125f, 100f);
		
		targetScreenPosition = Camera.main.ViewportToWorldPoint (targetScreenPosition);
		
		playerCurrency_Transform.position = targetScreenPosition; 
		playerCurrency_Transform.localScale = new Vector3 (offset, offset, 1f);
		
		//cpu 1
		targetScreenPosition = new Vector3 (0.23873241f, 0.7496875f, 100f);
		
		targetScreenPosition = Camera.main.ViewportToWorldPoint (targetScreenPosition);
		
		cpu_1_Transform.position = targetScreenPosition; 
		cpu_1_Transform.localScale = new Vector3 (offset, offset, 1f);
		
		//cpu 2
		targetScreenPosition = new Vector3 (0.5919014f, 0.89796877f, 100f);
		
		targetScreenPosition = Camera.main.ViewportToWorldPoint (targetScreenPosition);
		
		cpu_2_Transform.position = targetScreenPosition; 
		cpu_2_Transform.localScale = new Vector3 (offset, offset, 1f);
		
		//cpu 3
		targetScreenPosition = new Vector3 (0.98987675f, 0.7496875f, 100f);
		
		targetScreenPosition = Camera.main.ViewportToWorldPoint (targetScreenPosition);
		
		cpu_3_Transform.position = targetScreenPosition; 
		cpu_3_Transform.localScale = new Vector3 (offset, offset, 1f);
		
		//table cards
		targetScreenPosition = new Vector3 (0.5f, 0.5f, 100f);
		
		targetScreenPosition = Camera.main.ViewportToWorldPoint (targetScreenPosition);
		
		tableCards_Transform.position = targetScreenPosition; 
		// Table cards are drawn 1.4 times larger than the other groups.
		tableCards_Transform.localScale = new Vector3 (1.4f * offset, 1.4f * offset, 1f);

		// Both language children start with zero scale.
		bet_Transform.FindChild ("ZH_TW").localScale = Vector3.zero;
		bet_Transform.FindChild ("EN_US").localScale = Vector3.zero;
			
			
		bet_Transform.gameObject.SetActive (false);

		// Hides the whole parent object after the layout has been computed, so the screen starts
		// hidden.
		transform.parent.gameObject.SetActive (false);
	}

	public void LanguageSetting ()
	{
		// The finished badges use the prefix "finished_" followed by the language code, for
		// example finished_EN_US.
		ChangeSprite (playerClearedSprite, "finished_" + GameVariables.Language);
		ChangeSprite (cpu_1_ClearedSprite, "finished_" + GameVariables.Language);
		ChangeSprite (cpu_2_ClearedSprite, "finished_" + GameVariables.Language);
		ChangeSprite (cpu_3_ClearedSprite, "finished_" + GameVariables.Language);

		for (int i = 0; i < localization_Sprites.Length; i++) {
			string baseName = localization_Sprites [i].name;
			// A sprite that currently shows the card2 variant is reset to the "btn_word_card_"
			// base. Every other sprite uses its object name as the base, so that name must already
			// end in the separator.
			if (localization_Sprites [i].CurrentSprite.name == "btn_word_card2_ZH_TW" || localization_Sprites [i].CurrentSprite.name == "btn_word_card2_EN_US") {
				baseName = "btn_word_card_";
			}
			localization_Sprites [i].SetSprite (baseName + GameVariables.Language);
		}

		// Any language other than these two leaves both bet children in their current state.
		switch (GameVariables.Language) {
		case "EN_US":
			bet_Transform.FindChild ("EN_US").gameObject.SetActive (true);
			bet_Transform.FindChild ("ZH_TW").gameObject.SetActive (false);
			break;
		case "ZH_TW":
			bet_Transform.FindChild ("EN_US").gameObject.SetActive (false);
			bet_Transform.FindChild ("ZH_TW").gameObject.SetActive (true);
			break;
		}

		// Runs after the sprites have been swapped.
		BetNumberCheck ();
	}
}
