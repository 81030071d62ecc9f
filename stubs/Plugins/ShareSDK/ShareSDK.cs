// Stand-in for ShareSDK: only the component type, which the game keeps a reference to.
using UnityEngine;

namespace cn.sharesdk.unity3d
{
    public class ShareSDK : MonoBehaviour
    {
    }
}
