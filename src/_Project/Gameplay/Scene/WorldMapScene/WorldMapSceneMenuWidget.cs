/*
 * Slides a left and a right menu panel in and out when Toggle is called, and swaps the button
 * label each time. Start finds the TweenPosition under each panel tagged "Show" or "Hide",
 * disables those tweens and hides both panels. Show plays the show tweens at once. Hide runs a
 * coroutine that plays the hide tweens and deactivates the panels when the left tween's duration
 * has passed. While that coroutine runs, mSwitching makes Show and Hide return without doing
 * anything.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class WorldMapSceneMenuWidget : MonoBehaviour {
	public GameObject openMenu;

	public GameObject leftMenu;
	public GameObject rightMenu;

	public UILabel labelButton;

	private TweenPosition mShowLeftMenu;
	private TweenPosition mHideLeftMenu;
	private TweenPosition mShowRightMenu;
	private TweenPosition mHideRightMenu;

	/// <summary>
	/// Whether the panels count as open; it flips as soon as Show or Hide starts, before any
	/// animation ends.
	/// </summary>
	private bool mShow = false;
	private bool mSwitching = false;

	public void SetActive(bool active)
	{
		if (openMenu) {
			openMenu.SetActive(active);
		}

		// Deactivating always hides both panels, but activating only restores them when mShow is
		// true, so a closed menu stays closed when the widget reappears.
		if (active == false || (active == true && mShow == true)) {
			if (leftMenu) {
				leftMenu.SetActive(active);
			}

			if (rightMenu) {
				rightMenu.SetActive(active);
			}
		}
	}

	private void Start()
	{
		if (leftMenu) {
			var tweens = leftMenu.GetComponentsInChildren<TweenPosition>(true);
			foreach (var tween in tweens) {
				if (tween.tag == "Show") {
					mShowLeftMenu = tween;
				} else if (tween.tag == "Hide") {
					mHideLeftMenu = tween;
				}
				// Every TweenPosition found is disabled, including any tagged neither "Show" nor
				// "Hide", so none plays when the scene loads.
				tween.enabled = false;
			}
			leftMenu.SetActive(false);
		}

		if (rightMenu) {
			var tweens = rightMenu.GetComponentsInChildren<TweenPosition>(true);
			foreach (var tween in tweens) {
				if (tween.tag == "Show") {
					mShowRightMenu = tween;
				} else if (tween.tag == "Hide") {
					mHideRightMenu = tween;
				}
				tween.enabled = false;
			}
			rightMenu.SetActive(false);
		}
	}

	public void Toggle()
	{
		if (mShow) {
			Hide();
		} else {
			Show();
		}
	}

	private void Show()
	{
		if (mSwitching)
			return;

		labelButton.text = Localizer.LT("code.worldmapscenemenuwidget.cs.1");
		mShow = true;
		leftMenu.SetActive(true);
		rightMenu.SetActive(true);
		mShowLeftMenu.enabled = true;
		// Reset rewinds the tween so it plays from its start on every opening, not only the first.
		mShowLeftMenu.Reset();
		mShowRightMenu.enabled = true;
		mShowRightMenu.Reset();
	}

	private void Hide()
	{
		if (mSwitching)
			return;

		labelButton.text = Localizer.LT("code.worldmapscenemenuwidget.cs.2");
		mShow = false;

		StartCoroutine(Hide_Internal());
	}

	private IEnumerator Hide_Internal()
	{
		mSwitching = true;
		mHideLeftMenu.enabled = true;
		mHideLeftMenu.Reset();
		mHideRightMenu.enabled = true;
		mHideRightMenu.Reset();

		// The left hide tween's duration is used for both panels before they are deactivated.
		yield return new WaitForSeconds(mHideLeftMenu.duration);
		leftMenu.SetActive(false);
		rightMenu.SetActive(false);

		// Cleared only after the panels are hidden, so any Toggle during the hide animation is
		// ignored and leaves both the label and mShow unchanged.
		mSwitching = false;
	}
}
