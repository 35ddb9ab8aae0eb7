<?xml version="1.0" encoding="utf-8"?>
<!-- Shared parts of the invoice views: the page style, the title with the page counter and the QR
     code, and the footer with the signature boxes (the signature stamp goes into div.fl-r). -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:param name="PublishDomain"/>
  <xsl:param name="QRCodeImage"/>

  <xsl:template name="head">
    <xsl:param name="title"/>
    <head>
      <meta charset="utf-8"/>
      <title><xsl:value-of select="$title"/></title>
      <style>
        .VATTEMP { width: 850px; font-family: Arial, sans-serif; font-size: 13px; }
        table { width: 100%; border-collapse: collapse; }
        .invtable th, .invtable td { border: 1px solid #000; padding: 3px; }
        .num { text-align: right; }
        .fl-l { float: left; width: 45%; text-align: center; }
        .fl-r { float: right; width: 45%; text-align: center; }
        .clear { clear: both; }
        h2 { margin: 4px 0; }
        p { margin: 2px 0; }
      </style>
    </head>
  </xsl:template>

  <xsl:template name="title">
    <xsl:param name="title"/>
    <xsl:param name="type"/>
    <xsl:if test="$QRCodeImage != ''">
      <img style="float: right" width="90" height="90" src="data:image/{$type};base64,{$QRCodeImage}"/>
    </xsl:if>
    <h2><xsl:value-of select="$title"/></h2>
    <p id="countPage"></p>
  </xsl:template>

  <xsl:template name="footer">
    <xsl:param name="left"/>
    <xsl:param name="right"/>
    <div id="footer">
      <div class="fl-l"><b><xsl:value-of select="$left"/></b></div>
      <div class="fl-r"><b><xsl:value-of select="$right"/></b></div>
      <div class="clear"></div>
      <xsl:if test="//convert">
        <p><xsl:value-of select="//convert"/> <xsl:value-of select="//convertEng"/> - <xsl:value-of select="//ConvertBy"/> - <xsl:value-of select="//ConvertDate"/></p>
      </xsl:if>
      <xsl:if test="$PublishDomain != ''">
        <p>Tra cứu tại: <xsl:value-of select="$PublishDomain"/></p>
      </xsl:if>
    </div>
  </xsl:template>
</xsl:stylesheet>
