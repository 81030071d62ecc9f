using System.Reflection;
using UnityEngine;
using UnityEngine.StandIn;

/// <summary>
/// Small playable stages, registered as the scene "Stage_&lt;id&gt;" (engine scenes are not written).
/// As a scene load deserializes before it wakes, the objects are built inactive, their fields set
/// (private serialized ones by reflection), then activated.
/// BreakLine: the player climbs 5 units a second from (1.38, 0), on the centre line x = 0 stand beat
/// points 2 high centred at y = 3, 7, 11, 15, 19, 23 (the last ends the stage); crowns at (-1.38, 6)
/// and (1.38, 10), 5 diamonds on the way; revive points at y 0.5 and 10.4. Variants: the points at
/// 7 and 11 as one BeatPointGroup, or no beat points (and no parent for them) at all.
/// </summary>
static class StageFixture
{
    public const float Side = 1.38f;
    public static readonly float[] Points = { 3, 7, 11, 15, 19, 23 };
    static readonly Vector2[] Gems = { new Vector2(Side, 1), new Vector2(Side, 2), new Vector2(-Side, 14), new Vector2(Side, 18), new Vector2(-Side, 22) };

    public static void BreakLine(int id, bool grouped = false, bool points = true)
    {
        Player.RegisterScene("Stage_" + id, () => BuildBreakLine(grouped, points));
    }

    static void BuildBreakLine(bool grouped, bool points)
    {
        GameObject root = new GameObject("Stage");
        root.SetActive(false);
        BreakLineStageController line = Child(root, "Line", 0, 0).AddComponent<BreakLineStageController>();
        line.finalController = true;
        line.position = new Vector2(Side, 0);
        line.turnXPath = new AnimationCurve();
        Set(line.turnXPath, "keys", new[] { new Vector2(0, 0), new Vector2(1, 1) });
        line.beatPointsParent = points ? Child(root, "BeatPoints", 0, 0).transform : null;
        GameObject group = null;
        foreach (float y in points ? Points : new float[0])
        {
            if (grouped && y == Points[1])
            {
                group = Child(line.beatPointsParent.gameObject, "BeatPointGroup", 0, 0);
                group.AddComponent<BeatPointGroup>();
            }
            bool inGroup = grouped && (y == Points[1] || y == Points[2]);
            BeatPoint point = Child(inGroup ? group : line.beatPointsParent.gameObject, "BeatPoint", 0, y).AddComponent<BeatPoint>();
            point.gameObject.layer = Layer("LineStage");
            point.gameObject.AddComponent<SpriteRenderer>();
            point.gameObject.AddComponent<EdgeCollider2D>();
            Child(point.gameObject, "Line", 0, 0).AddComponent<SpriteRenderer>().size = new Vector2(0.1f, 2);
            point.SyncCollider();
        }
        line.crowns = new[] { Child(root, "Crown", -Side, 6).AddComponent<Crown>(), Child(root, "Crown", Side, 10).AddComponent<Crown>() };
        line.diamonds = new Diamond[Gems.Length];
        for (int i = 0; i < Gems.Length; i++)
        {
            line.diamonds[i] = Child(root, "Diamond", Gems[i].x, Gems[i].y).AddComponent<Diamond>();
        }
        line.revivePosition = new[] { new Vector2(Side, 0.5f), new Vector2(Side, 10.4f) };
        line.reviveTimePoints = new[] { 0.1f, 2.08f };
        line.reviveDir = new[] { 1, 1 };
        line.reviveMoveType = new[] { BreakLineStageController.MoveType.Up, BreakLineStageController.MoveType.Up };
        line.revivePathTimeCount = new float[2];
        Manager(root, line);
    }

