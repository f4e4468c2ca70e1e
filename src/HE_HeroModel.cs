/*
 * Drives a Spine-animated hero preview. Start and Update count down a random delay between the two
 * default times; when it runs out, Update fires the Animator's "Idle2" trigger and draws a new
 * delay. SetSkin swaps the skeleton skin and the front arm and hand sprites, ApplyGun sets the gun
 * sprite and offset, and the win and lose methods set Animator bools.
 */
using Spine.Unity;
using UnityEngine;

public class HE_HeroModel : MonoBehaviour
{
    [Header("Hero Part")]
    [SerializeField]
    private SkeletonAnimator skeletonAnimator;

    [SerializeField]
    private SpriteRenderer arm;

    [SerializeField]
    private SpriteRenderer hand;

    [SerializeField]
    private SpriteRenderer gun;

    [SerializeField]
    private float timeOutMinDefault;

    [SerializeField]
    private float timeOutMaxDefault;

    private float _timeOutAnim;

    private void Start()
    {
        _timeOutAnim = Random.Range(timeOutMinDefault, timeOutMaxDefault);
    }

    private void Update()
    {
        // For example, with a range of 3 to 6 s, an idle variant plays at random intervals within
        // that window.
        if (_timeOutAnim > 0)
        {
            _timeOutAnim -= Time.deltaTime;
        }
        else
        {
            _timeOutAnim = Random.Range(timeOutMinDefault, timeOutMaxDefault);
            GetComponent<Animator>().SetTrigger("Idle2");
        }
    }

    public void SetSkin(HeroSkin skin)
    {
        skeletonAnimator.initialSkinName = (skin.spineSkinName);
        arm.sprite = (skin.spriteArmFront);
        hand.sprite = (skin.spriteHandFront);
        // Rebuilding with overwrite lets the new initialSkinName take effect, and the update
        // refreshes the pose right away.
        skeletonAnimator.Initialize(true);
        skeletonAnimator.Update();
    }

    public void ApplyGun(WeaponStat weapon)
    {
        // Each part is applied separately, so a weapon without an icon keeps the previous gun
        // sprite but can still move it.
        if (weapon.iconWeapon != null)
        {
            gun.sprite = (weapon.iconWeapon);
        }

        if (weapon.weapon != null)
        {
            gun.transform.localPosition =weapon.weapon.offsetFront;
        }
    }

    public void PlayAnimWin()
    {
        GetComponent<Animator>().SetBool("Win", true);
    }

    public void PlayAnimLose()
    {
        GetComponent<Animator>().SetBool("Lose", true);
    }
}
