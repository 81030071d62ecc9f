/*
 * Builds the stage list and an id lookup from the tab-separated "StageConfig" text asset loaded
 * through Facade. The first two lines are skipped, and each later line becomes a Stage filled by
 * column position. The indexer and the two unlock queries read these collections afterward, using
 * PlayerData for unlock state.
 */
using UnityEngine;
using System.Collections.Generic;

public class StageConfig
{
    //关卡管理
    public List<Stage> stageList;
    /// <summary>
    /// Add throws on a repeated id, so stage ids must be unique in the file.
    /// </summary>
    public Dictionary<int, Stage> stagedic = new Dictionary<int, Stage>();

    public StageConfig()
    {
        UnityEngine.Debug.Log("StageConfig 初始化");
        stageList = new List<Stage>();
        TextAsset ts = Facade.Instance.ResourcesLoad<TextAsset>("StageConfig");
        UnityEngine.Debug.Log(ts.text);
        // Trailing line breaks are dropped so that no empty last row reaches int.Parse.
        string[] lines = ts.text.TrimEnd('\r', '\n').Split('\n');
        for (int i = 0; i < lines.Length - 2; i++)
        {
            // Splitting on '\r' as well removes carriage returns from CRLF files and leaves an
            // empty last column.
            string[] columns = lines[i + 2].Split('\t', '\r');
            Stage stage = new Stage();
            stage.id = int.Parse(columns[0]);
            //sn序列号
            if (columns[1] == "-1")
            {
                // Listen start and end times come from columns 9 and 10 only when the serial is
                // "-1". Otherwise both stay 0.
                stage.Serialnumber = string.Empty;
                stage.StartListenTime = float.Parse(columns[9]);
                stage.EndListenTime = float.Parse(columns[10]);
            }
            else
            {
                stage.Serialnumber = columns[1];
            }

            //关卡名字
            stage.stageName = columns[2];
            //关卡还有一些音乐属性
            stage.author = columns[3];

            stage.diamondMaxNum = int.Parse(columns[4]);

            // An unlock value other than "0", "1" or "2" keeps the default Crown type with an
            // unlock count of 0.
            switch (columns[5])
            {
                case "0":
                    stage.unlockType = Stage.UnlockType.Crown;
                    stage.unlockCrownNum = int.Parse(columns[6]);
                    break;
                case "1":
                    stage.unlockType = Stage.UnlockType.Buy;
                    stage.unlockDiamondNum = int.Parse(columns[7]);
                    break;
                case "2":
                    stage.unlockType = Stage.UnlockType.Free;
                    break;
                default:
                    break;
            }
            stage.StartColor = int.Parse(columns[8]);
            // The sprite name is built from the id, so id 3 loads "spr_Stage_3".
            stage.stageimage = Facade.Instance.GetSprite("spr_Stage_" + stage.id);
            stage.lv = int.Parse(columns[11]);
            stage.clipName = columns[12];
            stageList.Add(stage);

            stagedic.Add(stage.id, stage);
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for an id that is not in the table.
    /// </summary>
    public Stage this[int value]
    {
        get
        {
            return stagedic[value];
        }
    }

    /// <summary>
    /// Adds up GetStageUnlocked for every stage in the list.
    /// </summary>
    public int UnlockCount(PlayerData playerData)
    {
        int value = 0;
        foreach (var v in stageList)
        {
            value += playerData.GetStageUnlocked(v.id.ToString());
        }
        return value;
    }

    /// <summary>
    /// Returns false at the first Buy stage whose unlock value is 0. It returns true when there are
    /// no Buy stages.
    /// </summary>
    public bool CheckUnlockAllDiamondsStage(PlayerData playerData)
    {
        foreach (var v in stageList)
        {
            if (v.unlockType == Stage.UnlockType.Buy)
            {
                if (playerData.GetStageUnlocked(v.id.ToString()) == 0) return false;
            }
        }
        return true;
    }
}
