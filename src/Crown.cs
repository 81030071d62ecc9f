/*
 * A collectible crown. Once the StageController comes within radius r, it tells the stage manager
 * and hides itself. Change switches whether it can be collected and swaps between two sprites
 * shared by all crowns.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class Crown : MonoBehaviour
{
    private SpriteRenderer sr;

    public float r = 0.2f;

    private float sqrR = 0.09f;

    public bool canEat = true;

    private static Sprite defaultSpr;
    private static Sprite disableSpr;

    [HideInInspector]
    public StageController sc;

    private void Start()
    {
        if(defaultSpr == null)
        {
            defaultSpr = Facade.Instance.GetSprite("spr_stageCrown");
        }
        if(disableSpr == null)
        {
            disableSpr = Facade.Instance.GetSprite("spr_stageCrownDisabled");
        }

        sr = GetComponent<SpriteRenderer>();
        // The squared distance is compared with r squared, so no square root is needed; r 0.2
        // gives 0.04.
        sqrR = r * r;
    }

    public void Change(bool eatable)
    {
        canEat = eatable;
        sr.sprite = eatable ? defaultSpr : disableSpr;
    }

    private void Update()
    {
        if (canEat && Vector2.SqrMagnitude(sc.transform.position - transform.position) < sqrR)
        {
            sc.stageManager.GetCrown();
            gameObject.SetActive(false);
        }
    }
}
