using SuperControls.CBox.Kick;
using System;

namespace SuperControls
{
    public enum InputTyp
    {
        /// <summary>
        /// The numeric values are not contiguous: 12 is unused, and Button and Undef sit apart.
        /// </summary>
        Int = 0, Dbl = 1, Str = 2, EmailStr = 3, PhoneStr = 4, BamFolderName = 5, Enum = 6, Color = 7, Time = 8, FolderPath = 9, FilePath = 10, Bool = 11, RebarStr=13,
        Button = 31,
        Undef = 99
    }
}
