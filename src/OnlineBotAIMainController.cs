/*
 * Drives an online PvP bot on top of CharacterAIMainController. Start hooks damage, death, kill
 * and match events, most of which only send random emotions. Each Update, while enabled, it counts
 * down the skill and move-to-centre delays and walks a random waypoint loop while capturing. It
 * also leaves capture on low health and announces this, or else tries skills on the attack target.
 * Capture state lives in _isCapingPoint, _isCapPoint and CaptureObject, which SetCaptureMode,
 * OnTriggerEnter2D and DiscapturePoint switch together.
 */
using UnityEngine;
using static MzU;
using static GameEvent;
using System.Collections.Generic;

public class OnlineBotAIMainController : CharacterAIMainController
{
	/// <summary>
	/// Waypoint wandering used during capture: the path, the waypoint being walked to and its
	/// index.
	/// </summary>
	bool _isMovingAround = false;
	List<Vector2> _moveAroundArray;
	Vector3 _moveAroundCurrent;
	int _moveAroundIndex = 0;

	/// <summary>
	/// Setting this also switches random movement and auto-moving to the target on or off.
	/// </summary>
	public bool CanUpdate{
		get{
			return _canUpdate;
		} set{
			_canUpdate = value;
			SetRandomMove(value);
			SetAutoMoveToTarget(value);
		}
	}
	public bool CanUpdateAttack_UseSkill = true;
	public bool CanAutoUpdateConfig = true;

	protected override void Start ()
	{
		base.Start ();
		// Integer Range excludes the upper bound, so the delay is 5 to 9.
		_temp_delayMoveToCenter = UnityEngine.Random.Range(5,10);

		// On disable, capture and wandering are dropped and movement is re-enabled, so the bot
		// starts from free movement when enabled again.
		this.OnDisableCallback += delegate {
			Debug.Log (gameObject.name + "<color=green>..........Dis2..............</color>");
			SetCaptureMode(false);
			_isMovingAround = false;
			_isCapingPoint = false;
			_isCapPoint = false;
			CanCaptureObject = false;
			CharacterController.MoveCanMove = true;
		};
		this.OnTakeDamagerCallback += delegate(float damage, ObjectGiveDamage objectDamage) {
			OnTakeDamage(damage, objectDamage);
		};
		CharacterController.OnDieCallback += OnDieCallback;
		CharacterController.OnKillOtherPlayerCallback += OnKillOtherPlayerCallback;
		GameUtils.AddHandler<PvPEvent.StartGame>(OnStartGameCallback);
		GameUtils.AddHandler<PvPEvent.RuneDisappear>(OnRuneDisCallback);
		GameUtils.AddHandler<PvPEvent.CharacterDie>(OnCharacterDieCallback);
		GameUtils.AddHandler<PvPEvent.GameEndingSoon>(OnGameEndingSoonCallback);
		Debug.LogError ("Online Add hander");
	}

	float _temp_autoSkillDelay = StopValue;
	WeltaTro.ValueObject autoSkillDelay = new WeltaTro.ValueObject(2,3.5f);
	float _temp_delayMoveToCenter = StopValue;

	/// <summary>
	/// Only a score gap above 10 triggers an emotion: smug ones when ahead, angry or crying ones
	/// when behind.
	/// </summary>
	void OnGameEndingSoonCallback(GameEvent.PvPEvent.GameEndingSoon obj) {
		int scoreMyTeam = PvPManager.Instance.GetMyTeamScore ();
		int scoreOtherTeam = PvPManager.Instance.GetOtherTeamScore ();
		if (Mathf.Abs (scoreMyTeam - scoreOtherTeam) > 10) {
			if (scoreMyTeam > scoreOtherTeam) {
				SendEmotion (new EmotionID[]{ 
					EmotionID.COOL,
					EmotionID.NUMBER_ONE
				}, new int[]{ 1, 1 }, UnityEngine.Random.Range (1, 3), 0.8f);
			} else {
				SendEmotion (new EmotionID[]{ 
					EmotionID.ANGRY,
					EmotionID.CRY
				}, new int[]{ 1, 1 }, UnityEngine.Random.Range (2, 4), 0.6f);
			}
		}
	}

