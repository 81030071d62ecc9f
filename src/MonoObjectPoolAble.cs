using UnityEngine;

/// <summary>
/// Base of pooled components. The owning MonoObjectPool treats an inactive object as free, so
/// Recycle hands the object back by deactivating it.
/// </summary>
public class MonoObjectPoolAble : MonoBehaviour
{
    public void Recycle()
    {
        gameObject.SetActive(false);
    }
}
