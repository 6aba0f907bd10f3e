/*
 * Exercises the licence provider behind TAChartUserControl through LicenseManager.Validate, the
 * status held by SharedLicense and, by reflection, private nested types of
 * DecryptingLicenseProvider. That status lives for the whole process, so tests that change it
 * first call Validate, save the status, and restore it in finally. The last test checks the RSA
 * verifier alone, with a fresh key pair.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Security.Cryptography;
using System.Text;
using System.Threading;
using IntelliLock.Licensing;
using LicenseRuntime;
using Licensing;
using Xunit;

namespace TAUserChartControl.Tests
{
    /// <summary>
    /// The licence provider grants the control during an evaluation and refuses it once expired.
    /// </summary>
    public class LicensingTests
    {
        /// <summary>
        /// Covers both public and non-public instance members, since the nested types' fields and
        /// methods are read and set by reflection.
        /// </summary>
        private const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;

        [Fact]
        public void ControlIsGrantedOnANewEvaluation()
        {
            // A control is created and disposed first, so the status read next is whatever its
            // creation left.
            using (new TAChartUserControl())
            {
            }

            Assert.Equal(LicenseStatus.EvaluationMode, SharedLicense.GetInstance().GetStatus());
            // Validate throws LicenseException when no licence is granted, so returning normally
            // is the pass.
            LicenseManager.Validate(typeof(TAChartUserControl));
        }

        [Fact]
        public void ControlIsRefusedOnceTheEvaluationHasExpired()
        {
            // The first call sets the licence up, so the status set below is not replaced.
            LicenseManager.Validate(typeof(TAChartUserControl));
            LicenseStatus before = SharedLicense.GetInstance().GetStatus();
            try
            {
                SharedLicense.GetInstance().SetStatus(LicenseStatus.EvaluationExpired);

                Assert.Throws<LicenseException>(() => LicenseManager.Validate(typeof(TAChartUserControl)));
                // The provider also grants nothing directly: with allowExceptions false,
                // GetLicense returns null instead of throwing.
                Assert.Null(new DecryptingLicenseProvider().GetLicense(null, typeof(TAChartUserControl), null, false));
            }
            finally
            {
                // Restores the saved status so later tests in this process see the licence as it
                // was.
                SharedLicense.GetInstance().SetStatus(before);
            }
        }

        [Fact]
        public void DayTrialTickPastTheTrialDaysExpiresTheEvaluation()
        {
            LicenseManager.Validate(typeof(TAChartUserControl));
            LicenseStatus before = SharedLicense.GetInstance().GetStatus();
            // Both nested types are private, so they are found by reflection, and passing true to
            // Activator allows their non-public constructors.
            Type settingsType = typeof(DecryptingLicenseProvider).GetNestedType("KeyValidator", BindingFlags.NonPublic);
            Type trialType = typeof(DecryptingLicenseProvider).GetNestedType("DayCountTrial", BindingFlags.NonPublic);
            object settings = Activator.CreateInstance(settingsType, true);
            // Without the notice and the termination the tick only expires the evaluation.
            settingsType.GetField("SendTelemetry", Members).SetValue(settings, false);
            settingsType.GetField("AllowVirtualMachine", Members).SetValue(settings, false);
            var record = new DecryptingLicenseProvider.ISignatureVerifier();
            // Sets DaysUsed one past the trial length read from the settings, for example 31 if
            // TrialDays is 30, so the tick finds the trial used up.
            record.DaysUsed = (int)settingsType.GetField("TrialDays", Members).GetValue(settings) + 1;
            object trial = Activator.CreateInstance(trialType, Members, null, new object[] { settings, record, typeof(TAChartUserControl), DecryptingLicenseProvider.ReadBuffer, DecryptingLicenseProvider.WriteBuffer }, null);
            trialType.GetField("RunLimit", Members).SetValue(trial, 1);
            // A timer whose due time and period are both Timeout.Infinite never fires, so the only
            // tick is the one invoked below.
            trialType.GetField("CheckTimer", Members).SetValue(trial, new Timer(_ => { }, null, Timeout.Infinite, Timeout.Infinite));
            try
            {
                // OnTimerTick is called directly with a null state, as a timer callback would call
                // it.
                trialType.GetMethod("OnTimerTick", Members).Invoke(trial, new object[] { null });

                Assert.Equal(LicenseStatus.EvaluationExpired, SharedLicense.GetInstance().GetStatus());
            }
            finally
            {
                SharedLicense.GetInstance().SetStatus(before);
            }
        }

        [Fact]
        public void RsaVerifierAcceptsOnlyAGenuineSignature()
        {
            byte[] data = Encoding.UTF8.GetBytes("licence content");
            using (var rsa = new RSACryptoServiceProvider(1024))
            {
                // The data is signed with the private key of the pair, while the verifier receives
                // only the public part.
                byte[] signature = rsa.SignData(data, SHA256.Create());
                var verifier = new DecryptingLicenseProvider.RsaVerifier();
                // FromXmlString matches the element names of the hidden strings, which are empty
                // in this build, so the public key is imported directly.
                verifier.ImportParameters(rsa.ExportParameters(false));

                Assert.True(verifier.VerifyData(data, SHA256.Create(), signature));
                // Flipping the lowest bit of the first byte changes the data, so the same
                // signature must now fail.
                data[0] ^= 1;
                Assert.False(verifier.VerifyData(data, SHA256.Create(), signature));
            }
        }
    }
}
