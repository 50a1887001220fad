/*
 * Wraps a pooled monster or avatar model. The Create overloads resolve race and role, take a model
 * from ModelPool, reuse or attach this component and run Init. Init caches the transform and
 * animator, attaches weapon models to bones, adds or removes a Shadow and applies renderer
 * settings. Animation is driven through one integer Animator parameter, with a counter that lets a
 * later state change cancel a pending return to idle. Facing changes instantly, except for world
 * bosses, which turn over a quarter second.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Appearance : MonoBehaviour
{
	public delegate void OnStartAnimationCallback(string param);

	private const string ParamAnimState = "state";

	private static Shader lowQualityShader;

	private AnimationStateType _animationState;

	/// <summary>
	/// Incremented by every ChangeAnimationState, and TransitionToIdle compares against it to tell
	/// whether a newer state has replaced its own.
	/// </summary>
	private int _curAnimStateId;

	/// <summary>
	/// Weapon models parented under this model's bones, which ApplyRenderer styles and Destroy
	/// removes.
	/// </summary>
	private List<GameObject> _equipItems;

	private Core.MonsterRoleType _roleType;

	private int _grade;

	public Appearance.OnStartAnimationCallback StartAnimationCallback;

	public ModelInfo ModelInfo
	{
		get;
		private set;
	}

	public Transform CachedTransform
	{
		get;
		private set;
	}

	public Animator CachedAnimator
	{
		get;
		private set;
	}

	public float Height
	{
		get;
		private set;
	}

	public AnimationStateType CurAnimationState
	{
		get
		{
			return this._animationState;
		}
	}

	public int RaceType
	{
		get;
		set;
	}

	public Core.MonsterRoleType RoleType
	{
		get
		{
			return this._roleType;
		}
	}

	public static Shader getLowQualityShader()
	{
		// The shader is cached once found, and if Shader.Find returns null the lookup is retried
		// on the next call.
		if (Appearance.lowQualityShader == null)
		{
			Appearance.lowQualityShader = Shader.Find("Mobile/Unlit (Supports Lightmap)");
		}
		return Appearance.lowQualityShader;
	}

	public static Appearance Create(Core.MonsterInfo info)
	{
		Appearance result = Appearance.Create(info.raceType, info.roleType, info.grade);
		return result;
	}

	public static Appearance Create(AvatarSchema avatar)
	{
		Appearance result = Appearance.Create(avatar.raceType, avatar.roleType, avatar.grade);
		return result;
	}

	/// <summary>
	/// Returns null when the race has no balance data, and otherwise uses the race's role type.
	/// </summary>
	public static Appearance Create(int raceType, int grade = 0)
	{
		Core.MonsterRaceInfo monsterRaceInfo = Core.BalanceManager.getMonsterParameter().findRaceInfo(raceType);
		if (monsterRaceInfo != null)
		{
			return Appearance.Create(raceType, monsterRaceInfo.roleType, grade);
		}
		return null;
	}

	public static Appearance Create(int raceType, int roleType, int grade)
	{
		// Reuses an Appearance already on the pooled object, so reuse does not stack components.
		GameObject gameObject = ModelPool.Instance.Get(raceType, roleType);
		Appearance appearance = gameObject.GetComponent<Appearance>();
		if (appearance == null)
		{
			appearance = gameObject.AddComponent<Appearance>();
		}
		appearance.Init(raceType, grade);
		return appearance;
	}

	public static void SetScale(Appearance target, float scale)
	{
		// d is the ratio of the new scale to the old x scale, passed to Shadow so it resizes by
		// the same factor: going from scale 1 to 2 gives d = 2.
		float d = scale / target.transform.localScale.x;
		target.transform.localScale = new Vector3(scale, scale, scale);
		Shadow component = target.GetComponent<Shadow>();
		if (component != null)
		{
			component.RecalculateSize(d);
		}
	}

	private void Init(int raceType, int grade)
	{
		Core.MonsterRaceInfo monsterRaceInfo = Core.BalanceManager.getMonsterParameter().findRaceInfo(raceType);
		// Unknown races return early, leaving the cached transform, animator and model info unset.
		if (monsterRaceInfo == null)
		{
			return;
		}
		this.RaceType = raceType;
		this.CachedAnimator = base.GetComponent<Animator>();
		this.CachedTransform = base.transform;
		this._roleType = (Core.MonsterRoleType)monsterRaceInfo.roleType;
		this._grade = grade;
		// Falls back to a default ModelInfo when the race has no entry.
		this.ModelInfo = (ModelInfoDB.Instance.Find(raceType) ?? new ModelInfo());
		// Wild mobs get weapons only when their model info names an animation role, and all other
		// races always get them.
		if (Core.MonsterRaceTypeUtil.IsWildMob(raceType))
		{
			if (this.ModelInfo.Animation != Core.MonsterRoleType.None)
			{
				this._equipItems = this.EquipWeapon();
			}
		}
		else
		{
			this._equipItems = this.EquipWeapon();
		}
		BattleStage instance = BattleStage.Instance;
		bool lowQualityShadow = LocalSaveData.LowQualityShadow;
		Shadow shadow = base.GetComponent<Shadow>();
		// With the low-quality shadow setting, a Shadow component is added if missing, and
		// otherwise any existing one is destroyed.
		if (lowQualityShadow)
		{
			if (shadow == null)
			{
				shadow = base.gameObject.AddComponent<Shadow>();
				shadow.Create(raceType);
				shadow.Show();
			}
		}
		else if (shadow != null)
		{
			UnityEngine.Object.DestroyObject(shadow);
		}
		// Uses the battle stage's config when a stage exists, and a null config still lets
		// ApplyRenderer set the height and the low-quality shader.
		RendererConfig config = (!(instance != null)) ? null : instance.rendererConfig;
		this.ApplyRenderer(config);
	}

	public void ApplyRenderer(RendererConfig config)
	{
		if (config != null)
		{
			// Ambient light is global, so the last config applied sets it for the whole scene.
			RenderSettings.ambientLight = config.ambient;
		}
		SkinnedMeshRenderer componentInChildren = base.GetComponentInChildren<SkinnedMeshRenderer>();
		if (componentInChildren != null)
		{
			// Height is the mesh bounds' half-height times the local y scale: extents.y 1.2 at
			// scale 0.5 gives 0.6, and models without a skinned mesh use 0.5.
			this.Height = componentInChildren.bounds.extents.y * this.CachedTransform.localScale.y;
			componentInChildren.castShadows = true;
			componentInChildren.receiveShadows = false;
			Appearance.ApplyRenderer(config, componentInChildren);
		}
		else
		{
			this.Height = 0.5f;
		}
		if (this._equipItems != null)
		{
			foreach (GameObject current in this._equipItems)
			{
				// Each weapon's first renderer gets the same material settings as the body.
				Renderer componentInChildren2 = current.GetComponentInChildren<Renderer>();
				Appearance.ApplyRenderer(config, componentInChildren2);
			}
		}
	}

	private static void ApplyRenderer(RendererConfig config, Renderer meshRenderer)
	{
		bool lowQualityShader = LocalSaveData.LowQualityShader;
		if (lowQualityShader)
		{
			// Reading Renderer.material gives this renderer its own material instance, so changes
			// do not reach other models sharing the asset. The low-quality setting swaps the
			// shader and ignores the config, and otherwise colors and outline are set only when a
			// config exists.
			meshRenderer.material.shader = Appearance.getLowQualityShader();
		}
		else if (config != null)
		{
			meshRenderer.material.SetColor("_Color", config.highlightColor);
			meshRenderer.material.SetColor("_SColor", config.shadowColor);
			meshRenderer.material.SetColor("_OutlineColor", config.outlineColor);
			meshRenderer.material.SetFloat("_Outline", config.outlineWidth);
		}
	}

	/// <summary>
	/// Destroys only the attached weapon models, not this object.
	/// </summary>
	public void Destroy()
	{
		if (this._equipItems != null)
		{
			foreach (GameObject current in this._equipItems)
			{
				UnityEngine.Object.Destroy(current);
			}
			this._equipItems.Clear();
		}
	}

	public void SetVisible(bool visible)
	{
		base.gameObject.SetActive(visible);
	}

	public void SetRotation(Quaternion rot)
	{
		this.CachedTransform.rotation = rot;
	}

	public void Look(Vector3 pos)
	{
		// Flattens the target to the model's height so that it turns only around the vertical
		// axis.
		pos.y = this.CachedTransform.position.y;
		if (Core.MonsterRaceTypeUtil.IsWorldBoss(this.RaceType))
		{
			// World bosses turn smoothly over 0.25 seconds, and only while active, since
			// coroutines need an active object.
			if (base.gameObject.activeSelf)
			{
				base.StartCoroutine(this.Look(pos, 0.25f));
			}
		}
		else
		{
			this.CachedTransform.LookAt(pos);
		}
	}

	private IEnumerator Look(Vector3 pos, float duration)
	{
		Vector3 direction = pos - this.CachedTransform.position;
		Quaternion startRotation = this.CachedTransform.rotation;
		Quaternion targetRotation = Quaternion.LookRotation(direction);
		float elapsed = 0f;
		while (elapsed <= duration)
		{
			// Elapsed time follows the battle time scale, so at timeScale 2 the 0.25 s turn takes
			// about 0.125 s. Slerp clamps a last step past 1 to the target rotation.
			elapsed += Time.deltaTime * BattleScene.Instance.timeScale;
			this.CachedTransform.rotation = Quaternion.Slerp(startRotation, targetRotation, elapsed / duration);
			yield return null;
		}
	}

	public void ChangeAnimationState(AnimationStateType type, bool transitionToIdle = true)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		if (this.CachedAnimator == null)
		{
			return;
		}
		// The integer "state" parameter selects the Animator state, and the id increment
		// invalidates any pending TransitionToIdle.
		this.CachedAnimator.SetInteger("state", (int)type);
		this._animationState = type;
		this._curAnimStateId++;
		if (transitionToIdle)
		{
			// Cast, Win, Die and Fail hold their state, while every other state schedules a return
			// to idle.
			switch (this._animationState)
			{
			case AnimationStateType.Cast:
			case AnimationStateType.Win:
			case AnimationStateType.Die:
			case AnimationStateType.Fail:
				break;
			default:
				base.StartCoroutine(this.TransitionToIdle());
				break;
			}
		}
	}

	public void ForceTransition(AnimationStateType state)
	{
		if (!base.gameObject.activeSelf)
		{
			return;
		}
		// Jumps straight to the Animator state named like the enum value and syncs the parameter.
		// It leaves _curAnimStateId unchanged, so an idle transition already pending still
		// applies.
		this.CachedAnimator.Play(state.ToString());
		this.CachedAnimator.SetInteger("state", (int)state);
		this._animationState = state;
	}

	public IEnumerator TransitionToIdle()
	{
		// Captures the id at start, then waits 0.2 seconds for Move and one frame for other
		// states. If ChangeAnimationState ran meanwhile (5 captured, now 6), it stops and leaves
		// the newer state alone.
		int stateId = this._curAnimStateId;
		if (this._animationState == AnimationStateType.Move)
		{
			yield return new WaitForSeconds(0.2f);
		}
		else
		{
			yield return null;
		}
		bool shouldTransition = stateId == this._curAnimStateId;
		if (!shouldTransition)
		{
			yield break;
		}
		// Resets the parameter to 0 together with the Idle state.
		this.CachedAnimator.SetInteger("state", 0);
		this._animationState = AnimationStateType.Idle;
		yield break;
	}

	private List<GameObject> EquipWeapon()
	{
		List<GameObject> list = new List<GameObject>();
		// Weapon models are looked up by role and grade, and with no entry no weapons are
		// attached.
		ItemModelInfo itemModelInfo = ItemModelInfoDB.Instance.Find(this._roleType, this._grade);
		if (itemModelInfo == null)
		{
			return list;
		}
		// Both attach rotations default to 90 degrees about z. Archer and NewArcher keep the first
		// weapon unrotated, and Assassin and Fighter turn the second to -90.
		Quaternion rotationA = Quaternion.Euler(0f, 0f, 90f);
		Quaternion rotationB = Quaternion.Euler(0f, 0f, 90f);
		Core.MonsterRoleType roleType = this._roleType;
		if (roleType != Core.MonsterRoleType.Archer)
		{
			if (roleType != Core.MonsterRoleType.Assassin)
			{
				if (roleType != Core.MonsterRoleType.Fighter)
				{
					if (roleType == Core.MonsterRoleType.NewArcher)
					{
						rotationA = Quaternion.Euler(0f, 0f, 0f);
					}
				}
				else
				{
					rotationB = Quaternion.Euler(0f, 0f, -90f);
				}
			}
			else
			{
				rotationB = Quaternion.Euler(0f, 0f, -90f);
			}
		}
		else
		{
			rotationA = Quaternion.Euler(0f, 0f, 0f);
		}
		// An empty part path skips that slot, and failed attaches are left out of the list.
		if (itemModelInfo.PartA != string.Empty)
		{
			GameObject gameObject = Appearance.EquipItem(base.gameObject, 0, itemModelInfo.PartA, rotationA);
			if (gameObject != null)
			{
				list.Add(gameObject);
			}
		}
		if (itemModelInfo.PartB != string.Empty)
		{
			GameObject gameObject2 = Appearance.EquipItem(base.gameObject, 1, itemModelInfo.PartB, rotationB);
			if (gameObject2 != null)
			{
				list.Add(gameObject2);
			}
		}
		return list;
	}

	private static GameObject EquipItem(GameObject body, int equipPos, string path, Quaternion rot)
	{
		string name = string.Empty;
		// Slots 0 and 1 are the two weapon bones and 2 is the hat bone, and any other value leaves
		// the name empty.
		switch (equipPos)
		{
		case 0:
			name = "Weapon_A_Attach";
			break;
		case 1:
			name = "Weapon_B_Attach";
			break;
		case 2:
			name = "ArmorHat_Attach";
			break;
		}
		GameObject gameObject = UnityHelper.FindChild(body, name);
		if (gameObject == null)
		{
			Debug.Log("cannot find bone");
			return null;
		}
		GameObject gameObject2 = ResourceManager.LoadByPath(path);
		if (gameObject2 == null)
		{
			Debug.Log("cannot load item");
			return null;
		}
		// Parented to the bone, then local position and scale are reset so the item sits on the
		// bone with only the given rotation.
		gameObject2.transform.parent = gameObject.transform;
		gameObject2.transform.localRotation = rot;
		gameObject2.transform.localScale = Vector3.one;
		gameObject2.transform.localPosition = Vector3.zero;
		return gameObject2;
	}

	private void OnStartAnimation(string param)
	{
		// Forwards param to StartAnimationCallback when one is assigned.
		if (this.StartAnimationCallback != null)
		{
			this.StartAnimationCallback(param);
		}
	}
}
