/*
 * Aims a character's gun at a world point or direction and passes the resulting direction and
 * target to the sibling CharacterWeaponController, which does the firing. A target above the
 * character shows the back sprite and rotates gunBehind. A target at or below it shows the front
 * sprite and rotates gunFront. Each side mirrors its sprite by the sign of x and applies its own
 * angle bonus. The aiming calls (SetGunPos, SetDirection, ShootTarget, ShootWithDelay) store the
 * offset in distance, and Shoot, GetDiretion and ReTarget reuse it, so one of them has to run
 * before firing. LookAt2d and LookDirection change only facing and gun rotation, leaving distance
 * as it was.
 */
using System.Collections.Generic;
using UnityEngine;

public class CharacterShootController : CharacterComponent
{
	public GameObject gunFront;
	public GameObject gunBehind;
	public GameObject objGunBehind;
	public float minDistanceBehind;
	public float maxDistanceBehind;
	public Sprite spriteBehind;
	public Sprite spriteFront;
	public GameObject characterBack;
	public GameObject characterFront;
	/// <summary>
	/// When false, LookDirection and Shoot return at once without turning or firing.
	/// </summary>
	public bool canControl = true;

	/// <summary>
	/// The back sprite facing left and the front sprite facing right are the two mirrored cases;
	/// they use bonus minus raw angle, while the other two cases add the bonus to the raw angle.
	/// </summary>
	public float angleBonusUpLeft;
	public float angleBonusUpRight;
	public float angleBonusDownLeft;
	public float angleBonusDownRight;

	private List<GameObject> bullets = new List<GameObject>();
	/// <summary>
	/// Set by both Shoot and ShootWithDelay; nothing in this class clears it.
	/// </summary>
	public bool hasShoot;

	private bool isAttacking;
	private bool isFire;
	private Vector2 currentDirection;
	private CharacterWeaponController characterWeapon;
	public CharacterWeaponController CharacterWeapon {
		get {
			return characterWeapon;
		}
	}

	/// <summary>
	/// Offset from the gun pivot or objRange to the last aimed point. Shoot and GetDiretion use
	/// only its direction, while ReTarget also uses its length.
	/// </summary>
	private Vector3 distance;
	private Vector3 target;
	private Vector3 distanceWithPlayer;
	/// <summary>
	/// Final local z rotation in degrees given to the active gun, after normalizing to 0-360 and
	/// applying the quadrant bonus.
	/// </summary>
	public float angle;
	private float gunDistance;
	private Vector3 _distanceWithPlayer;
	private Transform attackPoint;
	private Vector3 currentScale;

	void Awake()
	{
		// Every aim and fire call goes through this component, so it must sit on the same
		// GameObject.
		characterWeapon = GetComponent<CharacterWeaponController>();
	}

	// Use this for initialization
	void Start()
	{

	}

	public void SetGunPos(Vector3 targetPoint)
	{
		// While the weapon reports it cannot shoot, aiming is skipped entirely, so distance and
		// target keep the values from the previous aim.
		if (characterWeapon.CanShoot() == false)
		{
			return;
		}
		DoSetGunShot(targetPoint);
	}

	public void LookAt2d(Vector3 targetPoint)
	{
		// Only sprite facing is updated here; the gun is not rotated and distance is left
		// untouched. It returns early when the offset from GetVector3WithoutZ is zero, so the
		// current facing is kept.
		this._distanceWithPlayer = targetPoint - transform.position;
		if (this._distanceWithPlayer.GetVector3WithoutZ() == Vector3.zero)
		{
			return;
		}
		// A target at exactly the character's height falls to the front branch.
		if (targetPoint.y > transform.position.y)
		{
			if (characterBack != null)
			{
				characterBack.SetActive(true);
				characterFront.SetActive(false);
			}
			if (this._distanceWithPlayer.x > 0)
			{
				if (characterBack != null)
				{
					characterBack.transform.localScale = new Vector3(1, 1, 1);
				}
			}
			else
			{
				if (characterBack != null)
				{
					characterBack.transform.localScale = new Vector3(-1, 1, 1);

				}
			}
		}
		else
		{
			if (characterBack != null)
			{
				characterBack.SetActive(false);
				characterFront.SetActive(true);
			}
			if (this._distanceWithPlayer.x > 0)
			{
				// characterFront is used here even when characterBack is null, so it must be
				// assigned.
				characterFront.transform.localScale = new Vector3(-1, 1, 1);
			}
			else
			{
				characterFront.transform.localScale = new Vector3(1, 1, 1);
			}
		}
	}

