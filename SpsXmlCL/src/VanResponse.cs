namespace SpsXmlCL.VAN.VanResponse_v1
{
    /// <summary>
    /// The payment gateway's ("VAN") answer to a VanRequest_v1.
    /// </summary>
    public class VanResponse_v1
    {
        /// <summary>
        /// Answer to a registration: the module's access token and its features.
        /// </summary>
        public string AccessToken { get; set; }
        public CytaNixModuleFeeatureType[] ModuleFeatures { get; set; }
    }

    public class ApplicationProfileResposeType
    {
        public ApplicationType Application { get; set; }
    }

    public class ApplicationType
    {
        public string ApplicationID { get; set; }
    }

    public class CytaNixModuleFeeatureType
    {
        public int FeatureID { get; set; }
        public bool Active { get; set; }
    }
}