	void OnCharacterDieCallback(GameEvent.PvPEvent.CharacterDie obj) {
		// Reacts only when the killer is on this bot's team.
		if (obj.killer.OnlineController.playerData.PlayerInfor.TeamCode == CharacterController.OnlineController.playerData.PlayerInfor.TeamCode) {
			SendEmotion (new EmotionID[]{ 
				EmotionID.COOL,
				EmotionID.NUMBER_ONE
			}, new int[]{ 1, 1 }, UnityEngine.Random.Range (1, 3), 0.5f);
		}
	}

	void OnRuneDisCallback(GameEvent.PvPEvent.RuneDisappear obj) {
		SendEmotion (new EmotionID[]{ 
			EmotionID.COOL,
			EmotionID.NUMBER_ONE
		}, new int[]{ 1, 1 }, UnityEngine.Random.Range (1, 3), 0.8f);
	}

	void OnStartGameCallback(GameEvent.PvPEvent.StartGame obj) {
		SendEmotion (new EmotionID[]{ 
			EmotionID.COOL,
			EmotionID.NUMBER_ONE,
			EmotionID.ANGRY,
			EmotionID.CRY
		}, new int[]{ 5,5,4,2 }, UnityEngine.Random.Range (0, 5), 0.8f);
	}

	void OnEndGameCallback(GameEvent.PvPEvent.EndGame obj) {
		int teamCode = CharacterController.OnlineController.playerData.PlayerInfor.OnlineID;
		if (teamCode != obj.teamID_win) {
			SendEmotion (new EmotionID[]{ 
				EmotionID.ANGRY,
				EmotionID.CRY
			}, new int[]{ 1,1 }, UnityEngine.Random.Range(2,4), 0.6f);
		} else {
			SendEmotion (new EmotionID[]{ 
				EmotionID.COOL,
				EmotionID.NUMBER_ONE,
				EmotionID.CRY
			}, new int[]{ 5,5,1 }, UnityEngine.Random.Range(2,4), 0.6f);
		}
	}

	void OnDieCallback ()
	{
		SendEmotion (new EmotionID[]{ 
			EmotionID.ANGRY,
			EmotionID.CRY,
			EmotionID.COOL
		}, new int[]{ 5,5,1 }, UnityEngine.Random.Range(1,3), 0.7f);
	}

	void OnKillOtherPlayerCallback ()
	{
		SendEmotion (new EmotionID[]{ 
			EmotionID.COOL,
			EmotionID.NUMBER_ONE,
			EmotionID.CRY
		}, new int[]{ 5,5,1 }, UnityEngine.Random.Range(1,3), 0.7f);
	}

	void OnTakeDamage (float damage, ObjectGiveDamage objectDamage)
	{
		// While capturing, being hit drops the capture and makes objectDamage.targetCharacter the
		// attack target.
		if (objectDamage != null && objectDamage.targetCharacter != null) {
			if (_isCapingPoint) {
				CharacterMainController characterController = objectDamage.targetCharacter;
				SetCaptureMode (false);
				SetCurentAttackTarget (characterController.transform);
			}
		}
	}

	protected override void Update ()
	{
		if (!_canUpdate)
			return;
		base.Update ();

		ManualCountdown (ref _temp_autoSkillDelay);

		// When the move-to-centre countdown reports TRUE and the bot is not capturing, it roams
		// around the map origin within 5 by 5.
		if (ManualCountdown (ref _temp_delayMoveToCenter) == TRUE) {
			if (!_isCapingPoint && !_isCapPoint) {
				AutoMoveToAroundPoint (Vector3.zero, 5 * Vector2.one);
			}
		}

		if (_isMovingAround) {
			// Distance ignores z, and z is copied before moving so the move direction stays flat.
			// On arrival a random waypoint is picked, which may be the same one.
			if (Vector3.Distance (transform.position.GetVector3WithoutZ (), _moveAroundCurrent.GetVector3WithoutZ ()) > 0.1f) {
				_moveAroundCurrent.z = transform.position.z;
				CharacterController.Move (_moveAroundCurrent-transform.position, true, false);
			} else {
				_moveAroundIndex = UnityEngine.Random.Range (0, _moveAroundArray.Count);
				_moveAroundCurrent = _moveAroundArray [_moveAroundIndex];

			}
		}

		if (_isCapingPoint) {
			// Low health ends capture and raises the shared GameAIChangeProcess message naming
			// this character.
			if (IsLowHP ()) {
				SetCaptureMode (false);
				_isCapingPoint = false;
				_isCapPoint = false;

				SingletonClass<PvPEvent.GameAIChangeProcess>.Instance.character = CharacterController;
				GameUtils.RaiseMessage (SingletonClass<PvPEvent.GameAIChangeProcess>.Instance);
			}
		} else if (currentAttackTarget != null && CanUpdateAttack && CanUpdateAttack_UseSkill) {
			UseSkill (currentAttackTarget.gameObject);
		}
	}


