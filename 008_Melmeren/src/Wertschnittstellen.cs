namespace Melmeren;

/// <summary>Selects a value of type <typeparamref name="TResult" /> from a <typeparamref name="T" /> (a struct stand-in for <see cref="Func{T, TResult}" />).</summary>
public interface ISelektor<T, TResult>
{
	TResult Selekt(T wert);
}

/// <summary>Decides whether two values count as equal (a struct stand-in for <see cref="IEqualityComparer{T}" />).</summary>
public interface IGleichheitsrechner<T>
{
	bool Equals(T a, T b);
}

/// <summary>Marks a type that has an invalid default value of its own (e.g. <see cref="Index.DefaultUngueltig" />).</summary>
public interface IUngueltigerDefaultwert<T>;

/// <summary>Marks a reference type whose instances can be compared by their values (EqualsByValue).</summary>
public interface IEquatableByValue<T>;

/// <summary>Marks a sequence (line, vector, index pair) that can be turned round.</summary>
public interface IFolgeUmgekehrt<T>;

/// <summary>A position inside a unit interval.</summary>
public interface IEinheitsintervallstelle<TSelf, T>
{
	T Wert { get; }
}

/// <summary>A pair that may hold ref structs such as spans.</summary>
public readonly ref struct RefTuple<T1, T2>
	where T1 : allows ref struct
	where T2 : allows ref struct
{
	public readonly T1 Item1;
	public readonly T2 Item2;

	public RefTuple(T1 item1, T2 item2)
	{
		Item1 = item1;
		Item2 = item2;
	}

	public RefTuple<T2, T1> Swapped() => new(Item2, Item1);

	public void Deconstruct(out T1 item1, out T2 item2)
	{
		item1 = Item1;
		item2 = Item2;
	}
}
