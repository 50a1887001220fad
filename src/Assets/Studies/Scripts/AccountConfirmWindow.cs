/*
 * Callback signature for the account confirm window; the yes flag carries the choice.
 */
using Core;

public delegate void AccountConfirmWindowCallback(bool yes);
