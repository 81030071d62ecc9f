/*
 * A single hit marker on the line stage. It tracks whether it has been finished, colours its two
 * sprite renderers, and grades where on its height a sprint hit it. The stage controller calls
 * IsMiss on each update and OnHitPoint when a sprint ray strikes the marker, and OnRevive restores
 * it. When the marker belongs to a BeatPointGroup, its finish flag and scoring go to the group
 * through HandleChildHitEvent, using the index set by Attach2Group.
 */
using UnityEngine;

public class BeatPoint : MonoBehaviour, IBeatPointFinder  {

    public SpriteRenderer sr;

    public SpriteRenderer srGlow;

    static public readonly Color finishColor = new Color(1f, 1f, 1f, 0.7f);

    float m_ly;

    public bool finish;

    public Color defaultColor;

    [SerializeField]
    int m_hitDir = 1;

    /// <summary>
    /// Counts as exactly one marker for IBeatPointFinder, matching FindBeatPoints below.
    /// </summary>
    public int pointCount { get {
            return 1;
        } }

    public int HitDir
    {
        get
        {
            return m_hitDir;
        }
        set
        {
            m_hitDir = value;
            // A value of 1 gives the default colour and any other value, such as the group's -1,
            // gives the combo colour. After a hit the controller multiplies its l_r by this, so -1
            // sends the player back the way it came.
            sr.color = value == 1 ? BeatPointConst.defaultColor : BeatPointConst.comboColor;
        }
    }

    //子节点属性
    public BeatPointGroup group { get; private set; }
    public int groupID { get; private set; }


	public void UpdateColor(StageColorConfig.Data data)
	{
        // Ungrouped markers take the normal line colour and grouped ones take the combo colour.
        sr.color = (group == null ? data.lineNormalPointColor : data.lineComboPointColor);
        if (finish)
        {
            srGlow.color = finishColor;
        }
	}

    [ContextMenu("SyncCollider")]
    public void SyncCollider()
    {
        sr = transform.GetChild(0).GetComponent<SpriteRenderer>();
        float ly = sr.size.y;
        EdgeCollider2D e2d = GetComponent<EdgeCollider2D>();
        // The edge runs vertically through the local origin for the child sprite's full height.
        // For example, a sprite 2 units tall gives the points (0,1) and (0,-1).
        e2d.points = new Vector2[2] { new Vector2(0f, ly / 2f), new Vector2(0f, ly / -2f) };
    }

    void Awake()
    {
        // m_ly is the height that both IsMiss and the hit grading in OnHitPoint measure against.
        m_ly = sr.bounds.size.y;
        defaultColor = Color.white;
        srGlow = GetComponent<SpriteRenderer>();
        srGlow.color = defaultColor;
        sr = transform.GetChild(0).GetComponent<SpriteRenderer>();
    }

    public void OnRevive()
    {
        finish = false;
        srGlow.color = defaultColor;
        sr.enabled = true;
        if(group != null)
        {
            group.OnRevive();
        }
    }

    public void Attach2Group(BeatPointGroup group, int id)
    {
        this.group = group;
        this.groupID = id;
    }

    public bool IsMiss(BreakLineStageController blsc, float y)
    {
        // The marker is missed once the player's y rises past its top edge (centre plus half the
        // height) while it is still unfinished.
        return (y > (transform.position.y + m_ly * .5f)) && (!finish);
    }

    public BeatPoint[] FindBeatPoints()
    {
        return new BeatPoint[]{this};
    }

    //返回boolean表示是否成功得分
    public bool OnHitPoint(BreakLineStageController blsc, float y)
    {
        bool lastFinish = finish;
        Color lineColor = sr.color;
        srGlow.color = finishColor;
        sr.enabled = false;

        //计算评分区间
        float minY = transform.position.y - m_ly * .5f;
        // hitFraction is 0 at the bottom edge and 1 at the top. Example: with height 2, centre 5
        // and a hit at y 5.3, it is (5.3 - 4) / 2 = 0.65, which falls in the 8-point NOT_BAD band.
        float hitFraction = (y - minY) / m_ly;
        int score = 0;
        ScoreHintType shType = ScoreHintType.NORMAL;
        // The bands are symmetric about the centre: 0.4–0.6 scores 10, and each further 0.1
        // outward scores 8, 6 and 4, with 2 outside 0.1–0.9. Only the perfect band asks for a
        // higher combo, and every other band resets the combo to 0.
        if (hitFraction >= 0.4f && hitFraction <= 0.6f )
        {
            score = 10;
            shType = ScoreHintType.PERFECT;
            Facade.Instance.UpdateStageCombo(blsc.stageManager.combo + 1);
        }else if (hitFraction > 0.6f && hitFraction <= 0.7f || hitFraction < 0.4f && hitFraction >= 0.3f )
        {
            score = 8;
            shType = ScoreHintType.NOT_BAD;
            Facade.Instance.UpdateStageCombo(0);
        }
        else if (hitFraction > 0.7f && hitFraction <= 0.8f || hitFraction < 0.3f && hitFraction >= 0.2f )
        {
            score = 6;
            Facade.Instance.UpdateStageCombo( 0);
        }
        else if (hitFraction > 0.8f && hitFraction <= 0.9f || hitFraction < 0.2f && hitFraction >= 0.1f)
        {
            score = 4;
            Facade.Instance.UpdateStageCombo(0);
        }
        else
        {
            score = 2;
            Facade.Instance.UpdateStageCombo(0);
        }

        // The controller's expected index advances only while this marker is still unfinished, so
        // a repeated hit does not skip the next marker.
        if (!finish)
        {
            ++blsc.beatPointIndex;
        }

        if (group == null)
        {
            finish = true;
            if (lastFinish)
            {
                // A repeated hit on a finished ungrouped marker returns false with no score,
                // although the glow and hidden sprite above still apply.
                return false;
            }
            // The combo bonus adds 2 × (combo - 1), and the multiplier is capped at 20 once combo
            // exceeds 20. Example: a perfect hit at combo 5 gives 10 + 2 × 4 = 18, and at combo 25
            // gives 10 + 40 = 50.
            score = (blsc.stageManager.combo == 0) ? score : (score + 2 * (blsc.stageManager.combo > 20 ? 20 : blsc.stageManager.combo - 1));
            blsc.ScoreUp(score, new Vector3(blsc.xOffset - blsc.l_r * blsc.pathLenX * .8f, y + 0.3f, 0f),
                         Quaternion.Euler(0f, 0f, -4f*blsc.l_r), shType);

            if (shType == ScoreHintType.PERFECT)
            {
                if (Facade.Instance)
                {
                    Facade.Instance.PlayLineStageHitLineEffectPerfect(blsc.position, lineColor);
                }
            }
            else
            {
                Facade.Instance.PlayLineStageHitLineEffect(blsc.position, blsc.l_r, lineColor);
            }
            
            return true;
        }
        else
        {
            // A grouped marker leaves its finish flag and scoring to its group and only plays the
            // hit effect.
            Facade.Instance.PlayLineStageHitLineEffect(blsc.position, blsc.l_r, lineColor);
            // This returns true only when this hit completes the whole group.
            return group.HandleChildHitEvent(blsc, score, groupID);
        }
    }
}
