using System;
using System.Security.Cryptography;
using System.Text;
using ZenmeRex.Logger;

namespace ZenmeRex.Services.Utils;
/// <summary>
/// Protects strings with the Windows data protection API. The entropy is the caller's key or,
/// when that is empty, the EncryptionKey setting; the result is Base64 text. Its callers (DAL and
/// services) name it from ZenmeRex.Services.Utils; it sits here, below both.
/// </summary>
public class SecurityUtils : ZenmeRex.Utils.Interface.ISecurityUtils
{
	public static SecurityUtils Instance { get; } = new SecurityUtils();

	private SecurityUtils()
	{
	}

	private static byte[] GetEntropy(string encryptKey)
	{
		return Encoding.UTF8.GetBytes(string.IsNullOrEmpty(encryptKey) ? ZenmeRex.Utils.Properties.Settings.Default.EncryptionKey : encryptKey);
	}

	private static DataProtectionScope GetScope(bool isLocalMachineScope)
	{
		return isLocalMachineScope ? DataProtectionScope.LocalMachine : DataProtectionScope.CurrentUser;
	}

	/// <summary>
	/// A null or empty string gives an empty string.
	/// </summary>
	public string Protect(string str, string encryptKey = "", bool isLocalMachineScope = false)
	{
		if (string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}
		byte[] protectedBytes = ProtectedData.Protect(Encoding.UTF8.GetBytes(str), GetEntropy(encryptKey), GetScope(isLocalMachineScope));
		return Convert.ToBase64String(protectedBytes);
	}

	/// <summary>
	/// A null or empty string gives an empty string, and so does text that was not protected with
	/// the same key (the failure is logged). As on Windows, where the protected data carries its
	/// scope, data protected at either scope is read back whatever scope is asked for.
	/// </summary>
	public string Unprotect(string str, string encryptKey = "", bool isLocalMachineScope = false)
	{
		if (string.IsNullOrEmpty(str))
		{
			return string.Empty;
		}
		try
		{
			byte[] protectedBytes = Convert.FromBase64String(str);
			byte[] bytes;
			try
			{
				bytes = ProtectedData.Unprotect(protectedBytes, GetEntropy(encryptKey), GetScope(isLocalMachineScope));
			}
			catch (CryptographicException)
			{
				bytes = ProtectedData.Unprotect(protectedBytes, GetEntropy(encryptKey), GetScope(!isLocalMachineScope));
			}
			return Encoding.UTF8.GetString(bytes);
		}
		catch (Exception e)
		{
			ZenmeRexLogger.Logger.LogException("Unprotect", e);
			return string.Empty;
		}
	}
}
