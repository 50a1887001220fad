/*
 * Request outcome codes: HTTP statuses, plus codes from 3000 up for connect, receive and timeout
 * failures.
 */
using UnityEngine;

public enum ResponseType
{
    // http status codes
    OK = 200,
    BadRequest = 400,
    NotAuthorized = 401,
    NotFound = 404,
    RequestTimeout = 408,
    Conflict = 409,
    ServerError = 503,

    // extension status codes
    SpecifiedError = 3000,
    ConnectError = 3001,
    RecvError = 3002,
    Unknown = 3003,
    Timeout = 3004
}
