using UnityEngine;

/// <summary>
/// Pooled PERFECT hint with the combo count; it recycles itself once time seconds have passed.
/// </summary>
public class PerfectHint : MonoObjectPoolAble
{
    public TextMesh textMesh;

    public float time = 1f;

    float timeCount;

    /// <summary>
    /// The combo is shown only from 2 upwards, e.g. "PERFECT x3".
    /// </summary>
    public void PlayAnim(Vector3 position, Quaternion rotation, int combo)
    {
        timeCount = 0f;
        textMesh.text = combo > 1 ? "PERFECT x" + combo : "PERFECT";
        transform.position = position;
        transform.rotation = rotation;
    }

    private void Update()
    {
        timeCount += Time.deltaTime;
        if (timeCount > time)
        {
            Recycle();
        }
    }
}
