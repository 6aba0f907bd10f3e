/*
 * A component licence provider that grants or refuses licences from one shared status, set up on
 * the first request in the process. A licence file beside the assembly that KeyValidator accepts
 * makes the status Licensed. Otherwise a trial record is loaded from the first of several saved
 * copies, or created new, and three trial objects tick against it. The names of those copies come
 * from hardware ids read through WMI, hashed by DecryptString and formatted by ComputeLicenseKey
 * and GetHardwareId. Each hardware lookup caches its result in a static field with a Loaded flag,
 * and the file ends in thin non-inlined wrappers over framework calls.
 */
namespace Licensing
{
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.IO;
    using System.Management;
    using System.Windows.Forms;
    using System.Runtime.CompilerServices;
    using System.Runtime.InteropServices;
    using System.Reflection;
    using Microsoft.Win32;
    using System.Security.Cryptography;

    internal partial class DecryptingLicenseProvider : LicenseProvider
    {
        private uint keyVersion = 1u;

        public DecryptingLicenseProvider() { }

        /// <summary>
        /// The first call sets the licence up once, under SharedLockA. Every call then grants a
        /// licence while the status is Licensed or EvaluationMode and refuses it otherwise: with
        /// allowExceptions the refusal is a LicenseException, without it null.
        /// </summary>
        public override License GetLicense(LicenseContext context, Type type, object instance, bool allowExceptions)
        {
            // SharedLockA serialises callers, so set-up runs once and no caller reads the status
            // while another thread is still setting it up.
            lock (SharedLockA)
            {
                // The flag is set first, so a set-up that throws is not retried and the status
                // stays refused.
                if (!IsInitialized)
                {
                    IsInitialized = true;
                    SetUpLicense(type);
                }

                // The status is read again on every call and not cached here, so a later trial
                // tick that changes the shared status also changes what later requests get.
                IntelliLock.Licensing.LicenseStatus status = LicenseRuntime.SharedLicense.GetInstance().GetStatus();

                if (status == IntelliLock.Licensing.LicenseStatus.Licensed || status == IntelliLock.Licensing.LicenseStatus.EvaluationMode)
                {
                    // Only the base id, MAC and CPU lookups give "" when they fail; the others can
                    // give null, which BuildLicenseKey cannot hash.
                    return new ProtectedLicense(instance, BuildLicenseKey(false, false, false, true, true, true));
                }

                if (allowExceptions)
                {
                    // The exception message is the status value's name as text.
                    throw new LicenseException(type, instance, status.ToString());
                }

                return null;
            }
        }

