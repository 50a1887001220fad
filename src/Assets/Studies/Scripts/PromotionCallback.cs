/// <summary>
/// Callback type that receives a race type as an int, typed for promotion.
/// </summary>
public delegate void PromotionCallback(int raceType);
