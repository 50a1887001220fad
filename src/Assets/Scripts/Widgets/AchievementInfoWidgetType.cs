// AchievementListWidget.prefabInfoWidget의 인덱스
public enum AchievementInfoWidgetType
{
    Normal = 0,
    GoToBtn,        // 해당 지역으로 이동 버튼이 있는 정보창
}
