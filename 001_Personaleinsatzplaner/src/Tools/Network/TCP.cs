using System;
using System.Linq;
using System.Net;
using System.Net.NetworkInformation;
using System.Net.Sockets;
using System.Text;

namespace Tools.Network
{
    public static class TCP
    {
        /// <summary>
        /// IPv4 address of the first active network interface other than loopback; 127.0.0.1 if
        /// there is none.
        /// </summary>
        public static string GetIP()
        {
            var adresse = NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => x.OperationalStatus == OperationalStatus.Up && x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .SelectMany(x => x.GetIPProperties().UnicastAddresses)
                .Select(x => x.Address)
                .FirstOrDefault(x => x.AddressFamily == AddressFamily.InterNetwork && !IPAddress.IsLoopback(x));
            return (adresse ?? IPAddress.Loopback).ToString();
        }

        /// <summary>
        /// Opens a TCP connection to port 443 of each host. Returns one line per host that could
        /// not be reached, so an empty result means all were reached.
        /// </summary>
        public static string CheckInternetConnection(string[] hosts)
        {
            var fehler = new StringBuilder();
            foreach (var host in hosts)
            {
                try
                {
                    using (var client = new TcpClient())
                        if (!client.ConnectAsync(host, 443).Wait(TimeSpan.FromSeconds(5)))
                            fehler.AppendLine($"{host}: keine Antwort innerhalb von 5 Sekunden");
                }
                catch (Exception e)
                {
                    fehler.AppendLine($"{host}: {e.GetBaseException().Message}");
                }
            }
            return fehler.ToString();
        }
    }
}
