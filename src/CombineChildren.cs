using UnityEngine;
using System.Collections;
/// <summary>
/// 合併Prefab下面所有Mesh 組件的 Mesh
/// first we get all the mesh filters, then we set up a combine instance array and collect the information we need to combine the meshes. 
/// Last but not least: We combine all the meshes in our children and then activate the combined mesh. 
/// </summary>
[AddComponentMenu("Mesh/Combine Children")]
public class CombineChildren : MonoBehaviour {
    /// This option has a considerable memory impact and at the moment
    /// it is recommended you always use triangles instead.
    public bool generateTriangleStrips = true;
        
	void  Start () {
		// Get a list of all the mesh filters under this game object (on any children of this game object)
        Component[] filters = GetComponentsInChildren(typeof(MeshFilter));

        // Multiplying this with each child's local-to-world matrix puts the combined vertices in
        // this object's local space, which is where the result is drawn.
        Matrix4x4 myTransform = transform.worldToLocalMatrix;
        Hashtable materialToMesh = new Hashtable();
        for (int i = 0; i < filters.Length; i++)
        {
            MeshFilter filter = (MeshFilter)filters[i];
            Renderer curRenderer = filters[i].renderer;
            MeshCombineUtility.MeshInstance instance = new MeshCombineUtility.MeshInstance();
            instance.mesh = filter.sharedMesh;
            // Disabled renderers and filters without a mesh are skipped and left untouched.
            if (curRenderer != null && curRenderer.enabled && instance.mesh != null ) {
				instance.transform = myTransform * filter.transform.localToWorldMatrix;

                Material[] materials = curRenderer.sharedMaterials;
                for (int m = 0; m < materials.Length; m++)
                {
                    // If there are more materials than submeshes, the extra materials map to the
                    // last submesh. For example, 3 materials on 2 submeshes use 0, 1, 1.
                    instance.subMeshIndex = System.Math.Min(m, instance.mesh.subMeshCount - 1);
                    
                    // Keyed by shared material, so every child using the same material asset ends
                    // up in one combined mesh.
                    ArrayList objects = (ArrayList)materialToMesh[materials[m]];
                    if (objects != null)
                    {
                        objects.Add(instance);
                    }
                    else
                    {
                        objects = new ArrayList ();
                        objects.Add(instance);
                        materialToMesh.Add(materials[m], objects);
                    }
                }

                // The source is hidden only after all of its materials are queued, so its geometry
                // is not drawn twice.
                curRenderer.enabled = false;
            }
        }
		
		// Hashtable enumeration order is not defined, so the order of the created children can
		// vary.
		foreach (DictionaryEntry de in materialToMesh)
		{
			ArrayList elements = (ArrayList)de.Value;
			MeshCombineUtility.MeshInstance[] instances = (MeshCombineUtility.MeshInstance[])elements.ToArray(typeof(MeshCombineUtility.MeshInstance));
			
			   // We have a maximum of one material, so just attach the mesh to our own game object
			   if (materialToMesh.Count == 1)
			   {
                   // Make sure we have a mesh filter & renderer
                   if (GetComponent(typeof(MeshFilter)) == null)
                       gameObject.AddComponent(typeof(MeshFilter));

                   if (!gameObject.GetComponent("MeshRenderer"))
                       gameObject.AddComponent("MeshRenderer");

                   // With a single material, the combined mesh goes on this object, which gets a
                   // filter and renderer if it lacks them.
                   MeshFilter meshFilter = (MeshFilter)GetComponent(typeof(MeshFilter));
				   meshFilter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);
				   renderer.material = (Material)de.Key;
				   renderer.enabled = true;
			   }		
			   // We have multiple materials to take care of, build one mesh / gameobject for each material
			   // and parent it to this object
			   else
			   {
				   // An identity local transform is required here, because the vertices are
				   // already in this object's space.
				   GameObject go = new GameObject("Combined mesh");
				   go.transform.parent = transform;
				   go.transform.localScale = Vector3.one;
				   go.transform.localRotation = Quaternion.identity;
				   go.transform.localPosition = Vector3.zero;
                   go.AddComponent(typeof(MeshFilter));
                   go.AddComponent("MeshRenderer");
				   go.renderer.material = (Material)de.Key;
				   MeshFilter meshFilter = (MeshFilter)go.GetComponent(typeof(MeshFilter));
				   meshFilter.mesh = MeshCombineUtility.Combine(instances, generateTriangleStrips);	
			   }
		}
	}
}
