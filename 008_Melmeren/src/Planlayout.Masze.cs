using System.Numerics;

namespace Melmeren;

public readonly partial struct Planlayout
{
   /// <summary>
   /// Plan measure (paper mm, or inch on imperial paper) to model measure: times the scale
   /// denominator, 1:50 when none is given.
   /// </summary>
   public static T LayoutmaszToModellmasz<T>(T layoutmasz, T maszstab) where T : INumber<T> => layoutmasz * maszstab;
   public static T LayoutmaszToModellmasz<T>(T layoutmasz) where T : INumber<T> => layoutmasz * T.CreateChecked(Rollsymbolmasze.BasisMaszstabNenner);
}

public static class PlanlayoutExts
{
   public static T LayoutmaszToModellmasz<T>(this T layoutmasz, T maszstab) where T : INumber<T> => Planlayout.LayoutmaszToModellmasz(layoutmasz, maszstab);
   public static T LayoutmaszToModellmasz<T>(this T layoutmasz) where T : INumber<T> => Planlayout.LayoutmaszToModellmasz(layoutmasz);
}
