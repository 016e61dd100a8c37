/*
 * Declares UnsafeAccessor externs that return references to private fields of MiviTro collections,
 * the selection, the palette, the print array and the print-manager dialog, and builds name
 * lookups on top of them. The runtime binds each extern to the field named in its attribute, and a
 * call throws MissingFieldException if that field is not present. Test probes the collection
 * accessors once on new instances so that a mismatch shows up early. The FindName_ methods read
 * the name dictionaries directly and return null when the name is absent or the stored value has
 * another type.
 */
using System.Collections.Generic;
using System.Windows.Forms;
using Melmeren;
using MiviTro.Generics;
using MiviTro.Professional.Dialogs;
using MiviTro.Professional.vdCollections;
using MiviTro.Professional.vdFigures;
using MiviTro.Professional.vdObjects;
using MiviTro.Professional.vdPrimaries;

namespace SharedVDraw;

/// <summary>
/// Direkter Zugriff per Referenz auf interne Felder von MiviTro-Objekten.
/// </summary>
public static class UnsafeAccess
{
    /// <summary>
    /// The field comes back by ref, so assigning through the result replaces the dictionary inside
    /// the given layers object itself.
    /// </summary>
    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "mdictionary")]
    public extern static ref Dictionary<string, object> vdLayersDictionary(vdLayers layers);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "mdictionary")]
    public extern static ref Dictionary<string, object> vdXPropertiesDictionary(vdXProperties xProperties);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "mdictionary")]
    public extern static ref Dictionary<string, object> vdLineTypesDictionary(vdLineTypes lineTypes);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "mdictionary")]
    public extern static ref Dictionary<string, object> vdBlocksDictionary(vdBlocks blocks);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "mdictionary")]
    public extern static ref Dictionary<string, object> vdTextstylesDictionary(vdTextstyles textstyles);

    /// <summary>
    /// This selection dictionary is keyed by int, unlike the string-keyed name dictionaries above.
    /// </summary>
    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "mdictionary")]
    public extern static ref Dictionary<int, object> vdSelectionDictionary(this vdSelection textstyles);

    /// <summary>
    /// vdSelection and vdPrintArray both keep their items in a field named mList, so the two
    /// accessors differ only in the owning type and element type.
    /// </summary>
    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "mList")]
    public extern static ref vdArray<vdFigure> vdSelectionArray(this vdSelection selection);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "m_items")]
    public extern static ref vdArray<vdColor> vdPaletteArray(this vdPalette palette);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "mList")]
    public extern static ref vdArray<vdPrint> vdArray(this vdPrintArray selection);

    /// <summary>
    /// Test does not call the print-manager accessors, so a field name that does not match only
    /// fails on the first real call.
    /// </summary>
    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "butPrint")]
    public extern static ref Button frmPrintManagerPrintButton(this frmPrintManager pmgr);

    /// <summary>
    /// The group boxes are reached by their control field names; only the method names say which
    /// dialog section each one holds.
    /// </summary>
    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "groupBox2")]
    public extern static ref GroupBox frmPrintManagerOrientation(this frmPrintManager pmgr);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "groupBox3")]
    public extern static ref GroupBox frmPrintManagerPlotMargins(this frmPrintManager pmgr);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "groupBox4")]
    public extern static ref GroupBox frmPrintManagerPreviewOptions(this frmPrintManager pmgr);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "groupBox6")]
    public extern static ref GroupBox frmPrintManagerSaveToFile(this frmPrintManager pmgr);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "textCopies")]
    public extern static ref NumericUpDown frmPrintManagerNumberOfCopies(this frmPrintManager pmgr);

    [System.Runtime.CompilerServices.UnsafeAccessor(System.Runtime.CompilerServices.UnsafeAccessorKind.Field, Name = "groupPrintArea")]
    public extern static ref GroupBox frmPrintManagerPrintArea(this frmPrintManager pmgr);
    
    /// <summary>
    /// True, wenn alle Direktmethoden richtig aufgerufen werden können; sonst wird eine Ausnahme ausgelöst.
    /// </summary>
    public static bool Test()
    {
        // Each probe object sits in a using block, so returning from the innermost block still
        // disposes every object, in reverse order of creation.
        using (vdLayers layers = new vdLayers())
        {
            // The result is discarded; the call only forces the runtime to bind the accessor and
            // throw if the field cannot be found.
            vdLayersDictionary(layers);
            using (vdXProperties xProperties = new vdXProperties())
            {
                vdXPropertiesDictionary(xProperties);
                using (vdLineTypes lineTypes = new vdLineTypes())
                {
                    vdLineTypesDictionary(lineTypes);
                    using (vdBlocks blocks = new vdBlocks())
                    {
                        vdBlocksDictionary(blocks);
                        using (vdTextstyles textstyles = new vdTextstyles())
                        {
                            vdTextstylesDictionary(textstyles);
                            using (vdSelection selection = new vdSelection())
                            {
                                vdSelectionArray(selection);
                                // Both the array field and the dictionary field of the same
                                // selection instance are checked.
                                vdSelectionDictionary(selection);
                                using (vdPalette palette = new vdPalette())
                                {
                                    vdPaletteArray(palette);
                                    // The print array is created without a using block and is not
                                    // disposed.
                                    vdArray(new vdPrintArray());
                                    // Test either returns true or throws, so it never returns
                                    // false.
                                    return true;
                                }
                            }
                        }
                    }
                }
            }
        }
    }


    #region UnsafeAccessor FindName
    /// <summary>
    /// Gemäß FindName.
    /// </summary>
    [Ermittlung("Gemäß FindName")]
    public static vdLayer FindName_(this vdLayers layers, string Name)
    {
        // Unlike the block and text-style lookups, a null Name goes straight to TryGetValue, which
        // throws ArgumentNullException for a null key.
        if (!UnsafeAccess.vdLayersDictionary(layers).TryGetValue(Name, out var value))
        {
            return null;
        }

        // The as-cast yields null when the stored object is not a vdLayer, so the result looks the
        // same as a missing name.
        return value as vdLayer;
    }
    /// <summary>
    /// Gemäß FindName. Layout-Proterties
    /// </summary>
    [Ermittlung("Gemäß FindName")]
    public static vdXProperty FindName_(this vdXProperties xProperties, string Name)
    {
        if (UnsafeAccess.vdXPropertiesDictionary(xProperties).TryGetValue(Name, out var value))
        {
            // A name can map either to a single vdXProperty or to a vdArray of several properties
            // sharing that name.
            if (value is vdXProperty result)
            {
                return result;
            }

            // In the array case the first entry is returned; a value of any other type makes the
            // hard cast throw InvalidCastException.
            return (vdXProperty)((vdArray<vdXProperty>)value)[0];
        }

        return null;
    }
    /// <summary>
    /// Gemäß xProperties.this[name].
    /// </summary>
    [Ermittlung("Gemäß xProperties.this[name]")]
    public static object FindPropValue(this vdXProperties xProperties, string name)
    {
        // The null-conditional returns null both when the property is missing and when its
        // PropValue is null.
        return FindName_(xProperties, name)?.PropValue;
    }
    /// <summary>
    /// Gemäß FindName
    /// </summary>
    [Ermittlung("Gemäß FindName")]
    public static vdLineType FindName_(this vdLineTypes lineTypes, string Name)
    {
        if (!UnsafeAccess.vdLineTypesDictionary(lineTypes).TryGetValue(Name, out var value))
        {
            return null;
        }

        return value as vdLineType;
    }
    /// <summary>
    /// Gemäß FindName.
    /// </summary>
    [Ermittlung("Gemäß FindName")]
    public static vdBlock FindName_(this vdBlocks blocks, string Name)
    {
        // A null Name short-circuits before the dictionary is read, so the method returns null
        // instead of throwing.
        if (Name == null || !UnsafeAccess.vdBlocksDictionary(blocks).TryGetValue(Name, out var value))
        {
            return null;
        }

        return value as vdBlock;
    }
    /// <summary>
    /// Gemäß FindName.
    /// </summary>
    [Ermittlung("Gemäß FindName")]
    public static vdTextstyle FindName_(this vdTextstyles textstyles, string Name)
    {
        if (Name == null || !UnsafeAccess.vdTextstylesDictionary(textstyles).TryGetValue(Name, out var value))
        {
            return null;
        }

        return value as vdTextstyle;
    }
    #endregion
}
