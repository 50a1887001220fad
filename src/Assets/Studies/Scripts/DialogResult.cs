/*
 * Dialog outcomes; No is zero, so a default value reads as No.
 */
using Core;

public enum DialogResult 
{
	No = 0,
	Yes = 1,
	Ignore = 2
}
