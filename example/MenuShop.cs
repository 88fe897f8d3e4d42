// The menu's shop window (weapons, talents, buffs and money tabs, each a content panel and a description panel) and
// the accept window BeginPlayWindow with its own buffs panel. Both start inactive; MenuManager shows them.
using UnityEngine;
using static Example.SceneKit;

namespace Example
{
    /// <summary>
    /// Build and BeginPlayWindow share the BuffsPanel and SmallBuffs helpers, so both windows get
    /// the same buff layout under different object names.
    /// </summary>
    public static class MenuShop
    {
        public static GameObject Build(MenuManager menu, tk2dTextMesh moneyCount, tk2dTextMesh gemCount)
        {
            var window = Make("ShopWindow");
            var t = window.transform;
            // The close button is not stored on any component here. MenuScene finds it by the name
            // ShopCloseButton, so that name must stay.
            Button("ShopCloseButton", t, "Close");

            // This window object ends up with five manager components: ShopWindowManagerVol2,
            // ShopWindowManagerPersonal, ShopWindowManagerBuffs, ShopWindowManagerSmallBuffs and
            // ShopWindowManagerMoney.
            var shop = window.AddComponent<ShopWindowManagerVol2>();
            shop.purceMoneyCount = moneyCount;
            shop.purceGemCount = gemCount;
            shop.weaponButton = Button("WeaponTabButton", t, "Weapons");
            shop.personalButton = Button("PersonalTabButton", t, "Talents");
            shop.buffsButton = Button("BuffsTabButton", t, "Buffs");
            shop.moneyButton = Button("MoneyTabButton", t, "Money");
            // The content and description panels are all direct children of the window, one pair
            // per tab.
            shop.area = Add<tk2dUIScrollableArea>("ShopScrollArea", t);
            shop.weaponContent = Make("WeaponContent", t);
            shop.personalContent = Make("PersonalContent", t);
            shop.buffsContent = Make("BuffsContent", t);
            shop.moneyContent = Make("MoneyContent", t);
            shop.weaponDiskription = Make("WeaponDiskription", t);
            shop.personalDiskription = Make("PersonalDiskription", t);
            shop.buffsDiskription = Make("BuffsDiskription", t);
            shop.moneyDiskription = Make("MoneyDiskription", t);

            // Weapons: tiles, the equipped weapon's stats and the selected weapon's stats and actions.
            shop.weaponPref = Prefab("WeaponTile");
            shop.weaponPref.AddComponent<tk2dUIItem>();
            // Each weapon tile gets two child sprites, AvialebleGrafic and ButtonGraphic.
            Sprite("AvialebleGrafic", shop.weaponPref.transform);
            Sprite("ButtonGraphic", shop.weaponPref.transform);
            var d = shop.weaponDiskription.transform;
            shop.cWDamage = Text("CurrentDamage", d);
            shop.cWSpeed = Text("CurrentSpeed", d);
            shop.cWCrit = Text("CurrentCrit", d);
            shop.cWAccuracy = Text("CurrentAccuracy", d);
            // cWImage stores the sprite's GameObject. nWImage below is a plain object holding the
            // same two child sprites as a tile.
            shop.cWImage = Sprite("CurrentImage", d).gameObject;
            shop.cWUpgradePrice = Text("CurrentUpgradePrice", d);
            shop.cWUpgrade = Button("CurrentUpgradeButton", d, "Upgrade");
            shop.nWDamage = Text("NewDamage", d);
            shop.nWSpeed = Text("NewSpeed", d);
            shop.nWCrit = Text("NewCrit", d);
            shop.nWAccuracy = Text("NewAccuracy", d);
            shop.nWImage = Make("NewImage", d);
            Sprite("AvialebleGrafic", shop.nWImage.transform);
            Sprite("ButtonGraphic", shop.nWImage.transform);
            shop.nWUpgradePrice = Text("NewUpgradePrice", d);
            shop.nWUpgrade = Button("NewUpgradeButton", d, "Upgrade");
            shop.activeWeapon = Button("ActiveWeaponButton", d);
            shop.price = Text("WeaponPrice", d);
            shop.disk = Text("WeaponDisk", d, "Needs level / gems:");
            // Num and NumGem hang under the disk text itself, not under the description panel.
            Text("Num", shop.disk.transform);
            Text("NumGem", shop.disk.transform);

            // Talents.
            var talents = window.AddComponent<ShopWindowManagerPersonal>();
            // All talent texts and buttons sit in the personal content panel, not in its
            // description panel.
            var p = shop.personalContent.transform;
            talents.freeTalentPoints = Text("FreeTalentPoints", p);
            talents.hpCount = Text("HpCount", p);
            talents.bagSizeCount = Text("BagSizeCount", p);
            talents.critCount = Text("CritCount", p);
            talents.rechargeCount = Text("RechargeCount", p);
            talents.speedCount = Text("SpeedCount", p);
            talents.hpAdd = Button("HpAddButton", p, "+");
            talents.bagSizeAdd = Button("BagSizeAddButton", p, "+");
            talents.critAdd = Button("CritAddButton", p, "+");
            talents.rechargeAdd = Button("RechargeAddButton", p, "+");
            talents.speedAdd = Button("SpeedAddButton", p, "+");
            talents.apply = Button("ApplyButton", p, "Apply");
            talents.reset = Button("ResetButton", p, "Reset");

            // Buffs: the shop's panel and the active buffs with their time left.
            var buffs = window.AddComponent<ShopWindowManagerBuffs>();
            // An empty prefix gives the plain names, such as BuffName and BuyBuffButton. The buff
            // texts go on the buffs description panel.
            BuffsPanel(buffs, shop.buffsContent, shop.buffsDiskription.transform, "", shop, moneyCount, gemCount);
            // The active-buffs list goes on the same description panel as the buff details.
            SmallBuffs(window, shop.buffsDiskription.transform);

            // Money packs.
            var money = window.AddComponent<ShopWindowManagerMoney>();
            var m = shop.moneyDiskription.transform;
            // The money manager shares the shop's MoneyContent object and the same money and gem
            // texts the shop uses.
            money.moneyContent = shop.moneyContent;
            money.moneyCount = moneyCount;
            money.gemsCount = gemCount;
            money.diskrtiption = Text("MoneyPackText", m);
            money.image = Sprite("MoneyPackImage", m);
            money.buy = Button("BuyMoneyButton", m, "Buy");
            money.moneyPref = Prefab("MoneyTile");
            money.moneyPref.AddComponent<tk2dUIItem>();
            Sprite("MoneyTileImage", money.moneyPref.transform);
            Text("MoneyTileAmount", money.moneyPref.transform);

            // The window is deactivated last, after all its children exist, so the whole window
            // starts hidden.
            window.SetActive(false);
            return window;
        }

