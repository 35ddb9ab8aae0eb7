/*
 * Holds per-page options read through accessor methods; the defaults are disabled, an empty title,
 * author and subject, and visible.
 */
namespace LanriVia
{
	internal class PageOptions
	{
		private bool isEnabled;

		private string title = string.Empty;

		private string author = string.Empty;

		private string subject = string.Empty;

		private bool isVisible = true;

		public PageOptions()
		{
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsEnabled()
		{
			return this.isEnabled;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string Title()
		{
			return this.title;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string Author()
		{
			return this.author;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public string Subject()
		{
			return this.subject;
		}

		[System.Runtime.CompilerServices.SpecialName]
		public bool IsVisible()
		{
			return this.isVisible;
		}
	}
}
