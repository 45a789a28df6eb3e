/*
 * Owns one decor instance on this GameObject and stands between the rest of the game and its
 * bundle loader. InitDecor looks the decor up by name and creates the matching loader, or an empty
 * loader when the name is null or empty. It then hooks the loader's events, waits for the load,
 * re-applies the stored selection flags and registers the loader's GameObject with DecorsManager.
 * Unload reverses this, destroys the loader component and raises OnDecorChanged, which InitDecor
 * also raises when it finishes.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using com.garrarel.dinotrux.decor;
using BelmeZa;

public class DecorLogic : MonoBehaviour
{
    private DecorBundleLoaderBase m_DecorBundleLoader;

    /// <summary>
    /// Stored even when no loader exists, so a value set before or during loading is applied once
    /// InitDecor completes.
    /// </summary>
    public bool m_IsActivateSelectionMode = false;
    public bool m_aIsSelected = false;
    public TDecor m_Decor;

    public System.Action OnDecorSelfDestroy = delegate () { };
    public System.Action OnDecorSelected = delegate () { };
    public System.Action OnDecorChanged = delegate () { };

    private EDecorType m_DecorType = EDecorType.Unknown;

    public EDecorType DecorType
    {
        get { return m_DecorType; }
    }

    public TDecor Decor
    {
        get { return m_Decor; }
    }

    public Coroutine InitDecor(string aDecorName)
    {
        return StartCoroutine(InitDecorInternal(aDecorName));
    }

    private IEnumerator InitDecorInternal(string aDecorName)
    {
        m_Decor = null;

        // Only named decors are registered, so an empty loader is never added to DecorsManager.
        bool needAddManager = false;
        if (!string.IsNullOrEmpty(aDecorName))
        {
            needAddManager = true;

            m_Decor = TCommonItemHelper.GetDecorByName(aDecorName);
            m_DecorType = ResourcesPaths.GetDecorType(m_Decor);

            m_DecorBundleLoader = DecorBundleLoaderBase.CreateDecorBundleLoader(m_Decor, gameObject);

            this.transform.position = Vector3.zero;
        }
        else
        {
            m_DecorBundleLoader = DecorBundleLoaderBase.CreateDecorBundleLoaderEmpty(gameObject);
        }

        //---Decor Events
        m_DecorBundleLoader.OnDecorSelfDestroy += OnDecorSelfDestroyInternal;
        // Hooked before loading so that events raised during the load still reach this object.
        m_DecorBundleLoader.OnDecorSelected += OnDecorSelectedInternal;

        //---Load decor
        yield return m_DecorBundleLoader.LoadDecor(m_Decor);

        ActivateSelectionMode(m_IsActivateSelectionMode);
        SetSelection(m_aIsSelected);

        if (needAddManager)
        {
            DecorsManager.Instance.RegisterDecor(m_DecorBundleLoader.gameObject);
        }


        OnDecorChanged();
    }

    private void OnDecorSelfDestroyInternal()
    {
        // Unloading first means that listeners of OnDecorSelfDestroy see the loader gone and
        // DecorType back to Unknown.
        Unload();

        OnDecorSelfDestroy();
    }

    private void OnDecorSelectedInternal()
    {
        OnDecorSelected();
    }

    public void ActivateSelectionMode(bool aIsActif)
    {
        m_IsActivateSelectionMode = aIsActif;
        if (m_DecorBundleLoader != null)
            m_DecorBundleLoader.ActivateSelectionMode(aIsActif);
    }

    public void SetSelection(bool aIsSelected)
    {
        m_aIsSelected = aIsSelected;
        if (m_DecorBundleLoader != null)
            m_DecorBundleLoader.SetSelection(aIsSelected);
    }

    public void Unload()
    {
        if (m_DecorBundleLoader != null)
        {
            // Unregisters only if the DecorsManager singleton exists.
            if (MonoSingleton<DecorsManager>.IsInstantiated)
            {
                DecorsManager.Instance.UnRegisterDecor(m_DecorBundleLoader.gameObject);
            }

            m_DecorBundleLoader.OnDecorSelfDestroy -= OnDecorSelfDestroyInternal;
            m_DecorBundleLoader.OnDecorSelected -= OnDecorSelectedInternal;
            m_DecorBundleLoader.UnloadDecor();

            // Destroys the loader component, not this GameObject, and m_Decor keeps its last
            // value.
            GameObject.Destroy(m_DecorBundleLoader);
            m_DecorBundleLoader = null;

            m_DecorType = EDecorType.Unknown;

            // Raised only when a loader existed, so a second Unload does nothing.
            OnDecorChanged();
        }
    }

    public void SetPoolTriggerToDecor(LiquidPoolSinkRockTrigger aPoolSinkTrigger)
    {
        if (m_DecorBundleLoader != null)
        {
            m_DecorBundleLoader.SetPoolTriggerToDecor(aPoolSinkTrigger);
        }
    }
}
