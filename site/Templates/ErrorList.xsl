<?xml version="1.0" encoding="utf-8"?>
<!-- Turns Errors.xml (GenerateErrorFile: DocumentElement/ErrorList rows) into ErrorList.html: a table of the sheet
     row, the column and the reason of each error found in an imported workbook. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html" indent="yes" />
  <xsl:template match="/">
    <html>
      <head>
        <title>Errors in the imported workbook</title>
      </head>
      <body>
        <h3>Errors in the imported workbook: nothing was imported</h3>
        <table border="1" cellpadding="4" cellspacing="0">
          <tr>
            <th>Row</th>
            <th>Column</th>
            <th>Reason</th>
          </tr>
          <xsl:for-each select="DocumentElement/ErrorList">
            <tr>
              <!-- RowNo is the 0-based data row index (the page's messages add 3): the sheet row is RowNo + 3. -->
              <td><xsl:value-of select="RowNo + 3" /></td>
              <td><xsl:value-of select="ColName" /></td>
              <td><xsl:value-of select="Description" /></td>
            </tr>
          </xsl:for-each>
        </table>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
