using UnityEngine;

/// <summary>
/// Turns the CD image while enabled; Facade enables it while a song preview plays.
/// </summary>
public class CDRotate : MonoBehaviour
{
    /// <summary>
    /// Degrees per second around z; negative turns clockwise.
    /// </summary>
    [SerializeField]
    private float speed = -90f;

    private void Update()
    {
        Vector3 angles = transform.localEulerAngles;
        transform.localEulerAngles = new Vector3(angles.x, angles.y, angles.z + speed * Time.deltaTime);
    }
}