	/// <summary>
	/// Tries the ability first, or else the available skills in order, casting at most one.
	/// </summary>
	public void UseSkill(GameObject Target)
	{
		// Skills wait until the delay holds StopValue. Each attempt below re-arms it, except the
		// ability path, which returns first.
		if (_temp_autoSkillDelay != 
			StopValue)
			return;
		if (!CharacterController.MoveController.CanUseSkill())
		{
			return;
		}
		Vector2 direction = GetAttackAIStyleTarget (Target.transform.position) - transform.position;
		if (CharacterController.AbilityController.IsAbilityAvailable())
		{
			abilityData = CharacterController.AbilityController.GetAbilityData();
			shootType = SHOOT_TYPE.STRAIGHT;
			if (abilityData.castBehavior == SKILL_CAST_TYPE.TARGET_HURL || abilityData.castBehavior == SKILL_CAST_TYPE.TARGET_HURL_DELAY)
			{
				shootType = SHOOT_TYPE.HURL;
			}
			if (abilityData.castBehavior == SKILL_CAST_TYPE.TARGET_WAVE)
			{
				shootType = SHOOT_TYPE.WAVE;
			}
			// A positive castRange aims at the target when it can be hit. Otherwise the ability is
			// cast on the bot's own position once any enemy is within DISTANCE_AUTO_ABILITY.
			if (abilityData.castRange > 0)
			{
				if (CharacterController.CheckCanShootToTarget(shootType, abilityData.castRange, Target.transform.position))
				{
					CharacterController.AbilityController.DoAbility(direction, Target.transform.position);
				}
			}
			else
			{
				if (CheckEnemyClose(GameConst.DISTANCE_AUTO_ABILITY) != null)
				{
					CharacterController.AbilityController.DoAbility(direction, transform.position);
				}
			}
			return;
		}
		else
		{
			SkillData[] listSkillAvaiable = CharacterController.GetSkillAvailable();
			if (listSkillAvaiable.Length > 0)
			{
				for (int i = 0;i < listSkillAvaiable.Length; i++)
				{
					if (listSkillAvaiable[i].skillType == SKILL_TYPE.ATTACK)
					{
						skillStat = CharacterController.SkillController.GetSkillStat(listSkillAvaiable[i].id);
						shootType = SHOOT_TYPE.STRAIGHT;
						// TARGET skills use the weapon's reach, lifeTime * speed, so lifetime 2
						// and speed 5 give range 10; other attack skills use their castRange.
						if (skillStat.CastBeviour == SKILL_CAST_TYPE.TARGET)
						{
							WeaponData weaponData = CharacterController.WeaponController.GetWeaponData();
							if (CharacterController.CheckCanShootToTarget(shootType, weaponData.lifeTime*weaponData.speed, Target.transform.position))
							{
								CharacterController.SkillController.DoSkill(listSkillAvaiable[i], direction, Target.transform.position);
								break;
							}
						}
						else
						{
							if (skillStat.CastBeviour == SKILL_CAST_TYPE.TARGET_HURL || skillStat.CastBeviour == SKILL_CAST_TYPE.TARGET_HURL_DELAY)
							{
								shootType = SHOOT_TYPE.HURL;
							}
							if (skillStat.CastBeviour == SKILL_CAST_TYPE.TARGET_WAVE)
							{
								shootType = SHOOT_TYPE.WAVE;
							}
							if (CharacterController.CheckCanShootToTarget(shootType, listSkillAvaiable[i].castRange, Target.transform.position))
							{
								CharacterController.SkillController.DoSkill(listSkillAvaiable[i], direction, Target.transform.position);
								break;
							}
						}
					}
					else if(listSkillAvaiable[i].skillType == SKILL_TYPE.DEFENSIVE || 
						listSkillAvaiable[i].skillType == SKILL_TYPE.HEALING || 
						listSkillAvaiable[i].skillType == SKILL_TYPE.UTILITY)
					{
						// The loop stops at the first support skill with stats, whether or not it
						// was cast. Healing is cast below 50% health, utility when there is an
						// attack target, and defensive when an enemy is within
						// DISTANCE_AUTO_DEFENSE.
						skillStat = CharacterController.SkillController.GetSkillStat(listSkillAvaiable[i].id);
						if (skillStat != null)
						{
							if (skillStat.Type == SKILL_TYPE.HEALING)
							{
								if (CharacterController.HealthController.GetHealthPercent() < 0.5f)
								CharacterController.SkillController.DoSkill(listSkillAvaiable[i], direction, transform.position);
							}
							else if (skillStat.Type == SKILL_TYPE.UTILITY)
							{
								if (currentAttackTarget != null)
									CharacterController.SkillController.DoSkill(listSkillAvaiable[i], direction, Target.transform.position);
							}
							else
							{
								if (CheckEnemyClose(GameConst.DISTANCE_AUTO_DEFENSE) != null)
									CharacterController.SkillController.DoSkill(listSkillAvaiable[i], direction, transform.position);
							}
							break;
						}
					}
				}
			}
		}
		_temp_autoSkillDelay = autoSkillDelay.GetValue ();
	}

