/*
 * A plain data holder with public setters and no checks, so every field stays zero, null or false
 * until something fills it.
 */
namespace PelvoZa.libSvDTO
{
    /// <summary>
    /// One map layer with its drawing defaults and the flags that say how the service uses it.
    /// </summary>
    public class LayerDTO
    {
        /// <summary>
        /// The example program prints this ID and passes it to
        /// DAL_Global.GetRegionTableNameFromLayerID to get the layer's region table name.
        /// </summary>
        public int layerid { get; set; }
        public string prefix { get; set; }
        public string layername { get; set; }
        public string layerabbr { get; set; }
        public string source { get; set; }
        public string layerYear { get; set; }
        public int totalshapes { get; set; }
        public int zoommax { get; set; }
        public int zoommin { get; set; }
        /// <summary>
        /// Both colors and the year are held as text, so nothing here checks their format.
        /// </summary>
        public string defaultstrokecolor { get; set; }
        public string defaultfillcolor { get; set; }
        public bool isConfigLayer { get; set; }
        public bool isGraphLayer { get; set; }
        public bool isFindLayer { get; set; }
        public bool isStoreInMemory { get; set; }
        public bool isBuildLayer { get; set; }
        public bool isDisplayLayer { get; set; }
        public int districtBuildIndex { get; set; }
        public int displayOrder { get; set; }
        public int displayDictionaryID { get; set; }
    }
}
