/*
 * Creates and owns the object pools for hit, score, hint and explosion effects and for audio
 * sources. Each pool is built from a prefab loaded by name and parented under this transform. The
 * audio source pool is ready in Awake, but the other seven are set up by a coroutine one frame
 * after Start. They are null during that first frame, so any caller touching them earlier gets a
 * null reference.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PoolManager : MonoBehaviour {
    public MonoObjectPool<HitLineEffect> hitLinePrefectEffectPool { get; private set; }
    public MonoObjectPool<HitLineEffect> hitLineEffectPool { get; private set; }
    public MonoObjectPool<GotScoreHit> gotScoreHitPool { get; private set; }
    public MonoObjectPool<ScaleAndColorAnim> snakeTouchAnimPool { get; private set; }

    public MonoObjectPool<PerfectHint> perfectHintPool { get; private set; }
    public MonoObjectPool<ScaleAndColorAnim> goodHintPool { get; private set; }

    public MonoObjectPool<LineStageBoomEffect> lineStageBoomPool { get; private set; }
    public MonoObjectPool<AudioSourcePoolAble> audioSourcePool { get; private set; }

    /// <summary>
    /// Public, so it can be called again later. A repeat call recycles all audio sources back into
    /// the existing pool rather than creating a new one.
    /// </summary>
    public void Awake()
    {
        if (audioSourcePool != null)
        {
            audioSourcePool.RecycleAll();
        }
        else
        {
            audioSourcePool = new MonoObjectPool<AudioSourcePoolAble>(
               Facade.Instance.ResourcesLoad<GameObject>("pfb_AudioSourcePoolAble"), transform, 1);
        }
    }

    void Start () {
        StartCoroutine(TaskInit());
	}

    IEnumerator TaskInit()
    {
        // Waits one frame before building the effect pools, which is why they are still null right
        // after Start.
        yield return null;

        // Every block below follows the same rule: recycle the pool if it already exists,
        // otherwise load the prefab and create it. The third argument varies per pool (5, 2 or 1).
        if (hitLinePrefectEffectPool != null)
        {
            hitLinePrefectEffectPool.RecycleAll();
        }
        else
        {
            hitLinePrefectEffectPool = new MonoObjectPool<HitLineEffect>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_HitLinePrefectEffect"), transform, 5);
        }
        if (hitLineEffectPool != null)
        {
            hitLineEffectPool.RecycleAll();
        }
        else
        {
            hitLineEffectPool = new MonoObjectPool<HitLineEffect>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_HitLineEffect"), transform, 5);
        }
        if (gotScoreHitPool != null)
        {
            gotScoreHitPool.RecycleAll();
        }
        else
        {
            gotScoreHitPool = new MonoObjectPool<GotScoreHit>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_GotScoreHit"), transform, 5);
        }
        if (snakeTouchAnimPool != null)
        {
            snakeTouchAnimPool.RecycleAll();
        }
        else
        {
            // The touch animation and the good hint share the ScaleAndColorAnim type but come from
            // separate prefabs and pools. The two HitLineEffect pools above are split the same
            // way.
            snakeTouchAnimPool = new MonoObjectPool<ScaleAndColorAnim>(
                Facade.Instance.ResourcesLoad<GameObject>("pfb_SnakeTouchAnim"), transform, 5);
        }

        if (perfectHintPool != null)
        {
            perfectHintPool.RecycleAll();
        }
        else
        {
            perfectHintPool = new MonoObjectPool<PerfectHint>(
               Facade.Instance.ResourcesLoad<GameObject>("pfb_perfectHint"), transform, 2);
        }
        if (goodHintPool != null)
        {
            goodHintPool.RecycleAll();
        }
        else
        {
            goodHintPool = new MonoObjectPool<ScaleAndColorAnim>(
               Facade.Instance.ResourcesLoad<GameObject>("pfb_goodHint"), transform, 2);
        }

        if (lineStageBoomPool != null)
        {
            lineStageBoomPool.RecycleAll();
        }
        else
        {
            lineStageBoomPool = new MonoObjectPool<LineStageBoomEffect>(
               Facade.Instance.ResourcesLoad<GameObject>("pfb_LineStageBoomEffect"), transform, 1);
        }
    }
}