	/// <summary>
	/// Measures the aim from the active gun pivot rather than the character. Which pivot is used is
	/// chosen by where the target lies relative to the character's position.
	/// </summary>
	private void DoSetGunShot(Vector3 targetPoint)
	{
		target = characterWeapon.Target(targetPoint);
		distanceWithPlayer = targetPoint - transform.position;
		if (targetPoint.y > transform.position.y)
		{
			if (characterBack != null)
			{
				characterBack.SetActive(true);
				characterFront.SetActive(false);
			}
			distance = targetPoint - gunBehind.transform.position;
			if (distanceWithPlayer.x > 0)
			{
				// Atan2 gives -180 to 180 degrees; adding 360 and taking the remainder maps it to
				// 0-360, so offset (1,1) gives 45 and (-1,-1) gives 225.
				angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
				angle = (angle + 360) % 360;
				if (characterBack != null)
				{
					characterBack.transform.localScale = new Vector3(1, 1, 1);
				}
				angle += angleBonusUpRight;
			}
			else
			{
				angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
				angle = (angle + 360) % 360;

				if (characterBack != null)
				{
					characterBack.transform.localScale = new Vector3(-1, 1, 1);

				}
				// For example, offset (-1,1) gives 135, so an angleBonusUpLeft of 180 leaves a
				// local angle of 45.
				angle = angleBonusUpLeft - angle;
			}
			gunBehind.transform.localEulerAngles = new Vector3(0, 0, angle);
			// Mathf.Lerp clamps t to 0-1, so an angle of 45 puts the behind gun halfway between
			// min and max, and 90 or more gives maxDistanceBehind. Only the local x of
			// objGunBehind moves.
			gunDistance = Mathf.Lerp(minDistanceBehind, maxDistanceBehind, angle / 90);
			if (objGunBehind != null)
			{
				Vector3 p = objGunBehind.transform.localPosition;
				p.x = gunDistance;
				objGunBehind.transform.localPosition = p;
			}

		}
		else
		{

			if (characterBack != null)
			{
				characterBack.SetActive(false);
				characterFront.SetActive(true);
			}
			distance = targetPoint - gunFront.transform.position;
			if (distanceWithPlayer.x > 0)
			{
				angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
				angle = (angle + 360) % 360;
				characterFront.transform.localScale = new Vector3(-1, 1, 1);
				angle = angleBonusDownRight - angle;
			}
			else
			{
				angle = Mathf.Atan2(distance.y, distance.x) * Mathf.Rad2Deg;
				angle = (angle + 360) % 360;
				characterFront.transform.localScale = new Vector3(1, 1, 1);
				angle += angleBonusDownLeft;

			}
			gunFront.transform.localEulerAngles = new Vector3(0, 0, angle);
		}

		// The direction comes from the gun-relative distance, not distanceWithPlayer, so it starts
		// at whichever gun was active.
		Vector2 shootDirection = distance.normalized;
		characterWeapon.UpdateShootDirection(shootDirection);

	}

	public void RotateGun(Vector3 targetPoint)
	{
	}

	public void DespawnBullet(GameObject bullet)
	{
		// Untracked bullets are still returned to the pool; only the list removal depends on
		// membership.
		if (bullets.Contains(bullet))
		{
			bullets.Remove(bullet);
		}
		SimplePool.Despawn(bullet.gameObject);
	}

	public Vector3 GetDiretion()
	{
		return distance.normalized;
	}
	public void SetDirection(Vector3 dir, float percent)
	{

		// Aims along dir for a fraction of the bullet's full travel. For example, lifetime 2,
		// speed 5 and percent 0.5 put the point 5 units from objRange.
		Vector3 tmpPoint = this.CharacterWeapon.objRange.transform.position + dir.normalized * characterWeapon.currentLifeTime * characterWeapon.currentSpeed * percent;
		distance = dir.normalized * characterWeapon.currentLifeTime * characterWeapon.currentSpeed * percent;
		target = characterWeapon.Target(tmpPoint);
		characterWeapon.UpdateShootDirection(dir.normalized);
	}

	public void ShootTarget(Vector3 pos)
	{
		// Measures from objRange rather than the gun pivots, so ReTarget can later rebuild the
		// same point from this offset.
		this.distance = pos - this.CharacterWeapon.objRange.transform.position;
		target = characterWeapon.Target(pos);
		characterWeapon.UpdateShootDirection(distance.normalized);
	}

	public Vector3 ReTarget()
	{
		// Reapplies the stored offset from objRange's current position, so the target follows the
		// character if it has moved since the last aim.
		Vector3 tmpPoint = this.CharacterWeapon.objRange.transform.position + distance;
		target = characterWeapon.Target(tmpPoint);
		characterWeapon.UpdateShootDirection(distance.normalized);
		return target;
	}

