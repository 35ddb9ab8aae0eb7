namespace LanriVia
{
	/// <summary>
	/// The signature field of a document; PageElement implements it.
	/// </summary>
	internal interface ElementBase2
	{
		/// <summary>The reason of the signing.</summary>
		void SetTitle(string value);

		/// <summary>The place of the signing.</summary>
		void SetText(string value);

		/// <summary>The contact of the signer.</summary>
		void SetDescription(string value);

		/// <summary>The appearance of the field.</summary>
		IBoundsAccessor GetSettings();
	}
}
