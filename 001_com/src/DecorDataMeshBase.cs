/*
 * Renderer references and effect spawn point that the loaders read from an instantiated decor
 * mesh.
 */
using System.Collections.Generic;
using UnityEngine;

public class DecorDataMeshBase : MonoBehaviour
{
    public Transform m_FxSpawnTransform;
    public Renderer m_MeshRenderer;
    public List<Renderer> m_AdditionalMeshRenderer;
}