        /// <summary>
        /// A licence file beside the assembly gives Licensed only when KeyValidator.IsValid accepts
        /// its signature. Otherwise the evaluation runs on the saved trial record, or on a new one,
        /// and the status is EvaluationMode unless a first tick expires it.
        /// </summary>
        static private void SetUpLicense(Type type)
        {
            // KeyValidator supplies both the licence file name and the signature check used on its
            // bytes.
            KeyValidator settings = new KeyValidator();
            LicenseRuntime.SharedLicense license = LicenseRuntime.SharedLicense.GetInstance();
            // An empty location skips the licence-file lookup here and also the read of the stream
            // beside the assembly further down.
            string location = Localization.Messages.GetLocation(type.Assembly).ToString();

            try
            {
                if (location.Length > 0)
                {
                    string path = Path.Combine(Path.GetDirectoryName(location), settings.LicenseFileName);

                    if (File.Exists(path))
                    {
                        // If the file vanishes or cannot be opened between the existence check and
                        // this read, ReadAllBytes throws and the catch below treats it as no
                        // licence.
                        byte[] data = ReadAllBytes(path);

                        if (settings.IsValid(data))
                        {
                            // IsValidated is what ReadFlag and IsFlagSet report, so it marks a
                            // file-based licence for any other caller that asks.
                            IsValidated = true;
                            // The shared licence keeps the raw file bytes and the path, with HDD
                            // given as where they came from.
                            license.SetLicense(IntelliLock.Licensing.LicenseLocation.HDD, data, path);
                            license.SetStatus(IntelliLock.Licensing.LicenseStatus.Licensed);
                            // Returning here skips the whole trial set-up, so no trial record is
                            // loaded and no trial timers are created for a licensed install.
                            return;
                        }
                    }
                }
            }
            catch
            {
                // A file that cannot be read counts as no licence, so the evaluation runs.
            }

            // ComputeLicenseKey also sets TextValueD, which names the registry copies.
            TextValueC = ComputeLicenseKey();

            // The record is read back from the first copy that loads: the registry values of the
            // day, run and date trials, then the file in CommonApplicationData, then the stream
            // beside the assembly.
            ISignatureVerifier record = null;
            // The ids work in pairs: the even entry gives the subkey suffix after ProductIdKey and
            // TextValueD, the odd entry the value name inside that subkey, so the six ids name
            // three places.
            int[] registryIds = { 17568, 17574, 17580, 17586, 17556, 17562 };

            // The loop stops at the first pair whose value loads; i steps by 2, so registryIds[i]
            // and registryIds[i + 1] always belong to the same pair.
            for (int i = 0; record == null && i < registryIds.Length; i += 2)
            {
                try
                {
                    // The hive is chosen again on each pass by UseMachineStore, which only checks
                    // whether the product key exists under HKEY_LOCAL_MACHINE.
                    RegistryKey hive = UseMachineStore() ? Registry.LocalMachine : Registry.CurrentUser;
                    RegistryKey key = hive.OpenSubKey(FieldNames.ProductIdKey + TextValueD + Localization.Messages.GetString(registryIds[i]), false);

                    if (key != null)
                    {
                        // A missing value, or one that is not a string, becomes null through the
                        // as cast; LoadRecord gives null for it, so the loop goes on to the next
                        // pair.
                        record = LoadRecord(key.GetValue(Localization.Messages.GetString(registryIds[i + 1])) as string);
                        key.Close();
                    }
                }
                catch
                {
                }
            }

            if (record == null)
            {
                try
                {
                    // The path is built by plain concatenation of the folder, CreatedKey and
                    // TextValueC, so CreatedKey has to carry any separator; the file bytes are
                    // decoded as UTF-16.
                    record = LoadRecord(System.Text.Encoding.Unicode.GetString(ReadAllBytes(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + FieldNames.CreatedKey + TextValueC)));
                }
                catch
                {
                }
            }

            if (record == null && location.Length > 0)
            {
                // TryReadString gives "" when the read fails, and LoadRecord turns "" into null,
                // so a missing stream falls through to a new record.
                record = LoadRecord(TryReadString(Path.GetDirectoryName(location), TextValueC));
            }

            if (record == null)
            {
                // When no copy loads, the trials start from a new, empty record.
                record = new ISignatureVerifier();
            }

            // Set before the first ticks, so any of them can still expire the evaluation.
            license.SetStatus(IntelliLock.Licensing.LicenseStatus.EvaluationMode);

            // All three trials get the same validator, the same record object and the same key and
            // IV buffers, so they work on one shared record.
            DayCountTrial days = new DayCountTrial(settings, record, type, ReadBuffer, WriteBuffer);
            FirstState runs = new FirstState(settings, record, type, ReadBuffer, WriteBuffer);
            RunCountTrial date = new RunCountTrial(settings, record, type, ReadBuffer, WriteBuffer);
            // Both limits are set before any tick runs, so the first ticks already see them.
            days.RunLimit = 1;
            date.TargetRunCount = 1;
            // The static Current references are published before the first tick runs.
            DayCountTrial.Current = days;
            FirstState.Current = runs;
            RunCountTrial.Current = date;

            // Each timer exists before the first tick, since an expiring tick disposes it. The run
            // count ticks once a start, so its timer is never due; the days and the date are
            // checked again every minute.
            days.CheckTimer = new System.Threading.Timer(new System.Threading.TimerCallback(days.OnTimerTick), null, 60000, 60000);
            runs.CheckTimer = new System.Threading.Timer(new System.Threading.TimerCallback(runs.OnTimerTick), null, System.Threading.Timeout.Infinite, System.Threading.Timeout.Infinite);
            date.CheckTimer = new System.Threading.Timer(new System.Threading.TimerCallback(date.OnTimerTick), null, 60000, 60000);

            // The first tick runs synchronously here, inside the lock GetLicense holds, so the
            // status GetLicense reads right after set-up already reflects it.
            days.OnTimerTick(null);

            try
            {
                runs.OnTimerTick(null);
            }
            catch
            {
                // The run count's expiry notice is not guarded inside the tick; the status it set
                // before the notice still holds.
            }

            // Unlike the run-count tick, the date tick is not wrapped here, so an exception from
            // it leaves SetUpLicense and reaches GetLicense's caller.
            date.OnTimerTick(null);
        }

        /// <summary>
        /// Gives the record that data loads into, or null when data is empty, cannot be decrypted
        /// or does not parse.
        /// </summary>
        static private ISignatureVerifier LoadRecord(string data)
        {
            try
            {
                ISignatureVerifier record = new ISignatureVerifier();

                // Null and empty text are turned away before Load is called; a false result from
                // Load and any exception both end in null.
                if (data != null && data.Length > 0 && record.Load(data, ReadBuffer, WriteBuffer)) return record;
            }
            catch
            {
            }

            return null;
        }

