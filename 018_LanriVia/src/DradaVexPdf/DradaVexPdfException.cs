namespace DradaVexPdf
{

	[System.Runtime.InteropServices.ClassInterface(System.Runtime.InteropServices.ClassInterfaceType.AutoDual)]
	public class DradaVexPdfException : System.Exception
	{
		public DradaVexPdfException() : this("", null)
		{
		}

		public DradaVexPdfException(string message) : this(message, null)
		{
		}

		public DradaVexPdfException(string message, System.Exception innerException) : base(message, innerException)
		{
		}
	}

}
