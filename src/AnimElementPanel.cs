/*
 * Builds reward-collection animations. A count of diamonds, revives or energy is carried by four
 * pooled sprites that burst out from a start point, fly to a target point and bump the target's
 * scale. Each builder returns an ActionQueue node with four chains attached, and each chain runs
 * disperse, then fly, then scale. The fly step's finish callback adds that sprite's share of the
 * count through Facade, recycles the sprite and plays a sound. The three builders differ only in
 * pool and Facade method, and they share the static offset, scale and delay tables, whose four
 * entries match the four sprites.
 */
using UnityEngine;
using UnityEngine.UI;

public class AnimElementPanel : MonoBehaviour {
    /// <summary>
    /// Offsets from the start point where the four sprites land after dispersing; z is zero.
    /// </summary>
    public static Vector3[] disperseOffset = new Vector3[] {
            new Vector3(53f, 53f),
            new Vector3(-50f, 40f),
            new Vector3(45f, -45f),
            new Vector3(-30f, -40f)
        };
    public static Vector3[] diamondSize = new Vector3[] {
            new Vector3(1.3f, 1.3f, 1f),
            new Vector3(1.1f, 1.1f, 1f),
            new Vector3(0.9f, 0.9f, 1f),
            new Vector3(1f, 1f, 1f)
        };
    /// <summary>
    /// Per-sprite fly delays, multiplied by 0.2 where used, which gives 0.02, 0.06, 0.05 and 0.08.
    /// </summary>
    public static float[] flyMove2PlayerItemDelay = new float[]{
        0.1f,0.3f,0.25f,0.4f
    };

    public GameObjectPool flyDiamondPool;
    public Image heart4Deduct;

    public GameObjectPool flyHeartPool;
    public GameObjectPool flyRevivePool;
    /// <summary>
    /// Duration of the burst away from the start point; all three builders use it.
    /// </summary>
    public float flyDiamondDisperseTime;
    /// <summary>
    /// Distance per time unit for the fly step. The duration is distance divided by this value, so
    /// farther targets take longer.
    /// </summary>
    public float flyDiamondMoveSpeed;
    public AnimationCurve diamondAnimCurve;

    void Awake()
    {
        // Facade.Instance must exist before this Awake, because every prefab is loaded through it;
        // pooled objects are parented under this panel.
        flyDiamondPool = new GameObjectPool(Facade.Instance.ResourcesLoad<GameObject>("pfb_flyDiamond"), this.transform);
        flyHeartPool = new GameObjectPool(Facade.Instance.ResourcesLoad<GameObject>("pfb_flyEnergy"), this.transform);
        flyRevivePool = new GameObjectPool(Facade.Instance.ResourcesLoad<GameObject>("pfb_flyRevive"), this.transform);
        heart4Deduct = Instantiate(Facade.Instance.ResourcesLoad<Image>("pfb_Heart4Deduct"), this.transform);
    }

