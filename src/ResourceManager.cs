using UnityEngine;
using UnityEngine.U2D;

public class ResourceManager : MonoBehaviour
{
    private SpriteAtlas spriteAtlas;
    private void Awake()
    {
        // GetSprite relies on Awake having run first; until then spriteAtlas is null.
        spriteAtlas = Resources.Load<SpriteAtlas>("MySpriteAtlas");
    }
    public Sprite GetSprite(string key)
    {
        Sprite sprite = spriteAtlas.GetSprite(key);
        // An unknown key only logs an error; null is still returned, so callers must check.
        if (sprite == null)
        {
            Debug.LogError("没从图集找到 " + key);
        }
        return sprite;
    }
}
