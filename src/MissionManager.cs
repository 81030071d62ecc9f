using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Mission panel of the stage menu: one row per mission showing its saved progress, updated when
/// Facade raises a mission's progress.
/// </summary>
public class MissionManager : MonoBehaviour
{
    [Serializable]
    public class MissionRow
    {
        /// <summary>
        /// One of MissionNameConst.
        /// </summary>
        public string missionName = MissionNameConst.LoginReward;
        public Text prossageText;
    }

    [SerializeField]
    private MissionRow[] missionRows;

    public void Init(PlayerData playerData)
    {
        foreach (MissionRow row in missionRows)
        {
            row.prossageText.text = playerData.GetMissionProssage(row.missionName).ToString();
        }
    }

    public void ProssageUP(string missionName, int value)
    {
        foreach (MissionRow row in missionRows)
        {
            if (row.missionName == missionName)
            {
                row.prossageText.text = value.ToString();
            }
        }
    }
}
