using System.Net.NetworkInformation;

namespace Braranex.SDK.SystemInformations
{
    /// <summary>
    /// Classe per ritornare informazioni sui componenti harware del pc
    /// </summary>
    /// <remarks>
    /// Revision 
    ///     16/05/2013 inizio stesura
    /// </remarks>
    public static class Machine
    {
        /// <summary>
        /// Metodo per recuperare l'indirizzo mac della macchina
        /// </summary>
        /// <returns></returns>
        public static string GetMACAddress()
        {
            NetworkInterface[] interfaces = NetworkInterface.GetAllNetworkInterfaces();

            string sMacAddress = string.Empty;

            foreach (NetworkInterface adapter in interfaces)
            {
                if (sMacAddress == string.Empty)// only return MAC Address from first card
                {
                    sMacAddress = adapter.GetPhysicalAddress().ToString();
                }
            }

            return sMacAddress;
        }
    }
}
