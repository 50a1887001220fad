/// <summary>
/// Predicate delegate taking a HelperInfo and returning a bool, typed for helper filtering.
/// </summary>
public delegate bool DelegateHelperFilter(HelperInfo helperInfo);