        /// <summary>
        /// Despite the name this encrypts: the result is the Base64 of the UTF-16 bytes of text
        /// under the fixed key ReadBuffer and IV WriteBuffer (Rijndael, CBC, PKCS7). Even "" gives
        /// one block, 24 characters, so the 16 bytes the callers index are always there. It only
        /// turns hardware ids into storage names and decodes nothing.
        /// </summary>
        static internal string DecryptString(string text)
        {
            RijndaelManaged rijndael = new RijndaelManaged();
            // Only the mode is set here; padding stays at the RijndaelManaged default, PKCS7,
            // which is what makes even an empty input give one full block.
            rijndael.Mode = CipherMode.CBC;
            // The key and IV are the same ReadBuffer and WriteBuffer the trial records load and
            // save with, so their sizes must suit Rijndael.
            ICryptoTransform encryptor = rijndael.CreateEncryptor(ReadBuffer, WriteBuffer);
            byte[] plain = System.Text.Encoding.Unicode.GetBytes(text);

            // Worked length: "" gives 16 bytes and 24 Base64 characters; a 10-character text gives
            // 20 UTF-16 bytes, padded to 32, which is 44 Base64 characters.
            return Convert.ToBase64String(encryptor.TransformFinalBlock(plain, 0, plain.Length));
        }

        /// <summary>
        /// True once a licence file has been validated.
        /// </summary>
        static internal bool ReadFlag()
        {
            return IsValidated;
        }

        /// <summary>
        /// True when the product's key exists under HKEY_LOCAL_MACHINE; the trials then keep their
        /// registry copies there instead of under HKEY_CURRENT_USER. A key that cannot be opened
        /// counts as missing.
        /// </summary>
        static internal bool UseMachineStore()
        {
            try
            {
                // Only whether the key exists matters: it is opened read-only, closed at once, and
                // no value is read from it.
                RegistryKey key = Registry.LocalMachine.OpenSubKey(FieldNames.ProductIdKey, false);

                if (key == null) return false;

                key.Close();
                return true;
            }
            catch
            {
                return false;
            }
        }

        static internal void ShowMessage(string text)
        {
            // MessageBox.Show blocks the calling thread until the user closes the box.
            MessageBox.Show(text);
        }

        static internal string ComputeLicenseKey()
        {
            // Called for its side effect: GetHardwareId refills TextValueD, the name the registry
            // copies use; its return value is not needed here.
            GetHardwareId();

            TextValueC = Localization.Messages.GetString(10248);

            // A non-empty TextValueA is put in front of the text before hashing, which changes
            // every character of the derived name.
            if (TextValueA.Length > 0) TextValueC = TextValueA + TextValueC;

            // From here on TextValueC holds Base64 cipher text of at least 24 characters, so the
            // 16 bytes read below always exist.
            TextValueC = DecryptString(TextValueC);

            // Base64 characters are ASCII, so the little-endian UTF-16 bytes alternate between a
            // character code and 0; bytes 0 to 15 are the first eight characters, each followed by
            // a zero byte.
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(TextValueC);

            TextValueC = "";

            for (int i = 0; i < 16; i++)
            {

                // Each byte is formatted with the format string from resource 10332 and appended,
                // so the length of the result depends on that format.
                TextValueC += bytes[i].ToString(Localization.Messages.GetString(10332));
            }

            // The formatted bytes are wrapped between the prefix from resource 10340 and the
            // suffix from resource 10346.
            TextValueC = Localization.Messages.GetString(10340) + TextValueC + Localization.Messages.GetString(10346);

            // Each Insert index counts earlier insertions, so the four pieces go in at 9, 14, 19
            // and 24 of the growing string; with one-character pieces they end up four original
            // characters apart. Insert throws if the string is shorter than the index.
            TextValueC = TextValueC.Insert(9, Localization.Messages.GetString(10352));
            TextValueC = TextValueC.Insert(14, Localization.Messages.GetString(10358));
            TextValueC = TextValueC.Insert(19, Localization.Messages.GetString(10364));
            TextValueC = TextValueC.Insert(24, Localization.Messages.GetString(10370));

            // The result is also left in TextValueC as a side effect, and SetUpLicense assigns it
            // there again.
            return TextValueC;
        }

