/*
 * Plays the startup splash and hands off to the first scene. Start copies the inspector's dev
 * settings into JalreTo's static fields, initializes JalreTo and GameVariables, then runs a logo
 * fade whose final callback starts texture loading; that loading's completion callback loads scene
 * 1 asynchronously.
 */
using UnityEngine;
using CodeStage.AntiCheat.ObscuredTypes;

public class Initialization : MonoBehaviour {

	public bool 	useFullUrl;
	public bool 	devHasNetwork;
	public bool		devInstalledApp;
	public bool		devDebug;
	public string 	projectHashKey = "YOUR_PROJECT_HASH_KEY";
	public string	devVersion = string.Empty;
	public string	devGameID = JalreTo.DEV_GAME_ID;
	public string	devGameName = JalreTo.DEV_USER_NAME;
	public SpriteRenderer logoSprite;
	
	void Awake () {
		GameVariables.TextureTypeCheck();
	}
	
	// Use this for initialization
	void Start () {
		ObscuredPrefs.SetNewCryptoKey("YOUR_CRYPTO_KEY");
		JalreTo.DEV_HAS_NETWORK = devHasNetwork;
		JalreTo.DEV_APP_VERSION = devVersion;
		JalreTo.DEV_GAME_ID = devGameID;
		JalreTo.DEV_USER_NAME = devGameName;
		JalreTo.DEV_INSTALLED_APP = devInstalledApp;
		JalreTo.DEV_DEBUG = devDebug;
		SetAppKeyAndInit("YOUR_APP_KEY");
		GameVariables.Initialization();
		
		// Fades in over 1s (alpha 0 to 1), holds 2s, fades out over 1s, then calls
		// OnSequenceFinished by name, so texture loading starts about 4 seconds in.
		CocosAction.RunAction(this.gameObject, CCSequence.Create(CCActionTween.Create(1f, this.gameObject, "OnSplashAlpha", this.gameObject, 0, 1),
			CCDelayTime.Create(2f),
			CCActionTween.Create(1f, this.gameObject, "OnSplashAlpha", this.gameObject, 1, 0),
			CCCallFunc.Create(this.gameObject, "OnSequenceFinished", "Logo Animation Finished")));
		
		// Keeps this object alive through the scene load that OnFinishedLoadingTexture begins.
		DontDestroyOnLoad(this.gameObject);
	}
	
	void SetAppKeyAndInit (string appKey)
	{
		JalreTo.InitializeWithAppKey(appKey, projectHashKey);
		JalreTo.InitOfferWall();
	}
	
	void OnSequenceFinished (string message) 
	{
		JalreTo.DebugLog(message);

		object[] loadArgs = {new Material[][]{GameMaterials.Menu_Materials, GameMaterials.Coin_Materials, GameMaterials.Setting_Materials},
			new string[]{"Menu", "Coin", "Setting"}, this.gameObject, "OnFinishedLoadingTexture"};
		Utilities.StartLoadingTextures(loadArgs);
	}

	void OnFinishedLoadingTexture () 
	{
		Application.LoadLevelAsync(1);
	}

	void OnSplashAlpha (object[] paras) {

		// paras[0] carries the tweened value, rising 0 to 1 or falling 1 to 0 per the sequence in
		// Start.
		float alpha = Utilities.LoadFloat(paras[0], 0f);
		logoSprite.color = new Color(1f, 1f, 1f, alpha);
	}
}
