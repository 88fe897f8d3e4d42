/// <summary>
/// A product of the money shop. Type 0 gems, 1 money, 2 pack; Profit is how much it pays.
/// </summary>
public class IAPInformation
{
    /// <summary>
    /// Fixed catalogue: Type decides what Profit counts, so the gem entries pay 100, 500 and 1500,
    /// and the money entries pay 20000, 100000 and 500000.
    /// </summary>
    public static readonly IAPInformation[] IAPs =
    {
        new IAPInformation { Id = "com.pririrex.toyspatrol.gem0", Image = "gem0", Type = 0, Profit = 100 },
        new IAPInformation { Id = "com.pririrex.toyspatrol.gem1", Image = "gem1", Type = 0, Profit = 500 },
        new IAPInformation { Id = "com.pririrex.toyspatrol.gem2", Image = "gem2", Type = 0, Profit = 1500 },
        new IAPInformation { Id = "com.pririrex.toyspatrol.money0", Image = "money0", Type = 1, Profit = 20000 },
        new IAPInformation { Id = "com.pririrex.toyspatrol.money1", Image = "money1", Type = 1, Profit = 100000 },
        new IAPInformation { Id = "com.pririrex.toyspatrol.money2", Image = "money2", Type = 1, Profit = 500000 },
        new IAPInformation { Id = "com.pririrex.toyspatrol.pack0", Image = "pack0", Type = 2, Profit = 2000 },
    };

    /// <summary>
    /// Id is the string the billing layer knows the product by, in the same form as the ids
    /// InGameShopManager passes to Buy.
    /// </summary>
    public string Id { get; set; }
    public string Image { get; set; }
    public int Type { get; set; }
    public int Profit { get; set; }
}
