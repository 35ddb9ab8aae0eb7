<?xml version="1.0" encoding="utf-8"?>
<!-- View of the older invoice layout (root Invoice/Content): product rows, totals, lookup QR code. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xslt"/>
  <xsl:output method="html" encoding="utf-8"/>

  <xsl:template match="/Invoice">
    <xsl:variable name="c" select="Content"/>
    <html>
      <xsl:call-template name="head"><xsl:with-param name="title" select="$c/InvoiceName"/></xsl:call-template>
      <body>
        <div class="VATTEMP">
          <xsl:call-template name="title"><xsl:with-param name="title" select="$c/InvoiceName"/><xsl:with-param name="type" select="'png'"/></xsl:call-template>
          <p>Mẫu số: <xsl:value-of select="$c/InvoicePattern"/> - Ký hiệu: <xsl:value-of select="$c/SerialNo"/> - Số: <xsl:value-of select="$c/InvoiceNo"/> - Ngày: <xsl:value-of select="$c/ArisingDate"/></p>
          <p>Đơn vị bán: <xsl:value-of select="$c/ComName"/> - MST: <xsl:value-of select="$c/ComTaxCode"/> - <xsl:value-of select="$c/ComAddress"/></p>
          <p>Người mua: <xsl:value-of select="$c/Buyer"/> - <xsl:value-of select="$c/CusName"/> - MST: <xsl:value-of select="$c/CusTaxCode"/> - <xsl:value-of select="$c/CusAddress"/></p>
          <p>Hình thức thanh toán: <xsl:value-of select="$c/PaymentMethod"/></p>
          <xsl:if test="$c/isReplace"><p>Thay thế: <xsl:value-of select="$c/isReplace"/></p></xsl:if>
          <xsl:if test="$c/isAdjust"><p>Điều chỉnh: <xsl:value-of select="$c/isAdjust"/></p></xsl:if>
          <table class="invtable">
            <thead><tr><th>STT</th><th>Tên hàng hóa, dịch vụ</th><th>ĐVT</th><th>Số lượng</th><th>Đơn giá</th><th>Thành tiền</th></tr></thead>
            <tbody class="prds">
              <xsl:for-each select="$c/Products/Product">
                <tr><td><xsl:value-of select="position()"/></td><td><xsl:value-of select="ProdName"/></td><td><xsl:value-of select="ProdUnit"/></td>
                  <td class="num"><xsl:value-of select="ProdQuantity"/></td><td class="num"><xsl:value-of select="ProdPrice"/></td><td class="num"><xsl:value-of select="Total"/></td></tr>
              </xsl:for-each>
            </tbody>
          </table>
          <table class="nextpage">
            <tr><td>Cộng tiền hàng</td><td class="num"><xsl:value-of select="$c/Total"/></td></tr>
            <tr><td>Thuế suất GTGT: <xsl:value-of select="$c/VATRate"/>% - Tiền thuế GTGT</td><td class="num"><xsl:value-of select="$c/VATAmount"/></td></tr>
            <tr><td>Tổng tiền thanh toán</td><td class="num"><xsl:value-of select="$c/Amount"/></td></tr>
            <tr><td colspan="2">Số tiền viết bằng chữ: <xsl:value-of select="$c/AmountInWords"/></td></tr>
          </table>
          <xsl:call-template name="footer">
            <xsl:with-param name="left" select="'Người mua hàng'"/>
            <xsl:with-param name="right" select="'Người bán hàng'"/>
          </xsl:call-template>
        </div>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
