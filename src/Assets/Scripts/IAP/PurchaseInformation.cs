/*
 * Holds the product ID and purchase key of a completed purchase; IAPManager reads ItemId.
 */
namespace Assets.Scripts.IAP
{
    public class PurchaseInformation
    {
        public string ItemId { get; set; }
        public string PurchaseKey { get; set; }
    }
}
