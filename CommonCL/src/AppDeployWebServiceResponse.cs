/*
 * Serializable data contract that holds version numbers as plain strings, so nothing here parses
 * or compares them; each field is sent or read under its own member name.
 */
using System.Runtime.Serialization;

namespace CommonCL
{
    [DataContract]
    public class AppDeployWebServiceResponse
    {
        [DataMember]
        public string MinimumAppDeployVersion;
        [DataMember]
        public string CurrentAppDeployVersion;
        [DataMember]
        public string MinimumVersion;
        [DataMember]
        public string CurrentVersion;
        [DataMember]
        public string RequestedVersion;
        //The date falling on midnight UTC at the end of which the previous app version should no longer be supported
        [DataMember]
        public string MinimumVersionLastDateToInstall;
    }
}
