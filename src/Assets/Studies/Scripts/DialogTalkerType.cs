/*
 * Dialog speaker identities numbered from zero, with None last at 6.
 */
using UnityEngine;

public enum DialogTalkerType
{
    Pan = 0,
    Roan,
    Maccini,
    Unknown,
    Gyle,
    Boss,
    None
}
