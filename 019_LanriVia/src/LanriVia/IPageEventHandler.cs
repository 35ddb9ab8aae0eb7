namespace LanriVia
{
	/// <summary>
	/// The viewer preferences of a document; RepeatingCanvasPageEvent2 implements them.
	/// </summary>
	internal interface IPageEventHandler
	{
		/// <summary>Hides the tool bar.</summary>
		bool RepeatOnFirstPage { get; set; }

		/// <summary>Hides the menu bar.</summary>
		bool RepeatOnLastPage { get; set; }

		/// <summary>Hides the window controls.</summary>
		bool RepeatOnOddPages { get; set; }

		/// <summary>Fits the window to the first page.</summary>
		bool RepeatOnEvenPages { get; set; }

		/// <summary>Centers the window.</summary>
		bool RepeatOnAllPages { get; set; }

		/// <summary>Shows the document title in the window title.</summary>
		bool RepeatOnSinglePage { get; set; }

		/// <summary>Page mode after leaving full screen.</summary>
		FullScreenExitAction PageMode { get; set; }

		/// <summary>Reading direction.</summary>
		PagePosition PagePosition { get; set; }

		PageMode Page { get; set; }

		/// <summary>Page layout.</summary>
		PageContent PageContent { get; set; }
	}
}
