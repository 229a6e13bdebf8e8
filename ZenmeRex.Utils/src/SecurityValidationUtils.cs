using System;
using System.Linq;
namespace ZenmeRex.Utils;
public static class SecurityValidationUtils
{
        /// <summary>
        /// Compared case-insensitively; subdomains of these hosts are also accepted by
        /// IsTrustedSelmetraHost.
        /// </summary>
        private static readonly string[] TrustedSelmetraHosts =
        {
            "vendor.example",
            "www.vendor.example",
            "connect.vendor.example",
            "www.connect.vendor.example",
            "installer.connect.vendor.example",
            "www.installer.connect.vendor.example",
            "success.partner.example",
            "www.success.partner.example",
            "assets.vendor.example",
            "dam-assets.vendor.example",
            "www.dam-assets.vendor.example"
        };

	/// <summary>
	/// Validates that a URL is a valid release notes URL with https scheme and trusted host
	/// </summary>
	/// <param name="url">The URL to validate</param>
	/// <returns>True if the URL is valid and trusted, false otherwise</returns>
	public static bool IsValidReleaseNotesUrl(string url)
	{
		if (string.IsNullOrWhiteSpace(url))
		{
			return false;
		}

		if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
		{
			return false;
		}

		// Must use https scheme
		if (!uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}

		return IsTrustedSelmetraHost(uri.Host);
	}

	/// <summary>
	/// Validates that a URL is a valid authentication endpoint URL
	/// </summary>
	/// <param name="url">The URL to validate</param>
	/// <param name="trustedHosts">Optional list of trusted hosts. If null or empty, only scheme validation is performed.</param>
	/// <returns>True if the URL is valid, false otherwise</returns>
	public static bool IsValidAuthenticationUrl(string url, string[] trustedHosts = null)
	{
		if (string.IsNullOrWhiteSpace(url))
		{
			return false;
		}

		if (!Uri.TryCreate(url, UriKind.Absolute, out var uri))
		{
			return false;
		}

		// Must use https scheme for authentication endpoints
		if (!uri.Scheme.Equals("https", StringComparison.OrdinalIgnoreCase))
		{
			return false;
		}

		// If no trusted hosts specified, allow any host
		if (trustedHosts == null || trustedHosts.Length == 0)
		{
			return true;
		}

		// Validate host against whitelist
		return trustedHosts.Any(trustedHost => 
			StringComparer.OrdinalIgnoreCase.Equals(uri.Host, trustedHost));
	}

        private static bool IsTrustedSelmetraHost(string host)
        {
                if (string.IsNullOrWhiteSpace(host))
                {
                        return false;
                }

                var lowerHost = host.ToLowerInvariant();
                // Matches exact hosts and any subdomain, e.g. "a.vendor.example"; the leading dot
                // stops "evilvendor.example" from matching.
                return TrustedSelmetraHosts.Any(trustedHost =>
                        StringComparer.OrdinalIgnoreCase.Equals(lowerHost, trustedHost) ||
                        lowerHost.EndsWith("." + trustedHost, StringComparison.OrdinalIgnoreCase));
        }

	/// <summary>
	/// Validates that a file path names an existing file, given as an absolute file path with an allowed extension
	/// </summary>
	/// <param name="filePath">The file path to validate</param>
	/// <param name="allowedExtensions">List of allowed file extensions (e.g., new[] { ".exe", ".msi" })</param>
	/// <returns>True if the path is valid, false otherwise</returns>
	public static bool IsValidFilePath(string filePath, string[] allowedExtensions)
	{
		if (string.IsNullOrWhiteSpace(filePath))
		{
			return false;
		}

		// Check if file exists
		if (!System.IO.File.Exists(filePath))
		{
			return false;
		}

		// Check file extension if specified
		if (allowedExtensions != null && allowedExtensions.Length > 0)
		{
			// Suffix match on the whole path, so extensions should include the dot.
			var hasValidExtension = allowedExtensions.Any(ext => 
				filePath.EndsWith(ext, StringComparison.OrdinalIgnoreCase));
			if (!hasValidExtension)
			{
				return false;
			}
		}

		// Must be an absolute file path
		if (!Uri.TryCreate(filePath, UriKind.Absolute, out var uri))
		{
			return false;
		}

		return uri.IsFile;
	}
}
