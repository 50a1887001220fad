/*
 * Declares the entry points of a native plugin, loaded by the name in pluginName, for setting and
 * reading a public key and for encrypting and decrypting content; the two hook methods have empty
 * bodies.
 */
using System;
using System.Runtime.InteropServices;  
using System.Text;


internal struct NativeMethods
{
	public const string pluginName = "unity-mg";

	//// 서버의 퍼블릭 키 설정
	[DllImport (pluginName)] public static extern void SetPublicKey(StringBuilder publicKey); 
	//// 서버의 퍼블릭 키 반환
	[DllImport (pluginName)] public static extern IntPtr GetPublicKey();
	[DllImport (pluginName)] public static extern IntPtr Encrypt(StringBuilder content);
	[DllImport (pluginName)] public static extern IntPtr Decrypt(byte[] buffer, int size);
	
	public static void initializeHooks() {
	}
	
	public static void closeHooks() {
	}
}
