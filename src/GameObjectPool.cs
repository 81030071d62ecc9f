using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of plain GameObjects instantiated under parent. Allocation hands out an inactive instance;
/// whoever animates it (MoveAction) activates it.
/// </summary>
public class GameObjectPool
{
    GameObject prefab;
    Transform parent;
    List<GameObject> freeObjects = new List<GameObject>();

    public GameObjectPool(GameObject prefab, Transform parent)
    {
        this.prefab = prefab;
        this.parent = parent;
    }

    public GameObject AllocateDontActive()
    {
        if (freeObjects.Count != 0)
        {
            GameObject go = freeObjects[freeObjects.Count - 1];
            freeObjects.RemoveAt(freeObjects.Count - 1);
            return go;
        }
        GameObject instance = Object.Instantiate(prefab, parent);
        instance.SetActive(false);
        return instance;
    }

    public void Recycle(GameObject go)
    {
        go.SetActive(false);
        freeObjects.Add(go);
    }
}