    public ActionQueue.Node GetFlyDiamondNode(Vector3 targetPos, Vector3 startPos, int diamondCount,Transform targetTransf)
    {
        // Splits the count so the shares add up to it, with the remainder on the last sprite: 22
        // gives 5, 5, 5 and 7, and 3 gives 0, 0, 0 and 3.
        int remainder = diamondCount % 4;
        int[] rewardCountArray = new int[4] { diamondCount / 4, diamondCount / 4, diamondCount / 4, diamondCount/4 + remainder };

        var retNode = new ActionQueue.Node();

        for (int i = 0; i != 4; i++)
        {
            var flyDiamond = flyDiamondPool.AllocateDontActive();
            flyDiamond.transform.localScale = diamondSize[i];

            var disperse = new MoveAction();
            var disperse_s = startPos;
            var disperse_e = startPos + disperseOffset[i];
            disperse.Init(flyDiamond.transform, flyDiamondDisperseTime, disperse_s, disperse_e, useLocalPosition: false);
            var disperseNode = new ActionQueue.Node();
            disperseNode.PushAction(disperse.Update);
            retNode.Attacth2SelfNextNode(disperseNode);

            var flyAction = new MoveAction();
            // Example: a 500-unit gap at speed 1000 gives a fly duration of 0.5.
            var t = Vector3.Distance(disperse_e, targetPos) / flyDiamondMoveSpeed;
            // Copied into a local declared inside the loop so that each finish callback adds its
            // own share, not the value of the shared loop variable.
            int gotRewardCount = rewardCountArray[i]; 
            flyAction.Init(flyDiamond.transform, t, disperse_e, targetPos, useLocalPosition: false, onFinished: () =>
            {
                // The count is credited only when this sprite arrives, so totals rise in four
                // steps rather than all at once.
                Facade.Instance.DiamondUP(gotRewardCount);
                flyDiamondPool.Recycle(flyDiamond);
                Facade.Instance.PlaySound("ManyDiamond");
            }, delay: flyMove2PlayerItemDelay[i] * 0.2f);
            var flyNode = new ActionQueue.Node();
            flyNode.PushAction(flyAction.Update);
            disperseNode.Attacth2SelfNextNode(flyNode);

            var jumpAction = new ScaleAction();
            // A 0.15 scale pulse on the target, using diamondAnimCurve for both curve arguments,
            // follows each arrival.
            jumpAction.Init(0.15f, diamondAnimCurve, diamondAnimCurve, null, targetTransf);
            flyNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(jumpAction.Update));

        }
        return retNode;
    }


    /// <summary>
    /// Same as GetFlyDiamondNode for revives: ReviveUP is called.
    /// </summary>
    public ActionQueue.Node GetFlyReviveNode(Vector3 targetPos, Vector3 startPos, int reviveCount, Transform targetTransf)
    {
        int remainder = reviveCount % 4;
        // Same split as for diamonds: 9 revives give 2, 2, 2 and 3.
        int[] rewardCountArray = new int[4] { reviveCount / 4, reviveCount / 4, reviveCount / 4, reviveCount / 4 + remainder };

        var retNode = new ActionQueue.Node();

        for (int i = 0; i != 4; i++)
        {
            var flyRevive = flyRevivePool.AllocateDontActive();
            // Revive and energy sprites reuse the diamond scale table and disperse timing.
            flyRevive.transform.localScale = diamondSize[i];

            var disperse = new MoveAction();
            var disperse_s = startPos;
            var disperse_e = startPos + disperseOffset[i];
            disperse.Init(flyRevive.transform, flyDiamondDisperseTime, disperse_s, disperse_e, useLocalPosition: false);
            var disperseNode = new ActionQueue.Node();
            disperseNode.PushAction(disperse.Update);
            retNode.Attacth2SelfNextNode(disperseNode);

            var flyAction = new MoveAction();
            var t = Vector3.Distance(disperse_e, targetPos) / flyDiamondMoveSpeed;
            int gotRewardCount = rewardCountArray[i];
            flyAction.Init(flyRevive.transform, t, disperse_e, targetPos, useLocalPosition: false, onFinished: () =>
            {
                Facade.Instance.ReviveUP(gotRewardCount);
                flyRevivePool.Recycle(flyRevive);
                Facade.Instance.PlaySound("ManyDiamond");
            }, delay: flyMove2PlayerItemDelay[i] * 0.2f);
            var flyNode = new ActionQueue.Node();
            flyNode.PushAction(flyAction.Update);
            disperseNode.Attacth2SelfNextNode(flyNode);

            var jumpAction = new ScaleAction();
            jumpAction.Init(0.15f, diamondAnimCurve, diamondAnimCurve, null, targetTransf);
            flyNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(jumpAction.Update));

        }
        return retNode;
    }

    /// <summary>
    /// Same as GetFlyDiamondNode for energy: EnergyUP is called.
    /// </summary>
    public ActionQueue.Node GetFlyEnergyNode(Vector3 targetPos, Vector3 startPos, int energyCount, Transform targetTransf)
    {
        int remainder = energyCount % 4;
        // Same split again: 6 energy gives 1, 1, 1 and 3.
        int[] rewardCountArray = new int[4] { energyCount / 4, energyCount / 4, energyCount / 4, energyCount / 4 + remainder };

        var retNode = new ActionQueue.Node();

        for (int i = 0; i != 4; i++)
        {
            var flyHeart = flyHeartPool.AllocateDontActive();
            flyHeart.transform.localScale = diamondSize[i];

            var disperse = new MoveAction();
            var disperse_s = startPos;
            var disperse_e = startPos + disperseOffset[i];
            disperse.Init(flyHeart.transform, flyDiamondDisperseTime, disperse_s, disperse_e, useLocalPosition: false);
            var disperseNode = new ActionQueue.Node();
            disperseNode.PushAction(disperse.Update);
            retNode.Attacth2SelfNextNode(disperseNode);

            var flyAction = new MoveAction();
            var t = Vector3.Distance(disperse_e, targetPos) / flyDiamondMoveSpeed;
            int gotRewardCount = rewardCountArray[i];
            flyAction.Init(flyHeart.transform, t, disperse_e, targetPos, useLocalPosition: false, onFinished: () =>
            {
                // Energy is credited per arriving sprite, as diamonds and revives are.
                Facade.Instance.EnergyUP(gotRewardCount);
                flyHeartPool.Recycle(flyHeart);
                Facade.Instance.PlaySound("ManyDiamond");
            }, delay: flyMove2PlayerItemDelay[i] * 0.2f);
            var flyNode = new ActionQueue.Node();
            flyNode.PushAction(flyAction.Update);
            disperseNode.Attacth2SelfNextNode(flyNode);

            var jumpAction = new ScaleAction();
            jumpAction.Init(0.15f, diamondAnimCurve, diamondAnimCurve, null, targetTransf);
            flyNode.Attacth2SelfNextNode(new ActionQueue.Node().PushAction(jumpAction.Update));

        }
        return retNode;
    }



    
}
