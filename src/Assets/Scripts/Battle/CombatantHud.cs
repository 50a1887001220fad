/*
 * Draws the floating battle HUD for one combatant: an HP bar, speech balloons, state and
 * buff/debuff icons, damage and heal numbers, a kill-streak effect and a special tag.
 * CreateWithGameObject builds an instance from a Resources prefab, and Init binds it to a
 * combatant, parents it under the HUD root and attaches a UIFollowTarget that keeps the icon
 * groups over the combatant. Init also starts a coroutine that places and scales the damage text
 * over the combatant's head on every frame. Combat calls such as ShowHitInfo, ShowHeal and
 * ShowKill pick a font and animation from BattleEffectConfig and add entries to the HUDTextEx,
 * which a 2-second timer switches off once it has nothing left to show. Show and Hide toggle the
 * icon groups and restart the placement coroutine, and Destroy hands the object back to
 * CombatantHudPool rather than destroying it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Core;
using UnityEngine;

public class CombatantHud : MonoBehaviour {

	/// <summary>
	/// Buff and debuff icons under one root; Show, Hide and HideBuffDebuff toggle the root, while
	/// SetHasBuff and SetHasDebuff toggle the single icons.
	/// </summary>
	[Serializable]
	public class BuffDebuffConfig {
		public GameObject root;
		public GameObject buffIcon;
		public GameObject debuffIcon;
	}

	/// <summary>
	/// Holds one slider per side, and only the one chosen by HpBar is switched on after Init.
	/// </summary>
	[Serializable]
	public class HpBarConfig {
		public GameObject root;
		public UISlider playerTeam;
		public UISlider friendTeam;
		public UISlider enemyTeam;
	}

	[Serializable]
	public class SpeechBalloonConfig {
		public GameObject root;
		public SpeechBalloon playerSkill;
		public SpeechBalloon enemySkill;
		public SpeechBalloon reactionSkill;
	}

	/// <summary>
	/// State icons under one root; Show hides all of them first, so at most one icon is lit at a
	/// time.
	/// </summary>
	[Serializable]
	public class StateConfig {
		public GameObject root;
		public GameObject silence;
		public GameObject blind;
		public GameObject fear;
		public GameObject stun;

		public void Hide() {
			silence.SetActive(false);
			blind.SetActive(false);
			fear.SetActive(false);
			stun.SetActive(false);
		}

		/// <summary>
		/// Only the codes 8, 4, 1 and 2 light an icon; any other value leaves every icon hidden.
		/// </summary>
		public void Show(int state) {
			Hide();

			switch (state) {
				case 8:
					silence.SetActive(true);
					break;
				case 4:
					fear.SetActive(true);
					break;
				case 1:
					blind.SetActive(true);
					break;
				case 2:
					stun.SetActive(true);
					break;
			}
		}
	}

	/// <summary>
	/// Read by UpdateDamageTagTransform; damageTagOffset multiplies the combatant's headTopOffset,
	/// and the other four fields map camera distance to tag scale.
	/// </summary>
	[Serializable]
	public class DamageTagScalingConfig
	{
		public float minScaleDistance;
		public float maxScaleDistance;
		public float minScale;
		public float maxScale;
		public float damageTagOffset;
	}

	public BuffDebuffConfig buffDebuffConfig = new BuffDebuffConfig();
	public HpBarConfig hpBarConfig = new HpBarConfig();
	public SpeechBalloonConfig speechBalloonConfig = new SpeechBalloonConfig();
	public StateConfig stateConfig = new StateConfig();
	public DamageTagScalingConfig damageTagConfig = new DamageTagScalingConfig();
	/// <summary>
	/// Changed by Show, Hide and OnDisable; Show and Hide return early when the flag already has
	/// the value they would set.
	/// </summary>
	private bool _isVisible = true;
	public float followTargetOffset;

	private Camera _uiCamera;
	private Camera _gameCamera;
	/// <summary>
	/// Raised by every ShowDamageTag call, so only the newest WaitForCompletion may switch the
	/// damage text off.
	/// </summary>
	private int _damageTagId;
	public HUDTextEx _damageTag;
	public KillStreakEffect KillStreakEffect;
	public float killStreakOffset;

	private bool _isPlayerTeam;
	private Combatant _combatant;
	private UIFollowTarget _followTarget;

	/// <summary>
	/// Set when Init runs while the object is inactive, because a coroutine cannot be started on an
	/// inactive GameObject; OnEnable starts it later.
	/// </summary>
	private bool _reserveStartCourtine;
	/// <summary>
	/// Generation number for UpdateDamageTagTransform: each start raises it, and an older loop ends
	/// as soon as it sees a newer value.
	/// </summary>
	private int _updateDamageTagId = 0;

	/// <summary>
	/// Returns null when the prefab fails to load, when instantiation yields no GameObject, or when
	/// the instance has no CombatantHud component, in which case the instance is destroyed first.
	/// </summary>
	public static CombatantHud CreateWithGameObject() {
		UnityEngine.Object obj = Resources.Load("Ui/Combat/CombatantHUD_Prefab");
		if (!obj) {
			return null;
		}

		GameObject go = Instantiate(obj) as GameObject;
		if (!go) {
			return null;
		}

		CombatantHud hud = go.GetComponent<CombatantHud>();
		if (hud == null) {
			Destroy(go);
			return null;
		}

		return hud;
	}

	public HUDTextEx DamageTag
	{
		get
		{
			return _damageTag;
		}
	}

	/// <summary>
	/// A teamFlag of 0 gives the friend slider for helpers and the player slider for everyone else;
	/// any other team gets the enemy slider. It reads _combatant, so it needs Init.
	/// </summary>
	UISlider HpBar
	{
		get
		{
			if (_isPlayerTeam)
			{
				if (_combatant.isHelper)
				{
					return hpBarConfig.friendTeam;
				}
				else
				{
					return hpBarConfig.playerTeam;
				}
			}

			return hpBarConfig.enemyTeam;
		}
	}

	public SpeechBalloon SpeechBalloon
	{
		get
		{
			if (_isPlayerTeam)
			{
				return speechBalloonConfig.playerSkill;
			}

			return speechBalloonConfig.enemySkill;
		}
	}

	public SpeechBalloon SpeechBalloonForReaction
	{
		get
		{
			return speechBalloonConfig.reactionSkill;
		}
	}

	/// <summary>
	/// Must run before the HUD is used, because most members read _combatant. The objects are first
	/// all hidden and then only the right HP bar is shown, so a pooled instance drops the state
	/// left by its earlier combatant.
	/// </summary>
	public void Init(Combatant combatant) {
		_combatant = combatant;

		if (_combatant.teamFlag == 0) {
			_isPlayerTeam = true;
		}
		else {
			_isPlayerTeam = false;
		}

		gameObject.name = "[MonsterHud]" + combatant.name;

		// Makes the HUD a child of the shared HUD root so that it is drawn by the UI hierarchy.
		NGUITools.AddChildInstance(HUDRoot.Instance, gameObject);

		CreateDamageTag();

		if (KillStreakEffect != null) {
			KillStreakEffect.gameObject.SetActive(false);
		}
		StartFollow();

		buffDebuffConfig.buffIcon.SetActive(false);
		buffDebuffConfig.debuffIcon.SetActive(false);

		hpBarConfig.enemyTeam.gameObject.SetActive(false);
		hpBarConfig.friendTeam.gameObject.SetActive(false);
		hpBarConfig.playerTeam.gameObject.SetActive(false);

		speechBalloonConfig.enemySkill.gameObject.SetActive(false);
		speechBalloonConfig.playerSkill.gameObject.SetActive(false);
		speechBalloonConfig.reactionSkill.gameObject.SetActive(false);

		stateConfig.Hide();

		HpBar.gameObject.SetActive(true);

		if (gameObject.activeInHierarchy == true)
		{
			// Raising the id first ends any placement loop left running from an earlier use.
			StartCoroutine(UpdateDamageTagTransform(++_updateDamageTagId));
			_reserveStartCourtine = false;
		}
		else
		{
			_reserveStartCourtine = true;
		}
	}

	void OnEnable()
	{
		if (_reserveStartCourtine == true)
		{
			StartCoroutine(UpdateDamageTagTransform(++_updateDamageTagId));
			_reserveStartCourtine = false;
		}
	}

	/// <summary>
	/// Stops all coroutines, including the placement loop and the damage timers, and detaches the
	/// follower; a later Init turns it back on through StartFollow.
	/// </summary>
	public void Reset() {
		StopAllCoroutines();

		if (_followTarget != null) {
			_followTarget.enabled = false;
			_followTarget.target = null;
		}
	}

	/// <summary>
	/// Unity stops coroutines when the object is disabled, and clearing the flag lets the next Show
	/// run instead of returning early.
	/// </summary>
	void OnDisable() {
		_isVisible = false;
	}

	/// <summary>
	/// Runs its body only once per instance; a pooled HUD keeps its damage text object across
	/// combatants.
	/// </summary>
	void CreateDamageTag() {
		if (_damageTag != null) {
			return;
		}

		// The tag is placed at the origin of its parent, and the placement loop moves it over the
		// head later on.
		GameObject tag = NGUITools.AddChildInstance(gameObject, Instantiate(Resources.Load("Ui/Combat/DamageTag")) as GameObject);
		tag.transform.position = Vector3.zero;
		tag.transform.localPosition = new Vector3(0, 0, 0);
		_damageTag = tag.GetComponentInChildren<HUDTextEx>();
		_damageTag.enabled = false;
	}

	/// <summary>
	/// The follower component stays on the object across pool reuse, so the four groups are
	/// registered with it only on the first call; later calls just enable it again and retarget it.
	/// </summary>
	void StartFollow() {
		if (_followTarget == null) {
			_followTarget = gameObject.AddComponent<UIFollowTarget>();
			_followTarget.AddIsolateChild(speechBalloonConfig.root);
			_followTarget.AddIsolateChild(stateConfig.root);
			_followTarget.AddIsolateChild(buffDebuffConfig.root);
			_followTarget.AddIsolateChild(hpBarConfig.root);
		}
		else {
			_followTarget.enabled = true;
		}

		_followTarget.heightOffset = followTargetOffset;
		_followTarget.zDepth = 0;
		_followTarget.target = _combatant.gameObject.transform;
		_followTarget.uiCamera = BattleCamera.Instance.HudCamera;
	}

	/// <summary>
	/// Clears the text and removes the special tag at once before pooling, so the next combatant
	/// starts with neither.
	/// </summary>
	public void Destroy() {
		DamageTag.Clear();
		HideSpecialTag(true);
		CombatantHudPool.Instance.Release(this);
	}

	public void Activate() {
		gameObject.SetActive(true);
	}

	public void Deactivate() {
		gameObject.SetActive(false);
		DamageTag.Clear();
		HideSpecialTag(true);
	}

	//상태이상추가
	public void OnAddState(int state) {
		stateConfig.Show(state);
	}

	//상태이상제거
	public void OnRemoveState(int state) {
		stateConfig.Hide();
	}

	//상태이상제거
	public void HideState() {
		stateConfig.Hide();
	}

	//Hp% 변화
	public void SetHpRatio(float ratio) {
		if (!HpBar) {
			return;
		}

		HpBar.sliderValue = ratio;
	}
	
	//Show HP BAR
	public void ShowHpBar() {
		if (!HpBar) {
			return;
		}

		HpBar.gameObject.SetActive(true);
	}

	//Hide HP BAR
	public void HideHpBar() {
		if (!HpBar) {
			return;
		}

		HpBar.gameObject.SetActive(false);
	}

	//버프 아이콘
	public void SetHasBuff(bool has) {
		if (!buffDebuffConfig.buffIcon) {
			return;
		}
		
		buffDebuffConfig.buffIcon.SetActive(has);
	}

	//디버프 아이콘
	public void SetHasDebuff(bool has) {
		if (!buffDebuffConfig.debuffIcon) {
			return;
		}
		
		buffDebuffConfig.debuffIcon.SetActive(has);
	}

	//버프/디버프 아이콘 숨기기
	public void HideBuffDebuff() {
		buffDebuffConfig.root.SetActive(false);
	}

	//공격에 대한 결과 표시
	public void ShowHitInfo(Combatant attacker, Core.Event evt) {
		if (evt.frame.damage > 0) {
			int damage = evt.frame.damage;
			// isEnemy is true when the attacker's teamFlag is 0, so damage dealt by team 0 uses
			// the enemy fonts; shield hits override either team colour.
			bool isEnemy = attacker.teamFlag == 0 ? true : false;
			bool damageToShield = evt.frame.damageToShield;

			if (evt.frame.isPoisoning) {
				ShowPoisoningDmg(damage, isEnemy, damageToShield);
			}
			else if (evt.frame.isStrongDmg) {
				ShowStrongDmg(damage, isEnemy, damageToShield);
			}
			else if (evt.frame.isWeakDmg) {
				ShowWeakDmg(damage, isEnemy, damageToShield);
			}
			else if (evt.frame.isCritical) {
				ShowCritical(damage, isEnemy, damageToShield);
			}
			else {
				ShowDamage(damage, isEnemy, damageToShield);
			}
		}

		if (evt.frame.isEvade) {
			ShowEvade(attacker);
			return;
		}
	}

	//처치
	public void ShowKill(int killStreak) {
		if (killStreak <= 0) {
			return;
		}
		ShowKillStreak(killStreak);
	}
	
	//데미지 보여주기
	void ShowDamage(int damage, bool isEnemy, bool damageToShield) {
		HUDTextEx.EntryFontConfig fontConfig;
		if (damageToShield)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.normShieldDmgFont;
		}
		else if (isEnemy)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.normEnemyDmgFont;
		}
		else
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.normFriendDmgFont;
		}
		var animConfig = BattleEffectConfig.instance.damageTextEffects.normDmgAnim;
		ShowDamageTag(-damage, fontConfig, animConfig);
	}

	//크리티컬 보여주기
	void ShowCritical(int damage, bool isEnemy, bool damageToShield) {
		HUDTextEx.EntryFontConfig fontConfig;
		if (damageToShield)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.critShieldDmgFont;
		}
		else if (isEnemy)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.critEnemyDmgFont;
		}
		else
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.critFriendDmgFont;
		}
		var animConfig = BattleEffectConfig.instance.damageTextEffects.critDmgAnim;
		ShowDamageTag(string.Format("{0}!", -damage), fontConfig, animConfig);
	}

	//취약보여주기
	void ShowWeakDmg(int damage, bool isEnemy, bool damageToShield) {
		HUDTextEx.EntryFontConfig fontConfig;
		if (damageToShield)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.weakShieldDmgFont;
		}
		else if (isEnemy)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.weakEnemyDmgFont;
		}
		else
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.weakFriendDmgFont;
		}
		var animConfig = BattleEffectConfig.instance.damageTextEffects.weakDmgAnim;
		ShowDamageTag(-damage, fontConfig, animConfig);
	}

	void ShowStrongDmg(int damage, bool isEnemy, bool damageToShield) {
		HUDTextEx.EntryFontConfig fontConfig;
		if (damageToShield)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.strongShieldDmgFont;
		}
		else if (isEnemy)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.strongEnemyDmgFont;
		}
		else
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.strongFriendDmgFont;
		}
		var animConfig = BattleEffectConfig.instance.damageTextEffects.strongDmgAnim;
		ShowDamageTag(string.Format("{0}", -damage), fontConfig, animConfig);
	}

	void ShowPoisoningDmg(int damage, bool isEnemy, bool damageToShield) {
		HUDTextEx.EntryFontConfig fontConfig;
		if (damageToShield)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.poisoningShieldDmgFont;
		}
		else if (isEnemy)
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.poisoningEnemyDmgFont;
		}
		else
		{
			fontConfig = BattleEffectConfig.instance.damageTextEffects.poisoningFriendDmgFont;
		}
		var animConfig = BattleEffectConfig.instance.damageTextEffects.poisoningDmgAnim;
		ShowDamageTag(string.Format("{0}", -damage), fontConfig, animConfig);
	}

	//회피 보여주기
	void ShowEvade(Combatant attacker) {
		ShowDamageTag(StringResourceManager.localize("MISS!", false),
					  BattleEffectConfig.instance.damageTextEffects.evadeFont,
					  BattleEffectConfig.instance.damageTextEffects.evadeAnim);
	}

	//회복 보여주기
	public void ShowHeal(int amt) {
		var fontConfig = BattleEffectConfig.instance.damageTextEffects.healFont;
		var animConfig = BattleEffectConfig.instance.damageTextEffects.healAnim;
		ShowDamageTag(amt, fontConfig, animConfig);
	}

	/// <summary>
	/// Uses the cameras cached by UpdateDamageTagTransform, so it needs that loop to have run at
	/// least once. Here killStreakOffset is added to headTopOffset, whereas the damage text
	/// multiplies it.
	/// </summary>
	void ShowKillStreak(int killStreakCount) {
		if (KillStreakEffect == null) {
			return;
		}

		var pos = _combatant.cachedTransform.position + new Vector3(0,  _combatant.headTopOffset + killStreakOffset, 0);
		// Maps the world point to viewport space with the game camera, then back into the world of
		// the UI camera, so the effect lands over the combatant on screen.
		var gqPoint = _gameCamera.WorldToViewportPoint(pos);
		var uiPoint = _uiCamera.ViewportToWorldPoint(gqPoint);
		KillStreakEffect.transform.position = uiPoint;

		pos = KillStreakEffect.transform.localPosition;
		// Rounds the local x and y down to whole numbers and zeroes z.
		pos.x = Mathf.FloorToInt(pos.x);
		pos.y = Mathf.FloorToInt(pos.y);
		pos.z = 0;
		KillStreakEffect.transform.localPosition = pos;

		KillStreakEffect.Show(killStreakCount);
	}

	/// <summary>
	/// The entry is added even while the object is inactive, but the 2-second shutdown timer is
	/// started only when it is active.
	/// </summary>
	void ShowDamageTag(object text, HUDTextEx.EntryFontConfig fontConfig, HUDTextEx.EntryAnimationConfig animConfig) {
		if (DamageTag == null) {
			Logger.Log("DamageTag Is Null");
			return;
		}

		DamageTag.enabled = true;
		DamageTag.Add(text, fontConfig, animConfig);

		if(gameObject.activeSelf == false) return;
		StartCoroutine(WaitForCompletion(++ _damageTagId));
	}

	IEnumerator WaitForCompletion(int damageTagId) {
		// Example: if tags are added at 0 s and 1 s, the first timer wakes at 2 s, finds an id
		// that is no longer current and exits; only the second timer, at 3 s, may disable the
		// text.
		yield return new WaitForSeconds(2);
		if(damageTagId != _damageTagId) {
			yield break;
		}
		if( ! DamageTag.IsVisible) {
			DamageTag.enabled = false;
		}
	}

	public bool IsVisible
	{
		get { return _isVisible; }
	}

	/// <summary>
	/// Does nothing when the HUD is already visible, when the HUD root is inactive or when this
	/// object is inactive in the hierarchy.
	/// </summary>
	public void Show()
	{
		if (_isVisible == true)
		{
			return;
		}

		if (HUDRoot.Instance.activeSelf == false)
		{
			return;
		}

		if (gameObject.activeInHierarchy == false)
		{
			return;
		}

		// Balloon renderers are switched rather than the balloon root, so the balloon objects stay
		// active while hidden.
		var renderers = speechBalloonConfig.root.GetComponentsInChildren<Renderer>();
		if (renderers != null)
		{
			foreach (var renderer in renderers)
			{
				renderer.enabled = true;
			}
		}

		hpBarConfig.root.SetActive(true);
		buffDebuffConfig.root.SetActive(true);
		stateConfig.root.SetActive(true);
		KillStreakEffect.transform.parent.gameObject.SetActive(true);

		_isVisible = true;

		// Restarting the loop with a new id replaces the running one, which then ends on its next
		// frame.
		StartCoroutine(UpdateDamageTagTransform(++_updateDamageTagId));
	}

	public void Hide()
	{
		if (_isVisible == false)
		{
			return;
		}

		if (HUDRoot.Instance.activeSelf == false)
		{
			return;
		}

		if (gameObject.activeInHierarchy == false)
		{
			return;
		}


		var renderers = speechBalloonConfig.root.GetComponentsInChildren<Renderer>();
		if (renderers != null)
		{
			foreach (var renderer in renderers)
			{
				renderer.enabled = false;
			}
		}

		hpBarConfig.root.SetActive(false);
		buffDebuffConfig.root.SetActive(false);
		stateConfig.root.SetActive(false);
		KillStreakEffect.transform.parent.gameObject.SetActive(false);

		KillStreakEffect.OnHide();

		_isVisible = false;

		StartCoroutine(UpdateDamageTagTransform(++_updateDamageTagId));
	}

	/// <summary>
	/// Each frame, while the id is current, it moves the damage text over the combatant whenever it
	/// is visible. In the Skill and Manual camera modes it scales the text by camera distance, and
	/// in the other modes it uses scale 1.
	/// </summary>
	private IEnumerator UpdateDamageTagTransform(int id)
	{
		// The cameras are refetched on every start, so a camera change takes effect on the next
		// Show, Hide or Init.
		_uiCamera = BattleCamera.Instance.HudCamera;
		_gameCamera = BattleCamera.Instance.GetComponent<Camera>();

		while (_updateDamageTagId == id)
		{
			if (_uiCamera != null && _gameCamera != null && _damageTag.IsVisible == true)
			{
				Vector3 pos = _combatant.cachedTransform.position + new Vector3(0, _combatant.headTopOffset*damageTagConfig.damageTagOffset, 0);
				Vector3 gqPoint = _gameCamera.WorldToViewportPoint(pos);
				Vector3 uiPoint = _uiCamera.ViewportToWorldPoint(gqPoint);
				_damageTag.CachedTransform.position = uiPoint;

				pos = _damageTag.CachedTransform.localPosition;
				pos.x = Mathf.FloorToInt(pos.x);
				pos.y = Mathf.FloorToInt(pos.y);
				pos.z = 0;
				_damageTag.CachedTransform.localPosition = pos;
			}

			if (_damageTag.IsVisible == true)
			{
				if ((BattleCamera.Instance.GetCurrentMode() == BattleCamera.CameraModeType.Skill) ||
					(BattleCamera.Instance.GetCurrentMode() == BattleCamera.CameraModeType.Manual))
				{
					// Example: minScaleDistance 5, maxScaleDistance 15, minScale 0.8 and maxScale
					// 1.2 at distance 10 give 0.5 and scale 1.0; at distance 20 the clamp gives 1
					// and scale 1.2.
					float tagScaleRef = (BattleCamera.Instance.DistanceFromTarget - damageTagConfig.minScaleDistance) / (damageTagConfig.maxScaleDistance - damageTagConfig.minScaleDistance);
					tagScaleRef = Mathf.Clamp01(tagScaleRef);
					float tagScaleVal = Mathf.Lerp(damageTagConfig.minScale, damageTagConfig.maxScale, tagScaleRef);
					_damageTag.CachedTransform.localScale = new Vector3(tagScaleVal, tagScaleVal, 1);
				}
				else
				{
					_damageTag.CachedTransform.localScale = Vector3.one;
				}
			}

			yield return null;
		}
	}

	public enum SpecialTagType
	{
		None = 0,
		Boss,		// 보스 몬스터
		Strong,		// 강력한 몬스터
		Leader,		// 리더?
		Taunt,		// 도발
	}

	private Transform _specialTag;
	public float SpecialTagOffsetY = 0.8f;
	/// <summary>
	/// Any tag already shown is destroyed first. Boss, Leader and Taunt each load a prefab, and
	/// None or any unlisted value returns after that destroy.
	/// </summary>
	public void ShowSpecialTag(SpecialTagType tagType)
	{
		if (null != _specialTag)
		{
			Destroy(_specialTag.gameObject);
		}

		switch (tagType)
		{
			case SpecialTagType.Boss:
				_specialTag = ResourceManager.LoadByPath("Ui/Combat/Balloon/BossMonsterTag_Prefab").transform;
				break;

			case SpecialTagType.Leader:
				_specialTag = ResourceManager.LoadByPath("Ui/Combat/Balloon/TeamLeaderTag_Prefab").transform;
				break;

			case SpecialTagType.Strong:
				break;

			case SpecialTagType.Taunt:
				_specialTag = ResourceManager.LoadByPath("Ui/Combat/Balloon/StrongMonsterTag_Prefab").transform;
				break;

			default:
				return;
		}

		if (null == _specialTag)
		{
			return;
		}

		NGUITools.AddChildInstance(HUDRoot.Instance, _specialTag.gameObject);

		var uiFollowTarget = _specialTag.gameObject.AddComponent<UIFollowTarget>();
		// Offset is additive over the head top, and a zDepth of -100 sets the tag apart from the
		// main HUD, which uses 0.
		uiFollowTarget.heightOffset = _combatant.headTopOffset + SpecialTagOffsetY;
		uiFollowTarget.zDepth = -100;
		uiFollowTarget.target = _combatant.cachedTransform;
		uiFollowTarget.uiCamera = BattleCamera.Instance.HudCamera;
	}

	/// <summary>
	/// Without immediate the tag fades out over half a second. The reference is cleared in both
	/// cases, so a later ShowSpecialTag will not destroy a tag that is still fading.
	/// </summary>
	public void HideSpecialTag(bool immediate = false)
	{
		if (null == _specialTag)
		{
			return;
		}

		if (immediate == true)
		{
			Destroy(_specialTag.gameObject);
		}
		else
		{
			StartCoroutine(UIUtil.AlphaOut(_specialTag.gameObject, 0.5f, true));
		}

		_specialTag = null;
	}

	// 각성 스탯 보여주기
	public void ShowWakeUpAddAtt(MonsterInfo info, int skilltype, int level) {
		StartCoroutine(ShowAddAtt(info, skilltype, level));
	}

	/// <summary>
	/// Shows each built string as friendly normal text, 0.6 s apart; three strings appear at 0, 0.6
	/// and 1.2 s. A null or empty list shows nothing.
	/// </summary>
	IEnumerator ShowAddAtt(MonsterInfo info, int skilltype, int level) {
		List<string> strs = SkillDescTool.buildAddAttStrings(info, skilltype, level);

		if (strs != null && strs.Count > 0) {
			int len = strs.Count;

			for (int i = 0; i < len; i++) {
				ShowDamageTag(strs[i],
							  BattleEffectConfig.instance.damageTextEffects.normFriendDmgFont,
							  BattleEffectConfig.instance.damageTextEffects.normDmgAnim);
				yield return new WaitForSeconds(0.6f);
			}
		}
	}
}
