/*
 * Prepares the table for a new round against three computer opponents: it resets the shared seat
 * and HUD objects, gives each seat a name, avatar, frame and starting currency, and colours the
 * scene for the current level. Opponent identities come from the cpu_Infos list when it holds at
 * least ten entries, otherwise from four localized name lists read through Utilities.TextString.
 * Each seat picks a source, takes one name and removes it, so later seats draw from what is left.
 * Entries taken from cpu_Infos are removed from that field, so the list shrinks across calls. The
 * method ends by calling SetSpeed once the scene is set up.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using DG.Tweening;
using CodeStage.AntiCheat.Storage;
using CodeStage.AntiCheat.ObscuredTypes;
using UnityEngine.UI;
using System.Linq;
using tk2dRuntime.TileMap;
using tk2dSpriteAnimationCurveUtility;
using System.Security.Cryptography;
using Sfs2X.Entities.Data;
using Sfs2X.Entities.Variables;
using Sfs2X.Requests;
using Sfs2X.Util;
using Newtonsoft.Json;
using System.IO;
using Sfs2X;

public partial class GamePlayManager : MonoBehaviour
{
	/// <summary>
	/// Stays null until the first ColorCheck call creates it, and is then reused by every later
	/// call.
	/// </summary>
	private Sprite default_Sprite;

	public void ColorCheck()
	{
		GameVariables.HasPlayed = true;

		// The upper seat objects start each round hidden, whatever state the previous round left
		// them in.
		upper_CPU_1.gameObject.SetActive(false);
		upper_CPU_2.gameObject.SetActive(false);
		upper_CPU_3.gameObject.SetActive(false);
		upper_Player.gameObject.SetActive(false);

		// The Bottom child's position is set on both branches, so turning the saved HideBar
		// preference off also moves the bar back (y = -1 when hidden, 0 otherwise).
		bool hideBar = ObscuredPrefs.GetBool("HideBar", false);
		if (hideBar)
		{
			bottom_Transform.FindChild("Bottom").localPosition = new Vector3(0f, -1f, 0f);
		}
		else
		{
			bottom_Transform.FindChild("Bottom").localPosition = new Vector3(0f, 0f, 0f);
		}

		// Local opponents all show the same avatar, built once from Manager.Original_Texture
		// with a centred pivot and 100 pixels per unit, and shared by every seat and round.
		if (default_Sprite == null)
		{
			default_Sprite = Sprite.Create(Manager.Original_Texture, new Rect(0, 0, Manager.Original_Texture.width, Manager.Original_Texture.height), new Vector2(0.5f, 0.5f), 100);
		}

		// Clears the previous round's winner before the new round starts.
		lastWinner = "None";
		int nameSource = 0;
		int nameIndex = 0;
		List<string> cpu_1Names = new List<string>();
		List<string> cpu_2Names = new List<string>();
		List<string> cpu_3Names = new List<string>();
		List<string> cpu_4Names = new List<string>();
		List<string> cache_Cpu_Infos = new List<string>();

		// The fetched opponent list is used only when it has ten or more entries; with fewer, or
		// with null, the localized name lists are filled instead and cache_Cpu_Infos stays empty.
		if (cpu_Infos != null && cpu_Infos.Count >= 10)
		{
			for (int i = 0; i < cpu_Infos.Count; i++)
			{
				// The player's own name is skipped so the player is never given themselves as an
				// opponent.
				if (cpu_Infos[i].name != GameVariables.gameSave.PlayerName)
				{
					cache_Cpu_Infos.Add(cpu_Infos[i].name);
				}
			}
		}
		else
		{
			// Each list reads keys Name_1 to Name_n, where n is the child count of the CPU text
			// group, from a column built from the list number and the current language (for
			// example CPU_2_ plus the language).
			for (int i = 0; i < Utilities.TextStringParentCount("CPU"); i++)
			{
				cpu_1Names.Add(Utilities.TextString("CPU", "Name_" + (i + 1).ToString(), "CPU_1_" + GameVariables.Language));
			}
			for (int i = 0; i < Utilities.TextStringParentCount("CPU"); i++)
			{
				cpu_2Names.Add(Utilities.TextString("CPU", "Name_" + (i + 1).ToString(), "CPU_2_" + GameVariables.Language));
			}
			for (int i = 0; i < Utilities.TextStringParentCount("CPU"); i++)
			{
				cpu_3Names.Add(Utilities.TextString("CPU", "Name_" + (i + 1).ToString(), "CPU_3_" + GameVariables.Language));
			}
			for (int i = 0; i < Utilities.TextStringParentCount("CPU"); i++)
			{
				cpu_4Names.Add(Utilities.TextString("CPU", "Name_" + (i + 1).ToString(), "CPU_4_" + GameVariables.Language));
			}
		}

		// While more than three cached names remain, the seat always uses them (source 5);
		// otherwise Random.Range(1, 5) picks one of the localized lists 1 to 4, because the
		// integer upper bound is exclusive.
		if (cache_Cpu_Infos != null && cache_Cpu_Infos.Count > 3)
		{
			nameSource = 5;
		}
		else
		{
			nameSource = UnityEngine.Random.Range(1, 5);
		}

		// Cases 1 to 4 differ only in which localized list supplies the name; each puts the shared
		// default avatar on the seat and gives it a random frame.
		switch (nameSource)
		{
			case 1:
				nameIndex = UnityEngine.Random.Range(0, cpu_1Names.Count);
				cpu_1_Name_Text.text = cpu_1Names[nameIndex];
				// Removing the chosen name keeps a later seat that picks the same list from
				// getting the same name.
				cpu_1Names.Remove(cpu_1_Name_Text.text);

				cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				// A frameType of 0, one chance in three, gives an id of S plus 1 to 10, such as
				// S7; any other value gives number_variant with 1 to 10 and 1 to 5, such as 4_2.
				// frameNumber1 is drawn even when the S branch ignores it.
				int frameNumber1 = UnityEngine.Random.Range(1, 11);
				int frameType1 = UnityEngine.Random.Range(0, 3);
				string frameId1 = string.Empty;

				if (frameType1 == 0)
				{
					frameId1 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId1 = frameNumber1.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>(), frameId1);
				break;
			case 2:
				nameIndex = UnityEngine.Random.Range(0, cpu_2Names.Count);
				cpu_1_Name_Text.text = cpu_2Names[nameIndex];
				cpu_2Names.Remove(cpu_1_Name_Text.text);

				cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber2 = UnityEngine.Random.Range(1, 11);
				int frameType2 = UnityEngine.Random.Range(0, 3);
				string frameId2 = string.Empty;

				if (frameType2 == 0)
				{
					frameId2 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId2 = frameNumber2.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>(), frameId2);
				break;
			case 3:
				nameIndex = UnityEngine.Random.Range(0, cpu_3Names.Count);
				cpu_1_Name_Text.text = cpu_3Names[nameIndex];
				cpu_3Names.Remove(cpu_1_Name_Text.text);

				cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber3 = UnityEngine.Random.Range(1, 11);
				int frameType3 = UnityEngine.Random.Range(0, 3);
				string frameId3 = string.Empty;

				if (frameType3 == 0)
				{
					frameId3 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId3 = frameNumber3.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>(), frameId3);
				break;
			case 4:
				nameIndex = UnityEngine.Random.Range(0, cpu_4Names.Count);
				cpu_1_Name_Text.text = cpu_4Names[nameIndex];
				cpu_4Names.Remove(cpu_1_Name_Text.text);

				cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber4 = UnityEngine.Random.Range(1, 11);
				int frameType4 = UnityEngine.Random.Range(0, 3);
				string frameId4 = string.Empty;

				if (frameType4 == 0)
				{
					frameId4 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId4 = frameNumber4.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>(), frameId4);
				break;
			case 5:
				// Source 5 shows a fetched opponent: the name comes from the cache, and the avatar
				// image and frame come from the matching cpu_Infos entry.
				nameIndex = UnityEngine.Random.Range(0, cache_Cpu_Infos.Count);
				cpu_1_Name_Text.text = cache_Cpu_Infos[nameIndex];

				// The texture on the renderer's material is destroyed before a new image is
				// requested for this seat.
				if (cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>().material.mainTexture != null)
				{
					Destroy(cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>().material.mainTexture);
				}

				for (int i = 0; i < cpu_Infos.Count; i++)
				{
					if (cpu_1_Name_Text.text == cpu_Infos[i].name)
					{
						// The image is requested at 129 by 129 for this seat's renderer, with
						// Leaderboard.Self_Obj and "LoadUserImage" passed as the two arguments
						// that follow the URL. Unlike cases 1 to 4, no sprite is set directly
						// here.
						JalreTo.LoadAndCacheImage(cpu_Infos[i].imageURL, Leaderboard.Self_Obj, "LoadUserImage", 129, 129, cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>(), false);
						Utilities.ChangeAvatarFrame(cpu_1_Transform.FindChild("CPU_1_Avatar").GetComponent<SpriteRenderer>(), cpu_Infos[i].headFrame);
						// The entry is removed from the cpu_Infos field, not from a local copy, so
						// it is gone for later calls as well; once fewer than ten entries remain,
						// later rounds fall back to localized names.
						cpu_Infos.Remove(cpu_Infos[i]);
					}
				}
				// Removing the name from the cache keeps seats 2 and 3 from picking it, and lowers
				// the count used by the next source check.
				cache_Cpu_Infos.Remove(cpu_1_Name_Text.text);
				break;
		}

		// The source is chosen again for each seat, so one round can mix cached and localized
		// names. For example, five cached names give seat 1 source 5 and leave four, which still
		// exceeds three for seat 2.
		if (cache_Cpu_Infos != null && cache_Cpu_Infos.Count > 3)
		{
			nameSource = 5;
		}
		else
		{
			nameSource = UnityEngine.Random.Range(1, 5);
		}

		// Seat 2 repeats the seat 1 steps against cpu_2_Transform and its own name text, using the
		// lists as seat 1 left them.
		switch (nameSource)
		{
			case 1:
				nameIndex = UnityEngine.Random.Range(0, cpu_1Names.Count);
				cpu_2_Name_Text.text = cpu_1Names[nameIndex];
				cpu_1Names.Remove(cpu_2_Name_Text.text);

				cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber1 = UnityEngine.Random.Range(1, 11);
				int frameType1 = UnityEngine.Random.Range(0, 3);
				string frameId1 = string.Empty;

				if (frameType1 == 0)
				{
					frameId1 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId1 = frameNumber1.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>(), frameId1);
				break;
			case 2:
				nameIndex = UnityEngine.Random.Range(0, cpu_2Names.Count);
				cpu_2_Name_Text.text = cpu_2Names[nameIndex];
				cpu_2Names.Remove(cpu_2_Name_Text.text);

				cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber2 = UnityEngine.Random.Range(1, 11);
				int frameType2 = UnityEngine.Random.Range(0, 3);
				string frameId2 = string.Empty;

				if (frameType2 == 0)
				{
					frameId2 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId2 = frameNumber2.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>(), frameId2);
				break;
			case 3:
				nameIndex = UnityEngine.Random.Range(0, cpu_3Names.Count);
				cpu_2_Name_Text.text = cpu_3Names[nameIndex];
				cpu_3Names.Remove(cpu_2_Name_Text.text);

				cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber3 = UnityEngine.Random.Range(1, 11);
				int frameType3 = UnityEngine.Random.Range(0, 3);
				string frameId3 = string.Empty;

				if (frameType3 == 0)
				{
					frameId3 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId3 = frameNumber3.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>(), frameId3);
				break;
			case 4:
				nameIndex = UnityEngine.Random.Range(0, cpu_4Names.Count);
				cpu_2_Name_Text.text = cpu_4Names[nameIndex];
				cpu_4Names.Remove(cpu_2_Name_Text.text);

				cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber4 = UnityEngine.Random.Range(1, 11);
				int frameType4 = UnityEngine.Random.Range(0, 3);
				string frameId4 = string.Empty;

				if (frameType4 == 0)
				{
					frameId4 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId4 = frameNumber4.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>(), frameId4);
				break;
			case 5:
				nameIndex = UnityEngine.Random.Range(0, cache_Cpu_Infos.Count);
				cpu_2_Name_Text.text = cache_Cpu_Infos[nameIndex];
				if (cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>().material.mainTexture != null)
				{
					Destroy(cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>().material.mainTexture);
				}
				for (int i = 0; i < cpu_Infos.Count; i++)
				{
					if (cpu_2_Name_Text.text == cpu_Infos[i].name)
					{
						JalreTo.LoadAndCacheImage(cpu_Infos[i].imageURL, Leaderboard.Self_Obj, "LoadUserImage", 129, 129, cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>(), false);
						Utilities.ChangeAvatarFrame(cpu_2_Transform.FindChild("CPU_2_Avatar").GetComponent<SpriteRenderer>(), cpu_Infos[i].headFrame);
						cpu_Infos.Remove(cpu_Infos[i]);
					}
				}
				cache_Cpu_Infos.Remove(cpu_2_Name_Text.text);
				break;
		}

		if (cache_Cpu_Infos != null && cache_Cpu_Infos.Count > 3)
		{
			nameSource = 5;
		}
		else
		{
			nameSource = UnityEngine.Random.Range(1, 5);
		}

		// Seat 3 repeats the same steps against cpu_3_Transform, using the lists as the first two
		// seats left them.
		switch (nameSource)
		{
			case 1:
				nameIndex = UnityEngine.Random.Range(0, cpu_1Names.Count);
				cpu_3_Name_Text.text = cpu_1Names[nameIndex];
				cpu_1Names.Remove(cpu_3_Name_Text.text);

				cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber1 = UnityEngine.Random.Range(1, 11);
				int frameType1 = UnityEngine.Random.Range(0, 3);
				string frameId1 = string.Empty;

				if (frameType1 == 0)
				{
					frameId1 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId1 = frameNumber1.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>(), frameId1);
				break;
			case 2:
				nameIndex = UnityEngine.Random.Range(0, cpu_2Names.Count);
				cpu_3_Name_Text.text = cpu_2Names[nameIndex];
				cpu_2Names.Remove(cpu_3_Name_Text.text);

				cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber2 = UnityEngine.Random.Range(1, 11);
				int frameType2 = UnityEngine.Random.Range(0, 3);
				string frameId2 = string.Empty;

				if (frameType2 == 0)
				{
					frameId2 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId2 = frameNumber2.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>(), frameId2);
				break;
			case 3:
				nameIndex = UnityEngine.Random.Range(0, cpu_3Names.Count);
				cpu_3_Name_Text.text = cpu_3Names[nameIndex];
				cpu_3Names.Remove(cpu_3_Name_Text.text);

				cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				int frameNumber3 = UnityEngine.Random.Range(1, 11);
				int frameType3 = UnityEngine.Random.Range(0, 3);
				string frameId3 = string.Empty;

				if (frameType3 == 0)
				{
					frameId3 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					frameId3 = frameNumber3.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>(), frameId3);
				break;
			case 4:
				nameIndex = UnityEngine.Random.Range(0, cpu_4Names.Count);
				cpu_3_Name_Text.text = cpu_4Names[nameIndex];
				cpu_4Names.Remove(cpu_3_Name_Text.text);

				cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>().sprite = default_Sprite;

				// The steps are the same as in the other seats, but frameNumber4 is only drawn in the
				// branch that uses it.
				int frameType4 = UnityEngine.Random.Range(0, 3);
				string frameId4 = string.Empty;

				if (frameType4 == 0)
				{
					frameId4 = "S" + UnityEngine.Random.Range(1, 11).ToString();
				}
				else
				{
					int frameNumber4 = UnityEngine.Random.Range(1, 11);
					frameId4 = frameNumber4.ToString() + "_" + UnityEngine.Random.Range(1, 6).ToString();
				}
				Utilities.ChangeAvatarFrame(cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>(), frameId4);
				break;
			case 5:
				nameIndex = UnityEngine.Random.Range(0, cache_Cpu_Infos.Count);
				cpu_3_Name_Text.text = cache_Cpu_Infos[nameIndex];
				if (cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>().material.mainTexture != null)
				{
					Destroy(cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>().material.mainTexture);
				}
				for (int i = 0; i < cpu_Infos.Count; i++)
				{
					if (cpu_3_Name_Text.text == cpu_Infos[i].name)
					{
						JalreTo.LoadAndCacheImage(cpu_Infos[i].imageURL, Leaderboard.Self_Obj, "LoadUserImage", 129, 129, cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>(), false);
						Utilities.ChangeAvatarFrame(cpu_3_Transform.FindChild("CPU_3_Avatar").GetComponent<SpriteRenderer>(), cpu_Infos[i].headFrame);
						cpu_Infos.Remove(cpu_Infos[i]);
					}
				}
				cache_Cpu_Infos.Remove(cpu_3_Name_Text.text);
				break;
		}

		// Names of 13 or more characters are drawn at size 30 and shorter ones at 35. A
		// 9-character name gets 35; a 13-character name gets 30.
		if (cpu_1_Name_Text.text.Length >= 13)
		{
			cpu_1_Name_Text.fontSize = 30;
		}
		else
		{
			cpu_1_Name_Text.fontSize = 35;
		}

		if (cpu_2_Name_Text.text.Length >= 13)
		{
			cpu_2_Name_Text.fontSize = 30;
		}
		else
		{
			cpu_2_Name_Text.fontSize = 35;
		}

		if (cpu_3_Name_Text.text.Length >= 13)
		{
			cpu_3_Name_Text.fontSize = 30;
		}
		else
		{
			cpu_3_Name_Text.fontSize = 35;
		}

		// The opponents' base amount comes from the current level's condition: half of it while
		// CurrentLevel is a valid index into LevelInfos, otherwise twice the last entry's
		// condition.
		double currenciesBasedOnPassedLevels = 0; 
		if(GameVariables.CurrentLevel < GameVariables.LevelInfos.Length){
			// Example: a condition of 1000 gives a base of 500.
			currenciesBasedOnPassedLevels = (double)GameVariables.LevelInfos[GameVariables.CurrentLevel].condition / 2;
		}
		else{
			// Past the end of the table, the last entry (CurrentLevel - 1) is used; a final
			// condition of 1000 gives 2000.
			currenciesBasedOnPassedLevels = (double)GameVariables.LevelInfos[GameVariables.CurrentLevel - 1].condition * 2;
		}
		
		// The band runs from 10% below the base to 30% above it; a base of 500 gives 450 to 650.
		double lowValue = currenciesBasedOnPassedLevels - (currenciesBasedOnPassedLevels * 0.1);
		double highValue = currenciesBasedOnPassedLevels + (currenciesBasedOnPassedLevels * 0.3);
		// One generator serves all three seats, so each seat gets its own independent draw from
		// the same band.
		System.Random random = new System.Random();
		// NextDouble is in [0, 1), so the result is lowValue plus a fraction of the band width.
		// With 450 to 650, a draw of 0.5 gives 550.
		double result = random.NextDouble() * (highValue - lowValue) + lowValue;
		cpu_1_Currency = (ObscuredDouble)result;
		// The stored value is the one returned by Utilities.NumberLimit, not the raw draw.
		cpu_1_Currency = (ObscuredDouble)Utilities.NumberLimit(cpu_1_Currency);

		result = random.NextDouble() * (highValue - lowValue) + lowValue;
		cpu_2_Currency = (ObscuredDouble)result;
		cpu_2_Currency = (ObscuredDouble)Utilities.NumberLimit(cpu_2_Currency);

		result = random.NextDouble() * (highValue - lowValue) + lowValue;
		cpu_3_Currency = (ObscuredDouble)result;
		cpu_3_Currency = (ObscuredDouble)Utilities.NumberLimit(cpu_3_Currency);

		// Labels are filled only after all three amounts are set. The player's label shows the
		// saved currency, not a generated value.
		cpu_1_Currency_Text.text = Utilities.CurrencyType(cpu_1_Currency);
		cpu_2_Currency_Text.text = Utilities.CurrencyType(cpu_2_Currency);
		cpu_3_Currency_Text.text = Utilities.CurrencyType(cpu_3_Currency);
		playerCurrency.text = Utilities.CurrencyType(GameVariables.gameSave.Currency);

		// The arrow marker on every seat, the player's included, starts the round hidden.
		cpu_1_Transform.FindChild("Arrow").gameObject.SetActive(false);
		cpu_2_Transform.FindChild("Arrow").gameObject.SetActive(false);
		cpu_3_Transform.FindChild("Arrow").gameObject.SetActive(false);
		playerCurrency_Transform.FindChild("Arrow").gameObject.SetActive(false);

		// Every child of the middle button group is collapsed to zero scale, which keeps it
		// invisible until something scales it back up.
		foreach (Transform button in middleButtonsAnim.transform)
		{
			button.localScale = Vector3.zero;
		}

		Color backgroundColor = Color.white;
		Color lightColor = Color.white;
		Color cornerColor = Color.white;
		Color curtainColor = Color.white;

		// The curtain colour is fixed and does not depend on the level, unlike the background,
		// light and corner colours below.
		curtainColor = new Color(225f / 255f, 38f / 255f, 38f / 255f, 1f);

		// The decorations go by level: 1 to 3 show none, 4 to 6 show first, 7 and 8 show first and
		// second, and 9 and up show third only. The ranges don't overlap, so exactly one block
		// runs for any level.
		if (GameVariables.CurrentLevel <= 3)
		{
			first_Transform.gameObject.SetActive(false);
			second_Transform.gameObject.SetActive(false);
			third_Transform.gameObject.SetActive(false);
		}
		if (GameVariables.CurrentLevel >= 4
			&& GameVariables.CurrentLevel <= 6)
		{
			first_Transform.gameObject.SetActive(true);
			second_Transform.gameObject.SetActive(false);
			third_Transform.gameObject.SetActive(false);
		}
		if (GameVariables.CurrentLevel >= 7
			&& GameVariables.CurrentLevel <= 8)
		{
			first_Transform.gameObject.SetActive(true);
			second_Transform.gameObject.SetActive(true);
			third_Transform.gameObject.SetActive(false);
		}
		if (GameVariables.CurrentLevel >= 9)
		{
			first_Transform.gameObject.SetActive(false);
			second_Transform.gameObject.SetActive(false);
			third_Transform.gameObject.SetActive(true);
		}

		// Levels up to 6 use the Curtains_gold edge sprite on both sides; higher levels use
		// Curtains_goldwool.
		if (GameVariables.CurrentLevel <= 6)
		{
			curtain_Transform.FindChild("Left").FindChild("Edge").GetComponent<tk2dSprite>().SetSprite("Curtains_gold");
			curtain_Transform.FindChild("Right").FindChild("Edge").GetComponent<tk2dSprite>().SetSprite("Curtains_gold");
		}
		else
		{
			curtain_Transform.FindChild("Left").FindChild("Edge").GetComponent<tk2dSprite>().SetSprite("Curtains_goldwool");
			curtain_Transform.FindChild("Right").FindChild("Edge").GetComponent<tk2dSprite>().SetSprite("Curtains_goldwool");
		}

		// All three colours come from the same ColorSample row, CurrentLevel - 1, with channels
		// given on a 0 to 255 scale and divided by 255 for Unity's 0 to 1 range. Level 1 reads row
		// 0.
		backgroundColor = new Color(ColorArray.ColorSample[GameVariables.CurrentLevel - 1, 0] / 255f, ColorArray.ColorSample[GameVariables.CurrentLevel - 1, 1] / 255f, ColorArray.ColorSample[GameVariables.CurrentLevel - 1, 2] / 255f, 1f);
		lightColor = new Color(ColorArray.ColorSample[GameVariables.CurrentLevel - 1, 0] / 255f, ColorArray.ColorSample[GameVariables.CurrentLevel - 1, 1] / 255f, ColorArray.ColorSample[GameVariables.CurrentLevel - 1, 2] / 255f, 1f);
		cornerColor = new Color(ColorArray.ColorSample[GameVariables.CurrentLevel - 1, 0] / 255f, ColorArray.ColorSample[GameVariables.CurrentLevel - 1, 1] / 255f, ColorArray.ColorSample[GameVariables.CurrentLevel - 1, 2] / 255f, 1f);

		mainBackgroundSprite.color = backgroundColor;
		light_Transform.GetComponent<tk2dSprite>().color = lightColor;
		// Every direct child of corner_Transform is expected to have a tk2dSprite and gets the
		// same colour.
		foreach (Transform corner in corner_Transform)
		{
			corner.GetComponent<tk2dSprite>().color = cornerColor;
		}
		curtain_Transform.FindChild("Left").GetComponent<tk2dSprite>().color = curtainColor;
		curtain_Transform.FindChild("Right").GetComponent<tk2dSprite>().color = curtainColor;
		// SetSpeed runs last, after names, currencies and colours are all in place.
		SetSpeed();
	}
}
