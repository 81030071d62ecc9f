/*
 * Fades a SpriteRenderer between two set colors and scales it between two sizes over a set time,
 * passing progress to changeColorAction. PlayAnim resets the animation and shows the object.
 * Update then lerps each frame; once the time has passed, it hides the object and reports 1.
 */
using UnityEngine;

public class ColorTransitionAnim : MonoBehaviour
{
	public float time;
	private float timeCount;
	public Color startColor;
	public Color finishColor;
	public Vector3 startSize;
	public Vector3 finishSize;
	public bool playing;

	public System.Action<int, int, float> changeColorAction;

	private SpriteRenderer sr;

	private int m_startIndex;
	private int m_targetIndex;

	private void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
	}

	public void PlayAnim(int startIndex, int targetIndex)
	{
		playing = true;
		timeCount = 0;

		m_startIndex = startIndex;
		m_targetIndex = targetIndex;

		gameObject.SetActive(true);

		this.transform.localScale = startSize;
		sr.color = startColor;
	}

	private void Update()
	{
		if (!playing)
		{
			return;
		}

		timeCount += Time.deltaTime;

		// changeColorAction is called without a null check, so it must be assigned before
		// PlayAnim.
		if (timeCount > time)
		{
			gameObject.SetActive(false);
			changeColorAction(m_startIndex, m_targetIndex, 1f);
			playing = false;
		}
		else
		{
			// t grows from 0 toward 1; for example, time 0.5 and timeCount 0.25 give t 0.5.
			float t = timeCount / time;

			sr.color = Color.Lerp(startColor, finishColor, t);
			transform.localScale = Vector3.Lerp(startSize, finishSize, t);

			changeColorAction(m_startIndex, m_targetIndex, t);
		}
	}
}
