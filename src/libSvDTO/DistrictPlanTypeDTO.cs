namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One kind of district plan and how many districts it has.
    /// </summary>
    public class DistrictPlanTypeDTO
    {
        public string districtPlanTypeID { get; set; }
        public string districtCategory { get; set; }
        public string displayName { get; set; }
        public string description { get; set; }
        public int districtCount { get; set; }
    }
}
