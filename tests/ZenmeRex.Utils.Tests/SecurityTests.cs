/*
 * Checks the URL and file path validators. Release notes links must use https with the expected
 * domain or one of its subdomains, matched on whole labels. Authentication links need https and,
 * when a host list is supplied, an exact host match that ignores case. Installer paths must name
 * an existing file whose extension is in the allowed list.
 */
using System;
using System.IO;
using Xunit;
using ZenmeRex.Utils;
using ZenmeRex.Services.Utils;

namespace ZenmeRex.Utils.Tests
{
    public class SecurityTests
    {
        [Fact]
        public void Release_notes_open_only_over_https_from_trusted_hosts()
        {
            Assert.True(SecurityValidationUtils.IsValidReleaseNotesUrl("https://connect.vendor.example/notes"));
            Assert.True(SecurityValidationUtils.IsValidReleaseNotesUrl("https://cdn.assets.vendor.example/n.html"));
            Assert.False(SecurityValidationUtils.IsValidReleaseNotesUrl("http://vendor.example/notes"));
            // A host that only ends with the domain text, without a dot boundary, is rejected; so
            // is one that has the domain followed by a further suffix.
            Assert.False(SecurityValidationUtils.IsValidReleaseNotesUrl("https://evilvendor.example/notes"));
            Assert.False(SecurityValidationUtils.IsValidReleaseNotesUrl("https://vendor.example.attacker.test/"));
            // A string with no scheme is not accepted.
            Assert.False(SecurityValidationUtils.IsValidReleaseNotesUrl("vendor.example/notes"));
        }

        [Fact]
        public void Authentication_urls_need_https_and_a_listed_host_when_hosts_are_given()
        {
            // With no host list, any host passes as long as the scheme is https.
            Assert.True(SecurityValidationUtils.IsValidAuthenticationUrl("https://any.test/login"));
            Assert.False(SecurityValidationUtils.IsValidAuthenticationUrl("http://any.test/login"));
            Assert.True(SecurityValidationUtils.IsValidAuthenticationUrl("https://LOGIN.test/x", new[] { "login.test" }));
            // A subdomain of a listed host does not match it.
            Assert.False(SecurityValidationUtils.IsValidAuthenticationUrl("https://sub.login.test/x", new[] { "login.test" }));
        }

        [Fact]
        public void Installer_path_must_be_an_existing_file_with_an_allowed_extension()
        {
            // The uppercase .MSI extension checks that extension matching ignores case.
            var file = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N") + ".MSI");
            File.WriteAllText(file, "x");

            Assert.True(SecurityValidationUtils.IsValidFilePath(file, new[] { ".msi", ".exe" }));
            Assert.False(SecurityValidationUtils.IsValidFilePath(file, new[] { ".exe" }));
            // A missing file fails even when the extension list is null.
            Assert.False(SecurityValidationUtils.IsValidFilePath(file + ".missing", null));
        }
    }
}
