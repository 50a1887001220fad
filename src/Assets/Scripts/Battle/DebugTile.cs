/*
 * Shows a grid tile's collision state: -1 turns on the green marker, any other id turns on the red
 * one, and blue is left untouched.
 */
using UnityEngine;

public class DebugTile : MonoBehaviour {
	public GameObject red;
	public GameObject green;
	public GameObject blue;

	public int gridX;
	public int gridY;

	public void SetCollision(int id) {

		if (id == -1) {
			green.SetActive(true);
			red.SetActive(false);
		}
		else {
			red.SetActive(true);
			green.SetActive(false);
		}
	}
}
