/*
 * Collects rows for a thickness gauge command by walking the commands that follow it, stopping at
 * an END_MEASURED_FEATURE command or at the end of the chain. IDs, type, symbol and unique ID come
 * from the given command, while units and output mode are read from the first following command
 * only. Each visited command is released once the walk has moved past it, and Dispose releases the
 * given command.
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
    using System.Runtime.InteropServices;
    using Wrapped;


    public class GageThickness : IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly Command cmd;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed;

        public PcdUniqueId? UId
        {
            get
            {
                // A new PcdUniqueId is created on every read, and it is null when there is no
                // command.
                return cmd == null ? null : new PcdUniqueId(cmd);
            }
        }

        public BindingList<DimensionModel> Items { get; set; }

        public GageThickness(Command command)
        {
            cmd = command;
            Items = GetDimensionItems();
        }

        private BindingList<DimensionModel> GetDimensionItems()
        {
            List<DimensionModel> _lst = new(4);
            BindingList<DimensionModel> _items = new(_lst);

            // A missing command, an empty ID or no following command gives an empty list.
            if (cmd is null || string.IsNullOrEmpty(cmd.ID))
            {
                return _items;
            }

            Command? _cmdNext = cmd.GetNext();

            if (_cmdNext is null)
            {
                return _items;
            }

            string _id = cmd.ID;
            string _displayId = cmd.DisplayID;
            OBTYPE _type = cmd.Type;
            string _typeStr = _type.ToString();
            string _symbolStr = Helper.DimSymbolByType(_type);
            string _uid = Converter.UniqueIdToStringConverter(UId);            

            // Units and output mode are taken once from the first following command and applied to
            // every row.
            DimensionCmd _dimCmd = _cmdNext.DimensionCommand;
            string _unitStr = Converter.EnumToStringConverter(_dimCmd.Units);
            string _outMode = Converter.EnumToStringConverter(_dimCmd.OutputMode);

            while (_cmdNext is not null)
            {
                // The end marker stops the walk before it is wrapped, so it never becomes a row.
                if (_cmdNext.Type == OBTYPE.END_MEASURED_FEATURE)
                {
                    break;
                }
                WrappedDimensionCommand _wd = new(_cmdNext);

                // A minus tolerance of any sign is stored as a negative magnitude, e.g. 0.05 or
                // -0.05 both give -0.05, and 0 stays 0.
                _items.Add(new DimensionModel()
                {
                    Id = _id,
                    DisplayId = _displayId,
                    UniqId = _uid,
                    Unit = _unitStr,
                    Type = _typeStr,
                    OutputMode = _outMode,
                    AxisLetter = _wd.AxisLetter,
                    Symbol = _symbolStr,
                    Feat1 = _wd.ID,
                    Feat2 = string.Empty,
                    Feat3 = string.Empty,
                    LTol = _wd.Minus == 0 ? 0 : -Math.Abs(_wd.Minus),
                    UTol = _wd.Plus,
                    Nom = _wd.NOMINAL,
                    Mes = _wd.Measured,
                    Dev = _wd.Deviation,
                    Oot = _wd.OutTol,
                    IsMarked = _cmdNext.Marked,
                    IsSkipped = _cmdNext.Skipped,
                    DimType = DimensionType.ThicknessGage,
                });

                Command? _cmdTemp = _cmdNext;
                // The next command is fetched before the current one is released, because GetNext
                // is called on the current object.
                _cmdNext = _cmdNext.GetNext();
                _ = Marshal.ReleaseComObject(_cmdTemp);
            }

            // Still set only when the loop stopped on the end marker, which has not been released
            // yet.
            if (_cmdNext is not null)
            {
                _ = Marshal.ReleaseComObject(_cmdNext);
            }

            return _items;
        }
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
            GC.SuppressFinalize(this);
        }

        public override string ToString()
        {
            return Items?.ToString() ?? string.Empty;
        }
    }
}
