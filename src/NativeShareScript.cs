using UnityEngine;

/// <summary>
/// Holds the text to share; the game over panel sets it to the high score or invitation message.
/// </summary>
public class NativeShareScript : MonoBehaviour
{
    public string shareText;
}