    /// <summary>
    /// Jump: the cube (0.32 wide) runs up the ground x = 0 from (-0.16, 0) at 3.664 a second; a jump
    /// from y 3.1 to 3.5 scores and clears the spike (death layer 10) across x -0.3..0 at y = 4; the
    /// same spike stands at y = 8.
    /// </summary>
    public static void Jump(int id)
    {
        Player.RegisterScene("Stage_" + id, () =>
        {
            GameObject root = new GameObject("Stage");
            root.SetActive(false);
            JumpStageController jump = Child(root, "Jump", 0, 0).AddComponent<JumpStageController>();
            jump.position = new Vector2(-0.16f, 0);
            jump.size = new Vector2(0.32f, 0.32f);
            jump.gravityDir = new Vector2(1, 0);
            jump.raycastLayerMask = 1 | 1 << jump.deathLayer;
            Edge(root, "Ground", 0, new Vector2(0, -1), new Vector2(0, 12));
            Edge(root, "Spike", jump.deathLayer, new Vector2(-0.3f, 4), new Vector2(0, 4));
            Edge(root, "Spike", jump.deathLayer, new Vector2(-0.3f, 8), new Vector2(0, 8));
            jump.points = new System.Collections.Generic.List<JumpBeatPoint> { new JumpBeatPoint { l = 3.1f, r = 3.5f, go = Child(root, "Point", -0.16f, 3.3f) } };
            Manager(root, jump);
        });
    }

    /// <summary>
    /// Snake: from (0, 0) at 45 degrees (up-left), 4 a second, between walls x = -1.5 and 1.5 (layer
    /// SnakeStage); a tap turns; path points at (-1, 1), (1, 3), (-1, 5), the last ends the stage.
    /// With revive, a revive point at the second path point (time 1), heading up-left again.
    /// </summary>
    public static void Snake(int id, bool revive = false)
    {
        Player.RegisterScene("Stage_" + id, () =>
        {
            GameObject root = new GameObject("Stage");
            root.SetActive(false);
            SnakeStageController snake = Child(root, "Snake", 0, 0).AddComponent<SnakeStageController>();
            snake.finalController = true;
            snake.angle = 45;
            snake.moveSpeed = 4;
            snake.clipLen = 10;
            snake.cameraOffset = new Vector3(0, 0, -10);
            Edge(root, "Wall", Layer("SnakeStage"), new Vector2(-1.5f, -1), new Vector2(-1.5f, 12));
            Edge(root, "Wall", Layer("SnakeStage"), new Vector2(1.5f, -1), new Vector2(1.5f, 12));
            snake.pathPoints = new SnakeBeatPoint[3];
            for (int i = 0; i < 3; i++)
            {
                GameObject point = Child(root, "PathPoint", i % 2 == 0 ? -1 : 1, 1 + 2 * i);
                point.AddComponent<SpriteRenderer>();
                snake.pathPoints[i] = point.AddComponent<SnakeBeatPoint>();
            }
            if (revive)
            {
                snake.revivePosition = new[] { new Vector2(1, 3) };
                snake.reviveTimePoints = new[] { 1f };
                snake.reviveAngle = new[] { 45 };
            }
            Manager(root, snake);
        });
    }

    static void Edge(GameObject root, string name, int layer, Vector2 a, Vector2 b)
    {
        GameObject edge = Child(root, name, 0, 0);
        edge.layer = layer;
        edge.AddComponent<EdgeCollider2D>().points = new[] { a, b };
    }

    static void Manager(GameObject root, params StageController[] controllers)
    {
        foreach (StageController controller in controllers)
        {
            // Arrays a scene leaves unset deserialize empty.
            foreach (FieldInfo field in controller.GetType().GetFields())
            {
                if (field.FieldType.IsArray && field.GetValue(controller) == null)
                {
                    field.SetValue(controller, System.Array.CreateInstance(field.FieldType.GetElementType(), 0));
                }
            }
        }
        StageManager manager = Child(root, "StageManager", 0, 0).AddComponent<StageManager>();
        manager.controllers = controllers;
        manager.delayTime = 0.5f;
        root.SetActive(true);
    }

    static GameObject Child(GameObject parent, string name, float x, float y)
    {
        GameObject go = new GameObject(name);
        go.transform.SetParent(parent.transform, false);
        go.transform.localPosition = new Vector3(x, y, 0);
        return go;
    }

    static int Layer(string name)
    {
        int layer = 0;
        for (int mask = LayerMask.GetMask(name); mask > 1; mask >>= 1)
        {
            layer++;
        }
        return layer;
    }

    static void Set(object target, string field, object value)
    {
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
    }
}
