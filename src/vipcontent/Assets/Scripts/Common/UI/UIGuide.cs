/*
 * Shows a guide effect on a UI object. Attach removes any guide already on the target and adds a
 * new component, which loads the effect prefab, shows only the sprite for the chosen type, sets
 * its position tween's end point, and either parents the effect to the target or puts it under the
 * UI camera at the target's position. Destroy removes the effect and the component together.
 */
using UnityEngine;

public class UIGuide : MonoBehaviour
{
	public enum GuideType
	{
		Touch,
		Drag,			// vertical drag
		UpwardTouch,
        LeftTouch,
        RightTouch,
		Max,
	}

    #region Field

    private GameObject _effect;

    #endregion

    #region sttatic method

    /// <summary>
    /// With independent set, the effect sits under the UI camera and ignores the target's scale;
    /// otherwise it becomes a child of the target and moves with it.
    /// </summary>
    public static void Attach(GameObject target, bool independent, Vector3 offset, GuideType type = GuideType.Touch)
    {
        UIGuide guide = target.GetComponent<UIGuide>();
        if (guide != null) guide.Destroy();
        guide = target.AddComponent<UIGuide>();
        guide.Create(independent, offset, type);
    }

    #endregion

    #region private method

    private void Create(bool independent, Vector3 offset, GuideType type)
    {
        _effect = ResourceManager.LoadByPath("Effect/GameEvent/Effect_UIGuide");

        GameObject touchGo = UnityHelper.FindChild(_effect, "Sprite_Touch");
        GameObject dragGo = UnityHelper.FindChild(_effect, "Sprite_Drag");
        GameObject upwardGo = UnityHelper.FindChild(_effect, "Sprite_UpwardTouch");
		GameObject leftGo = UnityHelper.FindChild(_effect, "Sprite_LeftTouch");
		GameObject rightGo = UnityHelper.FindChild(_effect, "Sprite_RightTouch");
        TweenPosition tweenPos = _effect.GetComponentInChildren<TweenPosition>();

        touchGo.SetActive(type == GuideType.Touch);
        dragGo.SetActive(type == GuideType.Drag);
        upwardGo.SetActive(type == GuideType.UpwardTouch);
		leftGo.SetActive(type == GuideType.LeftTouch);
		rightGo.SetActive(type == GuideType.RightTouch);

        // Touch, upward and drag guides tween toward -15 on y; left and right guides tween toward
        // -15 on x and are shifted 60 right and 30 up from the given offset.
        if (type == GuideType.Touch || type == GuideType.UpwardTouch || type == GuideType.Drag)
        {
            tweenPos.to = new Vector3(0f, -15f, 0f);
        }
        else
        {
            tweenPos.to = new Vector3(-15f, 0f, 0f);
            offset += new Vector3(60f, 30f, 0f);
        }
        
        if (independent == true)
        {
            _effect.transform.parent = UICamera.mainCamera.transform;
            _effect.transform.position = this.transform.position;
            _effect.transform.localPosition = _effect.transform.localPosition + offset;
            _effect.transform.rotation = Quaternion.Euler(0f, 0f, 0f);
            _effect.transform.localScale = Vector3.one;
        }
        else
        {
            _effect.transform.parent = this.transform;
            _effect.transform.localPosition = offset;
            _effect.transform.localRotation = Quaternion.Euler(0f, 0f, 0f);
            // Cancels the target's own scale so the effect keeps its size, e.g. a target scaled 2
            // gets an effect scaled 0.5; only the x scale is used.
            float scale = 1f / this.transform.localScale.x;
            _effect.transform.localScale = Vector3.one * scale;
            _effect.layer = this.gameObject.layer;
        }

        _effect.layer = this.gameObject.layer;
    }

    public void Destroy()
    {
        if (_effect != null)
        {
            GameObject.Destroy(_effect);
            _effect = null;
        }
        GameObject.Destroy(this);
    }

    #endregion
}
