/// <summary>
/// SKUInfo
/// </summary>
public class NxSKUInfo {

	public string productId;
	public string price;

	/// <summary>
	/// Stores both values as given; price stays the store's string.
	/// </summary>
	public NxSKUInfo(string _productId, string _price ) {
		productId = _productId;
		price = _price;
	}
}
