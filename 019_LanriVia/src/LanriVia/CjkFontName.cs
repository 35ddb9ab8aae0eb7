namespace LanriVia
{
	/// <summary>CJK fonts a viewer provides</summary>
	internal enum CjkFontName
	{
		HeiseiKakuGothicW5,
		HeiseiMinchoW3,
		MonotypeHeiMedium,
		MonotypeSungLight,
		SinoTypeSongLight,
		HanyangSystemsGothicMedium,
		HanyangSystemsShinMyeongJoMedium
	}
}
