namespace CommonCL
{
    /// <summary>
    /// The EMV tags printed on a chip-card receipt.
    /// </summary>
    public class EMVReceiptData
    {
        public string tag5F2A, tag5F34, tag82, tag95, tag9A, tag9C, tag9F02, tag9F03, tag9F07, tag9F0D,
            tag9F0E, tag9F0F, tag9F10, tag9F12, tag9F1A, tag9F26, tag9F27, tag9F34, tag9F36, tag9F37;
    }
}
