/// <summary>
/// Callback type for the treasure box reward window, passing a oneMore flag.
/// </summary>
public delegate void TreasureBoxRewardWindowCallback(bool oneMore);