	public void LookDirection(Vector3 dir)
	{

		if (!canControl)
			return;
		// Turns the gun from a bare direction without touching distance or target. It also sets
		// both weapon sprites to the shoot scale, with weaponBehind mirrored on x.
		if (dir.y > 0)
		{
			if (characterBack != null)
			{
				characterBack.SetActive(true);
				characterFront.SetActive(false);
			}
			characterWeapon.weaponFront.transform.localScale = new Vector3(GameConst.WEAPON_SHOOT_SCALE, GameConst.WEAPON_SHOOT_SCALE, 1);
			characterWeapon.weaponBehind.transform.localScale = new Vector3(-GameConst.WEAPON_SHOOT_SCALE, GameConst.WEAPON_SHOOT_SCALE, 1);

			if (dir.x > 0)
			{
				angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				angle = (angle + 360) % 360;
				if (characterBack != null)
				{
					characterBack.transform.localScale = new Vector3(1, 1, 1);
				}
				angle += angleBonusUpRight;
			}
			else
			{
				angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				angle = (angle + 360) % 360;

				if (characterBack != null)
				{
					characterBack.transform.localScale = new Vector3(-1, 1, 1);

				}
				angle = angleBonusUpLeft - angle;
			}
			gunBehind.transform.localEulerAngles = new Vector3(0, 0, angle);
			gunDistance = Mathf.Lerp(minDistanceBehind, maxDistanceBehind, angle / 90);
			if (objGunBehind != null)
			{
				Vector3 p = objGunBehind.transform.localPosition;
				p.x = gunDistance;
				objGunBehind.transform.localPosition = p;
			}
		}
		else
		{

			if (characterBack != null)
			{
				characterBack.SetActive(false);
				characterFront.SetActive(true);
			}
			characterWeapon.weaponFront.transform.localScale = new Vector3(GameConst.WEAPON_SHOOT_SCALE, GameConst.WEAPON_SHOOT_SCALE, 1);
			characterWeapon.weaponBehind.transform.localScale = new Vector3(-GameConst.WEAPON_SHOOT_SCALE, GameConst.WEAPON_SHOOT_SCALE, 1);

			if (dir.x > 0)
			{
				angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				angle = (angle + 360) % 360;
				characterFront.transform.localScale = new Vector3(-1, 1, 1);
				angle = angleBonusDownRight - angle;
			}
			else
			{
				angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;
				angle = (angle + 360) % 360;
				characterFront.transform.localScale = new Vector3(1, 1, 1);
				angle += angleBonusDownLeft;

			}
			gunFront.transform.localEulerAngles = new Vector3(0, 0, angle);
		}

	}

	public void ResetGun()
	{
		// Returns both guns to zero rotation and the weapons to unit scale, keeping weaponBehind
		// mirrored on x as LookDirection does.
		gunBehind.transform.localEulerAngles = Vector3.zero;
		gunFront.transform.localEulerAngles = Vector3.zero;
		characterWeapon.weaponFront.transform.localScale = new Vector3(1, 1, 1);
		characterWeapon.weaponBehind.transform.localScale = new Vector3(-1, 1, 1);

	}

	public Vector3 GetTarget()
	{
		return target;
	}

	public bool Shoot(int bulletID, bool fireOnEvent = false, GameUtils.GameActionCallBack OnCompleteShotAction = null)
	{
		// Returns false without setting hasShoot when control is off; otherwise it fires along the
		// last stored offset and returns the weapon's result.
		if (!canControl)
			return false;
		hasShoot = true;
		return characterWeapon.Fire(this, distance.normalized, bulletID, fireOnEvent, OnCompleteShotAction);
	}

	public void ShootWithDelay(Vector3 gunPos, Vector2 direction, Vector3 targetPos, int bulletID, long delayTime, int numberShot)
	{
		// Takes direction as given instead of measuring it, and fires without checking canControl.
		distance = direction;
		target = characterWeapon.Target(targetPos);
		hasShoot = true;
		characterWeapon.FireWithDelay(this, distance.normalized, gunPos, bulletID, delayTime, numberShot);
	}

	public void ShootWithDelay(Vector3 distance, int bulletID, long delayTime)
	{
	}

	public bool GetAttacking()
	{
		return isAttacking;
	}
	public void SetAttacking(bool isAtt)
	{
		isAttacking = isAtt;
	}

	public void ApplyGunBehind(GameObject gun, float minDistance, float maxDistance)
	{
		// Replaces the object whose local x is driven by gunDistance on the next aim.
		objGunBehind = gun;
		minDistanceBehind = minDistance;
		maxDistanceBehind = maxDistance;
	}

	void OnDisable()
	{
		// Stops the coroutines started on this component when it is disabled.
		StopAllCoroutines();
	}
}
