using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pause overlay of the stage; Facade shows it and writes the stage progress, e.g. "42%".
/// </summary>
public class PausePanel : MonoBehaviour
{
    public Text progressText;
}
