/// <summary>
/// Called by PurchaseUI when the player confirms a purchase.
/// </summary>
public delegate void OnPurchaseDelegate();
