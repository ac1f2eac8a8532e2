/*
 * A plain property bag: three settable strings plus a settable enabled flag.
 */
using System.Net.Sockets;

namespace CommonCL
{
    public class DataExtensionSetting
    {
        public string Id { get; set; }
        
        public string Path { get; set; }

        public string Settings { get; set; }
        
        public bool Enabled { get; set; }

    }
}
