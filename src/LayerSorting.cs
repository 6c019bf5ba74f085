using UnityEngine;

/// <summary>
/// Puts every renderer of a placed image (background, character, foreground) on a sorting layer
/// with the given order, children included.
/// </summary>
public class LayerSorting {

	public static void ChangeLayer(GameObject go, string layerName, int order)
	{
		Renderer rend = go.GetComponent<Renderer>();
		if (rend != null) {
			rend.sortingLayerName = layerName;
			rend.sortingOrder = order;
		}
		for (int i = 0; i < go.transform.childCount; i++) {
			ChangeLayer(go.transform.GetChild(i).gameObject, layerName, order);
		}
	}
}
