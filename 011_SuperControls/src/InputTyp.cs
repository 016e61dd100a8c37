/*
 * The input kinds a control can take, each with a fixed number, plus many further names that reuse
 * a kind's number instead of adding one.
 */
using System;

namespace SuperControls
{
    public enum InputTyp
    {
        /// <summary>
        /// RebarStr is 13, so no kind here has the value 12.
        /// </summary>
        Int = 0, Dbl = 1, Str = 2, EmailStr = 3, PhoneStr = 4, BamFolderName = 5, Enum = 6, Color = 7, Time = 8, FolderPath = 9, FilePath = 10, Bool = 11, RebarStr=13,
        Button = 31,
        Undef = 99,

        // Names the dialogs of ZalbeVel use: the German and older names of the kinds above, and three list kinds of their own.
        ListGeschlossen = 14, ListOffen = 15, AnyPureText = 16,
        /// <summary>
        /// Each alias holds the same value as the kind it names, so a switch cannot carry case
        /// labels for both, and turning such a value into text may give any of the names sharing
        /// it.
        /// </summary>
        Zahl = Dbl, Double = Dbl, DOUBLE = Dbl, Kommazahl = Dbl, Laenge = Dbl, Bruchzahl = Dbl,
        ZahlSI = Int, Integer = Int, INT = Int, Ganzzahl = Int,
        Text = Str, EditcomboString = Str, STextBezeichnung = Str, IstLeer = Str, Säure = Str, NICHTS_Ohne_AUSWAHL_MARKIEREN = Str, GITEM_KEY_BOTTOM = Str,
        /// <summary>
        /// JedeZeichenkette takes AnyPureText's value 16, not Str's 2.
        /// </summary>
        JedeZeichenkette = AnyPureText,
        CheckBox = Bool, Checkbox = Bool, BOOLEAN = Bool,
        Farbe = Color,
        List = ListGeschlossen, Listeneintrag = ListGeschlossen,
        EditcomboStringlist = Enum, Auflistung = Enum,
        Concretelist = RebarStr, STABDMSR = RebarStr,
        EditcomboRootFilepath = FilePath, DateinameLaden = FilePath,
        EditcomboRootFolderpath = FolderPath, Pfad = FolderPath, Pfadeingabe = FolderPath, ExistentePfadeingabe = FolderPath, NichtExistentePfadeingabe = FolderPath,
        Email = EmailStr,
        /// <summary>
        /// These two take BamFolderName's value 5, not FilePath's 10.
        /// </summary>
        File = BamFolderName, FileName = BamFolderName
    }
}
