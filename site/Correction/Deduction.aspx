<%@ Page Language="C#" MasterPageFile="~/SaralTDS.master" Inherits="Correction_Deduction" %>
<%@ Register Assembly="TdsCorrection" Namespace="AjaxControlToolkit" TagPrefix="ajaxToolkit" %>
<asp:Content ID="Content1" ContentPlaceHolderID="ContentPlaceHolder1" runat="server">
<script type="text/javascript">
    // Server IDs become client IDs with the naming-container prefix; it is read once from hdnFormType.
    var idPrefix = null;
    function el(id) {
        if (idPrefix === null) {
            var inputs = document.getElementsByTagName('input');
            for (var i = 0; i < inputs.length; i++) {
                var k = inputs[i].id.lastIndexOf('hdnFormType');
                if (k >= 0 && k + 11 == inputs[i].id.length) { idPrefix = inputs[i].id.substring(0, k); break; }
            }
        }
        return document.getElementById((idPrefix || '') + id);
    }
    function num(id) { var e = el(id); var v = e ? parseFloat(e.value) : NaN; return isNaN(v) ? 0 : v; }
    function show(id, visible) { var e = el(id); if (e) e.style.display = visible ? '' : 'none'; }
    function finYear() { return parseInt(el('hdnFinYear').value, 10) || 0; }

    // Shows the rows that belong to the form and year: the 27Q details from 2013 on, the certificate row.
    function DisplayControls() {
        show('rowMoreDetails', el('hdnFormType').value == 'Form27' && finYear() > 2012);
        SetNonDedReason();
    }

    // Amounts follow payment and rates unless the tax details are editable (chkEdit); the tax deducted is
    // their sum, and a non-zero tax marks the deduction date (colour kept in hdnSetColor for the server).
    function CalculateValues() {
        var round = function (v) { return el('hdnRoundOff').value == '1' ? Math.round(v) : Math.round(v * 100) / 100; };
        var it = num('txtITAmount'), sur = num('txtSurchargeAmount'), cess = num('txtEduCessAmount');
        if (!el('chkEdit').checked) {
            if (el('hdnFormType').value != 'Form24') { it = round(num('txtAmountOfPayment') * num('txtITRate') / 100); el('txtITAmount').value = it; }
            sur = round(it * num('txtSurchargeRate') / 100); el('txtSurchargeAmount').value = sur;
            cess = round((it + sur) * num('txtEduCessRate') / 100); el('txtEduCessAmount').value = cess;
        }
        var tax = round(it + sur + cess);
        el('txtTaxDeducted').value = tax;
        el('hdnSetColor').value = tax > 0 ? '#E5E5E5' : 'White';
        el('txtTaxDedDate').style.backgroundColor = el('hdnSetColor').value;
    }

    // The certificate number belongs to reason "1" (lower/no deduction u/s 197), shown from 2013 on.
    function SetNonDedReason() {
        var reason = el('ddlNonDeductionReason');
        show('rowCertNo', reason != null && reason.value == '1' && finYear() > 2012);
        if (el('hdnFormType').value != 'Form24') ValidatePANforTransporter();
    }

    // Reason "4" of 26Q (no deduction u/s 194C(6)) is allowed only for a transporter with a valid PAN.
    function ValidatePANforTransporter() {
        var reason = el('ddlNonDeductionReason');
        if (reason == null || el('hdnFormType').value != 'Form26' || reason.value != '4' || el('hdnIsTran').value == '') return true;
        if (el('hdnIsTran').value == 'True' && /^[A-Za-z]{5}\d{4}[A-Za-z]$/.test(el('hdnIsValidPAN').value)) return true;
        alert('No deduction u/s 194C(6) is allowed only for a transporter with a valid PAN.');
        reason.selectedIndex = 0;
        return false;
    }

    // chkEdit: the tax amounts are typed when checked and calculated when not.
    function EnableDisableControls() {
        var ids = el('hdnFormType').value == 'Form24' ? ['txtEduCessAmount'] : ['txtITAmount', 'txtSurchargeAmount', 'txtEduCessAmount'];
        for (var i = 0; i < ids.length; i++) { if (el(ids[i])) el(ids[i]).disabled = !el('chkEdit').checked; }
        CalculateValues();
    }

    // The ticked sections of chkSections go into txtSection as their codes, comma-separated (e.g. "194C,194J").
    function SetSection() {
        var labels = el('chkSections').getElementsByTagName('label'), codes = [];
        for (var i = 0; i < labels.length; i++) {
            var box = document.getElementById(labels[i].htmlFor);
            if (box && box.checked) codes.push((labels[i].textContent || labels[i].innerText).split(' - ')[0]);
        }
        el('txtSection').value = codes.join(',');
        el('hdnIsSearchParameterChanged').value = '1';
    }

    // First render: the search panel starts closed.
    function SetStatus() {
        el('hdnSearch').value = '0';
        SetSearchPanelVisibility();
    }

    // After a postback the search panel stays open or closed as hdnSearch says.
    function SetSearchPanelVisibility() {
        show('pnlSearch', el('hdnSearch').value == '1');
    }

    // A deductee picked in the name lookup (autoCompleteExtender): its value is "serial no|PAN".
    function DeducteeSelected(source, eventArgs) {
        var v = eventArgs.get_value().split('|');
        el('hdnDeducteeSlNo').value = v[0];
        el('txtPAN').value = v[1];
    }

    // Ticks or clears every row checkbox boxId of one repeater; returns false so the link does not post back.
    function SelectAllRows(repeaterId, boxId, state) {
        var inputs = document.getElementsByTagName('input');
        for (var i = 0; i < inputs.length; i++) {
            var n = inputs[i].id;
            if (inputs[i].type == 'checkbox' && !inputs[i].disabled && n.indexOf(repeaterId + '_') >= 0 && n.indexOf('_' + boxId) >= 0) inputs[i].checked = state;
        }
        return false;
    }
