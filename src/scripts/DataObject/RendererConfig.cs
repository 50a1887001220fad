/*
 * Ambient light, material colors and outline width that Appearance.ApplyRenderer writes to the
 * scene and to model materials.
 */
using System;
using UnityEngine;

[Serializable]
public class RendererConfig
{
	public Color ambient = new Color(0.5f, 0.5f, 0.5f, 1f);

	public Color groundShadowColor = new Color(0.8f, 0.8f, 0.8f, 0.8f);

	public Color highlightColor = new Color(0.8f, 0.8f, 0.8f, 1f);

	public Color shadowColor = new Color(0f, 0f, 0f, 1f);

	public Color outlineColor = new Color(0.2f, 0.2f, 0.2f, 1f);

	[Range(0f, 0.05f)]
	public float outlineWidth = 0.005f;
}
