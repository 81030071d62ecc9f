using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Pool of prefab instances under parent, count of them made up front and inactive. An inactive
/// instance is free: Allocate activates one (instantiating another when all are in use), and
/// recycling deactivates it.
/// </summary>
public class MonoObjectPool<T> where T : Component
{
    GameObject prefab;
    Transform parent;
    List<T> objects = new List<T>();

    public MonoObjectPool(GameObject prefab, Transform parent, int count)
    {
        this.prefab = prefab;
        this.parent = parent;
        for (int i = 0; i < count; i++)
        {
            Create();
        }
    }

    public T Allocate()
    {
        foreach (T item in objects)
        {
            if (!item.gameObject.activeSelf)
            {
                item.gameObject.SetActive(true);
                return item;
            }
        }
        T created = Create();
        created.gameObject.SetActive(true);
        return created;
    }

    public void RecycleAll()
    {
        foreach (T item in objects)
        {
            item.gameObject.SetActive(false);
        }
    }

    T Create()
    {
        GameObject instance = Object.Instantiate(prefab, parent);
        instance.SetActive(false);
        T component = instance.GetComponent<T>();
        objects.Add(component);
        return component;
    }
}
