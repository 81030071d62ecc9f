/*
 * Circular point whose position and squared radius are cached in Awake, drawn as a translucent
 * green sphere in the Scene view.
 */
using UnityEngine;

public class SnakeBeatPoint : MonoBehaviour {
    public float sqrR;
    public float r = 0.875f;

    public Vector2 position;
    public bool flag;
    [HideInInspector]
    public SpriteRenderer sr;

    private void Awake()
    {
        // z is dropped, and later movement of the transform is not reflected here.
        position = transform.position;
        flag = false;
        // The default r of 0.875 gives sqrR 0.765625.
        sqrR = r*r;
        sr = GetComponent<SpriteRenderer>();
    }

    private void OnDrawGizmos()
    {
        var gizmoColor = Color.green;
        gizmoColor.a = 0.3f;
        Gizmos.color = gizmoColor;
        Gizmos.DrawSphere(transform.position,r);
    }

}
