/*
 * Builds a list of DimensionModel rows from one PCDLRN geometric tolerance command, reading it
 * both directly and through WrappedToleranceCommand. Header values such as the ID, unique ID,
 * units, marked and skipped flags are read once and copied into every row. For each segment, the
 * method adds size rows (first segment only), then datum feature-of-size rows, then the feature
 * rows. Feature rows are either one per axis label line or a single row. Items is filled once in
 * the constructor, and Dispose releases the COM command that both constructors store.
 */
namespace LORROTIX.Pcdmis.Dimensions
{
    using Converters;
    using ENUMS;
    using Helpers;
    using Interfaces;
    using PCDLRN;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Diagnostics;
    using System.Runtime.InteropServices;
    using Wrapped;


    /// <summary>
    /// Items is a snapshot taken when the object is constructed; later changes to the command are
    /// not picked up unless Items is rebuilt or replaced.
    /// </summary>
    public class GEOTOL : IDisposable
    {
        /// <summary>
        /// Held for the object's lifetime; it is released in Dispose, so it must not be used by
        /// others after this object is disposed.
        /// </summary>
        [DebuggerBrowsable(DebuggerBrowsableState.Never)]
        private readonly Command cmd;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed;

        /// <summary>
        /// Passed to Helper.MapLtol for every lower tolerance in the list; the single-argument
        /// constructor leaves it false.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly bool minusTolShowNegative;

        public BindingList<DimensionModel> Items { get; set; }

        /// <summary>
        /// The list is built inside the constructor, so the command must already be readable here,
        /// and any COM exception from building is thrown out of the constructor.
        /// </summary>
        public GEOTOL(Command _cmd)
        {
            cmd = _cmd;
            Items = GetDimensionItems();
        }

        public GEOTOL(Command _cmd, bool _minusTolShowNegative)
        {
            cmd = _cmd;
            // The flag is set before GetDimensionItems runs because building reads it for each
            // lower tolerance; swapping these two lines would always map with false.
            minusTolShowNegative = _minusTolShowNegative;
            Items = GetDimensionItems();
        }

