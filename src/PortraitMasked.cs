/*
 * Shows a race-specific portrait by pointing a UITexture's material at one sprite region of an
 * atlas texture. OnEnable uses the session avatar's race when useAvatar is set. SetWithRaceType
 * reads the region from PortraitInfoDB and does nothing for a race it cannot find.
 */
using UnityEngine;

public class PortraitMasked : MonoBehaviour {

	public UIAtlas atlas;
	public Material originalMaterial;
	public bool useAvatar;

	void OnEnable()
	{
		if (useAvatar) {
			SetWithRaceType(Session.Instance.teamInfo.avatar.raceType);
		}
	}

	public void SetWithRaceType(int raceType)
	{
		PortraitInfo info = PortraitInfoDB.Instance.Find(raceType);
		if (info != null) {
			Set(info.spriteName, info.offsetx, info.offsety, info.width, info.height);
		}
	}

	private void Set(string spriteName, float x, float y, float w, float h)
	{
		UIAtlas.Sprite spr = atlas.GetSprite(spriteName);
		if (spr != null) {
			UITexture textureSprite = GetComponent<UITexture>();
			if (textureSprite != null) {
				// A fresh copy of the material on each call keeps this texture's scale and offset
				// changes out of originalMaterial.
				textureSprite.material = new Material(originalMaterial);

				Vector2 offset = new Vector2(0.0165f, -0.0015f) + new Vector2(x / atlas.texture.width, y / atlas.texture.height);
				Vector2 scale = new Vector2(w / atlas.texture.width, h / atlas.texture.height);

				textureSprite.material.mainTextureScale = scale;

				// V is flipped from the atlas's top-down pixel rect; for example, a texture height
				// of 1024 with outer.y 0 and height 256 gives (1024-0-256)/1024 = 0.75 before
				// offset.y is subtracted.
				Vector2 finalOffset = new Vector2(spr.outer.x / atlas.texture.width + offset.x, (atlas.texture.height - spr.outer.y - spr.outer.height) / atlas.texture.height - offset.y );
				textureSprite.material.mainTextureOffset = finalOffset;
				
				textureSprite.MarkAsChanged();
			}
		}
	}
}
