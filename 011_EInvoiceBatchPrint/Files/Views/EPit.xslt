<?xml version="1.0" encoding="utf-8"?>
<!-- View of the ePIT certificate of personal income tax withheld (root CTu): one row per income. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xslt"/>
  <xsl:output method="html" encoding="utf-8"/>

  <xsl:template match="/CTu">
    <xsl:variable name="c" select="DLCTu/TTChung"/>
    <xsl:variable name="nd" select="DLCTu/NDCTu"/>
    <html>
      <xsl:call-template name="head"><xsl:with-param name="title" select="$c/TCTu"/></xsl:call-template>
      <body>
        <div class="VATTEMP">
          <xsl:call-template name="title"><xsl:with-param name="title" select="$c/TCTu"/></xsl:call-template>
          <p>Mẫu số: <xsl:value-of select="$c/MSCTu"/> - Ký hiệu: <xsl:value-of select="$c/KHCTu"/> - Số: <xsl:value-of select="$c/SCTu"/> - Ngày: <xsl:value-of select="$c/NLap"/></p>
          <p>Tổ chức trả thu nhập: <xsl:value-of select="$nd/TCTTNhap/Ten"/> - MST: <xsl:value-of select="$nd/TCTTNhap/MST"/> - <xsl:value-of select="$nd/TCTTNhap/DChi"/></p>
          <p>Người nộp thuế: <xsl:value-of select="$nd/NNT/Ten"/> - MST: <xsl:value-of select="$nd/NNT/MST"/> - CCCD: <xsl:value-of select="$nd/NNT/CCCDan"/> - <xsl:value-of select="$nd/NNT/DChi"/></p>
          <table class="invtable">
            <thead><tr><th>STT</th><th>Khoản thu nhập</th><th>Số tiền</th></tr></thead>
            <tbody class="prds">
              <xsl:for-each select="$nd/TTNCNKTru/DSKTNhap/KTNhap">
                <tr><td><xsl:value-of select="position()"/></td><td><xsl:value-of select="Ten"/></td><td class="num"><xsl:value-of select="STien"/></td></tr>
              </xsl:for-each>
            </tbody>
          </table>
          <table class="nextpage">
            <tr><td>Tổng thu nhập chịu thuế</td><td class="num"><xsl:value-of select="$nd/TTNCNKTru/TTNCThue"/></td></tr>
            <tr><td>Số thuế đã khấu trừ</td><td class="num"><xsl:value-of select="$nd/TTNCNKTru/SThue"/></td></tr>
          </table>
          <xsl:call-template name="footer">
            <xsl:with-param name="left" select="'Người nộp thuế'"/>
            <xsl:with-param name="right" select="'Tổ chức trả thu nhập'"/>
          </xsl:call-template>
        </div>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
