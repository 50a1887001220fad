/*
 * Renders a monster model through a private camera into a RenderTexture, which an NGUI UITexture
 * child displays. The user can spin the model by dragging or tap it to play an animation. Init
 * builds the camera and texture once, Cleanup tears them down together with the model, and every
 * Load or CreateEmpty runs both, so each load starts fresh. The model is parented to the shared
 * ModelViewerHelper at a per-viewer offset and moved onto the layer the camera culls for. Live
 * viewers sit in a static list so that CleanupAll can release all of them.
 */
#region

using System.Collections.Generic;
using UnityEngine;

#endregion

public class ModelViewer : MonoBehaviour
{
    /// <summary>
    /// Camera and model positions are offsets; Init adds the helper's base point and this object's
    /// horizontal slot to them.
    /// </summary>
    public Vector3 cameraPosition = new Vector3(-0.1955386f, -9.434576f, -0.94f);
    public Vector3 CameraRotation = Vector3.forward;
    public int depth = 2;

    public int fieldOfView = 35;

    public Vector3 modelPosition = new Vector3(-0.16f, -10.00f, 1.70f);
    public Vector3 modelRotation = new Vector3(0, 160f, 0);
    public bool showPlate = true;
    public Vector2 textureSize = new Vector2(400, 400);


    public Vector2 gizmoSize;
    public float OrthographicSize;
    /// <summary>
    /// Used both as the camera's culling mask and, through its lowest set bit, as the layer every
    /// model object is moved to.
    /// </summary>
    public LayerMask Layer;

    public bool autoRotate;
    public bool showSample;

    /// <summary>
    /// When set, the texture quad keeps the texture's own proportions, and the camera aspect
    /// matches the texture instead of the screen.
    /// </summary>
    public bool dontStretch;

    /// <summary>
    /// When set, Update disables the camera once a model is present, so the camera stops redrawing.
    /// </summary>
    public bool drawFirstFrameOnly;

    public float rotateSpeed = 10;
    public float rotateFriction = 1;

    public float rotateLerpSpeed = 100;

    /// <summary>
    /// Degrees per unit of drag input, scaled by 0.02 in Update; mouse input uses twice this value.
    /// </summary>
    public float ModelRotateSpeed = 250;

    public float ModelRotateSmoothTime = 0.2f;

    bool _init;

    GameObject _uiTextureHolder;

    Quaternion _fromRotation;

    // View 용
    Quaternion _toRotation;
    Vector3 _modelPos;
    Vector3 _cameraPos;

    Appearance _model;

    Camera _viewerCamera;

    /// <summary>
    /// Both rotation values start at modelRotation.y after each load. The smoothed value then
    /// follows modelRotation.y through SmoothDamp, with _modelRotateVelocity as its running state.
    /// </summary>
    float _modelRotate;

    float _modelRotateSmooth;

    float _modelRotateVelocity;

    /// <summary>
    /// Set once a press on the model has moved, so the following release counts as the end of a
    /// drag and not as a tap.
    /// </summary>
    bool bDragEnded;

    public Shader shader;

    /// <summary>
    /// Releases every live viewer's camera, model and texture. The viewers stay registered and
    /// rebuild on their next load.
    /// </summary>
    public static void CleanupAll()
    {
        for (int i = 0; i < _instances.Count; ++i)
        {
            _instances[i].Cleanup();
        }
    }

    SfxHandle _voiceHandle;

    Collider _cachedCollider;

    /// <summary>
    /// The collider is looked up once and reused.
    /// </summary>
    Collider CachedCollider
    {
        get
        {
            if (_cachedCollider == null)
            {
                _cachedCollider = collider;
            }
            return _cachedCollider;
        }
    }

    /// <summary>
    /// Filled in Start and emptied in OnDestroy, so CleanupAll reaches only viewers that have
    /// started.
    /// </summary>
    private static List<ModelViewer> _instances = new List<ModelViewer>();

    void Start()
    {
        _instances.Add(this);
    }

    void OnDestroy()
    {
        _voiceHandle = null;
        _instances.Remove(this);
    }



