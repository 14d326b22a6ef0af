/*
 * Runs the correction page's Excel bulk import and holds the checks used on imported rows.
 * btnImportPopUp_Click builds a folder per financial year, branch, form and quarter and saves the
 * uploaded .XLS workbook there. It removes earlier error reports, sets the quarter's start and end
 * dates and passes the file to Correction_Import_Excel. Those two date fields must be set before
 * ValidateDateQuarter runs. Error reports go to Errors.xml beside the workbook, become
 * ErrorList.html through an XSL template, and UpdateErrorLink shows or hides the link to them.
 * Other handlers reset paging and bind the section and challan lists.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Web;
using System.Web.UI;
using System.Web.UI.WebControls;
using Jalsano.TDS.BusinessObjects;
using Jalsano.TDS.BusinessLayer.Facade;
using Microsoft.Office.Interop.Excel;
using System.IO;
using Jalsano.Framework;
using System.Data;
using System.Text.RegularExpressions;
using System.Xml.Xsl;
using AjaxControlToolkit;
using System.Runtime.InteropServices;

public partial class Correction_Deduction : BasePage
{
    #region import

    /// <summary>
    /// Clears both result links, then works out the import folder, saves the upload, removes old
    /// reports and starts the import. A save failure or a wrong extension returns early, so the
    /// popup is left open and the update-type dropdown keeps its value.
    /// </summary>
    protected void btnImportPopUp_Click(object sender, EventArgs e)
    {
        string siteRoot = Server.MapPath("~");
        hlnkOpenErrors.Visible = false;
        hlnkMastersList.Visible = false;
        string ext = ".XLS";
        int branchId = SessionHelper.Current.SelectedBranchID;

        int year = Common.ConvertToInt(SessionHelper.Current.FinYear);
        // Forms the year label from the session year and the last two digits of the following
        // year, joined by a hyphen; this label is the first folder under UserFiles.
        string finYear = Common.ConvertToString(year) + '-' + Common.ConvertToString(year + 1).Substring(2);
        string destinationPath = string.Empty;
        string errorFolder = string.Empty;
        string fullFilePath = string.Empty;

        // Each level is created in turn: UserFiles, year label, branch id, Correction, form
        // folder, Q plus the quarter number, ExcelImport.
        destinationPath = siteRoot + @"\UserFiles";
        CreateFolder(destinationPath);
        destinationPath = destinationPath + @"\" + finYear;
        CreateFolder(destinationPath);
        destinationPath = destinationPath + @"\" + branchId;
        CreateFolder(destinationPath);
        destinationPath += "\\Correction";
        CreateFolder(destinationPath);
        if (this._formType == FormType.Form24Q)
        {
            destinationPath += "\\Form24";
            CreateFolder(destinationPath);
        }
        else if (this._formType == FormType.Form26Q)
        {
            destinationPath += "\\Form26";
            CreateFolder(destinationPath);
        }
        else
        {
            // Any form type other than 24Q and 26Q is filed under Form27.
            destinationPath += "\\Form27";
            CreateFolder(destinationPath);
        }
        // The quarter enum is cast to its integer value, so the folder reads like Q1 to Q4.
        destinationPath += "\\Q" + (int)this._quarter;
        CreateFolder(destinationPath);
        destinationPath += @"\ExcelImport";
        CreateFolder(destinationPath);
        // GetFileName keeps only the file name, so any client-side folder part of the upload name
        // is dropped.
        fullFilePath = destinationPath + "\\" + System.IO.Path.GetFileName(this.fileUpload.FileName);
        // The error report is written to this folder: the import gives GenerateErrorFile the
        // workbook's path, whose parent this folder is.
        errorFolder = destinationPath;

        // With no file chosen, fullFilePath ends in a backslash and names no file, so the
        // existence check below fails and "Please select valid file." is shown.
        if (fileUpload.FileName.Length > 0)
        {
            // The extension is upper-cased before it is compared, so .xls in any letter case is
            // accepted; other extensions, .xlsx among them, are refused.
            if (System.IO.Path.GetExtension(fileUpload.FileName).ToUpper() == ext)
            {
                if (System.IO.File.Exists(fullFilePath))
                {
                    try
                    {
                        System.IO.File.Delete(fullFilePath);
                    }
                    catch
                    {
                        // If the plain delete throws, for example because the file is still held
                        // open, Kill_This_File is called with the path and true before the new
                        // file is saved.
                        Kill_This_File(fullFilePath, true);
                    }
                }
                try
                {
                    fileUpload.SaveAs(fullFilePath);
                }
                catch (Exception ex)
                {
                    // A failed save is reported and ends the import, so an older file left at the
                    // same path is not imported in its place.
                    ShowAlertMessage(ex.Message);
                    return;
                }

                // Old .html and .xml reports are removed only after a successful save, so a failed
                // upload keeps the earlier report in place.
                DeleteErrorFile(errorFolder);

            }
            else
            {
                ShowAlertMessage("Invalid file.");
                return;
            }
        }

        if (System.IO.File.Exists(fullFilePath))
        {
            // The quarter bounds come from hdnFinYear, not the session year, and are kept in
            // fields read later by ValidateDateQuarter. Quarter 4 falls in the next calendar year:
            // for year Y it runs from 1 January to 31 March of Y + 1. A quarter outside these four
            // cases leaves both fields unchanged.
            switch (_quarter)
            {
                case Quarter.Quarter1:
                    startDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 4, 1);
                    EndDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 6, 30);
                    break;
                case Quarter.Quarter2:
                    startDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 7, 1);
                    EndDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 9, 30);
                    break;
                case Quarter.Quarter3:
                    startDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 10, 1);
                    EndDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 12, 31);
                    break;
                case Quarter.Quarter4:
                    startDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value) + 1, 1, 1);
                    EndDateOfQuarter = new DateTime(Common.ConvertToInt(hdnFinYear.Value) + 1, 3, 31);
                    break;
            }

            Correction_Import_Excel(fullFilePath, System.IO.Path.GetFileName(this.fileUpload.FileName), errorFolder);
        }
        else
        {
            ShowAlertMessage("Please select valid file.");
        }
        ddlBlkUpdateType.SelectedIndex = 0;
        popUpBulkImport.Hide();

    }

    /// <summary>
    /// Returns true when the file cannot be opened for exclusive reading, and false when it can.
    /// FileMode.OpenOrCreate creates an empty file when the path does not exist, and only
    /// IOException is caught, so other errors, such as missing access rights, are thrown to the
    /// caller.
    /// </summary>
    public bool Close_File(string strFullFileName)
    {
        bool bAlreadyOpen = false;
        try
        {
            FileStream fsTest = System.IO.File.Open(strFullFileName, FileMode.OpenOrCreate, FileAccess.Read, FileShare.None);
            //Its able to open so close it and its not already in use
            fsTest.Close();

        }
        catch (IOException)
        {
            bAlreadyOpen = true;
        }
        return bAlreadyOpen;
    }

    /// <summary>
    /// Appends one line, the current local time, " : " and the status text, to
    /// Export_Log_Timings.txt under UserFiles, creating the file if it is missing.
    /// </summary>
    private void WriteToFile(string status)
    {
        StreamWriter sw = new StreamWriter(Server.MapPath("~") + "\\UserFiles\\Export_Log_Timings.txt", true);
        sw.WriteLine(DateTime.Now.ToString() + " : " + status);

        if (sw != null)
        {
            sw.Close();
            sw.Dispose();
        }
    }

    /// <summary>
    /// GetWindowThreadProcessId turns the Excel window handle into the id of the process that owns
    /// it; Process.GetProcessById then returns that process and throws if it has already exited.
    /// </summary>
    private Process GetExcelProcess(Microsoft.Office.Interop.Excel.Application excelApp)
    {
        int id;
        GetWindowThreadProcessId(excelApp.Hwnd, out id);
        return Process.GetProcessById(id);
    }

    /// <summary>
    /// Three sorted passes, each comparing every row with a reference row, the first row of its
    /// group. Pass one sorts by name, then PAN: rows with the same name and PAN must share a serial
    /// number. Pass two sorts by serial: rows with the same serial must share name and PAN. Pass
    /// three repeats pass one but skips groups whose PAN is one of the three placeholder values.
    /// Errors keep RowNo as given, and messages add ErrorRow; for example, RowNo 5 is shown as row
    /// 8.
    /// </summary>
    private List<Jalsano.TDS.BusinessObjects.ErrorList> ValidateDuplicateRecords(List<DeductionForm24> deductionForm24List)
    {
        List<ErrorList> errorList = new List<ErrorList>();

        // Returns early because each pass reads element 0 of its sorted list.
        if (deductionForm24List.Count == 0)
        {
            return errorList;
        }

        const int ErrorRow = 3;

        List<DeductionForm24> list = deductionForm24List.OrderBy(item => item.EmployeeName).ThenBy(item => item.PAN).ToList();
        int referenceRowIndex = list[0].RowNo;
        int referenceSerialNo = list[0].EmployeeSerialNO;
        string referenceEmployeeName = list[0].EmployeeName;
        string referencePAN = list[0].PAN;

        // Example: rows (A, P1, serial 1, RowNo 0) and (A, P1, serial 2, RowNo 4) sort next to
        // each other. The second row gets a serial error naming reference row 3 with serial 1 and
        // row 7 with serial 2. The reference moves only when the name or the PAN changes.
        for (int row = 1; row < list.Count; row++)
        {
            if (referenceEmployeeName == list[row].EmployeeName && referencePAN == list[row].PAN)
            {
                if (referenceSerialNo != list[row].EmployeeSerialNO)
                {
                    errorList.Add(new ErrorList()
                    {
                        RowNo = list[row].RowNo,
                        ColName = "Employee Serial No",
                        ColumnID = 2,
                        Description = String.Format("Employee Serial No. Mismatch Found; For Employee : {0} in reference row {1}, Serial No. given is '{2}'; In row {3} Serial No. is given as '{4}'",
                            referenceEmployeeName, referenceRowIndex + ErrorRow, referenceSerialNo, list[row].RowNo + ErrorRow, list[row].EmployeeSerialNO)
                    }
                      );
                }
            }
            else
            {
                // Changing Reference Row
                referenceRowIndex = list[row].RowNo;
                referenceSerialNo = list[row].EmployeeSerialNO;
                referenceEmployeeName = list[row].EmployeeName;
                referencePAN = list[row].PAN;
            }
        }

        {
            List<DeductionForm24> tempList2 = deductionForm24List.OrderBy(item => item.EmployeeSerialNO).ToList();
            referenceRowIndex = tempList2[0].RowNo;
            referenceSerialNo = tempList2[0].EmployeeSerialNO;
            referenceEmployeeName = tempList2[0].EmployeeName;
            referencePAN = tempList2[0].PAN;

            for (int row = 1; row < tempList2.Count; row++)
            {
                // Name and PAN are checked separately, so one row can get two errors in this pass.
                if (referenceSerialNo == tempList2[row].EmployeeSerialNO)
                {
                    if (referenceEmployeeName != tempList2[row].EmployeeName)
                    {
                        errorList.Add(new ErrorList()
                        {
                            RowNo = tempList2[row].RowNo,
                            ColName = "Name",
                            ColumnID = 4,
                            Description = String.Format("Name Mismatch Found; For Employee ID: {0} in reference row {1}, Name given is '{2}'; In row {3} name is given as '{4}'",
                                referenceSerialNo, referenceRowIndex + ErrorRow, referenceEmployeeName, tempList2[row].RowNo + ErrorRow, tempList2[row].EmployeeName)
                        }
                          );
                    }

                    if (referencePAN != tempList2[row].PAN)
                    {
                        errorList.Add(new ErrorList()
                        {
                            RowNo = tempList2[row].RowNo,
                            ColName = "PAN",
                            ColumnID = 5,
                            Description = String.Format("PAN Mismatch Found; For Employee Name: '{0}' in reference row {1}, PAN given is '{2}'; In row {3} PAN is given as '{4}'",
                                referenceEmployeeName, referenceRowIndex + ErrorRow, referencePAN, tempList2[row].RowNo + ErrorRow, tempList2[row].PAN)
                        }
                          );
                    }
                }
                else
                {
                    referenceRowIndex = tempList2[row].RowNo;
                    referenceSerialNo = tempList2[row].EmployeeSerialNO;
                    referenceEmployeeName = tempList2[row].EmployeeName;
                    referencePAN = tempList2[row].PAN;
                }

            }

            List<DeductionForm24> tempList3 = deductionForm24List.OrderBy(item => item.EmployeeName).ThenBy(item => item.PAN).ToList();
            referenceRowIndex = tempList3[0].RowNo;
            referenceSerialNo = tempList3[0].EmployeeSerialNO;
            referenceEmployeeName = tempList3[0].EmployeeName;
            referencePAN = tempList3[0].PAN;

            // The reference row moves whenever the serial matches, the reference PAN is a
            // placeholder, or the name or PAN differs. It stays in place only while a mismatched
            // serial is being reported, so all such rows are measured against the first row of the
            // group.
            for (int row = 1; row < tempList3.Count; row++)
            {
                if (referenceSerialNo != tempList3[row].EmployeeSerialNO)
                {
                    if (referencePAN != "PANAPPLIED" && referencePAN != "PANINVALID" && referencePAN != "PANNOTAVBL")
                    {
                        if (referenceEmployeeName == tempList3[row].EmployeeName && referencePAN == tempList3[row].PAN)
                        {
                            errorList.Add(new ErrorList()
                            {
                                RowNo = tempList3[row].RowNo,
                                ColName = "Employee Serial No.",
                                ColumnID = 2,
                                Description = String.Format("Employee Serial no. Mismatch Found; For Employee Name: {0} in reference row {1}, Employee Serial No. given is '{2}'; In row {3} Employee Serial No. is given as '{4}'",
                                        referenceEmployeeName, referenceRowIndex + ErrorRow, referenceSerialNo, tempList3[row].RowNo + ErrorRow, tempList3[row].EmployeeSerialNO)
                            });

                        }
                        else
                        {
                            // Changing Reference Row
                            referenceRowIndex = tempList3[row].RowNo;
                            referenceSerialNo = tempList3[row].EmployeeSerialNO;
                            referenceEmployeeName = tempList3[row].EmployeeName;
                            referencePAN = tempList3[row].PAN;
                        }
                    }
                    else
                    {
                        // Changing Reference Row
                        referenceRowIndex = tempList3[row].RowNo;
                        referenceSerialNo = tempList3[row].EmployeeSerialNO;
                        referenceEmployeeName = tempList3[row].EmployeeName;
                        referencePAN = tempList3[row].PAN;
                    }

                }
                else
                {
                    // Changing Reference Row
                    referenceRowIndex = tempList3[row].RowNo;
                    referenceSerialNo = tempList3[row].EmployeeSerialNO;
                    referenceEmployeeName = tempList3[row].EmployeeName;
                    referencePAN = tempList3[row].PAN;
                }
            }
            return errorList;
        }
    }

    /// <summary>
    /// Form 26 version with two of the three passes. Pass one sorts by deductee name, then PAN, and
    /// reports a serial mismatch. Pass two sorts by serial and reports name, PAN and
    /// transporter-flag mismatches against the first row of each serial group. Message row numbers
    /// add ErrorRow, as in the Form 24 version.
    /// </summary>
    private List<ErrorList> ValidateDuplicateRecords(List<DeductionForm26> deductionForm26List)
    {
        List<ErrorList> errorList = new List<ErrorList>();

        if (deductionForm26List.Count == 0)
        {
            return errorList;
        }

        const int ErrorRow = 3;

        List<DeductionForm26> list = deductionForm26List.OrderBy(item => item.DeducteeName).ThenBy(item => item.PAN).ToList();
        int referenceRowIndex = list[0].RowNo;
        int referenceSerialNo = list[0].DeducteeSerialNo;
        string referenceDeducteeName = list[0].DeducteeName;
        string referencePAN = list[0].PAN;

        for (int row = 1; row < list.Count; row++)
        {
            if (referenceDeducteeName == list[row].DeducteeName && referencePAN == list[row].PAN)
            {
                if (referenceSerialNo != list[row].DeducteeSerialNo)
                {
                    errorList.Add(new ErrorList()
                    {
                        RowNo = list[row].RowNo,
                        ColName = "Deductee Serial No",
                        ColumnID = 2,
                        Description = String.Format("Deductee Serial No. Mismatch Found; For Deductee : {0} in reference row {1}, Serial No. given is '{2}'; In row {3} Serial No. is given as '{4}'",
                            referenceDeducteeName, referenceRowIndex + ErrorRow, referenceSerialNo, list[row].RowNo + ErrorRow, list[row].DeducteeSerialNo)
                    }
                      );
                }
            }
            else
            {
                // Changing Reference Row
                referenceRowIndex = list[row].RowNo;
                referenceSerialNo = list[row].DeducteeSerialNo;
                referenceDeducteeName = list[row].DeducteeName;
                referencePAN = list[row].PAN;
            }
        }

        {
            List<DeductionForm26> tempList2 = deductionForm26List.OrderBy(item => item.DeducteeSerialNo).ToList();
            referenceRowIndex = tempList2[0].RowNo;
            referenceSerialNo = tempList2[0].DeducteeSerialNo;
            referenceDeducteeName = tempList2[0].DeducteeName;
            referencePAN = tempList2[0].PAN;
            // The transporter text is tracked with the other reference values and moves together
            // with them when a new serial group starts.
            string refTransporterString = tempList2[0].TransporterString;

            for (int row = 1; row < tempList2.Count; row++)
            {
                if (referenceSerialNo == tempList2[row].DeducteeSerialNo)
                {
                    if (referenceDeducteeName != tempList2[row].DeducteeName)
                    {
                        errorList.Add(new ErrorList()
                        {
                            RowNo = tempList2[row].RowNo,
                            ColName = "Name",
                            ColumnID = 4,
                            Description = String.Format("Name Mismatch Found; For Deductee ID: {0} in reference row {1}, Name given is '{2}'; In row {3} name is given as '{4}'",
                                referenceSerialNo, referenceRowIndex + ErrorRow, referenceDeducteeName, tempList2[row].RowNo + ErrorRow, tempList2[row].DeducteeName)
                        }
                          );
                    }

                    if (referencePAN != tempList2[row].PAN)
                    {
                        errorList.Add(new ErrorList()
                        {
                            RowNo = tempList2[row].RowNo,
                            ColName = "PAN",
                            ColumnID = 5,
                            Description = String.Format("PAN Mismatch Found; For Employee Name: '{0}' in reference row {1}, PAN given is '{2}'; In row {3} PAN is given as '{4}'",
                                referenceDeducteeName, referenceRowIndex + ErrorRow, referencePAN, tempList2[row].RowNo + ErrorRow, tempList2[row].PAN)
                        }
                          );
                    }

                    if (refTransporterString != tempList2[row].TransporterString)
                    {
                        errorList.Add(new ErrorList()
                        {
                            RowNo = tempList2[row].RowNo,
                            ColName = "Is Transporter",
                            ColumnID = 5,
                            Description = String.Format("Is Transporter Mismatch Found; For Employee Name: '{0}' in reference row {1}, Is Transporter given is '{2}'; In row {3} Is Transporter is given as '{4}'",
                                referenceDeducteeName, referenceRowIndex + ErrorRow, refTransporterString, tempList2[row].RowNo + ErrorRow, tempList2[row].TransporterString)
                        }
                          );
                    }
                }
                else
                {
                    referenceRowIndex = tempList2[row].RowNo;
                    referenceSerialNo = tempList2[row].DeducteeSerialNo;
                    referenceDeducteeName = tempList2[row].DeducteeName;
                    referencePAN = tempList2[row].PAN;
                    refTransporterString = tempList2[row].TransporterString;
                }

            }
            return errorList;
        }
    }

    /// <summary>
    /// The local part may hold letters, digits, underscores, hyphens and dots. The domain is either
    /// a bracketed prefix of three dot-separated groups of 1 to 3 digits, or one or more labels
    /// each ending in a dot. It must end in 2 to 4 letters or 1 to 3 digits, with an optional
    /// closing bracket.
    /// </summary>
    private bool ValidateEmail(string emailCheck)
    {
        Regex emailValidation = new Regex(@"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$");
        return emailValidation.IsMatch(emailCheck);
    }

    /// <summary>
    /// True when the value contains no '^' character; an empty string passes.
    /// </summary>
    public bool ValidateDelimiter(string value)
    {
        return value.IndexOf('^') == -1;
    }

    /// <summary>
    /// Returns an empty string for a PAN that passes, otherwise a message that begins with
    /// panCheck. The length and blank-space checks return at once. The pattern check and the
    /// fourth-character check both add to description, so one message can hold both.
    /// </summary>
    private string ValidatePAN(string panNumber)
    {
        string description = string.Empty;

        string panStatusCode = string.Empty;
        string panCheck = "PAN entered is not correct.\n";
        // Length is measured after trimming, while the space test below looks at the raw value, so
        // a 10-character PAN with a leading or trailing space gets the blank-space message.
        if (panNumber.Trim().Length != 10)
        {
            return panCheck + "PAN should be of 10 characters.";
        }
        if (panNumber.Contains(" "))
        {
            return panCheck + "PAN should not contain blank space(s).";
        }
        Regex panRegEx = new Regex(@"[A-Za-z]{5}\d{4}[A-Za-z]{1}");
        if (!panRegEx.IsMatch(panNumber))
        {
            description = "Check for First 5 characters to be alphabets, characters in position from 6 to 9 should be numbers and 10th character should be alphabet";
        }
        // Index 3 is the fourth character. It is upper-cased first, so lower-case letters from the
        // list pass; for example "ABCXE1234F" fails because X is not in the list.
        panStatusCode = panNumber.Substring(3, 1);

        if (panStatusCode.ToUpper() != "P" && panStatusCode.ToUpper() != "H" && panStatusCode.ToUpper() != "C" &&
            panStatusCode.ToUpper() != "J" && panStatusCode.ToUpper() != "F" && panStatusCode.ToUpper() != "A" &&
            panStatusCode.ToUpper() != "T" && panStatusCode.ToUpper() != "B" && panStatusCode.ToUpper() != "L" && panStatusCode.ToUpper() != "G")
        {
            description += @"Fourth character of PAN should be either one of these
                                P - Personal/Individual
                                H - HUF
                                C - Company
                                J - Artificial Judicial Person
                                F - Firms
                                A - Association of People
                                T - Trusts
                                B - Body of Individual
                                L - Local Authority
                                G - Government";
        }
        if (!string.IsNullOrEmpty(description))
        {
            description = panCheck + description;
        }
        return description;
    }

    /// <summary>
    /// A mandatory field that is empty after trimming fails with "Field cannot be empty". Length is
    /// also measured after trimming, and a trimmed length equal to length passes: with a limit of
    /// 10, ten characters are accepted and eleven fail. An empty optional field passes.
    /// </summary>
    private bool ValidateLength(string stringToCheck, int length, bool isMandatory, out string description)
    {
        if (isMandatory && stringToCheck.Trim().Length == 0)
        {
            description = "Field cannot be empty";
            return false;
        }
        if (stringToCheck.Trim().Length > length)
        {
            description = string.Format("Length should be less than {0} characters", length);
            return false;
        }
        description = string.Empty;
        return true;
    }

    /// <summary>
    /// Fails on any character other than 0 to 9, so spaces, '+' and '-' are refused, while an empty
    /// string passes because nothing in it matches.
    /// </summary>
    private bool ValidatePhoneNumber(string strNumber)
    {
        Regex objNotNumberPattern = new Regex("[^0-9]");
        return (!objNotNumberPattern.IsMatch(strNumber));
    }

    /// <summary>
    /// Parses the trimmed text as an unsigned 64-bit integer and accepts only values above zero.
    /// Zero, any minus sign, decimals and values beyond UInt64.MaxValue fail.
    /// </summary>
    private bool ValidateNumber(string numberToCheck)
    {
        UInt64 total = 0;

        if (UInt64.TryParse(numberToCheck.Trim(), out total))
        {
            if (total > 0)
                return true;
            else
                return false;
        }
        else
            return false;
    }

    /// <summary>
    /// Parses with the current culture and accepts values from 0 up to, but not including,
    /// 100000000000; for example 99999999999.99 passes and 100000000000 fails.
    /// </summary>
    private bool ValidateDecimalNumber(string decimalNumber)
    {
        double number;
        bool success = false;
        if (double.TryParse(decimalNumber, out number))
        {
            if (number < 100000000000 && number >= 0)
            {
                success = true;
            }
            else
            {
                success = false;
            }
        }
        else
        {
            success = false;
        }
        return success;
    }

    /// <summary>
    /// Same upper bound as the one-argument version; allowNegative only removes the lower bound of
    /// 0.
    /// </summary>
    private bool ValidateDecimalNumber(string decimalNumber, bool allowNegative)
    {
        double number;
        bool success = false;
        if (double.TryParse(decimalNumber, out number))
        {
            if (allowNegative)
            {
                if (number < 100000000000)
                {
                    success = true;
                }
                else
                {
                    success = false;
                }
            }
            else
            {
                if (number < 100000000000 && number >= 0)
                {
                    success = true;
                }
                else
                {
                    success = false;
                }
            }

        }
        else
        {
            success = false;
        }
        return success;
    }

    /// <summary>
    /// Letters, digits and spaces are allowed after trimming; an empty or all-space string passes.
    /// </summary>
    private bool ValidateAlphaNumeric(string stringToCheck)
    {
        Regex objNotAlphaNumeric = new Regex("[^a-zA-Z0-9 ]");
        return (!objNotAlphaNumeric.IsMatch(stringToCheck.Trim()));
    }

    /// <summary>
    /// Accepts any text that DateTime.TryParse reads with the current culture, with or without a
    /// time part.
    /// </summary>
    private bool ValidateDate(string dateToValidate)
    {
        DateTime onlyDate;

        if (DateTime.TryParse(dateToValidate, out onlyDate))
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Convert.ToDateTime throws on text it cannot read, so callers need ValidateDate(string) to
    /// pass first. The result depends only on whether the date is on or after 1 April of the year
    /// in hdnFinYear.
    /// </summary>
    private bool ValidateDate(string dateToValidate, bool currentFinancialYear, bool fromDate)
    {
        DateTime fromDateFinancialYear = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 04, 01);
        if (Convert.ToDateTime(dateToValidate) >= fromDateFinancialYear)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Inclusive range from 1 April of the hdnFinYear year to 31 March of the next year; the upper
    /// bound is midnight, so a 31 March value with a later time part is outside the range.
    /// Unreadable text throws.
    /// </summary>
    private bool ValidateDate(string dateToValidate, bool currentFinancialYear)
    {
        DateTime fromDateFinancialYear = new DateTime(Common.ConvertToInt(hdnFinYear.Value), 04, 01);
        DateTime toDateFinancialYear = new DateTime(Common.ConvertToInt(hdnFinYear.Value) + 1, 03, 31);
        if (Convert.ToDateTime(dateToValidate) >= fromDateFinancialYear && Convert.ToDateTime(dateToValidate) <= toDateFinancialYear)
        {
            return true;
        }
        else
        {
            return false;
        }
    }


    /// <summary>
    /// Inclusive check against startDateOfQuarter and EndDateOfQuarter, which btnImportPopUp_Click
    /// sets from the selected quarter before the import starts.
    /// </summary>
    private bool ValidateDateQuarter(string dateToValidate)
    {
        if (Convert.ToDateTime(dateToValidate) <= EndDateOfQuarter && Convert.ToDateTime(dateToValidate) >= startDateOfQuarter)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// True when the end date is the same as or later than the start date; either text failing to
    /// convert throws.
    /// </summary>
    private bool ValidateDate(string employmentFrom, string employmentTo)
    {
        return Convert.ToDateTime(employmentTo) >= Convert.ToDateTime(employmentFrom);
    }

    /// <summary>
    /// Writes the error rows beside the workbook as Errors.xml, with root DocumentElement, and
    /// turns them into ErrorList.html with the ErrorList.xsl template. The template is looked up
    /// under the Templates folder of the parent of the page's directory.
    /// </summary>
    private void GenerateErrorFile(DataSet dataSet, string workbookPath)
    {
        string errorFolder = Directory.GetParent(workbookPath).FullName;

        dataSet.DataSetName = "DocumentElement";
        // The three internal columns are dropped from the first table, or from the first two, so
        // they are left out of the report. DataColumnCollection.Remove throws ArgumentException if
        // any of these columns is missing.
        if (dataSet.Tables.Count == 1)
        {
            dataSet.Tables[0].Columns.Remove("ID_PK");
            dataSet.Tables[0].Columns.Remove("ErrorID");
            dataSet.Tables[0].Columns.Remove("ColumnID");
        }
        else
        {
            dataSet.Tables[0].Columns.Remove("ID_PK");
            dataSet.Tables[0].Columns.Remove("ErrorID");
            dataSet.Tables[0].Columns.Remove("ColumnID");

            dataSet.Tables[1].Columns.Remove("ID_PK");
            dataSet.Tables[1].Columns.Remove("ErrorID");
            dataSet.Tables[1].Columns.Remove("ColumnID");
        }

        // WriteXml replaces any Errors.xml already in the folder.
        dataSet.WriteXml(errorFolder + @"\Errors.xml");

        string templatePath = Server.MapPath(@"..") + @"\Templates\ErrorList.xsl";
        if (System.IO.File.Exists(templatePath) && System.IO.File.Exists(errorFolder + @"\Errors.xml"))
        {
            // XmlWriter.Create makes or empties ErrorList.html before the transform. If the
            // template is missing, only Errors.xml is written.
            using (var writer = System.Xml.XmlWriter.Create(errorFolder + @"\ErrorList.html"))
            {
                if (System.IO.File.Exists(errorFolder + @"//ErrorList.html"))
                {

                    XslCompiledTransform xslCompiler = new XslCompiledTransform();
                    XsltSettings scriptEnabled = new XsltSettings();
                    // Script blocks in the template run only because EnableScript is set; Load
                    // passes no resolver for external references.
                    scriptEnabled.EnableScript = true;

                    xslCompiler.Load(templatePath, scriptEnabled, null);

                    System.Xml.XPath.XPathDocument xPathDoc = new System.Xml.XPath.XPathDocument(errorFolder + @"\Errors.xml");
                    xslCompiler.Transform(xPathDoc, writer);
                }
            }
        }
    }

    /// <summary>
    /// Wraps one error; rowID is stored as given, without the ErrorRow offset used in duplicate-row
    /// messages.
    /// </summary>
    private ErrorList CreateError(int rowID, int columnID, string columnName, string description)
    {
        ErrorList objLstError = new ErrorList();
        objLstError.RowNo = rowID;
        objLstError.ColumnID = columnID;
        objLstError.ColName = columnName;
        objLstError.Description = description;
        return objLstError;
    }

    /// <summary>
    /// Deletes every file in the folder whose extension is exactly ".html" or ".xml"; the match is
    /// case-sensitive, so ".XML" files stay.
    /// </summary>
    private void DeleteErrorFile(string errorFolder)
    {
        if (Directory.Exists(errorFolder))
        {
            string[] files = Directory.GetFiles(errorFolder);
            foreach (string file in files)
            {
                try
                {
                    FileInfo TempFile = new FileInfo(file);
                    if (TempFile.Extension == ".html" || TempFile.Extension == ".xml")
                    {
                        // A read-only flag is cleared first, because File.Delete throws on a
                        // read-only file.
                        if (TempFile.IsReadOnly)
                        {
                            TempFile.IsReadOnly = false;
                        }
                        System.IO.File.Delete(file);
                        // The link is refreshed after each deletion; if nothing is deleted, it
                        // keeps the hidden state set at the start of the import.
                        UpdateErrorLink(errorFolder);
                    }
                }
                catch { }
            }
        }
    }

    /// <summary>
    /// The error link is shown only while Errors.xml exists in the folder; otherwise both links are
    /// hidden and the error link's text and URL are emptied.
    /// </summary>
    private void UpdateErrorLink(string errorFolder)
    {
        int selectedBranchId = SessionHelper.Current.SelectedBranchID;
        int year = Common.ConvertToInt(SessionHelper.Current.FinYear);

        string finYear = Common.ConvertToString(year) + '-' + Common.ConvertToString(year + 1).Substring(2);
        if (System.IO.File.Exists(errorFolder + @"\Errors.xml"))
        {
            hlnkOpenErrors.Visible = true;
            hlnkOpenErrors.Text = "View Error(s)";
            // The link follows the import path: year, branch, Correction, form and quarter.
            hlnkOpenErrors.NavigateUrl = "~\\UserFiles\\" + finYear + @"\" + selectedBranchId + "\\Correction\\" + _formType + "\\Q" + (int)_quarter + "\\ExcelImport\\ErrorList.html";
        }
        else
        {
            hlnkOpenErrors.Visible = false;
            hlnkOpenErrors.Text = string.Empty;
            hlnkOpenErrors.NavigateUrl = string.Empty;
            hlnkMastersList.Visible = false;
        }
    }
    #endregion

    #region Unlinked check box

    /// <summary>
    /// Resets paging to page 1 with 10 rows. While unlinked details are shown, the exclude checkbox
    /// and the correction-type list are disabled. totalCount is set only by LoadExistingDeductions,
    /// so when the box is checked UpdateStatus receives 0.
    /// </summary>
    protected void chkShowUnlinkDedDetails_CheckedChanged(object sender, EventArgs e)
    {
        hdnViewExistingPageIndex.Value = "1";
        hdnViewExistingPageSize.Value = "10";
        int totalCount = 0;
        if (chkShowUnlinkDedDetails.Checked)
        {
            chkShowExcludeDedDetails.Enabled = false;
            ddlCorrectionType.Enabled = false;
            ShowUnlinkedDedDetails();
        }
        else
        {
            chkShowExcludeDedDetails.Enabled = true;
            ddlCorrectionType.Enabled = true;
            ddlCorrectionType.SelectedIndex = 0;
            // The correction-type list goes back to its first item before the normal list is
            // loaded, so the reload starts from the default type.
            LoadExistingDeductions(1, 10, out totalCount);
        }


        UpdateStatus(Common.ConvertToInt(hdnViewExistingPageIndex.Value), totalCount, Common.ConvertToInt(hdnViewExistingPageSize.Value));
    }

    /// <summary>
    /// Reloads page 1 with 10 rows, passing the pending update, delete, excluded and unlinked lists
    /// kept in hidden fields, then refreshes the count. It clears the edit controls, shows paging
    /// again and sets editClicked back to 0.
    /// </summary>
    protected void btnShowAll_Click(object sender, EventArgs e)
    {
        LoadUpdatedDeductions(1, 10, hdnUpdateItems.Value, hdnDelete.Value, hdnExcludedItems.Value, hdnUnlinkedDedItems.Value);
        int totalCount = GetDeductionsCount();
        UpdateStatusOfUpdatedDeds(1, totalCount, 10);
        ClearAllControls();
        navPanel.Visible = true;
        tblPagination.Visible = true;
        editClicked = 0;
    }

    #endregion

    #region UI Controls Loading Methods
    /// <summary>
    /// Only SectionId and SectionName are copied into the new items that are bound. When ShortDesc
    /// is empty, the Description is shown after the name; otherwise ShortDesc is shown after the
    /// section name.
    /// </summary>
    private void LoadSection()
    {
        List<TaxSections> sections = new DeductionFacade().GetTaxSections(SessionHelper.Current.SelectedBranchID, (int)this._formType, (int)this._quarter);
        // For Form 24Q with hdnAllow92A92B set to "1", sections without a ShortDesc are labelled
        // with TaxName instead of SectionName.
        if (hdnAllow92A92B.Value == "1" && this._formType == FormType.Form24Q)
        {
            sections= sections.Select(ts => new TaxSections()
                            { SectionId = ts.SectionId, 
                              SectionName = ts.ShortDesc == string.Empty ? ts.TaxName + " - " + ts.Description : ts.SectionName + " - " + ts.ShortDesc
                            }).ToList();
        }
        else
        {
            sections= sections.Select(ts => new TaxSections()
                                { SectionId = ts.SectionId, 
                                  SectionName = ts.ShortDesc == string.Empty ? ts.SectionName + " - " + ts.Description : ts.SectionName + " - " + ts.ShortDesc
                                }).ToList();
        }
        chkSections.DataSource = sections;
        chkSections.DataTextField = "SectionName";
        chkSections.DataValueField = "SectionId";
        chkSections.DataBind();
        // Every click on the checkbox list calls the client function SetSection.
        chkSections.Attributes.Add("onClick", "SetSection();");
    }

    private void LoadChallanSerialNos()
    {
        // Serial numbers are read for the selected branch, form and quarter.
        var challans = new CorrectionFacade().GetCorrChallanSlNos(SessionHelper.Current.SelectedBranchID, (int)this._formType, (int)this._quarter);
        // Distinct works on the anonymous type by value, so each challan serial number appears
        // once. "Select" with value -1 is inserted at the top afterwards.
        var challanNos = challans.Select(ded => new { ChallanNo = ded.ChallanSerialNo }).ToList().Distinct();
        // Text and value are both the serial number, so the selected value is the serial itself,
        // or -1 when nothing is chosen.
        ddlChaSlNo.DataSource = challanNos;
        ddlChaSlNo.DataTextField = "ChallanNo";
        ddlChaSlNo.DataValueField = "ChallanNo";
        ddlChaSlNo.DataBind();
        ddlChaSlNo.Items.Insert(0, new ListItem("Select", "-1"));

    }
    #endregion
}
