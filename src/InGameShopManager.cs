/*
 * Opens a window that freezes play while shown, and sends each button's product id to the shared
 * purchase manager.
 */
using Assets.Scripts.IAP;
using UnityEngine;

/// <summary>
/// In-game shop: pauses play while open and sells first aid and ammo through billing.
/// </summary>
public class InGameShopManager : MonoBehaviour
{
    public GameObject Window;
    public tk2dUIItem firstaid0;
    public tk2dUIItem firstaid1;
    public tk2dUIItem ammo0;
    public tk2dUIItem close;

    void Start()
    {
        firstaid0.OnClick += () => Buy("com.pririrex.toyspatrol.firstaid0");
        firstaid1.OnClick += () => Buy("com.pririrex.toyspatrol.firstaid1");
        ammo0.OnClick += () => Buy("com.pririrex.toyspatrol.ammo0");
        close.OnClick += Close;
    }

    private void Buy(string itemId)
    {
        IAPManager.PurchaseManager.Buy(itemId);
    }

    public void Show()
    {
        Window.SetActive(true);
        // Setting timeScale to 0 also stops deltaTime movement and WaitForSeconds, so play only
        // resumes through Close, which always sets the scale back to 1 rather than to any earlier
        // value.
        Time.timeScale = 0;
    }

    public void Close()
    {
        Window.SetActive(false);
        Time.timeScale = 1;
    }
}
