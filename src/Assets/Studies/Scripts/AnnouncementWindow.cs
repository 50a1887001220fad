/*
 * Parameterless callback type declared for the announcement window.
 */
using Core;

public delegate void AnnouncementWindowCallback();
