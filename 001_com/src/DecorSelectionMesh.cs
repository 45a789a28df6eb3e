/*
 * Clickable selection overlay for a decor: clicks on its collider object are forwarded through
 * OnPressDecor, and the loader sets the renderer tint and whether the collider is active.
 */
using UnityEngine;

public class DecorSelectionMesh : MonoBehaviour
{
    public Renderer m_MeshRenderer;
    public GameObject m_ColliderClick;

    public System.Action OnPressDecor = () => { };

    void Start()
    {
        UIEventListener listener = UIEventListener.Get(m_ColliderClick);
        listener.onClick += OnClick;
    }

    public void ChangeColliderMeshColor(Color aColor)
    {
        if (m_MeshRenderer != null)
        {
            // Renderer.material gives this renderer its own material instance, so tinting one
            // decor leaves the others unchanged.
            m_MeshRenderer.material.color = aColor;
        }
    }

    public void SetClickCollider(bool aIsActif)
    {
        m_ColliderClick.SetActive(aIsActif);
    }

    void OnClick(GameObject aGO)
    {
        OnPressDecor();
    }
}
