/*
 * On enable, takes the reflection texture from the main camera's ReflectionRenderTextureCamera and
 * sets it as _Reflection on this renderer's material. When there is no main camera or no such
 * component, a null texture is set.
 */
using UnityEngine;

public class ReflectionRenderTextureFetch : MonoBehaviour 
{
	RenderTexture m_reflectionTexture;
	
	void OnEnable ()
	{
		GetMainCameraReflectionTexture ();
		ApplyToMaterial ();
	}
	
	void Update () 
	{
	}
	
	void ApplyToMaterial ()
	{
		if (renderer)
		{
			// renderer.material gives this object its own material copy, so other objects sharing
			// the material are not changed.
			Material m = renderer.material;
			m.SetTexture ("_Reflection", m_reflectionTexture);
		}
	}

	void GetMainCameraReflectionTexture ()
	{
		if (Camera.main)
		{
			ReflectionRenderTextureCamera reflection = Camera.main.GetComponent<ReflectionRenderTextureCamera>();
			if (reflection)
			{
				m_reflectionTexture = reflection.GetReflectionTexture();
			}
		}
	}
}
