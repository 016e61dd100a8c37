
/*
 * Tells whether an input kind is numeric; aliases like Zahl and Ganzzahl count too, since they
 * share Int's or Dbl's value.
 */
namespace SuperControls
{
    public static class SuperComboExts
    {
        public static bool IsNumeric(this InputTyp varMode)
        {
            return varMode == InputTyp.Int || varMode == InputTyp.Dbl;
        }
    }
}