</script>
<asp:UpdatePanel ID="updatePanel" runat="server" OnLoad="updatePanelDeduction_Load">
<Triggers>
    <asp:PostBackTrigger ControlID="btnImportPopUp" />
</Triggers>
<ContentTemplate>
    <asp:Panel ID="pnlBulkExport" runat="server" CssClass="modalPopup">
        <asp:Label ID="lblBulkExport" runat="server" Text="Exporting, please wait..." />
    </asp:Panel>
    <asp:Panel ID="pnlBulkImport" runat="server" CssClass="modalPopup">
        <asp:Label ID="lblBulkImport" runat="server" Text="Importing, please wait..." />
    </asp:Panel>
    <asp:Panel ID="pnlUpBlkUpdate" runat="server" CssClass="modalPopup">
        <asp:Label ID="lblExport_Heading" runat="server" Text="Bulk correction" /><br />
        <input type="radio" id="rbBulkUpdate" name="rbBulkType" checked="checked" /><label for="rbBulkUpdate">Update</label>
        <input type="radio" id="rbBulkDelete" name="rbBulkType" /><label for="rbBulkDelete">Delete</label><br />
        Correction type:
        <asp:DropDownList ID="ddlBlkUpdateType" runat="server">
            <asp:ListItem Text="Select" Value="0" />
            <asp:ListItem Text="IncomeTax" Value="1" />
            <asp:ListItem Text="Surcharge" Value="2" />
            <asp:ListItem Text="EduCess" Value="3" />
            <asp:ListItem Text="TaxDeducted" Value="4" />
        </asp:DropDownList><br />
        <asp:Button ID="btnOk" runat="server" Text="Ok" OnClick="btnOk_Click" OnClientClick="el('hdnBulkUpdateType').value = document.getElementById('rbBulkDelete').checked ? '2' : '3';" />
        <asp:Button ID="btnClosePopUp" runat="server" Text="Close" />
    </asp:Panel>
    <asp:Panel ID="pnlImport" runat="server" CssClass="modalPopup">
        <asp:Label ID="lblImport_Heading" runat="server" Text="Import corrected workbook (.xls)" /><br />
        <asp:FileUpload ID="fileUpload" runat="server" /><br />
        <asp:Button ID="btnImportPopUp" runat="server" Text="Import" OnClick="btnImportPopUp_Click" />
        <asp:Button ID="btnCloseImportPopUp" runat="server" Text="Close" />
    </asp:Panel>

    <asp:HiddenField ID="hdnChallanAmount" runat="server" />
    <asp:HiddenField ID="hdnViewExistingPageSize" runat="server" Value="10" />
    <asp:HiddenField ID="hdnViewExistingPageIndex" runat="server" Value="1" />
    <asp:HiddenField ID="hdnUpdatedDedsPageSize" runat="server" Value="10" />
    <asp:HiddenField ID="hdnUpdatedDedsPageIndex" runat="server" Value="1" />
    <asp:HiddenField ID="hdnBulkUpdatePageIndex" runat="server" Value="1" />
    <asp:HiddenField ID="hdnBulkUpdatePageSize" runat="server" Value="10" />
    <asp:HiddenField ID="hdnSelectedItems" runat="server" />
    <asp:HiddenField ID="hdnAddedItems" runat="server" />
    <asp:HiddenField ID="hdnUpdateItems" runat="server" />
    <asp:HiddenField ID="hdnPANUpdateItems" runat="server" />
    <asp:HiddenField ID="hdnExcludedItems" runat="server" />
    <asp:HiddenField ID="hdnUnlinkedDedItems" runat="server" />
    <asp:HiddenField ID="hdnDelete" runat="server" />
    <asp:HiddenField ID="hdnFormType" runat="server" />
    <asp:HiddenField ID="hdnFinYear" runat="server" />
    <asp:HiddenField ID="hdnDeducteeSlNo" runat="server" />
    <asp:HiddenField ID="hdnPanDeducteeSlNo" runat="server" />
    <asp:HiddenField ID="hdnQuarter" runat="server" />
    <asp:HiddenField ID="hdnDeductionSlNo" runat="server" />
    <asp:HiddenField ID="hdnChallanSlNo" runat="server" />
    <asp:HiddenField ID="hdnCorrStatus" runat="server" />
    <asp:HiddenField ID="hdnIsNilChallan" runat="server" />
    <asp:HiddenField ID="hdnSetColor" runat="server" Value="White" />
    <asp:HiddenField ID="hdnIsCorrEReturnValid" runat="server" />
    <asp:HiddenField ID="hdnIsTran" runat="server" />
    <asp:HiddenField ID="hdnIsValidPAN" runat="server" />
    <asp:HiddenField ID="hdnIsExcludedDed" runat="server" />
    <asp:HiddenField ID="hdnIsUnlinkedDed" runat="server" />
    <asp:HiddenField ID="hdnBulkUpdateType" runat="server" />
    <asp:HiddenField ID="hdnRoundOff" runat="server" />
    <asp:HiddenField ID="hdnSectionID" runat="server" />
    <asp:HiddenField ID="hdnDeductorStatus" runat="server" />
    <asp:HiddenField ID="hdnAllow92A92B" runat="server" />
    <asp:HiddenField ID="hdnisDelete" runat="server" />
    <asp:HiddenField ID="hdnisUpdate" runat="server" />
    <asp:HiddenField ID="hdnBulkDedSlNo" runat="server" />
    <asp:HiddenField ID="hdnGender" runat="server" Value="0" />
    <asp:HiddenField ID="hdnSeniorCitizen" runat="server" Value="0" />
    <asp:HiddenField ID="hdnChallanSectionID" runat="server" />
    <asp:HiddenField ID="hdnisUpdated" runat="server" />
    <asp:HiddenField ID="hdnIsSearchParameterChanged" runat="server" />
    <asp:HiddenField ID="hdnSearch" runat="server" Value="0" />

    <ajaxToolkit:ModalPopupExtender ID="popUpBlkUpdate" runat="server" TargetControlID="btnBlkUpdate" PopupControlID="pnlUpBlkUpdate" CancelControlID="btnClosePopUp" BackgroundCssClass="modalBackground" />
    <ajaxToolkit:ModalPopupExtender ID="popUpImport" runat="server" TargetControlID="btnImport" PopupControlID="pnlImport" CancelControlID="btnCloseImportPopUp" BackgroundCssClass="modalBackground" />
    <ajaxToolkit:ModalPopupExtender ID="popUpBulkExport" runat="server" TargetControlID="lblBulkExport" PopupControlID="pnlBulkExport" BackgroundCssClass="modalBackground" />
    <ajaxToolkit:ModalPopupExtender ID="popUpBulkImport" runat="server" TargetControlID="lblBulkImport" PopupControlID="pnlBulkImport" BackgroundCssClass="modalBackground" />

    <asp:MultiView ID="mvDeduction" runat="server" ActiveViewIndex="0">
    <asp:View ID="vwDeduction" runat="server">
        <ajaxToolkit:CollapsiblePanelExtender ID="pnlChallanCollapsible" runat="server" TargetControlID="pnlChallan" ExpandControlID="pnlChallanHeader" CollapseControlID="pnlChallanHeader" ImageControlID="imgToggle" Collapsed="false" />
        <ajaxToolkit:CollapsiblePanelExtender ID="pnlDetailsCollapsible" runat="server" TargetControlID="pnlMoreDetails" ExpandControlID="pnlDetailsHead" CollapseControlID="pnlDetailsHead" ImageControlID="ImgToggleDetails" Collapsed="true" />
        <table>
            <tr>
                <td>Serial No</td>
                <td><asp:TextBox ID="txtSlNo" runat="server" Enabled="false" /></td>
                <td>Name</td>
                <td>
                    <asp:TextBox ID="txtName" runat="server" />
                    <ajaxToolkit:AutoCompleteExtender ID="autoCompleteExtender" runat="server" TargetControlID="txtName" MinimumPrefixLength="1" OnClientItemSelected="DeducteeSelected" />
                </td>
                <td>PAN</td>
                <td><asp:TextBox ID="txtPAN" runat="server" MaxLength="10" /></td>
            </tr>
            <tr>
                <td>Section</td>
                <td colspan="5">
                    <asp:DropDownList ID="ddlSection" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlSection_SelectedIndexChanged" />
                    <asp:Button ID="btnSectionHelp" runat="server" Text="?" OnClientClick="var s = el('ddlSection'); if (s.selectedIndex >= 0) alert(s.options[s.selectedIndex].text); return false;" />
                </td>
            </tr>
            <tr id="trAmtCashDrawn" runat="server" visible="false">
                <td>Amount of cash drawn</td>
                <td colspan="5"><asp:TextBox ID="txtAmtCashDrawn" runat="server" onchange="CalculateValues();" /></td>
            </tr>
            <tr>
                <td>Amount paid/credited</td>
                <td><asp:TextBox ID="txtAmountOfPayment" runat="server" onchange="CalculateValues();" /></td>
                <td>Paid/credited date</td>
                <td colspan="3"><asp:TextBox ID="txtCreditedDate" runat="server" /> (dd/mm/yyyy)</td>
            </tr>
            <tr>
                <td><asp:Label ID="lblIncomeTaxPercAndAmnt" runat="server" Text="Income Tax % / Amount" /></td>
                <td>
                    <asp:TextBox ID="txtITRate" runat="server" onchange="CalculateValues();" />
                    <asp:TextBox ID="txtITAmount" runat="server" onchange="CalculateValues();" />
                </td>
                <td>Surcharge % / Amount</td>
                <td>
                    <asp:TextBox ID="txtSurchargeRate" runat="server" onchange="CalculateValues();" />
                    <asp:TextBox ID="txtSurchargeAmount" runat="server" onchange="CalculateValues();" />
                </td>
                <td>Education cess % / Amount</td>
                <td>
                    <asp:TextBox ID="txtEduCessRate" runat="server" onchange="CalculateValues();" />
                    <asp:TextBox ID="txtEduCessAmount" runat="server" onchange="CalculateValues();" />
                    <asp:CheckBox ID="chkEdit" runat="server" Text="Edit tax details" Checked="true" />
                </td>
            </tr>
            <tr>
                <td>Tax deducted % / Amount</td>
                <td>
                    <asp:TextBox ID="txtTaxRate" runat="server" />
                    <asp:TextBox ID="txtTaxDeducted" runat="server" />
                </td>
                <td>Tax deducted date</td>
                <td><asp:TextBox ID="txtTaxDedDate" runat="server" /></td>
                <td colspan="2"><asp:CheckBox ID="chkBookEntry" runat="server" Text="Book entry" /></td>
            </tr>
            <tr>
                <td>Reason for non-deduction</td>
                <td colspan="5"><asp:DropDownList ID="ddlNonDeductionReason" runat="server" onchange="SetNonDedReason();" /></td>
            </tr>
            <tr id="rowCertNo" runat="server">
                <td>Certificate No</td>
                <td colspan="5"><asp:TextBox ID="txtCertNo" runat="server" MaxLength="10" /></td>
            </tr>
            <tr>
                <td><asp:Label ID="lblGrossingUpIndicator" runat="server" Text="Grossing up" /></td>
                <td colspan="5">
                    <asp:DropDownList ID="ddlGrossingUpIndicator" runat="server">
                        <asp:ListItem Text="Yes" Value="True" />
                        <asp:ListItem Text="No" Value="False" Selected="True" />
                    </asp:DropDownList>
                </td>
            </tr>
            <tr>
                <td colspan="6">
                    <asp:Panel ID="PnlResidentDetails" runat="server" Visible="false">
                        <div id="Div1" runat="server">
                            Deductee is non-resident
                            <asp:DropDownList ID="ddlDedNonRes" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlDedNonRes_SelectedIndexChanged">
                                <asp:ListItem Text="No" Value="N" />
                                <asp:ListItem Text="Yes" Value="Y" />
                            </asp:DropDownList>
                            Permanent establishment in India
                            <asp:DropDownList ID="ddlDedPerEstaIndia" runat="server">
                                <asp:ListItem Text="No" Value="N" />
                                <asp:ListItem Text="Yes" Value="Y" />
                            </asp:DropDownList>
                        </div>
                    </asp:Panel>
                </td>
            </tr>
            <tr>
                <td colspan="6">
                    <asp:Panel ID="pnlChallanHeader" runat="server">
                        <asp:Image ID="imgToggle" runat="server" AlternateText="+/-" /> Challan
                    </asp:Panel>
                    <asp:Panel ID="pnlChallan" runat="server">
                        <div id="challanDiv" runat="server">
                            Challan serial No
                            <asp:TextBox ID="txtChallanID" runat="server" OnTextChanged="ddlChallanID_SelectedIndexChanged" onchange="el('hdnChallanSlNo').value = this.value;" />
                            <ajaxToolkit:AutoCompleteExtender ID="autoCompleteExtender1" runat="server" TargetControlID="txtChallanID" MinimumPrefixLength="1" />
                            Total amount
                            <asp:TextBox ID="txtTotalAmount" runat="server" Enabled="false" />
                        </div>
                    </asp:Panel>
                </td>
            </tr>
            <tr id="rowMoreDetails" runat="server">
                <td id="Td2" runat="server" colspan="6">
                    <asp:Panel ID="pnlDetailsHead" runat="server">
                        <asp:Image ID="ImgToggleDetails" runat="server" AlternateText="+/-" /> More details
                    </asp:Panel>
                    <asp:Panel ID="pnlMoreDetails" runat="server">
                        <div id="Div2" runat="server">
                            TDS rate as per
                            <asp:DropDownList ID="ddlRateType" runat="server">
                                <asp:ListItem Text="Select" Value="0" />
                                <asp:ListItem Text="Income Tax Act" Value="A" />
                                <asp:ListItem Text="DTAA" Value="B" />
                            </asp:DropDownList>
                            Acknowledgement No
                            <asp:TextBox ID="txtAckNo" runat="server" /><br />
                            Nature of remittance
                            <asp:DropDownList ID="ddlNatureofRemittance" runat="server" />
                            Country
                            <asp:DropDownList ID="ddlCountries" runat="server" /><br />
                            E-mail <asp:TextBox ID="txtEmailDed" runat="server" />
                            Contact No <asp:TextBox ID="txtContactNoDed" runat="server" /><br />
                            Address <asp:TextBox ID="txtAddressDed" runat="server" />
                            Identification No <asp:TextBox ID="txtIdentNumDed" runat="server" />
                        </div>
                    </asp:Panel>
                </td>
            </tr>
            <tr>
                <td id="rwNote" runat="server" colspan="6"><asp:Label ID="lblmsg" runat="server" /></td>
            </tr>
        </table>
        <asp:Button ID="btnViewExisting" runat="server" Text="View Existing" OnClick="btnViewExisting_Click" />
        <asp:Button ID="btnNew" runat="server" Text="New" OnClick="btnNew_Click" />
        <asp:Button ID="btnUpdate" runat="server" Text="Save" OnClick="btnUpdate_Click" />
        <asp:Button ID="btnBlkUpdate" runat="server" Text="Bulk Update" OnClick="btnBlkUpdate_Click" />
        <asp:Button ID="btnRemove" runat="server" Text="Remove" OnClick="btnRemove_Click" />
        <asp:Button ID="btnClose" runat="server" Text="Close" OnClick="btnClose_Click" />
        <asp:Button ID="btnOpenSearch" runat="server" Text="Search" OnClick="btnOpenSearch_Click" OnClientClick="el('hdnSearch').value = '1'; SetSearchPanelVisibility();" />

        <asp:Panel ID="pnlSearch" runat="server">
            <table>
                <tr>
                    <td>Serial No</td>
                    <td><asp:TextBox ID="txtSearchDedSerialNo" runat="server" /></td>
                    <td><asp:Label ID="lblSearchSection" runat="server" Text="Section" /></td>
                    <td>
                        <asp:Panel ID="Panel2" runat="server" CssClass="modalPopup">
                            <asp:CheckBoxList ID="chkSections" runat="server" />
                        </asp:Panel>
                        <asp:TextBox ID="txtSection" runat="server" />
                        <ajaxToolkit:PopupControlExtender ID="PopEx" runat="server" TargetControlID="txtSection" PopupControlID="Panel2" />
                    </td>
                </tr>
                <tr>
                    <td>Name</td>
                    <td><asp:TextBox ID="txtSearchName" runat="server" /></td>
                    <td>PAN</td>
                    <td>
                        <asp:DropDownList ID="ddlSearchPAN" runat="server">
                            <asp:ListItem Text="All" Value="-1" />
                            <asp:ListItem Text="Valid PAN" Value="1" />
                            <asp:ListItem Text="Invalid/not available PAN" Value="0" />
                        </asp:DropDownList>
                    </td>
                </tr>
                <tr>
                    <td>Amount from</td>
                    <td><asp:TextBox ID="txtSearchAmountFrom" runat="server" /></td>
                    <td>to</td>
                    <td><asp:TextBox ID="txtSearchAmountTo" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="lblSearchPaidDate" runat="server" Text="Paid date from" /></td>
                    <td><asp:TextBox ID="txtSearchPaidDateFrom" runat="server" /></td>
                    <td>to</td>
                    <td><asp:TextBox ID="txtSearchPaidDateTo" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="lblSearchDeducted" runat="server" Text="Tax deducted from" /></td>
                    <td><asp:TextBox ID="txtSrchTaxDeductedFrom" runat="server" /></td>
                    <td>to</td>
                    <td><asp:TextBox ID="txtSrchTaxDeductedTo" runat="server" /></td>
                </tr>
                <tr>
                    <td><asp:Label ID="lblSearchDeductedDate" runat="server" Text="Deducted date from" /></td>
                    <td><asp:TextBox ID="txtSrchTaxDateFrom" runat="server" /></td>
                    <td>to</td>
                    <td><asp:TextBox ID="txtSrchTaxDateTo" runat="server" /></td>
                </tr>
                <tr>
                    <td>Reason for non-deduction</td>
                    <td id="tdReferenceNo" runat="server" colspan="3"><asp:DropDownList ID="ddlSearchNonDedReason" runat="server" /></td>
                </tr>
            </table>
            <asp:Button ID="btnSearch" runat="server" Text="Search" OnClick="btnSearch_Click" />
            <asp:Button ID="btnShowAll" runat="server" Text="Show All" OnClick="btnShowAll_Click" />
            <asp:Button ID="btnClose1" runat="server" Text="Close" OnClick="btnClose1_Click" OnClientClick="el('hdnSearch').value = '0'; SetSearchPanelVisibility();" />
        </asp:Panel>

        <asp:Panel ID="navPanel" runat="server">
            <asp:Repeater ID="rptrUpdatedDeductions" runat="server" OnItemCommand="rptrUpdatedDeductions_ItemCommand" OnItemDataBound="rptrUpdatedDeductions_ItemDataBound">
                <HeaderTemplate>
                    <table class="grid">
                        <tr>
                            <th></th>
                            <th>Status</th>
                            <th>Sl No</th>
                            <th>Name</th>
                            <th>PAN</th>
                            <th>Amount paid</th>
                            <th>Paid date</th>
                            <th id="ITRateHeader" runat="server">IT rate</th>
                            <th>Income tax</th>
                            <th>Surcharge</th>
                            <th>Cess</th>
                            <th id="TaxRateHeader" runat="server">Tax rate</th>
                            <th>Tax deducted</th>
                            <th>Deducted date</th>
                            <th>Challan</th>
                            <th>Reason for non-deduction</th>
                            <th id="thCertNo" runat="server">Certificate No</th>
                            <th id="BookEntryHeader" runat="server">Book entry</th>
                            <th id="GrossingUpHeader" runat="server">Grossing up</th>
                        </tr>
                </HeaderTemplate>
                <ItemTemplate>
                        <tr>
                            <td><asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandName="Edit" CommandArgument='<%# Eval("SerialNo") %>' /></td>
                            <td><asp:Label ID="lblCorrType" runat="server" Text='<%# Eval("Status") %>' /></td>
                            <td><asp:Label ID="lblDedSerialNo" runat="server" Text='<%# Eval("SerialNo") %>' /></td>
                            <td><%# Eval("DeducteeName") %></td>
                            <td><%# Eval("PAN") %></td>
                            <td><%# Eval("PaymentMade") %></td>
                            <td><%# Eval("PaymentDate") %></td>
                            <td id="ITRateData" runat="server"><%# Eval("IncomeTaxRate") %></td>
                            <td><%# Eval("IncomeTax") %></td>
                            <td><%# Eval("Surcharge") %></td>
                            <td><%# Eval("EducationCess") %></td>
                            <td id="TaxRateData" runat="server"><%# Eval("TaxDeductedRate") %></td>
                            <td><%# Eval("TaxDeducted") %></td>
                            <td><%# Eval("TaxDeductedDate") %></td>
                            <td><%# Eval("ChallanNo") %></td>
                            <td><%# Eval("NonDedReasonText") %></td>
                            <td id="tdCertNo" runat="server"><%# Eval("CerNo") %></td>
                            <td id="BookEntryData" runat="server"><%# Eval("BookEntry") %></td>
                            <td id="GrossingUpData" runat="server"><%# Eval("GrossUp") %></td>
                        </tr>
                </ItemTemplate>
                <FooterTemplate>
                    </table>
                </FooterTemplate>
            </asp:Repeater>
        </asp:Panel>
        <table id="tblPagination" runat="server">
            <tr>
                <td>
                    <asp:Label ID="lblUpdatedDedsRecPerPage" runat="server" Text="Records per page" />
                    <asp:DropDownList ID="ddlUpdatedDedsGoTo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="ddlUpdatedDedsGoTo_SelectedIndexChanged">
                        <asp:ListItem Text="10" Value="10" />
                        <asp:ListItem Text="20" Value="20" />
                        <asp:ListItem Text="50" Value="50" />
                        <asp:ListItem Text="100" Value="100" />
                    </asp:DropDownList>
                </td>
                <td><asp:Label ID="lblUpdatedDedsGridStatus" runat="server" /></td>
                <td>
                    <asp:Button ID="btnUpdatedDedsFirst" runat="server" Text="|&lt;" OnClick="btnUpdatedDedsFirst_Click" />
                    <asp:Button ID="btnUpdatedDedsPrevious" runat="server" Text="&lt;" OnClick="btnUpdatedDedsPrevious_Click" />
                    <asp:TextBox ID="txtUpdatedDedsGoToPage" runat="server" AutoPostBack="true" OnTextChanged="txtUpdatedDedsGoToPage_TextChanged" />
                    <asp:Button ID="btnUpdatedDedsNext" runat="server" Text="&gt;" OnClick="btnUpdatedDedsNext_Click" />
                    <asp:Button ID="btnUpdatedDedsLast" runat="server" Text="&gt;|" OnClick="btnUpdatedDedsLast_Click" />
                </td>
            </tr>
        </table>
    </asp:View>

    <asp:View ID="vwViewExisting" runat="server">
        <table>
            <tr>
                <td>Section</td>
                <td><asp:DropDownList ID="ddlViewExistingSection" runat="server" /></td>
                <td>Name</td>
                <td><asp:TextBox ID="txtViewExisitingName" runat="server" /></td>
                <td>Challan serial No</td>
                <td><asp:DropDownList ID="ddlChaSlNo" runat="server" /></td>
                <td><asp:Button ID="btnViewExistingLoad" runat="server" Text="Load" OnClick="btnViewExistingLoad_Click" /></td>
            </tr>
        </table>
        <ajaxToolkit:MutuallyExclusiveCheckBoxExtender ID="MutuallyExclusiveCheckBoxExtender2" runat="server" TargetControlID="chkShowExcludeDedDetails" Key="ViewExisting" />
        <asp:CheckBox ID="chkShowExcludeDedDetails" runat="server" Text="Show excluded deductions" AutoPostBack="true" OnCheckedChanged="chkShowExcludeDedDetails_CheckedChanged" />
        <ajaxToolkit:MutuallyExclusiveCheckBoxExtender ID="MutuallyExclusiveCheckBoxExtender1" runat="server" TargetControlID="chkShowAllRecords" Key="ViewExisting" />
        <asp:CheckBox ID="chkShowAllRecords" runat="server" Text="Show all records" AutoPostBack="true" OnCheckedChanged="chkShowAllRecords_CheckedChanged" />
        <asp:CheckBox ID="chkShowUnlinkDedDetails" runat="server" Text="Show unlinked deductions" AutoPostBack="true" OnCheckedChanged="chkShowUnlinkDedDetails_CheckedChanged" />
        <table>
            <tr>
                <td id="rptrTD" runat="server">
                    <asp:Panel ID="viewExistingNavPanel" runat="server">
                        <asp:Repeater ID="rptrExistingDeductions" runat="server" OnItemDataBound="rptrExistingDeductions_ItemDataBound">
                            <HeaderTemplate>
                                <table class="grid">
                                    <tr>
                                        <th id="thSelect" runat="server">Select</th>
                                        <th>Sl No</th>
                                        <th>Name</th>
                                        <th>PAN</th>
                                        <th>Section</th>
                                        <th>Amount paid</th>
                                        <th>Paid date</th>
                                        <th id="ITRateHeader" runat="server">IT rate</th>
                                        <th>Income tax</th>
                                        <th>Surcharge</th>
                                        <th>Cess</th>
                                        <th id="TaxRateHeader" runat="server">Tax rate</th>
                                        <th>Tax deducted</th>
                                        <th>Deducted date</th>
                                        <th>Challan</th>
                                        <th>Reason for non-deduction</th>
                                        <th id="BookEntryHeader" runat="server">Book entry</th>
                                        <th id="GrossingUpHeader" runat="server">Grossing up</th>
                                    </tr>
                            </HeaderTemplate>
                            <ItemTemplate>
                                    <tr>
                                        <td id="tdSelect" runat="server"><asp:CheckBox ID="chkExistingDedsSelect" runat="server" /></td>
                                        <td>
                                            <asp:Label ID="lblDedSlNo" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "SLNO" : "SerialNo") %>' />
                                            <asp:Label ID="lblNonDedReasonValue" runat="server" Visible="false" Text='<%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "NONDEDREASON" : "NonDeductionReason") %>' />
                                        </td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "NAME" : "DeducteeName") %></td>
                                        <td><%# Eval("PAN") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "SECTION" : "SectionName") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "AMOUNT_PAY" : "PaymentMade") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "CREDITEDDATE" : "PaymentDate") %></td>
                                        <td id="ITRateData" runat="server"><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "ITRATE" : "IncomeTaxRate") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "ITAMT" : "IncomeTax") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "SURCHARGEAMT" : "Surcharge") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "ECAMT" : "EducationCess") %></td>
                                        <td id="TaxRateData" runat="server"><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "TAXDEDUCTEDRATE" : "TaxDeductedRate") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "TAXDEDAMT" : "TaxDeducted") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "DEDUP" : "TaxDeductedDate") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "BSR" : "ChallanNo") %></td>
                                        <td><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "NONDEDREASON_VALUE" : "NonDedReasonText") %></td>
                                        <td id="BookEntryData" runat="server"><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "BOOKENTRY" : "BookEntry") %></td>
                                        <td id="GrossingUpData" runat="server"><%# Eval(Container.DataItem.GetType().GetProperty("SLNO") != null ? "GROSSING" : "GrossUp") %></td>
                                    </tr>
                            </ItemTemplate>
                            <FooterTemplate>
                                </table>
                            </FooterTemplate>
                        </asp:Repeater>
                    </asp:Panel>
                    <asp:Label ID="lblViewExistingRecords" runat="server" Text="Records per page" />
                    <asp:DropDownList ID="cmbViewExistingGoTo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbViewExistingGoTo_SelectedIndexChanged">
                        <asp:ListItem Text="10" Value="10" />
                        <asp:ListItem Text="20" Value="20" />
                        <asp:ListItem Text="50" Value="50" />
                        <asp:ListItem Text="100" Value="100" />
                    </asp:DropDownList>
                    <asp:Label ID="lblViewExistingGridStatus" runat="server" />
                    <asp:Button ID="btnViewExistingFirst" runat="server" Text="|&lt;" OnClick="btnViewExistingFirst_Click" />
                    <asp:Button ID="btnViewExistingPrevious" runat="server" Text="&lt;" OnClick="btnViewExistingPrevious_Click" />
                    <asp:TextBox ID="txtViewExistingGoToPage" runat="server" AutoPostBack="true" OnTextChanged="txtViewExistingGoToPage_TextChanged" />
                    <asp:Button ID="btnViewExistingNext" runat="server" Text="&gt;" OnClick="btnViewExistingNext_Click" />
                    <asp:Button ID="btnViewExistingLast" runat="server" Text="&gt;|" OnClick="btnViewExistingLast_Click" />
                </td>
            </tr>
        </table>
        <asp:Label ID="lblSelect" runat="server" Text="Select:" />
        <asp:LinkButton ID="lnkbtnSelectAll" runat="server" Text="All" OnClientClick="return SelectAllRows('rptrExistingDeductions', 'chkExistingDedsSelect', true);" />
        <asp:LinkButton ID="lnkbtnUnSelectAll" runat="server" Text="None" OnClientClick="return SelectAllRows('rptrExistingDeductions', 'chkExistingDedsSelect', false);" />
        Correction type
        <asp:DropDownList ID="ddlCorrectionType" runat="server">
            <asp:ListItem Text="Update" Value="2" />
            <asp:ListItem Text="Delete" Value="4" />
        </asp:DropDownList>
        <asp:Button ID="btnViewExistingAddAll" runat="server" Text="Add All" OnClick="btnViewExistingAddAll_Click" />
        from serial No <asp:TextBox ID="txtSerialNo_From" runat="server" />
        <asp:Button ID="btnViewExistingAdd" runat="server" Text="Add" OnClick="btnViewExistingAdd_Click" />
        <asp:Button ID="btnCreateAll" runat="server" Text="Create All" Visible="false" OnClick="btnCreateAll_Click" />
        <asp:Button ID="btnViewExistingClose" runat="server" Text="Close" OnClick="btnViewExistingClose_Click" />
    </asp:View>

    <asp:View ID="vwBulkUpdate" runat="server">
        <asp:Panel ID="Panel1" runat="server">
            <asp:Repeater ID="rptrUpdatedBulkDeductions" runat="server" OnItemCommand="rptrUpdatedBulkDeductions_ItemCommand" OnItemDataBound="rptrUpdatedBulkDeductions_ItemDataBound">
                <HeaderTemplate>
                    <table class="grid">
                        <tr>
                            <th>Select</th>
                            <th></th>
                            <th>Type</th>
                            <th>Sl No</th>
                            <th>Deductee Sl No</th>
                            <th>Name</th>
                            <th>PAN</th>
                            <th>Section</th>
                            <th>Amount paid</th>
                            <th>Paid date</th>
                            <th id="ITRateHeader" runat="server">IT rate</th>
                            <th>Income tax</th>
                            <th>Surcharge rate</th>
                            <th>Surcharge</th>
                            <th>Cess rate</th>
                            <th>Cess</th>
                            <th id="TaxRateHeader" runat="server">Tax rate</th>
                            <th>Tax deducted</th>
                            <th>Deducted date</th>
                            <th>Challan</th>
                            <th>Reason for non-deduction</th>
                            <th id="BookEntryHeader" runat="server">Book entry</th>
                            <th id="GrossingUpHeader" runat="server">Grossing up</th>
                        </tr>
                </HeaderTemplate>
                <ItemTemplate>
                        <tr>
                            <td><asp:CheckBox ID="chkDedsSelect" runat="server" /></td>
                            <td><asp:LinkButton ID="lnkEdit" runat="server" Text="Edit" CommandName="Edit" CommandArgument='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "DedSerialNo" : "DeductionSerialNo") %>' /></td>
                            <td><asp:Label ID="lblCorrType" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "ACTIONDESC" : "CorrectionType") %>' /></td>
                            <td><asp:Label ID="lblDedSlNo" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "DedSerialNo" : "DeductionSerialNo") %>' /></td>
                            <td><asp:Label ID="lblDeducteeSlNo" runat="server" Text='<%# Eval("DeducteeSerialNo") %>' /></td>
                            <td><asp:Label ID="lblName" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "Name" : "DeducteeName") %>' /></td>
                            <td><asp:Label ID="lblPan" runat="server" Text='<%# Eval("PAN") %>' /></td>
                            <td><%# Eval("SectionName") %><asp:Label ID="lblSecID" runat="server" Visible="false" Text='<%# Eval("SectionId") %>' /></td>
                            <td><asp:Label ID="lblAmtPayment" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "PymtAmt" : "AmountOfPayment") %>' /></td>
                            <td><asp:Label ID="lblPaymentdate" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "PymtDate" : "AmountPaidCreditedDate") %>' /></td>
                            <td id="ITRateData" runat="server"><asp:Label ID="lblIncometaxRate" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "ITRate" : "IncomeTaxRate") %>' /></td>
                            <td><asp:Label ID="lblIncomeTax" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "ITAmt" : "IncomeTaxAmount") %>' /></td>
                            <td><asp:Label ID="lblSurRate" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "SCRate" : "SurchargeRate") %>' /></td>
                            <td><asp:Label ID="lblSur" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "SCAmt" : "SurchargeAmount") %>' /></td>
                            <td><asp:Label ID="lblCessRate" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "ECRate" : "CessRate") %>' /></td>
                            <td><asp:Label ID="lblCess" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "ECAmt" : "CessAmount") %>' /></td>
                            <td id="TaxRateData" runat="server"><asp:Label ID="lblTaxRate" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "TaxRate" : "TaxDeductedRate") %>' /></td>
                            <td><asp:Label ID="lblTaxDed" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "TaxAmt" : "TaxDeducted") %>' /></td>
                            <td><asp:Label ID="lblTaxDedDate" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "TaxDedDt" : "TaxDeductedDate") %>' /></td>
                            <td><asp:Label ID="lblChalanNo" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "BSRCode" : "ChallanSerialNo") %>' /></td>
                            <td><asp:Label ID="lblNonDedRes" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "NonDedReasonName" : "NonDeductionReasonString") %>' /></td>
                            <td id="BookEntryData" runat="server"><asp:Label ID="lblBookEntry" runat="server" Text='<%# Eval(Container.DataItem.GetType().GetProperty("ACTIONDESC") != null ? "bookEntry" : "BookEntryString") %>' /></td>
                            <td id="GrossingUpData" runat="server"><asp:Label ID="lblGrossingUp" runat="server" Text='<%# Eval("GrossingUp") %>' /></td>
                        </tr>
                </ItemTemplate>
                <FooterTemplate>
                    </table>
                </FooterTemplate>
            </asp:Repeater>
        </asp:Panel>
        <table>
            <tr>
                <td id="Td1" runat="server">
                    <asp:Label ID="lblBulkUpdateRecordStatus0" runat="server" Text="Records per page" />
                    <asp:DropDownList ID="cmbBulkUpdateGoTo" runat="server" AutoPostBack="true" OnSelectedIndexChanged="cmbBulkUpdateGoTo_SelectedIndexChanged">
                        <asp:ListItem Text="10" Value="10" />
                        <asp:ListItem Text="20" Value="20" />
                        <asp:ListItem Text="50" Value="50" />
                        <asp:ListItem Text="100" Value="100" />
                    </asp:DropDownList>
                    <asp:Label ID="lblBulkUpdateRecordStatus" runat="server" />
                    <asp:Button ID="btnBulkUpdateFirst" runat="server" Text="|&lt;" OnClick="btnBulkUpdateFirst_Click" />
                    <asp:Button ID="btnBulkUpdatePrevious" runat="server" Text="&lt;" OnClick="btnBulkUpdatePrevious_Click" />
                    <asp:TextBox ID="txtBulkUpdateGoToPage" runat="server" AutoPostBack="true" OnTextChanged="txtBulkUpdateGoToPage_TextChanged" />
                    <asp:Button ID="btnBulkUpdateNext" runat="server" Text="&gt;" OnClick="btnBulkUpdateNext_Click" />
                    <asp:Button ID="btnBulkUpdateLast" runat="server" Text="&gt;|" OnClick="btnBulkUpdateLast_Click" />
                </td>
            </tr>
        </table>
        Select:
        <asp:LinkButton ID="LinkButton1" runat="server" Text="All" OnClientClick="return SelectAllRows('rptrUpdatedBulkDeductions', 'chkDedsSelect', true);" />
        <asp:LinkButton ID="LinkButton2" runat="server" Text="None" OnClientClick="return SelectAllRows('rptrUpdatedBulkDeductions', 'chkDedsSelect', false);" />
        <asp:Button ID="btnExport" runat="server" Text="Export" OnClick="btnExport_Click" />
        <asp:Button ID="btnImport" runat="server" Text="Import" />
        <asp:Button ID="btnBulkUpdate" runat="server" Text="Save" OnClick="btnBulkUpdate_Click" />
        <asp:HyperLink ID="hlnkOpenErrors" runat="server" Visible="false" />
        <asp:HyperLink ID="hlnkMastersList" runat="server" Visible="false" />
        <asp:Button ID="btnBulkClose" runat="server" Text="Close" OnClick="btnBulkClose_Click" />
    </asp:View>
    </asp:MultiView>
</ContentTemplate>
</asp:UpdatePanel>
</asp:Content>
