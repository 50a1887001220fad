/*
 * One formation grid cell: its anchor, grid coordinates and placed icon.
 */
using System;
using UnityEngine;

[Serializable]
public class Cell {
	public bool IsValid;
	public GameObject Anchor;
	public Vector3 AnchorPos;
	public FormationGridIcon Icon;
	public int X;
	public int Y;
}