        static internal string GetHardwareId()
        {

            // The field is cleared first, so an id from an earlier call never leaks into this one.
            TextValueD = "";

            try
            {

                // The next source runs only when the previous call throws; an empty string from a
                // source is kept and does not lead to the fallback.
                TextValueD = QueryBoardAndBiosIds();
            }
            catch
            {

                try
                {

                    TextValueD = GetNetworkAdapterMac();
                }
                catch
                {

                    try
                    {

                        TextValueD = QueryManagementSerial();
                    }
                    catch
                    {

                        TextValueD = "";
                    };
                };
            }

            // The suffix from resource 10376 is added whatever the source gave, so even a machine
            // with no readable ids still gets a non-empty input.
            TextValueD += Localization.Messages.GetString(10376);

            if (TextValueA.Length > 0) TextValueD = TextValueA + TextValueD;
            // From here the derivation matches ComputeLicenseKey step for step, but with its own
            // format, wrapper and separator strings; the result is what SetUpLicense uses to name
            // the registry subkeys.
            TextValueD = DecryptString(TextValueD);
            byte[] bytes = System.Text.Encoding.Unicode.GetBytes(TextValueD);
            TextValueD = "";
            for (int i = 0; i < 16; i++)
            {
                TextValueD += bytes[i].ToString(Localization.Messages.GetString(10460));
            }
            TextValueD = Localization.Messages.GetString(10468) + TextValueD + Localization.Messages.GetString(10474);
            TextValueD = TextValueD.Insert(9, Localization.Messages.GetString(10480));
            TextValueD = TextValueD.Insert(14, Localization.Messages.GetString(10486));
            TextValueD = TextValueD.Insert(19, Localization.Messages.GetString(10492));
            TextValueD = TextValueD.Insert(24, Localization.Messages.GetString(10498));
            return TextValueD;
        }

        static internal uint TryComputeHash(string e, string n, string o)
        {

            try
            {

                // The arguments are passed on in a different order: o is the text, e the directory
                // and n the name. The result is the count of bytes written, with 0 for any failure
                // and also for an empty text.
                return ComputeNativeHash(o, e, n);
            }
            catch
            {

                return 0;
            }
        }

        static internal string TryReadString(string e, string n)
        {

            try
            {

                // Reads the file named by e, the separator string and n, decoded as ASCII.
                return ReadNativeString(e, n);
            }
            catch
            {

                // Any failure, a missing file included, gives "", which LoadRecord then treats as
                // no record.
                return "";
            }
        }

        static internal RsaVerifier CreateRsaFromXml(string e)
        {

            RsaVerifier n = new RsaVerifier();

            // Nothing is caught here, so an error while loading the key reaches the caller.
            n.FromXmlString(e);

            return n;
        }

        static internal bool VerifySignature(RsaVerifier e, byte[] n, byte[] o)
        {
            // n is the signed data and o the signature; the hash algorithm is created by the name
            // in resource 10504.
            return e.VerifyData(n, HashAlgorithm.Create(Localization.Messages.GetString(10504)), o);
        }

        static internal byte[] ReadAllBytes(string e)
        {

            byte[] bytes;

            // FileShare.Read lets other readers keep the file open while it is being read.
            using (FileStream fileStream2 = new FileStream(e, FileMode.Open, FileAccess.Read, FileShare.Read))
            {

                int num = 0;
                long length = fileStream2.Length;
                int num5 = (int)length;
                bytes = new byte[num5];

                // Read may return fewer bytes than asked for, so the loop moves the offset num
                // forward and shrinks the remainder num5 until the buffer is full.
                while (num5 > 0)
                {

                    int num2 = fileStream2.Read(bytes, num, num5);
                    num += num2;
                    num5 -= num2;
                }
            }
            return bytes;
        }

        static public void WriteAllBytes(string e, byte[] n)
        {
            // FileMode.Create replaces and truncates an existing file; FileShare.Read lets other
            // readers open it while it is being written.
            using (FileStream fileStream = new FileStream(e, FileMode.Create, FileAccess.Write, FileShare.Read))
            {
                fileStream.Write(n, 0, n.Length);
            }
        }

        static private string ReadNativeString(string e, string n)
        {

            // The path is e, the separator from resource 10514 and n, joined by concatenation; a
            // returned handle of uint.MaxValue is treated as failure.
            uint num = CreateFile(e + Localization.Messages.GetString(10514) + n, Bit31Mask, 1u, IntPtr.Zero, 3u, 0u, IntPtr.Zero);

            if (num != uint.MaxValue)
            {

                uint num2 = GetFileSize(num, IntPtr.Zero);
                // The buffer is sized from GetFileSize, and the whole buffer is decoded as ASCII.
                byte[] array = new byte[(long)num2];
                uint num3 = 0;
                ReadFile(num, array, num2, ref num3, IntPtr.Zero);
                CloseHandle(num);
                return System.Text.Encoding.ASCII.GetString(array, 0, array.Length);
            }

            // The exception carries the directory e as its message; TryReadString catches it and
            // gives "".
            throw new Exception(e);
        }