        /// <summary>
        /// Returns an empty list when there is no command; otherwise rows are appended in segment
        /// order, and within a segment in the order size, datum feature-of-size, then feature rows.
        /// </summary>
        private BindingList<DimensionModel> GetDimensionItems()
        {
            // Type indexes for the first, second and third datum IDs of a segment, and the first
            // index for the modifier, size-flag and feature-name fields.
            const int P1 = 1, P2 = 2, P3 = 3;
            List<DimensionModel> _lst = new(8);
            // The BindingList wraps _lst, so rows added to _items also land in _lst; the capacity
            // of 8 is only a starting size.
            BindingList<DimensionModel> _items = new(_lst);
            
            if (cmd is null)
            {
                return _items;
            }

            WrappedToleranceCommand _wt = new(cmd);
            
            // Any exception from the COM calls ends the build and reaches the caller, so no partial
            // list is returned as if it were complete.
            try
            {
                // Основная информация
                string _id = _wt.ID;
                // Unique ID text shared by all rows, so callers can group the rows of one command
                // by it.
                string _uid = Converter.UniqueIdToStringConverter(_wt.UId);
                string _unit = _wt.ReportUnits;
                string _symbol = _wt.SpecificationString;
                int _segmentsCount = _wt.SegmentCount;
                int _sizeCount = _wt.SizeCount;
                int _featureCount = _wt.FeatureCount;
                // The parent's type selects the symbol used only on datum feature-of-size rows;
                // size and feature rows take their symbols from elsewhere.
                OBTYPE _parentType = _wt.Parent.Type;
                string _symbolByType = Helper.DimSymbolByType(_parentType);
                bool _isMarked = cmd.Marked;
                bool _isSkipped = cmd.Skipped;

                // Единицы измерения и режим вывода
                int _unitTypeInt = cmd.get_GetToggleValue(ENUM_FIELD_TYPES.UNIT_TYPE, 0);
                // Cast of the raw toggle integer; an integer with no matching EnumUNITType member
                // prints as its number. Datum and feature rows use this text, while size rows use
                // ReportUnits.
                string _unitType = ((EnumUNITType)_unitTypeInt).ToString();
                string _outputMode = Converter.EnumToStringConverter(cmd.DimensionCommand.OutputMode);

                // Segments are numbered from 1; a segment count of zero adds no rows and the list
                // comes back empty.
                for (int _i = 1; _i <= _segmentsCount; _i++)
                {
                    // Scopes field reads to one segment, e.g. segment 2 gives "SEG=2" as the
                    // Content argument.
                    string SEG = $"SEG={_i}";

                    string _tpMod = cmd.GetTextEx(ENUM_FIELD_TYPES.TP_MODIFIER, P1, SEG);
                    // A modifier text of "__" is stored as an empty string so rows carry no
                    // modifier.
                    if (_tpMod == "__")
                    {
                        _tpMod = string.Empty;
                    }

                    // Size rows appear only when the USE_SIZE field parses as 1. A null or
                    // non-numeric value adds none. The sizes belong to the whole command, so they
                    // are added with the first segment only.
                    object? _sizePropObj = cmd.get_GetFieldValueEx(ENUM_FIELD_TYPES.USE_SIZE, P1, "SIZE");
                    if (_i == 1 && int.TryParse(_sizePropObj?.ToString(), out int result) && result == 1)
                    {
                        // A non-empty SIZE modifier list at index 0 makes each size take two
                        // consecutive indexes, which the offset tracks: with 2 sizes, size 1 uses
                        // indexes 1 and 2 and size 2 uses 3 and 4; without it, the indexes are 1
                        // and 2.
                        bool _isFceDatumUsed = !string.IsNullOrEmpty(cmd.GetTextEx(ENUM_FIELD_TYPES.MODIFIER_LIST, 0, "SIZE"));
                        int _sizeIndexOffset = 0;
                        for (int _j = 1; _j <= _sizeCount; _j++)
                        {
                            int _sizeIndex = _j + _sizeIndexOffset;
                            _items.Add(new DimensionModel()
                            {
                                Id = _id,
                                DisplayId = _id,
                                Unit = _unit,
                                UniqId = _uid,
                                AxisLetter = "DF",
                                Type = "DIMENSION_TRUE_DF_LOCATION",
                                OutputMode = _outputMode,
                                Symbol = _symbol,
                                Feat1 = cmd.GetTextEx(ENUM_FIELD_TYPES.MODIFIER_LIST, TypeIndex: _sizeIndex, Content: "SIZE"),
                                LTol = Helper.MapLtol(_wt.SizeMinusTol(_sizeIndex), minusTolShowNegative),
                                UTol = _wt.SizePlusTol(_sizeIndex),
                                Nom = _wt.SizeNominal(_sizeIndex),
                                Mes = _wt.SizeMeasured(_sizeIndex),
                                Dev = _wt.SizeDeviation(_sizeIndex),
                                Oot = _wt.SizeOutOfTol(_sizeIndex),
                                IsMarked = _isMarked,
                                IsSkipped = _isSkipped,
                                DimType = DimensionType.GeoTol,
                            });

                            // The offset is raised before the next index is computed, so this
                            // extra row reads the following index and every later size shifts by
                            // one more.
                            if (_isFceDatumUsed)
                            {
                                _sizeIndexOffset++;
                                int _sizeIndexNext = _j + _sizeIndexOffset;
                                _items.Add(new DimensionModel()
                                {
                                    Id = _id,
                                    DisplayId = _id,
                                    Unit = _unit,
                                    UniqId = _uid,
                                    AxisLetter = "DF",
                                    Type = "DIMENSION_TRUE_DF_LOCATION",
                                    OutputMode = _outputMode,
                                    Symbol = _symbol,
                                    Feat1 = cmd.GetTextEx(ENUM_FIELD_TYPES.MODIFIER_LIST, TypeIndex: _sizeIndexNext, Content: "SIZE"),
                                    LTol = Helper.MapLtol(_wt.SizeMinusTol(_sizeIndexNext), minusTolShowNegative),
                                    UTol = _wt.SizePlusTol(_sizeIndexNext),
                                    Nom = _wt.SizeNominal(_sizeIndexNext),
                                    Mes = _wt.SizeMeasured(_sizeIndexNext),
                                    Dev = _wt.SizeDeviation(_sizeIndexNext),
                                    Oot = _wt.SizeOutOfTol(_sizeIndexNext),
                                    IsMarked = _isMarked,
                                    IsSkipped = _isSkipped,
                                    DimType = DimensionType.GeoTol,
                                });
                            }
                        }
                    }

                    // фигурные баз и смещ баз
                    int _showOptions = cmd.get_GetToggleValueEx(ENUM_FIELD_TYPES.SHOW_OPTIONS, 0, "DATUMSIZE");

                    // Datum feature-of-size rows appear only when the DATUMSIZE show-options
                    // toggle reads 2; the count is the number of non-empty newline-separated
                    // names, e.g. "A\nB\n" gives 2.
                    int _datumFceCount = 0;
                    if (_showOptions == 2)
                    {
                        string? _featStr = cmd.GetTextEx(ENUM_FIELD_TYPES.DATUM_FOS_FEATNAME, TypeIndex: P1, Content: SEG);
                        string[] _featItems = _featStr.Split('\n');
                        foreach (string item in _featItems)
                        {
                            if (!string.IsNullOrEmpty(item))
                            {
                                _datumFceCount++;
                            }
                        }
                    }

                    for (int i = 1; i <= _datumFceCount; i++)
                    {
                        // Rows are labelled D1, D2 and so on in name order. Their feature name is
                        // read with "SIZE" rather than the segment string, and their values are
                        // indexed by the datum position alone.
                        _items.Add(new DimensionModel()
                        {
                            Id = _id,
                            DisplayId = _id,
                            UniqId = _uid,
                            Unit = _unitType,
                            OutputMode = _outputMode,
                            AxisLetter = $"D{i}",
                            Type = $"DIMENSION_TRUE_D{i}_LOCATION",
                            Symbol = _symbolByType,
                            Feat1 = cmd.GetTextEx(ENUM_FIELD_TYPES.DATUM_FOS_FEATNAME, TypeIndex: i, Content: "SIZE"),
                            LTol = Helper.MapLtol(_wt.DatumFosMinusTol(i), minusTolShowNegative),
                            UTol = _wt.DatumFosPlusTol(i),
                            Nom = _wt.DatumFosNominal(i),
                            Mes = _wt.DatumFosMeasured(i),
                            Dev = _wt.DatumFosDeviation(i),
                            Oot = _wt.DatumFosOutTol(i),
                            IsMarked = _isMarked,
                            IsSkipped = _isSkipped,
                            DimType = DimensionType.GeoTol,
                        });
                    }


                    // Параметры сегмента
                    string _seg = _wt.SegmentCallout(_i);
                    // This converted axis type becomes the Type of every row that carries the
                    // segment tolerance (the TP row of a split label or the single row).
                    string _axisType = Converter.SegmentAxisTypeToStringConverter(cmd, _i);

                    // The three datum IDs of this segment are attached only to rows that carry the
                    // segment tolerance, not to plain axis rows.
                    string _datum1 = cmd.GetTextEx(ENUM_FIELD_TYPES.DATUM_ID, P1, SEG);
                    string _datum2 = cmd.GetTextEx(ENUM_FIELD_TYPES.DATUM_ID, P2, SEG);
                    string _datum3 = cmd.GetTextEx(ENUM_FIELD_TYPES.DATUM_ID, P3, SEG);

                    // Вывод размеров
                    for (int _j = 1; _j <= _featureCount; _j++)
                    {
                        // Labels are newline separated. Several lines give one row per axis,
                        // paired by position with the nominal, measured and deviation lines. Those
                        // texts therefore need at least as many lines as the labels, or the index
                        // error ends the build and reaches the caller.
                        string _reportLabelAxis = cmd.GetTextEx(ENUM_FIELD_TYPES.REPORT_LABEL_AXIS, TypeIndex: _j, Content: SEG);
                        string[] _reportLabelAxis_items = _reportLabelAxis.Split('\n');
                        if (_reportLabelAxis_items.Length > 1) // "TP\nX\nY"
                        {
                            string[]? _nom = cmd.GetTextEx(ENUM_FIELD_TYPES.REPORT_LABEL_NOMINAL, TypeIndex: _j, Content: SEG).Split('\n');
                            string[]? _mes = cmd.GetTextEx(ENUM_FIELD_TYPES.REPORT_LABEL_MEAS, TypeIndex: _j, Content: SEG).Split('\n');
                            string[]? _dev = cmd.GetTextEx(ENUM_FIELD_TYPES.REPORT_LABEL_DEV, TypeIndex: _j, Content: SEG).Split('\n');

                            // Every axis row of this feature shares the same feature ID as Feat1.
                            string _feat1 = _wt.FeatureID(_j);

                            for (int _k = 0; _k < _reportLabelAxis_items.Length; _k++)
                            {
                                // An empty label line becomes "M", e.g. "TP\n\nY" gives axes TP, M
                                // and Y.
                                string _axisLetter = !string.IsNullOrEmpty(_reportLabelAxis_items[_k]) ? _reportLabelAxis_items[_k].Trim() : "M";

                                // By default an axis row holds only nominal, measured and
                                // deviation parsed from the label texts, with no tolerances; the
                                // TP branch below adds the rest.
                                DimensionModel _dimensionMod = new()
                                {
                                    Id = _id,
                                    DisplayId = _id,
                                    Unit = _unitType,
                                    UniqId = _uid,
                                    OutputMode = _outputMode,
                                    AxisLetter = _axisLetter,
                                    Type = Helper.DimensionAxisType(_axisLetter),
                                    Symbol = "⌜",
                                    Feat1 = _feat1,
                                    Feat2 = string.Empty,
                                    Feat3 = string.Empty,
                                    Nom = Converter.StringToDoubleConverter(_nom[_k]),
                                    Mes = Converter.StringToDoubleConverter(_mes[_k]),
                                    Dev = Converter.StringToDoubleConverter(_dev[_k]),
                                    IsMarked = _isMarked,
                                    IsSkipped = _isSkipped,
                                    DimType = DimensionType.GeoTol,
                                    IsMainAxis = Helper.CheckIsMainAxis(_axisLetter),
                                };

                                // Exact, case-sensitive match after trimming. Only this row gets
                                // the segment callout, datums, modifier and the tolerance, min,
                                // max and bonus of segment _i and feature _j.
                                if (_axisLetter == "TP")
                                {
                                    _dimensionMod.Symbol = _seg;
                                    _dimensionMod.Type = _axisType;
                                    _dimensionMod.TpModifier = _tpMod;
                                    _dimensionMod.Datum1 = _datum1;
                                    _dimensionMod.Datum2 = _datum2;
                                    _dimensionMod.Datum3 = _datum3;
                                    _dimensionMod.LTol = Helper.MapLtol(_wt.SegmentDimMinusTol(_i, _j), minusTolShowNegative);
                                    _dimensionMod.UTol = _wt.SegmentDimPlusTol(_i, _j);
                                    _dimensionMod.Oot = _wt.SegmentDimOutTol(_i, _j);
                                    _dimensionMod.Min = _wt.SegmentDimMin(_i, _j);
                                    _dimensionMod.Max = _wt.SegmentDimMax(_i, _j);
                                    _dimensionMod.Bonus = _wt.SegmentDimBonus(_i, _j);
                                    _dimensionMod.IsTruePosition = true;
                                    // тип зоны допуска
                                    int _tolZoneType = 0;
                                    // A failing toggle read does not end the build; the zone type
                                    // falls back to 0, which the cast below then uses.
                                    try
                                    {
                                        _tolZoneType = cmd.get_GetToggleValueEx(ENUM_FIELD_TYPES.FCF_TOL_ZONE_TYPE, _i, SEG);
                                    }
                                    catch (Exception)
                                    {
                                        _tolZoneType = 0;
                                    }
                                    _dimensionMod.TolZoneType = (EnumTolZoneType)_tolZoneType;
                                }
                                _items.Add(_dimensionMod);
                            }
                        }
                        else if (_reportLabelAxis_items.Length == 1)
                        {
                            // Split always yields at least one element, so this branch covers
                            // every single-line label. A blank label falls back to the segment's
                            // axis, and all values come from the segment accessors rather than
                            // parsed text.
                            string _axisLetterFirstItem = !string.IsNullOrWhiteSpace(_reportLabelAxis_items[0]) ? _reportLabelAxis_items[0].Trim() : _wt.SegmentAxis(_i);
                            // Unlike the multi-line branch, TP is matched here ignoring case, and
                            // the row carries tolerances whether or not it is TP.
                            bool isTP = _axisLetterFirstItem.Equals(value: "TP", comparisonType: StringComparison.OrdinalIgnoreCase);

                            _items.Add(new DimensionModel()
                            {
                                Id = _id,
                                DisplayId = _id,
                                Unit = _unitType,
                                UniqId = _uid,
                                OutputMode = _outputMode,
                                AxisLetter = _axisLetterFirstItem,
                                Type = _axisType,
                                Symbol = _seg,
                                TpModifier = _tpMod,
                                Datum1 = _datum1,
                                Datum2 = _datum2,
                                Datum3 = _datum3,
                                Feat1 = _wt.FeatureID(_j),
                                Feat2 = string.Empty,
                                Feat3 = string.Empty,
                                LTol = Helper.MapLtol(_wt.SegmentDimMinusTol(_i, _j), minusTolShowNegative),
                                UTol = _wt.SegmentDimPlusTol(_i, _j),
                                Nom = _wt.SegmentDimNominal(_i, _j),
                                Mes = _wt.SegmentDimMeasured(_i, _j),
                                Dev = _wt.SegmentDimDeviation(_i, _j),
                                Oot = _wt.SegmentDimOutTol(_i, _j),
                                Min = _wt.SegmentDimMin(_i, _j),
                                Max = _wt.SegmentDimMax(_i, _j),
                                Bonus = _wt.SegmentDimBonus(_i, _j),
                                IsMarked = _isMarked,
                                IsSkipped = _isSkipped,
                                DimType = DimensionType.GeoTol,
                                IsMainAxis = Helper.CheckIsMainAxis(_axisLetterFirstItem),
                                IsTruePosition = isTP,
                            });
                        }
                    }
                }
            }
            catch (Exception)
            {
                throw;
            }
            return _items;
        }

        /// <summary>
        /// The disposed flag makes repeated calls release the command only once; Items stays
        /// readable after disposal.
        /// </summary>
        protected virtual void Dispose(bool disposing)
        {
            if (!disposed)
            {
                if (cmd is not null)
                {
                    _ = Marshal.ReleaseComObject(cmd);
                }
                disposed = true;
            }
        }

        public void Dispose()
        {
            Dispose(disposing: true);
            // Called after the release so that a finalizer in a derived type does not run again
            // for the same object.
            GC.SuppressFinalize(this);
        }

        public override string ToString()
        {
            // Gives whatever BindingList's own ToString returns, or an empty string when Items has
            // been set to null.
            return Items?.ToString() ?? string.Empty;
        }
    }
}
