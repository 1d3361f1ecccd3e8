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
		// Every child must carry a MeshFilter; a child without one is left null and the combine
		// loop fails on it.
		MeshFilter[] array = new MeshFilter[transform.childCount];
		// The first child's material is applied to the whole combined mesh, so children with other
		// materials lose them; zero children makes GetChild(0) throw.
		Material material = transform.GetChild(0).renderer.material;
		for (int i = 0; i < array.Length; i++) {
			array[i] = (MeshFilter)transform.GetChild(i).GetComponent(typeof(MeshFilter));
		}
		CombineInstance[] array2 = new CombineInstance[array.Length];
		for (int j = 0; j < array.Length; j++) {
			array2[j].mesh = array[j].sharedMesh;
			// Vertices are baked in world space, so the new object should sit at the world origin
			// for the mesh to line up.
			array2[j].transform = array[j].transform.localToWorldMatrix;
			array[j].gameObject.SetActive(false);
		}
		// The prefab is loaded from a Resources folder and must carry a MeshFilter and a
		// MeshRenderer.
		GameObject gameObject = (GameObject)Instantiate((GameObject)Resources.Load("MeshCombiner", typeof(GameObject)));
		gameObject.transform.parent = transform.parent;
		gameObject.name = transform.gameObject.name;
		gameObject.transform.GetComponent<MeshFilter>().mesh = new Mesh();
		gameObject.transform.GetComponent<MeshFilter>().mesh.CombineMeshes(array2);
		gameObject.transform.GetComponent<MeshRenderer>().receiveShadows = isRecieveShadows;
		gameObject.transform.renderer.material = material;
		gameObject.transform.gameObject.SetActive(true);
		gameObject.isStatic = true;
		gameObject.layer = layer;
		// This group object is destroyed; callers must keep the returned object instead of this
		// one.
		Destroy(transform.gameObject);
		return gameObject;
	}

}