	List<CharacterMainController> enemyTeam;
	/// <summary>
	/// Returns the first listed character within distance on the x-y plane, or null; the list is
	/// fetched once and cached.
	/// </summary>
	public CharacterMainController CheckEnemyClose(float distance)
	{
		if (enemyTeam == null)
		{
			enemyTeam = PvPManager.Instance.GetCharacterByTeam(CharacterController.OnlineController.playerData.PlayerInfor.TeamCode, false);
		}
		for (int i = 0; i < enemyTeam.Count; i++)
		{
			if (Vector2.Distance(enemyTeam[i].transform.position.GetVector2(), transform.position.GetVector2()) <= distance)
			{
				return enemyTeam[i];
			}
		}
		return null;
	}



	private AbilityData abilityData;
	private SHOOT_TYPE shootType;
	private SkillStat skillStat;

	/// <summary>
	/// A bound point paired with the summed distance from it to every character in the team list.
	/// </summary>
	class PointData
	{
		public Vector2 boundPoints;
		public float Distance;
	}

	/// <summary>
	/// Turning this on is ignored until a non-empty path is set.
	/// </summary>
	public void MoveAround(bool _isMovingAround)
	{
		if (_moveAroundArray == null || _moveAroundArray.Count <= 0)
			return;
		this._isMovingAround = _isMovingAround;
	}

	/// <summary>
	/// Starts the loop at a random waypoint of the given list.
	/// </summary>
	public void SetMoveAroundPath(List<Vector2> moveAroundArray = null)
	{
		_moveAroundArray = moveAroundArray;
		_moveAroundIndex = UnityEngine.Random.Range (0, _moveAroundArray.Count);
		_moveAroundCurrent = _moveAroundArray [_moveAroundIndex];
	}

	/// <summary>
	/// Capture on turns off random movement, chasing, attacks and auto-moving, and turns on
	/// waypoint wandering. Capture off reverses these and clears all capture state. With
	/// CanAutoUpdateConfig false, nothing changes.
	/// </summary>
	public void SetCaptureMode(bool isCap)
	{
		if (!CanAutoUpdateConfig)
			return;
		SetRandomMove (!isCap);
		canAutoMoveToAttackTarget = !isCap;
		CanUpdateAttack = !isCap;
		CanAutoMove = !isCap;
		MoveAround (isCap);
		if (!isCap) {
			_isCapingPoint = false;
			_isCapPoint = false;
			CaptureObject = null;
		}
	}


