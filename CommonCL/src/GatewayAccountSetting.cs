/*
 * Plain holder for one gateway's ID and key and its default flag.
 */
namespace CommonCL
{
    public class GatewayAccountSetting
    {
        public string GatewayID { get; set; }

        public string GatewayKey { get; set; }

        public bool IsDefault { get; set; }
    }
}
