using System;
using System.Deployment.Application;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Personaleinsatzplaner.Forms
{
    /// <summary>
    /// Info-Fenster: Programmversion, Datenbank, angemeldeter Benutzer und System.
    /// </summary>
    public static class AboutPersonaleinsatzplaner
    {
        public static void anzeigen()
        {
            string version = DeploymentVersion() ?? typeof(AboutPersonaleinsatzplaner).Assembly.GetName().Version.ToString();
            MessageBox.Show(Program.Hauptfenster,
                $"{Application.ProductName}\n\nVersion: {version}\n" +
                $"Datenbank: {Program.Stamm?.DBName}\n" +
                $"Angemeldet: {Program.BenutzerAktuell?.Mitarbeiter?.VornameNachname}\n" +
                $"System: {Environment.OSVersion}, .NET {Environment.Version}, {(Environment.Is64BitProcess ? 64 : 32)} Bit",
                "Info", MessageBoxButtons.OK, MessageBoxIcon.Information);
        }

        /// <summary>
        /// ClickOnce version; null when the program was not installed through ClickOnce or the runtime
        /// has no ClickOnce (Mono lacks ApplicationDeployment).
        /// </summary>
        internal static string DeploymentVersion() =>
            Toolsammlung.UpdateClickOnce.IstClickOnceInstallation ? NetworkDeploymentVersion() : null;

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string NetworkDeploymentVersion() =>
            ApplicationDeployment.IsNetworkDeployed ? ApplicationDeployment.CurrentDeployment.CurrentVersion.ToString() : null;
    }
}
