/// <summary>
/// Something the vault can give or sell.
/// </summary>
public interface IOffer
{
	string BrainCloudKey { get; }
	string ItemBundleKey { get; }
	bool OneTimeBuy { get; }
	int Price { get; }
	int Quantity { get; }
}