        static private uint ComputeNativeHash(string e, string n, string o)
        {

            byte[] bytes = System.Text.Encoding.ASCII.GetBytes(e);
            uint num = 0;
            // The target path is n, the separator from resource 10520 and o, so TryComputeHash's
            // directory and name arguments end up here as n and o.
            uint e2 = CreateFile(n + Localization.Messages.GetString(10520) + o, Bit30Mask, 2u, IntPtr.Zero, 2u, 0u, IntPtr.Zero);
            bool flag = WriteFile(e2, bytes, (uint)bytes.Length, ref num, IntPtr.Zero);
            // The handle is closed before the write result is checked, so it is closed on both the
            // success path and the failure path.
            CloseHandle(e2);

            if (!flag)
            {

                // TryComputeHash catches this exception and turns it into 0.
                throw new Win32Exception(Marshal.GetLastWin32Error());
            }

            // num is the byte count the write reported, which for a full write equals the ASCII
            // length of e.
            return num;
        }

        static private string QueryManagementSerial()
        {
            // After the first call the cached TextValueE is returned without running the query
            // again.
            if (TextValueBLoaded) return TextValueE;

            try
            {

                string text = string.Empty;

                System.Management.ManagementClass mc = new System.Management.ManagementClass(Localization.Messages.GetString(10526));
                System.Management.ManagementObjectCollection instances = mc.GetInstances();

                foreach (System.Management.ManagementObject o in instances)
                {

                    // Only the first instance with a non-empty value is kept; a null property
                    // makes ToString throw, and that instance is skipped.
                    if (text == string.Empty)
                    {

                        try
                        {

                            text = o.Properties[Localization.Messages.GetString(10560)].Value.ToString();

                            if (text.Length == 0)
                            {

                                text = string.Empty;
                            }
                            else
                            {

                                break;
                            }
                        }
                        catch
                        {

                        }
                    }
                }

                TextValueE = text;
            }
            catch
            {

            }

            // The flag is set even after a failed query, so the query never runs again; TextValueE
            // then keeps whatever it held before.
            TextValueBLoaded = true;

            if (TextValueE == string.Empty) TextValueE = "";

            return TextValueE;
        }

        static private string QueryBoardAndBiosIds()
        {
            if (TextValueFLoaded) return TextValueF;

            // The flag is set before the query, so a query that throws is not retried on a later
            // call.
            TextValueFLoaded = true;

            try
            {

                System.Management.ManagementObjectCollection instances = QueryManagementClass(Localization.Messages.GetString(10586));
                // Three properties, each taken from the first instance that has it, are joined
                // with no separator; a property that cannot be read adds "". The same collection
                // is enumerated once for each property.
                TextValueF = GetFirstPropertyValue(instances, Localization.Messages.GetString(10620)) + GetFirstPropertyValue(instances, Localization.Messages.GetString(10638)) + GetFirstPropertyValue(instances, Localization.Messages.GetString(10666));
            }
            catch
            {

            }

            if (TextValueF == string.Empty) TextValueF = "";

            return TextValueF;
        }

        static private string GetPhysicalMediaId()
        {
            if (TextValueGLoaded) return TextValueG;

            try
            {

                // The adapter bytes are tried first; the management query runs only when
                // ReadAdapterAddress gives "".
                string text8 = ReadAdapterAddress();

                if (text8.Length == 0)
                {

                    text8 = string.Empty;

                    System.Management.ManagementClass mc = new System.Management.ManagementClass(Localization.Messages.GetString(10694));
                    System.Management.ManagementObjectCollection instances = mc.GetInstances();

                    foreach (System.Management.ManagementObject o in instances)
                    {

                        // Once a value has been found, the remaining instances are not examined.
                        if (text8 != string.Empty) break;

                        try
                        {

                            // A null property makes the bool cast or ToString throw; the catch
                            // below then moves on to the next instance.
                            if (o[Localization.Messages.GetString(10764)] != null)
                            {

                                if ((bool)o[Localization.Messages.GetString(10786)] == true)
                                {

                                    if (o[Localization.Messages.GetString(10808)] != null)
                                    {

                                        if (o[Localization.Messages.GetString(10832)].ToString().Length > 0)
                                        {

                                            text8 = o[Localization.Messages.GetString(10856)].ToString().ToUpper();
                                            // The value is upper-cased and every occurrence of the
                                            // text from resource 10880 is removed from it.
                                            text8 = text8.Replace(Localization.Messages.GetString(10880), "");
                                        }
                                    }
                                }
                            }
                        }
                        catch
                        {
                            // Do nothing, look for another.
                        }
                    }
                }

                TextValueG = text8;
            }
            catch
            {

            }

            // The flag is set after the work and even after a failure, so the lookup never runs
            // twice.
            TextValueGLoaded = true;

            if (TextValueG == string.Empty) TextValueG = "";

            return TextValueG;
        }

