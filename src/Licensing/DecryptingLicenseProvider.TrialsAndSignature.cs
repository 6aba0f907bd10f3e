/*
 * Nested helpers of the license provider: three trial checkers, a LicenseManager hook, a minimal
 * License and an RSA signature verifier. Each checker's OnTimerTick matches TimerCallback and
 * takes the shared SharedLockA lock. On each tick it advances its own state, then writes the
 * serialized state to the registry, to a place beside the assembly, and to a file under common
 * application data. When its limit is reached it marks the shared license EvaluationExpired, saves
 * it, disposes its timer, may show a message and may end the process. The end-date and day-count
 * checkers raise each other's RunCount through their static Current fields. RsaVerifier loads key
 * parameters from XML or RSAParameters and checks PKCS#1 v1.5 signatures with BigInteger
 * arithmetic.
 */
#pragma warning disable 1591
using System;
using System.ComponentModel;
using System.Security.Cryptography;
using System.Xml;

namespace Licensing
{
    internal partial class DecryptingLicenseProvider : LicenseProvider
    {
        /// <summary>
        /// This class checks the trial's end date. Current is read by the day trial, which
        /// increments this RunCount from its own tick.
        /// </summary>
        private partial class RunCountTrial
        {
            /// <summary>
            /// The live instance, or null after ReleaseTimer. DayCountTrial.OnTimerTick adds to its
            /// RunCount through this field whenever the day limit is passed, so both checkers count
            /// toward each other's thresholds.
            /// </summary>
            internal static DecryptingLicenseProvider.RunCountTrial Current;

            /// <summary>
            /// The timer whose callback is OnTimerTick. The constructor does not set it, so it has
            /// to be assigned before the expiry branch runs, because that branch disposes it.
            /// </summary>
            internal System.Threading.Timer CheckTimer;

            /// <summary>
            /// Limits and flags read on each tick: ExpirationDate, ValidateSignature,
            /// AllowReactivation, FallbackUrl and AllowVirtualMachine.
            /// </summary>
            private DecryptingLicenseProvider.KeyValidator settings;

            /// <summary>
            /// The trial state that is advanced and serialized on each tick. Its IssueDate holds
            /// the latest time seen.
            /// </summary>
            private DecryptingLicenseProvider.ISignatureVerifier state;

            /// <summary>
            /// The count at which the expiry action runs when settings.ValidateSignature is set.
            /// The action runs only when RunCount equals it exactly.
            /// </summary>
            internal int TargetRunCount;

            /// <summary>
            /// The number of ticks past the end date, counting increments made by the day checker
            /// too. It is not persisted here, so a new instance starts again from its initial
            /// value.
            /// </summary>
            internal int RunCount;

            private System.Type assemblyType;

            /// <summary>
            /// keyPartA and keyPartB are passed to state.Serialize on every write. The constructor
            /// replaces the empty arrays with the given ones.
            /// </summary>
            private byte[] keyPartA;

            private byte[] keyPartB;

            public RunCountTrial(DecryptingLicenseProvider.KeyValidator e, DecryptingLicenseProvider.ISignatureVerifier n, System.Type t, byte[] data, byte[] name)
            {
                Bootstrap.Startup.Initialize();
                this.keyPartA = new byte[0];
                this.keyPartB = new byte[0];
                this.settings = e;
                this.state = n;
                this.assemblyType = t;
                this.keyPartA = data;
                this.keyPartB = name;
            }

            /// <summary>
            /// Clears Current even when no timer was set, so the day checker stops adding to this
            /// instance's RunCount.
            /// </summary>
            public void ReleaseTimer()
            {
                if (this.CheckTimer != null)
                {
                    this.CheckTimer.Dispose();
                }
                Current = null;
            }

