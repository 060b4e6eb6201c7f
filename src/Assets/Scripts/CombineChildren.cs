/*
 * Merges the meshes under this object into one new child object per material, so each material is
 * drawn by a single combined mesh. A first pass registers each non-null shared material of every
 * MeshRenderer found. A second pass files each usable mesh under its renderer's first material and
 * hides that renderer. A last pass builds the combined objects.
 */
using UnityEngine;
using System.Collections.Generic;

[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
    void Start() 
	{
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        Dictionary<Material, List<CombineInstance>> materialToMesh = new Dictionary<Material, List<CombineInstance>>();
        MeshRenderer[] meshRenderers = GetComponentsInChildren<MeshRenderer>();
        foreach (MeshRenderer renderer in meshRenderers) 
		{
            foreach (Material material in renderer.sharedMaterials) 
			{
                if (material != null && !materialToMesh.ContainsKey(material))
                    materialToMesh.Add(material, new List<CombineInstance>());
            }
        }
        MeshFilter[] filters = GetComponentsInChildren<MeshFilter>();
        foreach (MeshFilter filter in filters) 
		{
            if (filter.sharedMesh == null || filter.renderer == null || filter.renderer.sharedMaterial == null) continue;
            CombineInstance ci = new CombineInstance();
            ci.mesh = filter.sharedMesh;
			// Maps the child's vertices into this object's local space. The combined object below
			// sits at identity under this transform, so the merged vertices keep their world
			// positions.
			ci.transform = myTransform * filter.transform.localToWorldMatrix;
            materialToMesh[filter.renderer.sharedMaterial].Add(ci);
            // Hiding the source renderer keeps the geometry from being drawn twice.
            filter.renderer.enabled = false;
        }
        foreach (Material material in materialToMesh.Keys) 
		{
            GameObject go = new GameObject("Combined mesh");
            go.transform.parent = transform;
            go.transform.localPosition = Vector3.zero;
            go.transform.localRotation = Quaternion.identity;
            go.transform.localScale = Vector3.one;

            MeshFilter filter = go.AddComponent<MeshFilter>();
            filter.mesh.CombineMeshes(materialToMesh[material].ToArray(), true, true);
            MeshRenderer meshRenderer = go.AddComponent<MeshRenderer>();
            meshRenderer.material = material;
        }
    }
}
