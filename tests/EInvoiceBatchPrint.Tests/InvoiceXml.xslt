<?xml version="1.0" encoding="utf-8"?>
<!-- Test view: a one-page document that lists fields of the invoice XML: the non-tariff-zone flag, the row numbers and the other-information entries as name=value:type. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html"/>
  <xsl:template match="/">
    <html><body><p id="nontariff"><xsl:value-of select="//TTChung/HDDCKPTQuan"/></p><xsl:for-each select="//HHDVu"><p class="row"><xsl:value-of select="STT"/></p></xsl:for-each><xsl:for-each select="//TTin"><p class="info"><xsl:value-of select="concat(TTruong, '=', DLieu, ':', KDLieu)"/></p></xsl:for-each><div class="fl-r"></div></body></html>
  </xsl:template>
</xsl:stylesheet>
