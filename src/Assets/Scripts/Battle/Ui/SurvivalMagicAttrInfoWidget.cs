/*
 * Shows a magic attribute icon with a particle effect; disabling the object turns the particle
 * off.
 */
using UnityEngine;

public class SurvivalMagicAttrInfoWidget : MonoBehaviour
{
	public MagicAttrIconWidget MagicAttrIcon;

	public GameObject Particle;

	int _attrType;

	public void Show(int attrType)
	{
		_attrType = attrType;

		gameObject.SetActive(true);
		Particle.SetActive(true);
		MagicAttrIcon.Set(attrType);
	}

	void OnDisable()
	{
		Particle.SetActive(false);
	}
}
