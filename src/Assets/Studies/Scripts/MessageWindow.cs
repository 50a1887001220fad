using Core;

public enum MessageWindowTitleType
{
	Notice,
	Alert,
}

public enum MessageWindowResultType
{
	Yes,
	No,
	Cancel,
}

public delegate void MessageWindowCallback(MessageWindowResultType result);
