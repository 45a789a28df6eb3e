/*
 * It finds a mesh object and an effect object by name each frame until both are found, and keeps
 * the mesh's first material. Each left click replays the effect: the material goes to the effect's
 * MaterialPropertyAnimation, that animation and the effect's child particle system are stopped and
 * played again, and the material's _IdFloat is set to 100.
 */
using UnityEngine;

public class SelectionShaderSample2 : MonoBehaviour {

    public GameObject goMesh;
    public GameObject goFx;
    public Material goMeshMat;

    public string  goMeshName = "TyRux_Rig:TyRux";
    public string goFxName = "FX_LevelUp";

    // Update is called once per frame
    void Update()
    {
        FindGameObject();

        FindMaterial();

        Loop();
    }

    void FindGameObject()
    {
        if (!goMesh)
        {
            goMesh = GameObject.Find(goMeshName);
            goMeshMat = goMesh.renderer.materials[0];
        }
        if (!goFx)
        {
            goFx = GameObject.Find(goFxName);
        }
    }

    void FindMaterial()
    {
        if (goMesh && !goMeshMat)
        {
            Renderer renderer = goMesh.renderer;

            if (renderer)
            {
                goMeshMat = goMesh.renderer.materials[0];
            }
        }
    }

    void Loop()
    {
        if (goMeshMat)
        {
            if (Input.GetMouseButtonDown(0))
            {
                // The material is assigned before Stop and Play so that the animation acts on this
                // mesh's material.
                goFx.GetComponent<MaterialPropertyAnimation>().materialToAnimate = goMeshMat;
                goFx.GetComponent<MaterialPropertyAnimation>().Stop();
                goFx.GetComponent<MaterialPropertyAnimation>().Play();
                // Clear after Stop removes particles still alive from an earlier click before Play
                // emits again.
                goFx.GetComponentInChildren<ParticleSystem>().Stop();
                goFx.GetComponentInChildren<ParticleSystem>().Clear();
                goFx.GetComponentInChildren<ParticleSystem>().Play();

                // 100 is the same value SelectionShaderSample.GetBodyPartId gives for RED.
                goMeshMat.SetFloat("_IdFloat",  100.0f);
            }
        }
    }
}
