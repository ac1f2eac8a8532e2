/*
 * Plain property bag of one settable string and two settable flags.
 */
namespace CommonCL
{
    public class SEDGPSettings
    {
        public string UpdateToken { get; set; }

        public bool DisableAutoUpdate { get; set; }

        public bool LastUpdateSkipped { get; set; }

    }
}
