/// <summary>
/// Gotcha payment variants numbered from zero in declaration order.
/// </summary>
public enum GotchaType
{
	GotchaByHonorPoint = 0,
	GotchaByCrystal,
	GotchaByCrystal3,
	GotchaByCrystal4,
	GotchaByCrystal5,
	GotchaByFreeHonor,
	GotchaByFreeCrystal,
}
