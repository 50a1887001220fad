public class ServiceEventUtil
{
	// 이벤트 종료까지 남은 시간 (tick). 끝났으면 0 이하
	public static long GetTimeRemained(ServiceEventScheduleSchema schedule)
	{
		return schedule.endDate - TimeUtil.GetCurrentServerTick();
	}
}
