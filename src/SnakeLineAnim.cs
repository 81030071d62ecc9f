/*
 * On start, caches the SnakeStageController on the parent object and the shared material of this
 * object's mesh renderer.
 */
using UnityEngine; 
using System;
using Random = UnityEngine.Random;

public class SnakeLineAnim : MonoBehaviour
{
    SnakeStageController s;
    Material m;
    void Start()
    {
        s = transform.parent.GetComponent<SnakeStageController>();
        m = transform.GetComponent<MeshRenderer>().sharedMaterial;
    }
}
