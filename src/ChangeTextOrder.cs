/*
 * Puts this MeshRenderer and every descendant's on one sorting layer, "Text" by default, with this
 * one at sortingOrder+1 so it draws over its descendants.
 */
using UnityEngine;

public class ChangeTextOrder : MonoBehaviour {
	public int sortingOrder;
	public string layerName;

	private void Start () {
		if (this.layerName == null || this.layerName == string.Empty) {
			this.layerName = "Text";
		}
		base.GetComponent<MeshRenderer>().sortingLayerName = this.layerName;
		base.GetComponent<MeshRenderer>().sortingOrder = this.sortingOrder + 1;
		this.ChildOrder(base.transform, this.sortingOrder);
	} // Start

	private void ChildOrder(Transform root, int order){
		foreach(Transform child in root){
			
			// Each descendant needs a MeshRenderer.
			child.GetComponent<MeshRenderer>().sortingLayerName = this.layerName;
			child.GetComponent<MeshRenderer>().sortingOrder = this.sortingOrder;
			
			this.ChildOrder(child, order);
		} // foreach
	} // ChildOrder
} // class
