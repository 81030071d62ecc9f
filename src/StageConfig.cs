using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Parses the tab-separated StageConfig text asset; the first two lines are headers.
/// </summary>
public class StageConfig
{
    //关卡管理
    public List<Stage> stageList;
    public Dictionary<int, Stage> stagedic = new Dictionary<int, Stage>();

    public StageConfig()
    {
        UnityEngine.Debug.Log("StageConfig 初始化");
        stageList = new List<Stage>();
        TextAsset ts = Facade.Instance.ResourcesLoad<TextAsset>("StageConfig");
        UnityEngine.Debug.Log(ts.text);
        // Trailing line breaks are dropped so that no empty last row reaches int.Parse.
        string[] splitstr = ts.text.TrimEnd('\r', '\n').Split('\n');
        for (int i = 0; i < splitstr.Length - 2; i++)
        {
            // Splitting on '\r' too strips Windows line endings; columns are id, SN, name, author,
            // diamonds, unlock type, crowns, price, color, listen start, listen end, lv, clip.
            string[] strs = splitstr[i + 2].Split('\t', '\r');
            Stage stage = new Stage();
            stage.id = int.Parse(strs[0]);
            //sn序列号
            if (strs[1] == "-1")
            {
                stage.Serialnumber = string.Empty;
                stage.StartListenTime = float.Parse(strs[9]);
                stage.EndListenTime = float.Parse(strs[10]);
            }
            else
            {
                stage.Serialnumber = strs[1];
            }

            //关卡名字
            stage.stageName = strs[2];
            //关卡还有一些音乐属性
            stage.author = strs[3];

            stage.diamondMaxNum = int.Parse(strs[4]);

            switch (strs[5])
            {
                case "0":
                    stage.unlockType = Stage.UnlockType.Crown;
                    stage.unlockCrownNum = int.Parse(strs[6]);
                    break;
                case "1":
                    stage.unlockType = Stage.UnlockType.Buy;
                    stage.unlockDiamondNum = int.Parse(strs[7]);
                    break;
                case "2":
                    stage.unlockType = Stage.UnlockType.Free;
                    break;
                // An unknown unlock type leaves the default, Crown, with unlockCrownNum at 0.
                default:
                    break;
            }
            stage.StartColor = int.Parse(strs[8]);
            stage.stageimage = Facade.Instance.GetSprite("spr_Stage_" + stage.id);
            stage.lv = int.Parse(strs[11]);
            stage.clipName = strs[12];
            stageList.Add(stage);

            // Duplicate ids throw here, after the stage has already been added to stageList.
            stagedic.Add(stage.id, stage);
        }
    }

    public Stage this[int value]
    {
        get
        {
            // Throws KeyNotFoundException for an unknown id.
            return stagedic[value];
        }
    }

    /// <summary>
    /// Adds up GetStageUnlocked over all stages.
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
    /// True when every Buy stage is unlocked, which includes the case where there are no Buy
    /// stages.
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
