/*
 * Holds the data for one store product: its ID, title, description and price text.
 */
namespace Assets.Scripts.IAP
{
    public class ItemInformation
    {
        public string Id { get; set; }
        public string Title { get; set; }
        public string Description { get; set; }
        public string Price { get; set; }
    }
}
