<?xml version="1.0" encoding="utf-8"?>
<!-- Test view: a one-page document that names the root element of the invoice XML. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="html"/>
  <xsl:template match="/">
    <html><body><p id="root"><xsl:value-of select="name(/*)"/></p><div class="fl-r"></div></body></html>
  </xsl:template>
</xsl:stylesheet>
