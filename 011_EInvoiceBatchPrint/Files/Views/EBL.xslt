<?xml version="1.0" encoding="utf-8"?>
<!-- View of the fee receipt (root BLai): one row per fee, each a TLPhi name followed by its TPhi amount. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xslt"/>
  <xsl:output method="html" encoding="utf-8"/>

  <xsl:template match="/BLai">
    <xsl:variable name="c" select="DLBLai/TTChung"/>
    <xsl:variable name="nd" select="DLBLai/NDBLai"/>
    <html>
      <xsl:call-template name="head"><xsl:with-param name="title" select="$c/TLCTu"/></xsl:call-template>
      <body>
        <div class="VATTEMP">
          <xsl:call-template name="title"><xsl:with-param name="title" select="$c/TLCTu"/></xsl:call-template>
          <p>Mẫu số: <xsl:value-of select="$c/KHSCTu"/> - Ký hiệu: <xsl:value-of select="$c/KHCTu"/> - Số: <xsl:value-of select="$c/SCTu"/> - Ngày: <xsl:value-of select="$c/NLap"/></p>
          <p>Tổ chức thu: <xsl:value-of select="$nd/TCTPhi/TTCThu"/> - MST: <xsl:value-of select="$nd/TCTPhi/MST"/> - <xsl:value-of select="$nd/TCTPhi/DChi"/></p>
          <p>Người nộp: <xsl:value-of select="$nd/TCNBLai/TNNop"/> - MST: <xsl:value-of select="$nd/TCNBLai/MST"/> - <xsl:value-of select="$nd/TCNBLai/DChi"/></p>
          <p>Hình thức thanh toán: <xsl:value-of select="$c/HTTToan"/></p>
          <table class="invtable">
            <thead><tr><th>STT</th><th>Tên loại phí, lệ phí</th><th>Số tiền</th></tr></thead>
            <tbody class="prds">
              <xsl:for-each select="$nd/TPhi/TLPhi">
                <tr><td><xsl:value-of select="position()"/></td><td><xsl:value-of select="."/></td><td class="num"><xsl:value-of select="following-sibling::TPhi[1]"/></td></tr>
              </xsl:for-each>
            </tbody>
          </table>
          <table class="nextpage">
            <tr><td>Tổng cộng</td><td class="num"><xsl:value-of select="$nd/TToan/STien"/></td></tr>
            <tr><td colspan="2">Số tiền viết bằng chữ: <xsl:value-of select="$nd/TToan/STBChu"/></td></tr>
          </table>
          <xsl:call-template name="footer">
            <xsl:with-param name="left" select="'Người nộp tiền'"/>
            <xsl:with-param name="right" select="'Người thu tiền'"/>
          </xsl:call-template>
        </div>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
