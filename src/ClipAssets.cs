/*
 * Asset that looks up audio clips by name. Clips added at runtime are checked first, then the
 * serialized list, where the first clip with a matching name wins, and null is returned if neither
 * has it.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Events;

[CreateAssetMenu(menuName = "ClipAssets")]
public class ClipAssets : ScriptableObject
{
    public List<AudioClip> list = new List<AudioClip>();
    /// <summary>
    /// Runtime clips are never saved into the asset.
    /// </summary>
    [System.NonSerialized]
    Dictionary<string, AudioClip> netClipDict = new Dictionary<string, AudioClip>();
    public void AddClip(string clipName, AudioClip clip)
    {
        // Dictionary.Add throws if the name has already been added.
        netClipDict.Add(clipName, clip);
    }
    public AudioClip GetClip(string clipName)
    {
        AudioClip ac = null;
        if (!netClipDict.TryGetValue(clipName, out ac))
        {
            foreach(AudioClip c in list)
            {
                if(c.name == clipName)
                {
                    ac = c;
                    break;
                }
            }
        }
        return ac;
    }
}