        /// <summary>The accept window: a buffs panel on the window itself (its code knows it by the name), active buffs.</summary>
        public static GameObject BeginPlayWindow(MenuManager menu, tk2dTextMesh moneyCount, tk2dTextMesh gemCount)
        {
            var window = Make("BeginPlayWindow");
            var buffs = window.AddComponent<ShopWindowManagerBuffs>();
            // Prefix Begin names the parts BeginBuffName, BeginBuyBuffButton and so on, placed
            // directly on the window. menu.ShopWindow must already be set; otherwise GetComponent
            // is called on null.
            BuffsPanel(buffs, Make("BeginBuffsContent", window.transform), window.transform, "Begin", menu.ShopWindow.GetComponent<ShopWindowManagerVol2>(), moneyCount, gemCount);
            SmallBuffs(window, window.transform);
            window.SetActive(false);
            return window;
        }

        /// <summary>
        /// Links a buff manager to shop and the two counters, then builds its name, description,
        /// price with icon, image and buy button under d, each name starting with prefix.
        /// </summary>
        static void BuffsPanel(ShopWindowManagerBuffs buffs, GameObject content, Transform d, string prefix, ShopWindowManagerVol2 shop, tk2dTextMesh moneyCount, tk2dTextMesh gemCount)
        {
            buffs.shopManager = shop;
            buffs.purceMoneyCount = moneyCount;
            buffs.purceGemCount = gemCount;
            buffs.buffsContent = content;
            buffs.buffName = Text(prefix + "BuffName", d);
            buffs.diskription = Text(prefix + "BuffDiskription", d);
            buffs.price = Text(prefix + "BuffPrice", d);
            Sprite(prefix + "BuffPriceIcon", buffs.price.transform);
            buffs.image = Sprite(prefix + "BuffImage", d);
            buffs.buy = Button(prefix + "BuyBuffButton", d, "Buy");
            buffs.buffPref = Prefab("BuffTile");
            buffs.buffPref.AddComponent<tk2dUIItem>();
            // The buff tile prefab gets a tk2dUIItem for taps and a tk2dSlicedSprite.
            buffs.buffPref.AddComponent<tk2dSlicedSprite>();
        }

        static void SmallBuffs(GameObject window, Transform parent)
        {
            // Adds a second manager for the active buffs. Its content object goes under parent,
            // next to the buff panel's parts.
            var small = window.AddComponent<ShopWindowManagerSmallBuffs>();
            small.smallBuffsContent = Make("SmallBuffs", parent);
            small.buffSmallPref = Prefab("SmallBuff");
            Add<tk2dSlicedSprite>("SmallBuffImage", small.buffSmallPref.transform);
            Text("SmallBuffTime", small.buffSmallPref.transform);
        }
    }
}
