/*
 * Holds the license record and key-check helpers of a LicenseProvider subclass. ISignatureVerifier
 * writes its fields as name/value text, encodes the text as UTF-16, encrypts it with Rijndael in
 * CBC mode and returns Base64. Load reverses that path: it decodes the Base64, decrypts, splits on
 * '|' and assigns each known pair to a field. Both sides use the names in FieldNames, which its
 * static constructor fills from Messages the first time the class is touched. KeyValidator holds a
 * set of default settings and checks a length-prefixed signature and its content against an RSA
 * key built from XML.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.IO;
using System.Runtime.CompilerServices;
using System.Security.Cryptography;
using System.Text;

using Localization;

namespace Licensing
{
    internal partial class DecryptingLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// The argument is cast to Stream before closing, so any other object throws
        /// InvalidCastException.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static void CloseStream(object stream)
        {
            ((Stream)stream).Close();
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        internal static object ToBase64(object data)
        {
            // A non-array argument throws InvalidCastException and a null one throws
            // ArgumentNullException from Convert; the result comes back typed as object.
            return Convert.ToBase64String((byte[])data);
        }

        /// <summary>
        /// Returns a constant and has no side effects.
        /// </summary>
        internal static bool AlwaysTrue()
        {
            return true;
        }

        internal static bool AlwaysFalse2()
        {
            return false;
        }

        /// <summary>
        /// Name table shared by the record reader and writer: Load compares incoming names with
        /// these strings and Serialize writes the same ones, so changing an entry changes both the
        /// stored format and what can be read back.
        /// </summary>
        internal class FieldNames
        {
            internal static string ProductIdKey;
            internal static string LicenseIdKey;
            internal static string CreatedKey;
            internal static string EditionKey;
            internal static string IssuedKey;
            internal static string ExpiresKey;
            internal static string SupportKey;
            internal static string ContactKey;
            internal static string OwnerKey;
            internal static string OrganizationKey;
            internal static string DomainKey;
            internal static string MachineKey;
            internal static string DaysUsedKey;
            internal static string ReleaseKey;
            internal static string BuildKey;
            internal static string ChannelKey;
            internal static string RegionKey;
            internal static string LanguageKey;
            internal static string PlatformKey;
            internal static string SeatsKey;
            internal static string FeaturesKey;
            internal static string NoteKey;
            internal static string ModulesKey;
            internal static string ToolsKey;
            internal static string LicenseTypeKey;
            internal static string LicenseCountKey;
            internal static string VersionKey;
            internal static string DurationKey;
            internal static string HashKey;
            internal static string StartDateKey;
            internal static string EndDateKey;
            internal static string UserNameKey;
            internal static string SignatureKey;
            internal static string FooterKey;

            /// <summary>
            /// Runs once, before the first use of any FieldNames member, so every key is set before
            /// Load, Serialize or the KeyValidator constructor reads it. If two lookups returned
            /// equal strings, Load would take the earlier branch of its if-chain for both.
            /// </summary>
            static FieldNames()
            {
                ProductIdKey = Messages.GetString(11734);
                LicenseIdKey = Messages.GetString(11784);
                CreatedKey = Messages.GetString(11800);
                EditionKey = Messages.GetString(11838);
                IssuedKey = Messages.GetString(11870);
                ExpiresKey = Messages.GetString(11908);
                SupportKey = Messages.GetString(11950);
                ContactKey = Messages.GetString(11992);
                OwnerKey = Messages.GetString(12030);
                OrganizationKey = Messages.GetString(12068);
                DomainKey = Messages.GetString(12114);
                MachineKey = Messages.GetString(12148);
                DaysUsedKey = Messages.GetString(12210);
                ReleaseKey = Messages.GetString(12242);
                BuildKey = Messages.GetString(12268);
                ChannelKey = Messages.GetString(12298);
                RegionKey = Messages.GetString(12322);
                LanguageKey = Messages.GetString(12360);
                PlatformKey = Messages.GetString(12392);
                SeatsKey = Messages.GetString(12434);
                FeaturesKey = Messages.GetString(12470);
                NoteKey = Messages.GetString(12508);
                ModulesKey = Messages.GetString(12542);
                ToolsKey = Messages.GetString(12578);
                LicenseTypeKey = Messages.GetString(12606);
                LicenseCountKey = Messages.GetString(12612);
                VersionKey = Messages.GetString(12618);
                DurationKey = Messages.GetString(12624);
                HashKey = Messages.GetString(12630);
                StartDateKey = Messages.GetString(12636);
                EndDateKey = Messages.GetString(12642);
                UserNameKey = Messages.GetString(12648);
                SignatureKey = Messages.GetString(12654);
                FooterKey = Messages.GetString(12662);
            }
        }

        /// <summary>
        /// Mutable license record: the constructor sets defaults, Load overwrites them and
        /// Serialize reads them, while serializedData is scratch text that Serialize rebuilds from
        /// empty on each call.
        /// </summary>
        internal class ISignatureVerifier
        {
            internal DateTime IssueDate;
            internal DateTime ExpiryDate;
            internal int LicenseType;
            internal int LicenseCount;
            internal int Version;
            internal ulong Checksum;
            internal int DaysUsed;
            internal string UserName;
            /// <summary>
            /// Accumulates text from AppendField and AppendValue; after Serialize it holds the
            /// Base64 result instead.
            /// </summary>
            private string serializedData;

            public ISignatureVerifier()
            {
                // Both dates start at midnight local time of the current day, so a record that
                // Load never changes has issue and expiry on the same day; Version starts at 1 and
                // the other numbers at zero.
                IssueDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                ExpiryDate = new DateTime(DateTime.Now.Year, DateTime.Now.Month, DateTime.Now.Day);
                Version = 1;
                UserName = "";
                serializedData = "";
            }

            /// <summary>
            /// Returns true once the parse loop finishes. Base64 decoding and decryption run
            /// outside the try, so malformed Base64, a key or IV of the wrong size, or a wrong key
            /// that breaks the padding throws to the caller instead of returning false.
            /// </summary>
            internal bool Load(string data, byte[] key, byte[] iv)
            {
                byte[] encrypted = Convert.FromBase64String(data);
                // Rijndael's default 128-bit block and PKCS7 padding apply, so the IV must be 16
                // bytes and the key 16, 24 or 32 bytes.
                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform decryptor = rijndael.CreateDecryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, decryptor, CryptoStreamMode.Write);
                cryptoStream.Write(encrypted, 0, encrypted.Length);
                // FlushFinalBlock handles the last block and strips the padding; ToArray is read
                // only after it, so the plaintext is complete.
                cryptoStream.FlushFinalBlock();
                byte[] decrypted = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // The plaintext is read as UTF-16LE, the same encoding Serialize uses through
                // Encoding.Unicode.
                data = Encoding.Unicode.GetString(decrypted, 0, decrypted.Length);

                try
                {
                    string[] parts = data.Split(new char[] { '|' });
                    // Parts are consumed as name/value pairs. With an odd count the last part is
                    // ignored: 5 parts give pairs (0,1) and (2,3), and part 4 is dropped.
                    for (int i = 0; i < parts.Length / 2; i++)
                    {
                        string name = parts[i * 2];
                        string value = parts[i * 2 + 1];

                        // Names that match no key are skipped, and a repeated name overwrites the
                        // value set earlier.
                        if (name == FieldNames.LicenseTypeKey)
                            LicenseType = ParseInt(value);
                        else if (name == FieldNames.LicenseCountKey)
                            LicenseCount = ParseInt(value);
                        else if (name == FieldNames.VersionKey)
                            Version = ParseInt(value);
                        else if (name == FieldNames.DurationKey)
                            DaysUsed = ParseInt(value);
                        else if (name == FieldNames.HashKey)
                            Checksum = ParseULong(value);
                        else if (name == FieldNames.StartDateKey)
                            IssueDate = ParseDate(value);
                        else if (name == FieldNames.EndDateKey)
                            ExpiryDate = ParseDate(value);
                        else if (name == FieldNames.UserNameKey)
                            UserName = value;
                    }
                }
                catch
                {
                    // Any throw from ParseInt, ParseULong or ParseDate lands here, but fields
                    // assigned earlier in the loop keep their new values.
                    return false;
                }
                return true;
            }

            internal bool MatchesMarker(string value)
            {
                // Ordinal, case-sensitive equality with a single Messages entry.
                if (value == Messages.GetString(12668))
                    return true;
                return false;
            }

            internal int ParseInt(string value)
            {
                // Convert.ToInt32 returns 0 for null, throws FormatException for non-numeric text
                // and OverflowException outside the int range; inside Load these throws make it
                // return false.
                return Convert.ToInt32(value);
            }

            internal ulong ParseULong(string value)
            {
                // A negative or over-large value throws OverflowException, so only 0 through
                // 18446744073709551615 parse.
                return Convert.ToUInt64(value);
            }

            /// <summary>
            /// Reads a fixed-width date by position: characters 0-3 are the year, 4-5 the month and
            /// 6-7 the day. Anything after the eighth character is ignored. A shorter value throws
            /// ArgumentOutOfRangeException from Substring, and an impossible month or day throws
            /// from the DateTime constructor.
            /// </summary>
            internal DateTime ParseDate(string value)
            {
                string year = value.Substring(0, 4);
                string month = value.Substring(4, 2);
                string day = value.Substring(6, 2);
                return new DateTime(Convert.ToInt32(year), Convert.ToInt32(month), Convert.ToInt32(day));
            }

            /// <summary>
            /// Writes eight fields in a fixed order and encrypts them with the same scheme Load
            /// decrypts. Because Load splits on '|', the output reads back only if the separator
            /// strings from Messages leave names and values alternating on that character.
            /// </summary>
            internal string Serialize(byte[] key, byte[] iv)
            {
                // Reset so a second call does not append to the previous call's Base64 result.
                serializedData = "";
                AppendField(FieldNames.LicenseTypeKey);
                AppendValue(LicenseType);
                AppendField(FieldNames.LicenseCountKey);
                AppendValue(LicenseCount);
                AppendField(FieldNames.VersionKey);
                AppendValue(Version);
                AppendField(FieldNames.DurationKey);
                AppendValue(DaysUsed);
                AppendField(FieldNames.HashKey);
                // Checksum is boxed as ulong, so AppendValue takes its ulong branch and not the
                // int one.
                AppendValue(Checksum);
                AppendField(FieldNames.StartDateKey);
                AppendValue(IssueDate);
                AppendField(FieldNames.EndDateKey);
                AppendValue(ExpiryDate);
                AppendField(FieldNames.UserNameKey);
                // A null UserName matches no branch in AppendValue and makes Serialize throw.
                AppendValue(UserName);

                byte[] plain = Encoding.Unicode.GetBytes(serializedData);
                RijndaelManaged rijndael = new RijndaelManaged();
                rijndael.Mode = CipherMode.CBC;
                ICryptoTransform encryptor = rijndael.CreateEncryptor(key, iv);
                MemoryStream memoryStream = new MemoryStream();
                CryptoStream cryptoStream = new CryptoStream(memoryStream, encryptor, CryptoStreamMode.Write);
                cryptoStream.Write(plain, 0, plain.Length);
                cryptoStream.FlushFinalBlock();
                byte[] encrypted = memoryStream.ToArray();
                memoryStream.Close();
                cryptoStream.Close();
                // serializedData ends up holding the Base64 string, not the plain text.
                serializedData = Convert.ToBase64String(encrypted);
                return serializedData;
            }

            internal void AppendField(string name)
            {
                // The field separator is written only between fields, so the text never starts
                // with one. With two fields the layout is name1, value separator, value1, field
                // separator, name2, value separator, value2.
                if (serializedData.Length > 0)
                    serializedData += Messages.GetString(12674);
                serializedData += name;
            }

            internal void AppendValue(object value)
            {
                // The value separator always comes before the value, even when the value is an
                // empty string.
                serializedData += Messages.GetString(12680);
                // Types are checked by exact boxed type, so a long, short or uint value falls
                // through to the exception.
                if (value is int)
                {
                    serializedData += ((int)value).ToString();
                    return;
                }
                if (value is DateTime)
                {
                    DateTime date = (DateTime)value;
                    // Year, month and day use format strings from Messages. ParseDate reads them
                    // back by position, so a round trip needs these formats to produce exactly
                    // four, two and two characters.
                    serializedData = serializedData + date.Year.ToString(Messages.GetString(12686)) + date.Month.ToString(Messages.GetString(12694)) + date.Day.ToString(Messages.GetString(12702));
                    return;
                }
                if (value is ulong)
                {
                    serializedData += ((ulong)value).ToString();
                    return;
                }
                if (value is string)
                {
                    serializedData += value.ToString();
                    return;
                }
                // Reached for null and for any type other than int, DateTime, ulong or string.
                throw new Exception(Messages.GetString(12710));
            }
        }

        /// <summary>
        /// Settings holder filled with defaults by its constructor. IsValid is its only behaviour
        /// and reads none of these fields.
        /// </summary>
        private class KeyValidator
        {
            internal string Notes;
            internal ArrayList Records;
            internal bool AllowOffline;
            internal bool AllowNetwork;
            internal bool ShowWarnings;
            internal bool AutoRenew;
            internal bool AllowUpgrade;
            internal string Signature;
            internal bool CheckClock;
            internal bool AllowTrial;
            internal bool EnableLogging;
            internal bool AllowExport;
            internal bool ShowReminder;
            internal bool RequireActivation;
            internal bool IsRevoked;
            internal string Reason;
            internal bool AllowDowngrade;
            internal bool ForceRefresh;
            internal bool UseCache;
            internal string ProductKey;
            internal string VersionField;
            internal int WarningDays;
            internal int HashField;
            internal bool AllowBackup;
            internal bool AllowMigration;
            internal int TrialDays;
            internal bool UseEncryption;
            internal DateTime ExpirationDate;
            internal bool AllowRemoteCheck;
            internal int MaxAttempts;
            internal bool AllowOfflineGrace;
            internal int RetryDelay;
            internal bool AllowClockSkew;
            internal int CacheMinutes;
            internal bool AllowProxy;
            internal int Revision;
            internal bool VerifyHost;
            internal bool ValidateSignature;
            internal bool CheckHardware;
            internal bool CheckDebugger;
            internal bool AllowVirtualMachine;
            internal bool LogEvents;
            internal bool SendTelemetry;
            internal bool AllowReactivation;
            internal bool CheckLicenseFile;
            internal bool AutoUpdate;
            internal bool NotifyExpiry;
            internal bool AllowTransfer;
            internal bool AllowSharing;
            internal bool IsActivated;
            internal string ServerUrl;
            internal string FallbackUrl;
            internal string SupportEmail;
            internal string ProductName;
            internal string CompanyName;
            internal string LicenseFileName;
            internal string PublicKey;
            internal string Algorithm;
            internal string Comment;
            internal string Tagline;
            internal Hashtable Properties;

            /// <summary>
            /// Most switches default to true and the numbers are fixed constants. ExpirationDate is
            /// one day after the moment of construction, time of day included.
            /// </summary>
            public KeyValidator()
            {
                Notes = "";
                Records = new ArrayList();
                AllowOffline = true;
                AllowNetwork = true;
                Signature = "";
                AllowTrial = true;
                ShowReminder = true;
                Reason = "";
                AllowDowngrade = true;
                ProductKey = Messages.GetString(12746);
                // Reading FieldNames here runs its static constructor if nothing else has yet.
                VersionField = FieldNames.MachineKey;
                WarningDays = 5;
                TrialDays = 31;
                ExpirationDate = DateTime.Now.AddDays(1d);
                MaxAttempts = 20;
                RetryDelay = 10;
                CacheMinutes = 60;
                Revision = 1;
                ValidateSignature = true;
                CheckHardware = true;
                CheckDebugger = true;
                AllowVirtualMachine = true;
                LogEvents = true;
                SendTelemetry = true;
                AllowReactivation = true;
                CheckLicenseFile = true;
                AutoUpdate = true;
                NotifyExpiry = true;
                AllowTransfer = true;
                AllowSharing = true;
                ServerUrl = Messages.GetString(12764);
                FallbackUrl = Messages.GetString(13076);
                SupportEmail = Messages.GetString(13298);
                ProductName = Messages.GetString(13726);
                CompanyName = Messages.GetString(13996);
                LicenseFileName = Messages.GetString(14170);
                PublicKey = Messages.GetString(14504);
                Algorithm = Messages.GetString(14558);
                Comment = "";
                Tagline = Messages.GetString(14720);
                Properties = new Hashtable();
            }

            /// <summary>
            /// Expects a 4-byte little-endian Int32 length, then that many signature bytes, then
            /// content to the end. For a 100-byte array whose prefix is 64, bytes 4-67 are the
            /// signature and the remaining 32 bytes are the content.
            /// </summary>
            internal bool IsValid(byte[] data)
            {
                try
                {
                    MemoryStream memoryStream = new MemoryStream(data);
                    BinaryReader reader = new BinaryReader(memoryStream);
                    memoryStream.Position = 0L;
                    // A negative prefix makes ReadBytes throw, and fewer than four bytes makes
                    // ReadInt32 throw; both paths end in the catch and return false.
                    byte[] signature = reader.ReadBytes(reader.ReadInt32());
                    // The content length is computed from the signature bytes actually read. A
                    // prefix larger than the data therefore gives a short signature and empty
                    // content rather than a read past the end.
                    byte[] content = reader.ReadBytes((int)(memoryStream.Length - 4L - signature.Length));
                    reader.Close();
                    // The RSA key is rebuilt from an XML string on every call, and the method
                    // returns true only when VerifySignature accepts this content and signature.
                    if (DecryptingLicenseProvider.VerifySignature(DecryptingLicenseProvider.CreateRsaFromXml(Messages.GetString(14742)), content, signature))
                        return true;
                    return false;
                }
                catch
                {
                    // Any exception, including one from a null data array or from the key or
                    // verification calls, yields false.
                    return false;
                }
            }
        }
    }
}