        static internal string QueryFirstProperty(string e, string n)
        {
            string result = "";

            try
            {
                System.Management.ManagementClass mc = new System.Management.ManagementClass(e);
                System.Management.ManagementObjectCollection instances = mc.GetInstances();

                foreach (System.Management.ManagementObject o in instances)
                {

                    if (result == "")
                    {

                        try
                        {
                            // The first instance whose property can be read gives the result, even
                            // an empty one, because of the break; a null property throws, result
                            // stays "", and the next instance is tried.
                            result = o[n].ToString();
                            break;
                        }
                        catch
                        {
                            result = "";
                        }
                    }
                }
            }
            catch
            {
                // A class that cannot be queried at all also gives "".
                result = "";
            }

            return result;
        }

        static internal string GetFirstPropertyValue(System.Management.ManagementObjectCollection e, string n)
        {

            string result = "";

            try
            {

                // Same rule as QueryFirstProperty, but over a collection the caller supplies, so
                // one query can serve several properties.
                foreach (System.Management.ManagementObject o in e)
                {

                    if (result == "")
                    {

                        try
                        {

                            result = o[n].ToString();
                            break;
                        }
                        catch
                        {

                            result = "";
                        }
                    }
                }
            }
            catch
            {

                result = "";
            }

            return result;
        }

        static internal System.Management.ManagementObjectCollection QueryManagementClass(string e)
        {

            System.Management.ManagementClass mc = new System.Management.ManagementClass(e);
            // Nothing is caught here; QueryBoardAndBiosIds and QueryMachineIds wrap their calls in
            // their own try blocks.
            System.Management.ManagementObjectCollection instances = mc.GetInstances();

            return instances;
        }

        static private string QueryMachineIds()
        {
            if (TextValueHLoaded) return TextValueH;

            try
            {

                // The flag is set before the query, so a failing query is not repeated and its
                // result stays "".
                TextValueHLoaded = true;
                System.Management.ManagementObjectCollection instances = QueryManagementClass(Localization.Messages.GetString(10886));
                // Four properties, each from the first instance that has it, are joined with no
                // separator.
                TextValueH = GetFirstPropertyValue(instances, Localization.Messages.GetString(10910)) + GetFirstPropertyValue(instances, Localization.Messages.GetString(10938)) + GetFirstPropertyValue(instances, Localization.Messages.GetString(10976)) + GetFirstPropertyValue(instances, Localization.Messages.GetString(11002));
            }
            catch
            {

                TextValueH = "";
            }

            return TextValueH;
        }

        static private string GetCpuIdentifier()
        {
            if (TextValueILoaded) return TextValueI;

            try
            {

                TextValueILoaded = true;
                // QueryFirstProperty catches its own errors, so a failed lookup gives "" rather
                // than reaching the catch below.
                TextValueI = QueryFirstProperty(Localization.Messages.GetString(11020),
                Localization.Messages.GetString(11066));
            }
            catch
            {

                TextValueI = "";
            }

            return TextValueI;
        }

        static private string GetNetworkAdapterMac()
        {
            if (TextValueJLoaded) return TextValueJ;

            // The flag is set before the search, so the search runs at most once per process.
            TextValueJLoaded = true;

            try
            {

                // The first query collects the identifiers of adapters that pass the filter below;
                // the second query is then searched for each of them.
                ArrayList arrayList = new ArrayList();
                ManagementObjectSearcher managementObjectSearcher = new ManagementObjectSearcher(Localization.Messages.GetString(11094));

                foreach (ManagementObject managementObject in managementObjectSearcher.Get())
                {

                    // An adapter is kept when two properties are non-null and two others differ
                    // from their resource texts; any exception in this loop reaches the outer
                    // catch and ends the whole search with "".
                    if (managementObject[Localization.Messages.GetString(11156)] != null &&
                        managementObject[Localization.Messages.GetString(11176)] != null &&
                        managementObject[Localization.Messages.GetString(11206)].ToString() != Localization.Messages.GetString(11236) &&
                        managementObject[Localization.Messages.GetString(11246)].ToString() != Localization.Messages.GetString(11276))
                    {

                        arrayList.Add(managementObject[Localization.Messages.GetString(11288)].ToString());
                    }
                }

                managementObjectSearcher = new ManagementObjectSearcher(Localization.Messages.GetString(11308));

                ManagementObjectCollection managementObjectCollection = managementObjectSearcher.Get();

                // Ids are checked in the order the first query gave them, and the first usable
                // match ends the search.
                foreach (string text in arrayList)
                {

                    foreach (ManagementObject managementObject2 in managementObjectCollection)
                    {

                        if (managementObject2[Localization.Messages.GetString(11378)] != null)
                        {

                            string text2 = managementObject2[Localization.Messages.GetString(11388)].ToString();

                            if (text2 == text &&
                                        managementObject2[Localization.Messages.GetString(11398)] != null)
                            {

                                object value = managementObject2[Localization.Messages.GetString(11426)];

                                // A value that is null, empty or starts with the character of code
                                // 31 ends the scan for this id, and the search moves on to the
                                // next id.
                                if (value == null || value.ToString() == string.Empty || value.ToString()[0] == Convert.ToChar(31))
                                {

                                    break;
                                }

                                TextValueJ = value.ToString().Trim();
                                return TextValueJ;
                            }
                        }
                    }
                }
            }
            catch
            {

                TextValueJ = "";
            }
            // A search with no match returns "" without assigning TextValueJ.
            return "";
        }

