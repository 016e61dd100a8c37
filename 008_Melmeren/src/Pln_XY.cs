namespace Melmeren
	{
	/// <summary>
	/// XY-(Koordinaten)-basiertes BKS.
	/// </summary>
	
	public readonly record struct CoordinateBasis
		{
		/// <summary>
		/// Das BKS wird durch eine X-Achse definiert. Die Y-Achse wird sich immer 
		/// lotrecht dazu anlegen: Dabei bleibt dem Anwender die Wahl der Orientierung.
		/// Besser: Dem Caller.
		/// </summary>
		public CoordinateBasis (Einheitsvektor xAchse, bool perpendikularImUZS=false)
			{
			Xaxis=xAchse;
			// Reads Xaxis, so it must stay after the assignment above. The flag picks which of the
			// two perpendiculars becomes Y.
			Yaxis=Xaxis.Perpendikular (perpendikularImUZS);
			}

		/// <summary>
		/// Das BKS wird durch seine Achsen definiert, die lotrecht aueinander
		/// zu stehen haben.
		/// </summary>
		public Einheitsvektor Xaxis { get; init; }
		public Einheitsvektor Yaxis { get; init; }
		}

	public readonly record struct VertLinie
		{
		/// <param name="X">X-Koordinate</param>
		/// <param name="Ymin">Untere Y-Koordinate</param>
		/// <param name="Ymax">Obere Y-Koordinate</param>
		public VertLinie (double X, double Ymin, double Ymax, int Id=-1)
			{
			this.X=X;
			this.Ymin=Ymin;
			this.Ymax=Ymax;
			// Id stays -1 when no id is given.
			this.Id=Id;
			}

		/// <summary>X-Koordinate</summary>
		public double     X { get; init; }
		/// <summary>Untere Y-Koordinate</summary>
		public double  Ymin { get; init; }
		/// <summary>Obere Y-Koordinate</summary>
		public double  Ymax { get; init; }
		public int	     Id { get; init; }

		public Punkt Pmin () => new (X, Ymin);
		public Punkt Pmax () => new (X, Ymax);

		/// <summary>
		/// This record struct is not positional, so no Deconstruct is generated for it. This one
		/// allows var (x, ymin, ymax, id) = linie.
		/// </summary>
		public void Deconstruct (out double X, out double Ymin, out double Ymax, out int Id)
			{
			X=this.X;
			Ymin=this.Ymin;
			Ymax=this.Ymax;
			Id=this.Id;
			}
		}


	public readonly record struct OrthoGeradenkoordinaten
		{
		public readonly Grenzwerte<double> Laengs;
		public readonly double             Quer;

		public OrthoGeradenkoordinaten (double quer, in Grenzwerte<double> laengs)
			{
			Quer=quer;
			Laengs=laengs;
			}

		/// <summary>
		/// Compares only the lengths of Laengs and ignores Quer and where the range lies. Without
		/// an argument, the default tolerance value is used.
		/// </summary>
		internal bool LaengenGleich (in OrthoGeradenkoordinaten referenz, TasksguenstigeToleranz<double> laengengleichheit=default)
			=> Zahlen_.EqualsApprox (Laengs.Laenge(), referenz.Laengs.Laenge(), laengengleichheit.Tolerance);
		}
	}
