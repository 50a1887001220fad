/// <summary>
/// Weekday bits run from Sun (0x1) to Sat (0x40), and Mask (0x80) flags a bit-set value. hasWeekDay
/// treats -1 as every day, checks a masked value for all of chk's bits, and otherwise needs an
/// exact match.
/// </summary>
public class ServiceEventWeekDayUtil
{
	public const int Mask = 0x80;
	public const int Sun = 0x1;
	public const int Mon = 0x2;
	public const int Tue = 0x4;
	public const int Wed = 0x8;
	public const int Thu = 0x10;
	public const int Fri = 0x20;
	public const int Sat = 0x40;

	public const int All = Sun | Mon | Tue | Wed | Thu | Fri | Sat;

	public static bool 		hasWeekDay(int val, int chk)
	{
		if ( val == -1 )
			return true;

		// For example, val 0x80|0x2|0x8 with chk 0x2 (Mon) gives true.
		if ( (val & Mask) != 0 ) //  비트 마스크 기준일경우
			return ( val & chk ) == chk;
		return val == chk;
		
	}
}
