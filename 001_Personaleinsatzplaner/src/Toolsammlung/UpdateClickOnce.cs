using System;
using System.Deployment.Application;

namespace Personaleinsatzplaner.Toolsammlung
{
    /// <summary>
    /// Program updates for an installation made through ClickOnce. A program that was installed
    /// otherwise (no activation context) has nothing to update here.
    /// </summary>
    public static class UpdateClickOnce
    {
        internal static bool IstClickOnceInstallation => AppDomain.CurrentDomain.ActivationContext != null;

        /// <summary>Newer databases are served from the update channel the installation came from.</summary>
        public static void UpdateNetworkDeployedToEllemexUpdateKanal(bool sofortInstallieren)
        {
            if (IstClickOnceInstallation && sofortInstallieren)
                InstallUpdateSync();
        }

        /// <summary>Checks the installation's update location and installs a newer version.</summary>
        public static void InstallUpdateSync()
        {
            if (!IstClickOnceInstallation)
                return;
            ApplicationDeployment deployment = ApplicationDeployment.CurrentDeployment;
            if (deployment.CheckForUpdate())
                deployment.Update();
        }
    }

    /// <summary>The update path for ClickOnce clients whose own update check does not run.</summary>
    public static class UpdateClickOnceWorkaround
    {
        public static bool ClientIsSuitableForWorkaround() => UpdateClickOnce.IstClickOnceInstallation;

        public static void RunUpdate() => UpdateClickOnce.InstallUpdateSync();
    }
}
