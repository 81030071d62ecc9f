/*
 * Places the main camera in each late update. With a target, y follows the target and x is taken
 * from the pathPoints polyline, which must be sorted by ascending y; without a target, y climbs at
 * moveSpeed and x stays 0.
 */
using UnityEngine;

public class StageCameraAI : MonoBehaviour
{
	public Vector2[] pathPoints;
	private Transform cameraTransfom;

	public StageController target;

	public float y;
	public float moveSpeed;
	private void OnEnable () 
	{
		cameraTransfom = Camera.main.transform;
	}
	private void LateUpdate ()
	{
		float y = 0;
		float x = 0;
		if (target)
		{
			y = target.position.y;
			x = target.position.x;
			// Finds the segment whose lower end is at or below y: points (0,0) and (2,10) with y 5
			// give x 1. Lerp clamps, so above the top point x stays at the last point's x, and
			// below the first point x keeps the target's x.
			for (int i = pathPoints.Length - 2; i > -1; i--)
			{
				if (pathPoints[i].y <= y)
				{
					x = Mathf.Lerp (pathPoints[i].x, pathPoints[i + 1].x, (y - pathPoints[i].y) / (pathPoints[i + 1].y - pathPoints[i].y));
					break;
				}
			}
		}
		else 
		{
			this.y += moveSpeed * Time.deltaTime;
			y = this.y;
			for (int i = pathPoints.Length - 2; i > -1; i--)
			{
				if (pathPoints[i].y <= y)
				{
					break;
				}
			}
		}
		cameraTransfom.position = new Vector3 (x, y, cameraTransfom.position.z);

	}
}
