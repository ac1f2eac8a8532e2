/*
 * Holds one name and value pair as two settable strings.
 */
namespace CommonCL
{
    public class NameValue
    { 
        public string Name { get; set; }
        public string Value { get; set; }
    }
}
