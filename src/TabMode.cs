namespace Constants
{
	/// <summary>
	/// The shop's pages, as ShopController.CreateShop takes them.
	/// </summary>
	public static class TabMode
	{
		public const int CARDBOX_EXTENSION = 5;
	}
}
