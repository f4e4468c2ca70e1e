/*
 * On Space or OnPressSkill, takes aiming away from the player's CharacterMainController and sweeps
 * the gun in full circles while firing. It hands control back after numberRound rounds.
 */
using UnityEngine;

public class CharacterTestSkill : MonoBehaviour
{
	CharacterMainController characterController;
	float angle;
	float angleBonus;

	float timeOutAutoFire;
	public float speedAngle;
	public int numberRound;
	int index;
	// Use this for initialization
	void Start()
	{

	}

	// Update is called once per frame
	void Update()
	{
		if (characterController == null)
		{
			// The player is looked up again each frame until it is found.
			characterController = Singleton<GameManager>.Instance.player.GetComponent<CharacterMainController>();
		}
		if (characterController == null)
			return;
		if (characterController.ShootCanControl)
		{
			if (Input.GetKeyDown(KeyCode.Space))
			{
				characterController.ShootCanControl = false;
				angle = characterController.ShootAngle;
				angleBonus = 0;
				index = 0;
			}
		}
		else
		{

			// Fires at most once per frame, and no more often than every 0.02 seconds.
			if (timeOutAutoFire > 0)
			{
				timeOutAutoFire -= Time.deltaTime;
			}
			else
			{
				timeOutAutoFire = 0.02f;
				characterController.Shoot();
			}
			// angleBonus counts the degrees swept in this round, so a speedAngle of 180 completes
			// a round in 2 seconds. The aim point lies one unit from the player at the current
			// angle.
			if (angleBonus < 360)
			{
				angleBonus += speedAngle * Time.deltaTime;
				angle = (angle + speedAngle * Time.deltaTime) % 360;
				Vector2 targetPos = new Vector2(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad)) + (Vector2)characterController.transform.position;
				characterController.SetGunPos(targetPos);
			}
			else
			{
				index++;
				// A numberRound of 0 or 1 still runs one round.
				if (index >= numberRound)
				{
					characterController.ShootCanControl = true;
				}
				else
				{
					angleBonus = 0;
				}
			}
		}
		if (characterController.MoveCanMove)
		{
		}

	}

	public void OnPressDash()
	{
	}
	public void OnPressSkill()
	{
		if (characterController.ShootCanControl)
		{
			characterController.ShootCanControl = false;
			angle = characterController.ShootAngle;
			angleBonus = 0;
			index = 0;
		}
	}
}
