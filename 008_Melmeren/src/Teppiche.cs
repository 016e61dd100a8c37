/*
 * A list of BamTeppich with one entry per carpet file, given as paths or found in a folder by the
 * search pattern.
 */
using System.Collections.Generic;
using System.IO;

namespace Melmeren
{
 internal class Teppiche : List<BamTeppich>
 {
  public Teppiche(ushort anzahl = 0) : base(anzahl) { }
  public Teppiche(string ordnerpfad)
   : this(Directory.GetFiles(ordnerpfad,BamTeppich.DateiSuchmuster)) { }
  public Teppiche(string[] btepDateien):base(btepDateien.Length)
  {
   foreach (var btepFade in btepDateien)
    Add(new BamTeppich(btepFade));
  }
 }
}
