/*
 * Callback type for the account creation window; a cancelled flag goes to the handler.
 */
using Core;

public delegate void CreateAccountWindowCallback(bool cancelled);
