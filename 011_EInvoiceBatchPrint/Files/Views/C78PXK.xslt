<?xml version="1.0" encoding="utf-8"?>
<!-- View of the C78 delivery note (root HDon of C78PXK): transport details and goods rows. -->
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
          <p>Đơn vị: <xsl:value-of select="$nd/NBan/Ten"/> - MST: <xsl:value-of select="$nd/NBan/MST"/></p>
          <p>Lệnh điều động số: <xsl:value-of select="$nd/NBan/LDDNBo"/> <xsl:value-of select="$nd/NBan/HDKTSo"/> <xsl:value-of select="$nd/NBan/HDKTNgay"/> - Hợp đồng số: <xsl:value-of select="$nd/NBan/HDSo"/></p>
          <p>Người xuất hàng: <xsl:value-of select="$nd/NBan/HVTNXHang"/> - Xuất tại kho: <xsl:value-of select="$nd/NBan/DChi"/></p>
          <p>Người vận chuyển: <xsl:value-of select="$nd/NBan/TNVChuyen"/> - Phương tiện: <xsl:value-of select="$nd/NBan/PTVChuyen"/></p>
          <p>Người nhận hàng: <xsl:value-of select="$nd/NMua/HVTNNHang"/> - <xsl:value-of select="$nd/NMua/Ten"/> - Nhập tại kho: <xsl:value-of select="$nd/NMua/DChi"/></p>
          <table class="invtable">
            <thead><tr><th>STT</th><th>Mã</th><th>Tên hàng hóa</th><th>ĐVT</th><th>Số lượng</th><th>Đơn giá</th><th>Thành tiền</th></tr></thead>
            <tbody class="prds">
              <xsl:for-each select="$nd/DSHHDVu/HHDVu">
                <tr><td><xsl:value-of select="STT"/></td><td><xsl:value-of select="MHHDVu"/></td><td><xsl:value-of select="THHDVu"/></td><td><xsl:value-of select="DVTinh"/></td>
                  <td class="num"><xsl:value-of select="SLuong"/></td><td class="num"><xsl:value-of select="DGia"/></td><td class="num"><xsl:value-of select="ThTien"/></td></tr>
              </xsl:for-each>
            </tbody>
          </table>
          <table class="nextpage">
            <tr><td>Tổng cộng</td><td class="num"><xsl:value-of select="sum($nd/DSHHDVu/HHDVu/ThTien)"/></td></tr>
          </table>
          <xsl:call-template name="footer">
            <xsl:with-param name="left" select="'Người nhận hàng'"/>
            <xsl:with-param name="right" select="'Người xuất hàng'"/>
          </xsl:call-template>
        </div>
      </body>
    </html>
  </xsl:template>
</xsl:stylesheet>
