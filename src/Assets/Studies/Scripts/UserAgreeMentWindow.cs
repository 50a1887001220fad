/*
 * Callback type for the user agreement window, passing the yes flag.
 */
using Core;

public delegate void UserAgreeMentWindowCallback(bool yes);
