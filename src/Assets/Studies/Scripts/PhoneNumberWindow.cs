/// <summary>
/// Callback type for the phone number window, passing the yes flag.
/// </summary>
public delegate void PhoneNumberWindowCallback(bool yes);
