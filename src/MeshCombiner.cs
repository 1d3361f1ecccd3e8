/*
 * Merges the meshes of all direct children of this object into one new object and then removes the
 * original hierarchy. The overloads default the layer to 0 and shadow receiving to false. The new
 * object is instantiated from a prefab loaded from Resources and takes this object's parent and
 * name. It draws with the first child's material, is marked static and is placed on the requested
 * layer.
 */
using System;
using UnityEngine;

[Serializable]
[RequireComponent(typeof(MeshFilter))]
[RequireComponent(typeof(MeshRenderer))]
public class MeshCombiner : MonoBehaviour {
	public virtual GameObject combineChildrenMeshes() {
		return combineChildrenMeshes(0);
	}

	public virtual GameObject combineChildrenMeshes(int layer) {
		return combineChildrenMeshes(layer, false);
	}

	public virtual GameObject combineChildrenMeshes(int layer, bool isRecieveShadows) {
		MeshFilter[] meshFilters = new MeshFilter[transform.childCount];
		// Only child 0 supplies the material, so every merged child is drawn with it. With no
		// children, GetChild(0) throws before anything is changed.
		Material material = transform.GetChild(0).renderer.material;
		for (int i = 0; i < meshFilters.Length; i++) {
			// A child without a MeshFilter leaves null here, and reading its sharedMesh below then
			// throws.
			meshFilters[i] = (MeshFilter)transform.GetChild(i).GetComponent(typeof(MeshFilter));
		}
		CombineInstance[] combineInstances = new CombineInstance[meshFilters.Length];
		for (int j = 0; j < meshFilters.Length; j++) {
			combineInstances[j].mesh = meshFilters[j].sharedMesh;
			// localToWorldMatrix bakes each child's world position, rotation and scale into the
			// merged vertices.
			combineInstances[j].transform = meshFilters[j].transform.localToWorldMatrix;
			meshFilters[j].gameObject.SetActive(false);
		}
		GameObject combinedObject = (GameObject)Instantiate((GameObject)Resources.Load("MeshCombiner", typeof(GameObject)));
		combinedObject.transform.parent = transform.parent;
		combinedObject.name = transform.gameObject.name;
		combinedObject.transform.GetComponent<MeshFilter>().mesh = new Mesh();
		combinedObject.transform.GetComponent<MeshFilter>().mesh.CombineMeshes(combineInstances);
		combinedObject.transform.GetComponent<MeshRenderer>().receiveShadows = isRecieveShadows;
		combinedObject.transform.renderer.material = material;
		combinedObject.transform.gameObject.SetActive(true);
		combinedObject.isStatic = true;
		combinedObject.layer = layer;
		// Destroy also removes the hidden children. The combined object survives because it was
		// parented to this object's parent, not to this object.
		Destroy(transform.gameObject);
		return combinedObject;
	}

}
