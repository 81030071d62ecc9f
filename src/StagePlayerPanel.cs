/*
 * Shows stage progress as a percentage. The text starts at 0% in Awake, and UpdateProgress
 * rewrites it only when the value differs from the last one it stored.
 */
using UnityEngine;
using UnityEngine.UI;

public class StagePlayerPanel : MonoBehaviour
{
    [SerializeField] Text progressText;
    public Text scoreText;
    public ScoreAnim scoreAnim;
    int cacheProgress;

    public void UpdateProgress(int progress)
    {
        if (cacheProgress != progress)
        {
            cacheProgress = progress;
            progressText.text = cacheProgress + "%";
        }
    }

    void Awake()
    {
        progressText.text = 0 + "%";
    }
}
