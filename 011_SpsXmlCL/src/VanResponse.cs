namespace SpsXmlCL.VAN.VanResponse_v1
{
    /// <summary>
    /// The payment gateway's ("VAN") answer to a VanRequest_v1.
    /// </summary>
    public class VanResponse_v1
    {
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
