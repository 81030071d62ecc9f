/*
 * Each frame, sets the columns, cell size and spacing of the attached grid layout from the number
 * of child objects.
 */
using UnityEngine;

public class GridManager : MonoBehaviour
{

	// Start is called before the first frame update
	void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
		// Even counts, zero included, give two columns of 300 by 300 cells.
		if (gameObject.transform.childCount % 2 == 0)
		{
			gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>().constraintCount = 2;
			gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>().cellSize = new Vector2(300, 300);
			gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>().spacing = new Vector2(120, 120);
		}
		// Odd counts of three or more give three columns of 200 cells; a single child matches
		// neither branch, so the layout keeps its previous values.
		if (gameObject.transform.childCount >= 3 && gameObject.transform.childCount % 2 != 0)
		{
			gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>().constraintCount = 3;
			gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>().cellSize = new Vector2(200, 200);
			gameObject.GetComponent<UnityEngine.UI.GridLayoutGroup>().spacing = new Vector2(40, 120);
		}
	}
}
