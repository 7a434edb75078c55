namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// The dictionary ID of a data part's denominator.
    /// </summary>
    public class DataDictionaryDenominatorDTO
    {
        public int denominatorDictionaryID { get; set; }
    }
}
