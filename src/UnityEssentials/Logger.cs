/*
 * Static logging entry point taking a message and an optional context object.
 */
using UnityEngine;

public class Logger {
	
    public static void Log(string str, Object context = null){ }

}
