/*
 * Callback type for the normal login method window, passing a cancelled flag.
 */
using Core;

public delegate void NormalLoginMethodWindowCallback(bool cancelled);
