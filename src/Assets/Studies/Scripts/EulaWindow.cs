/*
 * Parameterless callback type declared for the Eula window.
 */
using Core;

public delegate void EulaWindowCallback();
