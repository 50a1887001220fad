using UnityEngine;
using System.Collections.Generic;

// 라벨 안의 ^메시지^ 링크를 눌렀을 때 receiver들에게 OnHyperlinkClicked(메시지)를 보낸다.
// 링크 표시는 화면에서 지우고, 줄마다 처음 나오는 링크를 그 줄의 링크로 기억한다.
public class Hyperlinker : MonoBehaviour
{
	const char LinkTag = '^';

	public List<Transform> labelList = new List<Transform>();
	public List<GameObject> receiverList = new List<GameObject>();

	Dictionary<Transform, List<string>> _lineLinks = new Dictionary<Transform, List<string>>();
	Dictionary<Transform, string> _shownText = new Dictionary<Transform, string>();

	void LateUpdate()
	{
		foreach (Transform trans in labelList)
		{
			if (trans == null)
				continue;

			UILabel label = trans.GetComponent<UILabel>();
			if (label.text.IndexOf(LinkTag) < 0)
			{
				string shown;
				if (_shownText.TryGetValue(trans, out shown) && shown != label.text)
				{
					_lineLinks.Remove(trans);
					_shownText.Remove(trans);
				}
				continue;
			}

			List<string> links = new List<string>();
			label.text = StripLinks(label.text, links);
			_lineLinks[trans] = links;
			_shownText[trans] = label.text;
		}
	}

	void Update()
	{
		if (!Input.GetMouseButtonUp(0) || UICamera.hoveredObject == null)
			return;

		Transform trans = UICamera.hoveredObject.transform;
		List<string> links;
		if (!labelList.Contains(trans) || !_lineLinks.TryGetValue(trans, out links))
			return;

		RaycastHit hit;
		if (!Physics.Raycast(UICamera.mainCamera.ScreenPointToRay(Input.mousePosition), out hit))
			return;

		// 라벨의 로컬 좌표에서 한 줄의 높이는 1이다
		int line = Mathf.FloorToInt(-trans.InverseTransformPoint(hit.point).y);
		if (line < 0 || line >= links.Count || string.IsNullOrEmpty(links[line]))
			return;

		foreach (GameObject receiver in receiverList)
		{
			if (receiver != null)
				receiver.SendMessage("OnHyperlinkClicked", links[line], SendMessageOptions.DontRequireReceiver);
		}
	}

	// "^메시지^" 를 지운 글과, 줄마다 처음 나온 메시지
	static string StripLinks(string text, List<string> links)
	{
		System.Text.StringBuilder sb = new System.Text.StringBuilder();
		string lineLink = null;
		int pos = 0;
		while (pos < text.Length)
		{
			char c = text[pos];
			int end = (c == LinkTag) ? text.IndexOf(LinkTag, pos + 1) : -1;
			if (end > 0)
			{
				if (lineLink == null)
					lineLink = text.Substring(pos + 1, end - pos - 1);
				pos = end + 1;
				continue;
			}
			if (c == '\n')
			{
				links.Add(lineLink);
				lineLink = null;
			}
			sb.Append(c);
			++pos;
		}
		links.Add(lineLink);
		return sb.ToString();
	}
}
