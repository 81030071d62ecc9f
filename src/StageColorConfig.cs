/*
 * Asset holding a list of color sets, each giving background, light, two line point colors and a
 * tap sprite.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu (menuName = "StageColorConfig")]
public class StageColorConfig : ScriptableObject
{
	[System.Serializable]
	public struct Data
	{
		public Color background;
		public Color light;
		public Color lineComboPointColor;
		public Color lineNormalPointColor;

		public Sprite NowTapBG;
	}

	public List<Data> dataList;
}
