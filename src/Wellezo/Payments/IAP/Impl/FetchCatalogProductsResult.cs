namespace Wellezo.Payments.IAP.Impl
{
  /// <summary>
  /// Result subclass specific to FetchCatalogProducts requests, containing both
  /// the products and a timestamp of when the catalog was fetched.
  /// </summary>
  public class FetchCatalogProductsResult : Wellezo.Core.Util.Result<FetchCatalogProductsError>
  {
    public FetchCatalogProductsResult(System.Collections.Generic.List<CatalogProduct> catalogProducts, System.DateTime catalogTimestamp)
    {
      // Keeps the caller's list itself, not a copy, and accepts null unchecked.
      this.CatalogProducts = catalogProducts;
      this.CatalogTimestamp = catalogTimestamp;
    }

    /// <summary>
    /// On failure CatalogProducts stays null and CatalogTimestamp stays default(DateTime), so check
    /// for the error before reading either.
    /// </summary>
    public FetchCatalogProductsResult(FetchCatalogProductsError error) : base(new Wellezo.Core.Util.ErrorInfo<FetchCatalogProductsError>(error))
    {
    }

    public System.Collections.Generic.List<CatalogProduct> CatalogProducts { get; private set; }

    public System.DateTime CatalogTimestamp { get; private set; }
  }
}
