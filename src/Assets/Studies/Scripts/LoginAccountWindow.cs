/*
 * Callback type for the login account window, passing a cancelled flag.
 */
using Core;

public delegate void LoginAccountWindowCallback(bool cancelled);
