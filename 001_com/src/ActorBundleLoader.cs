/*
 * Loads an actor's mesh prefab through the inherited cached loading, places it under this object,
 * then applies skin materials, a voice-over bank and an animator controller from the actor's data
 * info. LoadActor runs the mesh step and then waits on ChangeSkin, and m_IsLoading and m_IsLoaded
 * track the whole sequence. UnloadActor, also run from OnDestroy, stops loads and tears down the
 * mesh and skin. Once loaded, dirt is set through a shader float on every material and repair
 * through an animator float.
 */
using com.garrarel.dinotrux.character;
using BelmeZa;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ActorBundleLoader : MonoRdataCache
{
	private bool m_IsLoaded;

	private bool m_IsLoading;

	/// <summary>
	/// SetDirtPercent passes the same text as a literal, so both must change together.
	/// </summary>
	public const string DIRTY_TEXTURE_BLEND = "_DirtBlend";

	private ActorDataMesh m_ActorDataMesh;

	private ActorDataInfo m_ActorInfo;

	/// <summary>
	/// Scales every dirt value; each skin load resets it from the actor's value, clamped to 0..1.
	/// </summary>
	private float m_MaxDirtyPercentage = 1f;

	public bool IsLoading => m_IsLoading;

	public bool IsLoaded => m_IsLoaded;

	/// <summary>
	/// Null when no mesh is loaded.
	/// </summary>
	public Animator CurrentAnimator
	{
		get
		{
			if(m_ActorDataMesh == null)
			{
				return null;
			}
			return m_ActorDataMesh.m_Animator;
		}
	}

	public ActorDataMesh DataMesh => m_ActorDataMesh;

	/// <summary>
	/// Setting m_IsLoading here matters: LoadActorInternal later calls ChangeSkin, which would
	/// otherwise route back into LoadActor.
	/// </summary>
	public Coroutine LoadActor(ETypeItem aTypeItem, TActor aActor, ELevelType aLevelType)
	{
		this.m_IsLoading = true;
		this.m_IsLoaded = false;
		return StartCoroutine(this.LoadActorInternal(aTypeItem, aActor, aLevelType));
	}

	private void OnDestroy()
	{
		this.UnloadActor();
	}

	private IEnumerator LoadActorInternal(ETypeItem aTypeItem, TActor aActor, ELevelType aLevelType)
	{
		RData rDataMesh = ResourcesPaths.GetCharacterMeshRdata(aTypeItem, aActor);
		yield return LoadRdataWithCache(rDataMesh);
		// The old mesh is destroyed only after the new prefab has finished loading, so it stays
		// visible during the wait.
		DestroyDataMesh();
		GameObject go = (GameObject)UnityEngine.Object.Instantiate(rDataMesh.target);
		go.transform.SetParent(base.transform, false);
		m_ActorDataMesh = go.GetComponent<ActorDataMesh>();
		// Only renderers that were enabled are recorded, so re-enabling later restores the
		// prefab's own visibility rather than turning on every renderer.
		List<Renderer> listRenderer = DisableRenderer(go);
		SetCamTrackable(go, false);
		// Materials, voice-over and animator are applied before the model is shown or tracked.
		yield return ChangeSkin(aTypeItem, aActor, aLevelType);
		EnableRenderer(listRenderer);
		SetCamTrackable(go, true);
		m_IsLoading = false;
		m_IsLoaded = true;
		CleanCache();
		// Camera tracking is turned on again after CleanCache, using the component found from the
		// mesh object.
		if((UnityEngine.Object)m_ActorDataMesh != (UnityEngine.Object)null)
		{
			CamTrackableObject componentInChildren = m_ActorDataMesh.GetComponentInChildren<CamTrackableObject>();
			if((UnityEngine.Object)componentInChildren != (UnityEngine.Object)null)
			{
				componentInChildren.enabled = true;
			}
		}
	}

	private void SetCamTrackable(GameObject aGO, bool aIsTrackable)
	{
		CamTrackableObject componentInChildren = aGO.GetComponentInChildren<CamTrackableObject>();
		if(componentInChildren != null)
		{
			componentInChildren.enabled = aIsTrackable;
		}
	}

	private List<Renderer> DisableRenderer(GameObject aGameObject)
	{
		Renderer[] componentsInChildren = aGameObject.GetComponentsInChildren<Renderer>();
		List<Renderer> list = new List<Renderer>();
		Renderer[] array = componentsInChildren;
		foreach(Renderer renderer in array)
		{
			if(renderer.enabled)
			{
				list.Add(renderer);
				renderer.enabled = false;
			}
		}
		return list;
	}

	public void EnableRenderer(List<Renderer> aListRenderer)
	{
		foreach(Renderer item in aListRenderer)
		{
			if(item != null)
			{
				item.enabled = true;
			}
		}
	}

	/// <summary>
	/// Destroys the animator component and the renderer's material instances before the object
	/// itself, then clears the reference so later calls see no mesh.
	/// </summary>
	private void DestroyDataMesh()
	{
		if(m_ActorDataMesh != null)
		{
			if(m_ActorDataMesh.m_Animator != null)
			{
				UnityEngine.Object.Destroy(m_ActorDataMesh.m_Animator);
			}
			if(m_ActorDataMesh.m_MeshRenderer != null)
			{
				for(int i = 0; i < m_ActorDataMesh.m_MeshRenderer.materials.Length; i++)
				{
					UnityEngine.Object.Destroy(m_ActorDataMesh.m_MeshRenderer.materials[i]);
				}
			}
			UnityEngine.Object.Destroy(m_ActorDataMesh.gameObject);
			m_ActorDataMesh = null;
		}
	}

	/// <summary>
	/// Stops running loads first so no coroutine touches the mesh after it is destroyed, then
	/// releases the voice-over bank, resets both flags and frees unused assets.
	/// </summary>
	public void UnloadActor()
	{
		this.StopCoroutineAndCleanCache();
		StopAllCoroutines();
		DestroyDataMesh();
		UnloadSkin();
		m_IsLoading = false;
		m_IsLoaded = false;
		Resources.UnloadUnusedAssets();
	}

	/// <summary>
	/// With nothing loaded or loading, this becomes a full LoadActor, which calls back here once
	/// the mesh exists; by then m_IsLoading is true, so that second call starts
	/// ChangeSkinCoroutine.
	/// </summary>
	public Coroutine ChangeSkin(ETypeItem aTypeItem, TActor aActor, ELevelType aLevelType)
	{
		UnloadSkin();
		if(!m_IsLoading && !m_IsLoaded)
		{
			return this.LoadActor(aTypeItem, aActor, aLevelType);
		}
		m_IsLoading = true;
		m_IsLoaded = false;
		return StartCoroutine(ChangeSkinCoroutine(aTypeItem, aActor, aLevelType));
	}

	private IEnumerator ChangeSkinCoroutine(ETypeItem aTypeItem, TActor aActor, ELevelType aLevelType)
	{
		RData rDataInfo = ResourcesPaths.GetCharacterDataInfoRdata(aTypeItem, aActor);
		yield return LoadRdataWithCache(rDataInfo);
		m_ActorInfo = (ActorDataInfo)rDataInfo.target;
		// Each entry at m_IndexToAdd is replaced by a new copy of the loaded material, and
		// assigning the whole array back is what applies the change.
		Material[] materials = m_ActorDataMesh.m_MeshRenderer.materials;
		List<RData> listToLoad = new List<RData>();
		foreach(DataTextureInfo info in m_ActorInfo.m_DataTexture.m_ListMaterials)
		{
			listToLoad.Add(info.m_Material);
		}
		// The glow component is added only when the skin has a glow config and the mesh does not
		// already carry one.
		if((UnityEngine.Object)m_ActorInfo.m_PartGlowConfig != (UnityEngine.Object)null)
		{
			SelectionPartGlow selectionPartGlowComponent = m_ActorDataMesh.gameObject.GetComponent<SelectionPartGlow>();
			if((UnityEngine.Object)selectionPartGlowComponent == (UnityEngine.Object)null)
			{
				selectionPartGlowComponent = m_ActorDataMesh.gameObject.AddComponent<SelectionPartGlow>();
			}
			selectionPartGlowComponent.m_SkinnedMeshRenderer = m_ActorDataMesh.gameObject.GetComponentInChildren<SkinnedMeshRenderer>();
			selectionPartGlowComponent.m_IdMaps = m_ActorInfo.m_PartGlowConfig.m_IdMap;
		}
		yield return LoadRdataWithCache(listToLoad);
		foreach(DataTextureInfo info in m_ActorInfo.m_DataTexture.m_ListMaterials)
		{
			materials[info.m_IndexToAdd] = new Material((Material)info.m_Material.target);
		}
		m_ActorDataMesh.m_MeshRenderer.materials = materials;
		m_MaxDirtyPercentage = Mathf.Clamp01(aActor.maxDirtyPercentage);
		// Dirt starts at zero for every new skin.
		SetDirtPercent(0f);
		yield return MonoSingleton<VoiceOverPlayer>.Instance.LoadSoundBank(m_ActorInfo.m_DataVO);
		RData animationRData = m_ActorInfo.m_DataAnimator.GetAnimatorControllerRdata(aLevelType);
		// An empty animator entry for this level type leaves the current controller in place.
		if(!RData.IsNullOrEmpty(animationRData))
		{
			yield return LoadRdataWithCache(animationRData);
			ActorAnimInfo animInfo = (ActorAnimInfo)animationRData.target;
			m_ActorDataMesh.m_Animator.runtimeAnimatorController = animInfo.m_AnimatorController;
		}
		CleanCache();
		m_IsLoading = false;
		m_IsLoaded = true;
	}

	/// <summary>
	/// Does nothing when no skin info is held.
	/// </summary>
	private void UnloadSkin()
	{
		if((UnityEngine.Object)m_ActorInfo != (UnityEngine.Object)null)
		{
			if(m_ActorInfo.m_DataVO != null)
			{
				MonoSingleton<VoiceOverPlayer>.Instance.UnLoadSoundBank(m_ActorInfo.m_DataVO);
			}
			m_ActorInfo = null;
		}
	}

	/// <summary>
	/// Example: aValue 0.5 gives log10(5.5), about 0.74, and with m_MaxDirtyPercentage 0.8 the
	/// shader gets about 0.59.
	/// </summary>
	public void SetDirtPercent(float aValue)
	{
		if((UnityEngine.Object)m_ActorDataMesh != (UnityEngine.Object)null)
		{
			Material[] materials = m_ActorDataMesh.m_MeshRenderer.materials;
			foreach(Material material in materials)
			{
				float value = this.CalculateLogTenValue(aValue) * m_MaxDirtyPercentage;
				material.SetFloat("_DirtBlend", value);
			}
		}
	}

	/// <summary>
	/// GetRepairPercent reads the same "NeedRepair" parameter back, or returns 0 when no mesh is
	/// loaded.
	/// </summary>
	public void SetRepairPercent(float aValue)
	{
		if((UnityEngine.Object)m_ActorDataMesh != (UnityEngine.Object)null)
		{
			m_ActorDataMesh.m_Animator.SetFloat("NeedRepair", aValue);
		}
	}

	public float GetRepairPercent()
	{
		if((UnityEngine.Object)m_ActorDataMesh != (UnityEngine.Object)null)
		{
			return m_ActorDataMesh.m_Animator.GetFloat("NeedRepair");
		}
		return 0f;
	}

	/// <summary>
	/// Maps 0..1 onto 0..1 along a log curve that rises fast early: 0 gives log10(1) = 0 and 1
	/// gives log10(10) = 1.
	/// </summary>
	private float CalculateLogTenValue(float aPercent)
	{
		float f = aPercent * 9f + 1f;
		return Mathf.Log10(f);
	}

	/// <summary>
	/// Returns the first collider with a matching name, or null when none matches.
	/// </summary>
	public Collider GetColliderByName(string aColliderName)
	{
		List<ActorColliderInfo> colliderInfo = m_ActorDataMesh.GetColliderInfo(aColliderName);
		if(colliderInfo.Count != 0)
		{
			return colliderInfo[0].m_Collider;
		}
		return null;
	}

	public void DebugScreenshot()
	{
		CurrentAnimator.Play(0);
	}
}
