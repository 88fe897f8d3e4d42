using System.Collections;
using Assets.Scripts.SocialNetworks;
using UnityEngine;

/// <summary>
/// Shows one menu window at a time (SetActive), brings the last level's result into the profile
/// and opens the friends-help window when a friend view is tapped.
/// </summary>
public class MenuManager : MonoBehaviour
{
    /// <summary>
    /// The accept window, the object named "BeginPlayWindow".
    /// </summary>
    public GameObject BeginPlayWindow;
    public tk2dUIItem PlayButton;
    public tk2dUIItem AcceptCloseButton;

    public GameObject ShopWindow;
    public ShopWindowManagerVol2 ShopManager;
    public tk2dUIItem ShopButton;
    public tk2dUIItem ShopCloseButton;

    public LevelUpWindowManager LevelUpWindow;

    public FriendsHelpWindowManager FriendsHelpWindow;
    public tk2dUIItem FriendsHelpCloseButton;
    public tk2dUIItem WallPostButton;

    private GameObject _currentWindow;

    /// <summary>
    /// Runs before LevelManager.Start, which clears CompleteWindowShow.
    /// </summary>
    void Awake()
    {
        if (TemporaryInformation.SharedInformation.CompleteWindowShow)
        {
            ApplyLevelResult();
        }
    }

    void Start()
    {
        Bind(PlayButton, () =>
        {
            PlayerInformation.SharedInformation.Save(true);
            LevelLoader.LoadLevel(TemporaryInformation.SharedInformation.TargetLevelName);
        });
        Bind(AcceptCloseButton, HideCurrentWindow);
        Bind(ShopButton, ShowShop);
        Bind(ShopCloseButton, HideCurrentWindow);
        Bind(FriendsHelpCloseButton, HideCurrentWindow);
        Bind(WallPostButton, () => SocialNetworkManager.SharedManager.WallPost(LanguageManager.GetText("_wallPost")));
    }

    /// <summary>
    /// Money and experience are added once (the profits are cleared), a victory counts a
    /// completed level, and every level reached gives a talent point and opens the level-up
    /// window. CompleteWindowShow stays set for LevelManager.
    /// </summary>
    private void ApplyLevelResult()
    {
        var result = TemporaryInformation.SharedInformation;
        var player = PlayerInformation.SharedInformation;
        Debug.Log("Level result: victory " + result.Victory + ", money " + result.MoneyProfit + ", experience " + result.ExperienceProfit);

        player.Money += result.MoneyProfit;
        player.ExpPoints += result.ExperienceProfit;
        result.MoneyProfit = 0;
        result.ExperienceProfit = 0;
        if (result.Victory)
        {
            player.CompletedLevelsCount++;
        }

        bool levelUp = false;
        while (player.ExperienceToNextLevel() <= 0)
        {
            player.Level++;
            player.TalentsPoints++;
            levelUp = true;
        }
        StartCoroutine(SaveAfterStart());

        if (levelUp)
        {
            Debug.Log("Level up: " + player.Level);
            LevelUpWindow.levelUpBool = true;
            ShowWindow(LevelUpWindow.gameObject);
        }
    }

    /// <summary>
    /// Saves once LevelManager.Start has removed a won map (and the level-up window has paid).
    /// </summary>
    private IEnumerator SaveAfterStart()
    {
        yield return null;
        PlayerInformation.SharedInformation.Save(true);
    }

    public void ShowAccept(LevelInformation info)
    {
        Debug.Log("Accept level " + TemporaryInformation.SharedInformation.TargetLevelName + " (map " + info.Id + ", type " + info.Type + ")");
        ShowWindow(BeginPlayWindow);
    }

    public void ShowShop()
    {
        ShowWindow(ShopWindow);
    }

    /// <summary>
    /// Opens the shop on the weapon whose id is the item's name.
    /// </summary>
    public void ShowShopAndWeapon(tk2dUIItem item)
    {
        ShowShop();
        StartCoroutine(SelectWeapon(item));
    }

    /// <summary>
    /// Waits a frame so the shop's own Start, which selects the first weapon, runs first.
    /// </summary>
    private IEnumerator SelectWeapon(tk2dUIItem item)
    {
        yield return null;
        ShopManager.SelectWeaponType();
        ShopManager.SelectedWeapon(item);
    }

    public void HideCurrentWindow()
    {
        if (_currentWindow != null)
        {
            _currentWindow.SetActive(false);
            _currentWindow = null;
        }
    }

    public void ShowFriendHelp(FacebookFriendView view)
    {
        ShowWindow(FriendsHelpWindow.gameObject);
        FriendsHelpWindow.UpdateComtent(view.getFriendId());
    }

    private void ShowWindow(GameObject window)
    {
        if (_currentWindow != null && _currentWindow != window)
        {
            _currentWindow.SetActive(false);
        }
        window.SetActive(true);
        _currentWindow = window;
    }

    private static void Bind(tk2dUIItem button, System.Action action)
    {
        button.OnClick += action;
    }
}
