/*
 * Hides its particle object at start when the store panel is active, otherwise shows it.
 */
using UnityEngine;

[RequireComponent(typeof(ParticleSystem))]
public class PasystemManger : MonoBehaviour
{
	private void Start()
	{
		if (Facade.Instance.StorePanelActive())
		{
			base.gameObject.SetActive(value: false);
		}
		else
		{
			base.gameObject.SetActive(value: true);
		}
	}
}
