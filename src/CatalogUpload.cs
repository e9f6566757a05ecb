/// <summary>
/// Whether the catalog upload may overwrite an item's entry or leaves it as it is.
/// </summary>
public enum CatalogUpload
{
    Protect,
    Upload
}
