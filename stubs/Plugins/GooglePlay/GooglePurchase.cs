// Stand-in for the Google Play billing plugin's GooglePurchase and GoogleSkuInfo: a purchase and a product.
public class GooglePurchase
{
	public string productId;
	public string originalJson;
	public string signature;
}

public class GoogleSkuInfo
{
	public string productId;
}
