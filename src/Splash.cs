/*
 * Loads the splash menu, coin and settings textures from Resources one group per frame, then loads
 * scene 1 once all are loaded and the Splash animation has stopped. Awake picks the UHD or HD set
 * by screen width and clears every material's texture. Update steps counter through the groups,
 * and counter 5 has no case, so nothing more happens after the load starts.
 */
using UnityEngine;

public class Splash : MonoBehaviour {

	public Material[] menu_Materials;
	public Material[] coin_Materials;
	public Material[] setting_Materials;

	private string textureType;
	private int counter;

	private void Awake(){
		if (Screen.width >= 1500) {
			this.textureType = "UHD";
		} else {
			this.textureType = "HD";
		} // if

		this.counter = 0;
		this.UnloadMaterials(this.menu_Materials);
		this.UnloadMaterials(this.coin_Materials);
		this.UnloadMaterials(this.setting_Materials);
	} // Awake

	private void UnloadMaterials(Material[] mats){
		for (int i = 0; i < mats.Length; i++) {
			// Cleared so LoadBulkTextures loads each one, since it skips materials that already
			// have a texture.
			mats[i].mainTexture = null;
		} // for
	} // UnloadMaterials

	public void LoadTextures(Material mat, string textureName){
		if (mat.mainTexture == null) {
			Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
			
			TextAsset texData = Resources.Load (textureName + "_" + this.textureType) as TextAsset;
			
			// LoadImage resizes the 0 by 0 texture to the image; Apply(false, true) uploads it
			// without mipmaps and drops the CPU-side copy.
			texture.LoadImage(texData.bytes);
			texture.Apply(false, true);
			
			mat.mainTexture = texture;
		}
	} // LoadTextures

	public void LoadBulkTextures(Material[] mats, string textureName){
		for (int i = 0; i < mats.Length; i++) {
			if(mats[i].mainTexture == null){
				Texture2D texture = new Texture2D(0, 0, TextureFormat.ARGB32, false);
				
				// E.g. index 0 of "Menu" on a 1920-wide screen loads "Menu_1_UHD".
				TextAsset texData = Resources.Load (textureName + "_" + (i + 1).ToString() + "_" + this.textureType) as TextAsset;
				
				texture.LoadImage(texData.bytes);
				texture.Apply(false, true);
				
				mats[i].mainTexture = texture;
			} // if
		} // for
	} // LoadBulkTextures

	private bool HasTexture(Material[] mats){
		int loaded = 0;
		for (int i = 0; i < mats.Length; i++) {
			if(mats[i].mainTexture != null){
				loaded ++;
			} // if
		} // for
		// An empty array counts as loaded.
		if (loaded >= mats.Length) {
			return true;
		} // if
		return false;
	} // HasTexture

	private void Update(){
		switch (this.counter) {
		case 0:
			this.LoadBulkTextures(this.menu_Materials, "Menu");
			if(this.HasTexture(this.menu_Materials)){
				this.counter = 1;
			} // if
			break;
		case 1:
			this.LoadBulkTextures(this.coin_Materials, "Coin");
			if(this.HasTexture(this.coin_Materials)){
				this.counter = 2;
			} // if
			break;
		case 2:
			this.LoadBulkTextures(this.setting_Materials, "Setting");
			if(this.HasTexture(this.setting_Materials)){
				this.counter = 3;
			} // if
			break;
		case 3:
			if(!this.GetComponent<Animation>().IsPlaying("Splash") && this.HasTexture(this.menu_Materials) && this.HasTexture(this.coin_Materials) && this.HasTexture(this.setting_Materials)){
				Application.LoadLevelAsync(1);
				this.counter = 5;
			} else {
				// Restarts the cycle; loaded materials are skipped, so this mostly waits for the
				// animation.
				this.counter = 0;
			} // if
			break;
		} // switch
	} // Update

} // class
