namespace Melmeren;

/// <summary>
/// Ein Polyhedron, egal wie komplex, kann durch Dreiecke dargestellt werden. 
/// </summary>
public partial class Polyhedron
{
	public Punkt3D[] Knoten;

	public int Id;

	/// <summary>
	///  Initialisiert eine neue Instanz der <see cref="Polyhedron"/>-Klasse.
	/// </summary>
	/// <param name="id">Id. z.B. des Bauteils</param>
	public Polyhedron(int id = -1)
	{
		Id = id;
	}

	/// <summary>
	/// Initialisiert eine neue Instanz der <see cref="Polyhedron"/>-Klasse.
	/// </summary>
	/// <param name="knoten">Knoten des Polyhedron.</param>
	/// <param name="id">Id. z.B. des Bauteils.</param>
	public Polyhedron(Punkt3D[] knoten, int id = -1)
	{
		Knoten = knoten;
		Id = id;
	}

	/// <summary>
	/// Arithmetic mean of all nodes, so repeated nodes weigh more. It is not the volume centroid.
	/// With no nodes the division yields NaN.
	/// </summary>
	public Punkt3D Mitte()
	{
		double x = 0, y = 0, z = 0;
		foreach(Punkt3D knoten in Knoten)
		{
			x += knoten.X;
			y += knoten.Y;
			z += knoten.Z;
		}
		return new Punkt3D(x / Knoten.Length, y / Knoten.Length, z / Knoten.Length);
	}

	/// <summary>
	/// Rotates about the node mean computed before the rotation.
	/// </summary>
	public void Drehen(in Matrix4x4 drehmat)
	{
		ref readonly var mat = ref drehmat;
		var bezugspkt = Mitte();
		Drehen(mat, bezugspkt);
	}
}
