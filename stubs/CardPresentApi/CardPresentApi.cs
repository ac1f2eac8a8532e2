// Stand-in for the vendor's EMV card-present SDK (SPS.CardPresent.API): only the types and
// members the project names. The real SDK talks to an EMV terminal; this one holds no device.

namespace SPS.CardPresent.API
{
    /// <summary>
    /// Stands in for the SDK's EMV service; the project only checks whether one is assigned.
    /// </summary>
    public class CardPresentService
    {
    }

    /// <summary>
    /// Stands in for the SDK's tag dictionary of a terminal's answer.
    /// </summary>
    public interface IApiDictionary
    {
        string Get(string tagId);
    }
}
