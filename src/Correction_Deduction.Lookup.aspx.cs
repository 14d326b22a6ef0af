using System.Data;
using System.Linq;
using System.Web.Services;
using AjaxControlToolkit;
using Jalsano.Framework;
using Jalsano.TDS.BusinessLayer.Facade;

public partial class Correction_Deduction
{
    /// <summary>The name lookup of autoCompleteExtender on 24Q: the signed-in branch's employees.</summary>
    [WebMethod(EnableSession = true)]
    public static string[] GetCorrEmployees(string prefixText, int count)
    {
        return Deductees(true, prefixText, count);
    }

    /// <summary>The name lookup of autoCompleteExtender on 26Q and 27Q: the signed-in branch's non-employees.</summary>
    [WebMethod(EnableSession = true)]
    public static string[] GetCorrNonEmployees(string prefixText, int count)
    {
        return Deductees(false, prefixText, count);
    }

    /// <summary>
    /// Up to count deductees whose name begins with prefixText, each an item whose text is "Name(serial no)" (what the
    /// save and CheckNameFormat read back) and whose value is "serial no|PAN" (what DeducteeSelected puts in the form).
    /// </summary>
    private static string[] Deductees(bool employees, string prefixText, int count)
    {
        return new DeducteeFacade().GetDeducteesByName(SessionHelper.Current.SelectedBranchID, employees, prefixText, count).Rows.Cast<DataRow>()
            .Select(r => AutoCompleteExtender.CreateAutoCompleteItem(r["name"] + "(" + r["deductee_serial_no"] + ")", r["deductee_serial_no"] + "|" + r["pan"]))
            .ToArray();
    }
}
