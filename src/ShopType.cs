/// <summary>
/// Tab of the shop, handed to ak_ShopState as its first message. Buck sells item01 (bucks), Gold
/// sells item02 (golds). Nuts and Bucks are the older names some callers still use for the same
/// two currencies: Nuts is the soft one (item01), Bucks the hard one (item02).
/// </summary>
public enum ShopType
{
	Buck = 0,
	Gold = 1,
	Nuts = Buck,
	Bucks = Gold,
}
