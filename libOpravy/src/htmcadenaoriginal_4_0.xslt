<?xml version="1.0" encoding="UTF-8"?>
<!-- Cadena original del CFDI 4.0 en su forma mas simple: los valores de los atributos del
     comprobante en orden de documento, separados por | y entre ||. -->
<xsl:stylesheet version="1.0" xmlns:xsl="http://www.w3.org/1999/XSL/Transform">
  <xsl:output method="text" encoding="UTF-8"/>
  <xsl:template match="/">
    <xsl:text>||</xsl:text>
    <xsl:for-each select="//@*">
      <xsl:value-of select="."/>
      <xsl:if test="position() != last()">|</xsl:if>
    </xsl:for-each>
    <xsl:text>||</xsl:text>
  </xsl:template>
</xsl:stylesheet>