    /// <summary>
    /// The body runs only while _init is false, and Cleanup clears it again. Positions are
    /// recomputed first because camera and model placement both depend on them.
    /// </summary>
    private void Init()
    {
        if (_init)
            return;
        _init = true;

        // Load 하기 전에
        _modelPos = new Vector3(modelPosition.x, modelPosition.y, modelPosition.z);
        _cameraPos = new Vector3(cameraPosition.x, cameraPosition.y, cameraPosition.z);
        // The helper gives each GameObject a fixed horizontal slot. Viewers are therefore spaced
        // apart, and reloading one reuses its slot.
        ModelViewerHelper.Instance.GetModelAndCameraPosition(gameObject, ref _modelPos, ref _cameraPos);

        // Create the camera.
        GameObject cameraGameObject = new GameObject(name + " [Camera]");

        cameraGameObject.transform.position = _cameraPos;
        cameraGameObject.transform.rotation = Quaternion.Euler(CameraRotation);
        _viewerCamera = cameraGameObject.AddComponent<Camera>();
        _viewerCamera.orthographic = false;
        _viewerCamera.fieldOfView = fieldOfView;
        _viewerCamera.orthographicSize = OrthographicSize;
        // Culling to Layer and clearing to a solid colour keep other scenery out of the texture.
        _viewerCamera.cullingMask = Layer.value;
        _viewerCamera.rect = new Rect(0f, 0f, 1f, 1f);
        _viewerCamera.depth = depth;
        _viewerCamera.clearFlags = CameraClearFlags.SolidColor;
        
        // Setup the texture.
        float textureWidth = textureSize.x;
        float textureHeight = textureSize.y;
        // The quad is widened by the screen aspect. A 400x400 texture on a 1920x1080 screen gives
        // a local scale of about 711 by 400.
        float scale = (float)Screen.width / Screen.height;

        if (dontStretch)
        {
            scale = 1f;
            _viewerCamera.aspect = textureWidth / textureHeight;
        }

        RenderTexture texture = new RenderTexture((int)textureWidth, (int)textureHeight, 24, RenderTextureFormat.Default);
        _viewerCamera.targetTexture = texture;

        // UI Texture
        _uiTextureHolder = new GameObject() { name = "TextureHolder" };
        _uiTextureHolder.transform.parent = transform;
        _uiTextureHolder.transform.localPosition = Vector3.zero;
        _uiTextureHolder.transform.localScale = new Vector3(textureWidth * scale, textureHeight, 1f);
        _uiTextureHolder.transform.localRotation = Quaternion.identity;
        _uiTextureHolder.layer = gameObject.layer;
        UITexture uiTex = _uiTextureHolder.AddComponent<UITexture>();
        uiTex.mainTexture = texture;
        // Without an assigned shader, a copy of the DefaultTransparent shader from Resources is
        // used.
        if (shader == null)
        {
            uiTex.shader = Instantiate(Resources.Load("Shader/DefaultTransparent")) as Shader;
        }
        else
        {
            uiTex.shader = shader;
        }
    }

    /// <summary>
    /// Each part is null-checked, so a second call only clears _init again. Pooled models go back
    /// to ModelPool for reuse.
    /// </summary>
    public void Cleanup()
    {
        _init = false;

        if (_viewerCamera != null)
        {
            Destroy(_viewerCamera.gameObject);
            _viewerCamera = null;
        }

        if (_model != null)
        {
            PooledModel pooled = _model.GetComponent<PooledModel>();
            if (pooled != null)
            {
                ModelPool.Instance.Pool(_model.gameObject);
            }
            else
            {
                Destroy(_model);
            }
            _model = null;
        }
        if (_uiTextureHolder != null)
        {
            // The RenderTexture is an asset, not part of the holder GameObject, so it is destroyed
            // on its own before the holder.
            Destroy(_uiTextureHolder.GetComponent<UITexture>().mainTexture);
            Destroy(_uiTextureHolder);
            _uiTextureHolder = null;
        }
    }

    /// <summary>
    /// Switches the model's Appearance to the given state; the second argument is false only for
    /// Move.
    /// </summary>
    public void PlayAnimation(AnimationStateType type, bool playSound = true)
    {
        if (!_model)
        {
            return;
        }
        Appearance ap = _model.GetComponent<Appearance>();
        if (ap != null)
        {
            ap.ChangeAnimationState(type, !(AnimationStateType.Move == type));
        }

        if (playSound)
        {
            if (type == AnimationStateType.Attack)
            {
                MonsterSoundPack.Instance.PlayAttackSound(ap.CachedAnimator, 1);
                // 보이스도 재생
                BattleSoundTable.Instance.PlayRandomVoice(ap.RaceType, null);
                // Any voice still playing from an earlier attack is stopped, so each viewer plays
                // one voice at a time.
                if (_voiceHandle != null)
                {
                    _voiceHandle.Stop();
                    _voiceHandle = null;
                }
                _voiceHandle = MonsterSoundPack.Instance.PlayVoice(ap.RaceType, audio);
            }
            else if (type == AnimationStateType.Win)
            {
                // The callback plays the victory sound on each "Win" event while playCount is not
                // negative. Starting at 2, it plays for the first three events (at 2, 1 and 0
                // before decrementing) and ignores later ones.
                int playCount = 2;
                ap.StartAnimationCallback = (string param) =>
                {
                    if (playCount < 0)
                        return;

                    if (param == "Win")
                    {
                        playCount--;
                        MonsterSoundPack.Instance.PlayVictorySound(ap.CachedAnimator, 1);
                    }
                };
            }
        }
    }

