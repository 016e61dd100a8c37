namespace CymeZo;

/// <summary>
/// Why the licence server refuses a request; it sends the number in the packet after the
/// explanation text.
/// </summary>
public enum Nutzungsverneinungsgrund
{
	/// <summary>No licence is activated for this PC: the client asks for an activation code.</summary>
	Nichtfreigeschaltet = 1,
	/// <summary>The customer or PC is blocked: the client closes after showing the explanation.</summary>
	Gesperrt = 2,
}
