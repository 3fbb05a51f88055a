/*
 * Exercises the licence checks against the Key and Installed values kept under the current user's
 * registry key. A fresh install runs as a 30-day trial, a key that does not verify is refused and
 * not stored, and an install date 40 days back or in the future is refused. The test saves both
 * values first and writes them back in a finally block, so the machine's own licence state
 * survives a failure.
 */
using System;
using System.Globalization;
using Microsoft.Win32;
using WELROFEN.Licensing;
using Xunit;

namespace WELROFEN.MapsDXNet.Tests
{
    public class LicenceTests
    {
        private const string StorePath = @"Software\WELROFEN\MapsDXNet";

        /// <summary>The licence store, opened for one operation.</summary>
        private static object Store(Func<RegistryKey, object> operation)
        {
            using RegistryKey store = Registry.CurrentUser.CreateSubKey(StorePath);
            // CreateSubKey opens the key, creating it if it is missing, and the key is disposed
            // once the operation returns.
            return operation(store);
        }

        private static void SetInstalled(DateTime date) =>
            Store(s => { s.SetValue("Installed", date.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture)); return null; });

        [Fact]
        public void TrialRunsThenExpiresAndMadeUpKeysAreRefused()
        {
            object key = Store(s => s.GetValue("Key")), installed = Store(s => s.GetValue("Installed"));
            try
            {
                // Deleting both values, with no error when one is absent, makes the control start
                // as a new trial.
                Store(s => { s.DeleteValue("Key", false); s.DeleteValue("Installed", false); return null; });
                using (var host = new MapHost())
                {
                    Assert.StartsWith("Trial: 30 day(s) remaining (expires ", host.Map.Status());
                    Assert.False(host.Map.IsLicensed());
                    Assert.Equal("", host.Map.Licensee());
                    Assert.Equal("INVALID KEY", host.Map.Activate("SmFuZXxBQkNEMTIzNHw=.c2lnbmF0dXJl"));
                    Assert.Null(Store(s => s.GetValue("Key")));
                }

                SetInstalled(DateTime.Today.AddDays(-40));
                // Built without embedding, so that the expired trial's refusal surfaces in the
                // asserted EmbedIn call rather than in the host's constructor.
                using (var host = new MapHost(embed: false))
                {
                    Assert.Throws<InvalidOperationException>(() => host.Map.EmbedIn((int)host.Form.Handle, 0, 0, 560, 880));
                    Assert.Throws<InvalidOperationException>(() => host.Map.GoToCity("FR", "Paris", 8));
                    Assert.Equal("Your 30-day trial of WELROFEN.MapsDXNet has expired. Please contact Galnobex Consulting.", host.Map.Status());
                    Assert.Equal(0, host.Map.DaysRemaining());
                }

                // An Installed date in the future is tampering: refused like an expired trial.
                SetInstalled(DateTime.Today.AddDays(5));
                // The guard is refreshed after each change to the store, here and in the finally
                // block.
                LicenseGuard.Refresh();
                Assert.Throws<InvalidOperationException>(() => LicenseGuard.Ensure());
            }
            finally
            {
                Store(s =>
                {
                    s.DeleteValue("Installed", false);
                    // Installed is deleted first so that, when no value existed before, none is
                    // left behind; Key is set back only when one was saved.
                    if (installed != null) s.SetValue("Installed", installed);
                    if (key != null) s.SetValue("Key", key);
                    return null;
                });
                LicenseGuard.Refresh();
            }
        }

        [Fact]
        public void MachineCodeIsEightUpperCaseHexDigits()
        {
            using var host = new MapHost();
            Assert.Matches("^[0-9A-F]{8}$", host.Map.MachineCode());
        }
    }
}
