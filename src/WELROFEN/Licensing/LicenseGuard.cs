/*
 * Decides whether the product may run, using a signed key in the current user's registry store or,
 * failing that, a trial counted from a first-use date kept in the same store. Refresh reads the
 * store, verifies any key and caches the resulting state, licensee and end date under Gate. State
 * fills that cache lazily on first use, and the public queries and Ensure all read from it.
 * Activate writes a key only after it verifies as Licensed, then refreshes the cache. A key that
 * does not verify is ignored, and the trial rules decide instead.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using Microsoft.Win32;

namespace WELROFEN.Licensing
{
    /// <summary>
    /// The licence, or the trial counted from the first use on this PC, checked before every job.
    /// The store is HKEY_CURRENT_USER\Software\WELROFEN\MapsDXNet: Key (the installed licence key)
    /// and Installed (the date of first use). A key is payload.signature, both Base64; the payload
    /// is licensee|machineCode|expiry (yyyy-MM-dd, empty for no end date), signed with RSA PKCS#1
    /// SHA-256 by the private half of PublicKey.
    /// </summary>
    internal static class LicenseGuard
    {
        private const string StorePath = @"Software\WELROFEN\MapsDXNet";
        private const string Product = "WELROFEN.MapsDXNet";
        private const string Contact = "Please contact Galnobex Consulting.";
        /// <summary>
        /// The RSA public key in .NET's XML key form, loaded afresh into the verifier on each
        /// Verify call.
        /// </summary>
        private const string PublicKey = "<RSAKeyValue><Modulus>6aIxy7fdyat+6bfcjjN2VbLc2VMVrUZgOLS8haMp5N5IAQ17VpQBsDrvjStuDtxODHTTtl+/A3GPumKGmDohnPCAGE4ZEH9xsX+rQWH222UTkVxjyA6nMNmC3up4T1RldyxTEfHDYB9aJY1WB3iwgIMvfAgnFhHWhvpRW2MGzOERvbZ4C+OAhtpyc+N4wqJb7i7b1rHebM1vvro7zTSLJq9wg3I4jr8nn4ZPHVBveX8YAsnV1VYKrVAlgBXRYEeECZbWgZuIQy0lFKt143va1irJs9hEqBGb9WmMArZbH5t9WhrKcW6ptp5GG2epLVGUperXgoY03MeMJMX7aCOJIw==</Modulus><Exponent>AQAB</Exponent></RSAKeyValue>";

        /// <summary>
        /// Guards the cached fields below. Refresh and State both lock it, and because C# locks are
        /// re-entrant, State can call Refresh while already holding it.
        /// </summary>
        private static readonly object Gate = new object();
        // The state is only an answer once computed: default(LicenseState) reads as Licensed.
        private static bool computed;
        private static LicenseState state;
        /// <summary>
        /// True when the stored key verified as Licensed or Expired. An expired key therefore keeps
        /// the state Expired and is never replaced by a trial.
        /// </summary>
        private static bool fromKey;
        private static string licensee = "";
        /// <summary>
        /// The key's expiry date (null for a key with no end date), or the trial's last day plus
        /// one.
        /// </summary>
        private static DateTime? end;

        /// <summary>8 upper-case hex digits of SHA-256 over the machine name.</summary>
        internal static string MachineCode
        {
            get
            {
                using (var sha = SHA256.Create())
                    return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(Environment.MachineName)).Take(4).Select(b => b.ToString("X2")));
            }
        }

        private static int TrialDays
        {
            get
            {
                // The trial length can be set by an AssemblyMetadata attribute with this key. If
                // the attribute is absent or its value is not an integer, the trial is 30 days.
                var days = typeof(LicenseGuard).Assembly.GetCustomAttributes<AssemblyMetadataAttribute>()
                    .FirstOrDefault(a => a.Key == "WELROFEN.Licensing.TrialDays")?.Value;
                return int.TryParse(days, NumberStyles.Integer, CultureInfo.InvariantCulture, out int n) ? n : 30;
            }
        }

        private struct KeyInfo
        {
            public LicenseState State;
            public string Licensee;
            public DateTime? End;
        }

        /// <summary>Licensed or Expired for a key that verifies and is for this machine; Invalid otherwise.</summary>
        private static KeyInfo Verify(string key)
        {
            var invalid = new KeyInfo { State = LicenseState.Invalid, Licensee = "" };
            try
            {
                // A null key reads as empty, which splits into a single part and is rejected.
                string[] parts = (key ?? "").Trim().Split('.');
                if (parts.Length != 2)
                    return invalid;
                // Malformed Base64 throws FormatException, which the catch below turns into
                // Invalid.
                byte[] payload = Convert.FromBase64String(parts[0]);
                byte[] signature = Convert.FromBase64String(parts[1]);
                using (var rsa = new RSACryptoServiceProvider())
                {
                    rsa.FromXmlString(PublicKey);
                    // The signature covers the raw payload bytes and is checked before any field
                    // of the payload is read.
                    if (!rsa.VerifyData(payload, signature, HashAlgorithmName.SHA256, RSASignaturePadding.Pkcs1))
                        return invalid;
                }
                string[] fields = Encoding.UTF8.GetString(payload).Split('|');
                // The payload needs exactly three fields, and the machine field must equal this
                // PC's MachineCode. A correctly signed key made for another machine is still
                // Invalid.
                if (fields.Length != 3 || fields[1] != MachineCode)
                    return invalid;
                // An empty expiry field means no end date. A date not in yyyy-MM-dd form throws
                // and ends up Invalid.
                DateTime? expiry = fields[2].Length == 0 ? (DateTime?)null
                    : DateTime.ParseExact(fields[2], "yyyy-MM-dd", CultureInfo.InvariantCulture);
                // A key turns Expired only after its expiry day: on the expiry day itself it is
                // still Licensed.
                return new KeyInfo
                {
                    State = expiry.HasValue && DateTime.Today > expiry.Value ? LicenseState.Expired : LicenseState.Licensed,
                    Licensee = fields[0],
                    End = expiry
                };
            }
            catch (Exception)
            {
                return invalid;
            }
        }

        /// <summary>Reads the store again and computes the state.</summary>
        internal static void Refresh()
        {
            lock (Gate)
            {
                // CreateSubKey opens the store or creates it, so the very first run finds an empty
                // store rather than failing.
                using (RegistryKey store = Registry.CurrentUser.CreateSubKey(StorePath))
                {
                    KeyInfo key = Verify(store.GetValue("Key") as string);
                    fromKey = key.State != LicenseState.Invalid;
                    licensee = key.Licensee;
                    end = key.End;
                    state = key.State;
                    // The trial applies only when there is no usable key; an expired key never
                    // reaches this point.
                    if (!fromKey)
                    {
                        // Written once, at the first use on this PC.
                        if (store.GetValue("Installed") == null)
                            store.SetValue("Installed", DateTime.Today.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture));
                        // A missing or unparsable Installed value, or a date later than today,
                        // gives Tampered, which Ensure rejects.
                        if (!DateTime.TryParseExact(store.GetValue("Installed") as string, "yyyy-MM-dd", CultureInfo.InvariantCulture,
                                DateTimeStyles.None, out DateTime installed) || installed > DateTime.Today)
                            state = LicenseState.Tampered;
                        else
                        {
                            // With 30 trial days and a first use on day D, the state is Trial from
                            // D through D+29 and Expired from D+30 on.
                            end = installed.AddDays(TrialDays);
                            state = DateTime.Today < end.Value ? LicenseState.Trial : LicenseState.Expired;
                        }
                    }
                }
                // This is set only after every field is written. If reading the registry throws,
                // it stays false and the next State call tries again.
                computed = true;
            }
        }

        private static LicenseState State()
        {
            lock (Gate)
            {
                // The first query computes the state; later queries reuse the cached result until
                // Refresh or Activate runs.
                if (!computed)
                    Refresh();
                return state;
            }
        }

        /// <summary>Throws unless the licence or the trial is in force.</summary>
        internal static void Ensure()
        {
            LicenseState current = State();
            // Expired and Tampered throw, with Status's text as the exception message.
            if (current != LicenseState.Licensed && current != LicenseState.Trial)
                throw new InvalidOperationException(Status());
        }

        /// <summary>Stores the key only when it makes the state Licensed.</summary>
        internal static bool Activate(string key)
        {
            // An expired or invalid key is rejected without writing anything, so a failed attempt
            // leaves the stored key as it was.
            if (Verify(key).State != LicenseState.Licensed)
                return false;
            using (RegistryKey store = Registry.CurrentUser.CreateSubKey(StorePath))
                store.SetValue("Key", key.Trim());
            // Recomputing here lets the new key take effect without a restart.
            Refresh();
            return true;
        }

        internal static bool IsLicensed() => State() == LicenseState.Licensed;

        internal static string Licensee()
        {
            // Called only so the cache gets filled; its result is not needed.
            State();
            return fromKey ? licensee : "";
        }

        /// <summary>36500 for a licence with no end date, 0 once expired.</summary>
        internal static int DaysRemaining()
        {
            switch (State())
            {
                case LicenseState.Licensed:
                    // A licence counts its expiry day: expiring tomorrow gives 2, expiring today
                    // gives 1. A trial ending tomorrow gives 1.
                    return end.HasValue ? (end.Value - DateTime.Today).Days + 1 : 36500;
                case LicenseState.Trial:
                    return (end.Value - DateTime.Today).Days;
                default:
                    return 0;
            }
        }

        internal static string Status()
        {
            switch (State())
            {
                case LicenseState.Licensed:
                    return end.HasValue ? "Licensed to " + licensee + " -- expires " + end.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "."
                        : "Licensed to " + licensee + ".";
                case LicenseState.Trial:
                    return "Trial: " + DaysRemaining() + " day(s) remaining (expires " + end.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ").";
                // Only an expired key reaches this case and names its date. An expired trial and a
                // Tampered state both fall to the default trial-expired message.
                case LicenseState.Expired when fromKey:
                    return "Your " + Product + " licence expired on " + end.Value.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + ". " + Contact;
                default:
                    return "Your " + TrialDays + "-day trial of " + Product + " has expired. " + Contact;
            }
        }
    }
}
