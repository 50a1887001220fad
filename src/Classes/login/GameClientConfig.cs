/*
 * Holds shared request headers; the static constructor sets Content-Type to JSON before the class
 * is first used.
 */
using UnityEngine;
using System.Collections.Generic;
using Core;

public class GameClientConfig
{
	private static readonly string ContentType = "application/json";
	public static Dictionary<string, string> Headers = new Dictionary<string, string>();

	static GameClientConfig()
	{
		Headers["Content-Type"] = ContentType;
	}
}
