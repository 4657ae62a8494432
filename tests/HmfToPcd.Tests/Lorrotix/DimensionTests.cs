/*
 * Builds DimensionBase from one-line routine commands and compares the rows it produces, each
 * printed by Row as type, id, axis, unit, output mode and numbers. The cases cover ASME and ISO
 * size, feature control frames, caliper gages, keyed-in and legacy dimensions, gages that read the
 * commands after them, and commands that give no rows. Rows opens a routine and builds from its
 * first command.
 */
using LORROTIX.Pcdmis.Dimensions;
using LORROTIX.Pcdmis.Dimensions.ENUMS;
using LORROTIX.Pcdmis.Dimensions.Interfaces;

namespace HmfToPcd.Tests.Lorrotix;

public class DimensionTests
{
    private const string Asme = "COMMAND/Type=ASME_SIZE_COMMAND; ID=SIZE1; DisplayID=SIZE1; Marked=1; GetUniqueID=12,34; DimensionCommand.Units=MM; DimensionCommand.OutputMode=DIM_OUTPUT_BOTH; DimensionCommand.Feat1=CYL1; " +
        "GetText(NOMINAL,1)=10; GetText(UPPER_TOLERANCE,1)=0.05; GetText(LOWER_TOLERANCE,1)=0.02; GetText(DIM_MEASURED,1)=10.01; GetText(NOMINAL,2)=10; GetText(LOWER_TOLERANCE,2)=-0.03; GetText(MODIFIER_LIST,2)=LS";

    /// <summary>
    /// Of the measurement types GG, __ and CC, the __ entry is left out and the rest joined, giving
    /// axis "GG CC". The deviation sits at index 1 and the nominal at index 2, and with no
    /// OutputMode set the rows show STATS.
    /// </summary>
    private static string Iso(int mode) => $"COMMAND/Type=ISO_SIZE_COMMAND; ID=ISO1; DimensionCommand.Units=INCH; get_GetToggleValue(MODE_TYPE,0)={mode}; " +
        "get_GetDataTypeCount(MEASUREMENT_TYPE)=3; GetText(MEASUREMENT_TYPE,1)=GG; GetText(MEASUREMENT_TYPE,2)=__; GetText(MEASUREMENT_TYPE,3)=CC; GetText(DIM_DEVIATION,1)=0.004; GetText(NOMINAL,2)=4";

    /// <summary>
    /// Each report label holds one line per axis separated by \n, so axis "TP\nX" with nominals
    /// "0\n10" yields a TP row and an X row. The size data give two rows, with nominals 8 and 8.1.
    /// SizeMinusTol 0.05 is negated to -0.05, and MODIFIER_LIST names the size rows' features CIR1
    /// and CIR1-LS.
    /// </summary>
    private const string Geotol = "COMMAND/ID=FCF1; IsDimension=1; IsToleranceCommand=1; Marked=1; get_GetToggleValue(UNIT_TYPE,0)=1; DimensionCommand.OutputMode=DIM_OUTPUT_REPORT; " +
        "ToleranceCommand.ID=FCF1; ToleranceCommand.ReportUnits=MM; ToleranceCommand.SpecificationString=POS 0.2 A B; ToleranceCommand.SegmentCount=1; ToleranceCommand.FeatureCount=2; ToleranceCommand.SizeCount=1; " +
        "get_GetFieldValueEx(USE_SIZE,1,SIZE)=1; GetTextEx(MODIFIER_LIST,0,SIZE)=LIST; GetTextEx(MODIFIER_LIST,1,SIZE)=CIR1; GetTextEx(MODIFIER_LIST,2,SIZE)=CIR1-LS; " +
        "ToleranceCommand.SizeNominal(1)=8; ToleranceCommand.SizeMinusTol(1)=0.05; ToleranceCommand.SizeNominal(2)=8.1; " +
        "GetTextEx(TP_MODIFIER,1,SEG=1)=MMC; get_GetFieldValueEx(SEGMENT_TYPE,1,SEG=1)=0; ToleranceCommand.SegmentCallout(1)=POS; GetTextEx(DATUM_ID,1,SEG=1)=A; GetTextEx(DATUM_ID,2,SEG=1)=B; " +
        "GetTextEx(REPORT_LABEL_AXIS,1,SEG=1)=TP\\nX; GetTextEx(REPORT_LABEL_NOMINAL,1,SEG=1)=0\\n10; GetTextEx(REPORT_LABEL_MEAS,1,SEG=1)=0.1\\n10.05; GetTextEx(REPORT_LABEL_DEV,1,SEG=1)=0.1\\n0.05; " +
        "ToleranceCommand.FeatureID(1)=CIR1; ToleranceCommand.SegmentDimPlusTol(1,1)=0.2; get_GetToggleValueEx(FCF_TOL_ZONE_TYPE,1,SEG=1)=1; " +
        "GetTextEx(REPORT_LABEL_AXIS,2,SEG=1)=; ToleranceCommand.SegmentAxis(1)=tp; ToleranceCommand.FeatureID(2)=CIR2; ToleranceCommand.SegmentDimMeasured(1,2)=0.15";

