using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One stage row from the table plus references to its UI.
/// </summary>
[System.Serializable]
public class Stage
{
    /// <summary>
    /// Only the field that matches the unlock type is filled: unlockCrownNum for Crown,
    /// unlockDiamondNum for Buy.
    /// </summary>
    public enum UnlockType { Crown, Buy, Free }//解锁类型            
    public int lv;//歌曲成绩评价难度等级（定死表中的就行）
    /// <summary>
    /// 总共有几个王冠
    /// </summary>
    public const int crownMaxNum = 3;

    public string stageName;
    //music
    public string author;
    public string clipName;
    public int gotCrownNum;//已获得王冠数
    public int diamondMaxNum;//总宝石数量
    public float StartListenTime;
    public float EndListenTime;

    public UnlockType unlockType;//解锁类型
    [Header(" Unlock By Crown")]
    public int unlockCrownNum;//解锁需要王冠数
    [Header(" Unlcok By Buy")]
    public int unlockDiamondNum; //解锁需要宝石数
    public string Serialnumber;// SN序列号

    // ID
    public int id;// stage id
    public int StartColor;////颜色

    /// <summary>
    /// 已获得的宝石数量
    /// </summary>
    int gotDiamondNum;//已获得宝石数量
    int progress;
    //Image
    public Sprite stageimage;

    // Window Reference

    [Header(" Ref")]
    public Text crownTex;                           // 表示当前的奖杯数量的文本
    public Transform transform;                     // Stage底层
    public Text gotDiamondText;                     // 表示获得了宝石数量的文本
    public GameObject crownParentNode;              // 表示奖杯数量的文本所在的父物体
    public Image[] crownSpriteArray;                // 表示当前关卡最多有几个奖杯
    public Text stageProgressText;
    public Transform line;
    public Transform diamondIcon;                   // 宝石图标
    public Image loadingProgressImage;              // 当前进度占所有数量的多少

    /// <summary>
    /// 更新宝石数量UI
    /// </summary>
    public void UpdateGotDiamondNumUI(int num)
    {
        gotDiamondNum = num;
        // Shown as got/max, for example 3/10.
        gotDiamondText.text = num + "/" + diamondMaxNum;
    }
    /// <summary>
    /// 更新已获得王冠数UI
    /// </summary>
    public void UpdateGotCrownNumUI(int num, Sprite gotCrownSprite)
    {
        gotCrownNum = num;
        // Marks the first num crowns; num must be between 0 and the length of crownSpriteArray,
        // and lower crowns are never reset.
        for (int i = 0; i != num; i++)
        {
            crownSpriteArray[i].sprite = gotCrownSprite;
        }
    }

    /// <summary>
    /// 显示进度文本的更新（按照百分比形式显示）
    /// </summary>
    /// <param name="value"></param>
    public void UpdateProgressTextUI(int value)
    {
        progress = value;
        stageProgressText.text = value + "%";
    }


}