            /// <summary>
            /// Runs under SharedLockA, the lock the other checkers' ticks also take, so the cross
            /// increments of RunCount and the writes to shared storage never overlap. Each of the
            /// three storage writes has its own empty catch, so one failure does not stop the
            /// others or the expiry check.
            /// </summary>
            internal void OnTimerTick(object e)
            {
                object obj;
                System.Threading.Monitor.Enter(obj = DecryptingLicenseProvider.SharedLockA);
                try
                {
                    // IssueDate only moves forward. When the clock reads earlier than the stored
                    // value, nothing is written and the later value stays. For example, with
                    // IssueDate at noon and the clock set back to 9:00, the state keeps noon.
                    if (DateTime.Compare(DateTime.Now, this.state.IssueDate) >= 0)
                    {
                        this.state.IssueDate = DateTime.Now;
                        try
                        {
                            string productKey = DecryptingLicenseProvider.FieldNames.ProductIdKey;
                            string regKeyPath = DecryptingLicenseProvider.TextValueD + Localization.Messages.GetString(17556);
                            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser;
                            // HKEY_CURRENT_USER is used unless UseMachineStore() says to use
                            // HKEY_LOCAL_MACHINE. The same choice is made before each of the three
                            // registry calls.
                            if (DecryptingLicenseProvider.UseMachineStore())
                            {
                                registryKey = Microsoft.Win32.Registry.LocalMachine;
                            }
                            // The key is first opened read-only only to test whether it exists. A
                            // missing key is created before it is reopened for writing.
                            Microsoft.Win32.RegistryKey registryKey2 = registryKey.OpenSubKey(productKey + regKeyPath, false);
                            if (registryKey2 == null)
                            {
                                registryKey = Microsoft.Win32.Registry.CurrentUser;
                                if (DecryptingLicenseProvider.UseMachineStore())
                                {
                                    registryKey = Microsoft.Win32.Registry.LocalMachine;
                                }
                                registryKey2 = registryKey.CreateSubKey(productKey + regKeyPath);
                            }
                            registryKey = Microsoft.Win32.Registry.CurrentUser;
                            if (DecryptingLicenseProvider.UseMachineStore())
                            {
                                registryKey = Microsoft.Win32.Registry.LocalMachine;
                            }
                            // The key is reopened writable whether it was found or just created.
                            // If that fails, the value is skipped without an error.
                            registryKey2 = registryKey.OpenSubKey(productKey + regKeyPath, true);
                            if (registryKey2 != null)
                            {
                                // Stores the serialized state under a value name taken from the
                                // message table.
                                registryKey2.SetValue(Localization.Messages.GetString(17562), this.state.Serialize(this.keyPartA, this.keyPartB));
                                registryKey2.Close();
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // This step runs only when the assembly's location text is non-empty
                            // and names an existing file. The file's directory, TextValueC and the
                            // serialized state are then passed to TryComputeHash.
                            if (Localization.Messages.GetLocation(this.assemblyType.Assembly).ToString().Length > 0 && System.IO.File.Exists(Localization.Messages.GetLocation(this.assemblyType.Assembly).ToString()))
                            {
                                DecryptingLicenseProvider.TryComputeHash(System.IO.Path.GetDirectoryName(Localization.Messages.GetLocation(this.assemblyType.Assembly).ToString()), DecryptingLicenseProvider.TextValueC, this.state.Serialize(this.keyPartA, this.keyPartB));
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // The path is joined by plain concatenation, so any separator has to
                            // come from CreatedKey or TextValueC. FileMode.Create overwrites an
                            // existing file.
                            System.IO.FileStream output_fs = new System.IO.FileStream(Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + DecryptingLicenseProvider.FieldNames.CreatedKey + DecryptingLicenseProvider.TextValueC, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                            // Written as UTF-16 little-endian bytes with no byte-order mark.
                            // Whatever reads this file back has to use the same encoding.
                            byte[] data = System.Text.Encoding.Unicode.GetBytes(this.state.Serialize(this.keyPartA, this.keyPartB));
                            output_fs.Write(data, 0, data.Length);
                            output_fs.Close();
                        }
                        catch
                        {
                        }
                    }
                    // Because IssueDate holds the latest time seen, setting the clock back after
                    // the end date does not leave this branch.
                    if (this.state.IssueDate >= this.settings.ExpirationDate)
                    {
                        // Adds to the day checker's count as well. A tick past the day limit does
                        // the same to this instance, so the counts of both grow together.
                        if (DecryptingLicenseProvider.DayCountTrial.Current != null)
                        {
                            DecryptingLicenseProvider.DayCountTrial.Current.RunCount += 1;
                        }
                        this.RunCount += 1;
                        // With ValidateSignature set, the action runs on the tick where RunCount
                        // reaches TargetRunCount. For example, with a target of 2, the first
                        // expired tick gives 1 and nothing happens, and the second gives 2 and the
                        // action runs. A target of 0 is never reached after an increment. Without
                        // the flag, RunCount is at least 1 here, so the first expired tick acts.
                        if ((this.settings.ValidateSignature && this.TargetRunCount == this.RunCount) || (!this.settings.ValidateSignature && this.RunCount > 0))
                        {
                            try
                            {
                                // The status is set before saving, so the saved license data
                                // already carries EvaluationExpired. It is written only for the
                                // HDD and ExternalAssembly locations.
                                LicenseRuntime.SharedLicense.GetInstance().SetStatus(IntelliLock.Licensing.LicenseStatus.EvaluationExpired);
                                if (LicenseRuntime.SharedLicense.GetInstance().GetLocation() == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    LicenseRuntime.SharedLicense.GetInstance().SaveToDisk(LicenseRuntime.SharedLicense.GetInstance().GetLicenseData());
                                }
                                if (LicenseRuntime.SharedLicense.GetInstance().GetLocation() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    LicenseRuntime.SharedLicense.GetInstance().SaveToAssembly(LicenseRuntime.SharedLicense.GetInstance().GetLicenseData());
                                }
                                // If CheckTimer is null, this throws into the outer empty catch,
                                // and the message and the exit below are skipped.
                                this.CheckTimer.Dispose();
                                // When AllowReactivation is set, the FallbackUrl text becomes the
                                // message. The RegionKey placeholder is replaced with the end date
                                // and the LanguageKey placeholder with the current time, both in
                                // the current culture's format.
                                if (this.settings.AllowReactivation)
                                {
                                    string message = this.settings.FallbackUrl;
                                    message = message.Replace(DecryptingLicenseProvider.FieldNames.RegionKey, this.settings.ExpirationDate.ToString());
                                    message = message.Replace(DecryptingLicenseProvider.FieldNames.LanguageKey, DateTime.Now.ToString());
                                    if (this.settings.AllowVirtualMachine)
                                    {
                                        // A Timer with a 90 000 ms first delay and a 30 000 ms
                                        // period is started before the message is shown. It is
                                        // kept in the static ExitTimer.Timer field.
                                        DecryptingLicenseProvider.ExitTimer.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(new DecryptingLicenseProvider.ExitTimer().OnElapsed), null, 90000, 30000);
                                        try
                                        {
                                            // Disables input to the process's main window. A
                                            // missing window or a failing call is ignored.
                                            DecryptingLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    DecryptingLicenseProvider.ShowMessage(message);
                                }
                                // With AllowVirtualMachine set, the process is ended with exit
                                // code 1 whether or not a message was shown. The return still
                                // passes through the finally block, which releases the lock.
                                if (this.settings.AllowVirtualMachine)
                                {
                                    try
                                    {
                                        DecryptingLicenseProvider.TerminateProcess(DecryptingLicenseProvider.GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                    return;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(obj);
                }
            }
        }

        /// <summary>
        /// The day-count checker. On each tick it adds the whole days elapsed since the stored date
        /// to DaysUsed, and it expires once DaysUsed exceeds TrialDays. Its fields, constructor,
        /// ReleaseTimer and storage writes mirror RunCountTrial; only the registry subkey and value
        /// names differ.
        /// </summary>
        private class DayCountTrial
        {
            /// <summary>
            /// The live instance, or null after ReleaseTimer. RunCountTrial.OnTimerTick adds to its
            /// RunCount when the end date is passed.
            /// </summary>
            internal static DecryptingLicenseProvider.DayCountTrial Current;

            internal System.Threading.Timer CheckTimer;

            private DecryptingLicenseProvider.KeyValidator settings;

            private DecryptingLicenseProvider.ISignatureVerifier state;

            /// <summary>
            /// The count at which the expiry action runs when ValidateSignature is set. It must be
            /// matched exactly, as TargetRunCount is in RunCountTrial.
            /// </summary>
            internal int RunLimit;

            /// <summary>
            /// The number of ticks past the day limit, including increments made by the end-date
            /// checker.
            /// </summary>
            internal int RunCount;

            private System.Type assemblyType;

            private byte[] keyPartA;

            private byte[] keyPartB;

            public DayCountTrial(DecryptingLicenseProvider.KeyValidator e, DecryptingLicenseProvider.ISignatureVerifier n, System.Type t, byte[] data, byte[] name)
            {
                Bootstrap.Startup.Initialize();
                this.keyPartA = new byte[0];
                this.keyPartB = new byte[0];
                this.settings = e;
                this.state = n;
                this.assemblyType = t;
                this.keyPartA = data;
                this.keyPartB = name;
            }

            public void ReleaseTimer()
            {
                if (this.CheckTimer != null)
                {
                    this.CheckTimer.Dispose();
                }
                Current = null;
            }

            /// <summary>
            /// Takes the same SharedLockA as the other checkers. The day count, the stored date and
            /// the shared license's days-used value are updated together before anything is
            /// persisted.
            /// </summary>
            internal void OnTimerTick(object e)
            {
                object obj;
                System.Threading.Monitor.Enter(obj = DecryptingLicenseProvider.SharedLockA);
                try
                {
                    // The comparison holds exactly when the absolute whole-day gap between now and
                    // ExpiryDate is non-zero. So state is written only once at least one full day
                    // has passed.
                    int num = this.state.DaysUsed;
                    if (num != this.state.DaysUsed + Math.Abs(DateTime.Now.Subtract(this.state.ExpiryDate).Days))
                    {
                        // TimeSpan.Days truncates, and Math.Abs makes a clock set back count as
                        // elapsed too. For example, a stored midnight three days ago with DaysUsed
                        // 5 gives 8, and a clock moved two days back also adds 2.
                        this.state.DaysUsed += Math.Abs(DateTime.Now.Subtract(this.state.ExpiryDate).Days);
                        DateTime now = DateTime.Now;
                        // Resets the reference to today's midnight. The next tick then finds a gap
                        // of zero until the next midnight, so each day is counted once.
                        this.state.ExpiryDate = new DateTime(now.Year, now.Month, now.Day);
                        // Keeps the shared license's days-used value in step with the state before
                        // the storage writes, which may fail without notice.
                        LicenseRuntime.SharedLicense.GetInstance().SetDaysUsed(this.state.DaysUsed);
                        try
                        {
                            string productKey = DecryptingLicenseProvider.FieldNames.ProductIdKey;
                            string regKeyPath = DecryptingLicenseProvider.TextValueD + Localization.Messages.GetString(17568);
                            Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser;
                            if (DecryptingLicenseProvider.UseMachineStore())
                            {
                                registryKey = Microsoft.Win32.Registry.LocalMachine;
                            }
                            Microsoft.Win32.RegistryKey registryKey2 = registryKey.OpenSubKey(productKey + regKeyPath, false);
                            if (registryKey2 == null)
                            {
                                registryKey = Microsoft.Win32.Registry.CurrentUser;
                                if (DecryptingLicenseProvider.UseMachineStore())
                                {
                                    registryKey = Microsoft.Win32.Registry.LocalMachine;
                                }
                                registryKey2 = registryKey.CreateSubKey(productKey + regKeyPath);
                            }
                            registryKey = Microsoft.Win32.Registry.CurrentUser;
                            if (DecryptingLicenseProvider.UseMachineStore())
                            {
                                registryKey = Microsoft.Win32.Registry.LocalMachine;
                            }
                            registryKey2 = registryKey.OpenSubKey(productKey + regKeyPath, true);
                            if (registryKey2 != null)
                            {
                                registryKey2.SetValue(Localization.Messages.GetString(17574), this.state.Serialize(this.keyPartA, this.keyPartB));
                                registryKey2.Close();
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            if (Localization.Messages.GetLocation(this.assemblyType.Assembly).ToString().Length > 0 && System.IO.File.Exists(Localization.Messages.GetLocation(this.assemblyType.Assembly).ToString()))
                            {
                                DecryptingLicenseProvider.TryComputeHash(System.IO.Path.GetDirectoryName(Localization.Messages.GetLocation(this.assemblyType.Assembly).ToString()), DecryptingLicenseProvider.TextValueC, this.state.Serialize(this.keyPartA, this.keyPartB));
                            }
                        }
                        catch
                        {
                        }
                        try
                        {
                            // The same common application data file the other checkers write.
                            // Whichever checker ticks last overwrites it with its own serialized
                            // state.
                            string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + DecryptingLicenseProvider.FieldNames.CreatedKey + DecryptingLicenseProvider.TextValueC;
                            System.IO.FileStream output_fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                            byte[] data = System.Text.Encoding.Unicode.GetBytes(this.state.Serialize(this.keyPartA, this.keyPartB));
                            output_fs.Write(data, 0, data.Length);
                            output_fs.Close();
                        }
                        catch
                        {
                        }
                    }
                    // Strictly greater: with TrialDays 30, day 30 still runs and day 31 expires.
                    if (this.state.DaysUsed > this.settings.TrialDays)
                    {
                        // Adds to the end-date checker's count too, so the two thresholds share
                        // increments.
                        if (DecryptingLicenseProvider.RunCountTrial.Current != null)
                        {
                            DecryptingLicenseProvider.RunCountTrial.Current.RunCount += 1;
                        }
                        this.RunCount += 1;
                        // The same rule as in RunCountTrial: with ValidateSignature set, the
                        // action runs only when RunCount equals RunLimit; otherwise it runs on the
                        // first tick past the limit.
                        if ((this.settings.ValidateSignature && this.RunLimit == this.RunCount) || (!this.settings.ValidateSignature && this.RunCount > 0))
                        {
                            try
                            {
                                LicenseRuntime.SharedLicense.GetInstance().SetStatus(IntelliLock.Licensing.LicenseStatus.EvaluationExpired);
                                if (LicenseRuntime.SharedLicense.GetInstance().GetLocation() == IntelliLock.Licensing.LicenseLocation.HDD)
                                {
                                    LicenseRuntime.SharedLicense.GetInstance().SaveToDisk(LicenseRuntime.SharedLicense.GetInstance().GetLicenseData());
                                }
                                if (LicenseRuntime.SharedLicense.GetInstance().GetLocation() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                                {
                                    LicenseRuntime.SharedLicense.GetInstance().SaveToAssembly(LicenseRuntime.SharedLicense.GetInstance().GetLicenseData());
                                }
                                // A null CheckTimer throws into the outer catch here and skips the
                                // message and the exit.
                                this.CheckTimer.Dispose();
                                // When SendTelemetry is set, the ServerUrl text is the message
                                // template. Its DaysUsedKey, ChannelKey and ReleaseKey
                                // placeholders receive the days used, the trial length and the
                                // days left.
                                if (this.settings.SendTelemetry)
                                {
                                    // Days left is clamped at zero. For example, TrialDays 30 and
                                    // DaysUsed 31 give -1, which becomes 0.
                                    int num2 = this.settings.TrialDays - this.state.DaysUsed;
                                    if (num2 < 0)
                                    {
                                        num2 = 0;
                                    }
                                    string message = this.settings.ServerUrl;
                                    message = message.Replace(DecryptingLicenseProvider.FieldNames.DaysUsedKey, this.state.DaysUsed.ToString());
                                    message = message.Replace(DecryptingLicenseProvider.FieldNames.ChannelKey, this.settings.TrialDays.ToString());
                                    message = message.Replace(DecryptingLicenseProvider.FieldNames.ReleaseKey, num2.ToString());
                                    // The same sequence as in RunCountTrial: the exit timer is
                                    // started and the main window disabled before the message is
                                    // shown.
                                    if (this.settings.AllowVirtualMachine)
                                    {
                                        DecryptingLicenseProvider.ExitTimer.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(new DecryptingLicenseProvider.ExitTimer().OnElapsed), null, 90000, 30000);
                                        try
                                        {
                                            DecryptingLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                        }
                                        catch
                                        {
                                        }
                                    }
                                    DecryptingLicenseProvider.ShowMessage(message);
                                }
                                // Ends the process with exit code 1. The finally block still
                                // releases SharedLockA.
                                if (this.settings.AllowVirtualMachine)
                                {
                                    try
                                    {
                                        DecryptingLicenseProvider.TerminateProcess(DecryptingLicenseProvider.GetCurrentProcess(), 1);
                                    }
                                    catch
                                    {
                                    }
                                    return;
                                }
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(obj);
                }
            }
        }

        /// <summary>
        /// A usage counter. Every tick adds one to state.LicenseCount and persists it, and the
        /// trial expires when the count reaches settings.CacheMinutes. Unlike the other two
        /// checkers, it has no RunCount and no ValidateSignature gate.
        /// </summary>
        private class FirstState
        {
            /// <summary>
            /// The live instance, or null after ReleaseTimer. Neither of the other checkers reads
            /// it in this code.
            /// </summary>
            internal static DecryptingLicenseProvider.FirstState Current;

            internal System.Threading.Timer CheckTimer;

            private DecryptingLicenseProvider.KeyValidator settings;

            private DecryptingLicenseProvider.ISignatureVerifier state;

            private System.Type assemblyType;

            private byte[] keyPartA;

            private byte[] keyPartB;

            /// <summary>
            /// Disposes the timer if one was set and clears Current either way.
            /// </summary>
            public void ReleaseTimer()
            {
                if (this.CheckTimer != null)
                {
                    this.CheckTimer.Dispose();
                }
                Current = null;
            }

            public FirstState(DecryptingLicenseProvider.KeyValidator e, DecryptingLicenseProvider.ISignatureVerifier n, System.Type t, byte[] data, byte[] name)
            {
                Bootstrap.Startup.Initialize();
                this.keyPartA = new byte[0];
                this.keyPartB = new byte[0];
                this.settings = e;
                this.state = n;
                this.assemblyType = t;
                this.keyPartA = data;
                this.keyPartB = name;
            }

            /// <summary>
            /// Every tick counts, with no date or day test first, so the count grows by one per
            /// timer period while the timer runs.
            /// </summary>
            internal void OnTimerTick(object e)
            {
                object obj;
                System.Threading.Monitor.Enter(obj = DecryptingLicenseProvider.SharedLockA);
                try
                {
                    // The counter is raised and pushed to the shared license before the storage
                    // writes, so a failed write still leaves the in-memory count advanced.
                    this.state.LicenseCount += 1;
                    LicenseRuntime.SharedLicense.GetInstance().SetRunsUsed(this.state.LicenseCount);
                    // Persists to the registry as the other checkers do, under its own subkey and
                    // value name taken from the message table.
                    try
                    {
                        string productKey = DecryptingLicenseProvider.FieldNames.ProductIdKey;
                        string regKeyPath = DecryptingLicenseProvider.TextValueD + Localization.Messages.GetString(17580);
                        Microsoft.Win32.RegistryKey registryKey = Microsoft.Win32.Registry.CurrentUser;
                        if (DecryptingLicenseProvider.UseMachineStore())
                        {
                            registryKey = Microsoft.Win32.Registry.LocalMachine;
                        }
                        Microsoft.Win32.RegistryKey registryKey2 = registryKey.OpenSubKey(productKey + regKeyPath, false);
                        if (registryKey2 == null)
                        {
                            registryKey = Microsoft.Win32.Registry.CurrentUser;
                            if (DecryptingLicenseProvider.UseMachineStore())
                            {
                                registryKey = Microsoft.Win32.Registry.LocalMachine;
                            }
                            registryKey2 = registryKey.CreateSubKey(productKey + regKeyPath);
                        }
                        registryKey = Microsoft.Win32.Registry.CurrentUser;
                        if (DecryptingLicenseProvider.UseMachineStore())
                        {
                            registryKey = Microsoft.Win32.Registry.LocalMachine;
                        }
                        registryKey2 = registryKey.OpenSubKey(productKey + regKeyPath, true);
                        if (registryKey2 != null)
                        {
                            registryKey2.SetValue(Localization.Messages.GetString(17586), this.state.Serialize(this.keyPartA, this.keyPartB));
                            registryKey2.Close();
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        if (Localization.Messages.GetLocation(this.assemblyType.Assembly).ToString().Length > 0 && System.IO.File.Exists(Localization.Messages.GetLocation(this.assemblyType.Assembly).ToString()))
                        {
                            DecryptingLicenseProvider.TryComputeHash(System.IO.Path.GetDirectoryName(Localization.Messages.GetLocation(this.assemblyType.Assembly).ToString()), DecryptingLicenseProvider.TextValueC, this.state.Serialize(this.keyPartA, this.keyPartB));
                        }
                    }
                    catch
                    {
                    }
                    try
                    {
                        // The same shared file path the other checkers use, written with UTF-16
                        // little-endian bytes and overwritten on each tick.
                        string path = Environment.GetFolderPath(Environment.SpecialFolder.CommonApplicationData) + DecryptingLicenseProvider.FieldNames.CreatedKey + DecryptingLicenseProvider.TextValueC;
                        System.IO.FileStream output_fs = new System.IO.FileStream(path, System.IO.FileMode.Create, System.IO.FileAccess.ReadWrite);
                        byte[] data = System.Text.Encoding.Unicode.GetBytes(this.state.Serialize(this.keyPartA, this.keyPartB));
                        output_fs.Write(data, 0, data.Length);
                        output_fs.Close();
                    }
                    catch
                    {
                    }
                    // Reached or passed: with CacheMinutes 10, the tenth tick expires. A
                    // CacheMinutes of 0 or less expires on the first tick.
                    if (this.state.LicenseCount >= this.settings.CacheMinutes)
                    {
                        LicenseRuntime.SharedLicense.GetInstance().SetStatus(IntelliLock.Licensing.LicenseStatus.EvaluationExpired);
                        if (LicenseRuntime.SharedLicense.GetInstance().GetLocation() == IntelliLock.Licensing.LicenseLocation.HDD)
                        {
                            LicenseRuntime.SharedLicense.GetInstance().SaveToDisk(LicenseRuntime.SharedLicense.GetInstance().GetLicenseData());
                        }
                        if (LicenseRuntime.SharedLicense.GetInstance().GetLocation() == IntelliLock.Licensing.LicenseLocation.ExternalAssembly)
                        {
                            LicenseRuntime.SharedLicense.GetInstance().SaveToAssembly(LicenseRuntime.SharedLicense.GetInstance().GetLicenseData());
                        }
                        // This call is not inside a try, so a null CheckTimer throws out of
                        // OnTimerTick. The finally block still releases the lock.
                        this.CheckTimer.Dispose();
                        // When AllowSharing is set, LicenseFileName is the message template. Its
                        // ModulesKey, ToolsKey and BuildKey placeholders receive the count used,
                        // the limit and the count left.
                        if (this.settings.AllowSharing)
                        {
                            // The count left is clamped at zero. For example, a limit of 10 and a
                            // count of 12 give -2, which becomes 0.
                            int num = this.settings.CacheMinutes - this.state.LicenseCount;
                            if (num < 0)
                            {
                                num = 0;
                            }
                            string message = this.settings.LicenseFileName;
                            message = message.Replace(DecryptingLicenseProvider.FieldNames.ModulesKey, this.state.LicenseCount.ToString());
                            message = message.Replace(DecryptingLicenseProvider.FieldNames.ToolsKey, this.settings.CacheMinutes.ToString());
                            message = message.Replace(DecryptingLicenseProvider.FieldNames.BuildKey, num.ToString());
                            // As in the other checkers, the exit timer and the disabled main
                            // window come before the message.
                            if (this.settings.AllowVirtualMachine)
                            {
                                DecryptingLicenseProvider.ExitTimer.Timer = new System.Threading.Timer(new System.Threading.TimerCallback(new DecryptingLicenseProvider.ExitTimer().OnElapsed), null, 90000, 30000);
                                try
                                {
                                    DecryptingLicenseProvider.EnableWindow(System.Diagnostics.Process.GetCurrentProcess().MainWindowHandle, false);
                                }
                                catch
                                {
                                }
                            }
                            DecryptingLicenseProvider.ShowMessage(message);
                        }
                        // Unlike the other two checkers, this ending is not followed by a return.
                        // Control simply leaves the if and then the finally block.
                        if (this.settings.AllowVirtualMachine)
                        {
                            try
                            {
                                DecryptingLicenseProvider.TerminateProcess(DecryptingLicenseProvider.GetCurrentProcess(), 1);
                            }
                            catch
                            {
                            }
                        }
                    }
                }
                finally
                {
                    System.Threading.Monitor.Exit(obj);
                }
            }
        }

        /// <summary>
        /// The attribute tells LicenseManager to use DecryptingLicenseProvider when this type is
        /// validated.
        /// </summary>
        [LicenseProvider(typeof(DecryptingLicenseProvider))]
        private class LicenseValidator
        {
            /// <summary>
            /// LicenseManager.Validate throws a LicenseException when the provider grants no valid
            /// license. The type checked is resolved from a token through ChartTypeHandles.
            /// </summary>
            void ValidateLicense()
            {
                LicenseManager.Validate(Type.GetTypeFromHandle(ChartTypeHandles.LicenseTypeHolder.GetTypeHandle(33554459)));
            }

            public LicenseValidator()
            {
                Bootstrap.Startup.Initialize();
            }
        }

        /// <summary>
        /// A License that only carries a key. LicenseManager hands it back from validation.
        /// </summary>
        private class ProtectedLicense : License
        {
            /// <summary>
            /// The licensed object passed in. The shown code stores it but does not read it.
            /// </summary>
            object owner;
            string licenseKey;

            public ProtectedLicense(object instance, string key)
            {
                Bootstrap.Startup.Initialize();
                owner = instance;
                licenseKey = key;
            }
            /// <summary>
            /// Returns the key exactly as given, null included.
            /// </summary>
            public override string LicenseKey
            {
                get
                {
                    return licenseKey;
                }
            }

            /// <summary>
            /// Holds no resources, so there is nothing to release.
            /// </summary>
            public override void Dispose()
            {
            }
        }

        internal partial class RsaVerifier : RSA
        {
            const int blobTypeOne = 1;
            const int blobTypeTwo = 2;
            private static byte[] sharedKeyA;
            private static byte[] sharedKeyB;
            /// <summary>
            /// Set to 256 by the parameterless constructor, or to the bit size divided by 8, so
            /// 2048 gives 256. VerifyData takes the size from the modulus instead.
            /// </summary>
            int keySizeInBytes;
            BigNumber modulus;
            BigNumber exponent;
            BigNumber p;
            BigNumber q;
            BigNumber dp;
            BigNumber dq;
            BigNumber inverseQ;
            BigNumber d;

            public RsaVerifier()
            {
                Bootstrap.Startup.Initialize();
                keySizeInBytes = 256;
            }

            /// <summary>
            /// Integer division: a size that is not a multiple of 8 drops the remainder, so 1020
            /// gives 127.
            /// </summary>
            public RsaVerifier(int size)
            {
                Bootstrap.Startup.Initialize();
                keySizeInBytes = size / 8;
            }

            /// <summary>
            /// Expects an element holding one child element per parameter, each with Base64 text,
            /// as RSA.ToXmlString produces. Parameters that are missing stay null, and a repeated
            /// one keeps its last value.
            /// </summary>
            public override void FromXmlString(string xmlString)
            {
                System.IO.StringReader reader = new System.IO.StringReader(xmlString);
                XmlTextReader xtr = new XmlTextReader(reader);
                // With no resolver, no external DTD or entity is fetched while reading.
                xtr.XmlResolver = null;

                // Every parameter is cleared first, so nothing from an earlier key survives a
                // partial import.
                d = null;
                modulus = exponent = p = q = dp = dq = inverseQ = null;

                while (true)
                {
                    // MoveToContent skips whitespace, comments and processing instructions. The
                    // loop ends when the reader reaches the end of input.
                    XmlNodeType nodeType = xtr.MoveToContent();
                    if (nodeType == XmlNodeType.None)
                    {
                        return;
                    }
                    // The end tag of a parameter element that was just read, or of the outer
                    // element, is consumed here.
                    if (nodeType == XmlNodeType.EndElement)
                    {
                        xtr.ReadEndElement();
                        continue;
                    }
                    // Content such as loose text outside a known element stops the import with an
                    // ArgumentException.
                    if (nodeType != XmlNodeType.Element)
                    {
                        throw new ArgumentException();
                    }

                    // Compared by exact, case-sensitive match against the element names taken from
                    // the message table, one per parameter.
                    string name = xtr.Name;

                    if (TryReadParameter(xtr, name, Localization.Messages.GetString(17592), ref modulus))
                    {
                        continue;
                    }

                    if (TryReadParameter(xtr, name, Localization.Messages.GetString(17610), ref exponent))
                    {
                        continue;
                    }

                    if (TryReadParameter(xtr, name, Localization.Messages.GetString(17630), ref p))
                    {
                        continue;
                    }

                    if (TryReadParameter(xtr, name, Localization.Messages.GetString(17636), ref q))
                    {
                        continue;
                    }

                    if (TryReadParameter(xtr, name, Localization.Messages.GetString(17642), ref dp))
                    {
                        continue;
                    }

                    if (TryReadParameter(xtr, name, Localization.Messages.GetString(17650), ref dq))
                    {
                        continue;
                    }

                    if (TryReadParameter(xtr, name, Localization.Messages.GetString(17658), ref inverseQ))
                    {
                        continue;
                    }

                    if (TryReadParameter(xtr, name, Localization.Messages.GetString(17678), ref d))
                    {
                        continue;
                    }

                    // For the outer element, or any unknown one, ReadString reads only text up to
                    // the next markup. That leaves the reader on the first child, so the loop
                    // steps into nested elements instead of skipping them.
                    xtr.ReadString();
                }
            }

            /// <summary>
            /// Reads the element's Base64 text into value when name is the parameter's element
            /// name. Otherwise nothing is read and false is returned.
            /// </summary>
            bool TryReadParameter(XmlTextReader xtr, string name, string parameterName, ref BigNumber value)
            {
                if (name != parameterName)
                {
                    return false;
                }
                // A bad Base64 text throws a FormatException out of FromXmlString, and the fields
                // already read stay set.
                value = new BigNumber(Convert.FromBase64String(xtr.ReadString()));
                return true;
            }

            /// <summary>
            /// The PKCS#1 v1.5 check: signature^exponent mod modulus must be 00 01, at least eight
            /// FF bytes, 00, then the DigestInfo of hash over data. Anything else, a missing key or
            /// hash, or a hash without a known OID gives false.
            /// </summary>
            internal bool VerifyData(byte[] data, HashAlgorithm hash, byte[] signature)
            {
                if (modulus == null || exponent == null || hash == null || data == null || signature == null)
                {
                    return false;
                }
                // The OID comes from the hash object's class name. A class that CryptoConfig
                // cannot map gives null and makes the check fail.
                string oid = CryptoConfig.MapNameToOID(hash.GetType().FullName);
                // The size is the modulus in bytes without leading zeros, so a 2048-bit modulus
                // gives 256. The signature must be exactly that long, without a leading byte
                // dropped or added.
                int size = modulus.GetBytes(0).Length;
                if (oid == null || signature.Length != size)
                {
                    return false;
                }
                BigNumber s = new BigNumber(signature);
                // A value at or above the modulus cannot be a valid signature and is refused
                // before exponentiation.
                if (s.CompareTo(modulus) >= 0)
                {
                    return false;
                }

                // DigestInfo is SEQUENCE { SEQUENCE { OID, NULL }, OCTET STRING digest }.
                byte[] oidBytes = CryptoConfig.EncodeOID(oid);
                byte[] digest = hash.ComputeHash(data);
                // EncodeOID already includes the 06 tag and length. The 8 extra bytes are two
                // sequence headers, the 05 00 null and the 04 digest header. For SHA-256, that is
                // 11 + 32 + 8 = 51 bytes.
                byte[] digestInfo = new byte[oidBytes.Length + digest.Length + 8];
                digestInfo[0] = 0x30;
                // The lengths are single bytes, short-form DER, so they hold only while the
                // contents are under 128 bytes. For SHA-256 the outer length is 49 and the inner
                // one 13.
                digestInfo[1] = (byte)(digestInfo.Length - 2);
                digestInfo[2] = 0x30;
                digestInfo[3] = (byte)(oidBytes.Length + 2);
                Buffer.BlockCopy(oidBytes, 0, digestInfo, 4, oidBytes.Length);
                // The null's length byte at oidBytes.Length + 5 is left at its default of 0.
                digestInfo[oidBytes.Length + 4] = 0x05;
                digestInfo[oidBytes.Length + 6] = 0x04;
                digestInfo[oidBytes.Length + 7] = (byte)digest.Length;
                Buffer.BlockCopy(digest, 0, digestInfo, oidBytes.Length + 8, digest.Length);
                // Eleven bytes are needed for 00 01, the minimum eight FF bytes and the 00
                // separator. With 51 bytes of DigestInfo, the modulus must be at least 62 bytes.
                if (size < digestInfo.Length + 11)
                {
                    return false;
                }

                // Index 0 stays 00. For a 256-byte modulus and 51-byte DigestInfo, the FF bytes
                // fill indices 2 to 203, index 204 stays the 00 separator, and the DigestInfo
                // takes 205 to 255.
                byte[] expected = new byte[size];
                expected[1] = 0x01;
                for (int i = 2; i < size - digestInfo.Length - 1; i++)
                {
                    expected[i] = 0xFF;
                }
                Buffer.BlockCopy(digestInfo, 0, expected, size - digestInfo.Length, digestInfo.Length);

                // Every byte is compared, so the time taken does not show where a mismatch is.
                byte[] actual = s.ModPow(exponent, modulus).GetBytes(size);
                int difference = 0;
                for (int i = 0; i < size; i++)
                {
                    difference |= actual[i] ^ expected[i];
                }
                return difference == 0;
            }

            /// <summary>
            /// The private parameters are given only when asked for; a parameter not loaded gives
            /// null.
            /// </summary>
            public override RSAParameters ExportParameters(bool includePrivateParameters)
            {
                RSAParameters parameters = new RSAParameters();
                // GetBytes(0) drops leading zero bytes, so an array imported with a leading zero
                // comes back one byte shorter.
                parameters.Modulus = modulus?.GetBytes(0);
                parameters.Exponent = exponent?.GetBytes(0);
                if (includePrivateParameters)
                {
                    parameters.P = p?.GetBytes(0);
                    parameters.Q = q?.GetBytes(0);
                    parameters.DP = dp?.GetBytes(0);
                    parameters.DQ = dq?.GetBytes(0);
                    parameters.InverseQ = inverseQ?.GetBytes(0);
                    parameters.D = d?.GetBytes(0);
                }
                return parameters;
            }

            /// <summary>
            /// As in FromXmlString, every parameter is replaced, and a null array leaves it unset.
            /// </summary>
            public override void ImportParameters(RSAParameters parameters)
            {
                modulus = parameters.Modulus == null ? null : new BigNumber(parameters.Modulus);
                exponent = parameters.Exponent == null ? null : new BigNumber(parameters.Exponent);
                p = parameters.P == null ? null : new BigNumber(parameters.P);
                q = parameters.Q == null ? null : new BigNumber(parameters.Q);
                dp = parameters.DP == null ? null : new BigNumber(parameters.DP);
                dq = parameters.DQ == null ? null : new BigNumber(parameters.DQ);
                inverseQ = parameters.InverseQ == null ? null : new BigNumber(parameters.InverseQ);
                d = parameters.D == null ? null : new BigNumber(parameters.D);
            }

            /// <summary>
            /// An unsigned integer read from big-endian bytes; BigInteger does the arithmetic.
            /// </summary>
            internal class BigNumber
            {
                /// <summary>
                /// Never negative: the constructor adds a zero top byte, and ModPow of non-negative
                /// values with a positive modulus stays non-negative.
                /// </summary>
                private System.Numerics.BigInteger value;

                /// <summary>
                /// BigInteger reads little-endian two's complement, so the bytes are reversed and a
                /// zero byte is put on top to keep the value unsigned.
                /// </summary>
                internal BigNumber(byte[] bigEndian)
                {
                    // One extra byte is left at zero as the most significant byte. For example, {
                    // 0x80 } becomes { 0x80, 0x00 }, which reads as 128 and not -128. An empty
                    // input reads as 0.
                    byte[] littleEndian = new byte[bigEndian.Length + 1];
                    for (int i = 0; i < bigEndian.Length; i++)
                    {
                        littleEndian[i] = bigEndian[bigEndian.Length - 1 - i];
                    }
                    value = new System.Numerics.BigInteger(littleEndian);
                }

                private BigNumber(System.Numerics.BigInteger number)
                {
                    value = number;
                }

                /// <summary>
                /// BigInteger.ModPow throws DivideByZeroException for a zero modulus.
                /// </summary>
                internal BigNumber ModPow(BigNumber power, BigNumber modulus)
                {
                    return new BigNumber(System.Numerics.BigInteger.ModPow(value, power.value, modulus.value));
                }

                internal int CompareTo(BigNumber other)
                {
                    return value.CompareTo(other.value);
                }

                /// <summary>
                /// The big-endian bytes without leading zeros, padded with zeros at the front to
                /// length when they are shorter. 0 gives no bytes.
                /// </summary>
                internal byte[] GetBytes(int length)
                {
                    // ToByteArray may end with a 0x00 sign byte, for example 128 gives { 0x80,
                    // 0x00 }. The loop below trims it and any other high zero bytes.
                    byte[] littleEndian = value.ToByteArray();
                    int count = littleEndian.Length;
                    while (count > 0 && littleEndian[count - 1] == 0)
                    {
                        count--;
                    }
                    // The length is only a minimum, and longer values are not cut. For example,
                    // 128 with length 4 gives { 00, 00, 00, 80 }.
                    byte[] bigEndian = new byte[Math.Max(count, length)];
                    for (int i = 0; i < count; i++)
                    {
                        bigEndian[bigEndian.Length - 1 - i] = littleEndian[i];
                    }
                    return bigEndian;
                }
            }
        }
    }
}
#pragma warning restore 1591