    private const string Caliper = "COMMAND/Type=GAGE_FEATURE; ID=CAL1; IsConstructedFeature=1; get_GetToggleValue(UNIT_TYPE,0)=1; get_GetToggleValue(OUTPUT_TYPE,0)=258; " +
        "GetText(NOMINAL,0)=20; GetText(F_PLUS_TOL,0)=0.1; GetText(F_MINUS_TOL,0)=0.1; GetText(REF_ID,1)=PLN1";

    private static string KeyIn(string minus) => $"COMMAND/Type=DIMENSION_KEYIN; ID=KEY1; GetText(GDT_SYMBOL,0)=KEY; DimensionCommand.AxisLetter=M; DimensionCommand.NOMINAL=5; DimensionCommand.Plus=0.1; DimensionCommand.Minus={minus}";

    private const string Legacy = "COMMAND/Type=DIMENSION_2D_DISTANCE; ID=DIST1; IsDimension=1; Marked=1; DimensionCommand.Units=MM; DimensionCommand.OutputMode=DIM_OUTPUT_STATS; " +
        "GetText(AXIS,1)=M; GetText(AXIS,2)=X; GetText(AXIS,3)=X; GetText(NOMINAL,1)=30; GetText(F_MINUS_TOL,1)=0.25; GetText(TP_MODIFIER,1)=RFS; GetText(NOMINAL,2)=29.9";

    /// <summary>
    /// Numbers print in the current culture's default double format, so these strings and the
    /// double.Parse below assume a culture with a point as decimal separator.
    /// </summary>
    private static string Row(DimensionModel m) =>
        $"{m.DimType} {m.Id} {m.Type} {m.AxisLetter} {m.Unit} {m.OutputMode} nom={m.Nom} ut={m.UTol} lt={m.LTol} mes={m.Mes} dev={m.Dev}";

    private static IEnumerable<string> Rows(string line, bool minusTolShowNegative = false)
    {
        using var routine = new Routine(line);
        // ToList runs the projection now, before the routine is disposed when the method returns;
        // a lazy Select would run afterwards.
        return new DimensionBase(routine.Automation.Cmds.Item(1), minusTolShowNegative).Items.Select(Row).ToList();
    }

    [Fact]
    public void AsmeSizeGivesUpperAndLowerRowsAndTheMinusSignFollowsTheSetting()
    {
        using var routine = new Routine(Routine.Part, Asme);
        var items = new DimensionBase(routine["SIZE1"], routine.Automation.MinusTolShowNegative).Items;

        // Index 1 gives the row with axis M and index 2 the row whose axis comes from
        // MODIFIER_LIST (LS). With the part's setting both lower tolerances are negated: 0.02
        // reads -0.02 and -0.03 reads 0.03. Dev stays 0 though measured is 10.01, so the deviation
        // is read, not computed.
        Assert.Equal(["Size SIZE1 ASME_SIZE_COMMAND M MM BOTH nom=10 ut=0.05 lt=-0.02 mes=10.01 dev=0", "Size SIZE1 ASME_SIZE_COMMAND LS MM BOTH nom=10 ut=0 lt=0.03 mes=0 dev=0"], items.Select(Row));
        // GetUniqueID's parts 12 and 34 are joined into UniqId 1234.
        Assert.Equal(("1234", "CYL1", true), (items[0].UniqId, items[0].Feat1, items[0].IsMarked));
        // With minusTolShowNegative true the read signs stay, 0.02 and -0.03. Each row's text is
        // split at "lt=" to read the lower tolerance back.
        Assert.Equal([0.02, -0.03], Rows(Asme.Replace("ID=SIZE1", "ID=S2"), minusTolShowNegative: true).Select(r => double.Parse(r.Split("lt=")[1].Split(' ')[0])));
    }

