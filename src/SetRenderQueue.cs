using UnityEngine;

/// <summary>
/// Forces this renderer and every descendant into one material render queue so the whole hierarchy
/// draws at the same point.
/// </summary>
[AddComponentMenu("Rendering/SetRenderQueue")]
public class SetRenderQueue : MonoBehaviour
{
    [SerializeField]
    protected int m_queues = 3000;
    
    private void OnPreRender()
    {
        GetComponent<MeshRenderer>().sortingOrder = 50;
        // Renderer.material returns a per-object material instance, so the queue change affects
        // only this object.
        GetComponent<Renderer>().material.renderQueue = m_queues;
        ChildOrder(transform, m_queues);
    }
       
    protected void Awake()
    {
        GetComponent<MeshRenderer>().sortingOrder = 50;
        GetComponent<Renderer>().material.renderQueue = m_queues;
        ChildOrder(transform, m_queues);
    }

    protected void OnDestroy()
    {
        // The copies that Renderer.material made for this object and its children are not freed
        // with them, so they are destroyed here.
        foreach (Renderer renderer in GetComponentsInChildren<Renderer>(true))
        {
            Destroy(renderer.material);
        }
    }

    protected void OnSpawned()
    {
        GetComponent<Renderer>().material.renderQueue = m_queues;
    }
    
    void ChildOrder(Transform root, int order)
    {        
        foreach (Transform child in root)
        {
            // A child without a Renderer (a grouping node, say) is passed over, and the
            // children below it still take the queue.
            if (child.GetComponent<Renderer>() != null)
            {
                child.GetComponent<Renderer>().material.renderQueue = order;
            }
            ChildOrder(child, order);
        }
    }
}
