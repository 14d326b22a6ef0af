using System;
using System.Collections.Generic;

public partial class Correction_Deduction : BasePage
{
    /// <summary>
    /// Reads the corrected workbook back into the correction. Its job is the import issue (issue 6).
    /// </summary>
    private void Correction_Import_Excel(string fullFilePath, string fileName, string errorFilePath)
    {
        throw new NotSupportedException("Import of the corrected workbook is not written yet (issue 6: Import the corrected workbook).");
    }

    private sealed partial class CorrectionRecordBuilder
    {
        private static readonly string nullableField = null;

        private CorrectionImportContext Context;
    }

    /// <summary>What the record builder reads of the import: the page and the correction type of the workbook.</summary>
    private sealed class CorrectionImportContext
    {
        public Correction_Deduction Page;
        public string Correction_Type;
    }

    /// <summary>A deduction serial number, equal to another with the same number.</summary>
    private sealed class DeductionSerialKey<T> : IEquatable<DeductionSerialKey<T>>
    {
        public DeductionSerialKey(T deductionSlNo)
        {
            DeductionSlNo = deductionSlNo;
        }

        public T DeductionSlNo { get; private set; }

        public bool Equals(DeductionSerialKey<T> other)
        {
            return other != null && EqualityComparer<T>.Default.Equals(DeductionSlNo, other.DeductionSlNo);
        }

        public override bool Equals(object obj)
        {
            return Equals(obj as DeductionSerialKey<T>);
        }

        public override int GetHashCode()
        {
            return EqualityComparer<T>.Default.GetHashCode(DeductionSlNo);
        }
    }

    /// <summary>A workbook row (ded) with the stored identifiers of its deduction or challan (dedids).</summary>
    private sealed class DeductionRowPair<TDed, TDedIds>
    {
        public TDed ded;
        public TDedIds dedids;
    }

    /// <summary>The challan and section that a group of imported rows links to.</summary>
    private sealed class ChallanSectionKey<T1, T2>
    {
    }
}