    [Fact]
    public void IsoSizeRowsFollowTheMode()
    {
        // Mode 3 gives only the measurement-type row, carrying index 1's deviation. Mode 1 adds an
        // M row first, which takes that deviation, and the measurement-type row moves to index 2
        // with nominal 4. Mode 4 gives no rows.
        Assert.Equal(["Size ISO1 ISO_SIZE_COMMAND GG CC INCH STATS nom=0 ut=0 lt=0 mes=0 dev=0.004"], Rows(Iso(3)));
        Assert.Equal(["Size ISO1 ISO_SIZE_COMMAND M INCH STATS nom=0 ut=0 lt=0 mes=0 dev=0.004", "Size ISO1 ISO_SIZE_COMMAND GG CC INCH STATS nom=4 ut=0 lt=0 mes=0 dev=0"], Rows(Iso(1)));
        Assert.Empty(Rows(Iso(4)));
    }

    [Fact]
    public void GeoTolGivesSizeRowsAndOneRowPerAxisLabelOfEachFeature()
    {
        using var routine = new Routine(Geotol);
        var items = new DimensionBase(routine["FCF1"]).Items;

        // The third and fourth rows split the first feature's labels line by line. TP gets
        // measured 0.1, deviation 0.1 and the plus tolerance 0.2 from SegmentDimPlusTol(1,1); X
        // gets nominal 10, measured 10.05 and deviation 0.05. The second feature's empty axis
        // label falls back to SegmentAxis "tp", and its measured 0.15 comes from
        // SegmentDimMeasured(1,2).
        Assert.Equal(
        [
            "GeoTol FCF1 DIMENSION_TRUE_DF_LOCATION DF MM REPORT nom=8 ut=0 lt=-0.05 mes=0 dev=0",
            "GeoTol FCF1 DIMENSION_TRUE_DF_LOCATION DF MM REPORT nom=8.1 ut=0 lt=0 mes=0 dev=0",
            "GeoTol FCF1 POSITION TP MM REPORT nom=0 ut=0.2 lt=0 mes=0.1 dev=0.1",
            "GeoTol FCF1 DIMENSION_TRUE_X_LOCATION X MM REPORT nom=10 ut=0 lt=0 mes=10.05 dev=0.05",
            "GeoTol FCF1 POSITION tp MM REPORT nom=0 ut=0 lt=0 mes=0.15 dev=0",
        ], items.Select(Row));
        Assert.Equal(["CIR1", "CIR1-LS", "CIR1", "CIR1", "CIR2"], items.Select(i => i.Feat1));
        var tp = items[2];
        Assert.Equal(("POS", "MMC", "A", "B", EnumTolZoneType.Diameter, true), (tp.Symbol, tp.TpModifier, tp.Datum1, tp.Datum2, tp.TolZoneType, tp.IsTruePosition));
        // The zone toggle value 1 reads as Diameter, and the lower-case "tp" of the last row also
        // counts as true position.
        Assert.True(items[4].IsTruePosition);
        // The size rows belong to the command, not to each segment.
        Assert.Equal(2, Rows(Geotol.Replace("SegmentCount=1", "SegmentCount=2") + "; get_GetFieldValueEx(SEGMENT_TYPE,1,SEG=2)=0").Count(r => r.Contains("DF_LOCATION")));
        // A label line without its deviation line fails the build instead of giving a partial list.
        Assert.Throws<IndexOutOfRangeException>(() => Rows(Geotol.Replace("REPORT_LABEL_DEV,1,SEG=1)=0.1\\n0.05", "REPORT_LABEL_DEV,1,SEG=1)=0.1")));
    }