        static private string GetDriveDeviceId()
        {
            if (TextValueKLoaded) return TextValueK;

            TextValueKLoaded = true;

            try
            {

                string text = string.Empty;

                System.Management.ManagementClass mc = new System.Management.ManagementClass(Localization.Messages.GetString(11454));
                System.Management.ManagementObjectCollection instances = mc.GetInstances();

                foreach (System.Management.ManagementObject o in instances)
                {
                    try
                    {

                        // The first instance whose value survives the filters below ends the loop;
                        // an instance whose reads throw is skipped.
                        if (text == string.Empty && o.Properties[Localization.Messages.GetString(11488)] != null)
                        {

                            if (o.Properties[Localization.Messages.GetString(11514)].Value != null)
                            {

                                text = o.Properties[Localization.Messages.GetString(11540)].Value.ToString();

                                // A value is dropped if it contains the text from resource 11566,
                                // or if either of the two later properties equals its resource
                                // text.
                                if (text.Length > 0 && text.IndexOf(Localization.Messages.GetString(11566)) >= 0)
                                {

                                    text = "";
                                }

                                if (o.Properties[Localization.Messages.GetString(11584)] != null && o.Properties[Localization.Messages.GetString(11614)].Value != null)
                                {

                                    if (o.Properties[Localization.Messages.GetString(11644)].Value.ToString() == Localization.Messages.GetString(11674))
                                    {

                                        text = "";
                                    }

                                    if (o.Properties[Localization.Messages.GetString(11684)].Value.ToString() == Localization.Messages.GetString(11714))
                                    {

                                        text = "";
                                    }
                                }

                                if (text.Length == 0)
                                {

                                    text = string.Empty;
                                }
                                else
                                {

                                    break;
                                }
                            }
                        }
                    }
                    catch
                    {

                    }
                }

                if (text == string.Empty) text = "";

                TextValueK = text;

                if (TextValueK.Length > 0)
                {

                    // Only the part after the last backslash is kept: "A\B\C" gives "C", and a
                    // value with no backslash stays whole.
                    string[] array = TextValueK.Split(new char[] { '\\' });
                    TextValueK = array[array.Length - 1];
                }
            }
            catch
            {

                TextValueK = "";
            }

            return TextValueK;
        }

        static internal string ReadAdapterAddress()
        {

            string text = string.Empty;

            try
            {

                // The buffer starts at the size of one FirmwareTableBuffer; num is passed by
                // reference, and the size it holds afterwards is used for the reallocation.
                long num = Marshal.SizeOf(typeof(FirmwareTableBuffer));
                IntPtr intPtr = Marshal.AllocHGlobal(new IntPtr((long)((ulong)num)));
                int num2 = GetAdaptersInfo(intPtr, ref num);

                // A return of 111 makes the buffer grow to the size now in num, and the call is
                // repeated once.
                if (num2 == 111)
                {

                    intPtr = Marshal.ReAllocHGlobal(intPtr, new IntPtr((long)((ulong)num)));
                    num2 = GetAdaptersInfo(intPtr, ref num);
                }

                // Only 0 counts as success, and only the first structure at the start of the
                // buffer is read.
                if (num2 == 0)
                {

                    IntPtr ptr = intPtr;
                    FirmwareTableBuffer serial = (FirmwareTableBuffer)Marshal.PtrToStructure(ptr, typeof(FirmwareTableBuffer));

                    // The first serial.Length bytes of Data are each formatted with the format
                    // from resource 11726 and appended in order.
                    for (int i = 0; i < (int)((long)((ulong)serial.Length)); i++)
                    {

                        text += serial.Data[i].ToString(Localization.Messages.GetString(11726));
                    }

                    Marshal.FreeHGlobal(intPtr);
                }
                else
                {

                    Marshal.FreeHGlobal(intPtr);
                }
            }
            catch
            {

            }

            if (text == string.Empty)
            {

                text = "";
            }

            return text;
        }

