/*
 * Builds one layer of a scene: it loads a prefab from Resources, instantiates it under root,
 * offsets it by x, y and 20 z units per depth step, picks a sorting layer and order, and adds an
 * FX component. Name suffixes and the CH layer name tune placement, and a missing resource falls
 * back to the name without _flou for BG, then to an empty prefab.
 */
using UnityEngine;

public class Calque : MonoBehaviour {

	public static GameObject AddCalque(GameObject root, string ressource, string defaultLayerName, float x, float y, int depth)
	{
		//permet de wrapper une image dans un gameobject pour permettre le tag et l'ordre correct pour les anims et les sons
		//depth c'est la slide du cliquage
		float zoffset = 0;
		float xoffset = 0;
		
		bool isZoom = false;
		bool isDezoom = false;
		
		
		// For CH the default z offset is -2.5; a _zoom suffix gives -6 and 1.5× scale, _dezoom
		// gives -1 and 0.7× scale, and the suffix is removed before loading.
		if (defaultLayerName == "CH") {
			zoffset = -2.5f;
			
			if(ressource.EndsWith("_zoom")){
				zoffset = -6;
				isZoom = true;
				ressource = ressource.Replace("_zoom", "");
			}
			
			if(ressource.EndsWith("_dezoom")){
				zoffset = -1.0f;
				isDezoom = true;
				ressource = ressource.Replace("_dezoom", "");
			}
			
			if(ressource.StartsWith("CH/adam_") && Config.GetInstance().Bundle != "net.isitlove.cartercorp.colin"){
				xoffset = -1.5f;
			}
		}
		
		GameObject original = Resources.Load (ressource, typeof(GameObject)) as GameObject;
		
		if (original == null) {
			if(defaultLayerName == "BG" && ressource.Contains ("_flou")){
				
				ressource = ressource.Replace("_flou", "");
				original = Resources.Load (ressource, typeof(GameObject)) as GameObject;
			}
			
			if(original == null){
				original = Resources.Load ("empty", typeof(GameObject)) as GameObject;
				Debug.LogError (ressource + " doesn't exist - Fallback Empty");
			}
		}
		
		GameObject newGO = Instantiate (original);
		
		if (isZoom) {
			newGO.transform.localScale = new Vector3(1.5f, 1.5f , 1);
		} else if (isDezoom) {
			newGO.transform.localScale = new Vector3(0.7f, 0.7f, 1);
		}
		
		// Example: depth 3 at root z 0 with a prefab at z 0 gives z 60; the prefab's own z is kept
		// as an extra offset.
		newGO.transform.position = new Vector3(
			x + root.transform.position.x + xoffset,
			y + root.transform.position.y + zoffset,
			root.transform.position.z + depth*20 + newGO.transform.position.z);
		
		
		// This runs after the position is set, so it changes only the sorting order, not z.
		if (ressource.Contains ("piano")) {
			depth += 2000;
		}
		
		
		string layerName = defaultLayerName;
		
		if(original != null){
			Renderer rend = original.GetComponent<Renderer>();
			
			// A non-Default sorting layer on the prefab's renderer overrides defaultLayerName.
			if(rend != null && !string.IsNullOrEmpty(rend.sortingLayerName) && rend.sortingLayerName != "Default"){
				layerName = rend.sortingLayerName;
			}
		}
		
		
		LayerSorting.ChangeLayer (newGO, layerName, depth);
		
		// donner au callque le parent de l'image (la scene en fait.. mais osef)
		newGO.transform.parent = root.transform;
		
		// ajouter les FX
		newGO.AddComponent<FX> ();
		
		return newGO;
	}
}