    public void PauseAnimation()
    {
        Appearance ap = _model.GetComponent<Appearance>();
        if (ap != null)
        {
            ap.CachedAnimator.speed = 0f;
        }
    }

    public void CreateEmpty()
    {
        Cleanup();
        Init();
    }

    /// <summary>
    /// Each load discards the previous model and rebuilds the camera and texture before creating
    /// the new Appearance. If creation fails, the viewer is left with an empty texture.
    /// </summary>
    public void Load(Core.MonsterInfo info)
    {
        Cleanup();
        Init();

        Appearance a = Appearance.Create(info);
        if (a == null)
        {
            return;
        }
        _model = a;
        // These four race types are drawn at 2.7 times their size.
        if (info.raceType == 100200 || 
            info.raceType == 100201 || 
            info.raceType == 100202 ||
            info.raceType == 100203)
        {
            Appearance.SetScale(_model, 2.7f);
        }
        RendererConfig conf = ModelViewerHelper.Instance.rendererConfig;
        a.ApplyRenderer(conf);
        OnPostProcessLoadMonster();
    }
    
    public void LoadByRaceType(int raceType, int grade = -1)
    {
        Cleanup();
        Init();

        // Grade falls back first to the race table's grade, then to 0 when the race is unknown.
        if (grade == -1)
        {        
            Core.MonsterRaceInfo info = Core.BalanceManager.getMonsterParameter().findRaceInfo(raceType);
            if (info != null)
            {
                grade = info.grade;
            }
        }
        if (grade == -1)
        {
            grade = 0;
        }
        Appearance a = Appearance.Create(raceType, grade);
        if (a == null)
        {
            return;
        }
        _model = a;
        if (raceType == 100200 ||
            raceType == 100201 ||
            raceType == 100202 ||
            raceType == 100203)
        {
            Appearance.SetScale(_model, 2.7f);
        }
        OnPostProcessLoadMonster();
    }

    /// <summary>
    /// The model lives under the helper, not under this object, so it has to be shown and hidden
    /// separately.
    /// </summary>
    public void Show()
    {
        gameObject.SetActive(true);
        if(_model != null)
            _model.gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
        if (_model != null)
            _model.gameObject.SetActive(false);
    }

    public void Load(AvatarSchema avatar)
    {
        LoadByRaceType(avatar.raceType, avatar.grade);
    }

    void OnPostProcessLoadMonster()
    {
        if (_model == null)
        {
            return;
        }

		_model.ApplyRenderer(ModelViewerHelper.Instance.rendererConfig);

        // Set the model's details.
        _model.name = this.name + " [Model]";
        _model.transform.position = _modelPos;
        _model.transform.rotation = Quaternion.Euler(modelRotation);
        // The world position is set before parenting, so the model stays at _modelPos under the
        // helper.
        _model.transform.parent = ModelViewerHelper.Instance.transform;

        _modelRotate = modelRotation.y;
        _modelRotateSmooth = modelRotation.y;

        // An existing plate component on the model is reused, and its Create does nothing once a
        // plate exists.
        if (showPlate)
        {
            ModelViewerPlate plate = _model.GetComponent<ModelViewerPlate>();
            if (plate == null)
            {
                plate = _model.gameObject.AddComponent<ModelViewerPlate>();
            }
            plate.Create();
        }

        // Picks the lowest set bit of Layer: a mask of 128 gives layer 7, and an empty mask leaves
        // layer 0.
        int layer = 0;
        for (int i = 0; i < 32; ++i)
        {
            int mask = 1 << i;
            if ((Layer.value & mask) == 0)
            {
                continue;
            }
            layer = i;
            break;
        }

        // Inactive children are included, so objects enabled later still render into this camera.
        Transform[] transforms = _model.GetComponentsInChildren<Transform>(true);
        foreach (Transform tr in transforms)
        {
            tr.gameObject.layer = layer;
        }
    }

