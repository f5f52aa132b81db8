/// <summary>
/// Void callback type that passes a whole PictorialBookItemData object rather than an int ID.
/// </summary>
public delegate void ClickItemPictorialBookGridItem(PictorialBookItemData data);
