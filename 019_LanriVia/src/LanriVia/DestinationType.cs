/// <summary>Destination kind; the member name is written as the PDF name</summary>
internal enum DestinationType
{
	XYZ,
	Fit,
	FitH,
	FitV,
	FitB,
	FitBH,
	FitBV
}
