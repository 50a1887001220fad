/// <summary>
/// Delegate taking a property name string, typed for sort requests.
/// </summary>
public delegate void DelegateSort(string property);
