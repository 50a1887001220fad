/*
 * Parameterless callback type declared for the Facebook login window.
 */
using Core;

public delegate void FacebookLoginWindowCallback();
