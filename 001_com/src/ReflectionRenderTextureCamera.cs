/*
 * Renders a mirror image of this camera's view into a 128-pixel square render texture for
 * reflective materials. Start creates the texture and a hidden helper camera and copies the main
 * camera's settings onto it. Each Update first mirrors the helper across the plane y = 0, then
 * renders it by hand. ReflectionRenderTextureFetch reads the texture through GetReflectionTexture.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class ReflectionRenderTextureCamera : MonoBehaviour 
{
	RenderTexture m_renderTexture;
	GameObject m_reflectionCamera;
	int m_resolution = 128;
	
	public void Start ()
	{
		// generate render texture
		m_renderTexture = new RenderTexture(m_resolution, m_resolution, 16);
		m_renderTexture.generateMips = true;
		m_renderTexture.useMipMap = true;
		
		// generate reflection camera
		m_reflectionCamera = new GameObject();
		m_reflectionCamera.AddComponent<Camera>();
		
		SyncCameraProperties();
	}

	/// <summary>
	/// The camera is repositioned before rendering, so the texture matches this frame's view.
	/// </summary>
	public void Update()
	{
		UpdateReflectionCamera();
		UpdateReflectionTexture();
	}

	public RenderTexture GetReflectionTexture()
	{
		return m_renderTexture;
	}

	/// <summary>
	/// Settings are copied once, from Start; later changes to the main camera need another call to
	/// reach the reflection.
	/// </summary>
	public void SyncCameraProperties()
	{
		Camera cam = camera;
		Camera reflection = m_reflectionCamera.camera;

		reflection.clearFlags = cam.clearFlags;
		reflection.backgroundColor = cam.backgroundColor;
		reflection.cullingMask = ((1<<LayerMask.NameToLayer("Characters")) | 
		                         (1 << LayerMask.NameToLayer("Environment")));   // never render player's layer
		reflection.projectionMatrix = cam.projectionMatrix;
		reflection.fieldOfView = cam.fieldOfView;
		reflection.nearClipPlane = cam.nearClipPlane;
		reflection.farClipPlane = cam.farClipPlane;
		reflection.rect = cam.rect;
		reflection.depth = cam.depth;
		reflection.useOcclusionCulling = cam.useOcclusionCulling;
		reflection.name = cam.name + "_ReflectionRenderTexture";
		// Aspect 1 matches the square texture rather than the screen.
		reflection.aspect = 1.0f;
	}

	/// <summary>
	/// The helper camera is enabled only for the manual Render call and disabled again, so it never
	/// draws to the screen by itself.
	/// </summary>
	public void UpdateReflectionTexture()
	{
		m_reflectionCamera.camera.enabled = true;
		m_reflectionCamera.camera.targetTexture = m_renderTexture;
		m_reflectionCamera.camera.Render();
		m_reflectionCamera.camera.targetTexture = null;
		m_reflectionCamera.camera.enabled = false;
	}

	// http://forum.unity3d.com/threads/29861-Planar-Reflection-in-an-office-building
	public void UpdateReflectionCamera()
	{
		Vector3 origPosition = transform.position;
		Vector3 reflectPosition = new Vector3(origPosition.x, -origPosition.y, origPosition.z);
		
		Vector3 origRotation = transform.rotation.eulerAngles;
		Vector3 reflectRotation = new Vector3(-origRotation.x, origRotation.y, origRotation.z);
		Quaternion reflectQuaternion = Quaternion.Euler(reflectRotation);
		
		m_reflectionCamera.transform.position = reflectPosition;
		m_reflectionCamera.transform.rotation = reflectQuaternion;
	}
}
