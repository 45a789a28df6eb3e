using System.Collections;
using System.Collections.Generic;
using BelmeZa;
using UnityEngine;

public class Loading : UIScreenLoading
{
    protected override void OnAnimationDoneCall(bool a_IsIntro)
    {
        base.OnAnimationDoneCall(a_IsIntro);

        // Loading starts only once the intro animation is done.
        if (a_IsIntro)
        {
            StartCoroutine(StartLoading());
        }
    }

    public override Coroutine StartIntro()
    {
        return base.StartIntro();
    }

    private IEnumerator StartLoading()
    {
        int m_LoadFrameLimit = 50; // use to limite the number of load in the same time

        // calculation of all thing to preload
        RData preloader = new RData("SceneLoading", m_NextScreen.name, typeof(GameObject));

        // Screens with no preload data skip straight to unloading the previous screen.
        if (!RData.IsNullOrEmpty(preloader))
        {
            // loading all resources to preload
            yield return preloader.Load();

            PreloaderData pData = (preloader.target as GameObject).GetComponent<PreloaderData>();

            List<Coroutine> aThingsToLoad = new List<Coroutine>();
            
            foreach (RData data in pData.GetRDataToLoad())
            {
                aThingsToLoad.Add(data.Load());
                
                // Loads run in batches, waiting for each batch of 51 to finish before starting
                // more.
                if (aThingsToLoad.Count > m_LoadFrameLimit)
                {
                    yield return MultiRoutine.StartCoroutines(this, aThingsToLoad.ToArray());
                    aThingsToLoad.Clear();
                }
            }
            // Waits for the final partial batch.
            yield return MultiRoutine.StartCoroutines(this, aThingsToLoad.ToArray());
            

            yield return pData.PreLoad();

            // Unloading the unnecessary resources
            preloader.Dispose();
        }

        // calculation of all thing to unPreload
        if (m_PreviousScreen != null)
        {
            // The previous screen's list is disposed only after the next screen is preloaded, so
            // assets both share are reloaded before being freed.
            RData unloader = new RData("SceneLoading", m_PreviousScreen.name, typeof(GameObject));

            if (!RData.IsNullOrEmpty(unloader))
            {
                // loading all resources to unPreload
                yield return unloader.Load();

                PreloaderData pData = (unloader.target as GameObject).GetComponent<PreloaderData>();

                // Each resource listed by the previous screen is disposed.
                foreach (RData data in pData.GetRDataToLoad())
                {
                    data.Dispose();
                }

                yield return pData.UnLoad();

                // Unloading the unnecessary resources
                unloader.Dispose();
            }
        }

        // End of loading process
        EndLoading();
    }
}
