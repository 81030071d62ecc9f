/*
 * A collectible diamond that builds its own sprite child when it starts. Each LateUpdate, once the
 * StageController position is within r, it notifies Facade and hides itself.
 */
using UnityEngine;
using UnityEngine.U2D;

public class Diamond : MonoBehaviour
{
	[HideInInspector]
	public StageController sc;

	public float r = 0.3f;

	private float sqrR = 0.09f;

	private void Awake()
	{
		// r is squared once so LateUpdate can compare squared distances; r 0.3 gives 0.09.
		sqrR = r * r;
	}

	// Use this for initialization
	void Start()
	{
		GameObject gameob = new GameObject("Image");
		gameob.transform.SetParent(transform, false);

		var sr = gameob.AddComponent<SpriteRenderer>();

		sr.sprite = Facade.Instance.GetSprite("spr_StageDiamond");
		sr.sortingOrder = 1;

		if (sc is SnakeStageController)
		{
			// In SnakeStageController stages, the image is offset upward from the diamond's
			// position.
			gameob.transform.localPosition = new Vector2(-0.008f, 0.38f);
		}
	}

	void LateUpdate()
	{
		Vector2 pos = transform.position;

		if (Vector2.SqrMagnitude(sc.position - pos) < sqrR)
		{
			Facade.Instance.OnEatDiamond();
			gameObject.SetActive(false);
		}
	}
}