	public GameObject CaptureObject;
	public bool _isCapingPoint = false;
	//capture point
	void OnTriggerEnter2D(Collider2D collision)
	{
		// Capture starts on touching the assigned CaptureObject when allowed, not already
		// capturing and not low on health.
		if (CaptureObject != null && CanCaptureObject)
		{
			if (collision.gameObject == CaptureObject)
			{
				if (!_isCapingPoint)
				{
					if (!IsLowHP())
					{
						Debug.Log ("=======================> " + this.gameObject.name);
						SetCaptureMode (true);
						_isCapingPoint = true;
					}
				}
			}
		}
	}

	public override bool IsLowHP()
	{
		if (CharacterController.CurrentHealthPercent < 0.3f)
			return true;
		// Health has recovered, so the next low-health retreat picks a new point.
		isRuningForRecover = false;
		return false;
	}

	bool isRuningForRecover = false;
	/// <summary>
	/// Retreats once per low-health spell. Bound points are sorted by summed distance to the listed
	/// team characters, and of the two with the largest sums the one farther from the bot is
	/// chosen. The bot then roams around it within 10 by 10.
	/// </summary>
	protected override void RunAndWaitForRecoverHP()
	{
		if (isRuningForRecover)
			return;
		List<CharacterMainController> team = PvPManager.Instance.GetCharacterByTeam(CharacterController.OnlineController.playerData.PlayerInfor.TeamCode, false);
		List<Vector2> boundPoints = MapFindingReader.Instance.GetBoundPoint ();

		List<PointData> pointDataList = new List<PointData> ();
		foreach (Vector2 point in boundPoints) {
			float distance = 0;
			foreach (CharacterMainController c in team) {
				distance += Vector2.Distance (c.transform.position, point);
			}
			PointData pointData = new PointData ();
			pointData.boundPoints = point;
			pointData.Distance = distance;
			pointDataList.Add(pointData);
		}
		pointDataList.Sort(delegate(PointData p1, PointData p2) {
			return p1.Distance.CompareTo (p2.Distance);
		});
		Vector2 bestPoint = pointDataList [0].boundPoints;
		if (pointDataList.Count >= 2) {
			if (Vector2.Distance (pointDataList [pointDataList.Count - 1].boundPoints, (Vector2)transform.position) > Vector2.Distance (pointDataList [pointDataList.Count - 2].boundPoints, (Vector2)transform.position))
				bestPoint = pointDataList [pointDataList.Count - 1].boundPoints;
			else
				bestPoint = pointDataList [pointDataList.Count - 2].boundPoints;
		}
		AutoMoveToAroundPoint (bestPoint, new Vector2 (10, 10));
		isRuningForRecover = true;
	}

	public override void CapturePoint()
	{
		base.CapturePoint ();
		if (CaptureObject == null)
			return;

		// Chasing is turned off so the bot keeps heading for the capture object.
		canAutoMoveToAttackTarget = false;
		base.AutoMove (CaptureObject.transform.position);
	}

	public override void DiscapturePoint()
	{
		base.DiscapturePoint ();
		// Leaving the point also restores normal movement and attacks.
		SetCaptureMode (false);
	}

	protected override bool CanMoveToAttackTarget() {
		// Chasing needs an active target that the map brush controller says this bot can see.
		if (currentAttackTarget == null || !currentAttackTarget.gameObject.activeSelf)
			return false;
		return PvPManager.Instance.ObjectMoveController.mapBrushController.CheckSeeOtherPlayer(gameObject, currentAttackTarget.gameObject);
	}

	public override void SetStyle (AIStyle aiStyle)
	{
		base.SetStyle (aiStyle);

		autoSkillDelay = aiStyle.autoSkillDelay;
		// Re-arms the skill countdown with a value from the new style's delay.
		_temp_autoSkillDelay = autoSkillDelay.GetValue ();
	}

	private void SendEmotion(EmotionID[] emotionID, int[] emotionValue, int delayTime, float successSendPercent) {
		// Range(0,100) yields 0 to 99, so 0.8 passes on 0 to 80: 81 chances in 100.
		if (UnityEngine.Random.Range (0, 100) <= successSendPercent * 100) { 
			PhotonPvPManager.Instance.SendEmotion (CharacterController.OnlineController.playerData.PlayerInfor.OnlineID, emotionID, emotionValue, delayTime);
		}
	}
}
