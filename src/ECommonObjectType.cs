/// <summary>
/// Kind of piece in the ranked fight: a block, a ball (yinBao, chain blast) or a bomb (baZha, area
/// blast).
/// </summary>
public enum ECommonObjectType
{
    normal = 1,
    yinBao = 2,
    baZha = 3,
}