    void Update()
    {
        if (_model == null)
        {
            return;
        }
        if (drawFirstFrameOnly)
        {
            if(_viewerCamera.enabled)
                _viewerCamera.enabled = false;
            return;
        }
        if (autoRotate)
        {
            // The angle drops by rotateSpeed * rotateFriction degrees per second; with the
            // defaults of 10 and 1 that is 10 degrees per second.
            modelRotation.y -= rotateSpeed * rotateFriction * Time.deltaTime;

            _fromRotation = _model.transform.rotation;
            _toRotation = Quaternion.Euler(0, modelRotation.y, 0);
            // The blend factor is Time.deltaTime * rotateLerpSpeed. At the default of 100 and a
            // 0.016 s frame it is 1.6, which Quaternion.Lerp clamps to 1.
            _model.transform.rotation = Quaternion.Lerp(_fromRotation, _toRotation,
                                                              Time.deltaTime * rotateLerpSpeed);
        }
        else
        {
            if (!CachedCollider)
                return;

            RaycastHit hitInfo;

            // Dragging rotates the model only while the left button or a touch is held over this
            // object's collider, tested with a ray from the NGUI camera.
            if (Input.GetMouseButton(0) && CachedCollider.Raycast(UICamera.mainCamera.ScreenPointToRay(AspectUtility.mousePosition), out hitInfo, Mathf.Infinity))
            {

                float inputX = Input.GetAxis("Mouse X");
                float rotateSpeedFactor = ModelRotateSpeed;
                if (Input.touchCount > 0)
                {
                    // Mobile Input
                    inputX = Input.touches[0].deltaPosition.x;
                }
                else
                {
                    rotateSpeedFactor *= 2f;
                }

                if (Mathf.Abs(inputX) > 0)
                {
                    bDragEnded = true;
                }

                // For example, mouse input of 1 gives 1 * 500 * 0.02 = 10 degrees, and a touch
                // moving 4 pixels gives 4 * 250 * 0.02 = 20 degrees.
                float delta = inputX * rotateSpeedFactor * 0.02f;

                modelRotation.y -= delta;
            }


            // A release over the collider that ends a drag only clears the flag and returns, which
            // also skips the smoothing below for that frame. A still tap on an idle model plays
            // Win or Attack with equal odds.
            if ((Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Ended) || Input.GetMouseButtonUp(0))
            {
                if (CachedCollider.Raycast(UICamera.mainCamera.ScreenPointToRay(AspectUtility.mousePosition), out hitInfo, Mathf.Infinity))
                {
                    if (bDragEnded)
                    {
                        bDragEnded = false;
                        return;
                    }

                    Appearance appearance = _model.GetComponent<Appearance>();
                    if (appearance != null)
                    {
                        AnimatorStateInfo state = appearance.CachedAnimator.GetCurrentAnimatorStateInfo(0);
                        if (!state.IsName("Idle"))
                        {
                            return;
                        }
                        if (Random.Range(0, 2) == 0)
                        {
                            PlayAnimation(AnimationStateType.Win);
                            // Win is followed by a return to Idle, run as a coroutine on this
                            // viewer.
                            StartCoroutine(appearance.TransitionToIdle());
                        }
                        else
                        {
                            PlayAnimation(AnimationStateType.Attack);
                        }
                    }
                }

            }

            // The shown angle eases toward modelRotation.y over about ModelRotateSmoothTime
            // seconds, so drags turn the model smoothly instead of in jumps.
            _modelRotateSmooth = Mathf.SmoothDamp(_modelRotateSmooth, modelRotation.y, ref _modelRotateVelocity, ModelRotateSmoothTime);
            Vector3 rot = modelRotation;
            rot.y = _modelRotateSmooth;
            _toRotation = Quaternion.Euler(rot);
            _model.CachedTransform.rotation = _toRotation;
        }
    }

    /// <summary>
    /// Outlines gizmoSize at this object's position in the editor.
    /// </summary>
    void OnDrawGizmos()
    {
        Color c = Gizmos.color;
        Gizmos.color = Color.red;
        Gizmos.DrawWireCube(
            gameObject.transform.position,
            new Vector3(gizmoSize.x, gizmoSize.y, 0.001f));
        Gizmos.color = c;

    }

    /// <summary>
    /// Reapplies the helper's current renderer settings to the loaded model.
    /// </summary>
    public void InvalidateRendererConfig()
    {
        if (_model == null)
            return;
        _model.ApplyRenderer(ModelViewerHelper.Instance.rendererConfig);
    }
}
