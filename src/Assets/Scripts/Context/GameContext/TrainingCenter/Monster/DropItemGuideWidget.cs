using UnityEngine;

// 진급 재료가 나오는 곳을 안내하는 위젯 (MonsterPromotionWidget 이 켜고 끈다).
public class DropItemGuideWidget : MonoBehaviour
{
}