    [Fact]
    public void CaliperKeyInAndLegacyCommandsGiveTheirRows()
    {
        // F_PLUS_TOL 0.1 gives ut 0.1 and F_MINUS_TOL 0.1 gives lt -0.1 at nominal 20, with unit
        // toggle 1 read as MM. The key-in sets no unit and shows INCH, and its minus 0.2 reads
        // -0.2.
        Assert.Equal(["CaliperGage CAL1 GAGE_FEATURE M MM BOTH nom=20 ut=0.1 lt=-0.1 mes=0 dev=0"], Rows(Caliper));
        Assert.Equal(["KeyIn KEY1 DIMENSION_KEYIN M INCH STATS nom=5 ut=0.1 lt=-0.2 mes=0 dev=0"], Rows(KeyIn("0.2")));
        // Although the legacy command lists three axes, M, X and X, only two rows come out: M with
        // nominal 30 and lt -0.25, then an X location row with nominal 29.9.
        Assert.Equal(
        [
            "Legacy DIST1 DIMENSION_2D_DISTANCE M MM STATS nom=30 ut=0 lt=-0.25 mes=0 dev=0",
            "Legacy DIST1 DIMENSION_TRUE_X_LOCATION X MM STATS nom=29.9 ut=0 lt=0 mes=0 dev=0",
        ], Rows(Legacy));
    }

    /// <summary>
    /// Zero must stay 0, because a negated zero would print as -0 in Row and fail the comparison.
    /// </summary>
    [Fact]
    public void AZeroKeyedInLowerToleranceStaysZero()
    {
        // Any other keyed-in minus tolerance is shown negative (see above).
        Assert.Equal(["KeyIn KEY1 DIMENSION_KEYIN M INCH STATS nom=5 ut=0.1 lt=0 mes=0 dev=0"], Rows(KeyIn("0")));
    }

    [Fact]
    public void GagesThatReadTheirFollowingCommandsAreChosenForTheirTypes()
    {
        // A lone temperature or thickness gage has no following commands and gives no rows.
        Assert.Empty(Rows("COMMAND/Type=READ_TEMPERATURE; ID=TEMP1; DimensionCommand.OutputMode=DIM_OUTPUT_BOTH"));
        Assert.Empty(Rows("COMMAND/Type=THICKNESS_GAGE; ID=THK1"));
        // With following commands they release each one through Marshal.ReleaseComObject, which a
        // managed stand-in cannot pass here (see README).
        using var routine = new Routine(
            "COMMAND/Type=THICKNESS_GAGE; ID=THK1", "COMMAND/ID=AX1; DimensionCommand.AxisLetter=T", "COMMAND/Type=END_MEASURED_FEATURE",
            "COMMAND/Type=READ_TEMPERATURE; ID=TEMP1; DimensionCommand.OutputMode=DIM_OUTPUT_BOTH", "COMMAND/Type=END_READ_TEMPERATURE");
        // The stack trace must name the gage class, showing each command type reached its own
        // builder before the release failed.
        Assert.Contains(nameof(GageThickness), Assert.Throws<PlatformNotSupportedException>(() => new DimensionBase(routine["THK1"])).StackTrace);
        Assert.Contains(nameof(GageTemperature), Assert.Throws<PlatformNotSupportedException>(() => new DimensionBase(routine["TEMP1"])).StackTrace);
    }

    [Fact]
    public void OtherCommandsGiveNoRows()
    {
        // A probe load gives no rows, and so do a datum definition even when flagged as a
        // dimension, a gage feature that is not constructed, and a DimensionBase with no command.
        Assert.Empty(Rows("LOADPROBE/P1"));
        Assert.Empty(Rows("COMMAND/Type=DATDEF_COMMAND; ID=A; IsDimension=1"));
        Assert.Empty(Rows("COMMAND/Type=GAGE_FEATURE; ID=G1"));
        Assert.Empty(new DimensionBase().Items);
    }
}
