/*
 * Links an on-screen skill joystick to the player's shooting. UI callbacks change its state:
 * OnPressed activates it and shows the range, OnJoystickValue stores the drag, OnJoystickEndDrag
 * fires or clicks the linked button, and OnReleased deactivates it. Each frame while it is active,
 * Update sends the aim direction and a strength to the shooter once the drag leaves the dead zone.
 * A tap goes through AutoShoot, which picks an enemy or ally target or falls back to
 * GetClosestSaveTarget. With autoHideJoystick the CanvasGroup is visible only while pressed.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class SkillJoystick : MonoBehaviour
{
    public float radius;
    /// <summary>
    /// Dead-zone size in joystick units; the strength formula expects drags of up to 1.
    /// </summary>
    public float distance = 0.1f;
    public CharacterShootController weaponController;
    public CharacterMoveController moveController;
    public bool autoHideJoystick;

    public bool canAutoShoot = true;

    public bool isActive = false;

    public Button buttonToActive;

    public bool isDefense = false;
    public bool isHealing = false;

    private SkillStat skill;
    private SkillData skillData;
    public Vector3 direction = default;
    public float value = 0;

    public bool isTouchFire = false;

    private GameObject target;

    private Vector3 lastestPos = default;
    private float minDistance = 100;

    private Vector3 currentDistance;
    // Start is called before the first frame update
    void Start()
    {
        if (autoHideJoystick) {
            GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Waits until GameManager has a player, then fetches the shoot and move controllers once
        // and keeps them.
        if (GameManager.Instance.player == null) return;
        if (weaponController == null) {
            weaponController = GameManager.Instance.player.GetComponent<CharacterShootController>();
        }

        if (weaponController == null) return;
        if (moveController == null) {
            moveController = GameManager.Instance.player.GetComponent<CharacterMoveController>();
        }

        if (moveController == null) return;
        if (!isActive) return;
        if (direction.magnitude > distance) {
            isTouchFire = true;
            // Strength rises as the square of the distance past the dead zone. With distance 0.1,
            // magnitude 0.55 gives (0.45 / 0.9)^2 = 0.25, and magnitude 1 gives 1.
            value = Mathf.Pow((direction.magnitude - distance) / (1 - distance), 2f);
            // A normalised copy is passed on, so the stored magnitude is kept for value next frame.
            Vector3 aimDirection = direction.normalized;
            if (weaponController != null) {
                weaponController.SetDirection(aimDirection, value);
            }
        } else {
            if (weaponController != null)
                weaponController.CharacterWeapon.HideIndicator();
        }
    }

    /// <summary>
    /// Drags are dropped unless OnPressed has activated the joystick.
    /// </summary>
    public void OnJoystickValue(Vector2 value) {
        if (isActive) {
            direction = value;
        }
    }

    /// <summary>
    /// Decides on the release value it is given: past the dead zone it fires; a short drag clicks
    /// buttonToActive instead. Both paths then hide the aim visuals.
    /// </summary>
    public void OnJoystickEndDrag(Vector2 value) {
        if (value.magnitude > distance) {
            if (weaponController != null) {
                weaponController.CharacterController.Shoot(false);
            }
        } else {
            if (buttonToActive != null) {
                buttonToActive.onClick.Invoke();
            }
        }
        if (weaponController != null) {
            weaponController.CharacterWeapon.HideIndicator();
            weaponController.CharacterWeapon.HideRange();
        }
        isTouchFire = false;
        if (autoHideJoystick) {
            GetComponent<CanvasGroup>().alpha = 0;
        }
    }

    /// <summary>
    /// Tap handler; fires only when canAutoShoot is set.
    /// </summary>
    public void OnClickAsButton(Vector2 value) {
        if(canAutoShoot)
            AutoShoot();
    }

    public void OnPressed (Vector2 value) {
        isActive = true;
        if (weaponController != null) {
            weaponController.CharacterWeapon.ShowRange();
        }

        if (autoHideJoystick) {
            GetComponent<CanvasGroup>().alpha = 1;
        }
        if (buttonToActive != null) {
            buttonToActive.onClick.Invoke();
        }
    }

    public void OnReleased (Vector2 value) {
        if (weaponController != null) {
            weaponController.CharacterWeapon.HideIndicator();
            weaponController.CharacterWeapon.HideRange();
        }
        
        if (autoHideJoystick) {
            GetComponent<CanvasGroup>().alpha = 0;
        }
        isActive = false;
    }

    /// <summary>
    /// Defense and healing skills aim at an ally from the weapon, others at its auto-shoot target.
    /// A found target is hit at its position raised by OFFSET_CHARACTER in y and z.
    /// </summary>
    private void AutoShoot () {
        if (!isDefense && !isHealing) {
             target = weaponController.CharacterWeapon.GetTargetAutoShoot();
        } else {
            target = weaponController.CharacterWeapon.GetAlly();
        }

        if (target != null ) {
            weaponController.ShootTarget(target.transform.position + new Vector3(0,GameConst.OFFSET_CHARACTER, GameConst.OFFSET_CHARACTER));
            weaponController.CharacterController.Shoot(false);
        } else {
            Debug.Log("Target Null");
            var pos = GetClosestSaveTarget();
            weaponController.ShootTarget(pos);
            weaponController.CharacterController.Shoot(false);
        }
        isTouchFire = false;
        weaponController.CharacterWeapon.HideIndicator();
        weaponController.CharacterWeapon.HideRange();
        if (autoHideJoystick) {
            GetComponent<CanvasGroup>().alpha = 0;
        }
        isActive = false;
    }

    /// <summary>
    /// Starts from the last shot direction, or the last move direction if no shot was fired. It
    /// then takes the stored enemy position nearest in x and y within 10 units. With enemies at 12
    /// and 6, the one at 6 is used, raised by OFFSET_CHARACTER; with none under 10, the starting
    /// direction is returned.
    /// </summary>
    public Vector3 GetClosestSaveTarget() {
        minDistance = 10;
        if (weaponController.hasShoot) {
            lastestPos = weaponController.GetDiretion();
        } else {
            lastestPos = moveController.getLastDirection();
        }

        // enemy
        if (MapBrushManager.Instance.listEnemyPos.Count > 0) {
            // These are positions MapBrushManager stored when each enemy was last shown, so an
            // enemy hidden in a brush is aimed at where it was last seen.
            for (int i = 0; i < MapBrushManager.Instance.listEnemyPos.Count; i++) {
                currentDistance = MapBrushManager.Instance.listEnemyPos[i] - weaponController.transform.position;
                if (MzU.GetVector2(currentDistance).magnitude < minDistance) {
                    minDistance = MzU.GetVector2(currentDistance).magnitude;
                    lastestPos = MapBrushManager.Instance.listEnemyPos[i] + new Vector3(0, GameConst.OFFSET_CHARACTER, GameConst.OFFSET_CHARACTER);
                }
            }
        } else {
            minDistance = MzU.GetVector2(lastestPos - transform.position).magnitude;
        }

        return lastestPos;
    }

    public void SetSkillData (SkillStat skillStat, SkillData skillData) {
        skill = skillStat;
        this.skillData = skillData;
    }

    /// <summary>
    /// Clears the active and firing flags without firing or hiding the indicator and range.
    /// </summary>
    public void ResetJoystick () {
        isActive = false;
        isTouchFire = false;
        if (autoHideJoystick) {
            GetComponent<CanvasGroup>().alpha = 0;
        }
    }
}
