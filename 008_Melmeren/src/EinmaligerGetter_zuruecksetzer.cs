namespace Melmeren;


public record struct EinmaligerGetter_zuruecksetzer<T>
{
	private T _Wert;

	public EinmaligerGetter_zuruecksetzer(T wert) => _Wert = wert;


	/// <summary>
	/// liefert den Wert und löscht die Information im Objekt.
	/// Useful für Objekte, die keine Objektreferenzzählung unterstützen, um sicherzustellen, dass der Wert nur einmal benutzt wurde.
	/// </summary>
	public T Wert()
	{
		var tmp = _Wert;
		// Resetting to default makes a second call return default instead of the value; a struct
		// copy made earlier still holds it.
		_Wert = default!;
		return tmp;
	}
}
