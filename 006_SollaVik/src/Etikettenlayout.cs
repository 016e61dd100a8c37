namespace SollaVik;

/// <summary>
/// Label layouts in the order of the settings dialog's layout list (registry value LayoutIndex).
/// </summary>
public enum Etikettenlayout
{
	/// <summary>One A6-equivalent label per page.</summary>
	Standard = 0,
	eA6 = Standard,
	/// <summary>Four labels per A4-equivalent page, each split into two parts across its width.</summary>
	eA4Hoehenviertel_Breite2tlg = 1,
	/// <summary>As eA4Hoehenviertel_Breite2tlg, with a second QR code on the second part.</summary>
	eA4Hoehenviertel_Breite2tlg_2QR = 2,
	/// <summary>Four labels per A4-equivalent page.</summary>
	eA4Hoehenviertel = 3,
}
