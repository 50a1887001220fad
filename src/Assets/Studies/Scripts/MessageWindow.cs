using Core;

public enum MessageWindowTitleType
{
	Notice,
	Alert,
}

public enum MessageWindowResultType
{
	/// <summary>
	/// Yes is 0, so the default and every alias below share it; a switch may list only one of them.
	/// </summary>
	Yes,
	No,
	Cancel,
	// the other spellings callers use for the positive button
	OK = Yes, Ok = Yes, YES = Yes, CHECK = Yes, OkCancel_Ok = Yes, Right = Yes, Confirm = Yes, Positive = Yes,
}

public delegate void MessageWindowCallback(MessageWindowResultType result);
