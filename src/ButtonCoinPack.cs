/*
 * Shows one coin pack in the shop list. A tap records this button's world position, asks the shop
 * to scroll to its gold section, and opens the pack detail popup with the data stored by SetData.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class ButtonCoinPack : MonoBehaviour
{
    [SerializeField] private Button buttonPackage;
    [SerializeField] private Text textNamePackage;
    [SerializeField] private Image imagePackage;
    [SerializeField] private Text textNumberCoin;
    [SerializeField] private Text textPrice;
    private ShopCoinItem packageData;

    private void Awake()
    {
        buttonPackage.onClick.AddListener(OnClickPackage);
    }
    public void SetData(ShopCoinItem data)
    {
        packageData = data;
        textNamePackage.text = packageData.namePackage;
        imagePackage.sprite = packageData.imagePackage;
        textNumberCoin.text = "x" + packageData.numberCoin;
        textPrice.text = "x" + packageData.numberGemPrice;

    }
    private void OnClickPackage()
    {
        // The purchase popup uses this stored position as the start point of the flying-coin
        // animation.
        GameContext.currentPackPos = transform.position;
        GameDelegate.onOpenShop(GameString.GOLD);
        PanelPackInfo.Instance().SetCoinPackInfo(packageData);
    }
}
