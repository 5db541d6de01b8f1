using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using Gardalor.PluginsLicensing;
using AutoVPRSPlugin;
using PlateRecognition.Server.Calvara.Licensing;

namespace AutoVprPlugin.Countries
{
    internal class TrialLicenseActivator
    {
        private readonly Dictionary<PlateRecognitionLicenseType, string> installerPaths;

        public TrialLicenseActivator(string projectPath)
        {
            installerPaths = new Dictionary<PlateRecognitionLicenseType, string>();
            // The path to files for activating the trial license
            string trial_4lo = Path.Combine(projectPath, "trial", "SDK_4lo_60d_WORLD_7.81.exe");
            // Only the two trial types are mapped, and any other license type makes Activate
            // throw.
            installerPaths.Add(PlateRecognitionLicenseType.FourLowTrial, trial_4lo);
            string trial_4hi = Path.Combine(projectPath, "trial", "SDK_4hi_60d_WORLD_7.81.exe");
            installerPaths.Add(PlateRecognitionLicenseType.FourTrial, trial_4hi);
        }

        public void Activate(PlateRecognitionLicenseType licenseTypeId)
        {
            string valueOrDefault;
            if (!installerPaths.TryGetValue(licenseTypeId, out valueOrDefault))
                throw new TrialCalvaraLicenseActivationException(
                    string.Format("Unable to activate trial license because installer path not registered for type {0}",
                        licenseTypeId));

            // The installer runs synchronously, so the caller blocks for up to 60 seconds.
            RunActivationProcess(valueOrDefault);
        }

        private static void RunActivationProcess(string activationProcessFullPath)
        {
            using (var activationProcess = new Process())
            {
                // Shell execute is off so the installer starts as a plain process with no window.
                // The path must point to the executable itself.
                activationProcess.StartInfo.UseShellExecute = false;
                activationProcess.EnableRaisingEvents = false;
                activationProcess.StartInfo.CreateNoWindow = true;
                activationProcess.StartInfo.FileName = activationProcessFullPath;
                // The installer is run with these switches so that it needs no user interaction.
                activationProcess.StartInfo.Arguments = "-i -fi -fss -nomsg";

                activationProcess.Start();

                const int waitForExitTimeoutMs = 60000;
                // When the timeout passes, the installer is left running and an exception is
                // raised.
                bool hasExited = activationProcess.WaitForExit(waitForExitTimeoutMs);

                if (hasExited == false)
                {
                    throw new TrialCalvaraLicenseActivationException(
                        "Failed to wait for license activation process to complete");
                }

                // Any nonzero exit code counts as a failed activation.
                if (activationProcess.ExitCode != 0)
                {
                    throw new TrialCalvaraLicenseActivationException(
                        string.Format("Trial activation process was exited with code: {0}", activationProcess.ExitCode));
                }
            }
        }
    }
}
