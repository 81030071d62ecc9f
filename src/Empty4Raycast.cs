/*
 * An invisible UI graphic: clearing the mesh draws nothing, yet it still takes part in UI
 * raycasts.
 */
using UnityEngine;
using UnityEngine.UI;
//这代码就几个按钮，简易用的，复杂可用raycastmask
public class Empty4Raycast : MaskableGraphic
{
    protected Empty4Raycast()
    {
        useLegacyMeshGeneration = false;
    }

    protected override void OnPopulateMesh(VertexHelper toFill)
    {
        toFill.Clear();
    }
}
