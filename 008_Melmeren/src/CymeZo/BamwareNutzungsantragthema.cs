namespace CymeZo;

/// <summary>
/// Topic of a data packet between licence client and licence server. The client sends the
/// first three; the server answers under the topic of the request, or under one of the last two
/// when it refuses an activation code or does not know the registration.
/// The number goes over the wire, so the values must stay as they are.
/// </summary>
public enum BamwareNutzungsantragthema
{
	/// <summary>May this PC use the program? (sent at every start)</summary>
	Nutzungsgenehmigung = 1,
	/// <summary>Contact data of a new customer.</summary>
	Registrierung = 2,
	/// <summary>An activation code the user entered.</summary>
	Aktivierungscodebestaetigung = 3,
	/// <summary>Answer: the activation code is not valid.</summary>
	Aktivierungscodeinvalidierung = 4,
	/// <summary>Answer: the customer is not registered.</summary>
	Nichtregistrierung = 5,
}
