/*
 * Controls a village resident. Create builds the monster's Appearance, wraps it in a new named
 * GameObject and places it; Init sets layer, scale and an audio source. Enabling the object starts
 * a loop that walks to random nearby points the camp allows, then idles for a few seconds.
 * ChangeToBarrel pauses that loop through the shared State, hides the model behind a barrel, plays
 * an opening effect and an optional victory pose, then lets wandering resume.
 */
using System.Collections;
using UnityEngine;

// brief: 마을 거주민
public class Villager : MonoBehaviour
{
    public enum AIState
    {
        Wander = 0,
        Wait,
    }

    private Appearance _appearance = null;
    public Appearance Appearance { get { return _appearance; } }

    public AIState State { get; set; }
    public Core.MonsterInfo MonsterInfo { get; private set; }
    public Transform CachedTransform { get; private set; }

    // NOTE: Init
    private void Init(Core.MonsterInfo info, Vector3 pos, Appearance appearance)
    {
        // The appearance becomes a child at local zero, so it moves with this object.
        _appearance = appearance;

        _appearance.transform.parent = transform;
        _appearance.transform.localPosition = Vector3.zero;

        // Puts the appearance on the same layer as the main camera's object.
        UnityHelper.SetLayer(Camera.main.gameObject.layer, appearance.gameObject);

        MonsterInfo = info;

        CachedTransform = transform;
        CachedTransform.position = pos;
        // The scale is multiplied, so the multiplier applies on top of the object's existing
        // scale.
        CachedTransform.localScale *= ModelInfoDB.Instance.GlobalScaleMultiplier;

        gameObject.AddComponent<AudioSource>();
    }

    // NOTE: Think
    private void OnEnable()
    {
        // AddComponent in Create triggers this before Init runs. Advance waits one frame before
        // reading CachedTransform.
        Think();
    }

    public IEnumerator ChangeToBarrel(bool playVictory = false)
    {
        // Wait makes Advance idle each frame and ends its walking loop.
        State = AIState.Wait;

        // Hide
        _appearance.gameObject.SetActive(false);

        // Load barrel
        GameObject barrel = ResourceManager.LoadByPath("Ui/MonsterBarrel/MonsterBarrel_01_Prefab");
        barrel.transform.parent = CachedTransform;
        barrel.transform.localPosition = Vector3.zero;
        barrel.transform.localRotation = _appearance.transform.localRotation;
        // The barrel copies the model's facing and is scaled to 70% of its prefab scale.
        barrel.transform.localScale = barrel.transform.localScale * 0.7f;

        // Wait a sec
        yield return new WaitForSeconds(2.0f);

        // Add effect
        GameObject effect = ResourceManager.LoadByPath("Effect/Battle/MonsterBarrel/Effect_OpenBarrel_01_Prefab");
        effect.transform.parent = CachedTransform;
        effect.transform.localPosition = Vector3.zero;

        // Unload barrel
        Destroy(barrel);

        // Appear
        _appearance.gameObject.SetActive(true);

        // Play victory
        if (playVictory)
        {
            MonsterSoundPack.Instance.PlayVoice(_appearance.RaceType, 0.5f, false);
            _appearance.ChangeAnimationState(AnimationStateType.Win, true);
            yield return new WaitForSeconds(1.0f);
            // The idle transition starts only while the object is active, since StartCoroutine
            // needs an active object.
            if (gameObject.activeInHierarchy)
                StartCoroutine(_appearance.TransitionToIdle());
        }

        yield return new WaitForSeconds(2.0f);

        // Effect disappear
        Destroy(effect);

        yield return new WaitForSeconds(1.0f);

        // Wandering resumes after about 5 seconds, or 6 with the victory pose: 2 s barrel, 2 s
        // (plus 1 s victory) with the effect, then 1 s.
        State = AIState.Wander;
    }

    // NOTE: Think
    private void Think()
    {
        StartCoroutine(Advance());
    }

    // NOTE: Advance
    private IEnumerator Advance()
    {
        // Waiting a frame lets Create finish Init, which sets CachedTransform and the appearance
        // used below.
        yield return null;

        // Destinations are picked around this starting point, not the current position, so the
        // villager stays within about ±2 units on x and z of where Advance began.
        Vector3 startPos = CachedTransform.position;
        Vector3 destPos = Vector3.zero;
        Vector3 dir = Vector3.zero;
        Vector3 nextPos = Vector3.zero;

        while (true)
        {
            if (State == AIState.Wait)
            {
                yield return null;
                continue;
            }

            // A new random point is tried each frame until CampManager accepts the move from the
            // current position; State is not checked in this loop.
            while (true)
            {
                destPos.x = startPos.x + Random.Range(-2.0f, 2.0f);
                destPos.y = 0;
                destPos.z = startPos.z + Random.Range(-2.0f, 2.0f);
                if (CampManager.Instance.CanMove(CachedTransform.position, destPos))
                    break;
                else
                    yield return null;
            }

            while (State == AIState.Wander)
            {
                dir.x = destPos.x - CachedTransform.position.x;
                dir.z = destPos.z - CachedTransform.position.z;

                // Within 0.5 units in the XZ plane counts as arrived. Movement is 1 unit per
                // second, scaled by deltaTime.
                if (dir.magnitude < 0.5f)
                    break;

                dir.Normalize();

                nextPos.x = CachedTransform.position.x + dir.x * (1.0f * Time.deltaTime);
                nextPos.z = CachedTransform.position.z + dir.z * (1.0f * Time.deltaTime);

                CachedTransform.position = nextPos;

                _appearance.Look(destPos);
                _appearance.ChangeAnimationState(AnimationStateType.Move, true);

                yield return null;
            }

            // Idles only after walking, for 5 to 9 whole seconds, since the int Random.Range
            // excludes its upper bound.
            if (_appearance.CurAnimationState == AnimationStateType.Move)
            {
                int idleTime = Random.Range(5, 10);
                StartCoroutine(_appearance.TransitionToIdle());
                yield return new WaitForSeconds(idleTime);
            }
        }
    }

    /// <summary>
    /// Returns null when no appearance can be created; otherwise the new object is named after the
    /// monster and initialized at pos.
    /// </summary>
    public static Villager Create(Core.MonsterInfo info, Vector3 pos)
    {
        // Load monster prefab
        Appearance appearance = Appearance.Create(info);
        if (!appearance)
        {
            return null;
        }

        // Create villager
        Villager villager = new GameObject(MonsterDescTool.getName(info)).AddComponent<Villager>();
        villager.Init(info, pos, appearance);

        return villager;
    }
}
