/// <summary>
/// One skin in the player's bag: owned or not, its price, and whether it is worn (isTake 1).
/// </summary>
public class UserBag {
    public int goodCode;
    public bool has;
    public int price;
    public int discountPrice;
    public int isTake;
}
