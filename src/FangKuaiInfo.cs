/// <summary>
/// Data record for one block: identity, object and color types, position index, mode, countdown and
/// freeze values, two index arrays with matching color arrays, and the current and next pack types.
/// Every property is a plain get/set over a public field of the same name, so writing through
/// either one changes the same state. Because the class is Serializable, Unity's serializer reads
/// and writes the public fields and ignores the properties.
/// </summary>
[System.Serializable]
public class FangKuaiInfo
{
    public int id;


    public int objectType;
    public int colorType;

    public string fangKuaiIndex;

    public EGameModel gameModel;


    public bool isNoticeFinish;


    public string chaosOrientationIndex;


    public double countDownTime;
    public int countDownStage;



    public bool isFreeze;
    public int fsTime;

    /// <summary>
    /// yinBaoColorIndexArray and yinBaoIndexArray are separate arrays with no code that ties their
    /// lengths together, so callers must keep matching positions in step.
    /// </summary>
    public int[] yinBaoColorIndexArray;
    public string[] yinBaoIndexArray;

    /// <summary>
    /// The baoZha pair works the same way: nothing here checks that the color array and the index
    /// array have equal length.
    /// </summary>
    public int[] baoZhaColorIndexArray;
    public string[] baoZhaIndexArray;


    public int packFangKuaiId;
    public int packObjectType;
    public int packColorType;
    public int nextPackObjectType;
    public int nextPackColorType;

    /// <summary>
    /// count starts at 1 rather than 0 on a newly constructed instance.
    /// </summary>
    public int count = 1;




    public int ObjectType
    {
        get
        {
            return objectType;
        }
        set
        { 
            this.objectType = value;
        }
    }

    public int ColorType
    {
        get
        {
            return colorType;
        }
        set
        {
            this.colorType = value;
        }
    }

    public string FangKuaiIndex
    {
        get
        {
            return fangKuaiIndex;
        }
        set
        {
            this.fangKuaiIndex = value;
        }
    }


    public string[] YinBaoIndexArray
    {
        get
        {
            return this.yinBaoIndexArray;
        }
        set
        {
            this.yinBaoIndexArray = value;
        }
    }

    public string[] BaoZhaIndexArray
    {
        get
        {
            return this.baoZhaIndexArray;
        }
        set
        {
            this.baoZhaIndexArray = value;
        }
    }


    public int PackObjectType
    {
        get
        {
            return packObjectType;
        }
        set
        {
            this.packObjectType = value;
        }
    }

    public int PackColorType
    {
        get
        {
            return packColorType;
        }
        set
        {
            this.packColorType = value;
        }
    }

    public int NextPackObjectType
    {
        get
        {
            return nextPackObjectType;
        }
        set
        {
            this.nextPackObjectType = value;
        }
    }

    public int NextPackColorType
    {
        get
        {
            return nextPackColorType;
        }
        set
        {
            this.nextPackColorType = value;
        }
    }
}
