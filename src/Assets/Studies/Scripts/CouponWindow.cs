/// <summary>
/// Parameterless callback type declared for the coupon window.
/// </summary>
public delegate void CouponWindowCallback();
