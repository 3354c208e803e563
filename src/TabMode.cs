namespace Constants
{
	/// <summary>
	/// Shop codes by the shop window's tab, as ShopController.CreateShop takes them.
	/// </summary>
	public static class TabMode
	{
		public const int CARDBOX_EXTENSION = 5;
	}
}
