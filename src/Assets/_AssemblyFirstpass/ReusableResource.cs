using UnityEngine;

// 풀에서 다시 쓰는 오브젝트. 만들 때의 transform 상태를 저장해 두고 풀에 돌아갈 때 되돌린다.
public class ReusableResource : MonoBehaviour
{
	private Vector3 _initialPosition;
	private Quaternion _initialRotation;
	private Vector3 _initialScale;

	public void SaveInitialState()
	{
		_initialPosition = transform.localPosition;
		_initialRotation = transform.localRotation;
		_initialScale = transform.localScale;
	}

	public void RestoreInitialState()
	{
		transform.localPosition = _initialPosition;
		transform.localRotation = _initialRotation;
		transform.localScale = _initialScale;
	}
}