        /// <summary>
        /// Constant results, true here and false on the next line, with no other effect.
        /// </summary>
        static internal bool AlwaysPass() => true;
        static internal bool AlwaysFail() => false;
        /// <summary>
        /// The wrappers below take and return object and cast inside, so an argument of the wrong
        /// type fails with InvalidCastException at the call; NoInlining keeps each one a separate
        /// call.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetAssemblyFullName(object e) => ((Assembly)e).FullName;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetSortedListItem(object e, object n) => ((SortedList)e)[n];
        [MethodImpl(MethodImplOptions.NoInlining)] static internal Type GetTypeFromHandle(RuntimeTypeHandle e) => Type.GetTypeFromHandle(e);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetReferencedAssemblies2(object e) => ((Assembly)e).GetReferencedAssemblies();
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetAssemblyName(object e) => ((Assembly)e).GetName();
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetAssemblyNameText(object e) => ((AssemblyName)e).FullName;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal bool StringEquals(object e, object n) => (string)e == (string)n;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetManifestResource(object e, object n) => ((Assembly)e).GetManifestResourceStream((string)n);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetReaderBaseStream(object e) => ((System.IO.BinaryReader)e).BaseStream;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal void SetStreamPosition(object e, long n) => ((System.IO.Stream)e).Position = n;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal long GetStreamLength(object e) => ((System.IO.Stream)e).Length;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object ReadBinaryBytes(object e, int n) => ((System.IO.BinaryReader)e).ReadBytes(n);
        /// <summary>
        /// Every call recomputes the key, so it also overwrites TextValueC and TextValueD.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object InvokeLicenseKey() => ComputeLicenseKey();
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object ConcatStrings(object e, object n) => (string)e + (string)n;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal bool IsFlagSet() => ReadFlag();
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object OpenRegistrySubKey(object e, object n, bool o) => ((Microsoft.Win32.RegistryKey)e).OpenSubKey((string)n, o);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetRegistryValue(object e, object n) => ((Microsoft.Win32.RegistryKey)e).GetValue((string)n);
        /// <summary>
        /// Loads the record from text with the given key and IV and reports whether that worked,
        /// like LoadRecord but without its null, empty and exception handling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] static internal bool InvokeVerify(object e, object n, object o, object p) => ((ISignatureVerifier)e).Load((string)n, (byte[])o, (byte[])p);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object ResolveString(object e) => Localization.Messages.Resolve(e);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal int GetStringLength(object e) => ((string)e).Length;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal bool FileExists(object e) => System.IO.File.Exists((string)e);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetDirectoryPath(object e) => System.IO.Path.GetDirectoryName((string)e);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object InvokeTryReadString(object e, object n) => TryReadString((string)e, (string)n);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetSpecialFolderPath(Environment.SpecialFolder e) => Environment.GetFolderPath(e);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object ConcatThreeStrings(object e, object n, object o) => (string)e + (string)n + (string)o;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetUnicodeEncoding() => System.Text.Encoding.Unicode;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object ReadFileBytes(object e) => ReadAllBytes((string)e);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object DecodeBytes(object e, object n) => ((System.Text.Encoding)e).GetString((byte[])n);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal int GetTickCount() => Environment.TickCount;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object CreateRegistrySubKey(object e, object n) => ((Microsoft.Win32.RegistryKey)e).CreateSubKey((string)n);
        /// <summary>
        /// Serializes the record with the given key and IV.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object InvokeSign(object e, object n, object o) => ((ISignatureVerifier)e).Serialize((byte[])n, (byte[])o);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal void SetRegistryValue(object e, object n, object o) => ((RegistryKey)e).SetValue((string)n, o);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal void CloseRegistryKey(object e) => ((RegistryKey)e).Close();
        /// <summary>
        /// The three strings are passed on in the same order, so TryComputeHash reorders them as it
        /// does for direct callers.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)] static internal uint InvokeComputeHash(object e, object n, object o) => TryComputeHash((string)e, (string)n, (string)o);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object EncodeString(object e, object n) => ((System.Text.Encoding)e).GetBytes((string)n);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal void WriteStreamBytes(object e, object n, int o, int p) => ((System.IO.Stream)e).Write((byte[])n, o, p);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal void CloseStream2(object e) => ((System.IO.Stream)e).Close();
        [MethodImpl(MethodImplOptions.NoInlining)] static internal void SetCipherMode(object e, CipherMode n) => ((SymmetricAlgorithm)e).Mode = n;
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object CreateCipherEncryptor(object e, object n, object o) => ((SymmetricAlgorithm)e).CreateEncryptor((byte[])n, (byte[])o);
        [MethodImpl(MethodImplOptions.NoInlining)] static internal object GetAsciiEncoding() => System.Text.Encoding.ASCII;
    }
}
