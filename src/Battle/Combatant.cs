/*
 * Represents one battle unit on the client. It builds a model from a MonsterProxy, places and
 * animates it, and drives its HUD, pooled effects, sounds and rewards as battle events arrive.
 * Create attaches the component, takes a HUD from the pool and calls init, which registers the
 * unit with the battle world and starts the id-tagged HP and HUD-visibility loops. Damage comes in
 * through hit, which lowers the shown HP, plays feedback and then resolves state, absorb,
 * reflection and bloodsucking events held back under the same event id. dead then clears effects,
 * spawns rewards, and either leaves a tombstone or pools the model.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Core;
using static Core.Sandbox;

public class Combatant : MonoBehaviour
{
    /// <summary>
    /// Small lift applied as the local y of selection and gazer circles, so they sit just above the
    /// parent's origin.
    /// </summary>
    const float _markHeight = 0.01f;

    public int teamFlag;
    /// <summary>
    /// Event ids of hits still waiting to land. addState and removeState defer any event whose id
    /// is listed here, hit removes an id when it lands, and death is only checked once this list is
    /// empty.
    /// </summary>
    public List<int> reserveHits = new List<int>();
    /// <summary>
    /// Buff/debuff pairs for this unit. Within this class they are only cleared, in reset.
    /// </summary>
    public List<Core.Tuple2> buffDebuffs = new List<Core.Tuple2>();
    /// <summary>
    /// StateEffect components started by addState. removeState removes them one by one,
    /// removeAllStateEffects pools them all, and setTimeScale sets their speed.
    /// </summary>
    readonly List<StateEffect> _stateEffects = new List<StateEffect>();
    /// <summary>
    /// Circles placed under units that target the selected unit. buildBattleInfo fills this list
    /// and unselect or the next rebuild empties it.
    /// </summary>
    readonly List<GameObject> _gazersCircles = new List<GameObject>();
    /// <summary>
    /// These four lists hold events that must wait for the hit with the same frame event id. Each
    /// is drained by its processReserve method when that hit lands.
    /// </summary>
    readonly List<Core.Event> _reserveStates = new List<Core.Event>();
    readonly List<Core.Event> _reserveReflections = new List<Core.Event>();
    readonly List<Core.Event> _reserveAbsorbs = new List<Core.Event>();
    readonly List<Core.Event> _reserveBloodsuckings = new List<Core.Event>();
    /// <summary>
    /// Generation counter for the long-running loops. Each loop captures the value it started with
    /// and exits once the value moves on. It starts at -1, so the loops started by the first
    /// restartAllCoroutines run as generation 0.
    /// </summary>
    int _coroutineId = -1;
    public Combatant enemy;
    /// <summary>
    /// Height offsets filled lazily by calcBoundingBox and read through the matching properties.
    /// </summary>
    float _headTopOffset;
    float _bodyCenterOffset;
    float _feetBottomOffset;

    Animator _cachedAnimator;

    GameObject _magicCircle;
    GameObject _shieldEffect;
    GameObject _selectedCircle;
    bool _selected;
    /// <summary>
    /// Last base position computed by setPos. updateShake jitters around it and puts the transform
    /// back onto it.
    /// </summary>
    Vector3 _pos = Vector3.zero;
    /// <summary>
    /// Local offset for hit effects, set to the body center height by calcBoundingBox.
    /// </summary>
    Vector3 _hitEffectOffset = Vector3.zero;
    /// <summary>
    /// Bumped by each shake, so an older updateShake loop sees a different id and stops.
    /// </summary>
    int _shakeId;
    /// <summary>
    /// Unity calls OnEnable while AddComponent runs in Create, before init has set proxy. This flag
    /// makes that first call do nothing.
    /// </summary>
    bool _init = false;
    /// <summary>
    /// Set once by destroy. After that, destroy and reset return at once.
    /// </summary>
    bool _destroyed = false;

    /// <summary>
    /// Latches after the first successful measurement, so the bounds are computed only once per
    /// unit.
    /// </summary>
    bool _calculatedBounds = false;

    /// <summary>
    /// Camera mode saved when state 262144 is added. NewTypeEffect puts it back five seconds after
    /// its scale-up ends.
    /// </summary>
    BattleCamera.CameraModeType preCameraMode;

    GameObject _wakeUpEffect = null;

    /// <summary>
    /// Gives the privately set properties their defaults, so combatantHp already exists when init
    /// starts the HP loop.
    /// </summary>
    public Combatant()
    {
        isDisappeared = false;
        isHelper = false;
        combatantHp = new CombatantStat();
    }

    /// <summary>
    /// Order matters here: init runs before hud.Init, so the HUD is bound to a unit whose proxy,
    /// appearance and position are already set. init also replaces the object name set just below
    /// with one built from the monster's display name.
    /// </summary>
    public static Combatant Create(int teamFlag, MonsterProxy proxy, bool isHelper)
    {
        GameObject go = new GameObject();
        go.name = string.Format("[{0}]{1}", proxy.info.roleType, proxy.uid);
        Combatant combatant = go.AddComponent<Combatant>();
        CombatantHud hud = CombatantHudPool.Instance.Get();
        combatant.init(teamFlag, proxy, hud, isHelper);
        hud.Init(combatant);
        return combatant;
    }

    /// <summary>
    /// Each of these getters calls calcBoundingBox first. If the model is hidden or in an Appear or
    /// Disappear state, the call is skipped and the earlier value, which starts at zero, is
    /// returned.
    /// </summary>
    public float headTopOffset
    {
        get
        {
            calcBoundingBox();
            return _headTopOffset;
        }
    }
    public float bodyCenterOffset
    {
        get
        {
            calcBoundingBox();
            return _bodyCenterOffset;
        }
    }
    public float feetBottomOffset
    {
        get
        {
            calcBoundingBox();
            return _feetBottomOffset;
        }
    }
    public Transform cachedTransform { get; private set; }
    public Appearance appearance { get; private set; }
    public CombatantStat combatantHp { get; private set; }
    public CombatantHud combatantHud { get; private set; }
    public Core.Sandbox.MonsterProxy proxy { get; private set; }
    public bool isHelper { get; private set; }
    public bool IsWakeUp{ get; set; }
    public Transform rightHandBone { get; private set; }
    public Transform headBone { get; private set; }

    public AcquiredRewardType itemReward { private get; set; }
    public AcquiredRewardType monsterReward { private get; set; }
    public AnimationHitFrame hitFrame { get; private set; }

    public bool didDead { get; private set; }
    public bool reserveDead { get; private set; }
    public bool isDisappeared { get; private set; }

    /// <summary>
    /// Returns null once destroyAppearance has cleared the model.
    /// </summary>
    public ModelInfo modelInfo
    {
        get
        {
            if (appearance != null)
            {
                return appearance.ModelInfo;
            }
            return null;
        }
    }

    public MonsterInfo monsterInfo { get { return proxy.info; } }
    public bool isWildMonster { get { return MonsterRaceTypeUtil.IsWildMob(monsterInfo.raceType); } }
    public bool isRaidMonster { get { return MonsterRaceTypeUtil.IsRaidMob(monsterInfo.raceType); } }

    /// <summary>
    /// Returns the body center in world space, which is the root position raised by
    /// bodyCenterOffset. Returns Vector3.zero when no transform has been cached yet.
    /// </summary>
    public Vector3 centerPos
    {
        get
        {
            if (cachedTransform != null)
            {
                Vector3 pos = cachedTransform.position;
                pos.y += bodyCenterOffset;
                return pos;
            }
            return Vector3.zero;
        }
    }

    /// <summary>
    /// Any exception from a missing appearance, animator or controller yields an empty string. That
    /// empty string is the key hitFrame is then looked up with.
    /// </summary>
    string animatorName
    {
        get
        {
            try
            {
                return appearance.CachedAnimator.runtimeAnimatorController.name;
            }
            catch
            {
                return string.Empty;
            }
        }
    }

    /// <summary>
    /// The steps run in order. The model is parented and reset first. It is then scaled, with the
    /// global and boss multipliers compounding (for example 1.2 × 1.5 = 1.8 times the base scale).
    /// hitFrame and the bones are looked up next. setPos comes after the model exists, because
    /// setPos only moves the transform when an appearance is present. The bounds are measured after
    /// scaling, so the offsets reflect the final size. Last come audio, world registration, the
    /// team mark and the loops.
    /// </summary>
    void init(int flag, MonsterProxy monsterProxy, CombatantHud hud, bool helper)
    {
        _init = true;

        proxy = monsterProxy;
        teamFlag = flag;
        combatantHud = hud;
        isHelper = helper;

        cachedTransform = transform;

        name = string.Format("[{0}][{1}]", MonsterDescTool.getName(monsterInfo), proxy.uid);

        appearance = Appearance.Create(monsterInfo);
        appearance.CachedTransform.parent = cachedTransform;
        appearance.CachedTransform.localRotation = Quaternion.Euler(0, 0, 0);
        appearance.CachedTransform.localPosition = Vector3.zero;

        // Puts the whole model on the main camera's layer.
        UnityHelper.SetLayer(Camera.main.gameObject.layer, appearance.gameObject);

        cachedTransform.localRotation = Quaternion.Euler(0, 0, 0);
        _cachedAnimator = appearance.CachedAnimator;

        appearance.CachedTransform.localScale *= ModelInfoDB.Instance.GlobalScaleMultiplier;
        if (proxy.isBoss())
        {
            appearance.CachedTransform.localScale *= ModelInfoDB.Instance.BossScaleMultiplier;
        }
        hitFrame = AnimationHitFrameDB.Instance.Find(animatorName);

        rightHandBone = UnityHelper.FindTransform(gameObject, "Weapon_A_Attach");
        headBone = UnityHelper.FindTransform(gameObject, "Bip001 Head");

        // Takes the server position through Coordinate.toClientPos. Team 0 then faces +x and every
        // other team faces -x.
        setPos(Coordinate.toClientPos(proxy.getPosition()));
        if (teamFlag == 0)
        {
            lookPos(cachedTransform.position + new Vector3(1, 0, 0));
        }
        else
        {
            lookPos(cachedTransform.position + new Vector3(-1, 0, 0));
        }

        calcBoundingBox();

        setupAudio();

        BattleScene.Instance.world.RegisterCombatant(this);
        showTeamMark();

        restartAllCoroutines();
    }

    /// <summary>
    /// Unity stops a component's coroutines when it is disabled, so enabling again restarts the HP
    /// and HUD loops with a new generation. When the scene asks to restore positions, the unit
    /// walks from its stored previous position, or walks in from its own side if none is stored.
    /// </summary>
    void OnEnable()
    {
        if (!_init)
        {
            return;
        }

        restartAllCoroutines();

        if (BattleScene.Instance.param.restoreCombatantPosition)
        {
            Vector3? prevPos = BattleScene.Instance.param.getPrevCombatantPosition(proxy.uid);
            if (prevPos.HasValue)
            {
                StartCoroutine(moveTo(prevPos.Value, Coordinate.toClientPos(proxy.getPosition()), 2f));
            }
            else
            {
                StartCoroutine(oneWayMove(OneWayMoveType.In, 2f));
            }
        }
    }

    /// <summary>
    /// If src and dest are within a squared distance of 0.1 (about 0.32 units), the walk is skipped
    /// and the unit snaps. For example, (0,0,0) to (0.3,0,0) gives 0.09, so it snaps. Otherwise it
    /// forces Idle, plays Move and eases along the line while facing dest. The last frame stops
    /// short of ratio 1, so the final setPos puts the unit exactly on dest.
    /// </summary>
    IEnumerator moveTo(Vector3 src, Vector3 dest, float duration)
    {
        if ((src - dest).sqrMagnitude > 0.1f)
        {
            appearance.ForceTransition(AnimationStateType.Idle);
            setPos(src);

            appearance.ChangeAnimationState(AnimationStateType.Move, false);
            float elapsedTime = 0;
            while (elapsedTime < duration)
            {
                float ratio = elapsedTime / duration;
                ratio = MathHelper.EaseOut(ratio);

                Vector3 pos = Vector3.Lerp(src, dest, ratio);
                setPos(pos);
                appearance.Look(dest);

                elapsedTime += Time.deltaTime;

                yield return null;
            }
        }

        setPos(dest);
        appearance.ForceTransition(AnimationStateType.Idle);
        if (teamFlag == 0)
        {
            lookPos(cachedTransform.position + new Vector3(1, 0, 0));
        }
        else
        {
            lookPos(cachedTransform.position + new Vector3(-1, 0, 0));
        }
    }

    /// <summary>
    /// Clears per-battle visuals such as marks, circles, effects, HUD flags and buff lists, but
    /// keeps the model and object alive.
    /// </summary>
    public void reset()
    {
        if (_destroyed)
        {
            return;
        }

        enemy = null;

        hideTeamMark();
        destroyMagicCircle(true);
        removeAllStateEffects();
        hideSweatEffect();
        DestroyWakeUpEffect();
        if (combatantHud != null)
        {
            combatantHud.SetHasBuff(false);
            combatantHud.SetHasDebuff(false);
            combatantHud.HideSpecialTag(true);
        }

        destroyShieldEffect();
        buffDebuffs.Clear();
    }

    public void spawn(float delay = 0)
    {
        StartCoroutine(Spawn_Internal(delay));
    }

    /// <summary>
    /// Hides the HP bar, team mark and model, waits for the optional delay, plays the spawn effect,
    /// and brings the model back 0.3 seconds later facing its team's direction. OnCombatantSpawn
    /// fires only after the unit is visible again.
    /// </summary>
    IEnumerator Spawn_Internal(float delay)
    {
        combatantHud.Activate();

        var pos = Coordinate.toClientPos(proxy.getPosition());
        setPos(pos);
        hideTeamMark();
        combatantHud.HideHpBar();

        if (appearance != null)
        {
            appearance.ForceTransition(AnimationStateType.Idle);
            appearance.gameObject.SetActive(false);
        }

        if (delay > 0)
        {
            yield return new WaitForSeconds(delay);
        }
        createSpawnEffect();
        yield return new WaitForSeconds(0.3f);

        showTeamMark();
        combatantHud.ShowHpBar();

        if (appearance != null)
        {
            appearance.gameObject.SetActive(true);
            if (teamFlag == 0)
            {
                appearance.Look(pos + new Vector3(10, 0, 0));
            }
            else
            {
                appearance.Look(pos + new Vector3(-10, 0, 0));
            }
        }

        if(BattleScene.Instance.world.OnCombatantSpawn != null)
        {
            BattleScene.Instance.world.OnCombatantSpawn(this);
        }
    }

    /// <summary>
    /// Dead units are left alone. Any other unit loses its selection markers, shows the spawn
    /// effect and is hidden without the disappear animation.
    /// </summary>
    public void despawn()
    {
        if (didDead)
        {
            return;
        }

        unselect();

        createSpawnEffect();
        hideAppearance();
    }

    /// <summary>
    /// Reverses disappear. It clears isDisappeared, restores HUD, mark and model at the server
    /// position, and plays the Appear state. calcBoundingBox skips its measurement while that state
    /// is current.
    /// </summary>
    public void appear()
    {
        isDisappeared = false;
        combatantHud.Activate();

        var pos = Coordinate.toClientPos(proxy.getPosition());
        setPos(pos);
        showTeamMark();
        combatantHud.ShowHpBar();


        BattleSoundTable.Instance.PlayAppearVoice(monsterInfo.raceType, audio);
        if (appearance != null)
        {
            appearance.gameObject.SetActive(true);
            appearance.ForceTransition(AnimationStateType.Appear);
            if (teamFlag == 0)
            {
                appearance.Look(pos + new Vector3(10, 0, 0));
            }
            else
            {
                appearance.Look(pos + new Vector3(-10, 0, 0));
            }
        }
    }

    /// <summary>
    /// Returns false for a dead unit or one whose model is already inactive, and true when hiding
    /// has started. Every skinned mesh is set to keep updating while offscreen before the
    /// visibility check, so this happens even when the method then returns false.
    /// </summary>
    public bool disappear(bool playAnimation = true)
    {
        if (didDead)
        {
            return false;
        }

        
        SkinnedMeshRenderer[] renderer = GetComponentsInChildren<SkinnedMeshRenderer>();
        Array.ForEach(renderer, val => { val.updateWhenOffscreen = true; });

        if (!appearance.gameObject.activeSelf)
        {
            return false;
        }

        // A selected unit first clears the scene selection and its own circles, so no targeting
        // markers stay attached to a hidden model.
        if ((BattleScene.Instance.selectedCombatant == this))
        {
            BattleScene.Instance.Unselect();
            unselect();

        }

        if (playAnimation)
        {
            StartCoroutine(Disappear_Internal());
        }
        else
        {
            hideAppearance();
        }
        // The flag is set at once, even though the animated path hides the model one second later.
        isDisappeared = true;
        return true;
    }

    /// <summary>
    /// Gives the Disappear animation one second before everything is pooled and hidden.
    /// </summary>
    IEnumerator Disappear_Internal()
    {
        appearance.ForceTransition(AnimationStateType.Disappear);
        yield return new WaitForSeconds(1.0f);
        hideAppearance();
    }

    /// <summary>
    /// Does anything only while the model is active, so a second call does nothing. It pools the
    /// mark, sweat, shield and state effects and deactivates the HUD before hiding the model.
    /// </summary>
    void hideAppearance()
    {
        if (appearance.gameObject.activeSelf)
        {
            hideTeamMark();
            hideSweatEffect();
            destroyShieldEffect();
            removeAllStateEffects();
            combatantHud.Deactivate();
            appearance.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// The pooled appear effect sits on the ground (y = 0) under the unit. Team 0 uses the player
    /// variant and every other team uses the monster variant.
    /// </summary>
    void createSpawnEffect()
    {
        BattleSoundTable.Instance.PlaySpawnSound(this);

        var effect = BattleResourcePool.Instance.getAvailableInstance(teamFlag == 0 ? BattleResource.KeyType.PlayerAppearEffect : BattleResource.KeyType.MonsterAppearEffect);
        effect.transform.position = new Vector3(cachedTransform.position.x, 0.0f, cachedTransform.position.z);
    }

    /// <summary>
    /// In starts 10 units behind the server position on the unit's own side and walks to it. For
    /// team 0 at (5,0,2), that is from (-5,0,2) to (5,0,2). Out walks 30 units forward from the
    /// server position. Dead units do nothing. The caller must run this as a coroutine.
    /// </summary>
    public IEnumerator oneWayMove(OneWayMoveType type, float duration)
    {
        if (didDead)
        {
            yield break;
        }

        appearance.ForceTransition(AnimationStateType.Idle);

        Vector3 dest;
        Vector3 src;
        if (type == OneWayMoveType.In)
        {
            dest = Coordinate.toClientPos(proxy.getPosition());
            if (teamFlag == 0)
            {
                src = dest + new Vector3(-10, 0, 0);
            }
            else
            {
                src = dest + new Vector3(10, 0, 0);
            }
        }
        else
        {
            src = Coordinate.toClientPos(proxy.getPosition());
            if (teamFlag == 0)
            {
                dest = Coordinate.toClientPos(proxy.getPosition()) + new Vector3(30, 0, 0);
            }
            else
            {
                dest = Coordinate.toClientPos(proxy.getPosition()) + new Vector3(-30, 0, 0);
            }
        }
        setPos(src);

        appearance.ChangeAnimationState(AnimationStateType.Move, false);
        float elapsedTime = 0;
        while (elapsedTime < duration)
        {
            float ratio = elapsedTime / duration;
            ratio = MathHelper.EaseOut(ratio);

            Vector3 pos = Vector3.Lerp(src, dest, ratio);
            setPos(pos);
            appearance.Look(dest);

            elapsedTime += Time.deltaTime;

            yield return null;
        }

        setPos(dest);
        appearance.ForceTransition(AnimationStateType.Idle);
    }

    /// <summary>
    /// Adds an AudioSource and copies the scene source's 3D falloff settings onto it. The
    /// component's audio shortcut, used by the voice and sound calls, then refers to this source.
    /// </summary>
    void setupAudio()
    {
        gameObject.AddComponent<AudioSource>();
        audio.dopplerLevel = BattleScene.Instance.audio.dopplerLevel;
        audio.rolloffMode = BattleScene.Instance.audio.rolloffMode;
        audio.maxDistance = BattleScene.Instance.audio.maxDistance;
        audio.minDistance = BattleScene.Instance.audio.minDistance;
    }

    /// <summary>
    /// Measurement waits until the model is active and not in Appear or Disappear. The box starts
    /// as a unit cube at the origin and grows to include each skinned mesh's world bounds, so the
    /// height is never below 1. For example, meshes spanning y 0 to 2.4 give a union from -0.5 to
    /// 2.4 and a height of 2.9.
    /// </summary>
    void calcBoundingBox()
    {
        if (_calculatedBounds ||
            !appearance.gameObject.activeSelf ||
            appearance.CurAnimationState == AnimationStateType.Disappear ||
            appearance.CurAnimationState == AnimationStateType.Appear)
        {
            return;
        }
        _calculatedBounds = true;

        Bounds bound = new Bounds(Vector3.zero, Vector3.one);
        SkinnedMeshRenderer[] smrs = appearance.GetComponentsInChildren<SkinnedMeshRenderer>();
        foreach (SkinnedMeshRenderer smr in smrs)
        {
            bound.Encapsulate(smr.bounds);
        }
        // This race type uses a fixed head height instead of the measured one.
        if (monsterInfo.raceType == 600000)
        {
            _headTopOffset = 5.21f;
        }
        else
        {
            _headTopOffset = bound.max.y - bound.min.y;
        }
        // headTopOffset returns the field here, because the latch is already set. The center is
        // half the height and the feet stay at 0.
        _bodyCenterOffset = headTopOffset / 2;
        _feetBottomOffset = 0;

        _hitEffectOffset = new Vector3(0f, bodyCenterOffset, 0f);
    }

    /// <summary>
    /// Hides the model and shows a barrel prefab, loaded by path, in its place, with the model's
    /// rotation. After duration, the barrel is replaced by an opening effect and the model
    /// reappears. The effect object is destroyed two seconds later. The caller must run this as a
    /// coroutine.
    /// </summary>
    public IEnumerator startFromBarrel(float duration = 2f)
    {
        appearance.gameObject.SetActive(false);

        GameObject barrel = ResourceManager.LoadByPath("Ui/MonsterBarrel/MonsterBarrel_01_Prefab");
        barrel.transform.parent = transform;
        barrel.transform.localPosition = Vector3.zero;
        barrel.transform.localRotation = appearance.transform.localRotation;

        yield return new WaitForSeconds(duration);

        GameObject effect = ResourceManager.LoadByPath("Effect/Battle/MonsterBarrel/Effect_OpenBarrel_01_Prefab");
        effect.transform.parent = transform;
        effect.transform.localPosition = Vector3.zero;

        Destroy(barrel);
        appearance.gameObject.SetActive(true);
        yield return new WaitForSeconds(2f);

        Destroy(effect);
    }

    /// <summary>
    /// Runs once. It returns the model to its pool, releases state effects, destroys the HUD and
    /// then the GameObject.
    /// </summary>
    public void destroy()
    {
        if (_destroyed)
        {
            return;
        }
        _destroyed = true;

        destroyAppearance();
        removeAllStateEffects();

        if (combatantHud != null)
        {
            combatantHud.Destroy();
        }

        Destroy(gameObject);
    }

    /// <summary>
    /// For a pooled model, every BattleResource under it, inactive ones included, goes back to the
    /// resource pool first, and then the model itself is pooled. The reference is cleared in every
    /// case, so later code sees appearance == null.
    /// </summary>
    void destroyAppearance()
    {
        if (appearance != null)
        {
            var pooled = appearance.GetComponent<PooledModel>();
            if (pooled != null)
            {
                foreach (var item in appearance.GetComponentsInChildren<BattleResource>(true))
                {
                    BattleResourcePool.Instance.poolResource(item.gameObject);
                }
                pooled.Pool();
            }
            appearance = null;

        }
    }

    /// <summary>
    /// Waits one frame, copies current and max HP from the proxy, and snaps the shown value to the
    /// current one. After that, it calls Update each frame while the shown value lags behind Cur,
    /// and pushes the ratio to the HUD. It stops when the generation changes. A unit already dead
    /// at start returns at once.
    /// </summary>
    IEnumerator updateStats(int id)
    {
        if (didDead)
        {
            yield break;
        }

        yield return null;

        combatantHp.Cur = proxy.getCurHp();
        combatantHp.Max = proxy.getMaxHp();
        combatantHp.Appear = combatantHp.Cur;
        combatantHp.Update();
        if (combatantHud != null)
        {
            combatantHud.SetHpRatio(combatantHp.Ratio);
        }

        while (_coroutineId == id)
        {
            if (combatantHp.Cur != combatantHp.Appear)
            {
                combatantHp.Update();
                if (combatantHud != null)
                {
                    combatantHud.SetHpRatio(combatantHp.Ratio);
                }
            }
            yield return null;
        }
    }

    /// <summary>
    /// Moves shorter than about 0.03 units (squared 0.001) snap. Longer ones play a looping Move,
    /// face the step direction and restart processMove. Only the current position argument is used
    /// for the step.
    /// </summary>
    public void move(Vector3 current, Vector3 dest)
    {
        Vector3 currentDir = current - cachedTransform.position;
        if (currentDir.sqrMagnitude <= 0.001f)
        {
            setPos(current);
        }
        else
        {
            appearance.ChangeAnimationState(AnimationStateType.Move, true);
            Quaternion rot = Quaternion.LookRotation(currentDir);
            appearance.SetRotation(rot);

            // StopCoroutine with a name only stops coroutines started with the same name, which is
            // why processMove is also started by string. At most one step runs at a time.
            StopCoroutine("processMove");
            StartCoroutine("processMove", current);
        }
    }

    /// <summary>
    /// The duration is two frames of scaled time, measured at the start. Each frame lerps from the
    /// present position, not the start. With deltaTime 0.016 and timeScale 1, the duration is
    /// 0.032, the next frame moves halfway (ratio 0.5) and the one after reaches the target. A time
    /// scale of 0 ends the step where it stands.
    /// </summary>
    IEnumerator processMove(Vector3 target)
    {
        float elapsed = 0f;
        float duration = Time.deltaTime * BattleScene.Instance.timeScale * 2f;

        while (true)
        {
            yield return null;
            if (BattleScene.Instance.timeScale == 0f)
                break;
            elapsed += Time.deltaTime * BattleScene.Instance.timeScale;
            float ratio = elapsed / duration;
            if (ratio >= 1f)
            {
                ratio = 1f;
            }
            Vector3 pos = Vector3.Lerp(cachedTransform.position, target, ratio);
            setPos(pos);
            if (ratio >= 1f)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Ignores moves under about 0.03 units. The disappear effect is placed before setPos, so it
    /// stays at the old spot, and the teleport effect is placed after, at the new spot. The
    /// camera's follow delay is zeroed as the unit jumps.
    /// </summary>
    public void warp(Vector3 current, Vector3 dest)
    {
        Vector3 dir = current - cachedTransform.position;
        if (dir.sqrMagnitude <= 0.001f)
        {
            return;
        }

        BattleSoundTable.Instance.PlaySpawnSound(this);
        BattleCamera.Instance.FollowDelay = 0f;
        var disappearEffect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.PlayerDisapperEffecct);
        disappearEffect.transform.position = new Vector3(cachedTransform.position.x, 0.0f, cachedTransform.position.z);

        setPos(current);

        var teleportEffect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.PlayerTeleportEffect);
        teleportEffect.transform.position = new Vector3(cachedTransform.position.x, 0.0f, cachedTransform.position.z);
    }

    public void push(Vector3 dest, float duration = 0.5f)
    {
        StartCoroutine(processPush(dest, duration));
    }

    /// <summary>
    /// The push effect is parented to the unit so it travels with it. Position follows BounceLogic
    /// easing from the start point to dest, and the model keeps facing where it came from. It ends
    /// exactly on dest in Idle.
    /// </summary>
    IEnumerator processPush(Vector3 dest, float duration)
    {
        GameObject eft = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.PushEffect);
        if (eft != null)
        {
            eft.transform.parent = cachedTransform;
            eft.transform.localPosition = Vector3.zero;
        }

        Vector3 src = cachedTransform.position;
        appearance.ForceTransition(AnimationStateType.Idle);

        float elapsedTime = 0;
        while (elapsedTime < duration)
        {
            float ratio = elapsedTime / duration;
            ratio = MathHelper.BounceLogic(ratio);

            Vector3 pos = Vector3.Lerp(src, dest, ratio);
            setPos(pos);
            appearance.Look(src);

            elapsedTime += Time.deltaTime;

            yield return null;
        }

        setPos(dest);
        appearance.ForceTransition(AnimationStateType.Idle);
    }

    public void pull(Vector3 dest, float duration)
    {
        StartCoroutine(processPull(dest, duration));
    }

    /// <summary>
    /// Same path as processPush with the pull effect, but the facing direction is left unchanged.
    /// </summary>
    IEnumerator processPull(Vector3 dest, float duration)
    {
        GameObject eft = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.PullEffect);
        if (eft != null)
        {
            eft.transform.parent = cachedTransform;
            eft.transform.localPosition = Vector3.zero;
        }

        Vector3 src = cachedTransform.position;
        appearance.ForceTransition(AnimationStateType.Idle);

        float elapsedTime = 0;
        while (elapsedTime < duration)
        {
            float ratio = elapsedTime / duration;
            ratio = MathHelper.BounceLogic(ratio);

            Vector3 pos = Vector3.Lerp(src, dest, ratio);
            setPos(pos);

            elapsedTime += Time.deltaTime;

            yield return null;
        }

        setPos(dest);
        appearance.ForceTransition(AnimationStateType.Idle);
    }

    /// <summary>
    /// The height always comes from the model's Offset.y. Offset x and z are turned by the current
    /// yaw through RotateVector and added, so the model's offset stays in line with its facing.
    /// With no model, only _pos is stored, with y 0, and the transform is not moved.
    /// </summary>
    public void setPos(Vector3 pos)
    {
        if (appearance != null)
        {
            _pos = new Vector3(pos.x, appearance.ModelInfo.Offset.y, pos.z);

            Vector3 offset = appearance.ModelInfo.Offset;

            float rotation = cachedTransform.eulerAngles.y;
            offset = MathHelper.RotateVector(offset, rotation);
            _pos.x += offset.x;
            _pos.z += offset.z;
            cachedTransform.position = _pos;
        }
        else
        {
            _pos = new Vector3(pos.x, 0, pos.z);
        }
    }

    /// <summary>
    /// Puts the look target at the model's offset height before turning, so the model turns only
    /// around its vertical axis.
    /// </summary>
    public void lookPos(Vector3 pos)
    {
        pos.y = appearance.ModelInfo.Offset.y;
        appearance.Look(pos);
    }

    /// <summary>
    /// Moves the model back to idle and removes any magic circle without the burst effect.
    /// </summary>
    public void cancelSkill()
    {
        StartCoroutine(appearance.TransitionToIdle());
        destroyMagicCircle(true);
    }

    /// <summary>
    /// Winners wait two seconds, face the camera on the ground plane and loop the Win animation.
    /// After soundDelay, they drop state effects and play a victory voice, falling back to a random
    /// voice when none plays. In Survival, helpers on the winning side and team 1 losers despawn
    /// instead.
    /// </summary>
    public IEnumerator gameOver(int winTeamFlag, float soundDelay)
    {
        if (didDead)
        {
            yield break;
        }

        if (teamFlag == winTeamFlag)
        {
            if (BattleScene.Instance.param.battleType == BattleType.Survival && isHelper)
            {
                despawn();
            }
            else
            {
                yield return new WaitForSeconds(2f);
                var pos = Camera.main.transform.position;
                pos.y = 0.0f;
                lookPos(pos);
                appearance.ChangeAnimationState(AnimationStateType.Win, true);
                yield return new WaitForSeconds(soundDelay);
                removeAllStateEffects();
                if (!BattleSoundTable.Instance.PlayVictoryVoice(monsterInfo.raceType, audio))
                {
                    BattleSoundTable.Instance.PlayRandomVoice(monsterInfo.raceType, audio);
                }
            }
        }
        else if (BattleScene.Instance.param.battleType == BattleType.Survival &&
                 teamFlag == 1)
        {
            despawn();
        }
    }

    /// <summary>
    /// reserveDead latches true as soon as any event marks this unit dead, even before the delay.
    /// After the delay, damage is taken unless it went to a shield. Feedback plays, the event id is
    /// removed, and reserved states and absorbs for that id run. The attacker then handles its
    /// reflections and bloodsucking. Death is checked only when no ids remain pending. For example,
    /// if ids 7 and 8 are pending, the landing of 7 cannot kill even at 0 HP.
    /// </summary>
    public IEnumerator hit(float delay, Combatant attacker, Core.Event evt)
    {
        if (!reserveDead)
        {
            reserveDead = evt.frame.targetIsDead;
        }
        // The wait is run by BattleScene's own coroutine runner, and this coroutine resumes after
        // it finishes.
        yield return BattleScene.Instance.StartCoroutine(BattleScene.Instance.Wait(delay));

        if (!evt.frame.damageToShield)
        {
            combatantHp.Cur -= evt.frame.realDamage;
        }
        if (combatantHud != null)
        {
            combatantHud.ShowHitInfo(attacker, evt);
        }
        playHitEffect(evt.frame, attacker);
        playHitSound(evt.frame, attacker, evt.frame.damageType);

        reserveHits.Remove(evt.frame.eventId);
        processReserveStates(evt);
        processReserveAbsorbs(evt);
        if (attacker != null) attacker.onHitEnemy(this, evt);

        if (reserveHits.Count == 0 && combatantHp.Cur <= 0f)
        {
            if (reserveDead)
            {
                BattleCamera.Instance.FocusTarget(null);
                StartCoroutine(dead(attacker, false));
            }
            // The camera gets OnHit whenever HP is at or below zero with nothing pending, whether
            // or not a death was reserved.
            BattleCamera.Instance.OnHit(this);
        }
    }

    /// <summary>
    /// Runs on the attacker after its hit lands on defender.
    /// </summary>
    void onHitEnemy(Combatant defender, Core.Event evt)
    {
        processReserveReflections(defender, evt);
        processReserveBloodsuckings(evt);
    }

    /// <summary>
    /// Matching events are collected first and removed after the loop, because removing from a List
    /// inside its foreach throws. The id has already left reserveHits, so addState and removeState
    /// apply the event this time instead of deferring it again.
    /// </summary>
    void processReserveStates(Core.Event evt)
    {
        List<Core.Event> reserved = new List<Core.Event>();
        foreach (Core.Event rsv in _reserveStates)
        {
            if (rsv.frame.eventId == evt.frame.eventId)
            {
                if (rsv.type == Core.BattleEventType.StateAdd)
                {
                    addState(rsv);
                }
                else if (rsv.type == Core.BattleEventType.StateRemove)
                {
                    removeState(rsv);
                }
                reserved.Add(rsv);
            }
        }
        foreach (Core.Event evt2 in reserved)
        {
            _reserveStates.Remove(evt2);
        }
    }
    /// <summary>
    /// Each absorb event matching this hit's id heals this unit by its healAmount, shows the heal
    /// on the HUD and attaches a heal effect.
    /// </summary>
    void processReserveAbsorbs(Core.Event evt)
    {
        List<Core.Event> reserved = new List<Core.Event>();
        foreach (Core.Event rsv in _reserveAbsorbs)
        {
            if (rsv.frame.eventId == evt.frame.eventId)
            {
                var healEffect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.HealEffect);
                if (healEffect != null)
                {
                    healEffect.transform.parent = cachedTransform;
                    healEffect.transform.localPosition = Vector3.zero;
                }
                combatantHp.Cur += rsv.frame.healAmount;
                combatantHud.ShowHeal(rsv.frame.healAmount);
                reserved.Add(rsv);
            }
        }
        foreach (Core.Event evt2 in reserved)
        {
            _reserveAbsorbs.Remove(evt2);
        }
    }
    /// <summary>
    /// Matching bloodsucking events heal this attacker once its hit on the defender lands.
    /// </summary>
    void processReserveBloodsuckings(Core.Event evt)
    {
        List<Core.Event> reserved = new List<Core.Event>();
        foreach (Core.Event rsv in _reserveBloodsuckings)
        {
            if (rsv.frame.eventId == evt.frame.eventId)
            {
                var healEffect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.HealEffect);
                if (healEffect != null)
                {
                    healEffect.transform.parent = cachedTransform;
                    healEffect.transform.localPosition = Vector3.zero;
                }
                combatantHp.Cur += rsv.frame.healAmount;
                combatantHud.ShowHeal(rsv.frame.healAmount);
                reserved.Add(rsv);
            }
        }
        foreach (Core.Event evt2 in reserved)
        {
            _reserveBloodsuckings.Remove(evt2);
        }
    }

    /// <summary>
    /// Reflections wait on the unit that struck. When its hit with the same id lands, it takes the
    /// reflected event as an immediate hit from the defender, and that nested hit resolves its own
    /// reserves.
    /// </summary>
    void processReserveReflections(Combatant defender, Core.Event evt)
    {
        List<Core.Event> reserved = new List<Core.Event>();
        foreach (Core.Event rsv in _reserveReflections)
        {
            if (rsv.frame.eventId == evt.frame.eventId)
            {
                StartCoroutine(hit(0, defender, rsv));
                reserved.Add(rsv);
            }
        }
        foreach (Core.Event evt2 in reserved)
        {
            _reserveReflections.Remove(evt2);
        }
    }

    /// <summary>
    /// Strong hits, then weak-or-immune hits, then any other non-evaded hit each get their own
    /// pooled effect at body center. The first two also shake the unit. If the pool returns
    /// nothing, the method returns before the attacker check below.
    /// </summary>
    void playHitEffect(Core.Frame frame, Combatant attacker)
    {
        calcBoundingBox();

        if (frame.isStrongDmg)
        {
            shake(0.25f, 0.1f);

            var effect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.StrongHitEffet);
            if (effect == null)
            {
                return;
            }

            effect.transform.parent = cachedTransform;
            effect.transform.localPosition = _hitEffectOffset;
        }
        else if (frame.isWeakDmg || frame.isImmune)
        {
            shake(0.25f, 0.1f);

            var effect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.WeakHitEffect);
            if (effect == null)
            {
                return;
            }

            effect.transform.parent = cachedTransform;
            effect.transform.localPosition = _hitEffectOffset;
        }
        else if (!frame.isEvade)
        {
            var effect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.CategoryHitEffectBegin);
            if (effect == null)
            {
                return;
            }

            effect.transform.parent = cachedTransform;
            effect.transform.localPosition = _hitEffectOffset;
        }
        
        if (attacker.monsterInfo.roleType == (int)RoleType.Tank &&
            !MonsterRaceTypeUtil.IsWildMob(attacker.monsterInfo.roleType))
        {
            shake(0.25f, 0.1f);
        }
    }

    /// <summary>
    /// Self-hits make no sound. The first matching case wins: killing blow, strong or critical,
    /// weak or immune, evade, then plain impact. Cur has already been lowered by hit. For example,
    /// with 100 HP and 60 damage, Cur is 40, so 60 ≥ 40 plays the kill sound when the target is
    /// marked dead.
    /// </summary>
    void playHitSound(Core.Frame frame, Combatant attacker, int damageType)
    {
        if (attacker == this)
        {
            return;
        }

        if (frame.targetIsDead && frame.damage >= combatantHp.Cur)
        {
            BattleSoundTable.Instance.PlayOneShotOneKillSound(attacker);
        }
        else if (frame.isStrongDmg || frame.isCritical)
        {
            BattleSoundTable.Instance.PlayCriticalSound(attacker);
            BattleSoundTable.Instance.PlayImpactSound(this, attacker, damageType);
            BattleSoundTable.Instance.PlayDamageVoice(this, false);
        }
        else if (frame.isWeakDmg || frame.isImmune)
        {
            BattleSoundTable.Instance.PlayWeakDamageSound(this);
            BattleSoundTable.Instance.PlayDamageVoice(this, false);
        }
        else if (frame.isEvade)
        {
            BattleSoundTable.Instance.PlayMissSound(this);
        }
        else
        {
            BattleSoundTable.Instance.PlayImpactSound(this, attacker, damageType);
            BattleSoundTable.Instance.PlayDamageVoice(this, false);
        }
    }

    /// <summary>
    /// Runs once. OnCombatantDie fires before didDead is set. Effects and HUD parts are cleared and
    /// rewards spawn while the HUD still exists. A team 0 attacker adds a kill and shows the
    /// streak. Tombstone units play Die for three seconds unless immediate, leave a tombstone and
    /// hide the model. Other units pool the model, wait for the shown HP to drain to zero and then
    /// one more second. Both paths release the HUD to its pool.
    /// </summary>
    public IEnumerator dead(Combatant attacker, bool immediate)
    {
        if (didDead)
        {
            yield break;
        }

        if(BattleScene.Instance.world.OnCombatantDie != null)
        {
            BattleScene.Instance.world.OnCombatantDie(this);
        }

        didDead = true;

        hideTeamMark();
        hideSweatEffect();
        removeAllStateEffects();
        destroyMagicCircle(true);
        destroyShieldEffect();
        combatantHud.SetHasBuff(false);
        combatantHud.SetHasDebuff(false);
        combatantHud.HideHpBar();
        combatantHud.HideState();

        spawnReward();

        if (attacker != null && attacker.teamFlag == 0)
        {
            var killStreak = BattleScene.Instance.AddKill(attacker.monsterInfo._id);
            attacker.combatantHud.ShowKill(killStreak);
        }
      
        if (shouldSpawnTombstone())
        {
            if (!immediate)
            {
                BattleSoundTable.Instance.PlayDieVoice(this);
                appearance.ChangeAnimationState(AnimationStateType.Die, true);
                if (attacker != null)
                {
                    appearance.Look(attacker.cachedTransform.position);
                }
                yield return new WaitForSeconds(3.0f);
            }

            var tombStone = BattleResourcePool.Instance.getAvailableInstance(teamFlag == 0 ? BattleResource.KeyType.PlayerTombstone : BattleResource.KeyType.MonsterTombstone);
            if (tombStone != null)
            {
                tombStone.transform.position = new Vector3(cachedTransform.position.x, 0.0f, cachedTransform.position.z);
                tombStone.transform.rotation = appearance.CachedTransform.rotation;
                BattleScene.Instance.world.tombstones.Add(tombStone);
                BattleSoundTable.Instance.Play(BattleSoundTable.Instance.tombstone, audio);
            }

            CombatantHudPool.Instance.Release(combatantHud);
            combatantHud = null;

            appearance.SetVisible(false);
        }
        else
        {
            if (!immediate)
            {
                BattleSoundTable.Instance.PlayWildMonsterDie(this);

                var eft = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.WildMonsterDieEffect);
                eft.transform.position = new Vector3(cachedTransform.position.x, 0, cachedTransform.position.z);

                destroyAppearance();
                // updateStats keeps moving Appear toward Cur, so this loop waits until the HP bar
                // has visibly reached zero.
                while (combatantHp.Appear > 0.0f)
                {
                    yield return null;
                }
                yield return new WaitForSeconds(1.0f);
            }
            else
            {
                destroyAppearance();
            }

            CombatantHudPool.Instance.Release(combatantHud);
            combatantHud = null;
        }
    }

    /// <summary>
    /// In Colosseum every unit leaves a tombstone. In other battles only team 0 does.
    /// </summary>
    bool shouldSpawnTombstone()
    {
        if (SceneParam.Find<BattleSceneParam>().battleType == BattleType.Colosseum)
        {
            return true;
        }

        if (teamFlag == 0)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// When both rewards drop, the monster drop sits at +(0.7,0,0.7) and the item drop at
    /// -(0.7,0,0.7) from the unit, and their HUD targets sit 54 apart on each side in x. Otherwise
    /// both use zero offsets. Each reward is recorded in the scene param, and two pooled instances
    /// are passed to the widget: the first placed on the ground, the second left inactive. A Rare
    /// reward picks the second resource key.
    /// </summary>
    void spawnReward()
    {
        Vector3 offset1 = new Vector3(0, 0, 0);
        Vector3 offset2 = new Vector3(0, 0, 0);
        if (monsterReward != AcquiredRewardType.None && itemReward != AcquiredRewardType.None)
        {
            offset2 = new Vector3(54, 0, 0);
            offset1 = new Vector3(0.7f, 0, 0.7f);
        }

        BattleSceneParam battleParam = SceneParam.Find<BattleSceneParam>();

        if (monsterReward != AcquiredRewardType.None)
        {
            battleParam.acquiredMonsters.Add(monsterReward);

            BattleResource.KeyType monsterKey = (monsterReward == AcquiredRewardType.Rare) ? BattleResource.KeyType.MonsterCollapseReward2 : BattleResource.KeyType.MonsterCollapseReward;

            var monsterObject1 = BattleResourcePool.Instance.getAvailableInstance(monsterKey);
            var monsterObject2 = BattleResourcePool.Instance.getAvailableInstance(monsterKey);
            monsterObject2.SetActive(false);
            UnityHelper.SetLayer(LayerMask.NameToLayer("Default"), monsterObject1);

            monsterObject1.SetActive(true);
            monsterObject1.transform.position = new Vector3(cachedTransform.position.x, 0.0f, cachedTransform.position.z) + offset1;
            monsterObject1.name = string.Format("[Reward]{0}", proxy.uid);

            BattleAcquiredRewardWidget.Instance.AbsorbMonsterReward(monsterReward, monsterObject1, monsterObject2, combatantHud.transform.localPosition + offset2);
        }

        if (itemReward != AcquiredRewardType.None)
        {
            battleParam.acquiredItems.Add(itemReward);

            BattleResource.KeyType itemKey = (itemReward == AcquiredRewardType.Rare) ? BattleResource.KeyType.ItemCollapseReward2 : BattleResource.KeyType.ItemCollapseReward;

            var itemObject1 = BattleResourcePool.Instance.getAvailableInstance(itemKey);
            var itemObject2 = BattleResourcePool.Instance.getAvailableInstance(itemKey);
            itemObject2.SetActive(false);
            itemObject1.SetActive(true);
            itemObject1.transform.position = new Vector3(cachedTransform.position.x, 0.0f, cachedTransform.position.z) - offset1;
            itemObject1.name = string.Format("[Reward]{0}", proxy.uid);
            BattleAcquiredRewardWidget.Instance.AbsorbItemReward(itemReward, itemObject1, itemObject2, combatantHud.transform.localPosition - offset2);
        }
    }

    #region Handle Visual States(Buff/Abnormal ...etc)

    /// <summary>
    /// Deferred while its hit is still pending. State 16 stops the animator and plays the freeze
    /// sound. The HUD hears about every state, unknown ones too, before the effect is chosen. State
    /// 256 turns the unit toward the event target and attaches an untracked anger effect. State
    /// 262144 picks a key by race and starts the wake-up sequence. Other cases attach a configured
    /// effect, tracking it only if it carries StateEffect.
    /// </summary>
    public void addState(Core.Event evt)
    {
        if (reserveHits.Contains(evt.frame.eventId))
        {
            _reserveStates.Add(evt);
            return;
        }

        int state = evt.stateType;

        if (state == 16)
        {
            _cachedAnimator.speed = 0.0f;
            BattleSoundTable.Instance.PlayFreezeSound(this);
        }

        combatantHud.OnAddState(state);

        BattleResource.KeyType stateKey;
        switch (state)
        {
            case 4:
                stateKey = BattleResource.KeyType.FearAbnormalEffect;
                break;
            case 16:
                stateKey = BattleResource.KeyType.FrozenAbnormalEffect;
                break;
            case 32:
                stateKey = BattleResource.KeyType.PoisonAbnormalEffect;
                break;
            case 65536:
                stateKey = BattleResource.KeyType.TacticianAbnormalEffect;
                break;
            case 262144:
                if (monsterInfo.raceType == 501 || monsterInfo.raceType == 503 || monsterInfo.raceType == 504)
                    stateKey = BattleResource.KeyType.None;
                else if (monsterInfo.raceType == 2002 || monsterInfo.raceType == 2003)
                    stateKey = BattleResource.KeyType.NewType_FastAttact_Physical_Melee;
                else if (monsterInfo.raceType == 2105 || monsterInfo.raceType == 304)
                    stateKey = BattleResource.KeyType.None;
                else if (monsterInfo.raceType == 804 || monsterInfo.raceType == 803)
                    stateKey = BattleResource.KeyType.None;
                else
                    stateKey = BattleResource.KeyType.NewTypeAbnormalEffect;
                preCameraMode = BattleCamera.Instance.Mode;
                StartCoroutine(NewTypeEffect());
                BattleCamera.Instance.SetFocus(this);
                combatantHud.SpeechBalloonForReaction.ShowCastMessage(Localizer.LT("code.combatant.cs.1"));
                BattleSoundTable.Instance.Play(BattleSoundTable.Instance.newType, audio);
                break;
            case 2:
                stateKey = BattleResource.KeyType.StunAbnormalEffect;
                BattleSoundTable.Instance.PlayStunSound(this);
                break;
            case 1:
                stateKey = BattleResource.KeyType.BlindAbnormalEffect;
                break;
            case 8:
                stateKey = BattleResource.KeyType.SilenceAbnormalEffect;
                break;
            case 256:                  //분노
                var target = BattleScene.Instance.world.FindCombatant(evt.target);
                lookPos(target.cachedTransform.localPosition);

                var eft = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.AngerEffect);
                if (eft != null)
                {
                    var cfgAnger = BattleEffectConfig.GetAngerEffectConfig();
                    BattleEffectUtil.AttachEffectOnCombatant(eft, this, cfgAnger.attachPosition, cfgAnger.offset);
                }
                return;
            default:
                return;
        }

        // Attach point and offset come from the per-state config, looked up by the same state
        // number.
        var cfg = BattleEffectConfig.GetStateEffectConfig(state);
        var attachPosition = cfg.attachPosition;
        var offset = cfg.offset;
        var effect = BattleResourcePool.Instance.getAvailableInstance(stateKey);
        if (effect == null)
        {
            Logger.Log("Can't Find Effect : " + stateKey);
            return;
        }

        BattleEffectUtil.AttachEffectOnCombatant(effect, this, attachPosition, offset);

        var effectComp = effect.GetComponent<StateEffect>();
        if (effectComp == null)
        {
            return;
        }
        effectComp.OnStart(state, this);
        _stateEffects.Add(effectComp);
    }

    /// <summary>
    /// Sets IsWakeUp and pushes a time-scale override of 0. It shows the race effect and, after 0.8
    /// seconds, the new-type skill info. Then it grows the root from scale 1 to 1.8 over 1.2
    /// seconds (at 0.6 seconds the scale is 1.4) and pops the override. The saved camera mode
    /// returns five seconds later. The 1.8 scale stays until ClearNewTypeEffect.
    /// </summary>
    IEnumerator NewTypeEffect()
    {
        IsWakeUp = true;

        float scale = BattleScene.Instance.timeScale;
        BattleScene.Instance.PushTimeScaleOverride(0f);
        ShowWakeUpEffect();
        yield return new WaitForSeconds(0.8f);

        Core.Skill newTypeSkill = proxy.getSkillManager().getNewTypeSkill();
        if (newTypeSkill != null)
            combatantHud.ShowWakeUpAddAtt(proxy.getMonsterInfo(), newTypeSkill.getSkillType(), newTypeSkill.getSkillLevel());

        float duration = 1.2f;
        float elapsed = 0;
        float targetScale = 1.8f;

        while (elapsed <= duration)
        {
            elapsed += Time.deltaTime;
            float rate = Mathf.Clamp01(elapsed / duration);
            transform.localScale = Vector3.one * Mathf.Lerp(1f, targetScale, rate);

            yield return null;
        }
        BattleScene.Instance.PopTimeScaleOverride();

        yield return new WaitForSeconds(5f);
        BattleCamera.Instance.Mode = preCameraMode;
    }

    /// <summary>
    /// Undoes the wake-up sequence: scale back to 1, flag cleared, effect stopped.
    /// </summary>
    internal void ClearNewTypeEffect()
    {
        transform.localScale = Vector3.one;
        IsWakeUp = false;
        DestroyWakeUpEffect();
    }


    /// <summary>
    /// A deferred removal goes into the same reserve list as additions, and processReserveStates
    /// tells them apart by event type. State 16 gives the animator back the battle time scale. Each
    /// tracked effect decides whether this state ends it. The loop runs backwards so RemoveAt does
    /// not skip entries.
    /// </summary>
    public void removeState(Core.Event evt)
    {
        if (reserveHits.Contains(evt.frame.eventId))
        {
            _reserveStates.Add(evt);
            return;
        }

        int state = evt.stateType;

        if (state == 16)
        {
            _cachedAnimator.speed = BattleScene.Instance.timeScale;
        }

        combatantHud.OnRemoveState(state);

        for (int i = _stateEffects.Count - 1; i >= 0; i--)
        {
            if (_stateEffects[i].OnRemoveState(state))
                _stateEffects.RemoveAt(i);
        }
    }

    /// <summary>
    /// Also resets the animator speed, which undoes a freeze. It pools every tracked effect and
    /// hides the HUD state icons.
    /// </summary>
    public void removeAllStateEffects()
    {
        _cachedAnimator.speed = BattleScene.Instance.timeScale;

        for (int i = _stateEffects.Count - 1; i >= 0; i-- )
        {
            _stateEffects[i].PoolResource();
        }
        _stateEffects.Clear();

        if (combatantHud != null)
        {
            combatantHud.HideState();
        }
    }
    #endregion

    /// <summary>
    /// Stored until this unit's own hit with the same id lands on a defender.
    /// </summary>
    public void hitReflected(Combatant attacker, Core.Event evt)
    {
        _reserveReflections.Add(evt);
    }

    /// <summary>
    /// Stored until the hit with the same id lands on this unit.
    /// </summary>
    public void hitAbsorbed(Core.Event evt)
    {
        _reserveAbsorbs.Add(evt);
    }

    public void bloodsucking(Core.Event evt)
    {
        _reserveBloodsuckings.Add(evt);
    }

    /// <summary>
    /// Only one circle exists at a time; asking again while one is held does nothing.
    /// </summary>
    public void createMagicCircle()
    {
        if (_magicCircle != null)
        {
            return;
        }

        _magicCircle = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.MagicCircle);

        _magicCircle.transform.parent = cachedTransform;
        _magicCircle.transform.localPosition = Vector3.zero;
    }

    /// <summary>
    /// Stops the pooled circle. The burst effect plays only when the skill was not cancelled.
    /// reset, cancelSkill and dead all pass true.
    /// </summary>
    public void destroyMagicCircle(bool cancelled = false)
    {
        if (_magicCircle == null)
        {
            return;
        }

        var effect = _magicCircle.GetComponent<PoolingEffect>();

        effect.StopEffect();

        _magicCircle = null;

        if (!cancelled)
        {
            var burstEffect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.MagicCircleBurst);

            burstEffect.transform.parent = cachedTransform;
            burstEffect.transform.position = new Vector3(cachedTransform.position.x, 0, cachedTransform.position.z);
        }
    }

    /// <summary>
    /// Only one shield exists at a time. It attaches to the spine bone when found, otherwise to the
    /// unit root.
    /// </summary>
    public void createShieldEffect()
    {
        if (_shieldEffect != null)
        {
            return;
        }

        _shieldEffect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.ShieldEffect);
        GameObject bone1 = UnityHelper.FindChild(cachedTransform.gameObject, "Bip01 Spine1");

        if (bone1 != null)
        {
            _shieldEffect.transform.parent = bone1.transform;
            _shieldEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            _shieldEffect.transform.parent = cachedTransform;
            _shieldEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        _shieldEffect.GetComponent<PoolingEffect>().StartEffect();
    }

    /// <summary>
    /// Stops the held shield. When asked, it plays a break effect on the same bone, or on the root
    /// if the bone is missing.
    /// </summary>
    public void destroyShieldEffect(bool playDestroyEffect = false)
    {
        if (_shieldEffect == null)
        {
            return;
        }

        var effect = _shieldEffect.GetComponent<PoolingEffect>();

        effect.StopEffect();

        _shieldEffect = null;

        if (playDestroyEffect)
        {
            var destroyEffect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.ShieldDestroyEffect);
            GameObject bone1 = UnityHelper.FindChild(cachedTransform.gameObject, "Bip01 Spine1");

            if (bone1 != null)
            {
            destroyEffect.transform.parent = bone1.transform;
            destroyEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
            }
            else
            {
                destroyEffect.transform.parent = cachedTransform;
                destroyEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
            }

            destroyEffect.GetComponent<PoolingEffect>().StartEffect();
        }
    }

    #region 변신 이펙트 (신형)
    /// <summary>
    /// Races not listed keep the None key. If the pool gives nothing back, no effect is stored or
    /// attached.
    /// </summary>
    public void ShowWakeUpEffect()
    {
        BattleResource.KeyType key = BattleResource.KeyType.None;

        if (monsterInfo.raceType == 501 || monsterInfo.raceType == 503 || monsterInfo.raceType == 504)
            key = BattleResource.KeyType.NewType_HolyDouble_Magic;
        else if (monsterInfo.raceType == 2105)
            key = BattleResource.KeyType.NewType_Refelect_Physical;
        else if (monsterInfo.raceType == 804 || monsterInfo.raceType == 803)
            key = BattleResource.KeyType.NewType_HpRecover_Buff;

        _wakeUpEffect = BattleResourcePool.Instance.getAvailableInstance(key);
        if (_wakeUpEffect == null)
        {
            return;
        }

        GameObject bone1 = UnityHelper.FindChild(cachedTransform.gameObject, "Bip01 Spine1");

        if (bone1 != null)
        {
            _wakeUpEffect.transform.parent = bone1.transform;
            _wakeUpEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
        }
        else
        {
            _wakeUpEffect.transform.parent = cachedTransform;
            _wakeUpEffect.transform.localPosition = new Vector3(0f, 0f, 0f);
        }

        _wakeUpEffect.GetComponent<PoolingEffect>().StartEffect();
    }

    /// <summary>
    /// Stops the held wake-up effect and forgets it. This is safe to call when none is held.
    /// </summary>
    public void DestroyWakeUpEffect()
    {
        if (_wakeUpEffect == null)
        {
            return;
        }

        var effect = _wakeUpEffect.GetComponent<PoolingEffect>();
        effect.StopEffect();
        _wakeUpEffect = null;
    }
    #endregion 

    /// <summary>
    /// An existing circle is destroyed rather than pooled. A green (type 0) circle is then placed
    /// under this unit, and the targeting-info loop starts.
    /// </summary>
    public void Select()
    {
        _selected = true;

        if (_selectedCircle != null)
        {
            _selectedCircle.SetActive(false);
            Destroy(_selectedCircle);
            _selectedCircle = null;
        }

        _selectedCircle = createSelectCircle( cachedTransform, 0 );

        StartCoroutine(updateCombatInfo());
    }

    /// <summary>
    /// Pools this unit's circle and every gazer circle, and clears the targeting lines once the
    /// world has started.
    /// </summary>
    public void unselect()
    {
        _selected = false;

        if (_selectedCircle != null)
        {
            BattleResourcePool.Instance.poolResource(_selectedCircle);
            _selectedCircle = null;
        }

        foreach (var circle in _gazersCircles)
        {
            BattleResourcePool.Instance.poolResource(circle);
        }
        _gazersCircles.Clear();
        if(BattleScene.Instance.world.isStarted)
            BattleInfoRenderer.Instance.Clear();

        StopCoroutine("UpdateCombatInfo");
    }

    /// <summary>
    /// Holds one attacker–target pair for display. index is 0 when this unit targets a unit of
    /// another team, 1 when another team's unit targets this one, and 2 for same-team pairs.
    /// </summary>
    public class CombatRelation
    {
        public Combatant attacker;
        public Combatant target;
        public int index;

        public static CombatRelation create(Combatant a, Combatant t, int i)
        {
            CombatRelation relation = new CombatRelation();
            relation.attacker = a;
            relation.target = t;
            relation.index = i;
            return relation;
        }
    }

    /// <summary>
    /// This unit's own target comes first, then every living unit other than this one whose enemy
    /// is this unit. updateCombatInfo compares lists entry by entry, so this order matters.
    /// </summary>
    List<CombatRelation> buildList()
    {
        List<CombatRelation> relations = new List<CombatRelation>();

        if (enemy != null)
        {
            if (teamFlag != enemy.teamFlag)
            {
                relations.Add(CombatRelation.create(this, enemy, 0));
            }
            else
            {
                relations.Add(CombatRelation.create(this, enemy, 2));
            }
        }
        
        foreach (Combatant val in BattleScene.Instance.combatants.Values)
        {
            if (val.proxy.isDead() || val == this)
            {
                continue;
            }

            if (val.enemy == this)
            {
                if (val.teamFlag != teamFlag)
                {
                    relations.Add(CombatRelation.create(val, this, 1));
                }
                else
                {
                    relations.Add(CombatRelation.create(val, this, 2));
                }
            }
        }

        return relations;
    }

    /// <summary>
    /// Draws once, then checks every second. It redraws only when the count changes, any pair's
    /// model is missing or hidden, or any pair differs at the same position. For example, [A→B]
    /// becoming [A→B, C→A] redraws because the count changed. It ends on unselect, or on death
    /// after clearing the scene selection.
    /// </summary>
    IEnumerator updateCombatInfo()
    {
        List<CombatRelation> lastList = buildList();
        buildBattleInfo(lastList);
        yield return new WaitForSeconds(1);

        while (true)
        {
            if (!_selected)
            {
                break;
            }
            if (proxy.isDead())
            {
                BattleScene.Instance.Unselect();
                break;
            } 

            var currentList = buildList();

            bool rebuild = false;
            if (lastList.Count != currentList.Count)
            {
                rebuild = true;
            }
            else
            {
                for (int i = 0; i < currentList.Count; ++i)
                {
                    if (currentList[i].attacker.appearance == null ||
                        currentList[i].target.appearance == null)
                    {
                        rebuild = true;
                        break;
                    }
                    if (!currentList[i].attacker.appearance.gameObject.activeSelf ||
                        !currentList[i].target.appearance.gameObject.activeSelf)
                    {
                        rebuild = true;
                        break;
                    }

                    if (currentList[i].attacker == lastList[i].attacker &&
                        currentList[i].target == lastList[i].target)
                    {
                        continue;
                    }

                    rebuild = true;
                    break;
                }
            }

            if (rebuild)
            {
                buildBattleInfo(currentList);
                lastList = currentList;
            }
            yield return new WaitForSeconds(1);
        }
    }

    /// <summary>
    /// Old gazer circles are destroyed, not pooled, and the lines are cleared. Pairs with a missing
    /// or hidden model are skipped. Each remaining pair gets a line. Attackers other than this unit
    /// get a red (type 1) circle if they are on another team, or a type 2 circle if they are on the
    /// same team.
    /// </summary>
    void buildBattleInfo(IEnumerable<CombatRelation> list)
    {
        foreach (var val in _gazersCircles)
        {
            if (val != null)
            {
                val.SetActive(false);
                Destroy(val);
            }
        }
        _gazersCircles.Clear();
        if(BattleScene.Instance.world.isStarted)
            BattleInfoRenderer.Instance.Clear();

        foreach (var val in list)
        {
            if (val.attacker.appearance == null ||
                val.target.appearance == null)
            {
                continue;
            }

            if (!val.attacker.appearance.gameObject.activeSelf ||
                !val.target.appearance.gameObject.activeSelf)
            {
                continue;
            }

            if(BattleScene.Instance.world.isStarted)
                BattleInfoRenderer.Instance.CreateTargetingLine( val.attacker, val.target, val.index);

            if (val.attacker != this)
            {
                if (val.attacker.teamFlag != teamFlag)
                {
                    var gazerCircle = createSelectCircle( val.attacker.cachedTransform, 1 );
                    _gazersCircles.Add( gazerCircle );
                }
                else
                {
                    var gazerCircle = createSelectCircle( val.attacker.cachedTransform, 2 );
                    _gazersCircles.Add( gazerCircle );
                }
            }
        }
    }

    /// <summary>
    /// The circle is parented to markParent, at _markHeight above it. Setting the tint through
    /// renderer.material gives this instance its own material copy. A type other than 0, 1 or 2
    /// keeps the material's current tint.
    /// </summary>
    public GameObject createSelectCircle(Transform markParent, int type)
    {
        var circleInstance = BattleResourcePool.Instance.getAvailableInstance( BattleResource.KeyType.SelectCircle );

        circleInstance.transform.parent = markParent;
        circleInstance.transform.localPosition = new Vector3(0f, _markHeight, 0f);
        switch( type )
        {
            case 0:
                circleInstance.renderer.material.SetColor( "_TintColor", new Color( 0, 255f / 255f, 0 ) );
                break;
            case 1:
                circleInstance.renderer.material.SetColor( "_TintColor", new Color( 255f / 255f, 0, 0 ) );
                break;
            case 2:
                circleInstance.renderer.material.SetColor( "_TintColor", UIUtil.HexToColor( "0080ff" ) );
                    break;
        }
        return circleInstance;
    }

    /// <summary>
    /// Bumping the id first ends any shake still running, so only the newest one moves the unit.
    /// </summary>
    void shake(float intensity, float decay)
    {
        StartCoroutine(updateShake(++_shakeId, intensity, decay));
    }

    /// <summary>
    /// Each frame places the unit at a random point within a sphere of radius intensity around
    /// _pos, then lowers intensity by decay. With 0.25 and 0.1, the radii are 0.25, 0.15 and about
    /// 0.05. The loop then ends and the unit returns to _pos.
    /// </summary>
    IEnumerator updateShake(int id, float intensity, float decay)
    {
        while (_shakeId == id && intensity > 0)
        {
            cachedTransform.position = _pos + UnityEngine.Random.insideUnitSphere * intensity;
            intensity -= decay;
            yield return null;
        }
        cachedTransform.position = _pos;
    }

    /// <summary>
    /// Applies the battle time scale to the animator and to every tracked state effect.
    /// </summary>
    public void setTimeScale(float scale)
    {
        _cachedAnimator.speed = scale;

        foreach (StateEffect effect in _stateEffects)
            effect.SetSpeed(scale);
    }

    GameObject _teamMark;

    /// <summary>
    /// Created once and placed on the ground under the unit. Team 0 uses the player mark and every
    /// other team uses the monster mark.
    /// </summary>
    void showTeamMark()
    {
        if (_teamMark != null)
        {
            return;
        }

        _teamMark = BattleResourcePool.Instance.getAvailableInstance(teamFlag == 0 ? BattleResource.KeyType.PlayerMark : BattleResource.KeyType.MonsterMark);
        if (_teamMark != null)
        {
            _teamMark.transform.parent = cachedTransform;
            _teamMark.transform.position = new Vector3(cachedTransform.position.x, 0.0f, cachedTransform.position.z);
        }
    }

    public void hideTeamMark()
    {
        if (_teamMark == null)
        {
            return;
        }

        BattleResourcePool.Instance.poolResource(_teamMark);
        _teamMark = null;
    }

    GameObject _runDust;

    /// <summary>
    /// The dust object is created once and afterwards only has its particle emission turned on and
    /// off.
    /// </summary>
    void startRunDust()
    {
        if (_runDust == null)
        {
            _runDust = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.RunDust);
            if (_runDust != null)
            {
                _runDust.transform.parent = cachedTransform;
                _runDust.transform.position = new Vector3(cachedTransform.position.x, 0.0f, cachedTransform.position.z);
            }
        }
        if (_runDust != null && _runDust.particleSystem != null)
        {
            _runDust.particleSystem.enableEmission = true;
        }
    }

    void stopRunDust()
    {
        if (_runDust == null)
        {
            return;
        }

        if (_runDust.particleSystem != null)
        {
            _runDust.particleSystem.enableEmission = false;
        }
    }

    /// <summary>
    /// Every 0.2 seconds, checks whether the base animator layer is in a state named Move and
    /// toggles the dust to match. It stops when the generation changes.
    /// </summary>
    IEnumerator updateRunDust(int id)
    {
        while (_coroutineId == id)
        {
            AnimatorStateInfo stateInfo = _cachedAnimator.GetCurrentAnimatorStateInfo(0);
            if (stateInfo.IsName("Move"))
            {
                startRunDust();
            }
            else
            {
                stopRunDust();
            }

            yield return new WaitForSeconds(0.2f);
        }
    }

    /// <summary>
    /// The counter is bumped before the loops start, so they capture the new id and any older loops
    /// exit on their next check.
    /// </summary>
    void restartAllCoroutines()
    {
        ++_coroutineId;
        StartCoroutine(updateStats(_coroutineId));
        StartCoroutine(updateHudVisibility(_coroutineId));
    }

    GameObject _sweatEffect;

    /// <summary>
    /// Only one sweat effect exists at a time. It is attached using the fallback effect config.
    /// </summary>
    public void showSweatEffect()
    {
        if (_sweatEffect != null)
        {
            return;
        }

        _sweatEffect = BattleResourcePool.Instance.getAvailableInstance(BattleResource.KeyType.FallbackSweat);
        if (_sweatEffect != null)
        {
            var cfg = BattleEffectConfig.GetFallbackEffectConfig();
            BattleEffectUtil.AttachEffectOnCombatant(_sweatEffect, this, cfg.attachPosition, cfg.offset);
        }
    }

    public void hideSweatEffect()
    {
        if (_sweatEffect == null)
        {
            return;
        }

        BattleResourcePool.Instance.poolResource(_sweatEffect);
        _sweatEffect = null;
    }

    /// <summary>
    /// Every 0.1 seconds, projects the HUD's follow target, raised by its height offset, into the
    /// viewport. The HUD shows when the camera is orthographic or the point is in front (z &gt; 0),
    /// and x and y both lie strictly between 0 and 1. For example, (1.2, 0.5, 10) is hidden. It
    /// stops on death, a generation change or HUD release.
    /// </summary>
    IEnumerator updateHudVisibility(int id)
    {
        if(didDead)
            yield break;

        while (_coroutineId == id && combatantHud != null)
        {
            UIFollowTarget followTarget = combatantHud.GetComponent<UIFollowTarget>();
            if (followTarget != null && followTarget.target != null && followTarget.gameCamera != null)
            {
                Vector3 pos = followTarget.gameCamera.WorldToViewportPoint(followTarget.target.position + new Vector3(0, followTarget.heightOffset, 0));
                bool isVisible = (followTarget.gameCamera.isOrthoGraphic || pos.z > 0.0f) && (pos.x > 0.0f && pos.x < 1.0f && pos.y > 0.0f && pos.y < 1.0f);

                if (isVisible)
                {
                    combatantHud.Show();
                }
                else
                {
                    combatantHud.Hide();
                }
            }

            if (didDead)
                yield break;
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Direction for oneWayMove: In walks onto the server position and Out walks away from it.
    /// </summary>
    public enum OneWayMoveType
    {
        In,
        Out
    }
}
