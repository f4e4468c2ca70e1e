using UnityEngine;

/// <summary>
/// Gun model of a weapon prefab. It hangs itself under a gun pivot of the character and hands back
/// its muzzle, where bullets leave and the muzzle flash shows.
/// </summary>
public class CharacterWeapon : MonoBehaviour
{
    /// <summary>
    /// Local position of the gun under the pivot.
    /// </summary>
    public Vector3 offsetFront;
    /// <summary>
    /// Muzzle flash; it hides itself after showing.
    /// </summary>
    public AutoDisable gunEffect;
    [SerializeField] private Transform attackPoint;

    public void ApplyGunFront(CharacterWeaponController controller, Transform parent, ref Transform attackment)
    {
        Apply(parent, 1);
        attackment = attackPoint;
    }

    /// <summary>
    /// The back view shows the gun mirrored.
    /// </summary>
    public void ApplyGunBack(CharacterWeaponController controller, Transform parent, ref Transform attackment)
    {
        Apply(parent, -1);
        attackment = attackPoint;
    }

    private void Apply(Transform parent, float side)
    {
        transform.SetParent(parent, false);
        transform.localPosition = offsetFront;
        transform.localRotation = Quaternion.identity;
        transform.localScale = new Vector3(side, 1, 1);
        gunEffect.gameObject.SetActive(false);
    }
}
