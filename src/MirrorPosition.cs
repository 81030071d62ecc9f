/*
 * Each frame, after updates have run, places this object at the target's position reflected across
 * the vertical line x = xpoint, keeping y and z; e.g. with xpoint 2 and a target at x 5, this
 * object goes to x -1.
 */
using UnityEngine;

public class MirrorPosition : MonoBehaviour
{
    #region 相关字段
    public float xpoint;
    public Transform target;
    #endregion

    private void LateUpdate()
    {
        Vector3 targetPos = target.position;
        targetPos.x = xpoint + (xpoint - targetPos.x);
        transform.position = targetPos;
    }
}
