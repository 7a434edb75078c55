/*
 * Copies the current row into a DistrictPlanTypeDTO: DistrictCount is unboxed as an int, while
 * DistrictPlanTypeID and the other columns are taken as text, so an ID column of any type is
 * accepted.
 */
using PelvoZa.libSvDTO;
using System.Data;

namespace PelvoZa.DataAccess.Extensions
{
    public static class DistrictPlanTypeDTODataContract
    {
        public static DistrictPlanTypeDTO DataContract(IDataReader rdr)
        {
            DistrictPlanTypeDTO item = new DistrictPlanTypeDTO
            {
                districtCategory = rdr["DistrictCategory"].ToString(),
                displayName = rdr["DisplayName"].ToString(),
                description = rdr["Description"].ToString(),
                districtCount = (int)rdr["DistrictCount"],
                districtPlanTypeID = rdr["DistrictPlanTypeID"].ToString()
            };
            return item;
        }
    }

}
