namespace FENNELIN.RegionToBlockUogIDs
{
    /// <summary>
    /// A region's census block ID in the FENNELIN model.
    /// </summary>
    public class RegionToBlockUogIDsModel
    {
        public int BlockUogID { get; set; }
    }
}
