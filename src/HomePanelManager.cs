/*
 * Sets Dotlines' height from the vector's y: y 0 gives 21.8, y 1 gives 2.8.
 */
using UnityEngine;

public class HomePanelManager : MonoBehaviour
{
	public RectTransform StageList;

	public GameObject Dotlines;

	public void OnValueChange(Vector2 UpOrDown)
	{
		Dotlines.transform.position = new Vector3(0f, 21.8f - UpOrDown.y * 19f);
	}
}
