using UnityEngine;


// 붙은 오브젝트를 제자리에서 흔든다. (게이지, 점수 등)
public class Shake : MonoBehaviour
{
	Vector3 _orgPos;
	float _intensity;
	float _decay;
	float _remainTime;
	bool _shaking = false;

	public void Begin(float intensity, float decay, float duration)
	{
		if (!_shaking)
			_orgPos = transform.localPosition;

		_intensity = intensity;
		_decay = decay;
		_remainTime = duration;
		_shaking = true;
	}

	public void Stop()
	{
		if (!_shaking)
			return;

		_shaking = false;
		transform.localPosition = _orgPos;
	}

	void Update()
	{
		if (!_shaking)
			return;

		_remainTime -= Time.deltaTime;
		if (_remainTime <= 0 || _intensity <= 0)
		{
			Stop();
			return;
		}

		transform.localPosition = _orgPos + Random.insideUnitSphere * _intensity;
		_intensity -= _decay;
	}
}
