/*
 * On start, this loads each named material from the Materials folder under Resources and assigns
 * it to its paired renderer, skipping entries with an empty name or no renderer.
 */
using UnityEngine;

[ExecuteInEditMode]
public class ResourceMaterials : MonoBehaviour 
{
	[System.Serializable]
	public class ResourceMaterial
	{
		public string	materialName;
		public Renderer targetRenderer;
	}

	public ResourceMaterial[]	m_ResourceMaterials;
	
	//------------------------------------------------------------------------------
	void Start()
	{
		ApplyResourceMaterials();
	}

	//------------------------------------------------------------------------------
	private void ApplyResourceMaterials()
	{
		foreach(ResourceMaterial rm in m_ResourceMaterials)
		{
			if(!string.IsNullOrEmpty(rm.materialName) && rm.targetRenderer != null)
			{
				// A name with no matching asset gives null, which is still assigned.
				Material	mat = Resources.Load<Material>("Materials/"+rm.materialName);
				
				rm.targetRenderer.material = mat;
			}
		}
	}
}
