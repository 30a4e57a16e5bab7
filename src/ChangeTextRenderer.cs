/*
 * Sets this MeshRenderer's shader and sorting layer, "Text" by default, at sortingOrder+1. Every
 * descendant goes to the same layer at sortingOrder, one below.
 */
using UnityEngine;

public class ChangeTextRenderer : MonoBehaviour {

	public int sortingOrder;
	public Shader textShader;
	public string layerName;
	
	private void Start () {
		if( this.layerName == null || this.layerName == string.Empty){
			this.layerName = "Text";
		} // if
		
		base.GetComponent<MeshRenderer>().sortingLayerName = this.layerName;
		// sharedMaterial is the asset every renderer using it shares, so they all get this shader.
		base.GetComponent<MeshRenderer>().sharedMaterial.shader = (this.textShader);
		base.GetComponent<MeshRenderer>().sortingOrder = this.sortingOrder + 1;
		this.ChildOrder(base.transform, this.sortingOrder);
	} // Start
	
	public void ChildOrder(Transform root, int order){
		
		foreach(Transform child in root){
			child.GetComponent<MeshRenderer>().sortingLayerName = this.layerName;
			child.GetComponent<MeshRenderer>().sortingOrder = this.sortingOrder;
			
			this.ChildOrder(child, order);
		} // foreach
		
	} // ChildOrder
} // class
