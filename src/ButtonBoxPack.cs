/*
 * Drives one shop chest button. SetData looks up the chest's current data by the item's id, then
 * sets the label, the Spine skin and the gem price and starts the looping idle animation. Update
 * counts down a random interval, plays the open animation once, queues idle again and picks a new
 * interval. A click opens the chest shop and shows PanelBoxInfo for that chest, so SetData must
 * run before any click.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;

public class ButtonBoxPack : MonoBehaviour
{
    [SerializeField]
    private Button buttonPackage;
    [SerializeField]
    private Text textNamePackage;
    [SerializeField]
    private SkeletonGraphic box;
    [SerializeField]
    private Text textNumberGem;
    
    private ShopBoxItem packageData;
    private float timeOut = 0;
    public float timeOutMin = 2f;
    public float timeOutMax = 5f;
    private void Awake()
    {
        buttonPackage.onClick.AddListener(OnClickPackage);
        // Awake runs after serialized values are applied, so the inspector's min and max also
        // bound the first wait.
        timeOut = Random.Range(timeOutMin, timeOutMax);
    }
    private void OnClickPackage()
    {
        Debug.Log("On Click Package");
        GameDelegate.onOpenShop(GameString.CHEST);
        ChestData chestData = GameDB.Instance.chestManager.GetChestByID(packageData.id).GetCurrentChestData();
        PanelBoxInfo.Instance().SetData(-1, chestData, -1f, true, false);
    }
    public void SetData(ShopBoxItem data)
    {
        packageData = data;
        ChestData chestData = GameDB.Instance.chestManager.GetChestByID(packageData.id).GetCurrentChestData();
        textNamePackage.text = packageData.namePackage;
        box.initialSkinName = chestData.skin;
        box.Initialize(true);
        box.Update();
        textNumberGem.text ="x" + chestData.gemPrice;
        box.AnimationState.ClearTracks();
        box.AnimationState.SetAnimation(0, SpineAnimationName.LootBox.Idle, true);
    }
    private void Update()
    {
        if(timeOut > 0) {
            timeOut -= Time.deltaTime;
        }else {
            box.AnimationState.ClearTracks();
            box.AnimationState.SetAnimation(0, SpineAnimationName.LootBox.ShopOpen, false);
            box.AnimationState.AddAnimation(0,SpineAnimationName.LootBox.Idle, true, 0);
            timeOut = Random.Range(timeOutMin, timeOutMax);
        }
    }
}
