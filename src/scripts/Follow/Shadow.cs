using UnityEngine;

// 저사양 그림자. 모델 발밑 바닥에 둥근 그림자 판을 따라 붙인다.
public class Shadow : MonoBehaviour
{
	private const string PrefabPath = "Character/Shadow_Prefab";

	private GameObject _shadow;

	private Vector3 _size = Vector3.one;

	public void Create(int raceType)
	{
		ModelInfo modelInfo = ModelInfoDB.Instance.Find(raceType);
		if (modelInfo != null && modelInfo.ShadowScale != Vector3.zero)
		{
			_size = modelInfo.ShadowScale;
		}
		_size *= base.transform.localScale.x;

		_shadow = ResourceManager.LoadByPath(PrefabPath);
		if (_shadow != null)
		{
			_shadow.transform.localScale = _size;
			_shadow.SetActive(false);
		}
	}

	public void Show()
	{
		if (_shadow != null)
		{
			_shadow.SetActive(true);
		}
	}

	// 모델 크기가 ratio 배 바뀌었을 때
	public void RecalculateSize(float ratio)
	{
		_size *= ratio;
		if (_shadow != null)
		{
			_shadow.transform.localScale = _size;
		}
	}

	private void LateUpdate()
	{
		if (_shadow != null)
		{
			Vector3 pos = base.transform.position;
			pos.y = 0f;
			_shadow.transform.position = pos;
		}
	}

	private void OnDestroy()
	{
		if (_shadow != null)
		{
			Object.Destroy(_shadow);
		}
	}
}
