<?xml version="1.0" encoding="utf-8"?>
<!-- View of the C78 VAT invoice (root HDon): product rows, totals per tax rate, fees, VietQR code. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:include href="Common.xslt"/>
  <xsl:output method="html" encoding="utf-8"/>

  <xsl:template match="/HDon">
    <xsl:variable name="c" select="DLHDon/TTChung"/>
    <xsl:variable name="nd" select="DLHDon/NDHDon"/>
    <html>
      <xsl:call-template name="head"><xsl:with-param name="title" select="$c/THDon"/></xsl:call-template>
      <body>
        <div class="VATTEMP">
          <xsl:call-template name="title"><xsl:with-param name="title" select="$c/THDon"/><xsl:with-param name="type" select="'jpeg'"/></xsl:call-template>
          <p>Ký hiệu: <xsl:value-of select="concat($c/KHMSHDon, $c/KHHDon)"/> - Số: <xsl:value-of select="$c/SHDon"/> - Ngày: <xsl:value-of select="$c/NLap"/></p>
          <p>Mã CQT: <xsl:value-of select="MCCQT"/></p>
          <p>Đơn vị bán: <xsl:value-of select="$nd/NBan/Ten"/> - MST: <xsl:value-of select="$nd/NBan/MST"/> - <xsl:value-of select="$nd/NBan/DChi"/></p>
          <p>Người mua: <xsl:value-of select="$nd/NMua/HVTNMHang"/> - <xsl:value-of select="$nd/NMua/Ten"/> - MST: <xsl:value-of select="$nd/NMua/MST"/> - <xsl:value-of select="$nd/NMua/DChi"/></p>
          <table class="invtable">
            <thead><tr><th>STT</th><th>Tên hàng hóa, dịch vụ</th><th>ĐVT</th><th>Số lượng</th><th>Đơn giá</th><th>Thuế suất</th><th>Thành tiền</th></tr></thead>
            <tbody class="prds">
              <xsl:for-each select="$nd/DSHHDVu/HHDVu">
                <tr><td><xsl:value-of select="STT"/></td><td><xsl:value-of select="THHDVu"/></td><td><xsl:value-of select="DVTinh"/></td>
                  <td class="num"><xsl:value-of select="SLuong"/></td><td class="num"><xsl:value-of select="DGia"/></td>
                  <td><xsl:value-of select="TSuat"/></td><td class="num"><xsl:value-of select="ThTien"/></td></tr>
              </xsl:for-each>
            </tbody>
          </table>
          <table class="nextpage">
            <xsl:for-each select="$nd/TToan/THTTLTSuat/LTSuat">
              <tr><td>Thuế suất <xsl:value-of select="TSuat"/>: tiền hàng</td><td class="num"><xsl:value-of select="ThTien"/></td><td>tiền thuế</td><td class="num"><xsl:value-of select="TThue"/></td></tr>
            </xsl:for-each>
            <xsl:for-each select="$nd/TToan/DSLPhi/LPhi[TLPhi]">
              <tr><td colspan="3"><xsl:value-of select="TLPhi"/></td><td class="num"><xsl:value-of select="TPhi"/></td></tr>
            </xsl:for-each>
            <tr><td colspan="3">Cộng tiền hàng</td><td class="num"><xsl:value-of select="$nd/TToan/TgTCThue"/></td></tr>
            <tr><td colspan="3">Tiền thuế GTGT</td><td class="num"><xsl:value-of select="$nd/TToan/TgTThue"/></td></tr>
            <tr><td colspan="3">Tổng tiền thanh toán</td><td class="num"><xsl:value-of select="$nd/TToan/TgTTTBSo"/></td></tr>
            <tr><td colspan="4">Số tiền viết bằng chữ: <xsl:value-of select="$nd/TToan/TgTTTBChu"/></td></tr>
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
