/*
 * Turns one dimension command into a single DimensionModel row, reading its values through
 * WrappedDimensionCommand. The row's type and its marked and skipped flags come from the wrapped
 * command's parent rather than from the command itself. Dispose releases the command once.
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

    public class KEYIN : IDisposable
    {
        [EditorBrowsable(EditorBrowsableState.Never)]
        private readonly Command cmd;

        [EditorBrowsable(EditorBrowsableState.Never)]
        private bool disposed;

        public BindingList<DimensionModel> Items { get; set; }

        public KEYIN(Command _cmd)
        {
            cmd = _cmd;
            Items = GetDimensionItems();
        }

        /// <summary>
        /// A null command gives an empty list; otherwise the list holds exactly one row.
        /// </summary>
        private BindingList<DimensionModel> GetDimensionItems()
        {
            List<DimensionModel> _lst = new(1);
            BindingList<DimensionModel> _items = new(_lst);

            if (cmd is null)
            {
                return _items;
            }

            WrappedDimensionCommand _wd = new(cmd);
            Command _parent = _wd.Parent;

            // The minus tolerance is stored as a negative magnitude, e.g. 0.1 or -0.1 both give
            // -0.1, and 0 stays 0.
            _items.Add(new DimensionModel()
            {
                Id = cmd.ID,
                DisplayId = cmd.DisplayID,
                UniqId = Converter.UniqueIdToStringConverter(_wd.UId),
                Unit = Converter.EnumToStringConverter(_wd.Units),
                Type = _parent.Type.ToString(),
                OutputMode = Converter.EnumToStringConverter(_wd.OutputMode),
                AxisLetter = _wd.AxisLetter,
                Symbol = Helper.DimSymbol(cmd),
                Feat1 = _wd.Feat1,
                Feat2 = _wd.Feat2,
                Feat3 = _wd.Feat3,
                LTol = _wd.Minus == 0 ? 0 : -Math.Abs(_wd.Minus),
                UTol = _wd.Plus,
                Nom = _wd.NOMINAL,
                Mes = _wd.Measured,
                Dev = _wd.Deviation,
                Oot = _wd.OutTol,
                Min = _wd.Min,
                Max = _wd.Max,
                Bonus = _wd.Bonus,
                IsMarked = _parent.Marked,
                IsSkipped = _parent.Skipped,
                DimType = DimensionType.KeyIn,
            });
            return _items;
        }

        /// <summary>
        /// The flag makes repeated calls release the command only once.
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
            GC.SuppressFinalize(this);
        }

        public override string ToString()
        {
            return Items?.ToString() ?? string.Empty;
        }
    }
}
