namespace LORROTIX.Pcdmis.Dimensions.ENUMS
{
    /// <summary>
    /// The kind of dimension command a <see cref="DimensionBase"/> reads its rows from.
    /// </summary>
    public enum DimensionType
    {
        None,
        Size,
        GeoTol,
        TempGage,
        CaliperGage,
        KeyIn,
        Legacy,
        ThicknessGage
    }

    /// <summary>
    /// Tolerance zone of a feature control frame segment (FCF_TOL_ZONE_TYPE toggle).
    /// </summary>
    public enum EnumTolZoneType
    {
        Width = 0,
        Diameter = 1,
        Spherical = 2
    }

    /// <summary>
    /// Output of a dimension (OUTPUT_TYPE toggle).
    /// </summary>
    public enum EnumOUTPUTType : byte
    {
        STATS = 0,
        REPORT = 1,
        BOTH = 2,
        NONE = 3
    }

    /// <summary>
    /// Characteristic of a feature control frame segment (SEGMENT_TYPE field).
    /// </summary>
    public enum EnumGEOTOLType
    {
        POSITION = 0,
        PROFILE_SURFACE = 1,
        PROFILE_LINE = 2,
        FLATNESS = 3,
        STRAIGHTNESS = 4,
        ROUNDNESS = 5,
        CYLINDRICITY = 6,
        ANGULARITY = 7,
        PERPENDICULARITY = 8,
        PARALLELISM = 9,
        CIRCULAR_RUNOUT = 10,
        TOTAL_RUNOUT = 11,
        CONCENTRICITY = 12,
        SYMMETRY = 13,
        COAXIALITY = 14
    }

    /// <summary>
    /// Unit of a dimension (UNIT_TYPE toggle).
    /// </summary>
    public enum EnumUNITType
    {
        INCH = 0,
        MM = 1
    }
}
