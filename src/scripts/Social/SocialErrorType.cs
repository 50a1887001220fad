/*
 * Integer result codes for social callbacks: zero means success, negatives mean failures.
 */
using UnityEngine;

public class SocialErrorType {
	public const int Success = 0;
	public const int NotInitialized = -1;
	public const int Failed = -2;
	public const int UserCancelledAction = -3;
}
